/*
 * Drives the main-game movement UI for the player whose turn it is: it decides which of the four
 * direction buttons and the stop, alighting, reset and turn widgets are visible, and labels each
 * direction with the station it leads to. Station lookup works on a tile grid: GetNextLine reads a
 * tile code for a coordinate, and the two GetNextStation overloads walk that grid tile by tile
 * through straight, corner and junction codes until they reach a code above 100, which they look
 * up as a station id. SetMoveButtonActive combines those walks, or the station's stored neighbour
 * lists, with the active train card and the available-card dictionaries, and records the outcome
 * in m_MoveOkFlag. SetTransferStation2 returns a travel cost between stations and can set the
 * operating player's next target, and GetRandomTable draws values from a shared circular table.
 */
using ick;
using ick.type;
using static VELDANIA;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class cSceneMaingame : cScene {
    /////////////////////////////////////////////////////////////////////////////
    //
    // 移動ボタン変数
    //
    /////////////////////////////////////////////////////////////////////////////
    public void SetMoveButtonActive(int param, bool flag) {
        // param is a bitmask where 0x01 is up, 0x02 down, 0x04 left and 0x08 right, and flag is
        // whether the buttons should end up shown. The method first hides everything, then
        // re-enables only what the current state, the tile under the player and the active card
        // allow.
        cPlayer op = cSystem.CharacterMgr.OperatePlayer();

        // Records, per direction in the order up, down, left, right, whether a station was found
        // and labelled as the main next station during this call; the card step at the end only
        // writes its own label for directions still false here.
        bool[] hide_btn = new bool[4];

        // m_MoveOkFlag is rebuilt from scratch on every call; a direction only becomes true below
        // when a reachable station is found for it.
        ick.Ary.Fill(m_MoveOkFlag, false);

        // 使用カードチェック
        GameObject moveUp = this.pMaingameUI.go(cMaingameUI.eUIType.TrainMoveButtonUp);
        // All four direction buttons start hidden; they come back only from the permission bits,
        // from a found station, or from an available card.
        moveUp.SafeSetActivate(false);
        GameObject moveDown = this.pMaingameUI.go(cMaingameUI.eUIType.TrainMoveButtonDown);
        moveDown.SafeSetActivate(false);
        GameObject moveLeft = this.pMaingameUI.go(cMaingameUI.eUIType.TrainMoveButtonLeft);
        moveLeft.SafeSetActivate(false);
        GameObject moveRight = this.pMaingameUI.go(cMaingameUI.eUIType.TrainMoveButtonRight);
        moveRight.SafeSetActivate(false);

        GameObject moveStop = this.pMaingameUI.go(cMaingameUI.eUIType.TrainMoveButtonStop);

        // 停止カードを表示（とりあえず下段）
        GameObject btnAlighting = this.pMaingameUI.go(cMaingameUI.eUIType.Button_alighting2);
        // The alighting button starts hidden and is shown again only for a local operator when
        // m_IsAlighting is set.
        btnAlighting.SafeSetActivate(false);

        // Clears the old next-station labels so a direction that finds nothing this time does not
        // keep a stale name.
        this.pMaingameUI.UpdateNextStationNameClear();

        GameObject uiTurn = pMaingameUI.go(cMaingameUI.eUIType.TurnUI);

        uiTurn.SafeSetActivate(flag);           // 一度Trueにして あとで条件false
        
        // While the state machine is in WaitView, the turn widget is forced on for a computer
        // player or during relay, even when flag is false.
        if (_PlayMakerFSM.Fsm.ActiveStateName == "WaitView") {
            if (cSystem.CharacterMgr.PlayerType(cSystem.CharacterMgr.OperatePlayerIndex) == cPlayer.eCharaType.Com || this.m_RelyFlag) {
                uiTurn.SafeSetActivate(true);
            }
        }

        // CPUの停止状態
        cPreferenceManager.cGameDataInfo.cStatusInfo cpu_status = cSystem.PrefMgr.GameData.PlayerInfo[op.PlayerId].Status;
        // A status type of 2 or 3 overrides both earlier steps and hides the turn widget.
        if (cpu_status.type == 2 || cpu_status.type == 3) {
            uiTurn.SafeSetActivate(false);
        }

        // The tile code under the player's map position; a value above 100 is looked up as a
        // station id by the later steps, so this is the station the player is on or heading to.
        int next_station_id = GetNextLine(op.pMapPos);
        CheckAlighting(cSystem.CharacterMgr.OperatePlayerIndex, next_station_id);

        // In OperateActor under card_rule 0 the available-card lists are rebuilt from the current
        // station. m_RoadClosedCeckFlag is raised only for the duration of the call when it was
        // clear and is lowered again afterwards, so a value that was already set stays set.
        if (_PlayMakerFSM.Fsm.ActiveStateName == "OperateActor" && MstMission.card_rule == 0) {
            if (m_RoadClosedCeckFlag == false) {
                m_RoadClosedCeckFlag = true;
                GetAvailableCardList(cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NowStation);
                m_RoadClosedCeckFlag = false;
            } else {
                GetAvailableCardList(cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NowStation);
            }
        }

        // 現在のプレイヤー＆AIボタン
        if (cSystem.CharacterMgr.IsMyOperate && m_RelyFlag == false) {
            // 降車可能であれば
            if (m_IsAlighting) {
                btnAlighting.SafeSetActivate(flag);
            }
            // Only the directions whose bit is set in param are shown, each with the requested
            // visibility.
            if ((param & 0x01) != 0) moveUp.SafeSetActivate(flag);
            if ((param & 0x02) != 0) moveDown.SafeSetActivate(flag);
            if ((param & 0x04) != 0) moveLeft.SafeSetActivate(flag);
            if ((param & 0x08) != 0) moveRight.SafeSetActivate(flag);

        } else {
            // When the operator is not local or relay is on, flag is forced off; this disables
            // camera movement below and skips the final card step, while the station loops below
            // still set labels and m_MoveOkFlag.
            flag = false;
        }

        // Camera movement follows the final flag, so it is only allowed while the local operator
        // is choosing a move.
        cSystem.CameraMgr.IsCameraMoveEnable = flag;

        // At a branch stop the turn, stop and alighting widgets are hidden and each permitted
        // direction is traced along the track grid to find the stations it leads to.
        if (cSystem.CharacterMgr.WaitBranch()) {
            uiTurn.SafeSetActivate(false);
            moveStop.SafeSetActivate(false);
            btnAlighting.SafeSetActivate(false);

            // Set when the active train card lists S_Exp among its relay card types, so a relayed
            // S_Exp card is treated like one played directly.
            bool 技2P = false;
            if (op.pUseTrainCard != null) {
                int[] ary_card_types = SplitStation(op.pUseTrainCard.relay_card_types);
                if (Array.IndexOf(ary_card_types, (int)TRAIN.CardType.S_Exp) >= 0) {
                    技2P = true;
                }
            }

            // enableStopCard is passed to every label set while the card is active and marks those
            // labels as allowing the stop card.
            bool enableStopCard = false;
            if (op.pUseTrainCard != null && (op.pUseTrainCard.card_type == (int)TRAIN.CardType.S_Exp || 技2P)) {
                // 叩き
                enableStopCard = true;
            }

            // Up: the trace starts one tile above the player with direction 0. The down, left and
            // right blocks below repeat these steps with their own start tile and direction index
            // 1, 2 and 3.
            if ((param & 0x01) != 0) {
                bool foundNext = false;

                // Returns every station reached from that tile as ids joined by underscores, for
                // example "120_135" when a junction splits; SplitStation turns that into an int
                // array.
                string next_station0 = GetNextStation(op.pMapPos.x, op.pMapPos.y - 1, 0, string.Empty);
                int[] next_st0 = SplitStation(next_station0);
                for (int i = 0; i < next_st0.Length; i++) {
                    cServerConnectManager.cStationData dbInfo = cSystem.DatabaseMgr.GetStationInfo(next_st0[i]);
                    if (dbInfo == null) {
                        continue;
                    }
                    // With a train card in use, only an id equal to the card's previous or next
                    // via station at the current via count is accepted; the label then shows the
                    // card's matching next station instead of the traced one, and the loop stops
                    // at the first match. Ids that match neither are skipped.
                    if (op.pUseTrainCard != null) {
                        cServerConnectManager.cStationData info = null;
                        if (dbInfo.id == op.pViaStationPrev[op.pViaStationCount]) {
                            info = cSystem.DatabaseMgr.GetStationInfo(op.pNextStationPrevId);
                        } else if (dbInfo.id == op.pViaStationNext[op.pViaStationCount]) {
                            info = cSystem.DatabaseMgr.GetStationInfo(op.pNextStationNextId);
                        }
                        if (info == null) {
                            continue;
                        }

                        SetNextStationText(info, 0, true, enableStopCard);
                        hide_btn[0] = true;
                        m_MoveOkFlag[0] = true;
                        foundNext = true;
                        break;
                    }
                    // Without a card, the first station found gets the main label and any further
                    // ones from a junction get secondary labels; for ids 120 and 135, 120 is main
                    // and 135 secondary. Either way the direction is marked as a valid move.
                    if (!foundNext) {
                        SetNextStationText(dbInfo, 0, true);
                    } else {
                        SetNextStationText(dbInfo, 0, false);
                    }
                    hide_btn[0] = true;
                    m_MoveOkFlag[0] = true;

                    foundNext = true;
                }
                // No usable station in this direction, so a button shown from param is hidden
                // again.
                if (!foundNext) {
                    moveUp.SafeSetActivate(false);
                }
            }
            if ((param & 0x02) != 0) {
                bool foundNext = false;
                string next_station1 = GetNextStation(op.pMapPos.x, op.pMapPos.y + 1, 1, string.Empty);
                int[] next_st1 = SplitStation(next_station1);
                for (int i = 0; i < next_st1.Length; i++) {
                    cServerConnectManager.cStationData dbInfo = cSystem.DatabaseMgr.GetStationInfo(next_st1[i]);
                    if (dbInfo == null) {
                        continue;
                    }
                    if (op.pUseTrainCard != null) {
                        cServerConnectManager.cStationData info = null;
                        if (dbInfo.id == op.pViaStationPrev[op.pViaStationCount]) {
                            info = cSystem.DatabaseMgr.GetStationInfo(op.pNextStationPrevId);
                        } else if (dbInfo.id == op.pViaStationNext[op.pViaStationCount]) {
                            info = cSystem.DatabaseMgr.GetStationInfo(op.pNextStationNextId);
                        }
                        if (info == null) {
                            continue;
                        }

                        SetNextStationText(info, 1, true, enableStopCard);
                        hide_btn[1] = true;
                        m_MoveOkFlag[1] = true;
                        foundNext = true;
                        break;
                    }
                    if (!foundNext) {
                        SetNextStationText(dbInfo, 1, true);
                    } else {
                        SetNextStationText(dbInfo, 1, false);
                    }
                    hide_btn[1] = true;
                    m_MoveOkFlag[1] = true;

                    foundNext = true;
                }
                if (!foundNext) {
                    moveDown.SafeSetActivate(false);
                }
            }
            if ((param & 0x04) != 0) {
                bool foundNext = false;
                string next_station2 = GetNextStation(op.pMapPos.x - 1, op.pMapPos.y, 2, string.Empty);
                int[] next_st2 = SplitStation(next_station2);
                for (int i = 0; i < next_st2.Length; i++) {
                    cServerConnectManager.cStationData dbInfo = cSystem.DatabaseMgr.GetStationInfo(next_st2[i]);
                    if (dbInfo == null) {
                        continue;
                    }
                    if (op.pUseTrainCard != null) {
                        cServerConnectManager.cStationData info = null;
                        if (dbInfo.id == op.pViaStationPrev[op.pViaStationCount]) {
                            info = cSystem.DatabaseMgr.GetStationInfo(op.pNextStationPrevId);
                        } else if (dbInfo.id == op.pViaStationNext[op.pViaStationCount]) {
                            info = cSystem.DatabaseMgr.GetStationInfo(op.pNextStationNextId);
                        }
                        if (info == null) {
                            continue;
                        }

                        SetNextStationText(info, 2, true, enableStopCard);
                        hide_btn[2] = true;
                        m_MoveOkFlag[2] = true;
                        foundNext = true;
                        break;
                    }
                    if (!foundNext) {
                        SetNextStationText(dbInfo, 2, true);
                    } else {
                        SetNextStationText(dbInfo, 2, false);
                    }
                    hide_btn[2] = true;
                    m_MoveOkFlag[2] = true;

                    foundNext = true;
                }
                if (!foundNext) {
                    moveLeft.SafeSetActivate(false);
                }
            }
            if ((param & 0x08) != 0) {
                bool foundNext = false;
                string next_station3 = GetNextStation(op.pMapPos.x + 1, op.pMapPos.y, 3, string.Empty);
                int[] next_st3 = SplitStation(next_station3);
                for (int i = 0; i < next_st3.Length; i++) {
                    cServerConnectManager.cStationData dbInfo = cSystem.DatabaseMgr.GetStationInfo(next_st3[i]);
                    if (dbInfo == null) {
                        continue;
                    }
                    if (op.pUseTrainCard != null) {
                        cServerConnectManager.cStationData info = null;
                        if (dbInfo.id == op.pViaStationPrev[op.pViaStationCount]) {
                            info = cSystem.DatabaseMgr.GetStationInfo(op.pNextStationPrevId);
                        } else if (dbInfo.id == op.pViaStationNext[op.pViaStationCount]) {
                            info = cSystem.DatabaseMgr.GetStationInfo(op.pNextStationNextId);
                        }
                        if (info == null) {
                            continue;
                        }

                        SetNextStationText(info, 3, true, enableStopCard);
                        hide_btn[3] = true;
                        m_MoveOkFlag[3] = true;
                        foundNext = true;
                        break;
                    }
                    if (!foundNext) {
                        SetNextStationText(dbInfo, 3, true);
                    } else {
                        SetNextStationText(dbInfo, 3, false);
                    }
                    hide_btn[3] = true;
                    m_MoveOkFlag[3] = true;

                    foundNext = true;
                }
                if (!foundNext) {
                    moveRight.SafeSetActivate(false);
                }
            }
        } else {
            // Same relay-card and stop-card test as in the branch case above.
            bool 技2P = false;
            if (op.pUseTrainCard != null) {
                int[] ary_card_types = SplitStation(op.pUseTrainCard.relay_card_types);
                if (Array.IndexOf(ary_card_types, (int)TRAIN.CardType.S_Exp) >= 0) {
                    技2P = true;
                }
            }

            bool enableStopCard = false;
            if (op.pUseTrainCard != null && (op.pUseTrainCard.card_type == (int)TRAIN.CardType.S_Exp || 技2P)) {
                // 叩き
                enableStopCard = true;
            }

            // Off a branch, neighbours come from the station record rather than from tracing the
            // grid; none of this runs when the tile is not a station or the station has no record,
            // which leaves all four direction buttons hidden.
            if (next_station_id > 100) {
                cServerConnectManager.cStationData info = cSystem.DatabaseMgr.GetStationInfo(next_station_id);
                if (info != null) {
                    int prev_station_id = 0;
                    int next_next_sotation_id = 0;
                    bool useCardRoute = false;

                    // Finds the station in the operating player's current route stop list to get
                    // its neighbours on that route; at either end of the list the missing side
                    // stays 0, so for stops {A, B, C} and station A the previous is 0 and the next
                    // is B.
                    cServerConnectManager.cRouteData route_info = cSystem.DatabaseMgr.GetRouteInfo(cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NowRoute);
                    if (route_info != null) {
                        int[] stops = route_info.Stop_station_ids();
                        for (int i = 0; i < stops.Length; i++) {
                            if (stops[i] == info.id) {
                                if (i > 0) {
                                    prev_station_id = stops[i - 1];
                                }
                                if (i < stops.Length - 1) {
                                    next_next_sotation_id = stops[i + 1];
                                }
                                break;
                            }
                        }
                    }
                    // Updates the station name display with the current station and its route
                    // neighbours.
                    this.pMaingameUI.UpdateStationNameDisp(info.id, prev_station_id, next_next_sotation_id);


                    // Next_station_id(d) lists the neighbours in direction d; the first entry
                    // decides whether the button is shown, and the remaining entries only add
                    // secondary labels.
                    int[] next0 = info.Next_station_id(0);

                    if (op.pUseTrainCard != null) {         // 路線移動は先に実施している。
                        // With a train card, the first neighbour is taken from pNextStationId for
                        // this direction instead of from the station record.
                        next0[0] = pNextStationId[0];
                        useCardRoute = true;
                    }
                    // The first neighbour is then passed through CheckStationIdCorrection for this
                    // player and direction, so its result is what decides the button.
                    next0[0] = CheckStationIdCorrection(cSystem.CharacterMgr.OperatePlayerIndex, next0[0], 0);

                    for (int i = 0; i < next0.Length; i++) {
                        if (i == 0) {
                            // A first entry of 0 or less, or one with no record, hides the button.
                            if (next0[i] > 0) {
                                cServerConnectManager.cStationData dbInfo = cSystem.DatabaseMgr.GetStationInfo(next0[i]);
                                if (dbInfo != null) {
                                    SetNextStationText(dbInfo, 0, true, enableStopCard);
                                    hide_btn[0] = true;
                                    m_MoveOkFlag[0] = true;

                                    moveUp.SafeSetActivate(flag);
                                } else {
                                    moveUp.SafeSetActivate(false);
                                }
                            } else {
                                moveUp.SafeSetActivate(false);
                            }
                        } else {
                            cServerConnectManager.cStationData dbInfo = cSystem.DatabaseMgr.GetStationInfo(next0[i]);
                            if (dbInfo != null) {
                                SetNextStationText(dbInfo, 0, false, enableStopCard);
                            }
                        }
                        // Only the up direction stops after its first entry on a card route, so
                        // with a card the up button gets no secondary labels while the other three
                        // still list theirs.
                        if (useCardRoute) {
                            break;
                        }
                    }

                    // Down, left and right below follow the same steps with direction indices 1, 2
                    // and 3.
                    int[] next1 = info.Next_station_id(1);
                    if (op.pUseTrainCard != null) {         // 路線移動は先に実施している。
                        next1[0] = pNextStationId[1];
                    }
                    next1[0] = CheckStationIdCorrection(cSystem.CharacterMgr.OperatePlayerIndex, next1[0], 1);

                    for (int i = 0; i < next1.Length; i++) {
                        if (i == 0) {
                            if (next1[i] > 0) {
                                cServerConnectManager.cStationData dbInfo = cSystem.DatabaseMgr.GetStationInfo(next1[i]);
                                if (dbInfo != null) {
                                    SetNextStationText(dbInfo, 1, true, enableStopCard);
                                    hide_btn[1] = true;
                                    m_MoveOkFlag[1] = true;

                                    moveDown.SafeSetActivate(flag);
                                } else {
                                    moveDown.SafeSetActivate(false);
                                }
                            } else {
                                moveDown.SafeSetActivate(false);
                            }
                        } else {
                            cServerConnectManager.cStationData dbInfo = cSystem.DatabaseMgr.GetStationInfo(next1[i]);
                            if (dbInfo != null) {
                                SetNextStationText(dbInfo, 1, false, enableStopCard);
                            }
                        }
                    }

                    int[] next2 = info.Next_station_id(2);
                    if (op.pUseTrainCard != null) {         // 路線移動は先に実施している。
                        next2[0] = pNextStationId[2];
                    }
                    next2[0] = CheckStationIdCorrection(cSystem.CharacterMgr.OperatePlayerIndex, next2[0], 2);

                    for (int i = 0; i < next2.Length; i++) {
                        if (i == 0) {
                            if (next2[i] > 0) {
                                cServerConnectManager.cStationData dbInfo = cSystem.DatabaseMgr.GetStationInfo(next2[i]);
                                if (dbInfo != null) {
                                    SetNextStationText(dbInfo, 2, true, enableStopCard);
                                    hide_btn[2] = true;
                                    m_MoveOkFlag[2] = true;

                                    moveLeft.SafeSetActivate(flag);
                                } else {
                                    moveLeft.SafeSetActivate(false);
                                }
                            } else {
                                moveLeft.SafeSetActivate(false);
                            }
                        } else {
                            cServerConnectManager.cStationData dbInfo = cSystem.DatabaseMgr.GetStationInfo(next2[i]);
                            if (dbInfo != null) {
                                SetNextStationText(dbInfo, 2, false, enableStopCard);
                            }
                        }
                    }

                    int[] next3 = info.Next_station_id(3);
                    if (op.pUseTrainCard != null) {         // 路線移動は先に実施している。
                        next3[0] = pNextStationId[3];
                    }
                    next3[0] = CheckStationIdCorrection(cSystem.CharacterMgr.OperatePlayerIndex, next3[0], 3);

                    for (int i = 0; i < next3.Length; i++) {
                        if (i == 0) {
                            if (next3[i] > 0) {
                                cServerConnectManager.cStationData dbInfo = cSystem.DatabaseMgr.GetStationInfo(next3[i]);
                                if (dbInfo != null) {
                                    SetNextStationText(dbInfo, 3, true, enableStopCard);
                                    hide_btn[3] = true;
                                    m_MoveOkFlag[3] = true;

                                    moveRight.SafeSetActivate(flag);
                                } else {
                                    moveRight.SafeSetActivate(false);
                                }
                            } else {
                                moveRight.SafeSetActivate(false);
                            }
                        } else {
                            cServerConnectManager.cStationData dbInfo = cSystem.DatabaseMgr.GetStationInfo(next3[i]);
                            if (dbInfo != null) {
                                SetNextStationText(dbInfo, 3, false, enableStopCard);
                            }
                        }
                    }
                }
            }
            // The stop button is shown here whenever flag is set, even when no station was found.
            moveStop.SafeSetActivate(flag);
        }

        // とりあえずTRUEの場合２重化防止
        if (flag) {
            // Skipped at a branch stop. A non-empty up card list whose first card is S_Exp, or
            // whose flag is already set, sets m_AvailableCardMoveFlag[0] and shows the button;
            // nothing in this method clears that flag, so the button stays available on later
            // calls.
            if (this.m_AvailableCardMoveUp.Count > 0 && !cSystem.CharacterMgr.WaitBranch()) {
                if (this.m_AvailableCardMoveFlag[0] || this.m_AvailableCardMoveUp.ElementAt( 0).Value.card_type == (int)TRAIN.CardType.S_Exp) {   // 技カード
                    this.m_AvailableCardMoveFlag[0] = true;
                    moveUp.SafeSetActivate(flag);
                    if (!hide_btn[0]) {
                        // Only when no main label was set above does the card's target station,
                        // m_CardMoveUpStation, get the label, with the stop card enabled.
                        cServerConnectManager.cStationData info = cSystem.DatabaseMgr.GetStationInfo(this.m_CardMoveUpStation);
                        if (info != null) {
                            SetNextStationText(info, 0, true, true);
                        }
                    }
                }
            }

            // Same card check for down, then left and right, each with its own dictionary, flag
            // slot and target station.
            if (this.m_AvailableCardMoveDown.Count > 0 && !cSystem.CharacterMgr.WaitBranch()) {
                if (this.m_AvailableCardMoveFlag[1] || this.m_AvailableCardMoveDown.ElementAt(0).Value.card_type == (int)TRAIN.CardType.S_Exp) {   // 技カード
                    this.m_AvailableCardMoveFlag[1] = true;
                    moveDown.SafeSetActivate(flag);
                    if (!hide_btn[1]) {
                        cServerConnectManager.cStationData info = cSystem.DatabaseMgr.GetStationInfo(this.m_CardMoveDownStation);
                        if (info != null) {
                            SetNextStationText(info, 1, true, true);
                        }
                    }
                }
            }

            if (this.m_AvailableCardMoveLeft.Count > 0 && !cSystem.CharacterMgr.WaitBranch()) {
                if (this.m_AvailableCardMoveFlag[2] || this.m_AvailableCardMoveLeft.ElementAt(0).Value.card_type == (int)TRAIN.CardType.S_Exp) {   // 技カード
                    this.m_AvailableCardMoveFlag[2] = true;
                    moveLeft.SafeSetActivate(flag);
                    if (!hide_btn[2]) {
                        cServerConnectManager.cStationData info = cSystem.DatabaseMgr.GetStationInfo(this.m_CardMoveLeftStation);
                        if (info != null) {
                            SetNextStationText(info, 2, true, true);
                        }
                    }
                }
            }

            if (this.m_AvailableCardMoveRight.Count > 0 && !cSystem.CharacterMgr.WaitBranch()) {
                if (this.m_AvailableCardMoveFlag[3] || this.m_AvailableCardMoveRight.ElementAt(0).Value.card_type == (int)TRAIN.CardType.S_Exp) {   // 技カード
                    this.m_AvailableCardMoveFlag[3] = true;
                    moveRight.SafeSetActivate(flag);
                    if (!hide_btn[3]) {
                        cServerConnectManager.cStationData info = cSystem.DatabaseMgr.GetStationInfo(this.m_CardMoveRightStation);
                        if (info != null) {
                            SetNextStationText(info, 3, true, true);
                        }
                    }
                }
            }
        }
    }

    //////////////////////////////////////////////////////////////////////
    // 移動戻すボタン
    //////////////////////////////////////////////////////////////////////
    public void SetMoveResetActive(bool flag) {
        // Shows or hides both reset buttons together and mirrors flag into
        // cSystem.m_TrainResetFlag.
        GameObject moveReset = this.pMaingameUI.go(cMaingameUI.eUIType.TrainMoveButtonReset);
        moveReset.SafeSetActivate(flag);

        GameObject moveReset2 = this.pMaingameUI.go(cMaingameUI.eUIType.TrainMoveButtonReset2);
        moveReset2.SafeSetActivate(flag);

        cSystem.m_TrainResetFlag = flag;

        // This method only ever raises m_ResetUpdateFlag and never lowers it.
        if (flag) {
            cSystem.m_ResetUpdateFlag = flag;
        }

        // The remaining steps apply only in OperateTurn or UseTrain and not during a deck warp.
        if (_PlayMakerFSM.Fsm.ActiveStateName == "OperateTurn" || _PlayMakerFSM.Fsm.ActiveStateName == "UseTrain") {
            if (!m_DeckWarpFlag) {
                if (cSystem.CharacterMgr.IsMyOperate) {
                    // For the local operator the roulette and turn-effect buttons are the inverse
                    // of the reset buttons, so only one of the two sets is visible.
                    GameObject btnRoulette = this.pMaingameUI.go(cMaingameUI.eUIType.Button_roulette);
                    btnRoulette.SafeSetActivate(!flag);

                    GameObject btnEfTurnButton = this.pMaingameUI.go(cMaingameUI.eUIType.ef_turn_btn);
                    btnEfTurnButton.SafeSetActivate(!flag);

                    if (flag) {
                        // Random.Range with int bounds excludes the maximum, so rand is 0 or 1 and
                        // each voice line plays about half the time; m_gogoVoice is reset
                        // afterwards.
                        int rand = UnityEngine.Random.Range(0, 2);
                        if (rand == 0) {
                            this.PlayVoiceSe(eVoiceType.Voice_1488);
                        } else {
                            this.PlayVoiceSe(eVoiceType.Voice_1489);
                        }
                        this.m_gogoVoice = 0;
                    }
                }
                // This alighting button is Button_alighting, not the Button_alighting2 used in
                // SetMoveButtonActive; it is hidden when the operator is not local or relay is on.
                if (cSystem.CharacterMgr.IsMyOperate == false || m_RelyFlag) {
                    GameObject btnAlighting = this.pMaingameUI.go(cMaingameUI.eUIType.Button_alighting);
                    btnAlighting.SafeSetActivate(false);
                } else {
                    int player_index = cSystem.CharacterMgr.OperatePlayerIndex;
                    cPlayer player_info = cSystem.CharacterMgr.Player(player_index);

                    // Recomputes the alighting state for the station at the player's tile; when no
                    // train card is in use the button is left as it was.
                    int NextLine = GetNextLine(player_info.pMapPos);
                    cServerConnectManager.cStationData info = cSystem.DatabaseMgr.GetStationInfo(NextLine);
                    CheckAlighting(cSystem.CharacterMgr.OperatePlayerIndex, NextLine);

                    if (player_info.pUseTrainCard != null) {
                        GameObject btnAlighting = this.pMaingameUI.go(cMaingameUI.eUIType.Button_alighting);
                        btnAlighting.SafeSetActivate(true);

                        // With an S_Exp card on a station that belongs to exactly one route, the
                        // button is hidden again if that route id appears in the
                        // underscore-separated S_EXP_ROUTES common setting.
                        if (player_info.pUseTrainCardType == (int)TRAIN.CardType.S_Exp && info != null && info.Routes_ids().Length == 1) {
                            // 出発2回目、上野-新宿=> 始発SPは降車ボタン消す。
                            int[] ids = SplitStation(cSystem.DatabaseMgr.GetMstCommons("S_EXP_ROUTES").value);
                            if (Array.IndexOf(ids, info.Routes_ids().ElementAt(0)) >= 0) {
                                btnAlighting.SafeSetActivate(false);
                            }
                        }
                    }
                }
            }
        }
    }

    //////////////////////////////////////////////////////////////////////
    // ターン時間制限
    //////////////////////////////////////////////////////////////////////
    public void SetTurnTimeLimitActive(bool flag, float time) {
        // Shows or hides the time-limit widget and stores the limit; m_bTimeLimitStop is always
        // the inverse of flag.
        GameObject limit = this.pMaingameUI.go(cMaingameUI.eUIType.TurnTimeLimit);
        limit.SafeSetActivate(flag);
        this.m_TimeLimitFixed = time;
        this.m_bTimeLimitStop = (flag == false) ? true : false;
    }
    
    //////////////////////////////////////////////////////////////////////
    // 目的地移動
    //////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 目的地移動
    /// </summary>
    /// <param name="station_id"></param>
    /// <param name="player_id">-1以外：対象のプレイヤーのいる駅-transfer_station-target目的地 -1かつset_targetがtrue吸い込みは操作プレイヤーに行われる</param>
    /// <param name="prev_station"></param>
    /// <param name="set_target"></param>
    /// <returns></returns>
    public int SetTransferStation2(int station_id, int player_id = -1, int prev_station = 0, bool set_target = true) {
        // Returns 0 when the start already equals station_id, -9999 when the operating player's
        // start tile is 100 or below, and otherwise the path cost to station_id.
        int cost = -9999;

        int curr_station_id = 0;

        // A negative player_id or the operating player's own index takes this path, which reads
        // and can rebuild the cached transfer graph m_TransferNodeP.
        if (player_id < 0 || player_id == cSystem.CharacterMgr.OperatePlayerIndex) {
            // 操作プレイヤー（もしくはプレイヤー指定なし。）
            player_id = cSystem.CharacterMgr.OperatePlayerIndex;
            curr_station_id = GetNextLine(cSystem.CharacterMgr.Player(player_id).pMapPos);  // 分岐停車中の場合の分岐駅または現在の移動先の駅
            // A positive prev_station replaces the start taken from the player's tile.
            if (prev_station > 0) {
                curr_station_id = prev_station;
            }

            if (curr_station_id == station_id) {            // 目的駅到達
                return 0;
            }
            if (curr_station_id > 100) {
                // The cache is rebuilt only when the start or the goal is missing from it; it is
                // cleared and recomputed from the start over every quest destination plus the
                // start and the goal, so later calls between those stations reuse it.
                if (!m_TransferNodeP.ContainsKey(curr_station_id) || !m_TransferNodeP.ContainsKey(station_id)) {
                    cPreferenceManager.cGameDataInfo.cQuestStartInfo qt_info = cSystem.PrefMgr.GameData.QuestInfo;

                    List<int> transfer_targets = new List<int>();   // 移動駅を確保しておく。
                    for (int i = 0; i < qt_info.Destination.Length; i++) {
                        transfer_targets.Add(qt_info.Destination[i]);
                    }
                    transfer_targets.Add(curr_station_id);
                    transfer_targets.Add(station_id);

                    m_TransferNodeP.Clear();
                    Get目的地距離(curr_station_id, transfer_targets.ToArray(), true);
                }

                // With set_target, the first node on the path from start to goal becomes the
                // operating player's target, together with the route it is reached by; a negative
                // first node leaves the target unchanged.
                if (set_target) {
                    int[] nodes_prev = Get目的地経路(curr_station_id, station_id);
                    Debug.Log("次の経由を目的地を目標としてセット " + nodes_prev[0] + " " + curr_station_id);
                    if (nodes_prev[0] >= 0) {
                        cSystem.CharacterMgr.Player(player_id).SetTargetStation(m_TransferNodeP[nodes_prev[0]].stationId, m_TransferNodeP[nodes_prev[0]].preRouteId);
                    }
                }
                // The dictionary indexer throws KeyNotFoundException if the goal is absent, so
                // this relies on the rebuild above having added it.
                cost = m_TransferNodeP[station_id].cost;
            }
        } else {
            // 操作プレイヤー以外
            if (player_id > 100) { 
                // プレイヤーではない。
                curr_station_id = player_id;
                // A player_id above 100 is taken as a starting station id rather than a player;
                // the index then switches to the operating player, and since the start is already
                // set the tile lookup below is skipped.
                player_id = cSystem.CharacterMgr.OperatePlayerIndex;
            }
            if (curr_station_id == 0) {
                curr_station_id = GetNextLine(cSystem.CharacterMgr.Player(player_id).pMapPos);
            }
            // Other players get a one-off distance query to just this station with the last
            // argument false, and no target is set; the cost is the first element of the result.
            int[] dest = new int[] { station_id };
            int [] ary = Get目的地距離(curr_station_id, dest, false);                 // 交通経路からの乗降車 目的地移動不要
            cost = ary[0];
        }

        return 
            cost;
    }

    /////////////////////////////////////////////////////////////////////////////
    // プレイヤー用移動ボタン
    /////////////////////////////////////////////////////////////////////////////
    public cServerConnectManager.cStationData GetNextStation(int x, int y, int idxDir) {
        // Follows the track from (x, y) in direction idxDir (0 up, 1 down, 2 left, 3 right) and
        // returns the first station record met, or null if the walk hits an unknown code or the
        // 10000-step guard trips.
        int d = 0;

        for (; ; ) {
            d++;
            if (d > 10000) {
                Debug.LogError("エラー。 :" + x + " " + y);
                break;
            }

            int next_line = this.GetNextLine(x, y);
            // Codes 50 to 70 are read as the code 50 lower, so 53 is handled like 3.
            if (next_line >= 50 && next_line <= 70) {
                next_line -= 50;
            }
            // A code above 100 is looked up as a station id; if no record exists the code matches
            // none of the tile cases below and the walk stops.
            if (next_line > 100) {
                Debug.Log("次の駅検索：" + next_line);
                cServerConnectManager.cStationData info = cSystem.DatabaseMgr.GetStationInfo(next_line);
                if (info != null) {
                    return info;
                }
            }

            // A vertical tile moves up only when heading up and down otherwise; a horizontal tile
            // moves left only when heading left and right otherwise.
            if (next_line == 1 || (8 <= next_line && next_line <= 11)) {   // 上下
                if (idxDir == 0) {
                    y--;
                } else {
                    y++;
                }
            } else if (next_line == 2 || (MAP_ALL_SIZE_X_MAX <= next_line && next_line <= 15)) {   // 左右
                if (idxDir == 2) {
                    x--;
                } else {
                    x++;
                }
            } else if (next_line == 3) {
                if (idxDir == 0) {
                    y--;
                } else if (idxDir == 1) {
                    y++;
                } else if (idxDir == 2) {
                    x--;
                } else if (idxDir == 3) {
                    x++;
                }
            } else if (next_line == 4) {    // ⅃>
                if (idxDir == 1) {
                    x++;
                    idxDir = 3;
                } else {
                    y--;
                    idxDir = 0;
                }
            } else if (next_line == 5) {    // L->
                if (idxDir == 0) {
                    x++;
                    idxDir = 3;
                } else {
                    y++;
                    idxDir = 1;
                }
            } else if (next_line == 6) {    // <L
                if (idxDir == 1) {
                    x--;
                    idxDir = 2;
                } else {
                    y--;
                    idxDir = 0;
                }
            } else if (next_line == 7) {    // <７
                if (idxDir == 0) {
                    x--;
                    idxDir = 2;
                } else {
                    y++;
                    idxDir = 1;
                }
            } else {
                // Any other code, including 0 for a tile outside the loaded sections, ends the
                // walk.
                break;
            }
        }

        return null;
    }
    /////////////////////////////////////////////////////////////////////////////
    public string GetNextStation(int x, int y, int index, string str_station) {
        string ret_str = str_station;   // 今のとこ不要かもしれないが、再帰呼び出しと、複数経路対応考慮し、駅ID列にする。
        // Same walk as the overload above but collecting station ids: the result is str_station
        // with each found id appended after an underscore, and junction tiles split the search.
        // Each recursive call has its own 1000-step counter.
        int d = 0;
        for (; ; ) {
            d++;
            if (d > 1000) {
                Debug.LogError("エラー。 :" + str_station);
                break;
            }

            int next_line = this.GetNextLine(x, y);

            if (50 <= next_line && next_line <= 70) {
                next_line -= 50;
            }
            if (next_line > 100) {
                cServerConnectManager.cStationData info = cSystem.DatabaseMgr.GetStationInfo(next_line);
                if (info != null) {
                    // The separator is added only when something is already collected, so ""
                    // becomes "120" and then "120" becomes "120_135".
                    if (ret_str.Length > 0) {
                        ret_str += "_";
                    }
                    ret_str += info.id;
                    return ret_str;
                }
            }

            if (next_line == 1) {   // 上下
                if (index == 0) {
                    y--;
                } else {
                    y++;
                }
            } else if (next_line == 2) {   // 左右
                if (index == 2) {
                    x--;
                } else {
                    x++;
                }
            } else if (next_line == 3) {
                if (index == 0) {
                    y--;
                } else if (index == 1) {
                    y++;
                } else if (index == 2) {
                    x--;
                } else if (index == 3) {
                    x++;
                }
            } else if (next_line == 4) {    // ⅃>
                if (index == 1) {
                    x++;
                    index = 3;
                } else {
                    y--;
                    index = 0;
                }
            } else if (next_line == 5) {    // L->
                if (index == 0) {
                    x++;
                    index = 3;      // 右
                } else {
                    y++;
                    index = 1;      // 下
                }
            } else if (next_line == 6) {    // <L
                if (index == 1) {
                    x--;
                    index = 2;      // 左
                } else {
                    y--;
                    index = 0;      // 上
                }
            } else if (next_line == 7) {    // <７
                if (index == 0) {
                    x--;
                    index = 2;      // 左
                } else {
                    y++;
                    index = 1;      // 下
                }
            } else if (next_line == 8) {    // ⊥
                // Junction codes 8 to 15 pass straight through when entered along their through
                // direction; otherwise the walk forks into two recursive walks, each starting one
                // tile away, and chains their results so both branches' stations end up in the
                // string.
                if (index == 0 || index == 2) {
                    y--;
                    index = 0;      // 上
                } else {            // 左右からの時は３分岐
                    // Entering code 8 while heading right or down forks into a walk to the right
                    // and a walk downward; the right branch's ids come first in the string.
                    ret_str = this.GetNextStation(x + 1, y, 3, ret_str);
                    ret_str = this.GetNextStation(x, y + 1, 1, ret_str);
                    return ret_str;
                }
            } else if (next_line == 9) {    // T
                if (index == 1 || index == 2) {
                    y++;
                    index = 1;      // 下
                } else {            // 左右からの時は３分岐
                    ret_str = this.GetNextStation(x + 1, y, 3, ret_str);        // 右
                    ret_str = this.GetNextStation(x, y - 1, 0, ret_str);        // 上
                    return ret_str;
                }
            } else if (next_line == 10) {    // ⊤
                if (index == 0 || index == 3) {     // 上右
                    y--;
                    index = 0;      // 上
                } else {            // 右からの時は３分岐
                    ret_str = this.GetNextStation(x - 1, y, 2, ret_str);
                    ret_str = this.GetNextStation(x, y + 1, 1, ret_str);
                    return ret_str;
                }
            } else if (next_line == 11) {    // ⊣
                if (index == 1 || index == 3) {
                    y++;
                    index = 1;      // 下
                } else {            // 右からの時は３分岐
                    ret_str = this.GetNextStation(x - 1, y, 2, ret_str);
                    ret_str = this.GetNextStation(x, y - 1, 0, ret_str);
                    return ret_str;
                }
            } else if (next_line == 12) {    // ⊦
                if (index == 3 || index == 0) {     // 右上
                    x++;
                    index = 3;      // 右
                } else {            // 右からの時は３分岐
                    ret_str = this.GetNextStation(x - 1, y, 2, ret_str);
                    ret_str = this.GetNextStation(x, y + 1, 1, ret_str);
                    return ret_str;
                }
            } else if (next_line == 13) {   // ⊢
                if (index == 2 || index == 0) {
                    x--;
                    index = 2;      // 左
                } else {            // 左からの時は３分岐
                    ret_str = this.GetNextStation(x + 1, y, 3, ret_str);
                    ret_str = this.GetNextStation(x, y + 1, 1, ret_str);
                    return ret_str;
                }
            } else if (next_line == 14) {   // ]-
                if (index == 3 || index == 1) {
                    x++;
                    index = 3;      // 右
                } else {            // 右からの時は３分岐
                    ret_str = this.GetNextStation(x - 1, y, 2, ret_str);
                    ret_str = this.GetNextStation(x, y - 1, 0, ret_str);
                    return ret_str;
                }
            } else if (next_line == 15) {   // -[
                if (index == 2 || index == 1) {
                    x--;
                    index = 2;      // 左
                } else {            // 右からの時は３分岐
                    ret_str = this.GetNextStation(x + 1, y, 3, ret_str);
                    ret_str = this.GetNextStation(x, y - 1, 0, ret_str);
                    return ret_str;
                }
            } else {
                break;
            }
        }

        // Reached after the step guard, an unknown code or a station code with no record; the ids
        // gathered so far, possibly just str_station, are returned.
        return ret_str;
    }

    /////////////////////////////////////////////////////////////////////////////
    //
    //  汎用処理
    //
    /////////////////////////////////////////////////////////////////////////////
    public int GetNextLine(int x, int y) {
        // Coordinates are global tile positions split into 100x100 sections: x / 100 and y / 100
        // pick the slot in m_MapIndexData, x % 100 and y % 100 the tile inside that section. For x
        // = 250 and y = 130 the slot is 1 * MAP_ALL_SIZE_X_MAX + 2 and the tile index is 30 * 100
        // + 50 = 3050.
        int NextLine = 0;

        int ix = (x / 100);
        int iy = (y / 100);
        int ix2 = (x % 100);
        int iy2 = (y % 100);
        int section = m_MapIndexData[iy * MAP_ALL_SIZE_X_MAX + ix];

        // A negative section index yields 0, which both track walkers treat as the end of the
        // track.
        if (section >= 0) {
            NextLine = m_MapData[section][(iy2 * 100) + ix2];
        }
        return NextLine;
    }
    public int GetNextLine(XYs32 xy) {
        return GetNextLine(xy.x, xy.y);
    }

    /////////////////////////////////////////////////////////////////////////////
    // 乱数取得
    /////////////////////////////////////////////////////////////////////////////
    public int GetRandomTable(int max, bool zero_flag = true) {
        // Scans the shared table circularly from m_RandomTableCount and returns the first entry
        // below max, skipping zeros when zero_flag is false; the cursor is left just past the
        // returned entry, so consecutive calls consume the table in order.
        int rand = 0;
        for (; ; ) {
            if (zero_flag == false && this.m_RandomTable[m_RandomTableCount] == 0) {
                this.m_RandomTableCount = (this.m_RandomTableCount + 1) % this.m_RandomTable.Length;
                continue;
            }
            if (this.m_RandomTable[m_RandomTableCount] < max) {
                break;
            }
            this.m_RandomTableCount = (this.m_RandomTableCount + 1) % this.m_RandomTable.Length;
        }

        // Example: table {5, 0, 2}, cursor 0, max 3, zero_flag false: 5 is too large, 0 is
        // skipped, 2 is returned and the cursor wraps to 0.
        rand = this.m_RandomTable[m_RandomTableCount];
        this.m_RandomTableCount = (this.m_RandomTableCount + 1) % this.m_RandomTable.Length;
        return rand;
    }

    /////////////////////////////////////////////////////////////////////////////
}
