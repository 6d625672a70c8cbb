/*
 * Reads a named Bool variable of an FSM on the owner or another object and sends isTrue or isFalse
 * according to its value, finishing once an event is sent. ProcValue does this work for both
 * OnEnter and OnUpdate and returns whether it sent an event. With reverseValue the variable is
 * flipped before the event goes out.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("DORRELOR Unique")]
    public sealed class DORRELOR_TestFsmBool : FsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;

        [UIHint(UIHint.FsmName)]
        [Tooltip("Optional name of FSM on Game Object")]
        public FsmString fsmName;

        [RequiredField]
        [UIHint(UIHint.FsmBool)]
        public FsmString variableName;

        [Tooltip("Event to send if the Bool variable is True.")]
        public FsmEvent isTrue;

        [Tooltip("Event to send if the Bool variable is False.")]
        public FsmEvent isFalse;

        [Tooltip("Repeat every frame while the state is active.")]
        public bool everyFrame;

        [Tooltip("遷移時に値を反転する")]
        public bool reverseValue;

        private GameObject goLastFrame;

        // 指定のスクリプト
        private PlayMakerFSM fsm;

        public override void Reset()
        {
            gameObject = null;
            fsmName = string.Empty;
            isTrue = null;
            isFalse = null;
            everyFrame = true;
            reverseValue = true;
        }

        public override void OnEnter()
        {
            // The action only finishes here when nothing was sent and everyFrame is off; when an
            // event was sent, ProcValue has already finished it.
            if (!ProcValue() && !everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            ProcValue();
        }

        private bool ProcValue()
        {
            var go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go == null)
                return false;

            if (go != goLastFrame)
            {
                goLastFrame = go;
                fsm = ActionHelpers.GetGameObjectFsm(go, fsmName.Value);
            }

            if (fsm == null)
            {
                return false;
            }

            var fsmBool = fsm.FsmVariables.GetFsmBool(variableName.Value);
            // An unknown variable name gives no event, so with everyFrame set the action keeps
            // polling.
            if (fsmBool == null)
            {
                return false;
            }

            // A value whose matching event is not set is treated as no match and returns false.
            if ((fsmBool.Value == true) && (isTrue != null))
            {
                // Example: the value is true, isTrue is set and reverseValue is on. The variable
                // becomes false first, and then isTrue is sent.
                if (reverseValue)
                {
                    fsmBool.Value = !fsmBool.Value;
                }
                Fsm.Event(isTrue);
                Finish();
                return true;
            }
            else if ((fsmBool.Value == false) && (isFalse != null))
            {
                if (reverseValue)
                {
                    fsmBool.Value = !fsmBool.Value;
                }
                Fsm.Event(isFalse);
                Finish();
                return true;
            }
            return false;
        }
    }
}
