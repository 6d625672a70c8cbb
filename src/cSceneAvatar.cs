/*
 * Runs the avatar screen. On start it requests the user's avatar list, and the GetAvatarInfo reply
 * in Notify rebuilds one button per avatar, keyed by avatar id in m_SelectAvatarBtnAry, setting
 * NEW badges and highlighting the saved avatar. Picking a button sets m_SelectAvatar and shows the
 * saved and picked avatars side by side. OnDecide sends the save request, and the SaveAvatarInfo
 * reply commits the pick to the user data and moves the highlight. Audio delivered by asset
 * bundles is registered, and BGM clips are played.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using Library.Common;

[DisallowMultipleComponent]
[AddComponentMenu("Scripts/Scene/Scene Avatar")]
//--------------------------------------------------------
//  cSceneAvatarクラス
//
//--------------------------------------------------------
public class cSceneAvatar : cScene 
{
	//-------------------------------------------------
	//  【private 変数】
	//
	//-------------------------------------------------
	private GameObject m_Prefab = null;
	/// <summary>
	/// Found among the children of UpdownUI and refreshed with SetTopUI after each save.
	/// </summary>
	private cUISetting m_UpdownUI = null;

	[SerializeField]
	private cAvatarIcon m_NowAvatar;
	[SerializeField]
	private cAvatarIcon m_NextAvatar;
	[SerializeField]
	private GameObject m_ScrollViewAvatarList = null;
	[SerializeField]
	private Text m_SelectAvatarName = null;

	/// <summary>
	/// Holds the latest ConnectFinished entry. Reset clears only the payload and the connection
	/// flag, leaving Type as it was.
	/// </summary>
	sealed class cConnectInfo
	{
		public cConnectInfo() { Reset(); }
		public cServerConnectManager.eConnectType Type;
		public object Data;
		public bool   IsConnect;

		public void Reset()
		{
			Data      = null;
			IsConnect = true;
		}
	}
	private cConnectInfo m_ConnectInfo = new cConnectInfo();
	/// <summary>
	/// Maps each avatar id to its list button. Ids must be unique, since Add throws on a duplicate,
	/// and the display helpers throw for a missing id.
	/// </summary>
	private Dictionary<int,GameObject> m_SelectAvatarBtnAry = new Dictionary<int,GameObject>();
	/// <summary>
	/// The avatar picked on screen; it becomes the stored face only when the SaveAvatarInfo reply
	/// arrives.
	/// </summary>
	private int m_SelectAvatar = 0;
	/// <summary>
	/// Avatar that is currently saved; used to clear the old highlight after
	/// saving and to undo on cancel.
	/// </summary>
	private int m_PrevSelectAvatar = 0;

	private GameObject m_SoundPrefabOk;
	private GameObject m_SoundPrefabCancel;

	//=========================================================
	//  【MonoBehaviour関数】
	//
	//---------------------------------------------------------
	//初期化
	//---------------------------------------------------------
	protected override void Start()
	{
		base.Start();

		// Loaded before the request below, so it is ready when the reply builds the list.
		m_Prefab = Resources.Load("Prefab/Avatar/AvatarListButton") as GameObject;

		m_SoundPrefabOk = Resources.Load("Prefab/Audio/SE/se1") as GameObject;
		m_SoundPrefabCancel = Resources.Load("Prefab/Audio/SE/se2") as GameObject;

		GameObject go = GameObject.Find("UpdownUI");
		if(go == null) {
		    go = (GameObject)Instantiate(Resources.Load("Prefab/UI/UpdownUI"));
		}
		m_UpdownUI = go.GetComponentInChild<cUISetting>("UpdownUI");	//※子オブジェクトをすべて探し、「UpdownUI」を見つける

		// The reply arrives through Notify, and the list stays empty until then.
		cSystem.ServerMgr.Connect_GetAvatarInfo( this, cSystem.PrefMgr.UserData.Basic.UserId );
		cSystem.ChangeSound(this, cSystem.eBgmType.Home);
		cSystem.SetBehaviorLog(710001, "アバター：遷移");
	}

	//=========================================================
	//  【イベント処理】
	//
	//---------------------------------------------------------
	//	監視処理
	//---------------------------------------------------------
	public override bool Notify( cMonoBehaviourEx subject)
	{
		if(subject != null && subject.SubjectData != null){
			if( subject is cServerConnectManager )
			{
				for( int i = 0; i < subject.SubjectData.Count(); i++ )
				{
					switch( subject.SubjectData[i].Command )
					{
						case Library.Common.cnxDefine.eSendType.ConnectFinished:
							m_ConnectInfo.Type      = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
							m_ConnectInfo.Data      = subject.SubjectData[i].Argument[1];
							m_ConnectInfo.IsConnect = (bool)subject.SubjectData[i].Argument[2];

							switch( m_ConnectInfo.Type )
							{
								case cServerConnectManager.eConnectType.GetAvatarInfo:
									cServerConnectManager.cReceiveGetAvatarInfo recv = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetAvatarInfo;
									// The pick and the saved avatar both start at the stored face,
									// so the highlight and the name match the saved state.
									m_SelectAvatar = cSystem.PrefMgr.UserData.Basic.AvatarFace;
									m_PrevSelectAvatar = m_SelectAvatar;
									m_SelectAvatarName.text = GetAvatarName(m_SelectAvatar);

									// Old buttons and the id map are cleared before rebuilding, so
									// a second reply does not hit duplicate keys.
									AvatarListClear();
									for(int aa = 0; aa < recv.avatar_data.Length; aa++)
									{
										// A new_flag of 0 turns the NEW badge on; any other value
										// hides it.
										AddAvatarList(aa, recv.avatar_data[aa].avatar_id, (recv.avatar_data[aa].new_flag==0)?true:false );
									}
									TransitionFSM("TRANSITION");
									break;

								case cServerConnectManager.eConnectType.SaveAvatarInfo:
									// The user data changes only here, after the server confirms
									// the save, not when OnDecide sends it.
									cSystem.PrefMgr.UserData.Basic.AvatarFace = m_SelectAvatar;
									// The saved avatar's NEW badge is hidden.
									EnableNewDisp(m_SelectAvatar , false);
									// Clears the highlight on the previously saved avatar
									// and sets it on the newly saved one.
									EnableSelectDisp(m_PrevSelectAvatar , false);
									// This runs after the clear above, so saving the same avatar
									// again still leaves it highlighted.
									EnableSelectDisp(m_SelectAvatar , true);
									m_PrevSelectAvatar = m_SelectAvatar;
									m_SelectAvatarName.text = GetAvatarName(m_SelectAvatar);
									m_UpdownUI.SetTopUI();
									TransitionFSM("TRANSITION");
									break;
								default:
									break;
							}
						break;

						// Errors, timeouts, server errors and master updates cause no change on
						// this screen.
						case Library.Common.cnxDefine.eSendType.ConnectError:
							break;
						case Library.Common.cnxDefine.eSendType.ConnectTimeOut:
							break;
						case Library.Common.cnxDefine.eSendType.ServerError:
							break;

						case Library.Common.cnxDefine.eSendType.MasterUpdate:
							break;
					}
				}
			}
			else if( subject is cSceneAvatar )
			{
				// Notifications from a cSceneAvatar get the same audio handling as those from the
				// asset bundle manager.
				for( int i = 0; i < subject.SubjectData.Count(); i++ )
				{
					cnxDefine.eSendType command = subject.SubjectData[i].Command;
					switch( command )
					{
						case Library.Common.cnxDefine.eSendType.GetAssetBundle:
						{
							GameObject goResource = subject.SubjectData[i].Argument[0] as GameObject;
							//非同期通信で受け取ったBGMは ここで消える(音が止まる)
							AudioSource source = goResource?goResource.GetComponent<AudioSource>():null;
							if( source != null )  //サウンド
							{
								if(source.name.StartsWith("bgm")){
									cSystem.AudioMgr.ChangeSnapshot(cAudioManager.eSnapshot.Main);
									cSystem.AudioMgr.ActiveListener(true);

									cSystem.AudioMgr.RegisterDirect(source);
									cSystem.AudioMgr.PlayBGM(source.name);
								}
								else
								{
									cSystem.AudioMgr.RegisterDirect(source);
								}
							}
						}
						break;
					}
				}
			}
			else if( subject is cAssetBundleManager )
			{
				for( int i = 0; i < subject.SubjectData.Count(); i++ )
				{
					cnxDefine.eSendType command = subject.SubjectData[i].Command;
					switch( command )
					{
						case Library.Common.cnxDefine.eSendType.GetAssetBundle:
						{
							GameObject goResource = subject.SubjectData[i].Argument[0] as GameObject;
							//非同期通信で受け取ったBGMは ここで消える(音が止まる)
							AudioSource source = goResource?goResource.GetComponent<AudioSource>():null;
							if( source != null )  //サウンド
							{
								if(source.name.StartsWith("bgm")){
									cSystem.AudioMgr.ChangeSnapshot(cAudioManager.eSnapshot.Main);
									cSystem.AudioMgr.ActiveListener(true);

									cSystem.AudioMgr.RegisterDirect(source);
									cSystem.AudioMgr.PlayBGM(source.name);
								}
								else
								{
									cSystem.AudioMgr.RegisterDirect(source);
								}
							}
						}
						break;
					}
				}
			}
		}
		return base.Notify(subject);
	}

	// アバターリスト消去
	private void AvatarListClear()
	{
		// The map is emptied at once, but Destroy removes the old buttons only at the end of the
		// frame, so they stay briefly beside the new ones.
		m_SelectAvatarBtnAry.Clear();
		if(m_ScrollViewAvatarList!=null){
			foreach(Transform t in m_ScrollViewAvatarList.transform)
			{
			    GameObject.Destroy(t.gameObject);
		    }
		}
	}

	// アバターリストボタン追加
	private void AddAvatarList(int index ,int id , bool bNew)
	{
		GameObject goAvaterListButton = GameObject.Instantiate(m_Prefab) as GameObject;
		Button button = goAvaterListButton.GetComponent<Button>();

		// Each button first selects its own id, then plays the OK sound.
		button.onClick.AddListener(()=>OnAvatarSelect(id));
		button.onClick.AddListener(OnPlaySE);

		cAvatarListButton avatar_button = goAvaterListButton.GetComponent<cAvatarListButton>();		//ボタンにアバターのIDを格納
		if(avatar_button != null){
			avatar_button.SetAvatarID(id ,true);
		}
		// Without a list container, the button is created but left without a parent.
		if(m_ScrollViewAvatarList!=null){
			goAvaterListButton.transform.SetParent(m_ScrollViewAvatarList.transform, false);
		}
		// Registered before the display helpers below, because they look the button up by id.
		m_SelectAvatarBtnAry.Add(id , goAvaterListButton);

		//NEW表示非表示
		EnableNewDisp(id , bNew);
		//現在のアバター
		EnableSelectDisp(id , (id == m_SelectAvatar)?true:false);
	}

	//NEW表示非表示
	private void EnableNewDisp(int id ,bool enable)
	{
		// Throws if id has no button in the map.
		cAvatarListButton abtn = m_SelectAvatarBtnAry[id].GetComponent<cAvatarListButton>();
		abtn.EnableNewDisp(enable);
	}

	//アバター選択表示非表示
	private void EnableSelectDisp(int id ,bool enable)
	{
		cAvatarListButton abtn = m_SelectAvatarBtnAry[id].GetComponent<cAvatarListButton>();
		abtn.EnableSelectDisp(enable);
	}

	//アバター名返す
	private string GetAvatarName(int id)
	{
		cServerConnectManager.cAvatarData avatarInfo = cSystem.DatabaseMgr.GetAvatarInfo(id);
		// Returns an empty name when the database has no record for id.
		if(avatarInfo!=null){
			return avatarInfo.avatar_name;
		}
		return string.Empty;
	}

	//	アバターリストボタン 選択した時の処理
	public void OnAvatarSelect(int id)	//アバターのIDを渡す
	{
		// m_PrevSelectAvatar always holds the saved avatar, so cancel returns to it even after
		// several picks without saving.
		m_PrevSelectAvatar = cSystem.PrefMgr.UserData.Basic.AvatarFace;
		m_SelectAvatar = id;
		// The current icon always shows the saved avatar, and the next icon shows the pick.
		m_NowAvatar.SetAvatarID(m_PrevSelectAvatar ,true);
		m_NextAvatar.SetAvatarID(m_SelectAvatar ,true);
		TransitionFSM("TRANSITION");
	}

	//アバターの更新
	public void OnDecide()//アバターの更新APIが走る。
	{
		// Only the request is sent here; the stored face changes when the reply reaches Notify.
		cSystem.ServerMgr.Connect_SaveAvatarInfo(this , cSystem.PrefMgr.UserData.Basic.UserId , 1 , m_SelectAvatar);
		// Logs the stored id and the picked id; for example, saved 3 and picked 7 give [3->7].
		cSystem.SetBehaviorLog(711002, "アバター変更：変更_avatar[" + cSystem.PrefMgr.UserData.Basic.AvatarFace + "->" + m_SelectAvatar +  "]");
	}

	//アバターのキャンセル押した時の処理
	public void OnCancel()
	{
		// Only the pick is reset; the preview icons are not redrawn here.
		m_SelectAvatar = m_PrevSelectAvatar;
		TransitionFSM("TRANSITION");
	}

	public void OnBehaviorLog()
	{
		cSystem.SetBehaviorLog(711001, "アバター変更：遷移");
	}

	//ページ遷移
	public void OnGotoMainMenu()
	{
		cSystem.SceneCtrl.LoadLevel("Main");
	}

	//一つ前の画面に戻る
	public void OnGotoPrevPage()
	{
		cSystem.SceneCtrl.LoadPrevLevel ();
	}

	//選択音を鳴らす
	public void OnPlaySE()
	{
		// Returns silently if the prefab failed to load; otherwise a new instance plays on each
		// call.
		if(m_SoundPrefabOk==null){ return ; }
		GameObject	goSource = (GameObject)UnityEngine.Object.Instantiate(m_SoundPrefabOk);
		AudioSource	as_se = goSource.GetComponent<AudioSource>();
		cSystem.AudioMgr.Play(as_se);
	}

	//キャンセル音を鳴らす
	public void OnPlaySECancel()
	{
		if(m_SoundPrefabCancel==null){ return ; }
		GameObject	goSource = (GameObject)UnityEngine.Object.Instantiate(m_SoundPrefabCancel);
		AudioSource	as_se = goSource.GetComponent<AudioSource>();
		cSystem.AudioMgr.Play(as_se);
	}
} // class cSceneAvatar
