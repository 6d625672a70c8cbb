/*
 * Closes a player's move step on the main game board and decides which scene state machine
 * transition comes next. Action_CheckPhaseEnd works out the station the operating player stopped
 * at and records it. It then runs the event-mode checks, the time-limit exit and the search for a
 * player to force-stop, and picks the station or destination event. CheckPresentGet handles an
 * event item dropped at that station for each event mode, updating the counters in m_PresentCount
 * and m_GetPresent and the dictionary m_DroppedPresent. ConnectPresentGet later sends the gathered
 * m_GetPresent counts to the server for the escape and mission modes, then zeroes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ick;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メインステージシーン
/// </summary>
public partial class cSceneMaingame : cScene
{
    #region State Methods

    /// <summary>
    /// 処理フレーム終了。次のプレイヤー処理に切り替え
    /// </summary>
    private bool Action_CheckPhaseEnd()
    {
        // Checks run in a fixed order, and the first one that fires sets the transition and
        // returns: escape catch or passenger pickup, then mission item, then time limit, then
        // forced stop, then the station or destination event. It returns true once a transition is
        // chosen. It returns false only on the networked forced-stop path, where m_Action is
        // swapped to Action_SyncConsolidate so that method runs next.
        cSystem.CameraMgr.SetMainCamera("Main Camera");
        int opIdx = cSystem.CharacterMgr.OperatePlayerIndex;
        var plInfo = cSystem.PrefMgr.GameData.PlayerInfo[opIdx];
        var pl = cSystem.CharacterMgr.Player(opIdx);
        // Only a station number above 100 is looked up in the database. For any other value sd
        // stays null.
        var station_no = GetNextLine(pl.pMapPos);
        cServerConnectManager.cStationData sd = null;
        if (station_no > 100)
        {
            sd = cSystem.DatabaseMgr.GetStationInfo(station_no);
        }

        // The back-station history is reset to exactly one entry, the previous station and
        // mileage, so m_BackStationCount ends at 1.
        m_BackStationCount = 0;
        m_BackStation[m_BackStationCount] = plInfo.Status.PrevStation;
        m_BackMileage[m_BackStationCount] = plInfo.Status.Mileage;
        m_BackStationCount++;

        // StopStation acts as a set of visited station ids, and the Contains check keeps one id
        // from being added twice.
        if ((sd != null) && (!plInfo.Status.StopStation.Contains(sd.id)))
        {
            plInfo.Status.StopStation.Add(sd.id);
        }

        // Once the card's remaining uses reach zero, its visual effects are removed. The train
        // effect is kept only while a train card is still in use, and is then re-applied through
        // SetEventEffect_Train with false instead of being destroyed.
        if (plInfo.Status.UseCardFunction <= 0)
        {
            if (pl.pCardEffect != null)
            {
                GAMEOBJECT.Destroy(ref pl.pCardEffect);
                m_EventCardFunction = TRAIN.CardType.None;
            }
            if (pl.pTrainEffect != null)
            {
                if (pl.pUseTrainCard == null)
                {
                    GAMEOBJECT.Destroy(ref pl.pTrainEffect);
                }
                else
                {
                    SetEventEffect_Train(pl, (TRAIN.CardType)pl.pUseTrainCardType, false);
                }
            }
        }



        // The four destination guide objects are hidden at the end of every step, whatever the
        // event mode.
        cMaingameUI.eUIType[] _types =
        {
              cMaingameUI.eUIType.ToDestination1
            , cMaingameUI.eUIType.ToDestination2
            , cMaingameUI.eUIType.ToDestination3
            , cMaingameUI.eUIType.ToDestination4
        };
        for (int i = 0; i < 4; i++)
        {
            var go = pMaingameUI.go(_types[i]);
            if (go != null)
                go.SafeSetActivate(false);
        }

        // In escape mode, stopping on the same map cell as another player whose Status.type is 1
        // jumps straight to SWITCH_5. The other player's index is kept in m_CatchComId, and every
        // later check in this method is skipped.
        if (EventEscape)
        {
            for (int i = 0; i < cSystem.CharacterMgr.PlayerCount; i++)
            {
                if (i == cSystem.CharacterMgr.OperatePlayerIndex)
                {
                    continue;
                }
                else
                {
                    if (cSystem.PrefMgr.GameData.PlayerInfo[i].Status.type == 1
                        && cSystem.CharacterMgr.OperatePlayer().pMapPos.x == cSystem.CharacterMgr.Player(i).pMapPos.x
                        && cSystem.CharacterMgr.OperatePlayer().pMapPos.y == cSystem.CharacterMgr.Player(i).pMapPos.y)
                    {
                        TransitionFSM("SWITCH_5");
                        m_CatchComId = i;
                        return true;
                    }
                }
            }
        }
        else if (EventPassenger)
        {
            // m_MultiSPEventCheck is only set here, never cleared, so the passenger and mission
            // checks run at most once while it stays set.
            if (!m_MultiSPEventCheck)
            {
                m_MultiSPEventCheck = true;
                // The stopped station counts as a pickup only when it is one of the current
                // destinations and this player has not yet stopped there.
                int passIndex = System.Array.IndexOf(cSystem.PrefMgr.GameData.QuestInfo.now目的地s, sd.id);
                if (passIndex >= 0 && !plInfo.Status.StopDestination[passIndex])
                {
                    TransitionFSM("SWITCH_5");
                    m_CatchComId = cSystem.CharacterMgr.OperatePlayerIndex;
                    return true;
                }
            }
        }
        else if (EventMission)
        {
            // The mission-clear panel is hidden before CheckPresentGet may show it again for this
            // station.
            GameObject evClear = pMaingameUI.go(cMaingameUI.eUIType.EventMissionClear);
            evClear.SafeSetActivate(false);

            if (!m_MultiSPEventCheck)
            {
                m_MultiSPEventCheck = true;

                // CheckPresentGet returns true only for a mission pickup, which sends control to
                // SWITCH_6.
                if (CheckPresentGet(sd.id))
                {
                    TransitionFSM("SWITCH_6");
                    return true;
                }
            }
        }

        // The time-limit flag is cleared after use, so the early exit to SWITCH_2 happens once per
        // flagged turn.
        if (m_IsTimeLimitTurn)
        {
            TransitionFSM("SWITCH_2");
            m_IsTimeLimitTurn = false;
            return true;
        }

        // Setting m_ConsolidatedCheck here skips the forced-stop search. This happens when the
        // mover has a Consolidated train card active, or when it is the local player's own offline
        // turn with m_RelyFlag set and VELDANIA.isEverybody off.
        if (cSystem.CharacterMgr.OperatePlayer().pUseTrainCard != null
                && cSystem.CharacterMgr.OperatePlayer().pUseTrainCardType == (int)TRAIN.CardType.Consolidated)
        {
            m_ConsolidatedCheck = true;
        }

        if (cSystem.CharacterMgr.OperatePlayerIndex == cSystem.CharacterMgr.m_myIndex && !m_IsUsePhoton && m_RelyFlag && !VELDANIA.isEverybody)
        {
            m_ConsolidatedCheck = true;
        }

        // 強制停車候補チェック
        if (!m_ConsolidatedCheck)
        {
            // The flag is set before the search, so the search runs once even when it finds no
            // one.
            m_ConsolidatedCheck = true;
            bool isConsolidated = false;

            int len = m_PlayerCount;

            // A value of -1 marks a player who is not a candidate. Candidates are other players on
            // the mover's cell without an active Consolidated card, and each one stores its
            // StopTurn.
            int[] turns = new int[len];
            Ary.Fill(turns, -1);
            for (int i = 0; i < len; i++)
            {
                if (i == cSystem.CharacterMgr.OperatePlayerIndex)
                    continue;

                if (cSystem.CharacterMgr.Player(i).pUseTrainCard != null
                        && cSystem.CharacterMgr.Player(i).pUseTrainCardType == (int)TRAIN.CardType.Consolidated)
                    continue;

                if (cSystem.CharacterMgr.OperatePlayer().pMapPos.x == cSystem.CharacterMgr.Player(i).pMapPos.x
                    && cSystem.CharacterMgr.OperatePlayer().pMapPos.y == cSystem.CharacterMgr.Player(i).pMapPos.y)
                {
                    isConsolidated = true;
                    turns[i] = cSystem.PrefMgr.GameData.PlayerInfo[i].Status.StopTurn;
                }
            }

            if (isConsolidated)
            {
                int consolidatedId = -1;
                int consolidatedMinaumStopTurn = 999999;
                // The scan runs from the highest index down and skips only values strictly above
                // the current minimum, so among equal StopTurn values the lowest index wins. For
                // example, turns [-1,3,3,5] picks 5 at index 3, then 3 at index 2, then index 1.
                for (int i = len - 1; i >= 0; i--)
                {
                    if (turns[i] < 0)
                        continue;

                    if (turns[i] > consolidatedMinaumStopTurn)
                        continue;

                    // A player whose Consolidated value is already 0 or more, or who has the guard
                    // skill flag, can never be chosen.
                    if (cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Consolidated >= 0)
                        continue;

                    if (cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Skill_ConsolidatedGuardFlag)
                        continue;

                    consolidatedMinaumStopTurn = turns[i];
                    consolidatedId = i;
                }

                if (consolidatedId >= 0)
                {
                    // 強制停車ID保持
                    m_ConsolidatedId = consolidatedId;

                    // The popup is set up only when the popup UI object exists. The transition
                    // below does not depend on it.
                    var go = pMaingameUI.go(cMaingameUI.eUIType.Popup);
                    if (go != null)
                        OnInitPopupConsolidated();

                    // The local mover, or everybody mode, shows the forced stop directly through
                    // SWITCH_3.
                    if (cSystem.CharacterMgr.OperatePlayerIndex == cSystem.CharacterMgr.m_myIndex || VELDANIA.isEverybody)
                    {
                        TransitionFSM("SWITCH_3");
                        return true;
                    }
                    else if (m_IsUsePhoton && cSystem.CharacterMgr.PlayerType(cSystem.CharacterMgr.OperatePlayerIndex) == cPlayer.eCharaType.Player && cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.type == 0)
                    {
                        // In a Photon game whose mover is a human player of type 0, the result is
                        // synchronised first. If neither branch applies, the method goes on to the
                        // normal station handling.
                        TransitionFSM("SWITCH_4");
                        m_Action = Action_SyncConsolidate;
                        return false;
                    }
                }
            }
        }
        // Every path that gets past the early exits sets m_bTimeLimitStop.
        m_bTimeLimitStop = true;

        // Indices at or above m_PlayerCount take the m_EventCheck branch, which skips the
        // station's own event.
        if (cSystem.CharacterMgr.OperatePlayerIndex >= m_PlayerCount)
            m_EventCheck = true;

        CheckRouteComplete(cSystem.CharacterMgr.OperatePlayerIndex, station_no);

        // When m_EventCheck is set, only a destination hit can start a drama, through TRANSITION
        // with type 5. Any other station ends the step with SWITCH_2.
        if (m_EventCheck)
        {
            var dest_ind = System.Array.IndexOf(cSystem.PrefMgr.GameData.QuestInfo.now目的地s, sd.id);
            if (dest_ind >= 0)
            {
                // In the escape, PACMAN, tag-match and coin-attack modes, a destination is only
                // marked as reached, both globally and for this player, without a story.
                if (EventEscape || EventPACMAN || EventTagmatch || isCoinAtack)
                {
                    m_EventType = 0;
                    cSystem.PrefMgr.GameData.QuestInfo.DestinationFlag[dest_ind] = true;
                    cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.StopDestination[dest_ind] = true;
                    TransitionFSM("SWITCH_2");
                    return true;
                }
                else
                {
                    // A destination this player already stopped at gives type 0 and no story.
                    if (plInfo.Status.StopDestination[dest_ind])
                    {
                        m_EventType = 0;
                        TransitionFSM("SWITCH_2");
                    }
                    else
                    {
                        // Before the story plays, a player still riding a train card is made to
                        // alight and the alighting button is hidden.
                        if (pl.pUseTrainCard != null)
                        {
                            pMaingameUI.go(cMaingameUI.eUIType.Button_alighting2).SafeSetActivate(false);
                            SetAlighting(cSystem.CharacterMgr.OperatePlayerIndex, false);
                        }
                        m_EventCount = 0;
                        m_IsEffectSoundEmit = false;
                        m_EventType = 5; //目的地ストーリー再生
                        cSystem.PrefMgr.GameData.QuestInfo.DestinationFlag[dest_ind] = true;
                        m_EventCheck = true;

                        // ステート処理終了、トランジション
                        TransitionFSM("TRANSITION");
                    }
                    return true;
                }
            }
            else
            {
                TransitionFSM("SWITCH_2");
                return true;
            }
        }
        else
        {
            // In the normal branch, the station's own event type is chosen first, and a
            // destination hit can then override it.
            m_EventCount = 0;
            m_IsEffectSoundEmit = false;
            m_EventType = GetStationEventType(sd.event_type);
            var dest_ind = System.Array.IndexOf(cSystem.PrefMgr.GameData.QuestInfo.now目的地s, sd.id);
            if (dest_ind >= 0)
            {
                // In these modes a destination is marked as reached but keeps the station's own
                // event type.
                if (EventEscape || EventPACMAN || EventTagmatch || isCoinAtack)
                {
                    cSystem.PrefMgr.GameData.QuestInfo.DestinationFlag[dest_ind] = true;
                    cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.StopDestination[dest_ind] = true;
                }
                else if (plInfo.Status.StopDestination[dest_ind])
                {
                    m_EventType = 0;
                }
                else
                {
                    if (pl.pUseTrainCard != null)
                    {
                        pMaingameUI.go(cMaingameUI.eUIType.Button_alighting2).SafeSetActivate(false);
                        SetAlighting(cSystem.CharacterMgr.OperatePlayerIndex, false);
                    }
                    m_EventType = 5; //目的地ストーリー再生
                    cSystem.PrefMgr.GameData.QuestInfo.DestinationFlag[dest_ind] = true;
                }
            }
            // Type 0 ends the step, type 4 is settled right here, and any other type goes to the
            // drama through TRANSITION.
            if (m_EventType == 0)
            {
                TransitionFSM("SWITCH_2");
            }
            else if (m_EventType == 4)
            {
                // 電力供給
                int charge_elec = int.Parse(cSystem.DatabaseMgr.GetMstCommons("SUPPLY_POWER").value);
                int charge_fuel = int.Parse(cSystem.DatabaseMgr.GetMstCommons("SUPPLY_FUEL").value);

                // Stored recovery times multiply the supply and are then reset. For example, a
                // supply of 10 with PowerRecoveryTimes 3 adds 30 at once instead of 10.
                if (plInfo.Status.PowerRecoveryTimes > 0)
                {
                    plInfo.Status.ElectricPower += (charge_elec * plInfo.Status.PowerRecoveryTimes);
                    plInfo.Status.FuelPower += (charge_fuel * plInfo.Status.PowerRecoveryTimes);
                    // Only FuelPower is clamped, to the range 0 through FUEL_MAX. ElectricPower
                    // has no cap here.
                    plInfo.Status.FuelPower = Mathf.Clamp(plInfo.Status.FuelPower, 0, int.Parse(cSystem.DatabaseMgr.GetMstCommons("FUEL_MAX").value));
                    plInfo.Status.PowerRecoveryTimes = 0;
                }
                else
                {
                    plInfo.Status.ElectricPower += charge_elec;
                    plInfo.Status.FuelPower += charge_fuel;
                    plInfo.Status.FuelPower = Mathf.Clamp(plInfo.Status.FuelPower, 0, int.Parse(cSystem.DatabaseMgr.GetMstCommons("FUEL_MAX").value));
                }

                // The effect and sound play only on the local player's own turn, while the stats
                // change for every player.
                if (cSystem.CharacterMgr.IsMyOperate)
                {
                    SetEffectAnime(eEffectAnimeType.StaminaUp, cSystem.CharacterMgr.pMyIndex);
                    PlayGameMainSe("scene/s_l_init", "se8", false, 21); //電力充電
                }
                TransitionFSM("SWITCH_2");
            }
            else
            {
                // ドラマ演出発生
                m_EventCheck = true;
                // ステート処理終了、トランジション
                TransitionFSM("TRANSITION");
            }

            // Each handled type adds one to a per-player tally, and types 1 to 3 also play the
            // same sound. Type 5 leaves every tally unchanged.
            if (m_EventType == 1)
            {
                plInfo.Status.EventCount += 1;
                PlayGameMainSe("scene/s_l_init", "se38", false, 10);
            }
            else if (m_EventType == 2)
            {
                plInfo.Status.JammingCount += 1;
                PlayGameMainSe("scene/s_l_init", "se38", false, 10);
            }
            else if (m_EventType == 3)
            {
                plInfo.Status.GamblingCount += 1;
                PlayGameMainSe("scene/s_l_init", "se38", false, 10);
            }
            else if (m_EventType == 4)
            {
                plInfo.Status.PowerCount += 1;
            }
            else if (m_EventType == 0)
            {
                plInfo.Status.NoneCount += 1;
            }
        }

        return true;
    }

    /// <summary>
    /// イベントプレゼント獲得情報の送信
    /// </summary>
    public void ConnectPresentGet()
    {
        // Sends data only in escape or mission mode. In each of these two modes the local list and
        // the first three counters are cleared even when nothing was sent.
        if (EventEscape)
        {
            // 鬼ごっこ
            List<cServerConnectManager.cEventPresentGetList> p_list = new List<cServerConnectManager.cEventPresentGetList>();
            // Slot i of m_GetPresent maps to rarity i+1, and empty slots are left out. For
            // example, counts [2,0,1] send the entries (1,2) and (3,1).
            for (int i = 0; i < 3; i++)
            {
                if (m_GetPresent[i] == 0)
                    continue;//獲得していない
                var item = new cServerConnectManager.cEventPresentGetList();
                item.rarity = i + 1;
                item.num = m_GetPresent[i];
                p_list.Add(item);
            }
            if (p_list.Count > 0)
                cSystem.ServerMgr.Connect_EventPresentGet(this, cSystem.PrefMgr.UserData.Basic.UserId, VELDANIA.MstEvent.event_session_id, VELDANIA.MstEvent.challenge_mission_id, p_list);
            // m_PresentGetList is cleared here too, so it collects station ids only between two
            // sends.
            m_PresentGetList.Clear();
            Ary.Fill(m_GetPresent, 0);
        }
        else if (EventMission)
        {
            // ミッション
            List<cServerConnectManager.cEventPointGetList> p_list = new List<cServerConnectManager.cEventPointGetList>();
            // Mission mode reuses the same three slots as sub_type values 1 to 3 with point
            // totals.
            for (int i = 0; i < 3; i++)
            {
                if (m_GetPresent[i] == 0)
                    continue;//獲得していない
                var item = new cServerConnectManager.cEventPointGetList();
                item.sub_type = i + 1;
                item.point = m_GetPresent[i];
                p_list.Add(item);
            }
            // The mission request does not pass the challenge mission id that the escape request
            // passes.
            if (p_list.Count > 0)
                cSystem.ServerMgr.Connect_EventPointGet(this, cSystem.PrefMgr.UserData.Basic.UserId, VELDANIA.MstEvent.event_session_id, p_list);
            m_PresentGetList.Clear();
            Ary.Fill(m_GetPresent, 0);
        }

    }

    /// <summary>
    /// エキナカでのプレゼント獲得処理
    /// </summary>
    /// <param name="station_id">エキナカのID</param>
    /// <returns>ミッションなら停留処理が必要なのでtrueが返る</returns>
    public bool CheckPresentGet(int station_id)
    {
        // A pickup happens only in an event mode, and only when m_DroppedPresent holds the station
        // id. Its value is the item's slot index, which selects the counter, material or asset
        // used below.
        var ret = false;
        int opIdx = cSystem.CharacterMgr.OperatePlayerIndex;
        var plInfo = cSystem.PrefMgr.GameData.PlayerInfo[opIdx];
        // In escape and PACMAN, players whose Status.type is not 0 never collect anything.
        if (EventEscape == true && plInfo.Status.type != 0)//鬼ごっこの場合鬼は獲得無し
            return ret;
        if (EventPACMAN == true && plInfo.Status.type != 0)//パックマンの場合鬼は獲得無し
            return ret;
        if (EventEscape || EventPassenger || EventMission || EventPACMAN || EventTagmatch || isCoinAtack)
        {
            // プレゼントをドロップしている
            if (m_DroppedPresent.ContainsKey(station_id))
            {
                if (EventEscape)
                {
                    {
                        // まだ取得していない
                        GAMEOBJECT.Destroy(ref m_StationInfo[station_id].Coin);
                        if (m_ItemGet != null)
                        {
	                        // The effect is placed at the station's Normal transform, falling back
	                        // to SuperExpress when Normal is null.
	                        var tr = m_StationInfo[station_id].Normal;
                            if (tr == null)
                                tr = m_StationInfo[station_id].SuperExpress;
	                        // Deactivating and then reactivating the effect restarts it when it is
	                        // already showing.
	                        m_ItemGet.SafeSetActivate(false);
                            m_ItemGet.transform.position = tr.position;
                            m_ItemGet.SafeSetActivate(true);
                        }
                        m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n"+plInfo.Status.Name+"さんが\n"+cSystem.DatabaseMgr.GetMstCommons ("EVENT_COLLECT_ITEM_NAME").value+"をゲットしました！");
                        // テキストの数を更新
                        m_PresentCount[m_DroppedPresent[station_id]]++;
                        // m_PresentCount drives the on-screen total, while m_GetPresent holds the
                        // amount still to send from ConnectPresentGet.
                        m_GetPresent[m_DroppedPresent[station_id]]++;
                        pMaingameUI.UpdateEvPresentCountDisp(m_PresentCount);
                        setNaviSerif(3);
                    }
                }
                else if (EventPassenger)
                {
                    {
                        // まだ取得していない

                        GAMEOBJECT.Destroy(ref m_StationInfo[station_id].Coin);
                        // The picked-up passenger is shown again as a new container object. It
                        // replaces the station's Coin entry, so later code that destroys Coin
                        // removes this marker.
                        var newitem = new GameObject();
                        var passObj = cSystem.ObjPoolMgr.GetReAttachShaderGameObject("scene/s_m_init", "Pass_IN");
                        if (passObj != null)
                        {
                            var tr = m_StationInfo[station_id].Normal;
                            if (tr == null)
                                tr = m_StationInfo[station_id].SuperExpress;
                            var newObj = UnityEngine.Object.Instantiate(passObj);
                            newObj.SafeSetParent(newitem);

                            newObj.SafeSetActivate(true);
                            newObj.SetLocalAngleY(90.0f);
                            newObj.SetLocalPositionY(0.1f);
                            // Slot 0 keeps the prefab's own material, and higher slots copy the
                            // material from m_PassOrg at that index.
                            if (m_DroppedPresent[station_id] >= 1)
                            {
                                var pass_b = newObj.GetComponentInChild<Renderer>("Pass_B");
                                pass_b.material = m_PassOrg[m_DroppedPresent[station_id]].GetComponent<Renderer>().material;
                            }
                            newitem.transform.position = tr.position;
                            newitem.name = "Passenger_" + station_id;
                            m_StationInfo[station_id].Coin = newitem; //新しく取得したアイテムを記憶
                        }
                        // Boost values 4, 13 and 17 upgrade the passenger to slot 2, changing both
                        // its material and the dictionary value used by the count below.
                        if (plInfo.Status.UseBoost == 4 || plInfo.Status.UseBoost == 13 || plInfo.Status.UseBoost == 17)
                        {
                            var pass_b = m_StationInfo[station_id].Coin.GetComponentInChild<Renderer>("Pass_B");
                            pass_b.material = m_PassOrg[2].GetComponent<Renderer>().material;
                            m_DroppedPresent[station_id] = 2;
                        }
                        // The per-slot passenger count grows, and the player's shown total is the
                        // sum over all slots.
                        plInfo.Status.PassengerCount[m_DroppedPresent[station_id]]++;

                        // テキストの数を更新
                        m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n"+plInfo.Status.Name+EVENT_PASSENGER_NAVI_MSG);
                        cSystem.CharacterMgr.SetPassengerCount(opIdx, plInfo.Status.PassengerCount.Sum(), m_PassengerSprites);

                        setNaviSerif(3);
                    }
                }
                else if (EventMission)
                {

                    // Only the mission branch makes the method return true.
                    ret = true; // ミッションのみの処理
                    {
                        GAMEOBJECT.Destroy(ref m_StationInfo[station_id].Coin);
                        // The random table size is a third of the mission count plus one. For
                        // example, 12 missions give 5.
                        SetEventMissionPopup(GetRandomTable(cSystem.DatabaseMgr.GetEventMissionsCount() / 3 + 1, false), m_DroppedPresent[station_id]);

                        if (m_ValentineCharaGet[m_DroppedPresent[station_id]] != null)
                        {
                            var tr = m_StationInfo[station_id].Normal;
                            if (tr == null)
                                tr = m_StationInfo[station_id].SuperExpress;
                            m_ValentineCharaGet[m_DroppedPresent[station_id]].SafeSetActivate(false);
                            m_ValentineCharaGet[m_DroppedPresent[station_id]].transform.position = tr.position;
                            m_ValentineCharaGet[m_DroppedPresent[station_id]].SafeSetActivate(true);
                        }

                        // ミッション達成パネル
                        string assetBundleName = "maingame/ev_clear_img";
                        // The asset name appends the slot index, so slot 2 loads "ev27_start_002".
                        string path = "ev27_start_00" + m_DroppedPresent[station_id];

                        var go = pMaingameUI.go(cMaingameUI.eUIType.EventMissionClear);
                        go.SafeSetActivate(false);
                        go.SafeSetActivate(true);
                        var bind = go.GetComponent<cGraphicAutoBind>();
                        // An existing binder is reused only when both its bundle and asset names
                        // match. Otherwise a new binder is created for this image.
                        if (!bind || bind.AssetBundleName != assetBundleName || bind.AssetName != path)
                        {
                            bind = cGraphicAutoBind.Create(go, assetBundleName, path);
                        }
                        // SetNativeSize runs after loading, because the graphic's real size is
                        // only known once the image is bound.
                        bind.OnLoadFinished = () => {
                            // ロードし終えたら画像のサイズをnativeサイズへ補正する
                            var graph = go.GetComponent<Graphic>();
                            if (graph)
                            {
                                graph.SetNativeSize();
                            }
                        };
                    }
                }
                else if (EventPACMAN)
                {
                    {
                        GAMEOBJECT.Destroy(ref m_StationInfo[station_id].Coin);
                        // Once a power-up has been taken, m_PACMANChangePlayer is 0 or more and
                        // pickup effects are lifted to 0.2.
                        float f = 0.0f;
                        if (m_PACMANChangePlayer >= 0)
                            f = 0.2f;
                        // Slots 0 to 4 count as fruit. Each adds its rarity points only when the
                        // rarity table has an entry at that index.
                        if (m_DroppedPresent[station_id] >= 0 && m_DroppedPresent[station_id] <= 4)
                        {
                            if (m_ItemGet != null)
                            {
	                            var tr = m_StationInfo[station_id].Normal;
                                if (tr == null)
                                    tr = m_StationInfo[station_id].SuperExpress;
	                            m_ItemGet.SafeSetActivate(false);
                                m_ItemGet.transform.position = tr.position;
                                m_ItemGet.SafeSetActivate(true);
	                            m_ItemGet.SetLocalPositionY(f);
                            }
                            // テキストの数を更新
                            m_PresentCount[m_DroppedPresent[station_id]]++;
                            m_GetPresent[m_DroppedPresent[station_id]]++;
                            var evRarity = cSystem.DatabaseMgr.GetEventRarities(VELDANIA.SessionID);
                            if (evRarity != null && evRarity.Length > m_DroppedPresent[station_id])
                                plInfo.Status.Point += evRarity[m_DroppedPresent[station_id]].point;
                            pMaingameUI.UpdatePointDisp(plInfo.Status.Point, opIdx);
                            m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n"+plInfo.Status.Name+"さんが\nフルーツをゲットしました！");
                            setNaviSerif(3);
                            PlayGameMainSe("scene/s_m_init", "se_pacman_fruits", false, 44);
                        }
                        else if (m_DroppedPresent[station_id] == 5)
                        {
                            if (m_ItemGet != null)
                            {
	                            var tr = m_StationInfo[station_id].Normal;
                                if (tr == null)
                                    tr = m_StationInfo[station_id].SuperExpress;
								m_ItemGet.SafeSetActivate(false);
	                            m_ItemGet.transform.position = tr.position;
	                            m_ItemGet.SafeSetActivate(true);
	                            m_ItemGet.SetLocalPositionY(f);
                            }
                            // Slot 5 adds the MAP_ALL_SIZE_Y_MAX constant to the score.
                            plInfo.Status.Point += MAP_ALL_SIZE_Y_MAX;
                            pMaingameUI.UpdatePointDisp(plInfo.Status.Point, opIdx);
                            PlayGameMainSe("scene/s_m_init", "se_pacman_food", false, 43);
                        }
                        else if (m_DroppedPresent[station_id] == 6)
                        {
                            // The looping power-up sound starts only for the first power-up, while
                            // no player is recorded yet.
                            if (m_PACMANChangePlayer < 0)
                                PlayGameMainSe("scene/s_m_init", "se_pacman_powerupmove", true, 34);
                            if (m_PowerGet != null)
                            {
	                            var tr = m_StationInfo[station_id].Normal;
                                if (tr == null)
                                    tr = m_StationInfo[station_id].SuperExpress;
								m_PowerGet.SafeSetActivate(false);
	                            m_PowerGet.transform.position = tr.position;
	                            m_PowerGet.SafeSetActivate(true);
	                            m_PowerGet.SetLocalPositionY(0.2f);
                                cMaingameUI.eUIType[] _types =
                                {
                                      cMaingameUI.eUIType.MemberState1
                                    , cMaingameUI.eUIType.MemberState2
                                    , cMaingameUI.eUIType.MemberState3
                                    , cMaingameUI.eUIType.MemberState4
                                };
                                // Each of the first m_PlayerCount players switches to the PACMAN
                                // look and movement and records the collecting player in
                                // SyncParam. The PACMAN item markers are raised on every pass of
                                // this loop.
                                for (int i = 0; i < m_PlayerCount; i++)
                                {
                                    cSystem.PrefMgr.GameData.PlayerInfo[i].Status.EventChange = true;
                                    cSystem.PrefMgr.GameData.PlayerInfo[i].SyncParam = cSystem.CharacterMgr.OperatePlayerIndex;
                                    cSystem.CharacterMgr.SetAvatarChangePos(i);
                                    var pl = cSystem.CharacterMgr.Player(i);
                                    pl.pModel.Child("PACMAN").SafeSetActivate(true);
                                    var go = pMaingameUI.go(_types[i]);
                                    if (go != null)
                                    {
                                        go.transform.Find("Avatar2").gameObject.SafeSetActivate(true);
                                    }
                                    pl.ChangePACMANMove(true);
                                    foreach (var key in m_DroppedPresent.Keys)
                                    {
                                        var gmo = GameObject.Find("PACMANITEM_" + key);
                                        if (gmo != null)
                                            gmo.SetLocalPositionY(0.2f);
                                    }
                                }
                                // The remaining characters, from m_PlayerCount up, get the other
                                // train model, type 3 and forced alighting if they ride a card.
                                for (int i = m_PlayerCount; i < cSystem.CharacterMgr.PlayerCount; i++)
                                {
                                    var pl = cSystem.CharacterMgr.Player(i);
                                    pl.ChangeTrain("tra_pacmon_ijike_1", false);
                                    cSystem.PrefMgr.GameData.PlayerInfo[i].Status.type = 3;
                                    if (cSystem.CharacterMgr.Player(i).pUseTrainCard != null)
                                        SetAlighting(i, true);
                                }
                                // The collecting player is recorded, which raises later pickup
                                // effects and stops the looping sound from starting again.
                                m_PACMANChangePlayer = cSystem.CharacterMgr.OperatePlayerIndex;
                            }
                            // The 50 points are added even when m_PowerGet is null and the
                            // transformation above was skipped.
                            plInfo.Status.Point += 50;
                            pMaingameUI.UpdatePointDisp(plInfo.Status.Point, opIdx);
                            m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n"+plInfo.Status.Name+"さんが\nパワーエサをゲットしました！");
                            setNaviSerif(3);
                            PlayGameMainSe("scene/s_m_init", "se_pacman_powerup", false, 45);
                        }
                    }
                }
                else if (EventTagmatch || isCoinAtack)
                {// お宝争奪戦
                    {
                        // Tag match and coin attack share the pickup display and the counters, and
                        // differ only in how the coin value is worked out.
                        GAMEOBJECT.Destroy(ref m_StationInfo[station_id].Coin);
                        if (m_ItemGet != null)
                        {
	                        var tr = m_StationInfo[station_id].Normal;
                            if (tr == null)
                                tr = m_StationInfo[station_id].SuperExpress;
	                        m_ItemGet.SafeSetActivate(false);
                            m_ItemGet.transform.position = tr.position;
	                        m_ItemGet.SetLocalPositionY(0.5f);
	                        m_ItemGet.SafeSetActivate(true);
                        }
                        m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n"+plInfo.Status.Name+"さんが\nコインをゲットしました！");
                        m_PresentCount[m_DroppedPresent[station_id]]++;
                        m_GetPresent[m_DroppedPresent[station_id]]++;
                        pMaingameUI.UpdateEvPresentCountDisp(m_PresentCount);
                        if (isCoinAtack)
                        {
                            // お宝争奪戦
							var trges = cSystem.DatabaseMgr.GetTargetItemRarities(cSystem.PrefMgr.GameData.QuestInfo.ChallengeLevel, cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum);
							// The slot index is 0-based while the table's rarity is 1-based, so
							// slot 1 matches the entry with rarity 2. No points are added when no
							// entry matches.
							var trge_ind = Array.FindIndex(trges, (cur) => cur.rarity == (m_DroppedPresent[station_id] + 1));
							if( trge_ind >= 0 )
								plInfo.Status.Coin += trges[trge_ind].point;
							pMaingameUI.UpdatePointDisp(plInfo.Status.Coin, opIdx);
                        }
                        else
                        {
                            var evRarity = cSystem.DatabaseMgr.GetEventRarities(VELDANIA.SessionID);
                            if (evRarity != null && evRarity.Length > m_DroppedPresent[station_id])
                                plInfo.Status.Coin += evRarity[m_DroppedPresent[station_id]].point;
                            // EvPointRate is added as a flat bonus after a cast to int, which
                            // drops any fraction.
                            plInfo.Status.Coin += (int)plInfo.Status.EvPointRate;
                            pMaingameUI.UpdateEvTagmatchCoinDisp();
                        }

                        setNaviSerif(3);
                    }
                }
                // The station is logged and removed from m_DroppedPresent, so the same item can't
                // be collected twice. This also happens for a PACMAN slot outside 0 to 6, which
                // changes nothing else.
                m_PresentGetList.Add(station_id);
                m_DroppedPresent.Remove(station_id);
                m_setToDestination_preStation = 0; // パッセンジャーステーションの保存削除
                // PACMAN already played its own sound above, so the shared pickup sound is skipped
                // for it.
                if (!EventPACMAN)
                    PlayGameMainSe("scene/s_l_init", "se_present_get", false, 36);
            }
        }
        return ret;
    }

    #endregion
}
