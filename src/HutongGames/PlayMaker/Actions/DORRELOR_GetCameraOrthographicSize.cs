/*
 * Copies the orthographicSize of the Camera on the target GameObject into a float variable, once
 * on entry or every frame while everyFrame is set. The Camera is looked up once in OnEnter and
 * reused by OnUpdate.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory ("DORRELOR Unique")]
	public sealed class DORRELOR_GetCameraOrthographicSize: FsmStateAction
	{
		[RequiredField]
		[CheckForComponent (typeof(Camera))]
		public FsmOwnerDefault gameObject;
		
		[UIHint (UIHint.Variable)]
		public FsmFloat value;
		
		public bool everyFrame;
		
		private Camera m_Component;
		
		public override void Reset ()
		{
			gameObject = null;
			value = null;
			everyFrame = false;
			
			m_Component = null;
		}
		
		public override void OnEnter ()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget (gameObject);
			// When the target is null, m_Component is not reassigned and keeps whatever an earlier
			// entry found.
			if (go != null) {
				m_Component = go.GetComponent<Camera> ();
			}
			
			DoGetOrthographicSize ();
			
			if (!everyFrame) {
				Finish ();
			}
		}
		
		public override void OnUpdate ()
		{
			DoGetOrthographicSize ();
		}
		
		private void DoGetOrthographicSize ()
		{
			// Unity's bool conversion is false for null or destroyed components, so without a
			// camera the variable is left unchanged.
			if (!m_Component) {
				return;
			}
			
			value.Value = m_Component.orthographicSize;
		}
	}
}
