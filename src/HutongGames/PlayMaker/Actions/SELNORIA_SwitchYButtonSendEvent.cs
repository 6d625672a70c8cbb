/*
 * Sends the chosen event when this player's Y button is released, but only if it was pressed while
 * the same FSM state was active. OnEnter caches the player ID from the cursor manager, and
 * OnUpdate stores the active state name on press and checks it on release.
 */
using HutongGames.PlayMaker;
using Library.DesignPattern;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("SWITCH")]
	[Tooltip("Fires an event on click for a UGui Slider component.")]
	public class SELNORIA_SwitchYButtonSendEvent : FsmStateAction
	{
		
		[RequiredField]
		[Tooltip("Send this event when Clicked.")]
		public FsmEvent sendEvent;
		
		private global::cCursorManager.ePlayerID m_PlayerID;
		private string state_name = string.Empty;
		
		public override void OnEnter()
		{
			m_PlayerID = cSingleton<global::cCursorManager>.Instance.GetPlayerID();
		}
		
		public override void Reset()
		{
			sendEvent = null;
		}
		
		public override void OnUpdate()
		{
			base.OnUpdate();
			
			bool DownButton = cSingleton<global::cCursorManager>.Instance.GetInputButtonYDown(m_PlayerID);
			if (DownButton ) {
				// A later press in the same state simply overwrites the stored name.
				state_name = Fsm.ActiveStateName;
			}

			// ボタンを離したときにfsmにイベント送信
			bool PushButton = cSingleton<global::cCursorManager>.Instance.GetInputButtonYUp(m_PlayerID);
			if ( PushButton  && state_name == Fsm.ActiveStateName ) {
				
				Fsm.Event(sendEvent);
				// Clearing the name means the next event needs a fresh press.
				state_name = string.Empty;
			}
		}
	}
}
