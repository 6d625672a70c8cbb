/*
 * Mutes or unmutes one sound category through the audio manager according to a bool, once on entry
 * or every frame while everyFrame is set. Nothing happens while either the audio manager or the
 * preference manager is null, and no save data is written.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory ("DORRELOR Unique")]
	public sealed class DORRELOR_MuteVolume : FsmStateAction {
		public cAudioManager.eSoundType soundType;			
		[UIHint (UIHint.FsmBool)]
		public FsmBool mute;
		[Tooltip("Repeat every frame. Useful if you're waiting for a particular result.")]
		public bool everyFrame;
		
		private GameObject previousGo;
		private PlayMakerFSM fsm;
		
		public override void Reset ()
		{
			soundType = cAudioManager.eSoundType.Master;			
			mute = true;
			everyFrame = false;			
		}
		
		public override void OnEnter ()
		{
			DoFsmStateSwitch ();			

			if(!everyFrame) {
				Finish ();
			}
		}

		public override void OnUpdate ()
		{
			DoFsmStateSwitch ();
		}
		
		
		private void DoFsmStateSwitch ()
		{
			if(cSystem.AudioMgr != null &&
			   cSystem.PrefMgr != null) {
				// With everyFrame set, the same SetMute or ResumeMute call is repeated each frame
				// even when the bool has not changed.
				if(mute.Value) {
					cSystem.AudioMgr.SetMute(soundType);
				}
				else {
					cSystem.AudioMgr.ResumeMute(soundType);
				}
			}
		}
	}
}
