using UnityEngine;

/// <summary>
/// Marks an object field that the inspector hides once something is attached to it; no effect at run time.
/// </summary>
public class DisappearAttachedFieldAttribute : PropertyAttribute
{
}
