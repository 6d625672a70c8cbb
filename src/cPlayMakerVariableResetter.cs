/*
 * Captures the values of all named variables of every PlayMakerFSM on this object during Awake,
 * and writes those values back when Exec runs. Exec runs automatically on OnDisable unless
 * m_ResetOnDisable is cleared. cInfo pairs each variable with its captured value, and its
 * constructor and Reset test the variable against the same list of PlayMaker variable types.
 * Because capture happens in Awake, the restored values are whatever the variables held at that
 * moment.
 */
using System.Collections.Generic;
using UnityEngine;
using HutongGames.PlayMaker;

[RequireComponent(typeof(PlayMakerFSM))]
[AddComponentMenu("Script/Unique/Lobby/PlayMaker VariableResetter")]
public class cPlayMakerVariableResetter : cMonoBehaviourEx
{
    //Class
    sealed class cInfo
    {
        /// <summary>
        /// Reference to the live variable owned by the FSM; Reset writes into it directly.
        /// </summary>
        public NamedVariable Variables { get; private set; }

        /// <summary>
        /// A boxed copy for struct types such as Vector3 or Color. For GameObject, Material,
        /// Texture and other UnityEngine.Object values only the reference is kept, so restoring
        /// reassigns that reference and does not undo changes made to the object itself.
        /// </summary>
        public object DefaultValue { get; private set; }

        public cInfo(NamedVariable var)
        {
            this.Variables = var;

            {
                // The tests stop at the first matching type. A variable of a type not in this list
                // keeps DefaultValue null, and Reset leaves it untouched because none of its casts
                // match.
                var type = var as FsmFloat;
                if (type != null)
                {
                    this.DefaultValue = type.Value;
                    return;
                }
            }
            {
                var type = var as FsmInt;
                if (type != null)
                {
                    this.DefaultValue = type.Value;
                    return;
                }
            }
            {
                var type = var as FsmBool;
                if (type != null)
                {
                    this.DefaultValue = type.Value;
                    return;
                }
            }
            {
                var type = var as FsmGameObject;
                if (type != null)
                {
                    this.DefaultValue = type.Value;
                    return;
                }
            }
            {
                var type = var as FsmString;
                if (type != null)
                {
                    this.DefaultValue = type.Value;
                    return;
                }
            }
            {
                var type = var as FsmVector2;
                if (type != null)
                {
                    this.DefaultValue = type.Value;
                    return;
                }
            }
            {
                var type = var as FsmVector3;
                if (type != null)
                {
                    this.DefaultValue = type.Value;
                    return;
                }
            }
            {
                var type = var as FsmColor;
                if (type != null)
                {
                    this.DefaultValue = type.Value;
                    return;
                }
            }
            {
                var type = var as FsmRect;
                if (type != null)
                {
                    this.DefaultValue = type.Value;
                    return;
                }
            }
            {
                var type = var as FsmMaterial;
                if (type != null)
                {
                    this.DefaultValue = type.Value;
                    return;
                }
            }
            {
                var type = var as FsmTexture;
                if (type != null)
                {
                    this.DefaultValue = type.Value;
                    return;
                }
            }
            {
                var type = var as FsmQuaternion;
                if (type != null)
                {
                    this.DefaultValue = type.Value;
                    return;
                }
            }
            {
                var type = var as FsmObject;
                if (type != null)
                {
                    this.DefaultValue = type.Value;
                    return;
                }
            }
        }

        /// <summary>
        /// Goes through all the type tests without returning early, so every branch whose cast
        /// matches writes its value.
        /// </summary>
        public void Reset()
        {
            {
                var type = this.Variables as FsmFloat;
                if (type != null)
                {
                    // The cast unboxes the captured value; it matches because the constructor
                    // captured DefaultValue from the same variable type.
                    type.Value = (float)this.DefaultValue;
                }
            }
            {
                var type = this.Variables as FsmInt;
                if (type != null)
                {
                    type.Value = (int)this.DefaultValue;
                }
            }
            {
                var type = this.Variables as FsmBool;
                if (type != null)
                {
                    type.Value = (bool)this.DefaultValue;
                }
            }
            {
                var type = this.Variables as FsmGameObject;
                if (type != null)
                {
                    // A GameObject captured as null casts to null and clears the variable again.
                    type.Value = (GameObject)this.DefaultValue;
                }
            }
            {
                var type = this.Variables as FsmString;
                if (type != null)
                {
                    type.Value = (string)this.DefaultValue;
                }
            }
            {
                var type = this.Variables as FsmVector2;
                if (type != null)
                {
                    type.Value = (Vector2)this.DefaultValue;
                }
            }
            {
                var type = this.Variables as FsmVector3;
                if (type != null)
                {
                    type.Value = (Vector3)this.DefaultValue;
                }
            }
            {
                var type = this.Variables as FsmColor;
                if (type != null)
                {
                    type.Value = (Color)this.DefaultValue;
                }
            }
            {
                var type = this.Variables as FsmRect;
                if (type != null)
                {
                    type.Value = (Rect)this.DefaultValue;
                }
            }
            {
                var type = this.Variables as FsmMaterial;
                if (type != null)
                {
                    type.Value = (Material)this.DefaultValue;
                }
            }
            {
                var type = this.Variables as FsmTexture;
                if (type != null)
                {
                    type.Value = (Texture)this.DefaultValue;
                }
            }
            {
                var type = this.Variables as FsmQuaternion;
                if (type != null)
                {
                    type.Value = (Quaternion)this.DefaultValue;
                }
            }
            {
                var type = this.Variables as FsmObject;
                if (type != null)
                {
                    type.Value = (UnityEngine.Object)this.DefaultValue;
                }
            }
        }
    }

    //Param
    [SerializeField]
    bool m_ResetOnDisable = true;

    /// <summary>
    /// Holds one entry per named variable across all FSM components on this GameObject; it is
    /// filled once in Awake.
    /// </summary>
    List<cInfo> m_Variables = new List<cInfo>();

    //MonoBehaviour method
    protected virtual void Awake()
    {
        // RequireComponent guarantees at least one PlayMakerFSM, and every one of them is
        // included, not just the first.
        PlayMakerFSM[] list = this.GetComponents<PlayMakerFSM>();
        if(list != null)
        {
            foreach(PlayMakerFSM v in list)
            {
                // Missing components and FSMs without variables are skipped instead of stopping
                // the scan.
                if (v == null)
                {
                    continue;
                }
                FsmVariables val = v.FsmVariables;
                if (val != null)
                {
                    // Variables of every type are stored here, but only the types listed in cInfo
                    // are ever restored.
                    foreach (var val2 in val.GetAllNamedVariables())
                    {
                        m_Variables.Add(new cInfo(val2));
                    }
                }
            }
        }
    }

    void OnDisable()
    {
        // Resets on every disable, so re-enabling the object starts from the captured values.
        if (this.m_ResetOnDisable)
        {
            this.Exec();
        }
    }

    /// <summary>
    /// Public so the reset can be triggered without disabling the object. Before Awake the list is
    /// empty and nothing happens.
    /// </summary>
    public void Exec()
    {
        foreach (var val in this.m_Variables)
        {
            if (val != null)
            {
                val.Reset();
            }
        }
    }
}
