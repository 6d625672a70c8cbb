/*
 * Maps the chosen mobile key to a Unity KeyCode on entry. Each frame after that, it sends
 * sendEvent while that key is held and writes whether it is held to storeResult. The action keeps
 * running until the state exits.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("DORRELOR Unique")]
    public sealed class DORRELOR_SendEventByMobileKey : FsmStateAction
    {        
        public enum eMobileKey
        {
            // 戻る
            Back,
            // ホーム
            Home,
            // メニュー
            Menu,
        }

        [RequiredField]
        public eMobileKey mobileKey;

        public FsmEvent sendEvent;

        [UIHint(UIHint.Variable)]
        public FsmBool storeResult;

        KeyCode key;
        bool isSettingKey = false;

        public override void Reset()
        {
            sendEvent = null;
            mobileKey = eMobileKey.Back;
            storeResult = null;
            isSettingKey = false;
        }

        public override void OnEnter()
        {
            // Back uses Escape, which is the key Unity reports for the Android back button.
            switch (mobileKey)
            {
                case eMobileKey.Back:
                    key = KeyCode.Escape;
                    break;

                case eMobileKey.Home:
                    key = KeyCode.Home;
                    break;

                case eMobileKey.Menu:
                    key = KeyCode.Menu;
                    break;

                default:
                    Finish();
                    return;
            }

            isSettingKey = true;
        }

        public override void OnUpdate()
        {
            // Covers the case where OnEnter took the default branch and chose no key.
            if (!isSettingKey)
            {
                Finish();
                return;
            }

            // GetKey stays true on every frame the key is held, so the event is sent repeatedly
            // rather than once per press.
            bool result = Input.GetKey(key);
            if (result)
            {
                Fsm.Event(sendEvent);
            }

            storeResult.Value = result;
        }
    }
}
