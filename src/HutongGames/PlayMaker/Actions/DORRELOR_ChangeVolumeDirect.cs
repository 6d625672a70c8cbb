/*
 * Sets the volume of one sound category to a float given directly on the action and copies it into
 * the matching save-data field for BGM, SE, Jingle or Voice. It runs once on entering the state,
 * or every frame while everyFrame is set. It does nothing while either the audio manager or the
 * preference manager is null.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory ("DORRELOR Unique")]
	public sealed class DORRELOR_ChangeVolumeDirect : FsmStateAction {
		public cAudioManager.eSoundType soundType;		
		[UIHint (UIHint.FsmFloat)]
		public FsmFloat volume;		
		[Tooltip("Repeat every frame. Useful if you're waiting for a particular result.")]
		public bool everyFrame;
		
		private GameObject previousGo;
		private PlayMakerFSM fsm;
		
		public override void Reset ()
		{
			soundType = cAudioManager.eSoundType.Master;			
			volume = 1.0f;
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
				cSystem.AudioMgr.SetVolume(this.soundType, volume.Value);
				// Master and unlisted categories only get the live SetVolume call, with no
				// save-data write.
				switch(soundType) {
					case cAudioManager.eSoundType.BGM:		  cSystem.PrefMgr.SaveData.VolumeBGM	  = volume.Value; break;
					case cAudioManager.eSoundType.SE:		  cSystem.PrefMgr.SaveData.VolumeSE		  = volume.Value; break;
					case cAudioManager.eSoundType.Jingle:	  cSystem.PrefMgr.SaveData.VolumeJingle	  = volume.Value; break;
					case cAudioManager.eSoundType.Voice:	  cSystem.PrefMgr.SaveData.VolumeVoice	  = volume.Value; break;
				}
			}
		}
		
		/// <summary>
		/// Editor check that returns a message when the volume is outside 0 to 1 (for example -0.2
		/// or 1.5) and null when it is in range.
		/// </summary>
		public override string ErrorCheck ()
		{
			string errorMissage = null;
			if(volume.Value < 0.0f) {
				errorMissage = "音量を0以上にしてください。";
			}
			else if(volume.Value > 1.0f) {
				errorMissage = "音量を1以下にしてください。";	
			}
			return errorMissage;
		}
	}
}
