/*
 * Writes boolValue into a named Bool variable of a PlayMakerFSM on the owner or another object,
 * either once on entry or every frame when everyFrame is set. SetBoolValue looks up the FSM only
 * when the target object changes and caches the result in fsm for later calls.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("DORRELOR Unique")]
    [Tooltip("Sets the value of a Bool Variable.")]
    public class DORRELOR_SetBoolValue : FsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;

        [UIHint(UIHint.FsmName)]
        [Tooltip("Optional name of FSM on Game Object")]
        public FsmString fsmName;

        [RequiredField]
        [UIHint(UIHint.FsmBool)]
        [Tooltip("変更するbool型のFSM変数")]
        public FsmString variableName;

        [RequiredField]
        [Tooltip("変更後のFSM変数の状態")]
        public FsmBool boolValue;

        [Tooltip("毎フレーム更新する?")]
        public bool everyFrame;

        [Tooltip("遷移変更時に更新を終了する?")]
        public bool exitFinish;

        /// <summary>
        /// Target of the previous lookup; comparing against it avoids searching for the FSM on
        /// every frame.
        /// </summary>
        private GameObject goLastFrame;

        // 指定のスクリプト
        private PlayMakerFSM fsm;

        public override void Reset()
        {
            gameObject = null;
            fsmName = string.Empty;
            variableName = null;
            boolValue = null;
            everyFrame = false;
            exitFinish = true;
        }

        public override void OnEnter()
        {
            //Prime
            SetBoolValue(boolValue.Value);

            //Exit
            if (!everyFrame)
            {
                // Finishing here also stops OnUpdate, so the per-frame write only happens when
                // everyFrame is set.
                Finish();
            }
        }

        public override void OnExit()
        {
            // OnExit only finishes the action; it does not restore the variable's earlier value.
            if (everyFrame && exitFinish)
                Finish();
        }

        public override void OnUpdate()
        {
            SetBoolValue(boolValue.Value);
        }

        private void SetBoolValue(bool value)
        {
            var go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go == null)
                return;

            if (go != goLastFrame)
            {
                goLastFrame = go;
                // The FSM is only looked up again when the target changes, so a changed fsmName on
                // the same object is not picked up until then.
                fsm = ActionHelpers.GetGameObjectFsm(go, fsmName.Value);
            }

            if (fsm == null)
            {
                return;
            }

            // The variable is looked up by name on every call; only the FSM itself is cached.
            var fsmBool = fsm.FsmVariables.GetFsmBool(variableName.Value);
            fsmBool.Value = value;
        }
    }
}
