/*
 * Works out which held arrow train cards can carry the operating player onward from a given
 * station in each of four directions, then runs the pop-up that lists those cards and applies the
 * chosen one. GetAvailableCardList rebuilds several scene fields: the per-direction card
 * dictionaries, their favourite-flag dictionaries and the first destination stop for each
 * direction. SetUseTrainCardIcon reads one direction's dictionary to build icons and saves its
 * keys in m_AvailableCardMoveList, which the paging handler walks and the next
 * GetAvailableCardList call compares against. Picking an icon runs OnClickUseTrainCardIcon, which
 * removes the icons, applies the card, sends Photon RPCs to the other players when this client is
 * the sender, and moves the train. The list must therefore be built before the pop-up is opened
 * for a direction.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

using System.Linq;


using System.Collections.Generic;

/// <summary>
/// Scene-07.メインゲーム
/// </summary>
public partial class cSceneMaingame : cScene {

    /// <summary> 矢印カード -> 指定カード -> IDリスト </summary>
    /// <param name="station_id"> 駅ID </param>
    public int[] GetAvailableCardList(int station_id)
    {
        // The operating player's index selects the player object, the saved per-player game data
        // and, further down, whose favourite flags and current station are used.
        int player_index = cSystem.CharacterMgr.OperatePlayerIndex;
        cPlayer player = cSystem.CharacterMgr.Player(player_index);

        cPreferenceManager.cGameDataInfo.cPlayerInfo player_data = cSystem.PrefMgr.GameData.PlayerInfo[player_index];

        // dicFavoriteFlag maps a card_id to the id of the one held card chosen to stand for it,
        // and its values become the return array. dicFavoriteLockFlag holds that chosen card's
        // favorite_flag and is filled only while the operating player is the local user.
        Dictionary<int, int> dicFavoriteFlag = new Dictionary<int, int>();
        Dictionary<int, int> dicFavoriteLockFlag = new Dictionary<int, int>();

        // 上記のカードを移動先の方向を洗い替え
        m_AvailableCardMoveUp.Clear();
        // Every direction result is cleared before the early null return, so a call that bails out
        // still leaves no cards or stations from an earlier station. Each *Station field later
        // holds the stop reached by the first card found for that direction, with 0 meaning none.
        m_CardMoveUpStation = 0;
        m_AvailableCardMoveDown.Clear();
        m_CardMoveDownStation = 0;
        m_AvailableCardMoveLeft.Clear();
        m_CardMoveLeftStation = 0;
        m_AvailableCardMoveRight.Clear();
        m_CardMoveRightStation = 0;

        m_AvailableCardMoveUpLock.Clear();

        m_AvailableCardMoveDownLock.Clear();

        m_AvailableCardMoveLeftLock.Clear();

        m_AvailableCardMoveRightLock.Clear();


        // 矢印カードを使用中は除外(連続で矢印カード使用不可コンプ施策)
        if (player.pUseTrainCard != null)
        {
            // A card already in use yields null rather than an empty array, so callers must check
            // for null; the direction dictionaries are already empty at this point.
            return null;
        }

        // trainCardList is filled only on the NPC branch; a player with a nonzero user_id reads
        // cards from the local UserCard data instead.
        int useCardNum = 0;
        int[] trainCardList = null;
        // NPCかユーザーかで保持カードを分ける
        if (player_data.Status.NPC() != null)
        {
            //サーバーバージョンのバージョンチェック
            if(cVersionCheck.CheckVersionTarget("1.1.8",cSystem.m_serverVersion) >= 0)
            {
                //NPC生成時に覚えたユーザーIDから所持カードを取得
                if (player_data.Status.origin_user_id > 0)
                {
                    // Starting from an empty array means that if no room member has the NPC's
                    // origin_user_id, the NPC ends up with no cards and the main loop adds
                    // nothing.
                    trainCardList = new int[0];
                    // The NPC's hand is the deck that the matching room member publishes in its
                    // Photon custom properties, matched by comparing that member's "ID" property
                    // with origin_user_id.
                    for (int listPlayer = 0; listPlayer < cSystem.MultiPlayMgr.m_pListPlayer.Count; listPlayer++)
                    {
                        cMultiPlayManager.cMultiPlayer pAir_work = cSystem.MultiPlayMgr.m_pListPlayer[listPlayer];
                        if (
                            (pAir_work.Player != null) && 
                            ((int)(System.Int32)pAir_work.Player.CustomProperties["ID"] == player_data.Status.origin_user_id)
                        )
                        {
                            // The card list is read from the Photon custom property of the player
                            // whose "ID" matches the user this NPC was created from. If no one
                            // matches, trainCardList stays empty.
                            string deckInfo = (string)(System.String)(pAir_work.Player.CustomProperties["CardHolding"]);
                            // The CardHolding string is parsed with SplitStation, the same parser
                            // used for station lists. An empty string gives a one-element array
                            // holding id 0 rather than an empty array.
                            if(deckInfo.Length > 0)
                            {
                                int[] deckIds = SplitStation(deckInfo);
                                trainCardList = deckIds;
                            }
                            else
                            {
                                int[] deckIds = new int[1];
                                trainCardList = deckIds;
                            }
                            // Only the first member whose ID matches is used.
                            break;//ループを抜ける
                        }
                    }
                }
                else
                {
                    // An NPC with no originating user takes its deck from the database entry for
                    // npc_deck_id.
                    cServerConnectManager.cNpcUserDeckData npcinfo = cSystem.DatabaseMgr.GetNPCDeckInfo(player_data.Status.NPC().npc_deck_id);
                    trainCardList = cServerConnectManagerExt.Train_card_ids(npcinfo);
                }
            }
            else
            {
                // When the server version check fails, the database deck is used even if
                // origin_user_id is set.
                cServerConnectManager.cNpcUserDeckData npcinfo = cSystem.DatabaseMgr.GetNPCDeckInfo(player_data.Status.NPC().npc_deck_id);
                trainCardList = cServerConnectManagerExt.Train_card_ids(npcinfo);
            }
        }

        bool npcflag = false;
        // A nonzero user_id always takes the local user card data, so trainCardList is indexed
        // only when user_id is 0. npcflag then tells each loop step which source to read.
        if (player_data.Status.user_id != 0)
        {
            useCardNum = cSystem.PrefMgr.UserData.UserCard.Data.Length;

        }
        else
        {
            useCardNum = trainCardList.Length;
            npcflag = true;
        }

        // 移動可否の判定の洗い替え
        bool[] cardMoveflag = new bool[4];
        // cardMoveflag[d] becomes true once a favourite card of the local user reaches direction
        // d. It is used only at the end, in lock mode, to close directions that have no favourite.
        ick.Ary.Fill(cardMoveflag, false);

        // Each held card is filtered by type bans, room rules and CheckPower, then matched against
        // station_id along its route.
        for (int j = 0; j < useCardNum; j++)
        {
            int trainCardId = 0;
            if (!npcflag)
            {
                trainCardId = cSystem.PrefMgr.UserData.UserCard.Data[j].train_card_id;
            }
            else
            {
                trainCardId = trainCardList[j];
            }

            cServerConnectManager.cTrainCardData train_info = cSystem.DatabaseMgr.GetTrainInfo(trainCardId);
            // Ids with no train data are skipped. Local cards whose stop list is the single entry
            // "0" are skipped as well.
            if (train_info == null)
                continue;

            // 駅1駅は矢印カード以外を除外する
            if (train_info.card_type == (int)TRAIN.CardType.Local && train_info.stop_station_ids.Equals("0"))
                continue;


            // カードの使用禁止状態かどうかを確認する
            if (player_data.Status.NotUseCard[train_info.card_type] > 0)
            {
                // NotUseCard is indexed by card_type, and any positive value blocks every card of
                // that type for this player.
                continue;
            }

            //マルチプレイ中でマルチプレイのルールで使えないカードだった場合は除外する
            if (
                cSystem.MultiPlayMgr.IsMultiMode
                || cSystem.MultiPlayMgr.IsMultiSolo
            )
            {
                // In multi modes, the room's m_nLimited bits ban card types independently: 0x01
                // bans Exp, 0x02 bans L_Exp and 0x04 bans S_Exp. For example, m_nLimited 0x05
                // drops Exp and S_Exp cards but keeps L_Exp.
                if (
                    train_info.card_type == (int)TRAIN.CardType.Exp
                    &&
                    (cSystem.MultiPlayMgr.roomParam.m_nLimited & 0x01) == 0x01
                   )
                {
                    continue;
                }
                if (
                    train_info.card_type == (int)TRAIN.CardType.L_Exp
                    &&
                    (cSystem.MultiPlayMgr.roomParam.m_nLimited & 0x02) == 0x02
                   )
                {
                    continue;
                }
                if (
                    train_info.card_type == (int)TRAIN.CardType.S_Exp
                    &&
                    (cSystem.MultiPlayMgr.roomParam.m_nLimited & 0x04) == 0x04
                   )
                {
                    continue;
                }
            }

            // 使用できるカードならリストへ追加
            bool enable = CheckPower(player_index, train_info);
            // Route matching runs only for cards that CheckPower accepts for this player.
            if (enable)
            {
                // 停車駅
                int[] stopIds = cServerConnectManagerExt.Stop_station_ids(train_info);
                // stopIds lists where the card stops and passIds lists every station it runs
                // through in order. The code expects the stops to appear in passIds too, because
                // it searches passIds for station_id and for the neighbouring stops.
                int[] passIds = cServerConnectManagerExt.Via_station_ids(train_info);

                // These first hold the stop ids before and after station_id; from just before the
                // pass-list scan they are reset and reused for the stations adjacent to station_id
                // on the route.
                int preFixedIndex = 0;
                int nextFixedIndex = 0;

                // Only the first stop equal to station_id is handled, because the break at the end
                // of this block leaves the loop.
                for(int l = 0; l < stopIds.Length; l++)
                {
                    // stopSameCount is the 1-based occurrence of station_id among the stops up to
                    // l. preSameCount counts how often the previous stop appears up to l.
                    int stopSameCount = 0;
                    int preSameCount = 0;
                    if (station_id == stopIds[l])
                    {
                        // The first stop has no previous stop and the last has no next one, so
                        // those stay 0.
                        if(l > 0)
                            preFixedIndex = stopIds[l - 1];
                        if (l < stopIds.Length - 1)
                            nextFixedIndex = stopIds[l + 1];


                        // The range is inclusive of l, so stopSameCount is at least 1.
                        for (int b = 0; b <= l; b++)
                        {
                            if(station_id == stopIds[b])
                            {
                                stopSameCount++;
                            }
                            if(preFixedIndex == stopIds[b])
                            {
                                preSameCount++;
                            }
                        }

                        int stopIndex = 0;
                        int passIndex = 0;
                        int offset = 0;

                        // This turns "nth stop at station_id" into "which occurrence of station_id
                        // in passIds". Visits to station_id before the previous stop has been
                        // passed preSameCount times are pass-throughs, and the ones beyond the
                        // stops already counted raise offset instead of stopIndex.
                        if (preFixedIndex > 0)
                        {
                            //このカードの通過する駅を回数分（停まる回数分）
                            for (int i = 0; i < passIds.Length; i++)
                            {
                                if (preFixedIndex == passIds[i])
                                {
                                    passIndex++;
                                }
                                if (station_id == passIds[i])
                                {
                                    // A visit before the required number of previous-stop
                                    // sightings is an earlier pass-through, unless it still
                                    // belongs to an earlier stop at the same station.
                                    if(passIndex < preSameCount)
                                    {
                                        if(stopIndex < stopSameCount - 1)
                                        {
                                            stopIndex++;
                                        }
                                        else
                                        {
                                            offset++;
                                        }
                                    }
                                    else
                                    {
                                        stopIndex++;
                                    }
                                }
                                
                                // The scan ends once every stop occurrence of station_id up to l
                                // has been matched in passIds.
                                if(stopIndex == stopSameCount)
                                {
                                    break;
                                }
                            }
                        }

                        // Example: stopIds [P,A,B], passIds [P,B,A,B], station_id B gives
                        // stopSameCount 1 and preSameCount 1. The B at position 1 comes before A,
                        // so offset becomes 1; the B at position 3 makes stopIndex 1 and ends the
                        // scan. stopSameCount becomes 2, which selects the second B in passIds.
                        stopSameCount += offset;


                        // A super express anywhere among the relay card types makes the card count
                        // as super express for route checks.
                        bool relayHasSuperExpress = false;
                        int[] relayCardTypes = SplitStation(train_info.relay_card_types);
                        if(System.Array.IndexOf(relayCardTypes, (int)TRAIN.CardType.S_Exp) >= 0)
                        {
                            relayHasSuperExpress = true;
                        }

                        // cardTypeFlag 2 is used for super express cards and 1 otherwise. It is
                        // passed to GetNextStationCourse, and relayCalcType below recomputes the
                        // same value for CheckStationIdCorrection.
                        int cardTypeFlag = 1;
                        if (train_info.card_type == (int)TRAIN.CardType.S_Exp || relayHasSuperExpress)
                        {
                            cardTypeFlag = 2;
                        }

                        // Several held cards can share a card_id. Only one is kept per card_id:
                        // the highest id wins, except that in lock mode for the local user a
                        // favourite wins over a non-favourite.
                        bool favoriteUpdate = false;
                        // The first card seen for a card_id is always taken.
                        if (dicFavoriteFlag.ContainsKey(train_info.card_id) == false)
                        {
                            dicFavoriteFlag[train_info.card_id] = train_info.id;

                            if(cSystem.CharacterMgr.IsMyOperate)
                            {
                                // The favourite flag is recorded only when the local user is
                                // operating, so NPC and remote turns never fill
                                // dicFavoriteLockFlag.
                                dicFavoriteLockFlag[train_info.card_id] = cSystem.PrefMgr.UserData.UserCard.Data[j].favorite_flag;
                            }


                            favoriteUpdate = true;
                        }
                        else if (dicFavoriteFlag[train_info.card_id] < train_info.id)
                        {
                            // A higher id replaces the kept card in lock mode only if the kept one
                            // is not a favourite or the new one is. For example, kept id 10 with
                            // favourite 1 and new id 12 with favourite 0 keeps id 10.
                            if(m_LockStatus && cSystem.CharacterMgr.IsMyOperate)
                            {
                                if (dicFavoriteLockFlag[train_info.card_id] == 0
                                    || cSystem.PrefMgr.UserData.UserCard.Data[j].favorite_flag == 1)
                                {
                                    dicFavoriteFlag[train_info.card_id] = train_info.id;
                                    dicFavoriteLockFlag[train_info.card_id] = cSystem.PrefMgr.UserData.UserCard.Data[j].favorite_flag;
                                    favoriteUpdate = true;
                                }
                            }
                            else
                            {
                                // Outside lock mode, or on another player's turn, the higher id
                                // simply wins.
                                dicFavoriteFlag[train_info.card_id] = train_info.id;
                                if (cSystem.CharacterMgr.IsMyOperate)
                                {
                                    dicFavoriteLockFlag[train_info.card_id] = cSystem.PrefMgr.UserData.UserCard.Data[j].favorite_flag;
                                }
                                favoriteUpdate = true;
                            }
                        }
                        else if (m_LockStatus && cSystem.CharacterMgr.IsMyOperate)
                        {
                            // In lock mode a lower or equal id still replaces a kept non-favourite
                            // when the new card is a favourite.
                            if (dicFavoriteLockFlag[train_info.card_id] == 0)
                            {
                                if (cSystem.PrefMgr.UserData.UserCard.Data[j].favorite_flag == 1)
                                {
                                    dicFavoriteFlag[train_info.card_id] = train_info.id;
                                    dicFavoriteLockFlag[train_info.card_id] = cSystem.PrefMgr.UserData.UserCard.Data[j].favorite_flag;
                                    favoriteUpdate = true;
                                }
                            }
                        }

                        // A card that loses to the kept duplicate adds nothing to the direction
                        // dictionaries. The winner was already written to dicFavoriteFlag before
                        // any direction check, so the returned ids include cards that pass through
                        // station_id even if no neighbour matches.
                        if (favoriteUpdate == false)
                        {
                            break;
                        }

                        // 移動先インデックスを初期化
                        preFixedIndex = 0;
                        // From here these hold the stations just before and after station_id in
                        // passIds, and the *Hidden pair takes a value when a Fixed slot is already
                        // filled.
                        nextFixedIndex = 0;

                        int preHiddenIndex = 0;
                        int nextHiddenIndex = 0;

                        // passCount is the 1-based occurrence of station_id in passIds; only the
                        // occurrence equal to stopSameCount is examined.
                        int passCount = 1;
                        for(int m = 0; m < passIds.Length; m++)
                        {
                            if (station_id == passIds[m])
                            {
                                if (stopSameCount == passCount)
                                {
                                    // The player's real position is saved here because the walks
                                    // below overwrite NowStation; it is restored once both walks
                                    // finish.
                                    int nowStation = player_data.Status.NowStation;
                                    // This walks backward from station_id toward the previous stop
                                    // stopIds[l-1], one segment at a time. Any segment where
                                    // GetNextStationCourse returns a negative course blocks that
                                    // neighbour.
                                    if (m > 0)
                                    {
                                        bool skip_enable = false;
                                        for (int index = m - 1; index >= 0; index--)
                                        {
                                            // NowStation is set to the start station of each
                                            // segment while its course is looked up.
                                            player_data.Status.NowStation = passIds[index + 1];
                                            int course = GetNextStationCourse(passIds[index + 1], passIds[index], cardTypeFlag);
                                            if(course < 0)
                                            {
                                                skip_enable = true;
                                                break;
                                            }
                                            if(stopIds[l - 1] == passIds[index])
                                            {
                                                break;
                                            }
                                        }
                                        // When the whole segment back to the previous stop is
                                        // passable, the station right before station_id on the
                                        // route becomes a valid neighbour.
                                        if(!skip_enable)
                                        {
                                            if (preFixedIndex == 0)
                                                preFixedIndex = passIds[m - 1];
                                            else
                                                preHiddenIndex = passIds[m - 1];
                                        }
                                    }
                                    // This mirrors the backward walk, going forward toward the
                                    // next stop stopIds[l+1].
                                    if (m < passIds.Length - 1)
                                    {
                                        bool skip_enable = false;
                                        for (int index = m + 1; index < passIds.Length; index++)
                                        {
                                            player_data.Status.NowStation = passIds[index - 1];
                                            int course = GetNextStationCourse(passIds[index - 1], passIds[index], cardTypeFlag);
                                            if (course < 0)
                                            {
                                                skip_enable = true;
                                                break;
                                            }
                                            if (stopIds[l + 1] == passIds[index])
                                            {
                                                break;
                                            }
                                        }
                                        if (!skip_enable)
                                        {
                                            if (nextFixedIndex == 0)
                                                nextFixedIndex = passIds[m + 1];
                                            else
                                                nextHiddenIndex = passIds[m + 1];
                                        }
                                    }
                                    // NowStation is restored whether or not a walk stopped early
                                    // on a blocked segment.
                                    player_data.Status.NowStation = nowStation;
                                }
                                passCount++;
                            }
                        }

                        // The station's map neighbours are checked in four directions, 0 to 3
                        // being up, down, left and right as the branch comments mark.
                        cServerConnectManager.cStationData stationData = cSystem.DatabaseMgr.GetStationInfo(station_id);
                        if (stationData != null)
                        {
                            // 上下左右へ処理分岐
                            for (int station_direction = 0; station_direction < 4; station_direction++)
                            {
                                // A direction can list several neighbour ids, and each one is
                                // tested.
                                int[] stationids = cServerConnectManagerExt.Next_station_id(stationData, station_direction);
                                for (int j2 = 0; j2 < stationids.Length; j2++)
                                {
                                    int relayCalcType = 1;
                                    if (train_info.card_type == (int)TRAIN.CardType.S_Exp
                                        || relayHasSuperExpress)
                                    {
                                        relayCalcType = 2;
                                    }
                                    // Each neighbour is corrected for the card's speed class
                                    // before matching, and the corrected value is written back
                                    // into the array. A result of 0 or less means no usable
                                    // neighbour.
                                    stationids[j2] = CheckStationIdCorrection(player_index, stationids[j2], station_direction, relayCalcType);
                                    if(stationids[j2] <= 0)
                                    {
                                        continue;
                                    }
                                    // 停車駅が移動可能先駅IDと一致している
                                    if (stationids[j2] == preFixedIndex || stationids[j2] == nextFixedIndex 
                                        || stationids[j2] == preHiddenIndex || stationids[j2] == nextHiddenIndex)
                                    {
                                        // A favourite card reaching this direction keeps the
                                        // direction open for the lock-mode filter at the end.
                                        if (cSystem.CharacterMgr.IsMyOperate 
                                            && cSystem.PrefMgr.UserData.UserCard.Data[j].favorite_flag > 0)
                                        {
                                            cardMoveflag[station_direction] = true;
                                        }
                                        // 通過駅(中継地点)を完成した駅に置き換え
                                        int offSetIndex = 0;
                                        // The recorded destination is the card's next stop, not
                                        // the adjacent station. A neighbour that precedes
                                        // station_id on the route leads to the previous stop, and
                                        // any other leads to the next stop.
                                        if(stationids[j2] == preFixedIndex || stationids[j2] == preHiddenIndex)
                                        {
                                            offSetIndex = stopIds[l - 1];
                                        }
                                        else
                                        {
                                            offSetIndex = stopIds[l + 1];
                                        }

                                        // The direction dictionaries are keyed by card_id, so a
                                        // later card with the same card_id replaces the entry.
                                        if (station_direction == 0)
                                        {
                                            // 上
                                            m_AvailableCardMoveUp[train_info.card_id] = train_info;


                                            if(cSystem.CharacterMgr.IsMyOperate)
                                            {
                                                m_AvailableCardMoveUpLock[train_info.card_id] = cSystem.PrefMgr.UserData.UserCard.Data[j].favorite_flag;
                                            }


                                            // Only the first card to reach a direction sets its
                                            // destination station, and later cards do not change
                                            // it.
                                            if (m_CardMoveUpStation == 0)
                                            {
                                                m_CardMoveUpStation = offSetIndex;
                                            }
                                        }
                                        else if (station_direction == 1)
                                        {
                                            // 下
                                            m_AvailableCardMoveDown[train_info.card_id] = train_info;


                                            if (cSystem.CharacterMgr.IsMyOperate)
                                            {
                                                m_AvailableCardMoveDownLock[train_info.card_id] = cSystem.PrefMgr.UserData.UserCard.Data[j].favorite_flag;
                                            }


                                            if (m_CardMoveDownStation == 0)
                                            {
                                                m_CardMoveDownStation = offSetIndex;
                                            }
                                        }
                                        else if (station_direction == 2)
                                        {
                                            // 左
                                            m_AvailableCardMoveLeft[train_info.card_id] = train_info;

                                            if (cSystem.CharacterMgr.IsMyOperate)
                                            {
                                                m_AvailableCardMoveLeftLock[train_info.card_id] = cSystem.PrefMgr.UserData.UserCard.Data[j].favorite_flag;
                                            }

                                            if (m_CardMoveLeftStation == 0)
                                            {
                                                m_CardMoveLeftStation = offSetIndex;
                                            }
                                        }
                                        else if (station_direction == 3)
                                        {
                                            // 右
                                            m_AvailableCardMoveRight[train_info.card_id] = train_info;

                                            if (cSystem.CharacterMgr.IsMyOperate)
                                            {
                                                m_AvailableCardMoveRightLock[train_info.card_id] = cSystem.PrefMgr.UserData.UserCard.Data[j].favorite_flag;
                                            }

                                            if (m_CardMoveRightStation == 0)
                                            {
                                                m_CardMoveRightStation = offSetIndex;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // After handling the first stop that equals station_id, the stop loop ends
                        // for this card.
                        break;
                    }
                }
            }

        }

        // All four directions start enabled. A direction is then disabled when its card set is
        // exactly the set last shown in the pop-up (m_AvailableCardMoveList).
        ick.Ary.Fill(m_AvailableCardMoveFlag, true);

        bool up_skip_ok = true;
        // Equality is tested as "every listed key is present" plus equal counts. For example, list
        // {5,7} against up {5,7} disables up, while up {5,7,9} keeps it. An empty list against an
        // empty direction also disables it.
        for (int i = 0; i < m_AvailableCardMoveList.Count; i++)
        {
            if (!m_AvailableCardMoveUp.ContainsKey(m_AvailableCardMoveList[i]))
            {
                up_skip_ok = false;
                break;
            }
        }
        if (up_skip_ok && m_AvailableCardMoveList.Count == m_AvailableCardMoveUp.Count)
        {
            m_AvailableCardMoveFlag[0] = false;
        }

        bool down_skip_ok = true;
        for (int i = 0; i < m_AvailableCardMoveList.Count; i++)
        {
            if (!m_AvailableCardMoveDown.ContainsKey(m_AvailableCardMoveList[i]))
            {
                down_skip_ok = false;
                break;
            }
        }
        if (down_skip_ok && m_AvailableCardMoveList.Count == m_AvailableCardMoveDown.Count)
        {
            m_AvailableCardMoveFlag[1] = false;
        }

        bool left_skip_ok = true;
        for (int i = 0; i < m_AvailableCardMoveList.Count; i++)
        {
            if (!m_AvailableCardMoveLeft.ContainsKey(m_AvailableCardMoveList[i]))
            {
                left_skip_ok = false;
                break;
            }
        }
        if (left_skip_ok && m_AvailableCardMoveList.Count == m_AvailableCardMoveLeft.Count)
        {
            m_AvailableCardMoveFlag[2] = false;
        }

        bool right_skip_ok = true;
        for (int i = 0; i < m_AvailableCardMoveList.Count; i++)
        {
            if (!m_AvailableCardMoveRight.ContainsKey(m_AvailableCardMoveList[i]))
            {
                right_skip_ok = false;
                break;
            }
        }
        if (right_skip_ok && m_AvailableCardMoveList.Count == m_AvailableCardMoveRight.Count)
        {
            m_AvailableCardMoveFlag[3] = false;
        }

        // One id is returned per distinct card_id that passed the filters and runs through
        // station_id as a stop.
        int[] returnId = new int[dicFavoriteFlag.Values.Count];
        dicFavoriteFlag.Values.CopyTo(returnId, 0);

        // In lock mode for the local user, any direction without a favourite card is disabled as
        // well.
        if(m_LockStatus && cSystem.CharacterMgr.IsMyOperate)
        {
            for(int i = 0; i < 4; i++)
            {
                if(!cardMoveflag[i])
                {
                    m_AvailableCardMoveFlag[i] = false;
                }
            }
        }

        return returnId;
    }

    /// <summary> 矢印カード -> TrainIcon反映 </summary>
    /// <param name="index"> 上下左右(0:up, 1:down, 2:left, 3:right) </param>
    private void SetUseTrainCardIcon(int index)
    {
        int count = 0;

        // The chosen direction is remembered for paging in OnClickUseTrainChange and for
        // OnClickUseTrainChangeOk.
        m_AvailableCardMoveIndex = index;

        // 背景タッチガード
        //BackGround2
        cExtensions.SafeSetActivate(pMaingameUI.go(cMaingameUI.eUIType.BackGround2), true);
        //Button_MoveCancel
        cExtensions.SafeSetActivate(pMaingameUI.go(cMaingameUI.eUIType.Button_MoveCancel), true);

        // 矢印ポップアップ
        GameObject root = pMaingameUI.go(cMaingameUI.eUIType.UseTrainIconSelect);
        // The touch guard and cancel button are already active before the pop-up opens, and they
        // stay active even if the icon list container is missing below.
        root.SetActive(true);

        GameObject UseTrain_IconLock = pMaingameUI.go(cMaingameUI.eUIType.UseTrain_IconLock);
        // The lock icon is drawn grey while lock mode is off.
        Library.Common.cUtility.SetGrayscale(UseTrain_IconLock.GetComponent<Image>(), !m_LockStatus);

        GameObject parent = root.Child("UseTrainIconList/IconList");
        if (parent == null)
        {
            return;
        }

        // 存在するカードを削除する
        DestroyChildObject(parent.transform);

        // An index outside 0 to 3 leaves these null.
        Dictionary<int, cServerConnectManager.cTrainCardData> removeCardDataList = null;
        Dictionary<int, int> favoriteData = null;
        if (index == 0)
        {
            removeCardDataList = m_AvailableCardMoveUp;
            favoriteData = m_AvailableCardMoveUpLock;
        }
        else if (index == 1)
        {
            removeCardDataList = m_AvailableCardMoveDown;
            favoriteData = m_AvailableCardMoveDownLock;
        }
        else if (index == 2)
        {
            removeCardDataList = m_AvailableCardMoveLeft;
            favoriteData = m_AvailableCardMoveLeftLock;
        }
        else if (index == 3)
        {
            removeCardDataList = m_AvailableCardMoveRight;
            favoriteData = m_AvailableCardMoveRightLock;
        }


        // The direction's card_ids are copied in dictionary order. Paging walks this list, and the
        // next GetAvailableCardList call compares directions against it.
        m_AvailableCardMoveList = new List<int>(removeCardDataList.Keys);

        count = 0;
        foreach (int key in removeCardDataList.Keys)
        {
            cServerConnectManager.cTrainCardData train_info = removeCardDataList[key];

            // Each icon is named with its card_id so that OnClickUseTrainCardIcon can find and
            // destroy it by name.
            GameObject usecardobj = GameObject.Instantiate(m_CardIconPrefab);
            usecardobj.name = "UseCardIcon_" + train_info.card_id;

            // ボタンイベント登録
            Button button = usecardobj.GetComponent<Button>();
            // Locals are copied so that each click handler keeps its own direction and card_id.
            int local_index = index;
            int local_card_id = train_info.card_id;
            if (button)
            {
                button.onClick.AddListener(() =>
                {
                    OnClickUseTrainCardIcon(local_index, local_card_id);
                });
            }

            cCardIcon cardIcon = usecardobj.GetComponent<cCardIcon>();

            cServerConnectManager.cReceiveGetCard.cTrainCardGetData card_data = new cServerConnectManager.cReceiveGetCard.cTrainCardGetData();
            // The icon shows the card by its id and its str_step rank.
            card_data.train_card_id = train_info.id;
            card_data.rank = train_info.str_step;

            if (cardIcon)
            {

                cardIcon.SetCardData(card_data, false);


                GameObject num1 = cardIcon.transform.Find("sutamina_num1").gameObject;
                GameObject num2 = cardIcon.transform.Find("sutamina_num2").gameObject;

                int energy = 0;
                // The cost is ecost when dmu_flag is 0 and fcost otherwise; dmu_flag also picks
                // the stamina or fuel symbol below.
                if(train_info.dmu_flag == 0)
                {
                    energy = train_info.ecost;
                }
                else
                {
                    energy = train_info.fcost;
                }
                // UseItem 3 cuts the cost to a quarter and UseItem 4 to a tenth, both rounded up.
                // For example, a cost of 23 becomes 6 or 3.
                if (cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.UseItem == 3)
                {
                    energy = (int)Math.Ceiling(energy / 4.0f);
                } else if (cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.UseItem == 4)
                {
                    energy = (int)Math.Ceiling(energy / 10.0f);
                }

                // A card that costs nothing shows no cost symbol and no digits.
                if(energy > 0)
                {
                    if(train_info.dmu_flag == 0)
                    {
                        GameObject obj = cardIcon.transform.Find("stamina").gameObject;
                        if (obj != null)
                        {
                            obj.SetActive(true);
                        }
                    }
                    else
                    {
                        GameObject obj = cardIcon.transform.Find("FuelIcon").gameObject;
                        if (obj != null)
                        {
                            obj.SetActive(true);
                        }
                    }

                    if (num1 != null)
                    {
                        num1.SetActive(true);
                        // num1 shows the ones digit, and num2 shows the tens digit only from 10
                        // up. For example, 37 shows 7 and 3, while 8 shows only 8.
                        num1.GetComponent<RawImage>().texture = Resources.Load("Texture/UI/MainGame/fix/num_power/num_power_" + (energy % 10)) as Texture2D;
                    }
                    if (energy / 10 > 0 && num2 != null)
                    {
                        num2.SetActive(true);
                        num2.GetComponent<RawImage>().texture = Resources.Load("Texture/UI/MainGame/fix/num_power/num_power_" + (energy / 10)) as Texture2D;
                    }
                }

                GameObject text_s = cardIcon.transform.Find("TextStart").gameObject;
                GameObject text_e = cardIcon.transform.Find("TextEnd").gameObject;
                if (text_s != null)
                {
                    text_s.SafeSetActivate(true);
                }
                if (text_e != null)
                {
                    text_e.SafeSetActivate(true);
                }

                GameObject text_s_station = cardIcon.transform.Find("TextStartStation").gameObject;
                GameObject text_e_station = cardIcon.transform.Find("TextEndStation").gameObject;
                if (text_s_station != null)
                {
                    text_s_station.SafeSetActivate(true);
                    string station_name = string.Empty;
                    // Start and end station names come from the card's from and to ids, and an
                    // unknown station leaves the text empty.
                    cServerConnectManager.cStationData start_info = cSystem.DatabaseMgr.GetStationInfo(train_info.from_station_id);
                    if (start_info != null)
                    {
                        station_name = start_info.station_name;
                    }
                    Text textbox = text_s_station.GetComponent<Text>();
                    if (textbox != null)
                    {
                        textbox.text = station_name;
                    }
                }
                if (text_e_station != null)
                {
                    text_e_station.SafeSetActivate(true);
                    string station_name = string.Empty;
                    cServerConnectManager.cStationData end_info = cSystem.DatabaseMgr.GetStationInfo(train_info.to_station_id);
                    if (end_info != null)
                    {
                        station_name = end_info.station_name;
                    }
                    Text textbox = text_e_station.GetComponent<Text>();
                    if (textbox != null)
                    {
                        textbox.text = station_name;
                    }
                }
            }

            // 詳細ダイアログ処理
            GameObject goPopupUseTrain2 = pMaingameUI.go(cMaingameUI.eUIType.PopupUseTrain2);
            GameObject goPopupUseTrain2Card = pMaingameUI.go(cMaingameUI.eUIType.PopupUseTrain2Card);

            if (goPopupUseTrain2 != null)
            {
                // A long press opens the detail pop-up for this card, which the paging buttons and
                // ChangeOk then act on.
                cLongPress longPress = usecardobj.GetComponent<cLongPress>();
                if (longPress)
                {
                    longPress.AddEvent(cLongPress.eCallBackType.Complete,
                                       () => OnInitPopupUseTrain(goPopupUseTrain2, goPopupUseTrain2Card, train_info));
                }
            }

            // 親セット
            usecardobj.transform.SetParent(parent.transform, false);
            // In lock mode, non-favourite icons are built but hidden. They stay in
            // m_AvailableCardMoveList, and paging skips them by checking favoriteData.
            if (m_LockStatus && favoriteData[key] == 0)
            {
                usecardobj.SafeSetActivate(false);
            }

            count++;
        }

        //ダメージカード用　停車メッセージ
        bool stop_enable = false;

        // The stop button depends on the operating player's current station, not on the station
        // passed to GetAvailableCardList.
        int operateIndex = cSystem.CharacterMgr.OperatePlayerIndex;
        cPreferenceManager.cGameDataInfo.cPlayerInfo player_data = cSystem.PrefMgr.GameData.PlayerInfo[operateIndex];

        cServerConnectManager.cStationData stationData = cSystem.DatabaseMgr.GetStationInfo(player_data.Status.NowStation);

        string tran_val = string.Empty;
        // Directions 0 to 3 read next_station_id1 to next_station_id4 of that station.
        if (index == 0)
        {
            tran_val = stationData.next_station_id1;
        }
        if (index == 1)
        {
            tran_val = stationData.next_station_id2;
        }
        if (index == 2)
        {
            tran_val = stationData.next_station_id3;
        }
        if (index == 3)
        {
            tran_val = stationData.next_station_id4;
        }
        int[] station_info = SplitStation(tran_val);

        // A neighbour counts when its id is above 0 and below MAINGAME_STATION_S_EXP. These ids
        // are not passed through CheckStationIdCorrection.
        for (int tran_check = 0; tran_check < station_info.Length; tran_check++)
        {
            if (station_info[tran_check] < MAINGAME_STATION_S_EXP && station_info[tran_check] > 0)
            {
                stop_enable = true;
            }
        }

        GameObject moveSwitch = root.Child("LocalButton");
        if (moveSwitch != null)
        {
            // LocalButton is shown only when at least one such neighbour exists.
            if (!stop_enable)
            {
                moveSwitch.SetActive(false);
            }
            else
            {
                moveSwitch.SetActive(true);
            }
        }
    }
    /// <summary> メインの矢印カードの切り替え </summary>
    /// <param name="index"> 下:０、上:１ </param>
    public void OnClickUseTrainChange(int index)
    {
        // 概要切り替え
        GameObject goPopupUseTrain2 = pMaingameUI.go(cMaingameUI.eUIType.PopupUseTrain2);
        GameObject goPopupUseTrain2Card = pMaingameUI.go(cMaingameUI.eUIType.PopupUseTrain2Card);

        // The index of the card shown in the detail pop-up; -1 if it is not in the list, and then
        // nothing changes.
        int nowNum = m_AvailableCardMoveList.IndexOf(m_AvailableCardMoveCardId);


        Dictionary<int, cServerConnectManager.cTrainCardData> removeCardDataList = null;
        Dictionary<int, int> favoriteData = null;
        // The card and favourite dictionaries come from the direction remembered when the pop-up
        // opened.
        if (m_AvailableCardMoveIndex == 0)
        {
            removeCardDataList = m_AvailableCardMoveUp;
            favoriteData = m_AvailableCardMoveUpLock;
        }
        else if (m_AvailableCardMoveIndex == 1)
        {
            removeCardDataList = m_AvailableCardMoveDown;
            favoriteData = m_AvailableCardMoveDownLock;
        }
        else if (m_AvailableCardMoveIndex == 2)
        {
            removeCardDataList = m_AvailableCardMoveLeft;
            favoriteData = m_AvailableCardMoveLeftLock;
        }
        else if (m_AvailableCardMoveIndex == 3)
        {
            removeCardDataList = m_AvailableCardMoveRight;
            favoriteData = m_AvailableCardMoveRightLock;
        }

        if (goPopupUseTrain2 != null && nowNum >= 0)
        {
            int offset = -1;

            // Index 0 steps forward through the list and any other value steps back.
            if(index == 0)
            {
                offset = 1;
            }
            else
            {
                offset = -1;
            }

            // Adding Count keeps the modulo non-negative. For example, with 3 cards, position 0
            // stepping back gives (0+3-1)%3 = 2. If no card qualifies, Count steps bring nowNum
            // back to the card it started on.
            for(int i = 0; i < m_AvailableCardMoveList.Count(); i++)
            {
                nowNum = (nowNum + m_AvailableCardMoveList.Count() + offset) % m_AvailableCardMoveList.Count();
                // In lock mode only favourites qualify. Cards missing from favoriteData never
                // qualify, and it is filled only on the local user's turns.
                if(favoriteData.ContainsKey(m_AvailableCardMoveList[nowNum]))
                {
                    if (!m_LockStatus || favoriteData[m_AvailableCardMoveList[nowNum]] == 1)
                    {
                        break;
                    }
                }
            }

            OnInitPopupUseTrain(goPopupUseTrain2, goPopupUseTrain2Card, removeCardDataList[m_AvailableCardMoveList[nowNum]]);
        }
    }
    /// <summary>
    /// 利用できる矢印カード一覧の利用キャンセル
    /// </summary>
    public void OnClickUseTrainCancel()
    {
        // The detail window is closed before the rest of the pop-up is hidden.
        OnClickUseTrainCardClose();

        GameObject backGround = pMaingameUI.go(cMaingameUI.eUIType.BackGround2);
        if (backGround != null)
        {
            backGround.SafeSetActivate(false);
        }

        // 矢印ポップアップ
        GameObject root = pMaingameUI.go(cMaingameUI.eUIType.UseTrainIconSelect);
        if (root != null)
        {
            root.SafeSetActivate(false);
        }

        //Button_MoveCancel
        cExtensions.SafeSetActivate(pMaingameUI.go(cMaingameUI.eUIType.Button_MoveCancel), false);

        // The state machine takes the cancel transition before the pending train move is reset.
        TransitionFSM("MOVE_CANCEL");

        OnTrainMoveReset();
    }
    /// <summary>
    /// つけかえ完了
    /// </summary>
    public void OnClickUseTrainChangeOk()
    {
        // The detail pop-up must be closed first, because OnClickUseTrainCardIcon returns without
        // doing anything while PopupUseTrain2 is active.
        OnClickUseTrainCardClose();

        //電車にカードを配置する
        OnClickUseTrainCardIcon(m_AvailableCardMoveIndex, m_AvailableCardMoveCardId);
    }
    /// <summary>
    /// 概要ウィンドウ終了
    /// </summary>
    public void OnClickUseTrainCardClose()
    {
        // Both the detail pop-up and its background layer are hidden, and missing objects are
        // skipped.
        GameObject goPopupUseTrain2 = pMaingameUI.go(cMaingameUI.eUIType.PopupUseTrain2);
        if (goPopupUseTrain2 != null)
        {
            goPopupUseTrain2.SafeSetActivate(false);
        }

        GameObject gUseTrain2BackGround = pMaingameUI.go(cMaingameUI.eUIType.BackGround3);
        if (gUseTrain2BackGround != null)
        {
            gUseTrain2BackGround.SafeSetActivate(false);
        }
    }
    /// <summary> 使用する矢印カードを選択 </summary>
    /// <param name="index"> 上下左右(0:up, 1:down, 2:left, 3:right) </param>
    /// <param name="key"> 使いたいトレインカードインスタンスのキー </param>
    public void OnClickUseTrainCardIcon(int index, int key)
    {
        // カードを選択したらポップアップが開いていないか確認
        GameObject goPopupUseTrain2 = pMaingameUI.go(cMaingameUI.eUIType.PopupUseTrain2);
        // Icon taps are ignored while the detail pop-up is open.
        if (goPopupUseTrain2 != null && goPopupUseTrain2.activeSelf)
        {
            return;
        }

        cExtensions.SafeSetActivate(pMaingameUI.go(cMaingameUI.eUIType.BackGround2), false);
        //Button_MoveCancel
        cExtensions.SafeSetActivate(pMaingameUI.go(cMaingameUI.eUIType.Button_MoveCancel), false);

        Dictionary<int, cServerConnectManager.cTrainCardData> removeCardDataList = null;
        if (index == 0)
        {
            removeCardDataList = m_AvailableCardMoveUp;
        }
        else if (index == 1)
        {
            removeCardDataList = m_AvailableCardMoveDown;
        }
        else if (index == 2)
        {
            removeCardDataList = m_AvailableCardMoveLeft;
        }
        else if (index == 3)
        {
            removeCardDataList = m_AvailableCardMoveRight;
        }

        // 矢印ポップアップ
        GameObject root = pMaingameUI.go(cMaingameUI.eUIType.UseTrainIconSelect);
        if (root != null)
        {
            // The pop-up is shown while its icons are looked up and destroyed, then hidden again.
            root.SetActive(true);

            GameObject parent = root.Child("UseTrainIconList/IconList");

            // Only the icons of the chosen direction's cards are destroyed, each found by its
            // "UseCardIcon_" name.
            foreach (cServerConnectManager.cTrainCardData element in removeCardDataList.Values)
            {
                GameObject removeCardObj = parent.Child("UseCardIcon_" + element.card_id);
                if (removeCardObj != null)
                {
                    UnityEngine.Object.Destroy(removeCardObj);
                }
            }

            root.SafeSetActivate(false);
        }

        //移動先変更用に矢印を保持する
        bool back_push = false;
        // key is the card_id used as the dictionary key. A key that is not there still moves the
        // train, without applying a card.
        if (removeCardDataList.ContainsKey(key))
        {
            back_push = true;
            // The chosen card is applied to the operating player for the chosen direction.
            OnUseTrainChange(removeCardDataList[key], index);

            //マルチプレイによる他プレイヤーの矢印カード情報にも設定する
            if (isMultiSender)
            {
                SetErrorLog("GameSyncUseTrain3 Send");

                // The direction and the current station travel in one Vector2 as x and y.
                Vector2 syncProperties;
                syncProperties.x = index;
                syncProperties.y = cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NowStation;

                m_PhotonView.RPC(
                    "RPC_GameSyncUseTrain",
                    PhotonTargets.Others,
                        cSystem.CharacterMgr.OperatePlayerIndex,
                        m_MultiArrowQueueCount,
                        syncProperties,
                        removeCardDataList[key].id);

                // The queue counter sent with each RPC advances by two after a card sync and by
                // one after a plain move sync.
                m_MultiArrowQueueCount = m_MultiArrowQueueCount  + 2;
            }

            SetActiveNpcStamp(eStampUsageType.UseCardOwn);
            SetDeactiveNpcStamp(eStampUsageType.UseCardOther);
        }
        else
        {
            // つけかえモードならキーが存在しないケースも存在
            Debug.LogWarning("存在しないキーです。 Key:" + key);
        }

        // 選択状態解除
        cSystem.CharacterMgr.OperatePlayer().SetChangeMoveButton(true);

        // 移動
        if (isMultiSender && back_push == false)
        {
            // The plain move is synced only when no card was applied. A card use was already sent
            // through RPC_GameSyncUseTrain.
            SetErrorLog("RPC_GameSyncMoveArrow Send1: My=" + cSystem.CharacterMgr.pMyIndex);
            Vector2 syncProperties;
            syncProperties.x = index;
            syncProperties.y = cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NowStation;

            m_PhotonView.RPC(
                "RPC_GameSyncMoveArrow",
                PhotonTargets.Others,
                        cSystem.CharacterMgr.OperatePlayerIndex,
                        m_MultiArrowQueueCount,
                        syncProperties);

            m_MultiArrowQueueCount++;

        }
        // TrainMove takes the direction as 1 to 4, so the 0-based index is shifted by one.
        cSystem.CharacterMgr.TrainMove(index + 1);
        CheckRouteTrain(index);
        // The transition happens after the move and the route check have been started.
        TransitionFSM("TRANSITION");
        SetMoveButtonActive(15, false);
    }

    /// <summary>
    /// 矢印カード一覧から矢印を設置する
    /// </summary>
    public void UseTrainCardIcon(int index, int key)
    {
        // Here key is a train card id looked up with GetTrainInfo, not a card_id dictionary key.
        // The card is applied with no icons, no RPC and no train movement.
        cServerConnectManager.cTrainCardData train_info = cSystem.DatabaseMgr.GetTrainInfo(key);
        OnUseTrainChange(train_info, index);
        cSystem.CharacterMgr.OperatePlayer().SetChangeMoveButton(true);
    }
}
