/*
 * Changes a GameObject's active state only when the active state name of the FSM in eventTarget
 * passes a check against a list of state names. The check is All, Any or Not. When it passes, the
 * object (and optionally its children) is set, and the method reports success. OnEnter tries once,
 * OnUpdate keeps trying while everyFrame holds, and the action finishes on success when
 * changeFinish is set.
 */
using UnityEngine;
using System;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// PlayMakerの状態を確認してGameObjectのアクティブ状態を変更する
	/// </summary>
	[ActionCategory("DORRELOR Unique")]
	public sealed class DORRELOR_ActivateGameObjectByFsmState : FsmStateAction {
		[RequiredField]
		public FsmGameObject gameObject;

		[RequiredField]
		[Tooltip("Check to activate, uncheck to deactivate Game Object.")]
		public FsmBool activate;

		[Tooltip("Recursively activate/deactivate all children.")]
		public FsmBool recursive;

		[Tooltip("Repeat this action every frame. Useful if Activate changes over time.")]
		public bool everyFrame;

		[Tooltip("アクティブ設定時に更新を終了する")]
		public bool changeFinish;

		[ActionSection("State")]
		[RequiredField]
		[Tooltip("The GameObject to activate/deactivate.")]
		public FsmEventTarget eventTarget;

		[Tooltip("Chose judge state type.")]
		public eCheckType checkType;

		[UIHint(UIHint.FsmName)]
		[Tooltip("State name.")]
		public FsmString[] judgeState;

		public enum eCheckType {
			All,
			Any,
			Not
		}


		private GameObject activatedGameObject;
		private DelayedEvent delayedEvent;

		public override void Reset() {
			gameObject = null;
			activate = true;
			recursive = false;
			everyFrame = true;
			changeFinish = true;
			eventTarget = null;
			checkType = eCheckType.All;
			judgeState = new FsmString[1];
		}

		public override void OnEnter() {
			// Checks once on entry; without everyFrame the action then finishes. With it on, it
			// finishes on the first successful switch if changeFinish is set.
			if ( DoActivateGameObject () && changeFinish || !everyFrame )
				Finish ();
		}

		public override void OnUpdate() {
			if ( DoActivateGameObject () )
				if ( changeFinish )
					Finish ();
		}

		/// <summary>
		/// Returns true only when the state check passes and gameObject has a value. The state is
		/// checked before the object, so a failed check changes nothing.
		/// </summary>
		bool DoActivateGameObject() {
			switch( checkType ) {
			case eCheckType.All :
				// All: every entry must equal the one active state name. An empty list passes.
				foreach ( var s in judgeState ) {
					if ( !eventTarget.fsmComponent.ActiveStateName.Equals ( s.Value ) )
						return false;
				}
				break;
			case eCheckType.Any :
				// Any: passes when at least one entry matches. An empty list fails.
				bool a = false;
				foreach ( var s in judgeState ) {
					if ( !eventTarget.fsmComponent.ActiveStateName.Equals ( s.Value ) )
						continue;

					a = true;
					break;
				}

				if ( !a )
					return false;

				break;
			// Not: fails as soon as any entry matches the active state. An empty list passes.
			case eCheckType.Not :
				foreach ( var s in judgeState ) {
					if ( eventTarget.fsmComponent.ActiveStateName.Equals ( s.Value ) )
						return false;
				}
				break;
			}

			GameObject go = gameObject.Value;
			if ( go == null )
				return false;

			if ( recursive.Value )
				SetActiveRecursively ( go, activate.Value );
			else if ( go.activeSelf != activate.Value )
				go.SetActive ( activate.Value );

			activatedGameObject = go;

			return true;
		}

		public void SetActiveRecursively( GameObject go, bool state ) {
			// Applies the state to go first and then, depth-first, to each descendant, whatever
			// their current state.
			go.SetActive ( state );
			foreach ( Transform childTransform in go.transform )
				SetActiveRecursively ( childTransform.gameObject, state );
		}
	}
}
