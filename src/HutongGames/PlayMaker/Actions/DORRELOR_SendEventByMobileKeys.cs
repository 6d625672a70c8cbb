/*
 * Polls the Back, Home and Menu keys every frame, sending the matching event and storing the held
 * state of each key. There is no OnEnter, so the first check happens on the first update, and the
 * action never finishes by itself.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("DORRELOR Unique")]
    public sealed class DORRELOR_SendEventByMobileKeys : FsmStateAction
    {
        [ActionSection("Back")]
        public FsmEvent sendEventBack;
        [UIHint(UIHint.Variable)]
        public FsmBool storeResultBack;

        [ActionSection("Home")]
        public FsmEvent sendEventHome;
        [UIHint(UIHint.Variable)]
        public FsmBool storeResultHome;

        [ActionSection("Menu")]
        public FsmEvent sendEventMenu;
        [UIHint(UIHint.Variable)]
        public FsmBool storeResultMenu;

        public override void Reset()
        {
            sendEventBack = null;
            sendEventHome = null;
            sendEventMenu = null;
            storeResultBack = null;
            storeResultHome = null;
            storeResultMenu = null;
        }

        public override void OnUpdate()
        {
            // Back is read through Escape.
            bool result = Input.GetKey(KeyCode.Escape);
            if (result)
            {
                Fsm.Event(sendEventBack);
            }
            storeResultBack.Value = result;

            // Keys are checked in the order Back, Home, Menu. Once one is held, the later keys are
            // skipped for that frame, and their stored results keep their previous values.
            if (result)
            {
                return;
            }

            result = Input.GetKey(KeyCode.Home);
            if (result)
            {
                Fsm.Event(sendEventHome);
            }
            storeResultHome.Value = result;

            if (result)
            {
                return;
            }

            result = Input.GetKey(KeyCode.Menu);
            if (result)
            {
                Fsm.Event(sendEventMenu);
            }
            storeResultMenu.Value = result;
        }
    }
}
