/*
 * Keeps multiplayer session state in a singleton that survives scene loads: Photon mode flags, the
 * local Photon ID, per-player records, room parameters, a party log and a map from stamp slots to
 * stamp IDs. Start fills the stamp map from saved preferences. Connect opens a Photon connection
 * only when none is active, and the Photon callbacks here only log.
 */
using UnityEngine;
using System.Collections.Generic;
using Library.Common;
using Library.DesignPattern;

public class cMultiPlayManager : cSingleton<cMultiPlayManager>
{
    public const int STAMP_NUM = 49; // アセットのimageファイルの枚数

    #region Photon

    public bool IsMultiMode { get; set; }

    public bool IsMultiLeader { get; set; }

    public bool IsMultiSolo { get; set; }

    public bool IsGameOver { get; set; }

    public bool IsContinue { get; set; }

    public int start_point { get; set; }

    public string destination_1 { get; set; }

    #endregion Photon

    public int MyPhotonID; // 自分のPhotonID
    public GameObject punBehavior;
    /// <summary>
    /// Maps a slot index to a stamp ID and is filled by SetStampIds.
    /// </summary>
    public Dictionary<int, int> stamp_ids = new Dictionary<int, int>();
    public cMultiParty.cRoomParam roomParam = new cMultiParty.cRoomParam();

    public Dictionary<int, int> UserID = new Dictionary<int, int>(); // key...PhotonID 

    public List<cMultiPlayer> m_pListPlayer = new List<cMultiPlayer>();
    public List<string> multiPartyLog = new List<string>();

    private bool ConnectInUpdate = true; // AlwaysConnects

    private void Awake()
    {
        // Keeps this manager and its state when scenes change.
        DontDestroyOnLoad(this);
    }

    // Use this for initialization
    private void Start()
    {
        SetStampIds();
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void StartOfflineMode()
    {
    }

    public void Connect(string gameVersion)
    {
        // The guard keeps repeated calls from reconnecting a client that is already connected.
        if (!PhotonNetwork.connected)
        {
            PhotonNetwork.CrcCheckEnabled = true;
            PhotonNetwork.ConnectUsingSettings(gameVersion); //InRoomCallbackを実装している全オブジェクトで受け取れる
        }
    }

    public void Disconnect()
    {
        PhotonNetwork.Disconnect();
    }

    // サーバーが使用可能であるとき、クライアントが認証前に呼び出されます。
    private void OnConnectedToPhoton()
    {
        Debug.Log("サーバーが使用可能であるとき、クライアントが認証前に呼び出されます。");
    }

    // ネットワーク接続が失敗した場合に呼ばれます。
    private void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        Debug.Log("Photonサーバーに繋げなかった場合に呼ばれます。");
    }

    /// <summary>
    /// Keys already in stamp_ids are never removed, so on a repeat call a slot saved as 0 keeps its
    /// earlier value. For example, saved data [5,0,7] sets slot 0 to 5 and slot 2 to 7, and skips
    /// slot 1.
    /// </summary>
    public void SetStampIds()
    {
        string stampData = PlayerPrefsWrapper.GetString("StampData", string.Empty); // 持ってるスタンプのデータ
        if (!string.IsNullOrEmpty(stampData))
        {
            int[] st = LitJson.JsonMapper.ToObject<int[]>(stampData);
            for (int i = 0; i < st.Length; i++)
            {
                if (st[i] != 0) stamp_ids[i] = st[i]; // 0 は空きスロット
            }
        }
        else
        {
            // With no saved data, slots 0 to 35 get IDs 1 to 36. The count is fixed at 36 and does
            // not use STAMP_NUM.
            for (int i = 0; i < 36; i++)
            {
                stamp_ids[i] = i + 1; // StampDataと同じでパーティ用スタンプが１～３６
            }
        }
    }

    /// <summary>
    /// One record per participant. The one-argument constructor sets only Player and leaves every
    /// int field at 0.
    /// </summary>
    public class cMultiPlayer
    {
        public PhotonPlayer Player;
        public int UserID;
        public int Rank;    // 順位
        public int AI;    // AIか
        public int Avatar; // アバター
        public int EffectItem;
        public int BoostItem;

        public cMultiPlayer(PhotonPlayer player)
        {
            this.Player = player;
        }
        public cMultiPlayer(PhotonPlayer player, int rank, int ai,int userid,int effect_item,int boost_item)
        {
            this.Player = player;
            this.Rank = rank;
            this.AI = ai;
            this.UserID = userid;
            this.EffectItem = effect_item;
            this.BoostItem = boost_item;
        }
    }
}
