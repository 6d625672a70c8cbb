/*
 * Runs computer-controlled and auto-operated movement in the main game scene, and also holds voice
 * playback and several menu and lock button handlers. COM_OperateActor reads the operating
 * player's next map cell and turns its decision into FSM events: SWITCH_1 to SWITCH_4 for up,
 * down, left and right, and SWITCH_6 for stopping in place. At a station it uses
 * GetDestinationNextMoveType and the m_MoveOkFlag array. At a branch cell it compares the stations
 * reachable in each direction. Getカード使用最短距離 writes ReserveCard and ReserveStation into the player
 * status, and the movement code reads them back when it decides whether to alight. The lock
 * toggles store their state in PlayerPrefs under "MaingameCardLock".
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System;
using Library.Common;
using static VELDANIA;


public partial class cSceneMaingame : cScene
{
    /// <summary>
    /// Plays the voice cue for index and may queue a follow-up voice in m_changeVoice_ID with a
    /// delay in m_changeVoice_counter. The switch always uses the original enum value, so a
    /// follow-up is chosen the same way whatever cue name was built.
    /// </summary>
    public void PlayVoiceSe(eVoiceType index, int rank = 0)
    {
        string cueName = ("voice_" + ((int)index));
        // When AreaType is 1, the cue number is shifted by 1542. For example, Voice_1505 becomes
        // "voice_3047" instead of "voice_1505".
        if (cSystem.PrefMgr.UserData.Basic.AreaType == 1)
        {
            cueName = ("voice_" + ((int)(index) + 1542));
        }

        //ルール説明中は禁止ボイスがある
        if (index == eVoiceType.Voice_1486)
        {
            // Voice_1486 is dropped entirely, with no playback and no follow-up change, only
            // during a tutorial that is running challenge mission 2 at level 1.
            if (IsPlayingTutorial() || this.m_TutorialStage > 0)
            {
                if(MstMission.challenge_mission_id == 2 && MstMission.challenge_mission_level_id == 1)
                {
                    return;
                }
            }
        }

        // Clears any pending follow-up on every call that gets past the tutorial check, so a new
        // voice always replaces a queued one unless the switch below sets another.
        m_changeVoice_ID = eVoiceType.Voice_None;
        m_changeVoice_counter = -1;
        // Voice_1502 and Voice_1503 pass 49 as the last argument and the other voices pass 48.
        // Voice_9999 plays nothing itself; it only queues Voice_1504 with a counter of 15.
        if (index == eVoiceType.Voice_1502 || index == eVoiceType.Voice_1503)
        {
            PlayGameMainVoice("voice/" + cueName, cueName, false, 49);
        }
        else if(index != eVoiceType.Voice_9999)
        {
            PlayGameMainVoice("voice/" + cueName, cueName, false, 48);
        }
        //開始前歌の後・流れ星の後送電・リベンジダッシュの後送電
        switch (index)
        {
            case eVoiceType.Voice_9999://送電開始
                m_changeVoice_ID = eVoiceType.Voice_1504;
                m_changeVoice_counter = 15;
                break;
            case eVoiceType.Voice_1505:
                m_changeVoice_ID = eVoiceType.Voice_1506;
                m_changeVoice_counter = 90;
                break;
            case eVoiceType.Voice_1522:
                m_changeVoice_ID = eVoiceType.Voice_1523;
                m_changeVoice_counter = 90;
                break;
            case eVoiceType.Voice_1525:
                m_changeVoice_ID = eVoiceType.Voice_1526;
                m_changeVoice_counter = 90;
                break;
            case eVoiceType.Voice_1498://送電完了
                // The rank chooses the follow-up: 0 gives Voice_1512, 1 gives 1513, 2 gives 1514
                // and 3 gives 1515. Any other rank leaves Voice_None, but the counter is still set
                // to 90.
                if(rank == 0)
                {
                    m_changeVoice_ID = eVoiceType.Voice_1512;
                }
                if(rank == 1)
                {
                    m_changeVoice_ID = eVoiceType.Voice_1513;
                }
                if(rank == 2)
                {
                    m_changeVoice_ID = eVoiceType.Voice_1514;
                }
                if(rank == 3)
                {
                    m_changeVoice_ID = eVoiceType.Voice_1515;
                }
                m_changeVoice_counter = 90;
                break;

            //乗っ取り
            case eVoiceType.Voice_1487:
                // Voice_1487 plays but queues no follow-up, because the fields were reset above.
                break;

            
            //スイッチ
            case eVoiceType.Voice_1508:
                m_changeVoice_ID = eVoiceType.Voice_1519;
                m_changeVoice_counter = 40;
                break;
            //パネル
            case eVoiceType.Voice_1512:
                // Follow-ups can chain. Voice_1498 at rank 0 queues 1512, and when 1512 is played
                // in turn it queues 1519 with a counter of 40.
                m_changeVoice_ID = eVoiceType.Voice_1519;
                m_changeVoice_counter = 40;
                break;
            //ロープ
            case eVoiceType.Voice_1513:
                m_changeVoice_ID = eVoiceType.Voice_1520;
                m_changeVoice_counter = 40;
                break;
            //水車
            case eVoiceType.Voice_1514:
                m_changeVoice_ID = eVoiceType.Voice_1521;
                m_changeVoice_counter = 40;
                break;
            //歯車
            case eVoiceType.Voice_1515:
                m_changeVoice_ID = eVoiceType.Voice_1523;
                m_changeVoice_counter = 40;
                break;
        }
        Debug.LogWarning("ボイス再生:" + cueName + " Next:" + (int)m_changeVoice_ID + " counter:" + m_changeVoice_counter);
    }

    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame, so childCount does not shrink during
    /// the loop and every direct child is removed.
    /// </summary>
    public void DestroyChildObject(Transform parent_trans)
    {
        for (int i = 0; i < parent_trans.childCount; i++)
        {
            Destroy(parent_trans.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Makes one automatic move decision for the operating player. It returns true when it fired an
    /// FSM transition, or while waiting at a branch. It returns false when station data is missing,
    /// when the player alights because no direction is allowed, or when the player is on neither a
    /// station nor a branch.
    /// </summary>
    bool COM_OperateActor()
    {
        int PlayerIndex = cSystem.CharacterMgr.OperatePlayerIndex;

        cPreferenceManager.cGameDataInfo.cPlayerInfo playerInfo = cSystem.PrefMgr.GameData.PlayerInfo[PlayerIndex];

        cPlayer player = cSystem.CharacterMgr.Player(PlayerIndex);
        cPlayer pOperatePlayer = cSystem.CharacterMgr.OperatePlayer();

        bool ret = false;

        SetErrorLog("COM操作", false);
        //ステータスがNPCではない場合はNPCにしておく
        if (playerInfo.Status.NPC() == null && !cSystem.CharacterMgr.IsMyOperate)
        {
            // A player that has no NPC data and is not under the local player's operation is
            // turned into a COM here. Its real user_id is kept in origin_user_id and user_id is
            // set to 0.
            cSystem.CharacterMgr.setCharacterType(PlayerIndex, cPlayer.eCharaType.Com);
            // The NPCId falls in the range 241 to 241 + MAP_ALL_SIZE_X_MAX - 1.
            playerInfo.Status.NPCId = UnityEngine.Random.Range(0, MAP_ALL_SIZE_X_MAX) + 241; //デバッグとして ランダム暫定処理
            playerInfo.Status.origin_user_id = playerInfo.Status.user_id;
            playerInfo.Status.user_id = 0;
        }

        // GetNextLine encodes the cell kind: values above 100 are station IDs, 50 to 70 are
        // line-end markers, and other values are track cells.
        int NextStation = GetNextLine(cSystem.CharacterMgr.OperatePlayer().pMapPos);

        //特殊マス以外のライン終了分を直しておく
        if (NextStation >= 50 && NextStation <= 70)
        {
            // For example, 58 becomes 8, which then also falls into the 8 to 15 range that
            // gp9StationLinked checks in the branch case.
            NextStation = NextStation - 50;
        }

        //駅であれば
        if (NextStation > 100)
        {
            // A missing station record aborts the whole decision with false, and no transition is
            // fired.
            cServerConnectManager.cStationData stationData = cSystem.DatabaseMgr.GetStationInfo(NextStation);

            if (stationData == null)
            {
                Debug.LogWarning("駅情報が見つかりません。 ID:101");
                SetErrorLog("★駅情報が見つかりません", false);
                return false;
            }

            SetErrorLog("COM操作:" + NextStation + " 降りる:" + playerInfo.Status.ReserveStation + " 現在:" + playerInfo.Status.NowStation, false);

            //降りる駅に到着していたら
            if (playerInfo.Status.ReserveStation == playerInfo.Status.NowStation)
            {
                // When the planned drop-off station has been reached, the player alights.
                OnClickAlightingButton();
            }

            SetErrorLog("カード使用判定", false);
            //降りる駅に到着したカードを使い切っていたら電車から降りる
            if (pOperatePlayer.pUseTrainCard != null && System.Array.IndexOf(pOperatePlayer.pUseTrainCard.Stop_station_ids(), playerInfo.Status.ReserveStation) < 0)
            {
                // The player also alights when the card in use does not stop at the reserved
                // station.
                OnClickAlightingButton();
            }

            int thinkcount = 0;
            int probability = 0;

            // In relied own-operation the think count is 1 and the stop probability is
            // LOOP_LINE_NO. A COM uses npc_think_setting_2 and npc_think_setting_3 from its NPC
            // record.
            if (cSystem.CharacterMgr.IsMyOperate && m_RelyFlag)
            {
                thinkcount = 1;
                probability = LOOP_LINE_NO;
            }
            else
            {
                thinkcount = playerInfo.Status.NPC().npc_think_setting_2;//スイッチ
                probability = playerInfo.Status.NPC().npc_think_setting_3;
            }

            int StationType = GetStationEventType(stationData.event_type);
            //停止しているかつ
            if (StationType == 4 && thinkcount >= m_MoveCount)
            {
                // Random.Range(0, 100) returns 0 to 99. With a probability of 30, rolls from 0 to
                // 29 stop the player on a type 4 station, which is a 30 percent chance, but only
                // while thinkcount is at least m_MoveCount.
                int r = UnityEngine.Random.Range(0, 100);
                if (r < probability)
                {
                    TransitionFSM("SWITCH_6");
                    SetErrorLog("電力マスに止まる", false);
                    return true;
                }
            }

            SetErrorLog("目標:" + cSystem.CharacterMgr.OperatePlayer().pTargetDestination, false);
            if (playerInfo.Status.NPC() != null || (cSystem.CharacterMgr.IsMyOperate && m_RelyFlag))
            {

                // In the PACMAN event, the NPC with ID 3026 retargets its destination to the
                // current station of its target player. This happens only if pTargetId is a valid
                // player index and that station lies on this player's NowRoute.
                if (EventPACMAN && cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NPCId == 3026)
                {
                    if (cSystem.CharacterMgr.OperatePlayer().pTargetId >= 0 && cSystem.CharacterMgr.OperatePlayer().pTargetId < m_PlayerCount)
                    {
                        cServerConnectManager.cStationData t = cSystem.DatabaseMgr.GetStationInfo(cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayer().pTargetId].Status.NowStation);
                        if (t != null)
                        {
                            int[] l = t.Routes_ids();
                            if (System.Array.IndexOf(l, playerInfo.Status.NowRoute) >= 0)
                            {
                                cSystem.CharacterMgr.OperatePlayer().pTargetDestination = t.id;
                            }
                        }
                    }
                }
            }



            //目的地であれば止まる
            if (cSystem.CharacterMgr.OperatePlayer().pTargetDestination == NextStation)
            {
                // Reaching the destination stops the player, and all card and direction checks
                // below are skipped.
                TransitionFSM("SWITCH_6");
                SetErrorLog("目的地についていた", false);
                return true;
            }

            //左端判定
            m_RoadClosedCeckFlag = true;
            // m_RoadClosedCeckFlag is raised only for the duration of each path call and lowered
            // straight after, so the flag does not leak into later calls.
            SetTransferStation2(cSystem.CharacterMgr.OperatePlayer().pTargetDestination, -1, 0, true);
            m_RoadClosedCeckFlag = false;
            SetErrorLog("目標計算完了", false);

            //通行不可エリアかどうか判定する（敵移動中は疎通で判定がまわらないので移動エリアだけ先に判定しカードが使えないとしておく）
            m_RoadClosedCeckFlag = true;
            // branch is the preferred direction from 0 to 3, or -1 if none was found.
            int branch = GetDestinationNextMoveType(NextStation);
            m_RoadClosedCeckFlag = false;

            //移動したい方向のボタるをタップしていたら確定する
            if (m_AvailableCardMoveUp.Count > 0)
            {
                // These lines only set flags to true. Directions with no available card keep
                // whatever m_MoveOkFlag already held.
                m_MoveOkFlag[0] = true;
            }
            if (m_AvailableCardMoveDown.Count > 0)
            {
                m_MoveOkFlag[1] = true;
            }
            if (m_AvailableCardMoveLeft.Count > 0)
            {
                m_MoveOkFlag[2] = true;
            }
            if (m_AvailableCardMoveRight.Count > 0)
            {
                m_MoveOkFlag[3] = true;
            }


            SetErrorLog("移動方向=" + branch, false);
            if (EventPACMAN && playerInfo.Status.type == 3)
            {
                if (branch >= 0)
                {
                    // For a PACMAN player of type 3, the chosen direction is swapped for the first
                    // other allowed direction. For example, if branch is 1 and flag 0 is set,
                    // branch becomes 0. If no other flag is set, branch stays as it was.
                    for (int i = 0; i < 4; i++)
                    {
                        if (branch == i)
                        {
                            continue;
                        }
                        if (m_MoveOkFlag[i])
                        {
                            branch = i;
                            break;
                        }
                    }
                }
            }

            if (branch >= 0)
            {
                SetErrorLog("移動方向flag=" + m_MoveOkFlag[branch], false);
                // Direction index 0 maps to SWITCH_1 (up), 1 to SWITCH_2 (down), 2 to SWITCH_3
                // (left) and 3 to SWITCH_4 (right).
                if (m_MoveOkFlag[branch])
                {
                    if (branch == 0) {
                        TransitionFSM("SWITCH_1");
                    }
                    else if (branch == 1) {
                        TransitionFSM("SWITCH_2");
                    }
                    else if (branch == 2) {
                        TransitionFSM("SWITCH_3");
                    }
                    else if (branch == 3) {
                        TransitionFSM("SWITCH_4");
                    }
                    return true;
                }
                else
                {
                    // When the preferred direction is blocked while a card is in use, the player
                    // alights instead of stopping. Without a card, control falls through to the
                    // stop below.
                    if (cSystem.CharacterMgr.OperatePlayer().pUseTrainCard != null)
                    {
                        Debug.LogError(cSystem.CharacterMgr.OperatePlayerIndex + "移動できないので降りる:");
                        SetErrorLog("移動できないので降りる", false);
                        OnClickAlightingButton();
                        return false;
                    }
                }
            }

            SetErrorLog("その場で止まる", false);
            // This fallback also covers branch -1, so a station always ends in some transition
            // unless the player alighted above.
            TransitionFSM("SWITCH_6");
            return true;
        }
        else
        {

            // When the player is not at a station, a decision is made only when WaitBranch reports
            // a branch cell. Otherwise ret stays false.
            SetErrorLog("COM分岐操作" + cSystem.CharacterMgr.WaitBranch(), false);
            //分岐まで来ていたら
            if (cSystem.CharacterMgr.WaitBranch())
            {
                int branch = -1;                       //分岐選択
                // These offsets match the direction indices: 0 is y-1, 1 is y+1, 2 is x-1 and 3 is
                // x+1, which is the same order as SWITCH_1 to SWITCH_4.
                int[] x = { 0, 0, -1, 1 };
                int[] y = { -1, 1, 0, 0 };
                // Each row belongs to cell codes 8 to 15 in order, and a 0 in a column rules out
                // that direction.
                int[,] gp9StationLinked = { //ゲル盤の直通
                                           { 0, 1, 0, 1 }, 
                                           { 1, 0, 0, 1 },
                                           { 0, 1, 1, 0 }, 
                                           { 1, 0, 1, 0 } ,
                                           { 0, 1, 1, 0 },
                                           { 0, 1, 0, 1 },
                                           { 1, 0, 1, 0 } , 
                                           { 1, 0, 0, 1 }
                                          };
                int mintarget = 9999;

                //すべてのラインを舐める
                for (int j = 0; j < 4; j++)
                {
                    int n = j;


                    //ゲル盤の直通について
                    if (NextStation >= 8 && NextStation <= 15)
                    {
                        // For example, NextStation 10 reads row 2, { 0, 1, 1, 0 }, so only down
                        // and left are tried.
                        if (gp9StationLinked[NextStation - 8, n] == 0)
                        {
                            continue;
                        }
                    }

                   
                    //電車の駅ではないマスの場合 ⇒ 次の駅を算出する
                    string st = GetNextStation(cSystem.CharacterMgr.OperatePlayer().pMapPos.x + x[n], cSystem.CharacterMgr.OperatePlayer().pMapPos.y + y[n], n, "");
                    SetErrorLog("次:" + st + " " + n, false);
                    //次の駅が１駅とは限らないので分離
                    int[] s = SplitStation(st);
                    // One neighbouring path can lead to several stations, so each station ID from
                    // SplitStation is tested. isOk marks an exact card-route match, which ends the
                    // search over all directions.
                    bool isOk = false;
                    //行き先までの距離がすくない駅を探す
                    for (int sp = 0; sp < s.Length; sp++)
                    {
                        cServerConnectManager.cStationData stationData = cSystem.DatabaseMgr.GetStationInfo(s[sp]);
                        if (stationData == null)
                        {
                            continue;
                        }

                        // The first direction that yields any known station becomes the default,
                        // so a branch always gets an answer when at least one station resolves.
                        if (branch == -1)
                        {
                            branch = n;
                        }

                        //一駅目であれば終着駅であるかの判定を行う
                        if (cSystem.CharacterMgr.OperatePlayer().pUseTrainCard != null)
                        {
                            //終着駅方向かの判定は使用カードの出発地が始発駅、終着駅かによって判定を処理する
                            //使用カードの出発地が始発駅だった場合は行きたい駅のIDで判定
                            cServerConnectManager.cStationData PrevStationData = cSystem.DatabaseMgr.GetStationInfo(playerInfo.Status.PrevStation);
                            int[] stopstations = cSystem.CharacterMgr.OperatePlayer().pUseTrainCard.Stop_station_ids();
                            // step is the card stop index the player has reached. It is used to
                            // tell whether the reserved station lies behind or ahead of the player
                            // along the card.
                            int step = GetUseCardMoveStep(PrevStationData, cSystem.CharacterMgr.OperatePlayer().pUseTrainCard, cSystem.CharacterMgr.OperatePlayerIndex);

                            if (step < 0)
                            {
                                // A negative step falls back to 0. When PrevStation equals
                                // TurnPrevStation, the index of PrevStation in the stop list is
                                // used instead. If that station is not on the card, the index is
                                // -1 and the scan below does not run.
                                step = 0;
                                if(playerInfo.Status.PrevStation == playerInfo.Status.TurnPrevStation)
                                {
                                    step = Array.IndexOf(cSystem.CharacterMgr.OperatePlayer().pUseTrainCard.Stop_station_ids(), playerInfo.Status.PrevStation);
                                }
                            }
                            bool bSionOut = false;
                            // The scan walks backward from step to index 0. Finding the reserved
                            // station there means the player must travel toward the card's earlier
                            // stops.
                            for (int k = step; k >= 0; k--)
                            {
                                if (stopstations[k] == playerInfo.Status.ReserveStation)
                                {
                                    bSionOut = true;
                                    break;
                                }
                            }

                            if (bSionOut)
                            {
                                // The candidate must equal the planned via-station in the chosen
                                // direction, either pViaStationPrev or pViaStationNext at
                                // pViaStationCount.
                                if (s[sp] == player.pViaStationPrev[player.pViaStationCount])
                                {
                                    branch = n;
                                    isOk = true;
                                    break;
                                }
                            }
                            else
                            {
                                if (s[sp] == player.pViaStationNext[player.pViaStationCount])
                                {
                                    branch = n;
                                    isOk = true;
                                    break;
                                }
                            }
                        }
                        else
                        {

                            int[] stationRoutes = stationData.Routes_ids();
                            for (int k = 0; k < stationRoutes.Length; k++)
                            {
                                // Without a card, only stations on the target route other than the
                                // one just left are scored. The smallest non-negative
                                // IsNextStation distance wins, and a tie keeps the earlier
                                // direction.
                                if (stationRoutes[k] == cSystem.CharacterMgr.OperatePlayer().pTargetRoute && s[sp] != cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.PrevStation)
                                {
                                    int m_CurrentDistance = IsNextStation(s[sp], cSystem.CharacterMgr.OperatePlayer().pTargetStation, cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.PrevStation, cSystem.CharacterMgr.OperatePlayer().pTargetRoute);
                                    if (m_CurrentDistance >= 0 && mintarget > m_CurrentDistance && m_CurrentDistance >= 0)
                                    {
                                        mintarget = m_CurrentDistance;
                                        branch = n;
                                    }
                                }
                            }
                        }
                    }
                    if (isOk)
                    {
                        break;
                    }
                }
                SetErrorLog("移動方向=" + branch, false);
                // After a branch decision the method returns true even when branch stayed -1 and
                // no transition fired.
                if (branch == 0) {
                    TransitionFSM("SWITCH_1");
                }
                else if (branch == 1) {
                    TransitionFSM("SWITCH_2");
                }
                else if (branch == 2) {
                    TransitionFSM("SWITCH_3");
                }
                else if (branch == 3) {
                    TransitionFSM("SWITCH_4");
                }
                ret = true;
            }
        }
        return ret;
    }

    /// <summary>
    /// Fires the first allowed direction in the order up, down, left, right. If no flag is set, it
    /// does nothing.
    /// </summary>
    void OnMoveBranchDefault()
    {
        for (int i = 0; i < 4; i++)
        {
            //移動できない方向ならスルー
            if (!m_MoveOkFlag[i])
            {
                continue;
            }

            switch (i)
            {
                case 0:
                    TransitionFSM("SWITCH_1");
                    break;
                case 1:
                    TransitionFSM("SWITCH_2");
                    break;
                case 2:
                    TransitionFSM("SWITCH_3");
                    break;
                case 3:
                    TransitionFSM("SWITCH_4");
                    break;
            }
            break;
        }
    }

    /// <summary>
    /// Returns the direction from 0 to 3 toward the player's target from station map_flag, or -1.
    /// For COM or relied control, a card route takes precedence when running solo, when this client
    /// is the multiplayer sender, or when the connection is lost.
    /// </summary>
    public int GetDestinationNextMoveType(int map_flag)
    {
        int branch = -1;                        //分岐選択

        cPreferenceManager.cGameDataInfo.cPlayerInfo playerInfo = cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex];
        cPlayer player = cSystem.CharacterMgr.OperatePlayer();

        //カード使用時はカードが優先
        if (!cSystem.CharacterMgr.IsMyOperate || m_RelyFlag)
        {
            if (!cSystem.MultiPlayMgr.IsMultiMode || isMultiSender || m_OutOfConnection)
            {
                //カードを使用している場合はカードを優先
                if (player.pUseTrainCard != null)
                {
                    // While a card is in use, the answer comes from the card's stop sequence
                    // toward ReserveStation, and the map search below is skipped.
                    return GetUseCardNextStation(playerInfo.Status.NowStation, playerInfo.Status.ReserveStation, player.pUseTrainCard);
                }
                //通常移動中でもカードのほうが降りる駅が近い場合はカードを優先する
                else if (playerInfo.Status.ReserveCard2 >= 0)
                {
                    // A second reserved card is used only if the player's current station is one
                    // of its stops. Otherwise the second reservation is cleared below.
                    cServerConnectManager.cTrainCardData cardData = cSystem.DatabaseMgr.GetTrainInfo(playerInfo.TrainCard[playerInfo.Status.ReserveCard2]);
                    int[] Stopstation_id = cardData.Stop_station_ids();
                    if (Array.IndexOf(Stopstation_id, playerInfo.Status.NowStation) >= 0)
                    {
                        SetErrorLog("カード使用のほうが早い:" + cardData.card_name + ":" + cardData.card_id, false);
                        return GetUseCardNextStation(playerInfo.Status.NowStation, playerInfo.Status.ReserveStation2, cardData);
                    }
                    else
                    {
                        // Both values are reset to -1 together, so a stale card slot never stays
                        // paired with an old station.
                        playerInfo.Status.ReserveCard2 = -1;
                        playerInfo.Status.ReserveStation2 = -1;
                    }
                }
            }
        }

        //各駅ごとに目標に一番近いルートを探す
        cServerConnectManager.cStationData stationData = cSystem.DatabaseMgr.GetStationInfo(map_flag);

        if (stationData == null)
        {
            return branch;
        }

        int mintarget = 9999;

        //上下左右で最短距離を探す
        for (int j = 0; j < 4; j++)
        {
            int nextDistanceStation = -1;
            // Next_station_id(j) lists the stations reachable in direction j. Each entry is passed
            // through CheckStationIdCorrection and written back into st before it is tested.
            int[] st = stationData.Next_station_id(j);
            for (int n = 0; n < st.Length; n++)
            {
                // Station 101 is corrected with mode 2, and every other station with mode 0.
                if (map_flag == 101)
                { //スタート
                    st[n] = CheckStationIdCorrection(cSystem.CharacterMgr.OperatePlayerIndex, st[n], j, 2);
                }
                else
                {
                    st[n] = CheckStationIdCorrection(cSystem.CharacterMgr.OperatePlayerIndex, st[n], j, 0);
                }

                nextDistanceStation = -1;
                if (st[n] > 0)
                {//駅情報が取得できたら
                    // Entries at or below 0 and the station just left are ignored, so the search
                    // never proposes going straight back.
                    if (st[n] != playerInfo.Status.PrevStation)
                    {//逆方向は無視する
                            //既存ルートの計算                                
                        nextDistanceStation = IsNextStation(st[n], player.pTargetStation, map_flag, player.pTargetRoute);
                        // The strict comparison keeps the lowest direction index on ties.
                        // mintarget starts at 9999, so any non-negative distance beats it.
                        if (nextDistanceStation >= 0 && mintarget > nextDistanceStation && nextDistanceStation >= 0)
                        {
                            mintarget = nextDistanceStation;
                            branch = j;
                        }
                    }
                }
            }
        }
        return branch;
    }

    /// <summary>
    /// カード使用最短距離を取得する
    /// </summary>
    /// <param name="destination">目的地</param>
    public int Getカード使用最短距離(int destination, int player_id)
    {
        // 9999 means no card reaches the destination. usecard and rundToStation stay -1 in that
        // case, and those -1 values are written to the status.
        int mincount = 9999;

        int rundToStation = -1;
        int usecard = -1;


        cPreferenceManager.cGameDataInfo.cPlayerInfo playerInfo = cSystem.PrefMgr.GameData.PlayerInfo[player_id];
        cPlayer player = cSystem.CharacterMgr.Player(player_id);

        List<int> useCards = new List<int>();
        List<int> useorder = new List<int>();
        List<int> usecardslot = new List<int>();

        for (int i = 0; i < playerInfo.TrainCard.Length; i++)
        {
            // Card IDs at or below 0 are empty slots. Cards without data, and cards that
            // CheckPower rejects, are skipped as well.
            if (playerInfo.TrainCard[i] <= 0)
            {
                continue;
            }

            int n = -1;

            cServerConnectManager.cTrainCardData cardData = cSystem.DatabaseMgr.GetTrainInfo(playerInfo.TrainCard[i]);
            if (cardData == null)
            {
                continue;
            }
            int[] stopstations = cardData.Stop_station_ids();

            //駅長　ステータス　パワーマス数満
            bool bCanUse = CheckPower(player_id, cardData);

            //移動できない場合は検索対象外
            if (!bCanUse)
            {
                continue;
            }

            //使われるカード上にいるか
            n = Array.IndexOf(cardData.Stop_station_ids(), destination);

            //カード上にあったら最短判定
            if (n >= 0 && n < mincount)
            {
                // A card that stops at the destination costs its stop index. For example, a
                // destination at index 3 gives a cost of 3, and a later card only replaces it with
                // a strictly smaller index.
                mincount = n;
                usecard = i;
                rundToStation = destination;

                continue;
            }

            //使われるカード上になかったら⇒分岐した先でコストが低いのがあるか確認
            if (n < 0)
            {
                // A card that does not reach the destination contributes each of its stops as a
                // candidate transfer point. Each candidate's stop index and card slot are kept in
                // parallel lists.
                for (int m = 0; m < stopstations.Length; m++)
                {
                    if (stopstations[m] <= 0)
                    {
                        continue;
                    }

                    // Station 707 is accepted only when it is the card's last entry.
                    if (stopstations[m] == 707)
                    {
                        if (m < stopstations.Length-1)
                        {
                            continue;
                        }
                    }
                    if (m > 0)
                    {
                        // The first stop (m == 0) is always added. Later stops are skipped when
                        // their data is missing, or when an S_Exp card stops at a station that has
                        // only one route.
                        cServerConnectManager.cStationData stationdata = cSystem.DatabaseMgr.GetStationInfo(stopstations[m]);
                        if (stationdata == null)
                        {
                            continue;
                        }
                        if (stationdata.Routes_ids().Length == 1 && cardData.card_type == (int)TRAIN.CardType.S_Exp)
                        {

                            continue;
                        }
                    }
                    useCards.Add(stopstations[m]);
                    useorder.Add(m);
                    usecardslot.Add(i);

                }
            }
        }

        //検索した駅で最短があるか確認
        if (useCards.Count > 0)
        {
            // Each distance is read index-aligned with useCards, and the stop index is added to
            // it. For example, a candidate at index 2 with distance 4 costs 6, which loses to a
            // direct hit of cost 3.
            int[] n = Get目的地距離(destination, useCards.ToArray(), false, usecardslot.ToArray(), null);
            for (int i = 0; i < n.Length; i++)
            {
                n[i] += useorder[i];
            }
            if (n.Min() < mincount)
            {
                mincount = n.Min();

                // On a tie, IndexOf picks the first candidate, so the earlier card slot and the
                // earlier stop win.
                int index = Array.IndexOf(n, mincount);
                if (index >= 0)
                {
                    usecard = usecardslot[index];
                    rundToStation = useCards[index];
                }
            }
        }

        // The chosen slot and station are stored as the reservation that COM_OperateActor later
        // compares with NowStation to decide when to alight.
        playerInfo.Status.ReserveCard = usecard;
        playerInfo.Status.ReserveStation = rundToStation;

        return mincount;
    }

    public void OnCheckBoxPressed()
    {
        // The lock state is stored as 1 for locked and 0 for unlocked, and saved immediately.
        m_LockStatus = !m_LockStatus;

        int n = 0;
        if (m_LockStatus)
        {
            n = 1;
        }

        PlayerPrefsWrapper.SetInt("MaingameCardLock", n);
        PlayerPrefsWrapper.Save();

        // The check mark is visible only while the lock is on.
        pMaingameUI.go(cMaingameUI.eUIType.CheckMark).SafeSetActivate(m_LockStatus);
    }

    public void OnLockPressed(GameObject btnLock)
    {
        m_LockStatus = !m_LockStatus;

        // The lock button is shown in grayscale while the lock is off.
        cUtility.SetGrayscale(btnLock.GetComponent<Image>(), !m_LockStatus);

        int n = 0;
        if (m_LockStatus)
        {
            n = 1;
        }

        PlayerPrefsWrapper.SetInt("MaingameCardLock", n);
        PlayerPrefsWrapper.Save();

        // The available card list is rebuilt only while a move-direction state is active, so the
        // lock change affects the choice in progress.
        if ((_PlayMakerFSM.ActiveStateName == "MoveUp" || _PlayMakerFSM.ActiveStateName == "MoveDown" || _PlayMakerFSM.ActiveStateName == "MoveLeft" || _PlayMakerFSM.ActiveStateName == "MoveRight"))
        {
            //トレインカードロックがオフになったら使用できるカードを再度取得し直しUI更新 左端判定
            if (MstMission.card_rule == 0)
            {
                // If the flag is already raised by a caller, it is left raised. Otherwise it is
                // raised just for this call, so an outer setting is never cleared here.
                if (!m_RoadClosedCeckFlag)
                {
                    m_RoadClosedCeckFlag = true;
                    GetAvailableCardList(cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NowStation);
                    m_RoadClosedCeckFlag = false;
                }
                else
                {
                    GetAvailableCardList(cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NowStation);
                }
            }

            // The card icon is refreshed after the list is rebuilt, so it reflects the new
            // m_AvailableCardMoveIndex.
            SetUseTrainCardIcon(m_AvailableCardMoveIndex);
        }
    }

    public void onClickBackGroundButton()
    {
        // Tapping the background recentres the camera on the operating train, but only in the
        // InitActor state.
        if (_PlayMakerFSM.ActiveStateName == "InitActor")
        {
            cSystem.CameraMgr.SetTarget(cSystem.CharacterMgr.OperatePlayer().TrainCenterTransform);
        }
    }

    // ミッションボタン
    public void onClickMissionButton()
    {
        // The mission button does nothing during a tutorial, not even the OK sound.
        if (IsPlayingTutorial()||this.m_TutorialStage>0)
        {
            return;
        }

        PlayOkSe();

        // Event missions open their own popup. Multiplayer and multi-solo open the general menu,
        // and other modes open the mission popup after it is updated with m_AchieveCheck.
        if (EventMission)
        {
            GameObject PopupObj = pMaingameUI.go(cMaingameUI.eUIType.PopupEventMission);

            if (PopupObj != null)
            {
                PopupObj.SafeSetActivate(true);
            }
        }
        else if(cSystem.MultiPlayMgr.IsMultiMode || cSystem.MultiPlayMgr.IsMultiSolo)
        {
            var PopupObj = pMaingameUI.go(cMaingameUI.eUIType.PopupMenu);
            if (PopupObj != null)
            {
                PopupObj.SafeSetActivate(true);
            }
        }
        else
        {
            GameObject PopupObj = pMaingameUI.go(cMaingameUI.eUIType.PopupMission);
            if (PopupObj != null)
            {
                PopupObj.GetComponent<cChallengePopup>().SetStatusUpdate(m_AchieveCheck);
                PopupObj.SafeSetActivate(true);
            }
        }
    }

    public void onClickMissionLeftButton()
    {
        // The left mission button opens the Kakunin dialog, and the left Kakunin button closes it
        // again.
        pMaingameUI.go(cMaingameUI.eUIType.Kakunin).SafeSetActivate(true);
    }

    public void onClickKakuninLeftButton()
    {
        pMaingameUI.go(cMaingameUI.eUIType.Kakunin).SafeSetActivate(false);
    }

    public void onClickKakuninRightButton()
    {
        VisibleConnectWithTouchNG();
        // In multiplayer and multi-solo, the mission IDs are copied into QuestInfo first, because
        // the give-up request below reads them from there.
        if (cSystem.MultiPlayMgr.IsMultiMode)
        {
            cSystem.PrefMgr.GameData.QuestInfo.ChallengeLevel = MstMission.challenge_mission_level_id;
            cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum = MstMission.challenge_mission_id;
        }
        else if (cSystem.MultiPlayMgr.IsMultiSolo)
        {
            cSystem.PrefMgr.GameData.QuestInfo.ChallengeLevel = MstMission.challenge_mission_level_id;
            cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum = MstMission.challenge_mission_id;
        }

        //エラー回避のため強制破棄
        if(GameObject.Find("Event") != null)
        {
            // GameObject.Find only returns active objects, so an inactive object named "Event" is
            // not destroyed here.
            Destroy(GameObject.Find("Event"));
        }

        // The give-up request is sent before the logs are written. m_GiveUp is set last.
        cSystem.ServerMgr.Connect_GiveupChallengeMissionInfo(this, cSystem.PrefMgr.GameData.QuestInfo.ChallengeLevel, cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum);

        m_ErrorLog += "諦める";
        SetErrorLog("諦めて終了", false);
        SetErrorLog(_PlayMakerFSM.ActiveStateName, false);

        // The trace stored under "ErrorLog" in PlayerPrefs is sent as an error-code behavior log.
        string tracelog = PlayerPrefsWrapper.GetString("ErrorLog", ""); 

        cSystem.SetBehaviorLog((int)cBehaviorLogCtrl.eID.ERROR_CODE, tracelog, true);

        m_GiveUp = true;
    }

    public void onClickMissionRightButton()
    {
        if (cSystem.CharacterMgr.IsMyOperate)
        {
            // The right mission button acts only on the local player's own turn, in the
            // OperateTurn or OperateActor state.
            if (_PlayMakerFSM.ActiveStateName == "OperateTurn" || _PlayMakerFSM.ActiveStateName == "OperateActor")
            {
                // The move buttons are hidden, and the reset buttons are shown, so the player can
                // look at the destination.
                SetMoveButtonActive(15, false);

                SetToDestination(false);

                m_ShowDestination = true;
                GameObject TrainMoveButtonResetObj = pMaingameUI.go(cMaingameUI.eUIType.TrainMoveButtonReset);

                if (TrainMoveButtonResetObj != null)
                {
                    TrainMoveButtonResetObj.SafeSetActivate(true);
                    // Both system reset flags are set only when the first reset button exists.
                    cSystem.m_TrainResetFlag = true;
                    cSystem.m_ResetUpdateFlag = true;
                }

                GameObject TrainMoveButtonReset2Obj = pMaingameUI.go(cMaingameUI.eUIType.TrainMoveButtonReset2);

                if (TrainMoveButtonReset2Obj != null)
                {
                    TrainMoveButtonReset2Obj.SafeSetActivate(true);
                }

                if (_PlayMakerFSM.ActiveStateName == "OperateTurn" || _PlayMakerFSM.ActiveStateName == "UseTrain")
                {
                    // Unless a deck warp is active, the roulette and turn buttons stay hidden
                    // while the destination is being shown.
                    if (!m_DeckWarpFlag && cSystem.CharacterMgr.IsMyOperate)
                    {//ルーレットやワープボタンはONにはならない
                        pMaingameUI.go(cMaingameUI.eUIType.Button_roulette).SafeSetActivate(false);
                        pMaingameUI.go(cMaingameUI.eUIType.ef_turn_btn).SafeSetActivate(false);
                    }
                }

                GameObject alightingButton = pMaingameUI.go(cMaingameUI.eUIType.Button_alighting);

                // The alighting button is hidden, and camera movement is enabled so the map can be
                // panned.
                alightingButton.SafeSetActivate(false);

                OnCameraMoveEnable(true);
            }
        }
    }
}
