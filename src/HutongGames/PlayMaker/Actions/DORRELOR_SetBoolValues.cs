/*
 * Copies boolValue into every FSM Bool variable listed in boolVariable, once on entry and also on
 * each frame when everyFrame is set.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("DORRELOR Unique")]
    [Tooltip("Activates/deactivates a Game Object. Use this to hide/show areas, or enable/disable many Behaviours at once.")]
    public class DORRELOR_SetBoolValues : FsmStateAction
    {        
        [RequiredField]
        [UIHint(UIHint.Variable)]
        public FsmBool[] boolVariable;

        [RequiredField]
        public FsmBool boolValue;

        public bool everyFrame;


        public override void Reset()
        {
            boolVariable = null;
            boolValue = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            // Every entry receives the same value, and an empty array changes nothing.
            foreach (var fsmBool in boolVariable)
            {
                fsmBool.Value = boolValue.Value;
            }

            // Without everyFrame the action finishes here and OnUpdate is not called.
            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            foreach (var fsmBool in boolVariable)
            {
                fsmBool.Value = boolValue.Value;
            }
        }        
    }
}
