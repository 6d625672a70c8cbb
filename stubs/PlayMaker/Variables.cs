// Stand-in for PlayMaker's FSM variables (HutongGames.PlayMaker.NamedVariable, FsmBool, FsmInt, ..., FsmVariables;
// the product is not here); only what src/ calls. An action's field and an FSM's variable are the same object
// when they share one instance, so a value written through either reads back through the other.
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class NamedVariable
    {
        string name = "";

        public string Name { get { return name; } set { name = value ?? ""; } }

        /// <summary>True when the field refers to a variable instead of holding its own value.</summary>
        public bool UseVariable { get; set; }

        /// <summary>A field set to use a variable but given none, i.e. left empty ("None").</summary>
        public bool IsNone { get { return UseVariable && string.IsNullOrEmpty(name); } }

    }

    public class FsmBool : NamedVariable
    {
        public bool Value { get; set; }
        public static implicit operator FsmBool(bool value) { return new FsmBool { Value = value }; }
    }

    public class FsmInt : NamedVariable
    {
        public int Value { get; set; }
        public static implicit operator FsmInt(int value) { return new FsmInt { Value = value }; }
    }

    public class FsmFloat : NamedVariable
    {
        public float Value { get; set; }
        public static implicit operator FsmFloat(float value) { return new FsmFloat { Value = value }; }
    }

    public class FsmString : NamedVariable
    {
        string value = "";
        public string Value { get { return value; } set { this.value = value ?? ""; } }
        public static implicit operator FsmString(string value) { return new FsmString { Value = value }; }
    }

    public class FsmGameObject : NamedVariable
    {
        public GameObject Value { get; set; }
    }

    public class FsmVector2 : NamedVariable
    {
        public Vector2 Value { get; set; }
    }

    public class FsmVector3 : NamedVariable
    {
        public Vector3 Value { get; set; }
    }

    public class FsmColor : NamedVariable
    {
        public Color Value { get; set; }
    }

    public class FsmRect : NamedVariable
    {
        public Rect Value { get; set; }
    }

    public class FsmQuaternion : NamedVariable
    {
        public Quaternion Value { get; set; }
    }

    public class FsmObject : NamedVariable
    {
        public Object Value { get; set; }
    }

    public class FsmMaterial : NamedVariable
    {
        public Material Value { get; set; }
    }

    public class FsmTexture : NamedVariable
    {
        public Texture Value { get; set; }
    }

    /// <summary>
    /// The named variables of one FSM. No FSM asset declares them here, so a typed getter creates the variable
    /// the first time its name is asked for; later calls, typed or not, return that same variable. A name that
    /// is held by a variable of another type gives null, as an unknown name gives null to GetVariable.
    /// </summary>
    public class FsmVariables
    {
        readonly List<NamedVariable> variables = new List<NamedVariable>();

        public NamedVariable[] GetAllNamedVariables() { return variables.ToArray(); }

        public NamedVariable GetVariable(string name)
        {
            name = name ?? "";
            foreach (NamedVariable v in variables)
                if (v.Name == name) return v;
            return null;
        }

        T Get<T>(string name) where T : NamedVariable, new()
        {
            NamedVariable v = GetVariable(name);
            if (v == null)
            {
                v = new T { Name = name };
                variables.Add(v);
            }
            return v as T;
        }

        public FsmBool GetFsmBool(string name) { return Get<FsmBool>(name); }
        public FsmInt GetFsmInt(string name) { return Get<FsmInt>(name); }
        public FsmFloat GetFsmFloat(string name) { return Get<FsmFloat>(name); }
        public FsmString GetFsmString(string name) { return Get<FsmString>(name); }
        public FsmGameObject GetFsmGameObject(string name) { return Get<FsmGameObject>(name); }
        public FsmVector3 GetFsmVector3(string name) { return Get<FsmVector3>(name); }
    }
}
