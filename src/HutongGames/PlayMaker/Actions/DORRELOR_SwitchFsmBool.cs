/*
 * Checks a list of Bool variables on another object's FSM and sends the event paired with the
 * first one that is true, optionally clearing all of them to false. It runs on entry and, by
 * default, on every frame. The FSM lookup is cached until the target object changes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("DORRELOR Unique")]
    public sealed class DORRELOR_SwitchFsmBool : FsmStateAction
    {
        [RequiredField]
        [Tooltip("The GameObject that owns the FSM.")]
        public FsmGameObject gameObject;

        [UIHint(UIHint.FsmName)]
        [Tooltip("Optional name of Fsm on GameObject. Useful if there is more than one FSM on the GameObject.")]
        public FsmString fsmName;

        /// <summary>
        /// compareTo[i] and sendEvent[i] form one pair in the inspector, so both arrays share the
        /// same index.
        /// </summary>
        [CompoundArray("State Switches", "Is True", "Send Event")]
        [UIHint(UIHint.FsmBool)]
        public FsmString[] compareTo;

        public FsmEvent[] sendEvent;

        [Tooltip("Repeat every frame. Useful if you're waiting for a particular result.")]
        public bool everyFrame;

        [Tooltip("値をすべてfalseにする")]
        public bool resetValue;

        GameObject previousGo;

        // 指定のスクリプト
        PlayMakerFSM fsm;

        public override void Reset()
        {
            gameObject = null;
            fsmName = null;
            compareTo = new FsmString[1];
            sendEvent = new FsmEvent[1];
            // By default the action polls every frame and clears the flags after a match.
            everyFrame = true;
            resetValue = true;
        }

        public override void OnEnter()
        {
            DoFsmStateSwitch();

            if (!everyFrame)
                Finish();
        }

        public override void OnUpdate()
        {
            DoFsmStateSwitch();
        }

        void DoFsmStateSwitch()
        {
            var go = gameObject.Value;
            if (go == null)
                return;

            if (go != previousGo)
            {
                fsm = ActionHelpers.GetGameObjectFsm(go, fsmName.Value);
                previousGo = go;
            }

            if (fsm == null)
                return;

            // Ensures only one event is sent per call, even when several variables are true.
            bool isSend = false;

            for (int i = 0; i < compareTo.Length; i++)
            {
                var fsmBool = fsm.FsmVariables.GetFsmBool(compareTo[i].Value);
                if (!isSend && fsmBool.Value)
                {
                    Fsm.Event(sendEvent[i]);
                    isSend = true;
                    // Without resetValue the loop stops at the first true variable and leaves
                    // every value as it was.
                    if (!resetValue)
                    {
                        break;
                    }
                }

                // With resetValue every listed variable is cleared, including those before and
                // after the match. Example: values false, true, true send sendEvent[1], and all
                // three end up false.
                if (resetValue)
                {
                    fsmBool.Value = false;
                }
            }
        }
    }
}
