/*
 * Plays a sound in one of two modes and stores its ID in an int variable. In Resources mode it
 * creates an instance from the given GameObject through the prefab factory and plays its
 * AudioSource with a delay. It then sets pitch, loop and volume using the returned ID. In
 * AssetBundle mode it creates a new GameObject with cPlaySound, hands it the bundle name, asset
 * name and settings, and lets a play callback write the ID. The action finishes at once in both
 * modes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory ("DORRELOR Unique")]
	public sealed class DORRELOR_PlaySound : FsmStateAction
	{
		/// <summary>
		/// Selects the loading path; this is separate from cAudioManager.eSoundType, which the
		/// volume and mute actions use.
		/// </summary>
		public enum eSoundType {
			AssetBundle,
			Resources,
		};
		public eSoundType playType;

		[ActionSection("直接読込する場合")]
		[CheckForComponent(typeof(AudioSource))]
		public FsmGameObject gameObject;

		[ActionSection("AssetBundle読込する場合")]
		public FsmString assetBundleName;
		public FsmString assetName;
		
		[ActionSection("機能")]
		public FsmFloat volume;
		public FsmFloat pitch;
		public FsmFloat delay;
		public FsmBool loop;
		/// <summary>
		/// Only the AssetBundle path uses this, handing it to cPlaySound as IsFinishedDestroy.
		/// </summary>
		public FsmBool	finishedDestroySelf;
		[UIHint(UIHint.Variable)]
		public FsmInt storeResult;
		
		public override void Reset()
		{
			playType			= eSoundType.Resources;
			assetBundleName		= string.Empty;
			assetName			= string.Empty;
			gameObject			= null;
			volume				= 1.0f;
			pitch				= 1.0f;
			delay				= 0.0f;
			loop                = false;
			finishedDestroySelf = false;
			storeResult			= null;
		}
		
		public override void OnEnter()
		{
			switch(this.playType) {
				case eSoundType.Resources:
					// Pitch, loop and volume are applied after Play and addressed by the ID that
					// Play returned.
					storeResult.Value = cSystem.AudioMgr.Play(cSystem.PrefabFty.Create(this.gameObject.Value).GetComponent<AudioSource>(), this.delay.Value);
					cSystem.AudioMgr.SetPitch(storeResult.Value, pitch.Value);
					cSystem.AudioMgr.SetLoop(storeResult.Value, loop.Value);
					cSystem.AudioMgr.SetVolume(storeResult.Value, volume.Value);
					break;
				case eSoundType.AssetBundle: {
						// The variable holds -1 until cPlaySound invokes the callback below with
						// the real ID.
						storeResult.Value = -1;
						GameObject obj = new GameObject("Pm_DORRELOR_Sound");
						var sound = obj.AddComponent<cPlaySound>();
						sound.AssetBundleName			= assetBundleName.Value;
						sound.SoundName					= assetName.Value;
						sound.RegisterPitch				= pitch.Value;
						sound.IsRegisterLoop			= loop.Value;
						sound.RegisterVolume			= volume.Value;
						sound.Delay						= this.delay.Value;
						sound.IsFinishedDestroy			= finishedDestroySelf.Value;
						sound.AddPlayEvent(
							(int id) => {
								storeResult.Value = id;
							}
						);
						sound.Play();
					}
					break;
				default:
					break;
			}
			Finish();
		}
		
		/// <summary>
		/// Collects every problem into one multi-line text and returns null when there are none.
		/// The checks are: a sound source for the chosen mode, volume within 0 to 1, pitch within
		/// -3 to 3, and delay of at least 0. For example, AssetBundle mode with an empty asset name
		/// and volume 1.5 yields two lines, one for the missing sound data and one for the volume
		/// above 1.
		/// </summary>
		public override string ErrorCheck()
		{
			bool isError = false;
			System.Text.StringBuilder str = new System.Text.StringBuilder();
			switch(this.playType) {
				case eSoundType.AssetBundle:
					if(string.IsNullOrEmpty(assetBundleName.Value) ||
					  	string.IsNullOrEmpty(assetName.Value)) {
						isError = true;
						str.AppendLine(string.Format("サウンドデータを設定してください。"));
					}
					break;
				case eSoundType.Resources:
					// Resources mode needs the GameObject, because OnEnter builds its instance
					// from it.
					if(gameObject.Value == null) {
						isError = true;
						str.AppendLine(string.Format("サウンドデータを設定してください。"));
					}
					break;
				default:
					isError = true;
					str.AppendLine(string.Format("不明なサウンドタイプです。"));
					break;
			}

			if(volume.Value < 0.0f) {
				isError = true;
				str.AppendLine(string.Format("音量を0以上にしてください。"));
			}
			else if(volume.Value > 1.0f) {
				isError = true;	
				str.AppendLine(string.Format("音量を1以下にしてください。"));
			}

			if(pitch.Value < -3.0f) {
				isError = true;
				str.AppendLine(string.Format("音程を-3以上にしてください。"));
			}
			else if(pitch.Value > 3.0f) {
				isError = true;			
				str.AppendLine(string.Format("音程を3以下にしてください。"));
			}
			
			if(delay.Value < 0f) {
				isError = true;
				str.AppendLine(string.Format("遅延を0以上にしてください。"));
			}
			return isError ? str.ToString(): null;
		}
	}


}
