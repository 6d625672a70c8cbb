/*
 * Configures a cFade with color, duration, delay and easing, starts its fade-out, and sends
 * finishEvent when it completes. If no GameObject is set, it instantiates the Fade prefab from
 * Resources and uses the prefab's child named Image as the cFade holder. The action finishes
 * immediately after the fade starts.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory ("DORRELOR Unique")]
	public sealed class DORRELOR_FadeOut : ComponentAction<cFade>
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
			delay = 0f;
			finishEvent = null;
		}

		public override void OnEnter ()
		{
			GameObject go = null;
			// When a GameObject is supplied, go stays null and the prefab is never loaded; the
			// supplied object is used directly below.
			if (gameObject.Value == null) {
				go = GameObject.Instantiate((GameObject)Resources.Load("Prefab/UI/Fade"));
			}

			GameObject img = gameObject.Value;
			if (img == null) {
				img = go.Child ("Image");
			}

			cFade fade = img.GetComponent<cFade>();
			if (fade == null) {
				return;
			}

			fade.FadeColor			= fadeColor.Value;
			fade._fTime				= time.Value;
			fade.Delay				= delay.Value;
			fade.EaseType			= easeType;

			// The clear comes before the attach, so only the callback registered here remains
			// after this step.
			fade.ClearFadeOutCompleteEvent();
			fade.AttachFadeOutCompleteEvent(() => {
				Fsm.Event(finishEvent);
			});
			fade.FadeOut ();
			Finish();
		}
	}
}
