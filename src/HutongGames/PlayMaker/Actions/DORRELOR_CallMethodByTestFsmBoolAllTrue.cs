/*
 * Checks several bool variables, each read from its own FSM target, against a per-entry expected
 * value, and runs optional actions when all of them match. The actions are invoking a method on a
 * component of the target object and sending an event; after them, each checked variable can be
 * flipped. fsmTarget and variableName are paired by index. FSM lookups are cached in a dictionary
 * keyed by the owner GameObject. The check runs on entry and, with everyFrame, on every update;
 * the action finishes on exit when exitFinish is set.
 */
using UnityEngine;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions {
	using System;
	/// <summary>
	/// 判定するFSMのBoolが指定の値であれば指定の条件を実行する
	/// </summary>
	[ActionCategory("DORRELOR Unique")]
	public sealed class DORRELOR_CallMethodByTestFsmBoolAllTrue : FsmStateAction {
		[ActionSection("判定する条件")]

		[CompoundArray("Object Count", "Fsm System", "Variable Name")]
		[RequiredField()]
		[UIHint(UIHint.FsmName)]
		[Tooltip("操作するFSM")]
		public FsmTarget[] fsmTarget;

		[RequiredField()]
		[UIHint(UIHint.FsmBool)]
		[Tooltip("判定する変数")]
		public Variable[] variableName;

		[ActionSection("条件達成時に呼ぶ関数(任意)")]
		[RequiredField]
		public FsmOwnerDefault target;

		[UIHint(UIHint.Script)]
		public FsmString behaviour;

		[UIHint(UIHint.Method)]
		public FsmString methodName;


		[ActionSection("条件達成時に呼ぶイベント(任意)")]
		[Tooltip("Where to send the event.")]
		public FsmEventTarget eventTarget;

		[Tooltip("The event to send. NOTE: Events must be marked Global to send between FSMs.")]
		public FsmEvent sendEvent;


		[ActionSection("オプション")]
		[HasFloatSlider(0, 10)]
		public FsmFloat delay;

		[Tooltip("Repeat every frame while the state is active.")]
		public bool everyFrame;

		[Tooltip("遷移時に値を反転する")]
		public bool reverseValue;

		[Tooltip("遷移変更時に更新を終了する?")]
		public bool exitFinish;

		[Serializable]
		public class FsmTarget {
			[RequiredField]
			public FsmOwnerDefault gameObject;

			public FsmString fsmName;
		}

		[Serializable]
		public class Variable {
			public bool isTrue;

			[RequiredField()]
			public FsmString Name;
		}


		private MonoBehaviour component;

		/// <summary>
		/// Caches the FSM for each owner GameObject. An entry is kept even if the lookup found
		/// nothing, so later calls for that owner reuse the null result.
		/// </summary>
		private Dictionary<GameObject,PlayMakerFSM> fsm = new Dictionary<GameObject, PlayMakerFSM>();

		public override void Reset() {
			fsmTarget = null;
			variableName = null;
			target = null;
			behaviour = string.Empty;
			methodName = string.Empty;
			eventTarget = null;
			sendEvent = null;
			delay = null;
			everyFrame = false;
			reverseValue = true;
			exitFinish = true;
		}

		public override void OnEnter() {
			DoAllTrue ();

			if ( !everyFrame )
				Finish ();
		}

		/// <summary>
		/// This Finish only applies when everyFrame kept the action running.
		/// </summary>
		public override void OnExit() {
			if ( everyFrame)
				if ( exitFinish )
					Finish ();
		}

		public override void OnUpdate() {
			DoAllTrue ();
		}

		private void DoAllTrue() {
			if ( !GetAllTrue () )
				return;

			// Nothing here runs unless every pair matched. The method is called only when both
			// behaviour and methodName are non-empty; the event is sent only when both eventTarget
			// and sendEvent are set.
			if ( !string.IsNullOrEmpty ( behaviour.Value ) && !string.IsNullOrEmpty ( methodName.Value ) )
				DoInvokeMethod ( Fsm.GetOwnerDefaultTarget ( target ), behaviour.Value, methodName.Value );

			if ( eventTarget != null && sendEvent != null )
				Fsm.Event ( eventTarget, sendEvent );

			// Flips every variable in fsmTarget, so the check stops matching until the values are
			// changed back. For example, entries expecting true and false then hold false and
			// true.
			if ( fsmTarget != null )
				if ( reverseValue ) {
					for ( int i = 0 ; i < fsmTarget.Length ; i++ ) {
						FsmBool value = GetBoolValue ( i );
						if ( value != null )
							value.Value = !value.Value;
					}
				}
		}

		private bool GetAllTrue() {
			bool temp = true;

			// No targets, or no names, counts as all true, so the actions run with nothing
			// checked.
			if ( fsmTarget == null || fsmTarget.Length == 0 )
				return temp;

			if ( variableName == null || variableName.Length == 0 )
				return temp;

			for ( int i = 0 ; i < fsmTarget.Length ; i++ ) {
				FsmBool value = GetBoolValue ( i );
				
				// variableName[i].isTrue is the expected value for entry i. A missing variable
				// fails the check.
				if ( value == null || value.Value != variableName[ i ].isTrue ) {
					temp = false;
					break;
				}
			}

			return temp;
		}

		private FsmBool GetBoolValue( int idx ) {
			// An index past either array yields an FsmBool holding false. In GetAllTrue that fails
			// an entry expecting true and passes one expecting false.
			if ( fsmTarget == null || fsmTarget.Length <= idx )
				return false;

			if ( variableName == null || variableName.Length <= idx )
				return false;

	        var ownerDefault = Fsm.GetOwnerDefaultTarget( fsmTarget[ idx ].gameObject );
	        if ( ownerDefault == null )
	            return null;

			// The first lookup for an owner uses the fsmName of the entry that reached it first.
			// Later entries on the same owner reuse that FSM.
			if ( !fsm.ContainsKey ( ownerDefault ) )
				fsm[ ownerDefault ] = ActionHelpers.GetGameObjectFsm( ownerDefault, fsmTarget[ idx ].fsmName.Value );

			if ( fsm == null || fsm[ ownerDefault ] == null )
				return null;

			return fsm[ ownerDefault ].FsmVariables.GetFsmBool ( variableName[ idx ].Name.Value );
		}

		private bool DoInvokeMethod( GameObject go, string behaviour, string method ) {
			if ( go == null )
				return false;

			component = go.GetComponent( behaviour ) as MonoBehaviour;

			if (component == null)
			{
				LogWarning( "CallMethodByTestFsmBool: " + go.name + " missing behaviour: " + behaviour);
				return false;
			}

			// Schedules the method by name on the found component, after delay seconds.
			component.Invoke(method, delay.Value);
			return true;
		}
	}
}
