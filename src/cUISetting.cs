/*
 * Drives the shared top and bottom UI bars of the screens. Start fills the top bar from the user's
 * basic data: name, rank, coins, Icoca, mileage and avatar. Each OnGoto handler records a target
 * scene name in m_next_scene, in some cases also setting cSystem.MainTransition and destroying an
 * "Event" object, and then fires TRANSITION on the actor's state machine. ChangeScene later
 * disconnects Photon if it is connected and loads the recorded scene, so a handler has to run
 * before it. SetDownUIEffect highlights the bottom button for the scene being loaded, and Notify
 * inspects messages from the asset bundle manager before deferring to the base class.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;
using Library.Common;


public class cUISetting : cActor
{
    //上部UIのSetting内容を記入-----------------------------------
    //-----------------------------------------------------------
    // 概	要: 初期化
    //-----------------------------------------------------------
    protected override void Start()
    {
        // 基底クラスの処理を実行
        base.Start();

        // 上部UI設定
        SetTopUI();
    }
    /// <summary>
    /// Written by every OnGoto handler and read only by ChangeScene.
    /// </summary>
    string m_next_scene = string.Empty;
    void Update()
    {
    }

    //-----------------------------------------------------------
    // 概	要: HOMEボタン処理 
    // 結	果: 
    //-----------------------------------------------------------
    public void OnGotoHome()
    {
        // Home and Challenge both load "Main"; this MainTransition value is what SetDownUIEffect
        // later uses to tell them apart.
        cSystem.MainTransition = cnxDefine.eMainTransition.Home;

        // A GameObject named "Event" is destroyed before leaving; Find returns a single match, so
        // at most one such object is removed per call.
        if (GameObject.Find("Event") != null)
        {
            GameObject myObj = GameObject.Find("Event");
            Destroy(myObj);
        }
       
        // シーン名を省略
        m_next_scene = "Main";

        // 遷移処理を呼ぶ
        TransitionFSM("TRANSITION");
    }

    //-----------------------------------------------------------
    // 概	要: ゲームボタン処理
    // 結	果: 
    //-----------------------------------------------------------
    public void OnGotoGarage()
    {
        // シーン名を省略
        m_next_scene = "Garage";

        // 遷移処理を呼ぶ
        TransitionFSM("TRANSITION");
    }


    //-----------------------------------------------------------
    // 概	要: グリーンボタン処理
    // 結	果: 
    //-----------------------------------------------------------
    public void OnGotoGreen()
    {
        // シーン名を省略
        m_next_scene = "ShopMenu";

        // 遷移処理を呼ぶ
        TransitionFSM("TRANSITION");
    }


    //-----------------------------------------------------------
    // 概	要: 旅日記ボタン処理
    // 結	果: 
    //-----------------------------------------------------------
    public void OnGotoDiary()
    {
        // シーン名を省略
        m_next_scene = "TravelDiary";

        // 遷移処理を呼ぶ
        TransitionFSM("TRANSITION");
    }


    //-----------------------------------------------------------
    // 概	要: アバターボタン処理
    // 結	果: 
    //-----------------------------------------------------------
    public void OnGotoAvatar()
    {
        // シーン名を省略
        m_next_scene = "Avatar";

        // 遷移処理を呼ぶ
        TransitionFSM("TRANSITION");
    }


    //-----------------------------------------------------------
    // 概	要: メニューボタン処理
    // 結	果: 
    //-----------------------------------------------------------
    public void OnGotoMenu()
    {
        // シーン名を省略
        m_next_scene = "Menu";

        // 遷移処理を呼ぶ
        TransitionFSM("TRANSITION");
    }


    //-----------------------------------------------------------
    // 概	要: チャレンジボタン処理
    // 結	果: 
    //-----------------------------------------------------------
    public void OnGotoChallenge()
    {
		// Challenge is set so that SetDownUIEffect lights the Challenge button rather than Home
		// when "Main" is the next scene.
		cSystem.MainTransition = cnxDefine.eMainTransition.Challenge;

        //ログ
        cSystem.SetBehaviorLog( 300001, "スゴロク：遷移" );

        if ( GameObject.Find("Event" ) != null )
        {
            GameObject myObj = GameObject.Find( "Event" );
		    Destroy( myObj );
        }

        // シーン名を省略
        m_next_scene = "Main";

        // 遷移処理を呼ぶ
        TransitionFSM("TRANSITION");
    }

    /// <summary>
    /// Goes to "IC_Shop" without touching MainTransition or the "Event" object; no case in
    /// SetDownUIEffect matches this scene name.
    /// </summary>
    public void OnGotoMonetize()
    {
        m_next_scene = "IC_Shop";
        
        TransitionFSM("TRANSITION");
    }

    //-----------------------------------------------------------
    // 概	要: シーンを変更する
    //-----------------------------------------------------------
    public void ChangeScene()
    {
        //------------------------------------------------------------------//
        // 切断
        if (PhotonNetwork.connectionState != ConnectionState.Disconnected)
        {
            // Any Photon state other than Disconnected triggers a disconnect before the scene
            // load.
            PhotonNetwork.Disconnect();
        }
        //------------------------------------------------------------------//

        // シーンを切り替える
        cSystem.SceneCtrl.LoadLevel( m_next_scene, true );

    }

    //-----------------------------------------------------------
    // 概	要: 上部UIの初期化
    //-----------------------------------------------------------
    public void SetTopUI()
    {
        //名前
        Transform name = this.gameObject.transform.Find("TopUI/Name");
        // Each top-bar field follows the same pattern: the child path is looked up under this
        // object, and the text is left unchanged when the child is missing, has no Text component,
        // or the user's Basic data is null.
        if (name != null)
        {
            Text t = name.GetComponent<Text>();
			if (t != null && cSystem.PrefMgr.UserData.Basic != null) {
				string tempname = cSystem.PrefMgr.UserData.Basic.Name;
				t.text = tempname;
			}
        }

        //ランク
        Transform level = this.gameObject.transform.Find("TopUI/Level");
        if ( level != null )
        {
            Text t = level.GetComponent<Text>();
			if (t != null && cSystem.PrefMgr.UserData.Basic != null) {
				int templevel = cSystem.PrefMgr.UserData.Basic.Rank;
				// The rank is shown as, for example, "Rank 12".
				t.text = "Rank " + templevel;
			}
        }

        //コイン
        Transform coin = this.gameObject.transform.Find("TopUI/Coin/CoinText");
        if ( coin != null )
        {
            Text t = coin.GetComponent<Text>();
			if (t != null && cSystem.PrefMgr.UserData.Basic != null) {
				int tempcoin = cSystem.PrefMgr.UserData.Basic.Coin;
				// The int is turned into plain decimal digits with no grouping, e.g. 12345 becomes
				// "12345".
				t.text = "" + tempcoin;
			}
        }

        //イコカ
        Transform icoca = this.gameObject.transform.Find("TopUI/Icoca/IcocaText");
        if (icoca != null)
        {
            Text t = icoca.GetComponent<Text>();
			if (t != null && cSystem.PrefMgr.UserData.Basic != null) {
				int tempicoca = cSystem.PrefMgr.UserData.Basic.Icoca;
				t.text = "" + tempicoca;
			}
        }

        //ショートカットマイレージ
        Transform instance_ms = this.gameObject.transform.Find("TopUI/Mileage/MileageNext");
        if (instance_ms != null)
        {
            Text t = instance_ms.GetComponent<Text>();
            if (t != null && cSystem.PrefMgr.UserData.Basic != null)
            {
                int next_mileage = cSystem.PrefMgr.UserData.Basic.NextMileage;
                int tenp_mileage = next_mileage;
                // Shows the distance still needed to the next mileage step, e.g. a NextMileage of
                // 35 gives "あと35km".
                t.text = "あと" + tenp_mileage + "km";
            }
        }

        //マイレージバー
		RectTransform mbar = this.gameObject.transform.Find("TopUI/Mileage/MileageBar").GetComponent<RectTransform>();
        // The bar's x scale shows progress between the previous mileage mark and the next one.
        if (mbar != null && cSystem.PrefMgr.UserData.Basic != null)
        {
            int u_mileage = cSystem.PrefMgr.UserData.Basic.Mileage;
            int p_mileage = cSystem.PrefMgr.UserData.Basic.PrevMileage;
            int n_mileage = cSystem.PrefMgr.UserData.Basic.NextMileage;
            // Progress is (Mileage − PrevMileage) divided by that amount plus NextMileage, so
            // NextMileage acts as the remaining distance: Mileage 150, PrevMileage 100 and
            // NextMileage 50 give 50 / 100 = 0.5.
            float all_mileage = (float)u_mileage - (float)p_mileage + n_mileage;
            float ratio = ((float)u_mileage - (float)p_mileage) / all_mileage;

            //ゼロディビジョン対策
            if (float.IsInfinity(ratio) || float.IsNaN(ratio))
            {
                // A zero span gives infinity for a non-zero numerator and NaN for 0/0; both are
                // shown as a full bar.
                ratio = 1;
            }

            // Values outside 0..1, such as those from a Mileage below PrevMileage, are clamped to
            // the nearer end.
            if( ratio < 0 )
            {
                ratio = 0;
            }
            if (ratio > 1)
            {
                ratio = 1;
            }

            mbar.SetLocalScaleX( ratio );
        }


        //アバター画像の更新
        cServerConnectManager.cAvatarData instance_av = cSystem.DatabaseMgr.GetAvatarInfo(
            cSystem.PrefMgr.UserData.Basic.AvatarFace
            );
        // The avatar image is loaded from the "avatar/avatar_all_02" path, using the file name
        // from the avatar record for Basic.AvatarFace.
        GameObject img = this.gameObject.Child( "TopUI/AvatarImage/Avatar" );
        string av_full_path = "avatar/avatar_all_02";
        cGraphicAutoBind bind = cGraphicAutoBind.Create(img, av_full_path, instance_av.avatar_filename);
        bind.OnLoadFinished = () =>
        {

        };
    }


    //選択中の下部UIをアクティブにする-------------------------------------------------------
    //-----------------------------------------------------------
    // 概	要: 選択中の下部UIエフェクト
    //-----------------------------------------------------------
    public void SetDownUIEffect()
    {
        Transform c_toggle = null;

        // The switch is keyed on the scene being loaded, not the current one; cases only switch an
        // image on, except "Main", which also switches the other of Home or Challenge off.
        switch (cSystem.SceneCtrl.NextSceneName)
        {
            case "Main":
                // Main counts as Home unless MainTransition is Challenge, as set by
                // OnGotoChallenge.
                if (cSystem.MainTransition != cnxDefine.eMainTransition.Challenge)
                {
                    c_toggle = this.gameObject.transform.Find("UnderUI/HomeButton/Image");
                    if (c_toggle != null)
                    {
                        c_toggle.gameObject.SetActive(true);
                    }
                    c_toggle = this.gameObject.transform.Find("UnderUI/ChallengeButton/Image");
                    if (c_toggle != null)
                    {
                        c_toggle.gameObject.SetActive(false);
                    }
                }
                else
                {
                    c_toggle = this.gameObject.transform.Find("UnderUI/ChallengeButton/Image");
                    if (c_toggle != null)
                    {
                        c_toggle.gameObject.SetActive(true);
                    }
                    c_toggle = this.gameObject.transform.Find("UnderUI/HomeButton/Image");
                    if (c_toggle != null)
                    {
                        c_toggle.gameObject.SetActive(false);
                    }
                }

                break;
            case "Garage":
                c_toggle = this.gameObject.transform.Find("UnderUI/GarageButton/Image");
                if (c_toggle != null)
                {
                    c_toggle.gameObject.SetActive(true);
                }
                break;
            // "Gacha" lights the Green button; no OnGoto handler here uses "Gacha" as its target.
            case "Gacha":
                c_toggle = this.gameObject.transform.Find("UnderUI/GreenButton/Image");
                if (c_toggle != null)
                {
                    c_toggle.gameObject.SetActive(true);
                }
                break;
            case "TravelDiary":
                c_toggle = this.gameObject.transform.Find("UnderUI/DiaryButton/Image");
                if (c_toggle != null)
                {
                    c_toggle.gameObject.SetActive(true);
                }
                break;
            case "Avatar":
                c_toggle = this.gameObject.transform.Find("UnderUI/AvatarButton/Image");
                if (c_toggle != null)
                {
                    c_toggle.gameObject.SetActive(true);
                }
                break;
            // Lobby and MasterChallenge share the Challenge button; a scene name with no case
            // leaves every image unchanged.
            case "Lobby":
            case "MasterChallenge":
                c_toggle = this.gameObject.transform.Find("UnderUI/ChallengeButton/Image");
                if (c_toggle != null)
                {
                    c_toggle.gameObject.SetActive(true);
                }
                break;
        }
    }

    //-----------------------------------------------------------
    // 概	要: チュートリアルボタン
    //-----------------------------------------------------------
    public void SetTutorialButton()
    {
    }

    //-----------------------------------------------------------
    // 概	要: 通知
    // 引	数: subject=アクター
    //-----------------------------------------------------------
    /// <summary>
    /// 通知シグナル.
    /// </summary>
    /// <param name="subject">通知主体.</param>
    /// <returns>true=終了 false=継続.</returns>
    public override bool Notify( cMonoBehaviourEx subject )
    {
        // サブジェクトのデータが不当な場合は何もしない
        if ((subject == false) || (subject.SubjectData == null) || ((subject is cAssetBundleManager) == false))
        {
            // A subject that compares equal to false (a null or destroyed object), one with no
            // message data, or one that is not a cAssetBundleManager goes straight to the base
            // handler.
            return base.Notify(subject);
        }

        // メッセージの数分のループ
        for (int ii = 0; ii < subject.SubjectData.Count(); ii++)
        {
            // コマンド別に処理を切り分け
            switch (subject.SubjectData[ii].Command)
            {
			// Only GetAssetBundle inspects its data, taking the first argument as the created
			// object; the other commands are accepted without any action.
			case cnxDefine.eSendType.GetAssetBundle:

				// 生成オブジェクトを取得
				object instance = subject.SubjectData [ii].Argument [0] as object;
				if (instance != null) {

					GameObject spr_obj = instance as GameObject;

					if (spr_obj != null) {

					}
				}

				break;

			case cnxDefine.eSendType.ConnectFinished:
				break;

            case cnxDefine.eSendType.ConnectError:
                break;

            case cnxDefine.eSendType.ConnectTimeOut:
                break;

            case cnxDefine.eSendType.ServerError:
                break;

			case cnxDefine.eSendType.MasterUpdate:

				//更新通知
				break;
           }
        }

        // Every path returns the base result, so this override never changes the return value.
        return base.Notify(subject);
    }

	/// <summary>
	/// Topui切り替え
	/// </summary>
	public void SetTopUIButtonsEnabled( bool e )
	{
		// Enables or disables only the Icoca shop button under the top bar, found through
		// GetComponentInChild with that path.
		this.gameObject.GetComponentInChild<Button>("TopUI/Icoca/IcocaShop").interactable = e;
	}



}
