/*
 * Tracks the player characters of a session, decides whose turn it is, and manages the HUD avatars
 * and train models drawn above each player. SetCollectPlayer registers the supplied players,
 * orders them by the number in their generated "PlayerN" name, marks each as Player or Com, and
 * aims the camera at the operating player. StepSortListIndex then advances the turn and lays out
 * avatar heights and train visibility for that turn. The other avatar methods work on the same
 * child objects of each player's model and on cSystem.PrefMgr.GameData.PlayerInfo, which is
 * indexed by the same position as m_PlayerList, so the two must stay aligned. DisposeAll clears
 * the list, id counter, turn index and first-turn flag so the next session starts from scratch.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Library.DesignPattern;
using System.Linq;
using System;
using System.Reflection;

/// <summary>
/// Pools cPlayer objects under int keys through cFlyweight; Creator returns null, so players come
/// from outside through SetCollectPlayer and are registered there with RegisterValue.
/// </summary>
public class cCharacterManager : cFlyweight<cPlayer, int, cCharacterManager>
{
    /// <summary>
    /// The numeric values match TrainMove's param cases: Up to Right are 1 to 4 and Stop is 9.
    /// </summary>
    public enum eMoveType : int
    {
        Wait,
        Up,
        Down,
        Left,
        Right,
        Stop = 9,
    }

    //-----情報
    [Header("情報")]

    int m_CharacterId;	// ユニーク ID 生成用連番

    /// <summary>
    /// Kept in ascending order of the number in each player's name; a player's position here is
    /// also its pID and its index into PlayerInfo.
    /// </summary>
    List<cPlayer> m_PlayerList = new List<cPlayer>();   // プレイヤー

    /// <summary>
    /// Stays -1 until SetCollectPlayer finds at least one player; OperatePlayer and WaitBranch
    /// check the range, while WaitView and TrainMove index with it directly.
    /// </summary>
    int m_OperatePlayerIndex = SORT_LIST_INDEX_INIT;    //操作プレイヤーのインデックス
    public int OperatePlayerIndex
    {
        get
        {
            return m_OperatePlayerIndex;
        }
    }

    const int SORT_LIST_INDEX_INIT = -1;   // ソートリストのインデックス初期値
    /// <summary>
    /// Resting local Y of an avatar HUD; each stacked player at the same station adds
    /// ADD_AVATER_POS_Y, so two steps give 0.5 + 0.2 + 0.2 = 0.9.
    /// </summary>
    private const float DEFAULT_AVATER_POS_Y = 0.5f;
    private const float ADD_AVATER_POS_Y = 0.2f;

    /// <summary>
    /// Compared with m_OperatePlayerIndex by IsMyOperate; no method in this class assigns it.
    /// </summary>
    public int m_myIndex = -1;
    /// <summary>
    /// Makes the first StepSortListIndex call keep the index chosen by SetCollectPlayer; Start and
    /// DisposeAll set it back to true.
    /// </summary>
    bool isFirstTurn = true;
    public int pMyIndex
    {
        get
        {
            return m_myIndex;
        }
    }

    public int PlayerCount
    {
        get
        {
            return m_PlayerList.Count;
        }
    }

    public bool IsChangingPlayer { get; private set; }
    public bool IsMyOperate
    {
        get
        {
            return m_myIndex == m_OperatePlayerIndex;
        }
    }

    /// <summary>
    /// Set by StepSortListIndex; HideModel does nothing until it is true.
    /// </summary>
    public bool m_HitStartFlg = false;
    /// <summary>
    /// When true, HideModel also hides the operating player's model and leaves the HUD height
    /// alone.
    /// </summary>
    public bool m_HitTunnelFlg = false;

    /// <summary>
    /// Maps a train name to its loaded object; DestroyLoadedTrain destroys an entry once no
    /// player's trainName uses it, and DisposeAll only empties the map.
    /// </summary>
    public  Dictionary<string, GameObject> loadedTrain = new Dictionary<string, GameObject>();

    protected virtual void Start()
    {
        isFirstTurn = true;
    }

    protected override cPlayer Creator(int rtti)
    {
        return null;
    }

    /// <summary>
    /// A null reference is ignored; otherwise the player's GameObject goes to the prefab factory
    /// for destruction and the caller's reference is cleared.
    /// </summary>
    protected override void Deletor(ref cPlayer obj)
    {
        if (null == obj)
        {
            return;
        }

        GameObject obj1 = obj.gameObject;
        cSystem.PrefabFty.Destroy(ref obj1);
        obj = null;
    }

    /// <summary>
    /// A player not held by the pool is destroyed outright; a held one goes back through Release
    /// with false, where ForceDispose passes true.
    /// </summary>
    public override void Dispose(ref cPlayer obj)
    {
        if (false == IsContains(ref obj))
        {
            Deletor(ref obj);
            return;
        }

        Release(ref obj, false);
    }

    public override void ForceDispose(ref cPlayer obj)
    {
        if (!IsContains(ref obj))
        {
            Deletor(ref obj);
            return;
        }

        Release(ref obj, true);
    }

    /// <remarks> プレイヤーが管理しているオブジェクトも全部抹殺しちゃう危ねぇ処理 </remarks>
    public override void DisposeAll()
    {
        // Base cleanup runs first; the local reset then lets the next SetCollectPlayer number ids
        // from 0 and makes the next first turn step keep index 0.
        base.DisposeAll();
        m_PlayerList.Clear();
        m_CharacterId = 0;
        m_OperatePlayerIndex = SORT_LIST_INDEX_INIT;
        isFirstTurn = true; // 初回ターンフラグ

        loadedTrain.Clear();
    }

    protected override bool Checker(ref cPlayer obj1, ref cPlayer obj2)
    {
        // obj1 must be non-null, since Equals is called on it.
        return obj1.Equals(obj2);
    }
    protected override bool EqualKey(int rtti1, int rtti2)
    {
        return rtti1 == rtti2;
    }

    // 操作プレイヤーを返却
    public cPlayer OperatePlayer()
    {
        // Returns null while no operating player is set (index -1) or when the index is past the
        // list end.
        var index = OperatePlayerIndex;
        if (index >= 0
            && index < m_PlayerList.Count)
        {
            return m_PlayerList[index];
        }

        return null;
    }

    // プレイヤーの取得
    public cPlayer Player(int index)
    {
        if (index >= 0
            && index < m_PlayerList.Count)
        {
            return m_PlayerList[index];
        }

        return null;
    }

    // プレイヤータイプ
    public cPlayer.eCharaType PlayerType(int index)
    {
        // An out-of-range index falls back to Com.
        if (index >= 0
            && m_PlayerList.Count > index)
        {
            return m_PlayerList[index].pType;
        }

        // 例外
        return cPlayer.eCharaType.Com;
    }

    /// <remarks> キャラクタータイプをセット </remarks>
    public void setCharacterType(int id, cPlayer.eCharaType type)
    {
        // id must be a valid list position, or the list indexer throws.
        m_PlayerList[id].pType = type;
    }

    /// <remarks> コレクトプレイヤーをセット </remarks>
    public void SetCollectPlayer(cPlayer[] players)
    {
        // Null entries are skipped but still use up a name number, because the name comes from i +
        // 1: {A, null, B} becomes Player1 and Player3, while m_CharacterId only counts the two
        // registered players.
        for (int i = 0; i < players.Length; ++i)
        {
            cPlayer cp = players[i];
            if (null == cp)
            {
                continue;
            }

            // ユニークID 付与
            RegisterValue(ref cp, m_CharacterId++);

            // キャラクターの名前
            cp.name = "Player" + (i + 1);

            // 親を登録
            cp.transform.parent = transform;

            // この時点でソートした感じにしておく
            string subStr = cp.name.Remove(0, "Player".Length);
            // Reads the number back out of the name just set, e.g. "Player3" gives 3, and inserts
            // before the first listed player with a larger number, so the list stays ascending
            // across repeated calls.
            int tmpIndex;
            int.TryParse(subStr, out tmpIndex);
            bool hitFlg = false;

            for (int sortNum = 0; sortNum < m_PlayerList.Count; ++sortNum)
            {
                subStr = m_PlayerList[sortNum].name.Remove(0, "Player".Length);
                int tmpListIndex;

                if (int.TryParse(subStr, out tmpListIndex)
                    && tmpIndex < tmpListIndex)
                {
                    hitFlg = true;
                    m_PlayerList.Insert(sortNum, cp);
                    // The inserted player takes its list position as pID and is marked Player.
                    m_PlayerList[sortNum].pID = sortNum;
                    m_PlayerList[sortNum].pType = cPlayer.eCharaType.Player;
                    break;
                }
            }
            // With no larger number in the list the player is appended, taking the new last
            // position as pID; its type is settled in the operate-player step below.
            if (false == hitFlg)
            {
                cp.pID = m_PlayerList.Count;
                m_PlayerList.Add(cp);
            }
        }

        // 操作プレイヤー決定！（所持人数が一人でもいないと駄目よ）
        if (m_PlayerList.Count != 0)
        {
            // Stays -1 without event master data, which leads to the single-player setup unless
            // multi mode is on.
            int eventType = -1;
            if (VELDANIA.MstEvent != null)
            {
                eventType = cSystem.DatabaseMgr.GetEventSessions(VELDANIA.MstEvent.event_session_id).type;
            }

            bool eventFlag = false;
            // Session types 3, 4, 6, 7, 8 and 9 take the same branch as multi mode below.
            if (eventType == 3)
            {
                eventFlag = true;
            }
            if (eventType == 4)
            {
                eventFlag = true;
            }
            if (eventType == 6)
            {
                eventFlag = true;
            }
            if (eventType == 7)
            {
                eventFlag = true;
            }
            if (eventType == 8)
            {
                eventFlag = true;
            }
            if (eventType == 9)
            {
                eventFlag = true;
            }

            // Single-player setup: the turn starts at index 0, every player becomes Com, and then
            // index 0 is made the Player.
            if (!eventFlag && !cSystem.MultiPlayMgr.IsMultiMode)
            {
                m_OperatePlayerIndex = 0;
                for (int i = 0; i < m_PlayerList.Count; i++)
                {
                    // 最初は　0番目
                    m_PlayerList[i].pType = cPlayer.eCharaType.Com;

                    // プレイヤーのIDを保存
                    if (0 < cSystem.MultiPlayMgr.m_pListPlayer.Count
                        && null != cSystem.MultiPlayMgr.m_pListPlayer[i].Player)
                    {
                        
                        // Copies the network ID of the matching slot in MultiPlayMgr's list when
                        // that list has entries; list position i on both sides refers to the same
                        // player.
                        m_PlayerList[i].PhotonID = cSystem.MultiPlayMgr.m_pListPlayer[i].Player.ID;
                    }
                }
                m_PlayerList[0].pType = cPlayer.eCharaType.Player;
            }
            else
            {
                // Each slot in MultiPlayMgr's list becomes Player only if it is not AI-driven and
                // its network player is still in PhotonNetwork.playerList; any other slot becomes
                // Com and has its PlayerInfo user_id set to 0. Slot i maps to m_PlayerList[i].
                m_OperatePlayerIndex = 0;
                // プレイヤーがいるか探す
                for (int i = 0; i < cSystem.MultiPlayMgr.m_pListPlayer.Count; i++)
                {
                    bool hitFlg = false;
                    //  エネミーでない場合
                    if (cSystem.MultiPlayMgr.m_pListPlayer[i].AI == eENEMY_STATE.ENEMY_NON)
                    {
                        // フォトンプレイヤーを探す
                        foreach (PhotonPlayer player in PhotonNetwork.playerList)
                        {
                            if (player == cSystem.MultiPlayMgr.m_pListPlayer[i].Player)
                            {
                                hitFlg = true;
                                break;
                            }
                        }
                    }
                    if (hitFlg)
                    {
                        m_PlayerList[i].pType = cPlayer.eCharaType.Player;
                    }
                    else
                    {
                        m_PlayerList[i].pType = cPlayer.eCharaType.Com;
                        cSystem.PrefMgr.GameData.PlayerInfo[i].Status.user_id = 0;
                    }
                }
            }

            // Aims the camera at the train centre of the operating player, which is index 0 on
            // both branches.
            cSystem.CameraMgr.SetTarget(m_PlayerList[m_OperatePlayerIndex].TrainCenterTransform
                                        , 0.5f
                                        , Vector3.zero
                                        , 0f);
        }
    }

    /// <remarks>ソート・・・だったが、現在は操作プレイヤーのインデックスだけステップ進めるだけ</remarks>
    public void StepSortListIndex()
    {
        // 初回ターンは何もしません
        if (isFirstTurn == true)
        {
            // The first call only clears the flag, so the player chosen in SetCollectPlayer takes
            // the first turn.
            isFirstTurn = false;
        }
        else
        {
            // With more than four players the next index comes from turnTable instead of a simple
            // +1.
            if (cSystem.CharacterMgr.PlayerCount > 4)
            {
                // Counts players whose PlayerInfo Status.type is 0; the count picks the turnTable
                // row, count - 1.
                int playerNumber = 0;
                for (int i = 0; i < cSystem.CharacterMgr.PlayerCount; i++)
                {
                    if (cSystem.PrefMgr.GameData.PlayerInfo[i].Status.type == 0)
                    {
                        playerNumber++;
                    }
                }

                // Row by that count, column by the current index, cell is the next index. With a
                // count of 2 the order runs 0 → 2 → 3 → 1 → 4 → 5 → 0.
                int[,] turnTable = { { 1, 2, 3, 4, 0, 0, 0, 0 }, { 2, 4, 3, 1, 5, 0, 0, 0 }, { 3, 4, 5, 1, 2, 6, 0, 0 }, { 4, 5, 6, 7, 1, 2, 3, 0 } };
                m_OperatePlayerIndex = turnTable[playerNumber - 1, m_OperatePlayerIndex];
            }
            else
            {
                // 操作プレイヤーのインデックスを 1 進める
                ++m_OperatePlayerIndex;
                // Wraps back to 0, e.g. with four players 3 → 0.
                if (m_OperatePlayerIndex >= m_PlayerList.Count)
                {
                    m_OperatePlayerIndex = 0;
                }
            }
        }

        // Lays out every player once the turn index is settled.
        for (int i = 0; i < m_PlayerList.Count; i++)
        {
            var model = m_PlayerList[i].pModel.Child("Train/Train");
            // A negative Consolidated value means the player is not listed under another player
            // (ResetAvatar lists players whose Consolidated equals its index), so the model and
            // train are shown again.
            if (cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Consolidated < 0)
            {
                m_PlayerList[i].pModel.gameObject.SetActive(true);
                if (model != null)
                {
                    model.gameObject.SetActive(true);
                }
            }

            var _yPos = DEFAULT_AVATER_POS_Y;
            // The operating player's HUD and its three extra slots always sit at rest height.
            if (i == m_OperatePlayerIndex)
            {
                GameObject hud = m_PlayerList[i].pModel.Child("HUD_avatar").gameObject;
                hud.GetComponent<RectTransform>().SetLocalPositionY(DEFAULT_AVATER_POS_Y);
                SetAvatarOtherYPos(i, DEFAULT_AVATER_POS_Y);
            }
            else
            {
                // A player at the operating player's station hides its train and moves its HUD up
                // one step.
                if (cSystem.PrefMgr.GameData.PlayerInfo[m_OperatePlayerIndex].Status.NowStation == cSystem.PrefMgr.GameData.PlayerInfo[i].Status.NowStation)
                {
                    if (model != null)
                    {
                        model.gameObject.SetActive(false);
                    }
                    _yPos += ADD_AVATER_POS_Y;
                }

                // Each lower-indexed standalone player at the same station, other than the
                // operating one, adds one more step. If player 2 shares a station with the
                // operating player 0 and with player 1, it ends at 0.9.
                for (int loop = 0; loop < i; loop++)
                {
                    if (loop != m_OperatePlayerIndex
                        && cSystem.PrefMgr.GameData.PlayerInfo[loop].Status.Consolidated < 0
                        && cSystem.PrefMgr.GameData.PlayerInfo[loop].Status.NowStation == cSystem.PrefMgr.GameData.PlayerInfo[i].Status.NowStation)
                    {
                        if (m_PlayerList[i].pModel.Child("Train/Train") != null)
                        {
                            m_PlayerList[i].pModel.Child("Train/Train").gameObject.SetActive(false);
                        }
                        _yPos += ADD_AVATER_POS_Y;
                    }
                }
                GameObject hud = m_PlayerList[i].pModel.Child("HUD_avatar").gameObject;
                hud.GetComponent<RectTransform>().SetLocalPositionY(_yPos);
                SetAvatarOtherYPos(i, _yPos);
            }

            // With EventChange the HUD is raised one step above the stacked height and then hidden
            // with its extra slots: a non-operating player at the operating station ends at 0.5 +
            // 0.2 + 0.2 = 0.9, hidden.
            if (cSystem.PrefMgr.GameData.PlayerInfo[i].Status.EventChange)
            {
                GameObject hud = m_PlayerList[i].pModel.Child("HUD_avatar").gameObject;
                hud.GetComponent<RectTransform>().SetLocalPositionY(DEFAULT_AVATER_POS_Y);
                _yPos += ADD_AVATER_POS_Y;
                hud.GetComponent<RectTransform>().SetLocalPositionY(_yPos);
                hud.SafeSetActivate(false);
                SetAvatarOtherHide(i);
            }
        }

        // From here on HideModel is allowed to act.
        m_HitStartFlg = true;
    }

    public void OperateReset()
    {
        // Goes through cSystem.CharacterMgr and needs an operating player, since OperatePlayer
        // returns null when none is set.
        cSystem.CharacterMgr.OperatePlayer().OperateInit();
    }

    public bool WaitView()
    {
        // Indexes the list without a range check, so an operating player must already be set.
        return m_PlayerList[m_OperatePlayerIndex].IsMoveEnd;
    }

    public bool WaitBranch()
    {
        if (m_OperatePlayerIndex >= 0
            && m_PlayerList.Count > m_OperatePlayerIndex)
        {
            return m_PlayerList[m_OperatePlayerIndex].IsBranchflag;
        }

        Debug.Log("" + MethodBase.GetCurrentMethod().Name + ": out of range : m_OperatePlayerIndex=" + m_OperatePlayerIndex + " , m_PlayerList.Count=" + m_PlayerList.Count);
        return false;
    }

    public void TrainMove(int param)
    {
        // The branch flag is cleared before the transition, so WaitBranch returns false
        // afterwards. Params 1 to 4 fire SWITCH_1 to SWITCH_4, 9 fires SWITCH_5, and any other
        // value only clears the flag.
        m_PlayerList[m_OperatePlayerIndex].IsBranchflag = false;
        switch (param)
        {
            case 1:
                m_PlayerList[m_OperatePlayerIndex].TransitionFSM("SWITCH_1");
                break;

            case 2:
                m_PlayerList[m_OperatePlayerIndex].TransitionFSM("SWITCH_2");
                break;

            case 3:
                m_PlayerList[m_OperatePlayerIndex].TransitionFSM("SWITCH_3");
                break;

            case 4:
                m_PlayerList[m_OperatePlayerIndex].TransitionFSM("SWITCH_4");
                break;

            case 9:
                m_PlayerList[m_OperatePlayerIndex].TransitionFSM("SWITCH_5");
                break;
        }

    }

    public void HideModel(int playerNum)
    {
        // playerNum is 1-based here and is decremented before use; nothing happens before the
        // first turn step.
        if (m_HitStartFlg)
        {
            playerNum--;
            // The operating player's model is hidden only while m_HitTunnelFlg is set.
            if (playerNum != m_OperatePlayerIndex
                || m_HitTunnelFlg)
            {
                if (m_PlayerList[playerNum].pModel.Child("Train/Train") != null)
                {
                    m_PlayerList[playerNum].pModel.Child("Train/Train").gameObject.SetActive(false);
                }

                if (m_PlayerList[playerNum].pModel.Child("PACMAN") != null)
                {
                    m_PlayerList[playerNum].pModel.Child("PACMAN").gameObject.SetActive(false);
                }

                // Outside a tunnel the hidden player's HUD and extra slots rise one step;
                // ActiveModel lowers them again.
                if (!m_HitTunnelFlg)
                {
                    GameObject hud = m_PlayerList[playerNum].pModel.Child("HUD_avatar").gameObject;
                    hud.GetComponent<RectTransform>().SetLocalPositionY(hud.GetComponent<RectTransform>().localPosition.y + ADD_AVATER_POS_Y);
                    AddAvatarOtherYPos(playerNum);
                }
            }
        }
    }

    public void ActiveModel(int playerNum)
    {
        // Also 1-based, and unlike HideModel it runs without waiting for m_HitStartFlg.
        playerNum--;
        if (m_PlayerList[playerNum].pModel.Child("Train/Train") != null)
        {
            m_PlayerList[playerNum].pModel.Child("Train/Train").gameObject.SetActive(true);
        }

        // For an EventChange player the "PACMAN" child is shown and its movement switched on.
        if (cSystem.PrefMgr.GameData.PlayerInfo[playerNum].Status.EventChange)
        {
            if (m_PlayerList[playerNum].pModel.Child("PACMAN") != null)
            {
                m_PlayerList[playerNum].pModel.Child("PACMAN").gameObject.SetActive(true);
                m_PlayerList[playerNum].ChangePACMANMove(true);
            }
        }

        if (playerNum != m_OperatePlayerIndex)
        {
            GameObject hud = m_PlayerList[playerNum].pModel.Child("HUD_avatar").gameObject;
            // The main HUD is lowered only while above rest height, so repeated calls stop at 0.5;
            // the extra slots are lowered every time.
            if (hud.GetComponent<RectTransform>().localPosition.y > DEFAULT_AVATER_POS_Y)
            {
                hud.GetComponent<RectTransform>().SetLocalPositionY(hud.GetComponent<RectTransform>().localPosition.y - ADD_AVATER_POS_Y);
            }
            SubtractionAvatarOtherYPos(playerNum);
        }

        //みんなのジドリー 見えてなかったら
        if (cSystem.PrefMgr.GameData.PlayerInfo[playerNum].Status.type >= 1
            && cSystem.PrefMgr.GameData.PlayerInfo[playerNum].Status.UseTrain.IndexOf("tra") < 0)
        {
            // A player with type 1 or above whose UseTrain lacks "tra" ends with all its avatar
            // HUDs hidden.
            cSystem.CharacterMgr.DeleteAvatar(playerNum);
        }
    }

    /// <summary>
    /// Takes a 0-based index, unlike HideModel and ActiveModel.
    /// </summary>
    public bool GetNextStationStopFlag(int playerNum)
    {
        return m_PlayerList[playerNum].m_NextStationStop;
    }

    /// <summary>
    /// Each player has three extra slots, HUD_avatar_1 to HUD_avatar_3, under HUD_avatar_other;
    /// this and the next four methods apply one change to all three.
    /// </summary>
    public void SetAvatarOtherHide(int playerNum)
    {
        GameObject hudOther = m_PlayerList[playerNum].pModel.Child("HUD_avatar_other").gameObject;

        for (int loop = 1; loop <= 3; loop++)
        {
            GameObject hud = hudOther.Child("HUD_avatar_" + loop).gameObject;
            hud.SafeSetActivate(false);
        }
    }

    public void SetAvatarOtherYPos(int playerNum, float yPos)
    {
        GameObject hudOther = m_PlayerList[playerNum].pModel.Child("HUD_avatar_other").gameObject;

        for (int loop = 1; loop <= 3; loop++)
        {
            GameObject hud = hudOther.Child("HUD_avatar_" + loop).gameObject;
            hud.GetComponent<RectTransform>().SetLocalPositionY(yPos);
        }
    }

    public void AddAvatarOtherYPos(int playerNum)
    {
        GameObject hudOther = m_PlayerList[playerNum].pModel.Child("HUD_avatar_other").gameObject;

        for (int loop = 1; loop <= 3; loop++)
        {
            GameObject hud = hudOther.Child("HUD_avatar_" + loop).gameObject;
            hud.GetComponent<RectTransform>().SetLocalPositionY(hud.GetComponent<RectTransform>().localPosition.y + ADD_AVATER_POS_Y);
        }
    }

    public void SubtractionAvatarOtherYPos(int playerNum)
    {
        GameObject hudOther = m_PlayerList[playerNum].pModel.Child("HUD_avatar_other").gameObject;

        for (int loop = 1; loop <= 3; loop++)
        {
            GameObject hud = hudOther.Child("HUD_avatar_" + loop).gameObject;
            // Reads the slot's current height through transform.Find and subtracts one step, with
            // no floor at rest height.
            hud.GetComponent<RectTransform>().SetLocalPositionY(hudOther.transform.Find("HUD_avatar_" + loop).GetComponent<RectTransform>().localPosition.y - ADD_AVATER_POS_Y);
        }
    }

    public void InitAvatarOtherYPos(int playerNum)
    {
        GameObject hudOther = m_PlayerList[playerNum].pModel.Child("HUD_avatar_other").gameObject;

        for (int loop = 1; loop <= 3; loop++)
        {
            GameObject hud = hudOther.Child("HUD_avatar_" + loop).gameObject;
            hud.GetComponent<RectTransform>().SetLocalPositionY(DEFAULT_AVATER_POS_Y);
        }
    }

    /// <summary>
    /// Acts only for an EventChange player, raising the HUD one step and hiding it with its extra
    /// slots; otherwise nothing changes.
    /// </summary>
    public void SetAvatarChangePos(int playerNum)
    {
        float yPos = DEFAULT_AVATER_POS_Y;

        GameObject hud = m_PlayerList[playerNum].pModel.Child("HUD_avatar").gameObject;

        //イベント中なら高さによける
        if (cSystem.PrefMgr.GameData.PlayerInfo[playerNum].Status.EventChange)
        {
            yPos += ADD_AVATER_POS_Y;
            hud.GetComponent<RectTransform>().SetLocalPositionY(yPos);
            hud.SafeSetActivate(false);
            SetAvatarOtherHide(playerNum);
        }
    }

    /// <summary>
    /// Puts myNum's avatar into the first inactive extra slot of playerNum, copying its image and
    /// balloon textures; when all three are active no slot is written.
    /// </summary>
    public void SetAvatar(int playerNum, int myNum, bool model = true)
    {
        GameObject hudOther = m_PlayerList[playerNum].pModel.Child("HUD_avatar_other").gameObject;
        GameObject hudMy = m_PlayerList[myNum].pModel.Child("HUD_avatar").gameObject;

        for (int loop = 1; loop <= 3; loop++)
        {
            GameObject hud = hudOther.Child("HUD_avatar_" + loop).gameObject;
            if (hud.GetActive() == false)
            {
                hud.SetActive(true);
                // Records which player fills slot loop, so RemoveAvater can find it later.
                m_PlayerList[playerNum].pAvaterSetNum[loop - 1] = myNum;
                if (hud.Child("Image") != null
                    && hudMy.Child("Image") != null)
                {
                    hud.Child("Image").GetComponent<RawImage>().texture = hudMy.Child("Image").GetComponent<RawImage>().texture;
                }
                if (hud.Child("balloon") != null
                    && hudMy.Child("balloon") != null)
                {
                    hud.Child("balloon").GetComponent<RawImage>().texture = hudMy.Child("balloon").GetComponent<RawImage>().texture;
                }
                break;
            }
        }


        // With model set, myNum's model and own HUD are hidden, and playerNum's train is left
        // active when it has one.
        if (model)
        {
            if (m_PlayerList[myNum].pModel.Child("Train/Train") != null)
            {
                m_PlayerList[playerNum].pModel.Child("Train/Train").gameObject.SetActive(false);
            }
            m_PlayerList[myNum].pModel.gameObject.SetActive(false);
            hudMy.SetActive(false);

            if (m_PlayerList[playerNum].pModel.Child("Train/Train") != null)
            {
                m_PlayerList[playerNum].pModel.Child("Train/Train").gameObject.SetActive(true);
            }
        }

        if (cSystem.PrefMgr.GameData.PlayerInfo[myNum].Status.type >= 1
            && cSystem.PrefMgr.GameData.PlayerInfo[myNum].Status.UseTrain.IndexOf("tra") < 0)
        {
            cSystem.CharacterMgr.DeleteAvatar(myNum);
        }
    }

    /// <summary>
    /// Finds the active slot of playerNum that holds myNum, hides it, and moves the later slots
    /// down so the filled ones stay packed from slot 1.
    /// </summary>
    public void RemoveAvater(int playerNum, int myNum, bool model = true)
    {
        GameObject hudOther = m_PlayerList[playerNum].pModel.Child("HUD_avatar_other").gameObject;
        GameObject hudMy = m_PlayerList[myNum].pModel.Child("HUD_avatar").gameObject;

        for (int loop = 1; loop <= 3; loop++)
        {
            GameObject hud = hudOther.Child("HUD_avatar_" + loop).gameObject;
            if (hud.GetActive() == true)
            {
                if (m_PlayerList[playerNum].pAvaterSetNum[loop - 1] != myNum)
                {
                    continue;
                }

                hud.SetActive(false);
                int tagLoop = loop;

                // Shifts each later slot into the freed one: with slots A, B, C and A removed,
                // slot 1 takes B's textures and number, slot 2 takes C's, and slot 3 is hidden.
                for (int j = (loop + 1); j <= 3; j++)
                {
                    GameObject hudOld = m_PlayerList[playerNum].pModel.Child("HUD_avatar_other/HUD_avatar_" + j).gameObject;
                    GameObject hudNew = m_PlayerList[playerNum].pModel.Child("HUD_avatar_other/HUD_avatar_" + tagLoop).gameObject;
                    if (hudOld != null && hudNew != null)
                    {
                        if (hudOld.GetActive())
                        {
                            hudNew.SetActive(true);
                        }
                        if (hudNew.Child("Image") != null
                            && hudOld.Child("Image") != null)
                        {
                            hudNew.Child("Image").GetComponent<RawImage>().texture = hudOld.Child("Image").GetComponent<RawImage>().texture;
                        }
                        if (hudNew.Child("balloon") != null
                            && hudOld.Child("balloon") != null)
                        {
                            hudNew.Child("balloon").GetComponent<RawImage>().texture = hudOld.Child("balloon").GetComponent<RawImage>().texture;
                        }
                        hudOld.SetActive(false);
                        m_PlayerList[playerNum].pAvaterSetNum[tagLoop - 1] = m_PlayerList[playerNum].pAvaterSetNum[j - 1];
                        tagLoop++;
                    }
                }

                break;
            }
        }


        // With model set, myNum's model, train and own HUD are shown again.
        if (model)
        {
            if (m_PlayerList[myNum].pModel.Child("Train/Train") != null)
            {
                m_PlayerList[myNum].pModel.Child("Train/Train").gameObject.SetActive(true);
            }
            m_PlayerList[myNum].pModel.gameObject.SetActive(true);
            hudMy.SetActive(true);
        }

        //みんなジドリー 見えてなかったら
        if (cSystem.PrefMgr.GameData.PlayerInfo[myNum].Status.type >= 1
            && cSystem.PrefMgr.GameData.PlayerInfo[myNum].Status.UseTrain.IndexOf("tra") < 0)
        {
            cSystem.CharacterMgr.DeleteAvatar(myNum);
        }
    }

    /// <summary>
    /// Rebuilds playerNum's extra slots from the Consolidated values in PlayerInfo, not from
    /// pAvaterSetNum, which is not written here.
    /// </summary>
    public void ResetAvatar(int playerNum)
    {
        GameObject hudOther = m_PlayerList[playerNum].pModel.Child("HUD_avatar_other").gameObject;
        GameObject hudMy = m_PlayerList[playerNum].pModel.Child("HUD_avatar").gameObject;

        for (int loop = 1; loop <= 3; loop++)
        {
            GameObject hud = hudOther.Child("HUD_avatar_" + loop).gameObject;
            hud.SafeSetActivate(false);
        }

        // Only a Consolidated of exactly -1 shows the own HUD and goes on; any other value hides
        // it and returns with every extra slot hidden.
        if (cSystem.PrefMgr.GameData.PlayerInfo[playerNum].Status.Consolidated == -1)
        {
            hudMy.SafeSetActivate(true);
        }
        else
        {
            hudMy.SafeSetActivate(false);
            return;
        }

        //みんなジドリー 見えてなかったら
        if (cSystem.PrefMgr.GameData.PlayerInfo[playerNum].Status.type >= 1
            && cSystem.PrefMgr.GameData.PlayerInfo[playerNum].Status.UseTrain.IndexOf("tra") < 0)
        {
            cSystem.CharacterMgr.DeleteAvatar(playerNum);
        }

        //イベント中なら高さによける
        if (cSystem.PrefMgr.GameData.PlayerInfo[playerNum].Status.EventChange)
        {
            GameObject hud = m_PlayerList[playerNum].pModel.Child("HUD_avatar").gameObject;
            hud.SafeSetActivate(false);
        }

        // Fills slots in list order: if players 1 and 3 have Consolidated equal to 0, slot 1 of
        // player 0 shows player 1 and slot 2 shows player 3.
        int tagHudOther = 0;
        for (int loop = 0; loop < m_PlayerList.Count; loop++)
        {
            if (loop == playerNum)
            {
                continue;
            }

            if (cSystem.PrefMgr.GameData.PlayerInfo[loop].Status.Consolidated == playerNum)
            {
                GameObject hud = hudOther.Child("HUD_avatar_" + (tagHudOther + 1)).gameObject;
                hud.SafeSetActivate(true);
                GameObject hudPlayer = m_PlayerList[loop].pModel.Child("HUD_avatar").gameObject;
                if (hud.Child("Image") != null
                    && hudPlayer.Child("Image") != null)
                {
                    hud.Child("Image").GetComponent<RawImage>().texture = hudPlayer.Child("Image").GetComponent<RawImage>().texture;
                }
                if (hud.Child("balloon") != null
                    && hudPlayer.Child("balloon") != null)
                {
                    hud.Child("balloon").GetComponent<RawImage>().texture = hudPlayer.Child("balloon").GetComponent<RawImage>().texture;
                }

                tagHudOther++;
            }
            // Any other player with EventChange has its own extra slots hidden.
            if (cSystem.PrefMgr.GameData.PlayerInfo[loop].Status.EventChange)
            {
                SetAvatarOtherHide(loop);
            }
        }
    }

    /// <summary>
    /// Hides the three extra slots and the player's own HUD, leaving the model and train as they
    /// are.
    /// </summary>
    public void DeleteAvatar(int playerNum)
    {
        GameObject hudOther = m_PlayerList[playerNum].pModel.Child("HUD_avatar_other").gameObject;
        GameObject hudMy = m_PlayerList[playerNum].pModel.Child("HUD_avatar").gameObject;

        for (int loop = 1; loop <= 3; loop++)
        {
            GameObject hud = hudOther.Child("HUD_avatar_" + loop).gameObject;
            hud.SafeSetActivate(false);
        }
        hudMy.SafeSetActivate(false);
    }

    /// <summary>
    /// A count of 0 or below hides the whole counter; otherwise the digits are shown as sprites
    /// found by the name "pas_num_" plus the digit, and Array.Find gives null when no sprite has
    /// that name.
    /// </summary>
    public void SetPassengerCount(int playerNum, int count, Sprite[] num_sprite)
    {
        GameObject hud = m_PlayerList[playerNum].pModel.Child("HUD_EventCount").gameObject;
        if (count > 0)
        {
            hud.SafeSetActivate(true);
            hud.Child("Image_num1").SafeSetActivate(false);
            hud.Child("Image_num2").SafeSetActivate(false);
            hud.Child("Image_num3").SafeSetActivate(false);
            //二桁数なら
            if (count >= 10)
            {
                hud.Child("Image_num2").SafeSetActivate(true);
                hud.Child("Image_num3").SafeSetActivate(true);
                int num1 = count % 10;
                int num2 = count / 10;

                Sprite sprite1 = Array.Find(num_sprite, sprite => sprite.name.Equals("pas_num_" + num1));
                hud.Child("Image_num2").GetComponent<Image>().sprite = sprite1;
                //スプライトのサイズに調節
                GameObject Image_num2 = hud.transform.Find("Image_num2").gameObject;
                Graphic graph1 = Image_num2.GetComponent<Graphic>();
                if (graph1)
                {
                    graph1.SetNativeSize();
                }

                Sprite sprite2 = Array.Find(num_sprite, sprite => sprite.name.Equals("pas_num_" + num2));
                hud.Child("Image_num3").GetComponent<Image>().sprite = sprite2;
                //スプライトのサイズに調節
                GameObject Image_num3 = hud.transform.Find("Image_num3").gameObject;
                Graphic graph2 = Image_num3.GetComponent<Graphic>();
                if (graph2)
                {
                    graph2.SetNativeSize();
                }
            }
            else
            {
                //数字セット
                hud.Child("Image_num1").SafeSetActivate(true);
                // A single digit goes into Image_num1 only, e.g. 5 uses "pas_num_5".
                Sprite numSprite = Array.Find(num_sprite, sprite => sprite.name.Equals("pas_num_" + count));
                hud.Child("Image_num1").GetComponent<Image>().sprite = numSprite;
                //スプライトのサイズに調節
                GameObject Image_num1 = hud.transform.Find("Image_num1").gameObject;
                Graphic graph = Image_num1.GetComponent<Graphic>();
                if (graph)
                {
                    graph.SetNativeSize();
                }
            }
        }
        else
        {
            hud.SafeSetActivate(false);
        }
    }

    public void DestroyLoadedTrain(string trainName)
    {
        // Null or empty names are ignored.
        if (string.IsNullOrEmpty(trainName))
        {
            return;
        }

        if (loadedTrain.ContainsKey(trainName))
        {
            // The loaded train is kept while any player still uses that name; otherwise its object
            // is destroyed and the entry removed.
            foreach (cPlayer player in m_PlayerList)
            {
                if (player.trainName == trainName)
                {
                    return;
                }
            }
            UnityEngine.Object.Destroy(loadedTrain[trainName]);
            loadedTrain.Remove(trainName);
        }
    }

}
