using UnityEngine;

/// <summary>
/// Marks a cReorderableList field to be drawn as a reorderable list in the inspector; no effect at run time.
/// </summary>
public class ReorderableListAttribute : PropertyAttribute
{
}
