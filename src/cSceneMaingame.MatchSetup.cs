/*
 * Sets up a match in the main game scene before play begins. It first prepares effect objects,
 * then fills the shared PlayerInfo array in one of three ways: an online room, an offline event
 * match built from the multiplayer list, or a solo or challenge match. It then resets every
 * player's status, the camera, the event-specific HUD and the route-search graph. After that it
 * creates one character per PlayerInfo entry, loads the map chunks, turns dropped online players
 * into computer players and lays out the reward and attack panels. Later steps index PlayerInfo,
 * m_PlayerCount and CharacterMgr, so the order of these steps matters.
 */
using Library.Common;

using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using Prime31;

using Switch;

using ick;
using veldania;



/// <summary>
/// cSecneMain.
/// </summary>
public partial class cSceneMaingame : cScene
{

    /// <summary>
    /// Called once at scene start and ends by starting Action_WaitInit, so everything that routine
    /// reads must be in place by the last line. PlayerInfo is replaced here rather than reused, so
    /// any old per-player data is dropped.
    /// </summary>
    private void funcStart()
	{

        // Clears the coin and stamina gain flags for every slot up to MAX_PLAYER, not only the
        // slots in use, so leftover flags from a smaller earlier match cannot show.
        for (int PlayerCount = 0; PlayerCount < ConstDef.MAX_PLAYER; PlayerCount++)
        {
            m_CoinUpEnable[PlayerCount] = false;
            m_StaminaUpEnable[PlayerCount] = false;
        }

        //エフェクト線出力
        m_CoinUpOBJ[0] = pMaingameUI.go(cMaingameUI.eUIType.ef_coin_up1);
        m_StaminaUpOBJ[0] = pMaingameUI.go(cMaingameUI.eUIType.ef_stamina_up1);
        m_PointUpOBJ[0] = pMaingameUI.go(cMaingameUI.eUIType.ef_point_up1);

        // Each player slot has its own coin, stamina and point gain effect, fetched by a matching
        // UI enum. Slot k here is the same index as PlayerInfo[k], and the arrays must hold at
        // least four entries.
        m_CoinUpOBJ[1] = pMaingameUI.go(cMaingameUI.eUIType.ef_coin_up2);
        m_StaminaUpOBJ[1] = pMaingameUI.go(cMaingameUI.eUIType.ef_stamina_up2);
        m_PointUpOBJ[1] = pMaingameUI.go(cMaingameUI.eUIType.ef_point_up2);

        m_CoinUpOBJ[2] = pMaingameUI.go(cMaingameUI.eUIType.ef_coin_up3);
        m_StaminaUpOBJ[2] = pMaingameUI.go(cMaingameUI.eUIType.ef_stamina_up3);
        m_PointUpOBJ[2] = pMaingameUI.go(cMaingameUI.eUIType.ef_point_up3);

        m_CoinUpOBJ[3] = pMaingameUI.go(cMaingameUI.eUIType.ef_coin_up4);
        m_StaminaUpOBJ[3] = pMaingameUI.go(cMaingameUI.eUIType.ef_stamina_up4);
        m_PointUpOBJ[3] = pMaingameUI.go(cMaingameUI.eUIType.ef_point_up4);

        // Only one coin-loss and one stamina-loss effect exist, shared by all players, so each has
        // a single enable flag and counter instead of per-slot arrays.
        m_CoinDownOBJ = pMaingameUI.go(cMaingameUI.eUIType.ef_coin_down);
        m_StaminaDownOBJ = pMaingameUI.go(cMaingameUI.eUIType.ef_stamina_down);

        // These flags and counters start cleared so that no loss effect plays on the first frame.
        m_CoinDownEnable = false;
        m_StaminaDownEnable = false;
        m_CoinDownCount = 0;
        m_StaminaDownCount = 0;

        //アイテム獲得エフェクト生成
        if (EventTagmatch || isCoinAtack)
        {
            // Tag matches and coin attack show a coin pickup effect; every other mode shows the
            // generic item pickup. The pooled prefab is copied and hidden until a pickup happens.
            // If the pool returns null, m_ItemGet keeps whatever value it already had.
            GameObject itemOrigin = cSystem.ObjPoolMgr.GetReAttachShaderGameObject("scene/s_m_init", "coin_get");
            if (itemOrigin != null)
            {
                // Instantiating a copy leaves the pooled original untouched, so later pool users
                // still get the source object.
                GameObject item = GameObject.Instantiate(itemOrigin);
                item.SafeSetActivate(false, false);
                m_ItemGet = item;
            }
        }
        else
        {
            GameObject itemOrigin = cSystem.ObjPoolMgr.GetReAttachShaderGameObject("scene/s_m_init", "item_get");
            if (itemOrigin != null)
            {
                GameObject item = GameObject.Instantiate(itemOrigin);
                item.SafeSetActivate(false, false);
                m_ItemGet = item;
            }
        }
        //新路線用
        if (EventPassenger)
        {
            //Pass_OUT
            GameObject passOutOrigin = cSystem.ObjPoolMgr.GetReAttachShaderGameObject("scene/s_m_init", "Pass_OUT");
            // The passenger event needs one drop-off effect and three pass effects. Each is loaded
            // only if the pool has it, so a missing asset leaves its field unset instead of
            // stopping setup.
            if (passOutOrigin != null)
            {
                GameObject passOut = GameObject.Instantiate(passOutOrigin);
                // Turned 180 degrees about Y, as the inline note says; the pass prefabs below get
                // the same rotation so all passenger effects face the same way.
                passOut.SetLocalAngleY(180);	//反転
                // Unlike the pass effects, this object stays active and is parked at local Y 9999
                // rather than deactivated.
                passOut.SetLocalPositionY(9999);
                m_PassOut = passOut;
                m_PassOut.SafeSetActivate(true, false);
            }
            //Pass_x
            for (int i = 0; i < 3; i++)
            {
                // Index i picks the asset name and the m_PassOrg slot together, so m_PassOrg[0..2]
                // line up with the order B, S, G in this array.
                string[] passType = { "Pass_B", "Pass_S", "Pass_G" };
                GameObject passOrgOrigin = cSystem.ObjPoolMgr.GetReAttachShaderGameObject("scene/s_m_init", passType[i]);
                if (passOrgOrigin != null)
                {
                    GameObject passOrg = GameObject.Instantiate(passOrgOrigin);
                    passOrg.SetLocalAngleY(180);	//反転
                    passOrg.SafeSetActivate(false, false);
                    m_PassOrg[i] = passOrg;
                }
            }
        }
        else if (EventMission)
        {
            //ev_Valentine_chara_x_get
            for (int i = 0; i < 3; i++)
            {
                // Same pattern as the pass effects: slot i of m_ValentineCharaGet receives the
                // effect whose asset name ends in character i. The copies start hidden.
                string[] passType = { "ev_Valentine_chara_0_get", "ev_Valentine_chara_1_get", "ev_Valentine_chara_2_get" };
                GameObject ValentineCharaGetOrigin = cSystem.ObjPoolMgr.GetReAttachShaderGameObject("scene/s_m_init", passType[i]);
                if (ValentineCharaGetOrigin != null)
                {
                    GameObject passOrg = GameObject.Instantiate(ValentineCharaGetOrigin);
                    passOrg.SafeSetActivate(false, false);
                    m_ValentineCharaGet[i] = passOrg;
                }
            }
        }
        else if (EventPACMAN)
        {
            //PowerG
            GameObject powerGetOrigin = cSystem.ObjPoolMgr.GetReAttachShaderGameObject("scene/s_m_init", "pacman_powerget");
            // The pacman event loads two separate effects, one for power pickup and one for the
            // lost state. Each is copied from the pool and hidden independently of the other.
            if (powerGetOrigin != null)
            {
                GameObject powerGet = GameObject.Instantiate(powerGetOrigin);
                powerGet.SafeSetActivate(false, false);
                m_PowerGet = powerGet;
            }
            //LOST
            GameObject pacmanLostOrigin = cSystem.ObjPoolMgr.GetReAttachShaderGameObject("scene/s_m_init", "pacman_lost");
            if (pacmanLostOrigin != null)
            {
                GameObject pacmanLost = GameObject.Instantiate(pacmanLostOrigin);
                pacmanLost.SafeSetActivate(false, false);
                m_PacmonLost = pacmanLost;
            }
        }


        //各配列初期化
        m_PointUpEnable.Fill(false);
        // Per-slot point, coin and stamina counters and the point flag are reset here, after the
        // effect objects exist.
        m_PointUpCount.Fill(0);
        m_CoinUpCount.Fill(0);
        m_StaminaUpCount.Fill(0);

        // If either mission tutorial is unfinished, m_EventTypeRand is forced to 1; when both are
        // finished it keeps whatever value it already had.
        if (!cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.Mission1) ||
            !cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.Mission2))
        {
            //初回配布用テーブルにする
            m_EventTypeRand = 1;
        }

        //---------------------------------------------------------------------
        //プレイヤー情報生成
        if (cSystem.MultiPlayMgr.IsMultiMode)
        {
            //マルチモードのときは接続を受け取る
            int add = 0;
            // In the pacman event four extra slots follow the real players and are filled with
            // fixed NPCs. Later code subtracts the same 4 from m_PlayerCount so HUD loops cover
            // only real players.
            if (EventPACMAN) {
                add = 4;
            }
			// The array has one entry per room member plus the pacman extras. The loop writes into
			// each entry's Status straight away without creating it, so Ary.New must return filled
			// elements.
			cSystem.PrefMgr.GameData.PlayerInfo = Ary.New<cPreferenceManager.cGameDataInfo.cPlayerInfo>(cSystem.MultiPlayMgr.m_pListPlayer.Count + add);
			for (int i = 0; i < cSystem.MultiPlayMgr.m_pListPlayer.Count; i++)
			{
				// Room member i maps to PlayerInfo[i], so slot numbers follow the order of
				// m_pListPlayer.
				cMultiPlayManager.cMultiPlayer player = cSystem.MultiPlayMgr.m_pListPlayer[i];
				cPreferenceManager.cGameDataInfo.cPlayerInfo info = cSystem.PrefMgr.GameData.PlayerInfo[i];

				info.Status.user_id = player.UserID;
                info.Status.Rank = player.Rank;
                // Every per-match field is reset explicitly because these entries feed event
                // scoring and train handling later; type 0 means a human player with no NPC train.
                info.Status.origin_user_id = 0;
				info.Status.EvPointRate = 0f;
				info.Status.EvPointSub = 0;
				info.Status.type = 0;
                info.Status.EventChange = false;
                info.Status.UseTrain = null;
                info.Status.UseTrainType = 0;
                // Clears all train cards for this slot; the later per-player loop clears the first
                // five again for every slot.
                for (int j = 0; j < info.TrainCard.Length; j++)
                {
                    info.TrainCard[j] = 0;
                }
                // A connected player supplies name, avatar, rank and items through its custom
                // properties. Only BoostItem is checked with ContainsKey; Avatar, Rank and
                // EffectItem are read and cast to int unconditionally.
                if (player.Player != null)
				{
					info.Status.Name = player.Player.NickName.MaskProfanityWordsInText();
					info.Status.Avatar = (int)player.Player.CustomProperties["Avatar"];
					info.Status.PRank = (int)player.Player.CustomProperties["Rank"];
					info.Status.UseItem = (int)player.Player.CustomProperties["EffectItem"];
                    info.Status.UseBoost = player.Player.CustomProperties.ContainsKey("BoostItem") ? (int)player.Player.CustomProperties["BoostItem"] : 0;
				}
				else
				{
					//nullだったらDBからデータを取ってくる
					cServerConnectManager.cNpcUserData user = cSystem.DatabaseMgr.GetNPCInfo(-player.UserID);
					// A member with no connection is an NPC whose id is stored negated in UserID,
					// so UserID -12 looks up NPC 12. user_id is zeroed so the slot no longer
					// matches any real user id in the ID searches below.
					if (user != null)
					{
						info.Status.Name = user.npc_user_name.MaskProfanityWordsInText();
						info.Status.Avatar = user.avatar_face_id;
						info.Status.NPCId = user.id;
						info.Status.user_id = 0;
						info.Status.UseItem = 0;

                        // type 1 marks an NPC that brings its own train. UseTrain is set only in
                        // the same branch, so type 1 always comes with a non-empty UseTrain.
                        if (user.use_train != null && user.use_train.Length > 0)
                        {
                            info.Status.UseTrain = user.use_train;
                            info.Status.type = 1;
                        }
					}
				}
			}
			//pacman
			if (add > 0)
			{
				// i counts the extra slots so each one gets the next NPC id: the first extra slot
				// uses NPC 3025 and the fourth uses 3028.
				int i = 0;
				// Runs only over the slots past the room members, which are exactly the four
				// pacman extras.
				for (int iAdd = cSystem.MultiPlayMgr.m_pListPlayer.Count; iAdd < cSystem.PrefMgr.GameData.PlayerInfo.Length; iAdd++)
				{
					// Train fields are reset before the lookup, so a missing NPC record still
					// leaves the slot in a neutral state.
					cSystem.PrefMgr.GameData.PlayerInfo[iAdd].Status.UseTrain = null;
					cSystem.PrefMgr.GameData.PlayerInfo[iAdd].Status.type = 0;
					cSystem.PrefMgr.GameData.PlayerInfo[iAdd].Status.EventChange = false;
					cSystem.PrefMgr.GameData.PlayerInfo[iAdd].Status.UseTrainType = 0;
					cServerConnectManager.cNpcUserData user = cSystem.DatabaseMgr.GetNPCInfo(3025 + i);
					i++;
					if (user != null && cSystem.PrefMgr.GameData.PlayerInfo.Length > iAdd)
					{
						cSystem.PrefMgr.GameData.PlayerInfo[iAdd].Status.Name = user.npc_user_name.MaskProfanityWordsInText();
						cSystem.PrefMgr.GameData.PlayerInfo[iAdd].Status.Avatar = user.avatar_face_id;
						cSystem.PrefMgr.GameData.PlayerInfo[iAdd].Status.NPCId = user.id;
						cSystem.PrefMgr.GameData.PlayerInfo[iAdd].Status.user_id = 0;
						cSystem.PrefMgr.GameData.PlayerInfo[iAdd].Status.UseItem = 0;

						if (user.use_train != null && user.use_train.Length > 0)
						{
							cSystem.PrefMgr.GameData.PlayerInfo[iAdd].Status.UseTrain = user.use_train;
							// type 2 marks an added pacman NPC with its own train, separate from
							// type 1 for NPCs that came from the room list.
							cSystem.PrefMgr.GameData.PlayerInfo[iAdd].Status.type = 2;
						}
					}
				}
			}
            //ランダム確定テーブル
            m_RandomTable = SplitStation(cSystem.MultiPlayMgr.roomParam.m_RandomTable);
        }
        else if (!cSystem.MultiPlayMgr.IsMultiMode && VELDANIA.MstEvent != null)
        {
            // The offline event branch builds the same layout as the online one, including the
            // four pacman extras. The difference is that the human player's data comes from the
            // local profile, not from network properties.
            int add = 0;
            if (EventPACMAN) {
                add = 4;
            }
            cSystem.PrefMgr.GameData.PlayerInfo = Ary.New<cPreferenceManager.cGameDataInfo.cPlayerInfo>(cSystem.MultiPlayMgr.m_pListPlayer.Count + add);
            for (int i = 0; i < cSystem.MultiPlayMgr.m_pListPlayer.Count; i++)
            {
                cMultiPlayManager.cMultiPlayer player = cSystem.MultiPlayMgr.m_pListPlayer[i];
                cPreferenceManager.cGameDataInfo.cPlayerInfo info = cSystem.PrefMgr.GameData.PlayerInfo[i];

                info.Status.user_id = player.UserID;
                info.Status.Rank = player.Rank;
                info.Status.origin_user_id = 0;
                info.Status.EvPointRate = 0f;
                info.Status.EvPointSub = 0;
                info.Status.type = 0;
                info.Status.EventChange = false;
                info.Status.UseTrain = null;
                info.Status.UseTrainType = 0;
                for (int j = 0; j < info.TrainCard.Length; j++)
                {
                    info.TrainCard[j] = 0;
                }
                // A positive UserID is the local user, filled from saved profile data and the
                // current item choices. Any other id is treated as an NPC and looked up by its
                // negated value.
                if (player.UserID > 0)
                {
                    info.Status.Name = cSystem.PrefMgr.UserData.Basic.Name.MaskProfanityWordsInText();
                    info.Status.Avatar = cSystem.PrefMgr.UserData.Basic.AvatarFace;
                    info.Status.UseItem = VELDANIA.EffectItemId;
                    info.Status.UseBoost = VELDANIA.BoostItemId;
                }
                else
                {
                    //nullだったらDBからデータを取ってくる
                    cServerConnectManager.cNpcUserData user = cSystem.DatabaseMgr.GetNPCInfo(-player.UserID);
                    if (user != null)
                    {
                        info.Status.Name = user.npc_user_name.MaskProfanityWordsInText();
                        info.Status.Avatar = user.avatar_face_id;
                        info.Status.NPCId = user.id;
                        info.Status.user_id = 0;
                        info.Status.UseItem = 0;

                        if (user.use_train != null && user.use_train.Length > 0)
                        {
                            info.Status.UseTrain = user.use_train;
                            info.Status.type = 1;
                        }
                    }
                }
            }
			//pacman
			if (add > 0)
			{
				// Same pacman extra-slot filling as the online branch, with NPC ids counted up
				// from 3025.
				int i = 0;
				for (int iAdd = cSystem.MultiPlayMgr.m_pListPlayer.Count; iAdd < cSystem.PrefMgr.GameData.PlayerInfo.Length; iAdd++)
				{
					cSystem.PrefMgr.GameData.PlayerInfo[iAdd].Status.UseTrain = null;
					cSystem.PrefMgr.GameData.PlayerInfo[iAdd].Status.type = 0;
					cSystem.PrefMgr.GameData.PlayerInfo[iAdd].Status.EventChange = false;
					cSystem.PrefMgr.GameData.PlayerInfo[iAdd].Status.UseTrainType = 0;
					cServerConnectManager.cNpcUserData user = cSystem.DatabaseMgr.GetNPCInfo(3025 + i);
					i++;
					if (user != null && cSystem.PrefMgr.GameData.PlayerInfo.Length > iAdd)
					{
						cSystem.PrefMgr.GameData.PlayerInfo[iAdd].Status.Name = user.npc_user_name.MaskProfanityWordsInText();
						cSystem.PrefMgr.GameData.PlayerInfo[iAdd].Status.Avatar = user.avatar_face_id;
						cSystem.PrefMgr.GameData.PlayerInfo[iAdd].Status.NPCId = user.id;
						cSystem.PrefMgr.GameData.PlayerInfo[iAdd].Status.user_id = 0;
						cSystem.PrefMgr.GameData.PlayerInfo[iAdd].Status.UseItem = 0;

						if (user.use_train != null && user.use_train.Length > 0)
						{
							cSystem.PrefMgr.GameData.PlayerInfo[iAdd].Status.UseTrain = user.use_train;
							cSystem.PrefMgr.GameData.PlayerInfo[iAdd].Status.type = 2;
						}
					}
				}
			}
			//ランダム確定テーブル
			m_RandomTable = SplitStation(cSystem.MultiPlayMgr.roomParam.m_RandomTable);
        }
        else
        {
            // The solo or challenge branch. The challenge record is looked up by level and number
            // from the quest info and may be null.
            cPreferenceManager.cGameDataInfo.cQuestStartInfo QuestStartInfo = cSystem.PrefMgr.GameData.QuestInfo;
            cServerConnectManager.cChallengeMissionData ChallengeMissionData = cSystem.DatabaseMgr.GetChallengeInfo(QuestStartInfo.ChallengeLevel, QuestStartInfo.ChallengeNum);
            // npcCount is the total number of slots including the local player at slot 0, not only
            // NPCs. It starts at 1 for the local player.
            int npcCount = 1;
            // In multi-solo, each list entry after the first with a non-zero UserID adds a slot.
            // For ids [self, -5, 0, -7] that gives 1 + 2 = 3 slots.
            if (cSystem.MultiPlayMgr.IsMultiSolo)
            {
                for (int countIndex = 1; countIndex < cSystem.MultiPlayMgr.m_pListPlayer.Count; countIndex++)
                {
                    if (cSystem.MultiPlayMgr.m_pListPlayer[countIndex].UserID != 0)
                    {
                        npcCount += 1;
                    }
                }
            }
            else if (ChallengeMissionData != null)
            {
                // Otherwise the challenge record decides the slot count, and when there is no
                // record the match uses two slots.
                npcCount = ChallengeMissionData.npc_user_num;
            }
            else
            {
                npcCount = 2;
            }

            cSystem.PrefMgr.GameData.PlayerInfo = Ary.New<cPreferenceManager.cGameDataInfo.cPlayerInfo>(npcCount);
            // Slot 0 is always the local user in this branch. Its name is copied as is, not passed
            // through profanity masking like the other names.
            cSystem.PrefMgr.GameData.PlayerInfo[0].Status.Name = cSystem.PrefMgr.UserData.Basic.Name;
            cSystem.PrefMgr.GameData.PlayerInfo[0].Status.Avatar = cSystem.PrefMgr.UserData.Basic.AvatarFace;
            cSystem.PrefMgr.GameData.PlayerInfo[0].Status.user_id = cSystem.PrefMgr.UserData.Basic.UserId;
            cSystem.PrefMgr.GameData.PlayerInfo[0].Status.UseItem = VELDANIA.EffectItemId;
            cSystem.PrefMgr.GameData.PlayerInfo[0].Status.UseBoost = VELDANIA.BoostItemId;
            cSystem.PrefMgr.GameData.PlayerInfo[0].Status.UseTrain = null;
            cSystem.PrefMgr.GameData.PlayerInfo[0].Status.type = 0;
            cSystem.PrefMgr.GameData.PlayerInfo[0].Status.EventChange = false;
            cSystem.PrefMgr.GameData.PlayerInfo[0].Status.UseTrainType = 0;

            if (cSystem.PrefMgr.GameData.PlayerInfo.Length > 1)
            {
                // With no challenge record, or a record whose level id is 9999, opponents come
                // from the multiplayer list by negated UserID. In the other case they come from
                // the record's explicit NPC id list.
                if (ChallengeMissionData == null || 
                    (ChallengeMissionData != null && ChallengeMissionData.challenge_mission_level_id == 9999))
                {
                    //ランダムでやる
                    for (int i = 0; i < 3; i++)
                    {
                    	// At most three opponents are filled. Each index beyond the array only
                    	// logs a warning, so a two-slot match logs twice and fills only slot 1.
                    	if (cSystem.PrefMgr.GameData.PlayerInfo.Length <= (i + 1)) {
                            Debug.LogWarning("cSystem.PrefMgr.GameData.PlayerInfoの配列数が3より少ないです。 Length:" + cSystem.PrefMgr.GameData.PlayerInfo.Length);
                        }
                        else
                        {
                            // Opponent i+1 reads the same index in the multiplayer list, so that
                            // list must hold at least as many entries as PlayerInfo for this
                            // lookup to be in range.
                            cServerConnectManager.cNpcUserData user = cSystem.DatabaseMgr.GetNPCInfo(-cSystem.MultiPlayMgr.m_pListPlayer[i + 1].UserID);
                            cSystem.PrefMgr.GameData.PlayerInfo[i + 1].Status.UseTrain = null;
                            cSystem.PrefMgr.GameData.PlayerInfo[i + 1].Status.type = 0;
                            cSystem.PrefMgr.GameData.PlayerInfo[i + 1].Status.EventChange = false;
                            cSystem.PrefMgr.GameData.PlayerInfo[i + 1].Status.UseTrainType = 0;
                            if (user != null)
                            {
                                cSystem.PrefMgr.GameData.PlayerInfo[i + 1].Status.Name = user.npc_user_name.MaskProfanityWordsInText();
                                cSystem.PrefMgr.GameData.PlayerInfo[i + 1].Status.Avatar = user.avatar_face_id;
                                cSystem.PrefMgr.GameData.PlayerInfo[i + 1].Status.NPCId = user.id;
                                cSystem.PrefMgr.GameData.PlayerInfo[i + 1].Status.user_id = 0;
                                cSystem.PrefMgr.GameData.PlayerInfo[i + 1].Status.UseItem = 0;

                                if (user.use_train != null && user.use_train.Length > 0)
                                {
                                    cSystem.PrefMgr.GameData.PlayerInfo[i + 1].Status.UseTrain = user.use_train;
                                    cSystem.PrefMgr.GameData.PlayerInfo[i + 1].Status.type = 1;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The loop stops at whichever is shorter, the NPC id list or the remaining
                    // slots, so extra ids are ignored and extra slots keep only the reset fields.
                    int[] npc_user_ids = ChallengeMissionData.Npc_user_ids();
                    for (int i = 0; i < npc_user_ids.Length && cSystem.PrefMgr.GameData.PlayerInfo.Length > (i + 1); i++)
                    {
                        //MultiCode
                        cSystem.PrefMgr.GameData.PlayerInfo[i + 1].Status.UseTrain = null;
                        cSystem.PrefMgr.GameData.PlayerInfo[i + 1].Status.type = 0;
                        cSystem.PrefMgr.GameData.PlayerInfo[i + 1].Status.EventChange = false;
                        cSystem.PrefMgr.GameData.PlayerInfo[i + 1].Status.UseTrainType = 0;
                        //MultiCodeEnd
                        cServerConnectManager.cNpcUserData user = cSystem.DatabaseMgr.GetNPCInfo(npc_user_ids[i]);
                        if (user != null && cSystem.PrefMgr.GameData.PlayerInfo.Length > (i + 1))
                        {
                            cSystem.PrefMgr.GameData.PlayerInfo[i + 1].Status.Name = user.npc_user_name.MaskProfanityWordsInText();
                            cSystem.PrefMgr.GameData.PlayerInfo[i + 1].Status.Avatar = user.avatar_face_id;
                            cSystem.PrefMgr.GameData.PlayerInfo[i + 1].Status.NPCId = user.id;
                            cSystem.PrefMgr.GameData.PlayerInfo[i + 1].Status.user_id = 0;
                            cSystem.PrefMgr.GameData.PlayerInfo[i + 1].Status.UseItem = 0;

                            if (user.use_train != null && user.use_train.Length > 0)
                            {
                                cSystem.PrefMgr.GameData.PlayerInfo[i + 1].Status.UseTrain = user.use_train;
                                cSystem.PrefMgr.GameData.PlayerInfo[i + 1].Status.type = 1;
                            }
                        }
                    }
                }
            }
        }

        //ランダム確定テーブルがない場合は勝手にシャッフルテーブルを作る
        if (m_RandomTable == null)
        {
            // With no shared table from a room, a local table of 0 to 99 is shuffled by sorting on
            // fresh GUIDs. This gives each player an unsynchronised random order that is still a
            // permutation of those hundred values.
            int[] table = new int[100];
            for (int i = 0; i < table.Length; i++)
            {
                table[i] = i;
            }

            m_RandomTable = table.OrderBy(i => Guid.NewGuid()).ToArray();
        }
        //ランダムカウントリセット
        m_RandomTableCount = 0;

        //乗車印
        if (cSystem.MultiPlayMgr.IsMultiMode || cSystem.MultiPlayMgr.IsMultiSolo)
        {
            // The stamp list is built only for room-based and multi-solo play.
            m_Stamp.setStampList();
        }

        // Runs over every PlayerInfo entry, including the pacman extras, so every slot starts from
        // the same status before ranking and character creation read it.
        for (int i = 0; i < cSystem.PrefMgr.GameData.PlayerInfo.Length; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                // Exactly five train cards are cleared, which assumes TrainCard holds at least
                // five entries.
                cSystem.PrefMgr.GameData.PlayerInfo[i].TrainCard[j] = 0;
            }
            cSystem.PrefMgr.GameData.PlayerInfo[i].Status.UseCardMoveStep = -1;
            // Coins come from the quest setup and power and fuel from the mission master, so
            // VELDANIA.MstMission must already be loaded.
            cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Coin = cSystem.PrefMgr.GameData.QuestInfo.numCoin;
            // -1 is the unset marker used for Consolidated, UseCardMoveStep and both reserve
            // card/station pairs.
            cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Consolidated = -1;
            cSystem.PrefMgr.GameData.PlayerInfo[i].Status.ElectricPower = VELDANIA.MstMission.start_power;
            cSystem.PrefMgr.GameData.PlayerInfo[i].Status.FuelPower = VELDANIA.MstMission.start_fuel;
            cSystem.PrefMgr.GameData.PlayerInfo[i].Status.NotUseCard = new int[5];
            // Every player starts with the roulette value 6.
            cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Roulette = 6;
            cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Effectiveness = new int[2];
            cSystem.PrefMgr.GameData.PlayerInfo[i].Status.NowStation = cSystem.PrefMgr.GameData.QuestInfo.StartStation;

            cSystem.PrefMgr.GameData.PlayerInfo[i].Status.NowRoute = 0;
            cSystem.PrefMgr.GameData.PlayerInfo[i].Status.ReserveCard = -1;
            cSystem.PrefMgr.GameData.PlayerInfo[i].Status.ReserveStation = -1;

            cSystem.PrefMgr.GameData.PlayerInfo[i].Status.ReserveCard2 = -1;
            cSystem.PrefMgr.GameData.PlayerInfo[i].Status.ReserveStation2 = -1;

            // One stop flag per quest destination, all false, so later code can index
            // StopDestination and Destination with the same index.
            cSystem.PrefMgr.GameData.PlayerInfo[i].Status.StopDestination = new bool[cSystem.PrefMgr.GameData.QuestInfo.Destination.Length];
            cSystem.PrefMgr.GameData.PlayerInfo[i].Status.StopDestination.Fill(false);
            cSystem.PrefMgr.GameData.PlayerInfo[i].Status.PassengerCount = new int[3];
            // Passenger counts and event points each hold three counters per player.
            cSystem.PrefMgr.GameData.PlayerInfo[i].Status.EventPoint = new int[3];

            //カードの使用数の初期化
            cSystem.PrefMgr.GameData.PlayerInfo[i].Status.UseCardCount = new int[5];

            cSystem.PrefMgr.GameData.PlayerInfo[i].Status.WarpGuardFlag = false;
            cSystem.PrefMgr.GameData.PlayerInfo[i].Status.RestGuardFlag = false;
            cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Skill_NoPowerFlag = false;
            cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Skill_ConsolidatedGuardFlag = false;
            cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Skill_ScoreTimes = 0;
            cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Skill_DemeTimes = 0;

            //npc検出情報初期化
            cSystem.PrefMgr.GameData.PlayerInfo[i].SyncParam = -1;

            m_PresentCount.Fill(0);
        }

        // Five skill standby slots are reset to -1, which marks no pending wait turn.
        for (int i = 0; i < 5; i++)
		{
			m_SkillStandbyTurn[i] = -1;	//待機ターンなし
		}

        //順位初期化
        veldania.順位.Init(cSystem.PrefMgr.GameData.PlayerInfo);

        //---------------------------------------------------------------------
        //カメラ回りの設定
        //カメラ生成
        cSystem.CameraMgr.SetMainCamera("Main Camera", true, false);

        // Clears any follow target and axis offset before the camera is placed, so the fixed start
        // position is not overridden by an earlier target.
        cSystem.CameraMgr.SetTarget(null, 0f, Vector3.zero, 0f);
        cSystem.CameraMgr.SetAxisPosition(Vector3.zero);
        // The camera starts at a fixed diagonal offset with a far clip of 45, so objects farther
        // than that from the camera are not drawn.
        cSystem.CameraMgr.pCameraMain.SetCameraPos(new Vector3(14f, 12f, -14f), 0.0f);
        cSystem.CameraMgr.pCameraMain.pCamera.farClipPlane = 45;

        // The zoom limit is set first and the zoom then uses that same value, so the match opens
        // fully zoomed to the limit.
        cSystem.CameraMgr.pCameraMain.zoomLimitMax = 1.6666666f;
        cSystem.CameraMgr.pCameraMain.SetCameraZoom(cSystem.CameraMgr.pCameraMain.zoomLimitMax);

		// The long-press handler is attached to the main camera and given this scene so it can
		// call back into the game.
		cStationLongPress long_press = cSystem.CameraMgr.MainCamera.AddComponent<cStationLongPress>();
		long_press.m_SceneMainGame = this;
        cSystem.CameraMgr.SetLookAtEnable(true);

		firstUseCard = false;


        //---------------------------------------------------------------------
        //プレイヤーのアイコンを表示
        GameObject model3d = GameObject.Find("3DModel");
        // Destination models are grouped under one new object parented to the scene's "3DModel"
        // object.
        m_pDestinationModel = new GameObject();
        m_pDestinationModel.SafeSetParent(model3d);
        m_pDestinationModel.name = "DestinationModel";

        m_PassengerSprites = Resources.LoadAll<Sprite>("Texture/UI/atlas/MainGameEvent");

        // The card lock setting persists between sessions: a saved 1 turns the lock on and any
        // other value leaves it off. The check mark UI mirrors the result.
        int maingameCardLock = PlayerPrefsWrapper.GetInt("MaingameCardLock", 0);
        m_LockStatus = false;
        if (maingameCardLock == 1)
        {
            m_LockStatus = true;
        }
        pMaingameUI.go(cMaingameUI.eUIType.CheckMark).SafeSetActivate(m_LockStatus, false);
        // Starts as the full slot count; the pacman branch below drops the four extras so HUD
        // loops cover only real players.
        m_PlayerCount = cSystem.PrefMgr.GameData.PlayerInfo.Length;
        m_PACMANChangePlayer = -1;
        // Maps a slot index to its member panel. It has MAX_PLAYER entries, so m_PlayerCount must
        // not exceed that when it is used to index this array.
        cMaingameUI.eUIType[] PlayerUIOrder = new cMaingameUI.eUIType[ConstDef.MAX_PLAYER] {
            cMaingameUI.eUIType.MemberState1,
            cMaingameUI.eUIType.MemberState2,
            cMaingameUI.eUIType.MemberState3,
            cMaingameUI.eUIType.MemberState4 };
        // In coin attack each member panel's point icon is swapped for the train icon.
        if (isCoinAtack)
        {
            for (int i = 0; i < m_PlayerCount; i++)
            {
                GameObject memberState = pMaingameUI.go(PlayerUIOrder[i]);
                if (memberState != null)
                {
                    GameObject pointIcon = memberState.transform.Find("Point_icon").gameObject;
                    pointIcon.GetComponent<Image>().sprite = GetSprite("Texture/UI/atlas/MainGameUI", "main_trainicon_05");
                }
            }
        }
        else if (EventPACMAN)
        {
            // Removes the four NPC extras from the HUD count. PlayerInfo still holds them, so
            // loops over PlayerInfo.Length and loops over m_PlayerCount differ in this mode.
            m_PlayerCount -= 4;
            m_PACMANSprites = Resources.LoadAll<Sprite>("Texture/UI/atlas/MainGamePACMAN");
            for (int i = 0; i < m_PlayerCount; i++)
            {
                GameObject memberState = pMaingameUI.go(PlayerUIOrder[i]);
                if (memberState != null)
                {
                    GameObject pointBg = memberState.transform.Find("Point_Bg").gameObject;
                    Image pointBgImg = pointBg.GetComponent<Image>();
                    pointBgImg.sprite = GetSprite(m_PACMANSprites, "score_base");
                    pointBgImg.SetNativeSize();
                    pointBgImg.SetLocalScale(1);
                    pointBgImg.type = Image.Type.Simple;
                    pointBgImg.color = new Color(1, 1, 1);
                    GameObject avater = memberState.transform.Find("Avatar2").gameObject;
                    avater.GetComponent<Image>().sprite = GetSprite(m_PACMANSprites, "avater_pacman");
                    GameObject pointIcon = memberState.transform.Find("Point_icon").gameObject;
                    pointIcon.SafeSetActivate(false, false);

                }
            }
            GameObject BulletTrain = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Maingame/BulletTrainObj"));
            for (int i = 0; i < m_PlayerCount; i++)
            {
                // One pacman model per real player is loaded from its bundle. It is only parented
                // and hidden once loading finishes.
                GameObject model = new GameObject("PACMAN");
                cModelAutoBind binder = model.AddComponent<cModelAutoBind>();

                binder.AssetBundleName = "train/train_list/tra_pacman";
                binder.AssetName = "tra_pacman";
                binder.IsResetTransform = true;
                binder.InterruptLoad = true;
				// The lambda needs its own copy of the index because a for-loop variable is shared
				// across iterations in C#. Without the copy, every callback would see the final
				// value of i.
				int id = i;
                binder.OnLoadFinished = () => {
                    // The callback runs after loading, so it relies on SetCollectPlayer further
                    // down having registered the characters by then.
                    GameObject player_model = cSystem.CharacterMgr.Player(id).pModel.gameObject;
                    binder.SafeSetParent(player_model);
                    binder.SafeSetActivate(false, false);
                };
            }
        }
        else if (EventTagmatch)
        {
            // Tag matches hide the point background, point text, point icon and rank on each
            // member panel, then show the shared tag-match panel.
            for (int i = 0; i < m_PlayerCount; i++)
            {
                GameObject memberState = pMaingameUI.go(PlayerUIOrder[i]);
                if (memberState != null)
                {
                    GameObject pointBg = memberState.transform.Find("Point_Bg").gameObject;
                    pointBg.SafeSetActivate(false, false);
                    GameObject textPoint = memberState.transform.Find("Text_Point").gameObject;
                    textPoint.SafeSetActivate(false, false);
                    GameObject pointIcon = memberState.transform.Find("Point_icon").gameObject;
                    pointIcon.SafeSetActivate(false, false);
                    GameObject rank = memberState.transform.Find("Rank").gameObject;
                    rank.SafeSetActivate(false, false);
                }
            }
            GameObject baseObject = pMaingameUI.go(cMaingameUI.eUIType.Tagmatch_base);
            if (baseObject != null)
            {
                baseObject.SafeSetActivate(true, false);
            }
        }

        //---------------------------------------------------------------------
        //トンネルと乗り換え駅のNodeを作る
        GameObject TunnelIn = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Maingame/TunnelInObj"));
        GameObject TunnelOut = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Maingame/TunnelOutObj"));

        // Transfer nodes for route search come from two sources: the end stations of searchable
        // routes in GetRouteId3, and stations that lie on at least two routes and have three or
        // more neighbours.
        cServerConnectManager.cStationData[] StationDatas = cSystem.DatabaseMgr.GetStationMultipleRoutes();

        int[] routeIdTemp3 = cSystem.DatabaseMgr.GetRouteId3();

        if (routeIdTemp3.Length > 0)
        {
            for (int i = 0; i < routeIdTemp3.Length; i++)
            {
                cServerConnectManager.cRouteData route = cSystem.DatabaseMgr.GetRouteInfo(routeIdTemp3[i]);
                // Routes with route_search 0 are left out of the search graph entirely.
                if (route.route_search == 0)
                {
                    continue;
                }

                cServerConnectManager.cRouteData routeInfo = cSystem.DatabaseMgr.GetRouteInfo(routeIdTemp3[i]);
                if (routeInfo == null)
                {
                    continue;
                }
                // Both end stations of the route become nodes. The ContainsKey check keeps a
                // station shared by several routes to a single node.
                foreach (int routeStationId in new List<int>() { routeInfo.start_station_id, routeInfo.stop_station_id })
                {

                    if (!m_TransferNode.ContainsKey(routeStationId))
                    {
                        cServerConnectManager.cStationData stationData = cSystem.DatabaseMgr.GetStationInfo(routeStationId);
                        // A new node starts unvisited: isSetNode false, cost -1 and no
                        // predecessor, with empty edge lists to be filled below.
                        TransferNode node    = new TransferNode
                        {
                            edgesTo            = new List<int>(),
                            edgesToRoute    = new List<int>(),
                            edgesCost        = new List<int>(),

                            edgesTo2        = new List<int>(),
                            edgesToRoute2    = new List<int>(),
                            edgesCost2        = new List<int>(),

                            isSetNode        = false,
                            cost            = -1,
                            stationId        = routeStationId,
                            preStationId    = -1,
                            preRouteId        = -1,
                            routeIds        = stationData.Routes_ids()
                        };

                        m_TransferNode[routeStationId] = node;
                    }
                }
            }

        }

        // Here the dictionary indexer is used, so a station that already became a node from a
        // route end is replaced by a fresh node with the same empty state.
        for (int counter = 0; counter < StationDatas.Length; counter++)
        {
            int[] ThisStationRouteIds = StationDatas[counter].Routes_ids();
            int[] Next_station0 = StationDatas[counter].Next_station_id(0);
            int[] Next_station1 = StationDatas[counter].Next_station_id(1);
            int[] Next_station2 = StationDatas[counter].Next_station_id(2);
            int[] Next_station3 = StationDatas[counter].Next_station_id(3);
            //confirm all neighboring stations
            int NextStationCount = 0;
            // A neighbour list whose first entry is 0 counts as empty. For lists [5,8], [0], [12]
            // and [0] the count is 3, so a station on two routes would qualify.
            if (Next_station0[0] != 0)
            {
                NextStationCount += Next_station0.Length;
            }
            if (Next_station1[0] != 0)
            {
                NextStationCount += Next_station1.Length;
            }
            if (Next_station2[0] != 0)
            {
                NextStationCount += Next_station2.Length;
            }
            if (Next_station3[0] != 0)
            {
                NextStationCount += Next_station3.Length;
            }

            // The station must be on at least two routes and have at least three neighbours in
            // total before it becomes a node.
            if (ThisStationRouteIds.Length >= 2 && NextStationCount >= 3)
            {
                TransferNode node = new TransferNode
                {
                    edgesTo = new List<int>(),
                    edgesToRoute = new List<int>(),
                    edgesCost = new List<int>(),

                    edgesTo2 = new List<int>(),
                    edgesToRoute2 = new List<int>(),
                    edgesCost2 = new List<int>(),

                    isSetNode = false,
                    cost = -1,
                    stationId = StationDatas[counter].id,
                    preStationId = -1,
                    preRouteId = -1,
                    routeIds = StationDatas[counter].Routes_ids()
                };

                m_TransferNode[StationDatas[counter].id] = node;
            }

        }

        //let others find adjacent Node
        foreach (int key in new List<int>(m_TransferNode.Keys))
        {
            // Edges are gathered in a temporary node first, so each neighbour can have its
            // cheapest route chosen before anything is added to the real node.
            TransferNode tempNode = new TransferNode
            {
                edgesTo = new List<int>(),
                edgesToRoute = new List<int>(),
                edgesCost = new List<int>(),

                edgesTo2 = new List<int>(),
                edgesToRoute2 = new List<int>(),
                edgesCost2 = new List<int>(),
            };

            // eg.[Station1StationNode, Station2StationNode, ...]            
            foreach (int key2 in new List<int>(m_TransferNode.Keys))
            {

                // A node gets no edge to itself.
                if (key == key2)
                {
                    continue;
                }

                //eg.[1(route1), 2(route2), ...]
                for (int i = 0; i < m_TransferNode[key].routeIds.Length; i++)
                {
                    //eg.[1(route1), 2(route2), ...]
                    //そこはThisNodeが持つ路線

                    int[] excludeRouteIds = SplitStation(cSystem.DatabaseMgr.GetMstCommons("S_EXP_ROUTES").value);
                    // Routes listed in the common setting S_EXP_ROUTES are skipped even if they
                    // are searchable. The setting is parsed again on every inner pass.
                    if (Array.IndexOf(excludeRouteIds, m_TransferNode[key].routeIds[i]) >= 0)
                    {
                        continue;
                    }
                    cServerConnectManager.cRouteData route = cSystem.DatabaseMgr.GetRouteInfo(m_TransferNode[key].routeIds[i]);
                    // Only routes marked searchable produce edges.
                    if (route.route_search == 0)
                    {
                        continue;
                    }

                    //RESULT : Alert! 同じ路線間の必要ない候補(探すキー)を除外した
                    if (m_TransferNode[key2].routeIds.Any(elem => elem == m_TransferNode[key].routeIds[i]))
                    {

                        //should quest for distance...so set to key2(but not key)
                        int dist = Get路線内距離(key, key2, m_TransferNode[key].routeIds[i]);

                        // If key2 is already reachable, the cheaper route is kept: with route 3 at
                        // distance 7 and route 5 at distance 4, the edge ends up as route 5 with
                        // cost 4.
                        if (tempNode.edgesTo.Any(elem => elem == key2))
                        {
                            //update the list
                            int locateAt = tempNode.edgesTo.IndexOf(key2);
                            if (dist < tempNode.edgesCost[locateAt])
                            {
                                tempNode.edgesToRoute[locateAt] = m_TransferNode[key].routeIds[i];
                                tempNode.edgesCost[locateAt] = dist;
                            }
                        }
                        else
                        {
                            tempNode.edgesTo.Add(key2);
                            tempNode.edgesToRoute.Add(m_TransferNode[key].routeIds[i]);
                            tempNode.edgesCost.Add(dist);
                        }

                    }

                }
            }

            // The chosen edges are appended to the node's first edge lists. The second set of edge
            // lists is not filled here and stays empty.
            for (int it = 0; it < tempNode.edgesToRoute.Count(); it++)
            {
                m_TransferNode[key].edgesTo.Add(tempNode.edgesTo[it]);
                m_TransferNode[key].edgesToRoute.Add(tempNode.edgesToRoute[it]);
                m_TransferNode[key].edgesCost.Add(tempNode.edgesCost[it]);
            }


        }

        // Point displays cover only real players, while km, power and fuel show slot 0's values.
        for (int j = 0; j < m_PlayerCount; j++)
        {
            pMaingameUI.UpdatePointDisp(cSystem.PrefMgr.GameData.PlayerInfo[j].Status.Point, j);
        }
        pMaingameUI.UpdateKmDisp(CalcKm(cSystem.PrefMgr.GameData.PlayerInfo[0].Status.Mileage));
        pMaingameUI.UpdatePowerDisp(cSystem.PrefMgr.GameData.PlayerInfo[0].Status.ElectricPower);
        pMaingameUI.UpdateFuelPowerDisp(cSystem.PrefMgr.GameData.PlayerInfo[0].Status.FuelPower);

        //---------------------------------------------------------------------
        //プレイヤーの人数分プレハブから読み出し
        GameObject prefab = cSystem.ObjPoolMgr.GetObjectPoolData<GameObject>("Prefab/Character/Player");
        // One character is created per PlayerInfo entry, including the pacman extras. PlayerId
        // equals the slot index so characters and PlayerInfo line up.
        cPlayer[] Character = new cPlayer[cSystem.PrefMgr.GameData.PlayerInfo.Length];
        for (int i = 0; i < cSystem.PrefMgr.GameData.PlayerInfo.Length; i++)
        {
            //プレハブ生成
            GameObject obj = GameObject.Instantiate(prefab) as GameObject;
            cPlayer player = obj.GetComponent<cPlayer>();
            player.PlayerId = i;
            Character[i] = player;
        }
        //プレイヤーセット
        cSystem.CharacterMgr.SetCollectPlayer(Character);



        //---------------------------------------------------------
        //for文で8つ並べるようにする マップを8分割だと表示が重いので12分割する
        GameObject MapData = new GameObject("MapData");
        int mapCount = 0;
        Point next;

        // The loading counter is set to the full chunk count before any chunk is loaded.
        m_LoadingMapCount = MAP_ALL_SIZE_MAX;

        for (int i = 0; i < MAP_ALL_SIZE_MAX; i++)
        {
            // Chunks lie on a grid 37.5 units apart with an 18.75 offset. For column 2, row 1, x
            // is 2*37.5+18.75 = 93.75 and z is -37.5-18.75 = -56.25.
            GameObject obj = new GameObject("CombinedMap_" + mapCount);
            obj.SafeSetParent(MapData);
            obj.SetLocalPositionX(mapCount % MAP_ALL_SIZE_X_MAX * 0.375f * 100f + 18.75f);
            obj.SetLocalPositionZ(-(mapCount / MAP_ALL_SIZE_X_MAX) * 0.375f * 100f + -18.75f);

            string type = string.Empty;
            string path = string.Empty;

            string resName = "mapdata_" + string.Format("{0:00}", mapCount + 1) + type;

            // The map type adds a _low or _high suffix; any other type leaves the suffix empty.
            switch (cSystem.PrefMgr.SaveData.MapType)
            {
                case cnxDefine.eMapType.Low:
                    // 粗いとき
                    type = "_low";
                    break;
                case cnxDefine.eMapType.High:
                    // 細かいとき
                    type = "_high";
                    break;
            }

            // Names are one-based with two digits, so chunk 0 at high detail loads
            // "combinemap/mapdata_01_high".
            path = "combinemap/mapdata_" + string.Format("{0:00}", mapCount + 1) + type;
            GameObject map = cSystem.ObjPoolMgr.GetReAttachShaderGameObject(path, "mapdata_" + string.Format("{0:00}", mapCount + 1) + type);

            // A missing chunk only logs a warning. mapCount still advances so later chunks keep
            // numbers that match their grid slot.
            if (map == null)
            {
                Debug.LogWarning("コンバインしたマップが存在しません。 マップ:" + "mapdata_" + string.Format("{0:00}", mapCount + 1) + type);
                mapCount++;
                continue;
            }

            // The chunk is parented and shown, then its pool entry is released, so the chunk stays
            // in the scene while the pool handle is freed.
            map.SafeSetParent(obj);
            map.SafeSetActivate(true, false);
            cSystem.ObjPoolMgr.Release(path, "mapdata_" + string.Format("{0:00}", mapCount + 1) + type);

            // Because column and row come straight from mapCount, the stored index equals
            // mapCount, so each grid cell maps to itself.
            next = new Point(mapCount % MAP_ALL_SIZE_X_MAX, mapCount / MAP_ALL_SIZE_X_MAX);
            m_MapIndexData[next.y * MAP_ALL_SIZE_X_MAX + next.x] = mapCount;

            // Cell data is looked up without the detail suffix, so all detail levels share the
            // same table. Missing or empty data skips this chunk's initialisation.
            cObjectPoolData objData = cSystem.ObjPoolMgr.GetObjectPoolData("mapdata_" + string.Format("{0:00}", mapCount + 1));

            if (objData == null || objData.Data == null || objData.Data.Length <= 0)
            {
                Debug.LogWarning("CSVデータの読み込みに失敗しました。 CSV:" + "CSV/mapdata_" + string.Format("{0:00}", mapCount + 1));
                mapCount++;
                continue;
            }

            // Only the first data entry is used, as a dictionary from int to int.
            m_MapData[mapCount] = ((Dictionary<int, int>)objData.Data[0]);

            int idx = 0;
            // idx is read back from the object name and equals mapCount. It becomes the chunk's
            // grid position for Action_InitMap, which is handed to ThreadMgr.Play with size 100 by
            // 100.
            int.TryParse(obj.name.Replace("CombinedMap_", string.Empty), out idx);
            cSystem.ThreadMgr.Play(Action_InitMap(idx, 100, 100, obj.transform, new Point(idx % MAP_ALL_SIZE_X_MAX, idx / MAP_ALL_SIZE_X_MAX)));
            mapCount++;
        }

        //---------------------------------------------------------
        // 違うやつがいたら向こうのreset
        for (int i = 0; i < m_PPlayer.Count; i++)
        {
            // Each entry in m_PPlayer that matches a room member's network ID turns that member's
            // slot into a computer player and shows the disconnect popup.
            for (int j = 0; j < cSystem.MultiPlayMgr.m_pListPlayer.Count; j++)
            {
                if (cSystem.MultiPlayMgr.m_pListPlayer[j].Player != null && cSystem.MultiPlayMgr.m_pListPlayer[j].Player.ID == m_PPlayer[i].ID)
                {
                    Debug.Log("COMにする " + j + ":" + cSystem.CharacterMgr.pMyIndex);
                    SetErrorLog("COMにする: " + j.ToString(), false);
                    int myIndex = -1;
                    // The slot is found by matching the member's "ID" property to user_id among
                    // real players. A member with no matching slot gets no conversion and no
                    // popup.
                    for (int k = 0; k < m_PlayerCount; k++)
                    {
                        if ((int)cSystem.MultiPlayMgr.m_pListPlayer[j].Player.CustomProperties["ID"] == cSystem.PrefMgr.GameData.PlayerInfo[k].Status.user_id)
                        {
                            myIndex = k;
                            break;
                        }
                    }
                    if (myIndex >= 0)
                    {
                        cSystem.CharacterMgr.setCharacterType(myIndex, cPlayer.eCharaType.Com);
                        // Random.Range with ints excludes the upper bound, so NPCId falls in 241
                        // up to 241+MAP_ALL_SIZE_X_MAX-1.
                        cSystem.PrefMgr.GameData.PlayerInfo[myIndex].Status.NPCId = UnityEngine.Random.Range(0, MAP_ALL_SIZE_X_MAX) + 241;
                        // The real user id is kept in origin_user_id before user_id is zeroed, so
                        // the slot no longer matches that id in later ID searches.
                        cSystem.PrefMgr.GameData.PlayerInfo[myIndex].Status.origin_user_id = cSystem.PrefMgr.GameData.PlayerInfo[myIndex].Status.user_id;
                        cSystem.PrefMgr.GameData.PlayerInfo[myIndex].Status.user_id = 0;

                        GameObject objMessage = pMaingameUI.go(cMaingameUI.eUIType.PopupDisconnected);
                        objMessage.Child("Body/Message1").GetComponent<UnityEngine.UI.Text>().text = m_PPlayer[i].NickName + "さんが切断されました";
						objMessage.Child("Body/Avatar_base/Avatar").GetComponent<cAvatarIcon>().SetAvatarID((int)m_PPlayer[i].CustomProperties["Avatar"], true);
                        objMessage.SafeSetActivate(true, false);

                        // In escape and pacman events the dropped player's destination stop flags
                        // are all cleared.
                        if (EventEscape || EventPACMAN)
                        {
                            int[] destina = cSystem.PrefMgr.GameData.QuestInfo.now目的地s;
                            for (int dIndex = 0; dIndex < destina.Length; dIndex++)
                            {
                                cSystem.PrefMgr.GameData.PlayerInfo[myIndex].Status.StopDestination[dIndex] = false;
                            }
                        }
                    }
                }
            }
        }
        // Cleared so the same entries are not handled again by a later pass.
        m_PPlayer.Clear();

        //---------------------------------------------------------
        // プレイヤー数が同じじゃなかったらcomにする
        int nowPlayerCount = 0;
        // Counts room members that still have a network player with a positive ID.
        for (int i = 0; i < cSystem.MultiPlayMgr.m_pListPlayer.Count; i++)
        {
            if (cSystem.MultiPlayMgr.m_pListPlayer[i].Player != null && cSystem.MultiPlayMgr.m_pListPlayer[i].Player.ID > 0)
            {
                nowPlayerCount++;
            }
        }
        // 人数が合ってないか、通信を切断
        if ((PhotonNetwork.playerList.Length != nowPlayerCount && PhotonNetwork.inRoom) || (cSystem.MultiPlayMgr.IsMultiMode && m_OutOfConnection))
        {
            // Runs when the network player count differs from the list while in a room, or when a
            // room match has already lost connection. Every remaining real slot except the local
            // one, and except slots already holding an NPC, becomes a computer player.
            for (int i = 0; i < cSystem.MultiPlayMgr.m_pListPlayer.Count; i++)
            {
                if (cSystem.MultiPlayMgr.m_pListPlayer[i].Player != null && cSystem.MultiPlayMgr.m_pListPlayer[i].Player.ID > 0)
                {
                    int myIndex = -1;
                    for (int c = 0; c < m_PlayerCount; c++)
                    {
                        if ((int)cSystem.MultiPlayMgr.m_pListPlayer[i].Player.CustomProperties["ID"] == cSystem.PrefMgr.GameData.PlayerInfo[c].Status.user_id)
                        {
                            myIndex = c;
                            break;
                        }
                    }
                    if (myIndex >= 0)
                    {
                        //不明なエラー
                        int index = myIndex;
                        cPreferenceManager.cGameDataInfo.cPlayerInfo info = cSystem.PrefMgr.GameData.PlayerInfo[index];
                        // The local slot is never converted, and a slot that already resolves to
                        // an NPC is left alone.
                        if (info.Status.NPC() == null && cSystem.CharacterMgr.pMyIndex != index)
                        {
                            cSystem.CharacterMgr.setCharacterType(index, cPlayer.eCharaType.Com);
                            info.Status.NPCId = UnityEngine.Random.Range(0, MAP_ALL_SIZE_X_MAX) + 241;
                            info.Status.origin_user_id = info.Status.user_id;
                            info.Status.user_id = 0;
                        }
                    }
                }
            }
            // The room is left only if still joined. The match then continues offline with
            // networking turned off and the second disconnect popup shown.
            if (PhotonNetwork.inRoom)
            {
                PhotonNetwork.LeaveRoom();
            }
            m_OutOfConnection = true;
            m_IsUsePhoton = false;
            GameObject objMessage2 = pMaingameUI.go(cMaingameUI.eUIType.PopupDisconnected2);
            if (objMessage2 != null)
            {
                objMessage2.SafeSetActivate(true, false);
            }
        }

        //---------------------------------------------------------
        //スキルアイコンセット
        SetEffectItemIcon();

        //タグ確認
        bool enableRewardPop = false;
        // enableRewardPop records that a reward panel took the HUD space; the plain speed-attack
        // layout at the end runs only when it stays false.
        if (isCoinAtack)
        {
            enableRewardPop = true;
            GameObject present = pMaingameUI.go(cMaingameUI.eUIType.Present);
            if (present != null)
            {
                present.SafeSetActivate(true, false);
                // The three present slots r, s and g get coin images 1 to 3. The panel is active
                // but moved to local Y 9999.
                var colorType = new string[] { "r", "s", "g" };
                present.SetLocalPositionY(9999);
                for (int i = 0; i < 3; i++)
                {
                    string img_BundleName = "maingame/eventcoin_img";
                    string img_AssetName = "eventcoin_" + (i + 1);
                    GameObject go_img = present.transform.Find("Present_" + colorType[i]).gameObject;

                    cGraphicAutoBind binder = go_img.GetComponent<cGraphicAutoBind>();

                    // An existing binder is reused only if it already points at the same bundle
                    // and asset; otherwise a new one is created for that image.
                    if (!binder || (binder.AssetBundleName != img_BundleName || binder.AssetName != img_AssetName))
                    {
                        binder = cGraphicAutoBind.Create(go_img, img_BundleName, img_AssetName);
                    }
                    
                    // go_img is declared inside the loop, so each callback resizes its own image
                    // to native size once loading finishes.
                    binder.OnLoadFinished = () =>
                    {
                        Graphic img = go_img.GetComponent<Graphic>();
                        if (img)
                        {
                            img.SetNativeSize();
                        }
                    };
                }
            }
        }
        else if (VELDANIA.MstEvent != null)
        {
            // Session types 5 and 11 show per-player event point counters. Type 11 also uses a
            // different background and hides the extra label on slots after the first.
            if (cSystem.DatabaseMgr.GetEventSessions(VELDANIA.MstEvent.event_session_id).type == 5 ||
                  cSystem.DatabaseMgr.GetEventSessions(VELDANIA.MstEvent.event_session_id).type == 11)
            {
                enableRewardPop = true;
                cMaingameUI.eUIType[] PlayerEvPointUIOrder = new cMaingameUI.eUIType[ConstDef.MAX_PLAYER] {
                    cMaingameUI.eUIType.M_Text_Ev_Point1,
                    cMaingameUI.eUIType.M_Text_Ev_Point2,
                    cMaingameUI.eUIType.M_Text_Ev_Point3,
                    cMaingameUI.eUIType.M_Text_Ev_Point4 };
                GameObject stateBg = pMaingameUI.go(cMaingameUI.eUIType.M_Ev_Point_Bg);
                if (stateBg != null)
                {
                    if (cSystem.DatabaseMgr.GetEventSessions(VELDANIA.MstEvent.event_session_id).type == 11)
                    {
                        stateBg.GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/UI/MainGame/fix/main_ev_fes_scorebg");
                    }
                    stateBg.SafeSetActivate(true, false);
                    RectTransform bgsize = stateBg.GetComponent<RectTransform>();
                    if (bgsize != null)
                    {
                        // The background grows with the player count. For 4 players the width is
                        // 107+3*94 = 389 and x is 18+3*47 = 159.
                        bgsize.sizeDelta = new Vector2(107 + ((m_PlayerCount - 1) * 94), 38);
                    }
                    stateBg.transform.SetLocalPositionX(18 + ((m_PlayerCount - 1) * 47));
                }
                for (int i = 0; i < m_PlayerCount; i++)
                {
                    GameObject textPoint = pMaingameUI.go(PlayerEvPointUIOrder[i]);
                    if (textPoint != null)
                    {
                        textPoint.SafeSetActivate(true, false);

                        // Slot 0's Text child is left as it is; only slots 1 and up are switched
                        // by session type.
                        if (i > 0)
                        {
                            if (cSystem.DatabaseMgr.GetEventSessions(VELDANIA.MstEvent.event_session_id).type == 11)
                            {
                                textPoint.Child("Text").gameObject.SafeSetActivate(false, false);
                            }
                            else
                            {
                                textPoint.Child("Text").gameObject.SafeSetActivate(true, false);
                            }
                        }
                    }
                }
            }
            else if (cSystem.DatabaseMgr.GetEventSessions(VELDANIA.MstEvent.event_session_id).type == 6)
            {
                // Session type 6 fills the three present slots with present images named after the
                // slot colours.
                enableRewardPop = true;
                GameObject present = pMaingameUI.go(cMaingameUI.eUIType.Present);
                if (present != null)
                {
                    present.SafeSetActivate(true, false);
                    var colorType = new string[] { "r", "s", "g" };
                    for (int i = 0; i < 3; i++)
                    {
                        string img_BundleName = "maingame/present_img";
                        string img_AssetName = "present_" + colorType[i];
                        GameObject go_img = present.transform.Find("Present_" + colorType[i]).gameObject;

                        cGraphicAutoBind binder = go_img.GetComponent<cGraphicAutoBind>();

                        if (!binder || (binder.AssetBundleName != img_BundleName || binder.AssetName != img_AssetName))
                        {
                            binder = cGraphicAutoBind.Create(go_img, img_BundleName, img_AssetName);
                        }
                        
                        binder.OnLoadFinished = () =>
                        {
                            Graphic img = go_img.GetComponent<Graphic>();
                            if (img)
                            {
                                img.SetNativeSize();
                            }
                        };
                    }
                }
            }
            else if (cSystem.DatabaseMgr.GetEventSessions(VELDANIA.MstEvent.event_session_id).type == 7)
            {
                // Session type 7 puts pass images b, s and g into slots r, s and g, in that order.
                enableRewardPop = true;
                GameObject present = pMaingameUI.go(cMaingameUI.eUIType.Present);
                if (present != null)
                {
                    present.SafeSetActivate(true, false);
                    var colorType = new string[] { "r", "s", "g" };
                    var passType = new string[] { "b", "s", "g" };
                    for (int i = 0; i < 3; i++)
                    {
                        string img_BundleName = "maingame/pass_img";
                        string img_AssetName = "pass_" + passType[i];
                        GameObject go_img = present.transform.Find("Present_" + colorType[i]).gameObject;

                        cGraphicAutoBind binder = go_img.GetComponent<cGraphicAutoBind>();

                        if (!binder || (binder.AssetBundleName != img_BundleName || binder.AssetName != img_AssetName))
                        {
                            binder = cGraphicAutoBind.Create(go_img, img_BundleName, img_AssetName);
                        }
                        
                        binder.OnLoadFinished = () =>
                        {
                            Graphic img = go_img.GetComponent<Graphic>();
                            if (img)
                            {
                                img.SetNativeSize();
                            }
                        };
                    }
                }
            }
            else if (cSystem.DatabaseMgr.GetEventSessions(VELDANIA.MstEvent.event_session_id).type == 8)
            {
                // Session type 8 uses heart images 0 to 2. After loading each is shrunk to half
                // scale and moved 14 units left.
                enableRewardPop = true;
                GameObject present = pMaingameUI.go(cMaingameUI.eUIType.Present);
                if (present != null)
                {
                    present.SafeSetActivate(true, false);
                    var colorType = new string[] { "r", "s", "g" };
                    for (int i = 0; i < 3; i++)
                    {
                        string img_BundleName = "maingame/ev_hart_img";
                        string img_AssetName = "ev_hart_" + i;
                        GameObject go_img = present.transform.Find("Present_" + colorType[i]).gameObject;

                        cGraphicAutoBind binder = go_img.GetComponent<cGraphicAutoBind>();
						if (!binder || (binder.AssetBundleName != img_BundleName || binder.AssetName != img_AssetName))
						{
							binder = cGraphicAutoBind.Create(go_img, img_BundleName, img_AssetName);
						}
						binder.OnLoadFinished = () =>
                        {
                            Graphic img = go_img.GetComponent<Graphic>();
                            if (img)
                            {
                                img.SetNativeSize();
                                img.SetLocalScale(0.5f);
                                img.AddLocalPositionX(-14);
                            }
                        };
                    }
                }
            }
            else if (cSystem.DatabaseMgr.GetEventSessions(VELDANIA.MstEvent.event_session_id).type == MAP_ALL_SIZE_Y_MAX)
            {
                // This branch sets up the same coin images and Y 9999 placement as coin attack.
                enableRewardPop = true;
                GameObject present = pMaingameUI.go(cMaingameUI.eUIType.Present);
                if (present != null)
                {
                    present.SafeSetActivate(true, false);
                    var colorType = new string[] { "r", "s", "g" };
                    present.SetLocalPositionY(9999);
                    for (int i = 0; i < 3; i++)
                    {
                        string img_BundleName = "maingame/eventcoin_img";
                        string img_AssetName = "eventcoin_" + (i + 1);
                        GameObject go_img = present.transform.Find("Present_" + colorType[i]).gameObject;

                        cGraphicAutoBind binder = go_img.GetComponent<cGraphicAutoBind>();
                        if (!binder || (binder.AssetBundleName != img_BundleName || binder.AssetName != img_AssetName))
                        {
                            binder = cGraphicAutoBind.Create(go_img, img_BundleName, img_AssetName);
                        }
                        
                        binder.OnLoadFinished = () =>
                        {
                            Graphic img = go_img.GetComponent<Graphic>();
                            if (img)
                            {
                                img.SetNativeSize();
                            }
                        };
                    }
                }
            }
        }
        //mission.csへの逸脱
        if (EventEscape || EventPACMAN || EventTagmatch || isCoinAtack)
        {
            //目的地全てチェック入れとく
            int[] destina = cSystem.PrefMgr.GameData.QuestInfo.now目的地s;
            int removeCount = -1;
            // These modes mark every destination as reached for every character, so destination
            // flags do not drive the match. The loop uses CharacterMgr.PlayerCount, so the
            // characters must already be registered.
            for (int i = 0; i < cSystem.CharacterMgr.PlayerCount; i++)
            {
                for (int dIndex = 0; dIndex < destina.Length; dIndex++)
                {
                    cSystem.PrefMgr.GameData.QuestInfo.DestinationFlag[dIndex] = true;
                    cSystem.PrefMgr.GameData.PlayerInfo[i].Status.StopDestination[dIndex] = true;
                }
                //チェック済み
                if (cSystem.PrefMgr.GameData.PlayerInfo[i].Status.type >= 1 && cSystem.PrefMgr.GameData.PlayerInfo[i].Status.UseTrain.IndexOf("tra") < 0)
                {
                    cSystem.CharacterMgr.DeleteAvatar(i);
                    removeCount = i;
                }
            }
        }

        // The attack modes share one background. Its point strip is sized to the player count and
        // its title image is picked by mode.
        if (isSpeedAttack || isScoreAtack || isCoinAtack)
        {
            cMaingameUI.eUIType[] PlayerAtackUIOrder = new cMaingameUI.eUIType[ConstDef.MAX_PLAYER] {
                cMaingameUI.eUIType.M_Text_S_Atack1,
                cMaingameUI.eUIType.M_Text_S_Atack2,
                cMaingameUI.eUIType.M_Text_S_Atack3,
                cMaingameUI.eUIType.M_Text_S_Atack4 };
            GameObject scoreAtackBg = pMaingameUI.go(cMaingameUI.eUIType.AtackBg);
            if (scoreAtackBg != null)
            {
                scoreAtackBg.SafeSetActivate(true, false);

                GameObject scorePointBg = scoreAtackBg.Child("Point_Bg").gameObject;
                if (scorePointBg != null)
                {
                    RectTransform pointBgSize = scorePointBg.GetComponent<RectTransform>();
                    if (pointBgSize != null)
                    {
                        // For 3 players the strip is 94+2*93 = 280 wide at x 30+2*46.5 = 123.
                        pointBgSize.sizeDelta = new Vector2(94 + ((m_PlayerCount - 1) * 93), 38);
                    }
                    scorePointBg.transform.SetLocalPositionX(30 + ((m_PlayerCount - 1) * 46.5f));
                }

                GameObject imageAtack = scoreAtackBg.Child("ImageAtack").gameObject;
                if (imageAtack != null) {
                    // The three checks are separate ifs, so if more than one mode flag is set, the
                    // last matching one (speed) decides the image.
                    if (isScoreAtack) {
                        imageAtack.GetComponent<Image>().sprite = GetSprite("Texture/UI/atlas/MainGameUI", "main_score_atack");
                    }
                    if (isCoinAtack) {
                        imageAtack.GetComponent<Image>().sprite = GetSprite("Texture/UI/atlas/MainGameUI", "main_coin_atack");
                    }
                    if (isSpeedAttack) {
                        imageAtack.GetComponent<Image>().sprite = GetSprite("Texture/UI/atlas/MainGameUI", "main_speed_atack");
                    }
                }

                // Score and coin attack move the background to local Y 25; speed attack leaves it
                // where it is.
                if (isScoreAtack || isCoinAtack)
                {
                    scoreAtackBg.SetLocalPositionY(25);
                }
            }

            // スピードアタック（単品でも）スコアアタック（咳鎖）表示
            for (int i = 0; i < m_PlayerCount; i++)
            {
                GameObject textAtack = pMaingameUI.go(PlayerAtackUIOrder[i]);
                if (textAtack != null)
                {
                    textAtack.SafeSetActivate(true, false);
                }
                // Each real player's attack text is refreshed using the quest rule.
                pMaingameUI.UpdateAtackDisp(i, cSystem.PrefMgr.GameData.QuestInfo.Rule);

                // In score and coin attack the normal point widgets are hidden and the attack text
                // moves down to local Y -48 in their place.
                if (isScoreAtack || isCoinAtack)
                {
                    GameObject memberState = pMaingameUI.go(PlayerUIOrder[i]);
                    GameObject pointBg = memberState.Child("Point_Bg").gameObject;
                    GameObject pointIcon = memberState.Child("Point_icon").gameObject;
                    GameObject textPoint = memberState.Child("Text_Point").gameObject;
                    GameObject textSpdAtack = memberState.Child("Text_S_Atack").gameObject;

                    pointBg.SafeSetActivate(false, false);
                    pointIcon.SafeSetActivate(false, false);
                    textPoint.SafeSetActivate(false, false);

                    textSpdAtack.SetLocalPositionY(-48);
                }
            }
        }
        else if (!enableRewardPop && cSystem.PrefMgr.GameData.QuestInfo.Rule == 1)
        {
            // Rule 1 with no reward panel falls back to the plain speed-attack layout. It uses the
            // same strip sizing as above, but on a separate background and point strip.
            cMaingameUI.eUIType[] PlayerAtackUIOrder = new cMaingameUI.eUIType[ConstDef.MAX_PLAYER] {
            cMaingameUI.eUIType.M_Text_S_Atack1,
            cMaingameUI.eUIType.M_Text_S_Atack2,
            cMaingameUI.eUIType.M_Text_S_Atack3,
            cMaingameUI.eUIType.M_Text_S_Atack4 };
            //スピードアタックの背景
            GameObject stateBg = pMaingameUI.go(cMaingameUI.eUIType.SpeedAtackBg);
            if (stateBg != null)
            {

                stateBg.SafeSetActivate(true, false);

                GameObject pointBg = pMaingameUI.go(cMaingameUI.eUIType.Point_Bg);
                if (pointBg != null)
                {
                    RectTransform pointBgSize = pointBg.GetComponent<RectTransform>();
                    if (pointBgSize != null)
                    {
                        pointBgSize.sizeDelta = new Vector2(94 + ((m_PlayerCount - 1) * 93), 38);
                    }
                    pointBg.transform.SetLocalPositionX(30 + ((m_PlayerCount - 1) * 46.5f));
                }
            }

            // スピードアタック（単品でも）スコアアタック（咳鎖）表示
            for (int i = 0; i < m_PlayerCount; i++)
            {
                GameObject textAtack = pMaingameUI.go(PlayerAtackUIOrder[i]);
                if (textAtack != null)
                {
                    textAtack.SafeSetActivate(true, false);
                }
                // Each real player's speed-attack text is drawn; after this loop the method hands
                // off to the wait-init routine.
                pMaingameUI.UpdateSPDAtackDisp(i);
            }
        }
        //---------------------------------------------------------
        // プレイヤー操作の初期化

        StartCoroutine(Action_WaitInit());
	}


}
