/*
 * Watches one bool variable in another FSM and, when it equals isTrue, invokes a named method on a
 * named component of the target object after an optional delay. After a successful invoke it can
 * flip the variable. With reverseValue on, the call therefore fires once each time the value
 * reaches isTrue, not every frame. The check runs on entry and, with everyFrame, in each OnUpdate.
 * The FSM lookup is cached until the owner changes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// 判定するFSMのBoolが指定の値であれば指定の条件を実行する
	/// </summary>
	[ActionCategory("DORRELOR Unique")]
	public sealed class DORRELOR_CallMethodByTestFsmBool : FsmStateAction {
		[RequiredField]
		public FsmOwnerDefault gameObject;

		[UIHint(UIHint.FsmName)]
		[Tooltip("Optional name of FSM on Game Object")]
		public FsmString fsmName;

		[RequiredField]
		[UIHint(UIHint.FsmBool)]
		public FsmString variableName;

		[ActionSection("Function")]
		public bool isTrue;

		[RequiredField]
		public FsmOwnerDefault target;

		[RequiredField]
		[UIHint(UIHint.Script)]
		public FsmString behaviour;

		[RequiredField]
		[UIHint(UIHint.Method)]
		public FsmString methodName;

		[ActionSection("Option")]
		[HasFloatSlider(0, 10)]
		public FsmFloat delay;

		[Tooltip("Repeat every frame while the state is active.")]
		public bool everyFrame;

		[Tooltip("遷移時に値を反転する")]
		public bool reverseValue;

		private GameObject goLastFrame;
		private PlayMakerFSM fsm;
		private MonoBehaviour component;

		public override void Reset() {
			gameObject = null;
			fsmName = string.Empty;
			variableName = string.Empty;
			isTrue = true;
			target = null;
			behaviour = string.Empty;
			methodName = string.Empty;
			delay = null;
			everyFrame = false;
			reverseValue = true;
		}

		public override void OnEnter() {
			FsmBool value = GetBoolValue ();

			// The flip happens only when the invoke was scheduled. A missing target object or
			// component leaves the variable as it was.
			if ( value != null && value.Value == isTrue )
				if ( DoInvokeMethod ( Fsm.GetOwnerDefaultTarget ( target ), behaviour.Value, methodName.Value ) )
					if ( reverseValue )
						value.Value = !value.Value;

			if ( !everyFrame ) Finish();
		}

		public override void OnUpdate() {
			FsmBool value = GetBoolValue ();

			if ( value != null && value.Value == isTrue )
				if ( DoInvokeMethod ( Fsm.GetOwnerDefaultTarget ( target ), behaviour.Value, methodName.Value ) )
					if ( reverseValue )
						value.Value = !value.Value;
		}

		private FsmBool GetBoolValue() {
	        var ownerDefault = Fsm.GetOwnerDefaultTarget( gameObject );
	        if ( ownerDefault == null )
	            return null;

			// The FSM is looked up again only when the owner differs from the previous call.
			if ( ownerDefault != goLastFrame ) {
				goLastFrame = ownerDefault;
				fsm = ActionHelpers.GetGameObjectFsm( ownerDefault, fsmName.Value );
			}

			if ( fsm == null )
				return null;

			return fsm.FsmVariables.GetFsmBool ( variableName.Value );
		}

		private bool DoInvokeMethod( GameObject go, string behaviour, string method ) {
			if ( go == null )
				return false;

			// Looks up the component by type name. A component that is not a MonoBehaviour also
			// gives null and logs the warning.
			component = go.GetComponent( behaviour ) as MonoBehaviour;

			if (component == null)
			{
				LogWarning( "CallMethodByTestFsmBool: " + go.name + " missing behaviour: " + behaviour);
				return false;
			}

			// Invoke schedules the call after delay seconds. For example, a delay of 0.5 runs the
			// method half a second later, not during this frame.
			component.Invoke(method, delay.Value);
			return true;
		}
	}
}
