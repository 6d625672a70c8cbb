/*
 * Pauses the sound whose ID is held in an int variable, such as the ID stored by the play-sound
 * action, and finishes immediately.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory ("DORRELOR Unique")]
	public sealed class DORRELOR_PauseSound : FsmStateAction
	{
		[UIHint(UIHint.Variable)]
		public FsmInt soundID;
		
		public override void Reset()
		{
			soundID = null;
		}
		
		public override void OnEnter()
		{
			cSystem.AudioMgr.Pause(soundID.Value);
			Finish();
		}
	}
}
