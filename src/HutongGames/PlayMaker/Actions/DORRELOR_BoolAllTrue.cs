/*
 * Reads a list of bool variables by name from one FSM on a target GameObject and checks that all
 * of them are true. When they are, it sends sendEvent, and it writes the outcome to storeResult if
 * one is given. It runs once on entry, or every frame with everyFrame. The FSM lookup is cached
 * until the owner object changes.
 */
using UnityEngine;
using System;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// 指定したFSMのBool変数が全てtrueであればイベントを送信する
	/// </summary>
	[ActionCategory("DORRELOR Unique")]
	public sealed class DORRELOR_BoolAllTrue : FsmStateAction {
		[RequiredField]
		public FsmOwnerDefault gameObject;

		[UIHint(UIHint.FsmName)]
		[Tooltip("Optional name of FSM on Game Object")]
		public FsmString fsmName;

		[RequiredField]
		[UIHint(UIHint.FsmBool)]
		[Tooltip("判定する変数")]
		public FsmString[] variableName;

		[Tooltip("条件を満たした時に送信するイベントを選択する")]
		public FsmEvent sendEvent;

		[UIHint(UIHint.Variable)]
		[Tooltip("条件結果を格納する変数を選択する")]
		public FsmBool storeResult;

		[Tooltip("毎フレーム実行する?")]
		public bool everyFrame;

		[Tooltip("遷移変更時に更新を終了する?")]
		public bool exitFinish;

		private GameObject goLastFrame;
		private PlayMakerFSM fsm;

		public override void Reset() {
			gameObject = null;
			fsmName = string.Empty;
			variableName = null;
			sendEvent = null;
			storeResult = null;
			everyFrame = false;
			exitFinish = true;
		}

		public override void OnEnter() {
			DoAllTrue ();

			if ( !everyFrame )
				Finish ();
		}

		public override void OnUpdate() {
			DoAllTrue ();
		}

		private void DoAllTrue() {
			// An empty name list does nothing: no event is sent and storeResult is not written.
			if ( variableName.Length == 0 )
				return;

			bool temp = true;
			for ( int i = 0 ; i < variableName.Length ; i++ ) {
				FsmBool value = GetBoolValue ( i );
				// A missing FSM or variable counts as false, and the first false stops the scan.
				// For example, names [a,b] with a=true and b missing give false.
				if ( value == null || !value.Value ) {
					temp = false;
					break;
				}
			}

			if ( temp )
				Fsm.Event ( sendEvent );

			if ( storeResult != null )
				storeResult.Value = temp;
		}

		private FsmBool GetBoolValue( int idx ) {
			// An out-of-range index yields an FsmBool holding false, which the caller treats as
			// not true.
			if ( variableName.Length <= idx )
				return false;

	        var ownerDefault = Fsm.GetOwnerDefaultTarget( gameObject );
	        if ( ownerDefault == null )
	            return null;

			// The FSM is looked up again only when the owner changes between calls.
			if ( ownerDefault != goLastFrame ) {
				goLastFrame = ownerDefault;
				fsm = ActionHelpers.GetGameObjectFsm( ownerDefault, fsmName.Value );
			}

			if ( fsm == null )
				return null;

			return fsm.FsmVariables.GetFsmBool ( variableName[ idx ].Value );
		}
	}
}
