using UnityEngine;

/// <summary>
/// Marks a field (e.g. a Point) to be drawn on one line in the inspector; no effect at run time.
/// </summary>
public class CompactAttribute : PropertyAttribute
{
}
