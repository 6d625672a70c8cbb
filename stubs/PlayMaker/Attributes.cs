// Stand-in for PlayMaker's action attributes (HutongGames.PlayMaker; the product is not here); only what src/ calls.
// They only describe fields and classes for PlayMaker's editor, so they hold their arguments and do nothing else.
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
        public ActionCategoryAttribute(string category) { Category = category; }
        public string Category { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionSectionAttribute : Attribute
    {
        public ActionSectionAttribute(string text) { Section = text; }
        public string Section { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class UIHintAttribute : Attribute
    {
        public UIHintAttribute(UIHint hint) { Hint = hint; }
        public UIHint Hint { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RequiredFieldAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class CheckForComponentAttribute : Attribute
    {
        public CheckForComponentAttribute(Type type) { Type = type; }
        public Type Type { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HasFloatSliderAttribute : Attribute
    {
        public HasFloatSliderAttribute(float minValue, float maxValue) { MinValue = minValue; MaxValue = maxValue; }
        public float MinValue { get; private set; }
        public float MaxValue { get; private set; }
    }

    /// <summary>Marks the first of two array fields that the editor shows as one list of pairs.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class CompoundArrayAttribute : Attribute
    {
        public CompoundArrayAttribute(string name, string firstArrayName, string secondArrayName)
        {
            Name = name;
            FirstArrayName = firstArrayName;
            SecondArrayName = secondArrayName;
        }
        public string Name { get; private set; }
        public string FirstArrayName { get; private set; }
        public string SecondArrayName { get; private set; }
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
        public TooltipAttribute(string text) { Text = text; }
        public string Text { get; private set; }
    }
}
