/*
 * Sets the owner GameObject's active state, optionally through all its children, then sends an
 * event once and finishes, all within OnEnter. While setting states it notes whether any object
 * already had the requested state. With nonDuplicateEvent on, that case suppresses the event.
 * OnExit applies the opposite state to the last object changed when resetOnExit is set.
 */
using UnityEngine;
using System;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// PlayMakerの遷移変更時にイベントを発行とGameObjectのアクティブ状態を変更する
	/// </summary>
	[ActionCategory("DORRELOR Unique")]
	public sealed class DORRELOR_ActivateGameObjectAndSendEvent : FsmStateAction {
		[RequiredField]
		[Tooltip("The GameObject to activate/deactivate.")]
		public FsmOwnerDefault gameObject;

		[RequiredField]
		[Tooltip("Check to activate, uncheck to deactivate Game Object.")]
		public FsmBool activate;

		[Tooltip("Recursively activate/deactivate all children.")]
		public FsmBool recursive;

		[Tooltip("Reset the game objects when exiting this state. Useful if you want an object to be active only while this state is active.\nNote: Only applies to the last Game Object activated/deactivated (won't work if Game Object changes).")]
		public bool resetOnExit;

		[Tooltip("Where to send the event.")]
		public FsmEventTarget eventTarget;

		[RequiredField]
		[Tooltip("The event to send. NOTE: Events must be marked Global to send between FSMs.")]
		public FsmEvent sendEvent;

		[Tooltip("アクティブ状態重複時のイベント発行")]
		public bool nonDuplicateEvent;

		private GameObject activatedGameObject;
		private DelayedEvent delayedEvent;
		/// <summary>
		/// Set when an object already had the requested activeSelf. It is cleared at the end of
		/// OnEnter, so each entry starts fresh.
		/// </summary>
		private bool duplicateActive;


		public override void Reset() {
			gameObject = null;
			eventTarget = null;
			activate = true;
			recursive = false;
			resetOnExit = false;
			sendEvent = null;
			nonDuplicateEvent = false;
		}

		public override void OnEnter() {
			DoActivateGameObject ();

			// The event goes out unless a duplicate was found and nonDuplicateEvent is also set.
			// For example, activate=true on an already active object with nonDuplicateEvent on
			// sends nothing.
			if ( !duplicateActive || !nonDuplicateEvent )
				Fsm.Event ( eventTarget, sendEvent );

			duplicateActive = false;

			Finish ();
		}

		public override void OnExit() {
			if ( activatedGameObject == null )
				return;

			if ( resetOnExit ) {
				if ( recursive.Value )
					SetActiveRecursively ( activatedGameObject, !activate.Value );
				else
					activatedGameObject.SetActive ( !activate.Value );
			}
		}

		void DoActivateGameObject() {
			GameObject go = Fsm.GetOwnerDefaultTarget ( gameObject );
			if ( go == null )
				return;

			if ( recursive.Value )
				SetActiveRecursively ( go, activate.Value );
			else if ( go.activeSelf != activate.Value )
				go.SetActive ( activate.Value );
			else
				duplicateActive = true;

			activatedGameObject = go;
		}

		/// <summary>
		/// One already-matching object anywhere in the tree, root or child, marks the whole call as
		/// a duplicate.
		/// </summary>
		public void SetActiveRecursively( GameObject go, bool state ) {
			if ( go.activeSelf != state )
				go.SetActive ( state );
			else
				duplicateActive = true;

			foreach ( Transform childTransform in go.transform )
				SetActiveRecursively ( childTransform.gameObject, state );
		}
	}
}
