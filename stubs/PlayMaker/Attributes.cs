// Stand-in for PlayMaker's action attributes (HutongGames.PlayMaker; the product is not here); only what src/ calls.
// They only describe fields and classes for PlayMaker's editor, so they keep nothing of their arguments.
using System;

namespace HutongGames.PlayMaker
{
    /// <summary>What a string field of an action names; PlayMaker's editor draws a picker from it.</summary>
    public enum UIHint
    {
        None,
        Variable,
        FsmName,
        FsmBool,
        FsmFloat,
        FsmGameObject,
        Script,
        Method
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActionCategoryAttribute : Attribute
    {
        public ActionCategoryAttribute(string category) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionSectionAttribute : Attribute
    {
        public ActionSectionAttribute(string text) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class UIHintAttribute : Attribute
    {
        public UIHintAttribute(UIHint hint) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RequiredFieldAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class CheckForComponentAttribute : Attribute
    {
        public CheckForComponentAttribute(Type type) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HasFloatSliderAttribute : Attribute
    {
        public HasFloatSliderAttribute(float minValue, float maxValue) { }
    }

    /// <summary>Marks the first of two array fields that the editor shows as one list of pairs.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class CompoundArrayAttribute : Attribute
    {
        public CompoundArrayAttribute(string name, string firstArrayName, string secondArrayName) { }
    }
}

namespace HutongGames.PlayMaker.Actions
{
    // PlayMaker's own Tooltip. src/ uses [Tooltip] both in its actions (namespace HutongGames.PlayMaker.Actions)
    // and, meaning UnityEngine's, in classes that import UnityEngine and HutongGames.PlayMaker together; kept
    // here so that those classes do not find two Tooltips, while the actions find this one first.
    [AttributeUsage(AttributeTargets.All)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string text) { }
    }
}
