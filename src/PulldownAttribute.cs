/*
 * Unity property attribute holding the option names passed at construction.
 */
using UnityEngine;

public class PulldownAttribute : PropertyAttribute
{
    public string[] names;

    /// <summary>
    /// With no arguments, params gives names an empty array.
    /// </summary>
    public PulldownAttribute(params string[] names)
    {
        this.names = names;
    }
}
