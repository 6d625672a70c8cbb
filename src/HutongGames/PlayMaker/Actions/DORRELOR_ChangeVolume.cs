/*
 * Sets the volume of one sound category from a float variable, which it looks up by name on
 * another FSM. It also copies that value into the preference save data for the BGM, SE, Jingle and
 * Voice categories. OnEnter applies it once and finishes unless everyFrame is set; if it is set,
 * OnUpdate applies it again each frame. The target FSM is looked up only when the GameObject
 * changes and is cached in fsm between calls.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory ("DORRELOR Unique")]
	public sealed class DORRELOR_ChangeVolume : FsmStateAction {
		
		[RequiredField]
		[Tooltip("The GameObject that owns the FSM.")]
		public FsmGameObject gameObject;
		
		[UIHint(UIHint.FsmName)]
		[Tooltip("Optional name of Fsm on GameObject. Useful if there is more than one FSM on the GameObject.")]
		public FsmString fsmName;
		
		/// <summary>
		/// Holds the name of a float variable on the target FSM, not the volume itself; GetFsmFloat
		/// resolves that name on every call.
		/// </summary>
		[UIHint (UIHint.FsmFloat)]
		public FsmString volume;

		public cAudioManager.eSoundType soundType;
		
		[Tooltip("Repeat every frame. Useful if you're waiting for a particular result.")]
		public bool everyFrame;
		
		private GameObject previousGo;
		private PlayMakerFSM fsm;

		public override void Reset ()
		{
			gameObject = null;		
			fsmName = null;
			soundType = cAudioManager.eSoundType.Master;			
			volume = null;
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
			GameObject go = gameObject.Value;
			if(go == null) {
				return;
			}
			
			// cache component

			if (go != previousGo) {
				fsm = ActionHelpers.GetGameObjectFsm (go, fsmName.Value);
				previousGo = go;
			}
			
			if (fsm == null) {
				return;
			}
			
			// If the named variable is missing, GetFsmFloat gives null and nothing is changed.
			FsmFloat fFloat = fsm.FsmVariables.GetFsmFloat(volume.Value);
			if(fFloat != null) {
				if(cSystem.AudioMgr != null &&
				   cSystem.PrefMgr != null) {
					cSystem.AudioMgr.SetVolume(this.soundType, fFloat.Value);
					// Master and any other unlisted category only get the live SetVolume call;
					// nothing is written to save data for them.
					switch(soundType) {
						case cAudioManager.eSoundType.BGM:		  cSystem.PrefMgr.SaveData.VolumeBGM	  = fFloat.Value; break;
						case cAudioManager.eSoundType.SE:		  cSystem.PrefMgr.SaveData.VolumeSE		  = fFloat.Value; break;
						case cAudioManager.eSoundType.Jingle:	  cSystem.PrefMgr.SaveData.VolumeJingle	  = fFloat.Value; break;
						case cAudioManager.eSoundType.Voice:	  cSystem.PrefMgr.SaveData.VolumeVoice	  = fFloat.Value; break;
					}
				}
			}
		}
	}
}
