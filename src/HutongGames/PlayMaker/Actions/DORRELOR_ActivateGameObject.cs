/*
 * Reads a GameObject stored in a named GameObject variable of another FSM and sets that object's
 * active state, optionally for its whole child hierarchy. OnEnter applies the change once and
 * finishes unless everyFrame is set; with everyFrame, OnUpdate repeats the change each frame.
 * GetGameObject resolves the owner, then the FSM on it, and caches that FSM until the owner
 * changes. The last object changed is remembered so that OnExit can apply the opposite state when
 * resetOnExit is on.
 */
using UnityEngine;
using System;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// PlayMakerの遷移変更時に条件で指定したGameObjectのアクティブ状態を変更する
	/// </summary>
	[ActionCategory("DORRELOR Unique")]
	public sealed class DORRELOR_ActivateGameObject : FsmStateAction {
		[RequiredField]
		public FsmOwnerDefault gameObject;

		[UIHint(UIHint.FsmName)]
		[Tooltip("Optional name of FSM on Game Object")]
		public FsmString fsmName;

		[RequiredField]
		[UIHint(UIHint.FsmGameObject)]
		public FsmString variableName;

		[RequiredField]
		[Tooltip("GameObjectのActive状態を指定の値に変更する")]
		public FsmBool activate;

		[Tooltip("指定のGameObjectの子階層のオブジェクトもActiveを変更する")]
		public FsmBool recursive;

		[Tooltip("PlayMakerの遷移変更時にGameObjectのアクティブ状態を変更する")]
		public bool resetOnExit;

		[Tooltip("毎フレーム実行する?")]
		public bool everyFrame;

		[Tooltip("遷移変更時に更新を終了する?")]
		public bool exitFinish;

		/// <summary>
		/// Holds the object set by the latest DoActivateGameObject call. OnExit reverts only this
		/// object, so an object set in an earlier frame and later replaced keeps its state.
		/// </summary>
		private GameObject activatedGameObject;
		private GameObject goLastFrame;
		private PlayMakerFSM fsm;

		public override void Reset() {
			gameObject = null;
			activate = true;
			recursive = false;
			resetOnExit = false;
			everyFrame = false;
			exitFinish = true;
		}

		public override void OnEnter() {
			DoActivateGameObject ();

			if ( !everyFrame )
				Finish ();
		}

		public override void OnUpdate() {
			DoActivateGameObject ();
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

			// This Finish only matters when everyFrame kept the action running past OnEnter.
			if ( everyFrame && exitFinish )
				Finish ();
		}

		void DoActivateGameObject() {
			FsmGameObject go = GetGameObject ();

			if ( go == null )
				return;

			GameObject temp = go.Value;
			if ( temp == null )
				return;

			// Recursive mode sets every object in the hierarchy. The non-recursive path skips
			// SetActive when activeSelf already matches.
			if ( recursive.Value )
				SetActiveRecursively ( temp, activate.Value );
			else if ( temp.activeSelf != activate.Value )
				temp.SetActive ( activate.Value );

			activatedGameObject = temp;
		}

		public void SetActiveRecursively( GameObject go, bool state ) {
			go.SetActive ( state );
			foreach ( Transform childTransform in go.transform )
				SetActiveRecursively ( childTransform.gameObject, state );
		}

		private FsmGameObject GetGameObject() {
	        var ownerDefault = Fsm.GetOwnerDefaultTarget( gameObject );
	        if ( ownerDefault == null )
	            return null;

			// The FSM is looked up again only when the owner differs from the previous call.
			// Frames with the same owner reuse the cached FSM.
			if ( ownerDefault != goLastFrame ) {
				goLastFrame = ownerDefault;
				fsm = ActionHelpers.GetGameObjectFsm( ownerDefault, fsmName.Value );
			}

			if ( fsm == null )
				return null;

			return fsm.FsmVariables.GetFsmGameObject ( variableName.Value );
		}
	}
}
