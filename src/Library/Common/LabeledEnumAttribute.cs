using System;
using System.Reflection;

namespace Library.Common
{
	/// <summary>
	/// Gives an enum member a text label, e.g. [LabeledEnum("Transition")] Transition.
	/// The label is read back with GetLabel; callers use it as an FSM event, variable or define name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
	public sealed class LabeledEnumAttribute : Attribute
	{
		public string Label { get; private set; }

		public LabeledEnumAttribute(string label)
		{
			Label = label;
		}

		/// <summary>
		/// The label given on the member of value; the member name (Enum.ToString) when the member
		/// has no label or value names no single member.
		/// </summary>
		public static string GetLabel(Enum value)
		{
			if (value == null) { return string.Empty; }

			FieldInfo field = value.GetType().GetField(value.ToString(), BindingFlags.Public | BindingFlags.Static);
			if (field != null)
			{
				LabeledEnumAttribute attr = (LabeledEnumAttribute)Attribute.GetCustomAttribute(field, typeof(LabeledEnumAttribute), false);
				if (attr != null) { return attr.Label; }
			}
			return value.ToString();
		}

		public static string GetLabel<T>(T value) where T : struct
		{
			return GetLabel((Enum)(object)value);
		}
	}

	/// <summary>
	/// value.GetLabel() for any enum value.
	/// </summary>
	public static class LabeledEnumExtensions
	{
		public static string GetLabel(this Enum value)
		{
			return LabeledEnumAttribute.GetLabel(value);
		}
	}
}
