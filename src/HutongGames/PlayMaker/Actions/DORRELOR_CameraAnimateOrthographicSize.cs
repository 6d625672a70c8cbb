/*
 * Eases a Camera's orthographicSize from fromValue to toValue using the EaseFsmAction machinery.
 * OnEnter loads one-element from and to arrays, and OnUpdate copies the current value from
 * resultFloats onto the camera. When finishAction is set, the exact end value is written, and
 * finishing is deferred to the next update, which then sends finishEvent.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Animate a Camera's orthographic size.
	/// </summary>
	[ActionCategory("DORRELOR Unique")]
	public sealed class DORRELOR_CameraAnimateOrthographicSize : EaseFsmAction
	{
		[RequiredField]
		[CheckForComponent(typeof(Camera))]
		public FsmOwnerDefault gameObject;

		[RequiredField]
		public FsmFloat fromValue;

		[RequiredField]
		public FsmFloat toValue;

		private Camera m_Component;
		private bool m_FinishInNextStep;

		public override void Reset()
		{
			base.Reset();

			gameObject = null;
			fromValue = null;
			toValue = null;
			m_Component = null;
			m_FinishInNextStep = false;
	}

		public override void OnEnter()
		{
			base.OnEnter();

			var go = Fsm.GetOwnerDefaultTarget(gameObject);

			if (go)
				m_Component = go.GetComponent<Camera>();

			fromFloats = new float[1];
			fromFloats[0] = fromValue.Value;
			toFloats = new float[1];
			toFloats[0] = toValue.Value;
			resultFloats = new float[1];

			m_FinishInNextStep = false;
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			if (m_Component)
			{
				// Starts from the camera's current size, so the size is left unchanged while the
				// ease is not running.
				var temp = m_Component.orthographicSize;

				if (isRunning)
				{
					temp = resultFloats[0];
				}

				// Checked before the flag is set below, so Finish comes one update after the final
				// value is written.
				if (m_FinishInNextStep)
				{
					Finish();
					if (finishEvent != null)
					{
						Fsm.Event(finishEvent);
					}
				}

				if (finishAction && !m_FinishInNextStep)
				{
					// The end value is toValue unless reverse is set and true, in which case the
					// ease ends at fromValue.
					temp = reverse.IsNone ? toValue.Value : (reverse.Value ? fromValue.Value : toValue.Value);
					m_FinishInNextStep = true;
				}

				m_Component.orthographicSize = temp;
			}
		}

		public override void OnExit()
		{
			base.OnExit();

			if (m_Component == null)
				return;
		}
	}
}
