/*
 * Configures the cFade component on a GameObject with a color, duration, delay and easing, then
 * starts its fade-in. When the fade-in completes, finishEvent is sent to this FSM. The action
 * finishes right away, so the state moves on only through that completion event.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory ("DORRELOR Unique")]
	public sealed class DORRELOR_FadeIn : ComponentAction<cFade>
	{
		[CheckForComponent (typeof(cFade))]
		public FsmGameObject	gameObject;
		
		[RequiredField]
		public FsmColor fadeColor;
		
		[RequiredField]
		[HasFloatSlider (0f, 10f)]
		public FsmFloat	time;

		[RequiredField]
		[HasFloatSlider (0f, 10f)]
		public FsmFloat delay;
		
		public FsmEvent finishEvent;

		//イージングの種類
		public iTween.EaseType easeType = iTween.EaseType.linear;

		public override void Reset ()
		{
			fadeColor = null;
			time = 0.5f;
			delay = 0.0f;
			finishEvent = null;
		}

		public override void OnEnter ()
		{
			// Each early return skips Finish, so the action stays unfinished when there is no
			// object or no cFade.
			if (gameObject == null) {
				return;
			}
			
			GameObject go = gameObject.Value;			
			if (go == null) {
				return;
			}

			cFade fade = go.GetComponent<cFade>();
			if (fade == null) {
				return;
			}

			fade.FadeColor			= fadeColor.Value;
			fade._fTime				= time.Value;
			fade.Delay				= delay.Value;
			fade.EaseType			= easeType;

			// The clear runs before the attach, so the callback registered next is not removed by
			// it.
			fade.ClearFadeInCompleteEvent();
			fade.AttachFadeInCompleteEvent(() => {
				Fsm.Event(finishEvent);
			});

			fade.FadeIn ();
			Finish();
		}
	}
}
