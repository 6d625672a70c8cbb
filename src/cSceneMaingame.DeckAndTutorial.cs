/*
 * Handles the garage deck screen and the tutorial flow of the main game scene. m_deckId picks one
 * of three saved decks (0 to 2). The arrow and swipe handlers change it, then refresh the
 * deck-number sprite, the navigation colours and the five card icons through setGarageStatus.
 * SetDeckinfo copies the chosen deck into the local player's in-game train slots and footer
 * buttons. OnCheckTutorial picks which tutorial to run from saved completion and sets
 * m_TutorialStage, and a stage above 0 blocks every deck-switch handler.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;  // 正規表現用
using UnityEngine;
using UnityEngine.UI;
using Library.Common;
using BITIDX = ick.BITIDX;

/// <summary>
/// メインゲームのシーン
/// </summary>
public partial class cSceneMaingame : cScene
{
	//デッキIDのステータス設定
	public void setGarageStatus()
    {
        //タイトルUI
		GameObject goTitle = pMaingameUI.go( cMaingameUI.eUIType.FormationChange );

        //ガレージ
        m_cTrainCard[0] = goTitle.GetComponentInChild<cIcon_TrainCard> ("Panel/Team/Icon_TrainCard1");
        // Slot i of m_cTrainCard is bound to child "Icon_TrainCard(i+1)". The same naming rebuilds
        // the path at the goTrainCard lookup further down, so the two must stay in step.
        m_cTrainCard[1] = goTitle.GetComponentInChild<cIcon_TrainCard>("Panel/Team/Icon_TrainCard2");
        m_cTrainCard[2] = goTitle.GetComponentInChild<cIcon_TrainCard>("Panel/Team/Icon_TrainCard3");
        m_cTrainCard[3] = goTitle.GetComponentInChild<cIcon_TrainCard>("Panel/Team/Icon_TrainCard4");
        m_cTrainCard[4] = goTitle.GetComponentInChild<cIcon_TrainCard>("Panel/Team/Icon_TrainCard5");

		// The list is emptied and refilled with only the user card records of the deck being
		// shown, so after each call it reflects the current m_deckId alone.
		cSystem.UserTrainCardList.Clear();
        for (int i = 0; i < cSystem.PrefMgr.UserData.Deck.DeckSaveData[m_deckId].train_card_ids.Length; i++)
        {
            // Every slot's texts and rank are cleared first, so a slot keeps no values from a
            // previously shown deck when the new deck leaves it empty or its card lookup fails.
            m_cTrainCard[i].setTrainPower("");
            m_cTrainCard[i].setTrainSection("");
            m_cTrainCard[i].setTrainRouletNumber("");
            m_cTrainCard[i].SetRank(0);
            //編成のカードが入っていない～
            if (cSystem.PrefMgr.UserData.Deck.DeckSaveData[m_deckId].train_card_ids[i] == 0)
            {
                // A deck entry of 0 means an empty slot. The frame sprite is swapped for the plain
                // avatar frame and the List, star, CardFrame and Special children are hidden;
                // continue then skips the card lookup.
                m_cTrainCard[i].SetDataShowChange();
                var oFrameImage = m_cTrainCard[i].gameObject.GetComponent<UnityEngine.UI.Image>();
                if (oFrameImage != null)
                {
                    oFrameImage.sprite = Resources.Load<Sprite>("Texture/UI/Graphics/Frame/png/avatar_frame");
                }

                Transform goTmp = m_cTrainCard[i].transform.Find("List");
                if (goTmp != null)
                {
                    goTmp.gameObject.SafeSetActivate(false);
                }

                goTmp = m_cTrainCard[i].transform.Find("star");
                if (goTmp != null)
                {
                    goTmp.gameObject.SafeSetActivate(false);
                }
                

                goTmp = m_cTrainCard[i].transform.Find("CardFrame");
                if (goTmp != null)
                {
                    goTmp.gameObject.SafeSetActivate(false);
                }

                m_cTrainCard[i].transform.GetComponentInChild<Transform>("Special").gameObject.SafeSetActivate(false);
                continue;
            }
            int user_card_id = cSystem.PrefMgr.UserData.Deck.DeckSaveData[m_deckId].train_card_ids[i];
            // Scans the user's owned cards for the record whose user_train_card_id equals the deck
            // entry, then resolves its master data through train_card_id. The break at the end
            // means only the first record that passes both checks is used.
            for (int j = 0; j < cSystem.PrefMgr.UserData.UserCard.Data.Length; j++)
            {
                if (cSystem.PrefMgr.UserData.UserCard.Data[j].user_train_card_id != user_card_id)
                    continue;
                int new_card_id = cSystem.PrefMgr.UserData.UserCard.Data[j].train_card_id;
                cServerConnectManager.cTrainCardData card_data = cSystem.DatabaseMgr.GetTrainInfo(new_card_id);
                // A record whose master data is missing, or whose returned id does not match, is
                // skipped, and the scan moves on to later records.
                if (card_data == null)
                {
                    continue;
                }
                
                if (card_data.id != new_card_id)
                    continue;
                cSystem.UserTrainCardList.Add(cSystem.PrefMgr.UserData.UserCard.Data[j]);
                // 電車カードの原作に応じてアイコンを設定
                string n_sMorning = CARD_ICON_INITIAL + card_data.card_id.ToString("D4");
                var n_Graphics = cGraphicAutoBind.Create(m_cTrainCard[i], "traincard/traincard_icon_list/" + n_sMorning, n_sMorning);
                // 路線名
                var depart_st_data = cSystem.DatabaseMgr.GetStationInfo(card_data.from_station_id);
                var dest_st_data = cSystem.DatabaseMgr.GetStationInfo(card_data.to_station_id);
                // Only the departure station is null-checked. The section label is departure name,
                // a line of "||", then destination name, each on its own line.
                if (depart_st_data != null)
                {
                    m_cTrainCard[i].setTrainSection(depart_st_data.station_name + "\n||\n" + dest_st_data.station_name);
                    m_cTrainCard[i].setTrainRouletNumber(card_data.roulette_max_value.ToString());
                }

                GameObject goTrainCard = goTitle.Child("Panel/Team/Icon_TrainCard" + (i+1));
                // dmu_flag 0 shows ecost under the label 電力; any other value shows fcost under
                // オイル.
                if (card_data.dmu_flag == 0)
                {
                    m_cTrainCard[i].setTrainPower(card_data.ecost.ToString());
                    goTrainCard.GetComponentInChild<UnityEngine.UI.Text>("Power/Text").text = "電力";
                }
                else
                {
                    m_cTrainCard[i].setTrainPower(card_data.fcost.ToString());
                    goTrainCard.GetComponentInChild<UnityEngine.UI.Text>("Power/Text").text = "オイル";
                }
                // The same rank is written to both TextLv and TextLv2, each as "Lv" followed by
                // the number.
                var starGo = goTrainCard.Child("star");
                if (starGo != null)
                {
                    starGo.SafeSetActivate(true);
                    starGo.GetComponentInChild<UnityEngine.UI.Text>("TextLv").text = "Lv" + cSystem.PrefMgr.UserData.UserCard.Data[j].rank;
                    starGo.GetComponentInChild<UnityEngine.UI.Text>("TextLv2").text = "Lv" + cSystem.PrefMgr.UserData.UserCard.Data[j].rank;
                }
                // イベント限定カードの場合は枠追加
                cServerConnectManager.cEventSpecialCards special_card = cSystem.DatabaseMgr.EventSpecialCards(card_data.card_id);
                // The Special frame is shown only when EventSpecialCards returns a record for this
                // card_id, and hidden otherwise.
                goTrainCard.GetComponentInChild<Transform>( "Special" ).gameObject.SafeSetActivate( special_card != null, false );
                break;
            }
        }
	}
	
	/// <summary>
	/// 左ボタンを押したとき
	/// </summary>
	public void onClickLeftButton()
    {
		//チュートリアル中
        if (IsPlayingTutorial() || m_TutorialStage > 0)
            return;
        //デッキ数を左周りに切り替え
        int index = 1;
        // Left cycles 0→2→1→0. index is the 1-based deck number shown on the sprite. A value
        // outside 0 to 2 matches no case, so m_deckId stays as it is and index stays 1.
        switch (m_deckId)
		{
			case 0: m_deckId = 2; index = 3; break;
			case 1: m_deckId = 0; index = 1; break;
			case 2: m_deckId = 1; index = 2; break;
		}
		UnityEngine.UI.Image num_img = gameObject.GetComponentInChild<UnityEngine.UI.Image>("UI/2D/FormationChange/Panel/Team/Image_Train_Frame/Image");
		// "{0:00}" pads the deck number to two digits, e.g. index 3 loads "deck_num_03".
		num_img.sprite = UnityEngine.Resources.Load<Sprite>("Texture/UI/Graphics/Common/IconButton/Text/Garage/deck_num_" + string.Format("{0:00}", index));
		// Runs after m_deckId changes, because both SetNavigationColor and setGarageStatus read
		// it.
		SetNavigationColor();
		setGarageStatus ();
		PlayGameMainSe ("scene/s_l_init", "se11", false, 23);
	}

	/// <summary>
	/// 右を押したとき
	/// </summary>
	public void onClickRightButton()
	{
		//チュートリアル中
		if( IsPlayingTutorial() || 0 < m_TutorialStage ) return;
		//デッキ数を右周りに切り替え
		int index = 1;
		// Right cycles 0→1→2→0, the reverse of onClickLeftButton. Otherwise it behaves the same:
		// index is 1-based and out-of-range values are left unchanged.
		switch (m_deckId)
		{
			case 0: m_deckId = 1; index = 2; break;
			case 1: m_deckId = 2; index = 3;break;
			case 2: m_deckId = 0; index = 1;break;
		}
		UnityEngine.UI.Image num_img = gameObject.GetComponentInChild<UnityEngine.UI.Image>("UI/2D/FormationChange/Panel/Team/Image_Train_Frame/Image");
		num_img.sprite = UnityEngine.Resources.Load<Sprite>("Texture/UI/Graphics/Common/IconButton/Text/Garage/deck_num_" + string.Format("{0:00}",index));
		SetNavigationColor();
		setGarageStatus();
		PlayGameMainSe ("scene/s_l_init", "se11", false, 23);
	}

	//スワイプ系
	public void onSwipeLeftButton(int id)
	{
		//チュートリアル中
		if( IsPlayingTutorial() || 0 < m_TutorialStage ) return;

		int index = 1;
		// A swipe sets the deck directly from id instead of stepping. Both swipe handlers do the
		// same thing; an id outside 0 to 2 keeps the current deck but still shows sprite 01.
		switch (id)
		{
			case 0: m_deckId = 0; index = 1; break;
			case 1: m_deckId = 1; index = 2; break;
			case 2: m_deckId = 2; index = 3; break;
		}
		UnityEngine.UI.Image num_img = gameObject.GetComponentInChild<UnityEngine.UI.Image>("UI/2D/FormationChange/Panel/Team/Image_Train_Frame/Image");
		num_img.sprite = UnityEngine.Resources.Load<Sprite>("Texture/UI/Graphics/Common/IconButton/Text/Garage/deck_num_" + string.Format("{0:00}",index));
		SetNavigationColor();
		setGarageStatus();
		PlayGameMainSe ("scene/s_l_init", "se11", false, 23);
	}
	
	/// <summary>
	/// Same body as onSwipeLeftButton: id 1 selects deck 1 and sprite "deck_num_02".
	/// </summary>
	public void onSwipeRightButton(int id)
	{
		//チュートリアル中
		if (IsPlayingTutorial() || 0 < m_TutorialStage) return;

		int index = 1;
		switch (id)
		{
			case 0: m_deckId = 0; index = 1; break;
			case 1: m_deckId = 1; index = 2; break;
			case 2: m_deckId = 2; index = 3; break;
		}
		UnityEngine.UI.Image num_img = gameObject.GetComponentInChild<UnityEngine.UI.Image>("UI/2D/FormationChange/Panel/Team/Image_Train_Frame/Image");
		num_img.sprite = UnityEngine.Resources.Load<Sprite>("Texture/UI/Graphics/Common/IconButton/Text/Garage/deck_num_" + string.Format("{0:00}",index));
		SetNavigationColor();
		setGarageStatus();
		PlayGameMainSe ("scene/s_l_init", "se11", false, 23);
	}

	public void LongTouchDeckSlot(int idx)
	{
		// DeckCardIdx is stored before the empty-slot check, so it is updated even when no popup
		// follows.
		cSystem.DeckCardIdx = idx;

		//カードが入っていなければ除外
		if (cSystem.PrefMgr.UserData.Deck.DeckSaveData[m_deckId].train_card_ids[idx] == 0) return;

		// ガレージの電車を長押ししたらポップアップを出す
		_PlayMakerFSM.SendEvent("TRAINPOPUP");
	}

	//色替え
	private void SetNavigationColor()
	{
		//ナビゲーションの色替え
		GameObject goNavigation = gameObject.Child("UI/2D/FormationChange/Panel/Navigation");
		// Navigation, Navigation2 and Navigation3 stand for decks 0, 1 and 2. The selected one is
		// drawn white (255) and the other two grey (100). A deck id outside 0 to 2 leaves all
		// colours as they are.
		UnityEngine.UI.Image imgNavigation = goNavigation.GetComponent<UnityEngine.UI.Image>();
		UnityEngine.UI.Image imgNavigation2 = goNavigation.GetComponentInChild<UnityEngine.UI.Image>("Navigation2");
		UnityEngine.UI.Image imgNavigation3 = goNavigation.GetComponentInChild<UnityEngine.UI.Image>("Navigation3");

		switch (m_deckId)
		{
			//デッキアイコンカラー替え
			case 0:
				imgNavigation.color = new Color32(255, 255, 255, 255);
				imgNavigation2.color = new Color32(100, 100, 100, 255);
				imgNavigation3.color = new Color32(100, 100, 100, 255);
				break;
			case 1:
				imgNavigation.color = new Color32(100, 100, 100, 255);
				imgNavigation2.color = new Color32(255, 255, 255, 255);
				imgNavigation3.color = new Color32(100, 100, 100, 255);
				break;
			case 2:
				imgNavigation.color = new Color32(100, 100, 100, 255);
				imgNavigation2.color = new Color32(100, 100, 100, 255);
				imgNavigation3.color = new Color32(255, 255, 255, 255);
				break;
		}
	}
    
	/// <summary>
	/// デッキ列車情報設定
	/// </summary>
	private void SetDeckinfo()
	{
		// The turn time limit display is switched off before the deck is applied.
		SetTurnTimeLimitActive(false, 60f);
		// For each of the five positions, FindIndex looks for the owned card whose
		// user_train_card_id equals that deck entry. Positions with no match stay null.
		var cardsData = new cServerConnectManager.cReceiveGetCard.cTrainCardGetData[5];
		for (int i = 0; i < cardsData.Length; i++) {
			int cardIndex = System.Array.FindIndex(cSystem.PrefMgr.UserData.UserCard.Data, cur => cur.user_train_card_id == cSystem.PrefMgr.UserData.Deck.DeckSaveData[m_deckId].train_card_ids[i]);
			if (cardIndex >= 0) {
				cardsData[i] = cSystem.PrefMgr.UserData.UserCard.Data[cardIndex];
			}
		}
        
		// Only the local player's entry, chosen by pMyIndex, is filled from the deck.
		cPreferenceManager.cGameDataInfo.cPlayerInfo player_info = cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.pMyIndex];
		for( int i = 0; i < player_info.TrainCard.Length; i++ )
		{
            // A null entry becomes 0, which hides that footer button along with its Button and
            // Mask children.
            player_info.TrainCard[i] = cardsData[i] != null ? cardsData[i].train_card_id : 0;
			var is_active = player_info.TrainCard[i] != 0;
			//ボタンの枠
			GameObject Button_Train = gameObject.Child( "UI/2D/MainUI_Footer/Button_Train" + i );
			//列車の設定
			Button_Train.SetActive(is_active);
			Button_Train.Child( "Button" ).SafeSetActivate(is_active, false);
			Button_Train.Child( "Mask" ).SafeSetActivate(is_active, false);
			if( is_active )
			{
				var cardData = cSystem.DatabaseMgr.GetTrainInfo(player_info.TrainCard[i]);
				// 電車アイコンを設定
				var traincard_icon = Button_Train.Child( "Button" ).AddComponent<cGraphicAutoBind>();
				traincard_icon.AssetBundleName = TRAIN.PathAB.ICN(cardData);
				traincard_icon.AssetName = TRAIN.Asset.ICN(cardData.card_id);
				//ランクの表示
				Button_Train.Child( "star" ).SafeSetActivate(true, false);
                Button_Train.gameObject.GetComponentInChild<UnityEngine.UI.Text>( "star/TextLv" ).text = "Lv" + cardsData[i].rank;
                Button_Train.gameObject.GetComponentInChild<UnityEngine.UI.Text>( "star/TextLv2" ).text = "Lv" + cardsData[i].rank;

				// In multi or multi-solo mode, bits 0, 1 and 2 of m_nLimited are checked against
				// the Exp, L_Exp and S_Exp card types. A card whose type has its bit set gets the
				// value 9 in its unusableDeckCard slot.
				if (cSystem.MultiPlayMgr.IsMultiMode || cSystem.MultiPlayMgr.IsMultiSolo)
				{
					if( (cardData.card_type == (int)TRAIN.CardType.Exp && BITIDX.IsOn( cSystem.MultiPlayMgr.roomParam.m_nLimited, 0 ) )
						|| ( cardData.card_type == (int)TRAIN.CardType.L_Exp && BITIDX.IsOn( cSystem.MultiPlayMgr.roomParam.m_nLimited, 1 ) )
						|| ( cardData.card_type == (int)TRAIN.CardType.S_Exp && BITIDX.IsOn( cSystem.MultiPlayMgr.roomParam.m_nLimited, 2 ) ) )
					{
						player_info.Status.unusableDeckCard[i] = 9;
					}
				}

                // -1 is the default standby turn. It is replaced by trigger_turn only when the
                // card has a skill_id above 0 and the skill record exists.
                m_SkillStandbyTurn[i] = -1;
                if (cardData.skill_id > 0)
                {
                    var skillData = cSystem.DatabaseMgr.GetCardSkill(cardData.skill_id);
                    if (skillData != null)
                    {
                        m_SkillStandbyTurn[i] = skillData.trigger_turn;
                    }
                }
			}
		}
	}
	
	// デッキが登録しているかどうかを判定
	public void CheckDeckSet()
	{
		//デッキにカードが登録されているかチェックする
		bool isNot = false;
		// isNot becomes true as soon as any deck holds an id above 0, and the outer loop stops
		// after that deck. The result is SWITCH_1 when at least one card is registered, and
		// SWITCH_2 when every deck is empty or there are no decks.
		for (int i = 0; i < cSystem.PrefMgr.UserData.Deck.DeckSaveData.Length; i++)
		{
			for (int j = 0; j < cSystem.PrefMgr.UserData.Deck.DeckSaveData[i].train_card_ids.Length; j++)
			{
				if (cSystem.PrefMgr.UserData.Deck.DeckSaveData[i].train_card_ids[j] > 0)
				{
					isNot = true;
				}
			}
			if (isNot == true)
				break;
		}
		if (isNot == true)
			TransitionFSM("SWITCH_1");
		else
			TransitionFSM("SWITCH_2");
	}

	// パックマンのスコアのエフェクトの設定
	public void SetPacmanScoreEffect( int score )
	{
		// The whole effect runs only when asset bundle info for "scene/s_m_init" is found.
		cDatabaseManager.cAssetBundleDataInfo n_AB_Data = cSystem.DatabaseMgr.GetAssetBundleInfo("scene/s_m_init");    
		if( n_AB_Data != null )
		{
			cAssetBundleManager.tagRequestConfig n_RequestConfig = null;
			n_RequestConfig              = new cAssetBundleManager.tagRequestConfig();
			n_RequestConfig.CRC          = n_AB_Data.CRC;
			n_RequestConfig.Hash         = n_AB_Data.Hash;
			n_RequestConfig.Interrupt    = cAssetBundleManager.eInterruptMode.NextConnect;
			// A positive score uses the plus atlas with a leading "+", e.g. 50 gives "+50". Zero
			// or a negative score uses the minus atlas with the plain number, e.g. -30 gives "-30"
			// and 0 gives "0".
			if( score > 0 )
			{
				m_stPacmanEffectAtls = "GaltanoScorePlusAtls";
				m_stPacmanEffectScore = "+" + score;
                m_boolScoreUp_or_Down = true;
			}
			else
			{
				m_stPacmanEffectAtls = "GaltanoScoreMinusAtls";
                m_stPacmanEffectScore = score.ToString();
                m_boolScoreUp_or_Down = false;
			}
			// Without a TargetEffect2D parent nothing is instantiated, and the atlas, text and
			// flag fields keep the values just set.
			if( TargetEffect2D )
			{
				// パックマンスコアのエフェクト表示
				GameObject go_pacman_score_effect = Instantiate( m_PacmanScoreEffect );
				go_pacman_score_effect.SafeSetParent( TargetEffect2D );
				go_pacman_score_effect.SetActive( true );
				// Exactly one of the plus and minus text images is shown, chosen by the flag.
				go_pacman_score_effect.Child( "ScoreTextImagePlus" ).SetActive( m_boolScoreUp_or_Down );
				go_pacman_score_effect.Child( "ScoreTextImageMinus" ).SetActive( !m_boolScoreUp_or_Down );
				//同じレイヤーに画像の数字も表示したいから、スプリット数字
                cSpriteFont sf = go_pacman_score_effect.GetComponentInChild<cSpriteFont>("Score");
                sf.SetAtlsName( m_stPacmanEffectAtls );
                sf.SetText( m_stPacmanEffectScore );
                // Once handed to the sprite font, the fields are reset: both strings to null and
                // the flag back to true.
                m_stPacmanEffectAtls = null;
                m_stPacmanEffectScore = null;
                m_boolScoreUp_or_Down = true;
				//画面から消しておく
				StartCoroutine( cExtensions.DelayMethod( this, 2.0f, Destroy, go_pacman_score_effect ) );
			}
		}
    }

    public void CheckTutorial()
    {
        // Only counts up; nothing here reads or resets the counter.
        m_TutorialCount++;
    }

    //文章をセット
    public void SetTutorialText(GameObject go, int self_id)
    {
        Text text = go.transform.GetComponent<Text>();
        // Regex.Unescape turns escape sequences stored in serif_body, such as \n, into real
        // characters before display.
        string str = Regex.Unescape(cSystem.DatabaseMgr.GetSerifData(self_id).serif_body);
        text.text = str;
    }

    /// <summary>
    /// チュートリアル進行度を次に進める
    /// </summary>
    public void SetNextTutorial(int num)
    {
        //次のチュートリアルの途中で終了した場合にこれが有るため
        //チュートリアルの数まで進んでた場合は進まないよう処理
        if (cSystem.PrefMgr.UserData.Login.ProgressNum >= num) return;

        // Progress only moves forward. With a stored value of 5, num 3 returns early with no
        // server call; num 6 is saved locally and then sent with the user id.
        cSystem.PrefMgr.UserData.Login.ProgressNum = num;
        cSystem.ServerMgr.Connect_SaveTutorialProgress(this, cSystem.PrefMgr.UserData.Basic.UserId,cSystem.PrefMgr.UserData.Login.ProgressNum);
    }


    /// <summary>
    /// チュートリアルを次へ
    /// </summary>
    public void TransitionTutorial()
    {
        // Does nothing when there is no controller or it is not playing; otherwise it advances
        // with the fixed "TRANSITION" event.
        if (m_TutorialController)
        {
            if (m_TutorialController.IsPlaying())
            {
                m_TutorialController.TransitionNext("TRANSITION", true);
            }
        }
    }

    /// <summary>
    /// チュートリアルを次へ
    /// </summary>
    public void TransitionTutorial(string transition_name)
    {
        if (m_TutorialController)
        {
            if (m_TutorialController.IsPlaying())
            {
                // Same as the parameterless overload, but with a caller-chosen transition name.
                m_TutorialController.TransitionNext(transition_name, true);
            }
        }
    }

    /// <summary>
    /// チュートリアル再生されているか
    /// </summary>
    public bool IsPlayingTutorial()
    {
        // Reports false when no controller is assigned.
        return m_TutorialController ? m_TutorialController.IsPlaying() : false;
    }

    /// <summary>
    /// チュートリアルの再生の必要があるかの確認
    /// </summary>
    private void OnCheckTutorial()
    {
        //目的地を見るかどうか

        if (cSystem.PrefMgr.GameData.QuestInfo.Destination.Length == 1)
        {
            // Exactly one destination sends SWITCH_1 and sets m_WatchDestinationCount to 1; any
            // other count, including zero, sends TRANSITION.
            TransitionFSM("SWITCH_1");
			//目的地を見るよう
			m_WatchDestinationCount = cSystem.PrefMgr.GameData.QuestInfo.Destination.Length;
        }
        else
        {
            TransitionFSM("TRANSITION");
        }

        if (m_TutorialController)
        {
            bool advice_flg = false;
            // チュートリアルの再生状態を元に再生するチュートリアルを決定する

            m_TutorialStage = 0;

            // 壱の環チュートリアル（※必ずチュートリアル完了度が壱の環になっていること）
            if (!cSystem.PrefMgr.SaveData.IsTutorialFinished( cnxDefine.eTutorialType.Mission1 ))
            {
                // Mission1 unfinished gives stage 1. Otherwise, Mission2 unfinished gives stage 2.
                // Otherwise SWITCH_3 runs with stage left at 0 and a fixed navigation line set on
                // the FSM. Stage 1 or 2 blocks deck switching in the garage handlers.
                m_TutorialController.gameObject.SafeSetActivate(true, false);
                m_TutorialController.TransitionNext("SWITCH_1", false);
                advice_flg = true;
                m_TutorialStage = 1;//ミッション訓練中
            }

            // 弐の環チュートリアル1（※必ずチュートリアル完了度が弐の環になっていること）
            else if (!cSystem.PrefMgr.SaveData.IsTutorialFinished( cnxDefine.eTutorialType.Mission2 ))
            {
                m_TutorialController.gameObject.SafeSetActivate(true, false);
                m_TutorialController.TransitionNext("SWITCH_2", false);
                advice_flg = true;
                m_TutorialStage = 2;//列車操作訓練中
            }
            else
            {

                m_TutorialController.gameObject.SafeSetActivate(true, false);
                m_TutorialController.TransitionNext("SWITCH_3", false);
                m_TutorialController.SetValueFsm("NaviSerif", "のぞみ\n通常\n文言がはいります");
            }

            // advice_flg is set only for stages 1 and 2, so only then are the move-stop and
            // mission buttons tinted grey.
            if (m_TutorialController.gameObject.activeSelf && advice_flg)
            {
                //パックマンが動くまで移動操作をできないように
                GameObject go = pMaingameUI.go(cMaingameUI.eUIType.TrainMoveButtonStop);
                if (go != null)
                {
                    go.GetComponent<Image>().color = new Color32(100, 100, 100, 255);
                }
                //ミッションボタンを押せないように
                GameObject go2 = pMaingameUI.go(cMaingameUI.eUIType.Button_Mission);
                if (go2 != null)
                {
                    go2.GetComponent<Image>().color = new Color32(100, 100, 100, 255);
                }
            }
        }
        // ChangeLocalRouteTrain runs for every player, whether or not a tutorial controller
        // exists.
        for (int i = 0; i < cSystem.PrefMgr.GameData.PlayerInfo.Length; i++)
        {
            ChangeLocalRouteTrain(i);
        }
    }
    
    /// <summary>
    /// 使用できる最初のデッキカードへチュートリアルを進める
    /// </summary>
    private void OnSetGuardUseCard()
    {
        // AreaType 0 looks up TutorialArea, and any other value looks up TutorialArea2. The found
        // controller only gates the step; the transition itself is sent to m_TutorialController.
        cLobbyTutorialController tutorialController = null;
        if (cSystem.PrefMgr.UserData.Basic.AreaType == 0)
        {
            tutorialController = GameObject.Find("SceneMaingame/TutorialArea").GetComponent<cLobbyTutorialController>();
        }
        else
        {
            tutorialController = GameObject.Find("SceneMaingame/TutorialArea2").GetComponent<cLobbyTutorialController>();
        }

        if (tutorialController != null)
        {
            // Finds the first of the operating player's five slots holding a card id above 0 and
            // sends SWITCH_(slot+1). For example, slot 0 empty and slot 1 filled sends SWITCH_2.
            // If all five slots are empty, nothing is sent.
            for (int i = 0; i < 5; i ++)
            {
                if (cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].TrainCard[i] > 0)
                {
                    switch (i)
                    {
                    case 0:            
                        m_TutorialController.TransitionNext("SWITCH_1", true);
                        break;
                    case 1:            
                        m_TutorialController.TransitionNext("SWITCH_2", true);
                        break;
                    case 2:            
                        m_TutorialController.TransitionNext("SWITCH_3", true);
                        break;
                    case 3:            
                        m_TutorialController.TransitionNext("SWITCH_4", true);
                        break;
                    case 4:            
                        m_TutorialController.TransitionNext("SWITCH_5", true);
                        break;
                    }
                    break;
                }
            }
        }
    }
}
