/*
 * Shows a screen that converts IC into coins. CoinButtonCreate builds one button per conversion
 * entry in the database. A click goes to SetConnectNext, which checks the IC balance and opens a
 * two-button popup whose choices send PlayMaker FSM events. Action_ToConvertCurrency sends the
 * exchange request for the ID kept in m_button_id. Server replies reach Notify, which stores them
 * in m_ConnectInfo, writes the new balances into the user data and refreshes the UpdownUI created
 * in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Library.Common;

public class cSceneCoin_Shop : cScene
{
    private cConnectInfo m_ConnectInfo = new cConnectInfo();
    private int m_NowCoroutineId = -1;
    private bool m_FsmInvokeInit = true;

    /// <summary>
    /// Holds the last finished server call that Notify reported: its type, its reply object and its
    /// connect flag. Reset clears the reply and sets IsConnect back to true, but it leaves Type
    /// unchanged.
    /// </summary>
    private class cConnectInfo
    {

        public cServerConnectManager.eConnectType Type { get; set; }

        public object Data { get; set; }

        public bool IsConnect { get; set; }


        public cConnectInfo()
        {
            Reset();
        }

        public void Reset()
        {
            Data = null;
            IsConnect = true;
        }
    }



    /// <summary>
    /// Parent of the generated buttons. The template m_CoinButton may also sit here, and a rebuild
    /// keeps it.
    /// </summary>
    [Header("Coin購入ボタン設置")]
    [SerializeField, Tooltip("Coin購入ボタン設置場所")]
    private Transform m_ScrollContents;

    /// <summary>
    /// Template that is cloned once per conversion entry. Each clone is activated with
    /// SetActive(true), so the template itself can stay hidden.
    /// </summary>
    [Header("Coin購入ボタン画像")]
    [SerializeField, Tooltip("Coin購入ボタン画像")] private GameObject m_CoinButton;

    // UP/down
    private cUISetting m_spUpdownUI;

    // Click Button
    private int m_button_id;


    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        // UP/Down
        GameObject MenuUI = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/UI/UpdownUI"));
        // A new UpdownUI prefab copy is made each time the scene starts. Its cUISetting is kept so
        // Notify can refresh the top UI after the balances change.
        m_spUpdownUI = MenuUI.GetComponentInChild<cUISetting>("UpdownUI");

        // フェードイン開始
        TransitionFSM("TRANSITION");
    }

    public void CoinButtonCreate()
    {

        // 初期化処理
        for (int i = 0; i < m_ScrollContents.childCount; ++i)
        {
            // Destroy only takes effect at the end of the frame, so childCount and the GetChild
            // indexes stay stable during this loop. The template is skipped because it is cloned
            // below.
            if (m_ScrollContents.GetChild(i) != m_CoinButton.transform)
            {
                Destroy(m_ScrollContents.GetChild(i).gameObject);
            }
        }

        // Coin購入ボタン生成
        for (int i = 0; i < cSystem.DatabaseMgr.GetConvertCurrenciesCount(); i++)
        {

            // Conversion entries use 1-based IDs, so a count of 3 reads IDs 1, 2 and 3.
            cServerConnectManager.cConvertCurrencies data = cSystem.DatabaseMgr.GetConvertCurrencies(i + 1);

            GameObject createImage = Instantiate(m_CoinButton);
            createImage.SetActive(true);

            // The clone's name carries the entry ID and the click handler parses it back. For
            // example, the third button is named "3" and calls SetConnectNext(3). createImage is
            // declared inside the loop, so each lambda reads its own clone.
            createImage.name = (i + 1).ToString();
            createImage.transform.SetParent(m_ScrollContents, false);

            //　画像変換
            RawImage tmpRawImage = createImage.GetComponentInChild<RawImage>("Icon");
            tmpRawImage.texture = Resources.Load("Texture/Item/" + data.icon_name) as Texture2D;

            // コイン数
            Text tmpText1 = createImage.GetComponentInChild<Text>("Title");
            tmpText1.text = "コイン　" + data.coin.ToString() + "枚";

            // コイン枚数
            Text tmpText2 = createImage.GetComponentInChild<Text>("Count/TXT_Num");
            TextExt.Text(tmpText2, data.coin);

            // 価格
            Text tmpText3 = createImage.GetComponentInChild<Text>("Cost/TXT_Cost");
            tmpText3.text = data.icoca.ToString() + "枚";

            // 説明文
            Text tmpText4 = createImage.transform.GetComponentInChild<Text>("Message");
            tmpText4.text = string.Format("IC{0}枚でコイン{1}枚と変換", data.icoca, data.coin);

            // ノードの取得
            Button tmpButton = createImage.GetComponentInChild<Button>("Background");
            tmpButton.onClick.AddListener(() => { SetConnectNext(int.Parse(createImage.name)); });
        }

        // フェードイン開始
        TransitionFSM("TRANSITION");
    }

    /// <summary>
    /// Compares the total IC with the entry's cost. The total is paid plus free IC, as Notify sets
    /// it. For example, a balance of 50 against a cost of 100 opens the shortage popup, whose OK
    /// sends SWITCH_3. With enough IC, the confirmation popup's OK sends SWITCH_2 and keeps id in
    /// m_button_id. Cancel sends BACK in both popups.
    /// </summary>
    public void SetConnectNext(int id)
    {
        cServerConnectManager.cConvertCurrencies convert = cSystem.DatabaseMgr.GetConvertCurrencies(id);

        // 足りないとき
        if (cSystem.PrefMgr.UserData.Basic.Icoca < convert.icoca)
        {

            CreatePopup_TwinButton(
                "IC不足",
                "ICが足りません！\nIC購入画面へ移動しますか？",
                "キャンセル",
                "OK",
                () => { TransitionFSM("BACK"); },
                () => { TransitionFSM("SWITCH_3"); }
            );

        }
        else
        {

            string message = string.Format("IC{0}枚をつかって、\nコイン{1}枚を変換しますか？", convert.icoca, convert.coin);

            CreatePopup_TwinButton(
                    "コインの購入確認",
                    message,
                    "キャンセル",
                    "OK",
                () => { TransitionFSM("BACK"); },
                () => { TransitionFSM("SWITCH_2"); m_button_id = id; }
            );
        }

        // フェードイン開始
        TransitionFSM("TRANSITION");
    }

    /// <summary>
    /// 戻る
    /// </summary>
    public void OnBtnBack()
    {
        cSystem.SceneCtrl.LoadPrevLevel();
    }

    /// <summary>
    /// IC購入
    /// </summary>
    public void OnICShop()
    {
        cSystem.SceneCtrl.LoadLevel("IC_Shop",true);
    }

    /// <summary>
    /// Coin変更アクション
    /// </summary>
    public void Action_ToConvertCurrency()
    {
        // m_button_id is the entry chosen in SetConnectNext. The reply comes back to Notify as a
        // ConvertCurrency result.
        cSystem.ServerMgr.Connect_ConvertCurrency(this, cSystem.PrefMgr.UserData.Basic.UserId, m_button_id);
    }

    /// <summary>
    /// Handles each queued message from cServerConnectManager in order. ConnectFinished records the
    /// call in m_ConnectInfo and then acts on its type. Connection errors, server errors and master
    /// updates call InvisibleConnect. base.Notify runs for every subject.
    /// </summary>
    public override bool Notify(cMonoBehaviourEx subject)
    {
        if (subject && (subject.SubjectData != null))
        {
            if (subject is cServerConnectManager)
            {
                for (int i = 0; i < subject.SubjectData.Count(); ++i)
                {
                    switch (subject.SubjectData[i].Command)
                    {
                        case cnxDefine.eSendType.ConnectFinished:
                            // Argument holds the connect type at index 0, the reply at index 1 and
                            // the connect flag at index 2.
                            m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
                            m_ConnectInfo.Data = subject.SubjectData[i].Argument[1];
                            m_ConnectInfo.IsConnect = (bool)subject.SubjectData[i].Argument[2];


                            switch (m_ConnectInfo.Type)
                            {
                                case cServerConnectManager.eConnectType.GetPaymentInfo:
                                    {
                                        // The cast uses "as", so a reply of another type gives
                                        // null, which logs nothing and still moves on.
                                        cServerConnectManager.cReceiveGetPaymentInfo data = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetPaymentInfo;
                                        if (data != null)
                                        {
                                            Debug.Log("[Info] 通信 GetPaymentInfo result:" + data.result + "\n");
                                        }

                                        cSystem.PrefMgr.UserData.InitPaymentInfo(data);

                                        // フェードイン開始
                                        TransitionFSM("TRANSITION");
                                    }
                                    break;

                                case cServerConnectManager.eConnectType.PaymentReserve:
                                    {
                                    }
                                    break;

                                case cServerConnectManager.eConnectType.ConvertCurrency:
                                    {
                                        cServerConnectManager.cReceiveConvertCurrencies data = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveConvertCurrencies;

                                        // Icoca is the paid part plus the free part. A reply with
                                        // icoca 120 and free_icoca 30 leaves Icoca at 150, and
                                        // SetConnectNext checks against that total.
                                        cSystem.PrefMgr.UserData.Basic.Coin = data.coin;
                                        cSystem.PrefMgr.UserData.Basic.PaymentIcoca = data.icoca;
                                        cSystem.PrefMgr.UserData.Basic.FreeIcoca = data.free_icoca;
                                        cSystem.PrefMgr.UserData.Basic.Icoca = data.icoca + data.free_icoca;

                                        //通知
                                        if (m_spUpdownUI)
                                        {
                                            // Skipped when Start found no cUISetting or it has
                                            // since been destroyed.
                                            m_spUpdownUI.SetTopUI();
                                        }

                                        // フェードイン開始
                                        TransitionFSM("TRANSITION");
                                    }
                                    break;
                            }
                            break;

                        case cnxDefine.eSendType.ConnectTimeOut:
                            {
                            }
                            break;

                        case cnxDefine.eSendType.ConnectError:
                        case cnxDefine.eSendType.ServerError:
                        case cnxDefine.eSendType.MasterUpdate:
                            {
                                // ロック解除して再表示
                                InvisibleConnect();
                            }
                            break;
                    }
                }
            }
        }
        return base.Notify(subject);
    }

    /// <summary>
    /// Sets up a general-purpose popup that shows only the right button. That button's listeners
    /// are cleared before action is added. If CreateGeneralPurposePopup gives no popup, nothing is
    /// configured and that result is returned unchanged.
    /// </summary>
    public cPopup CreatePopup_SingleButton(
        string caption,
        string body,
        string button,
        UnityEngine.Events.UnityAction action
    )
    {
        cPopup popup = CreateGeneralPurposePopup();
        if (popup)
        {
            popup.IsManualHeightChange = false;
            popup.PopType = cPopup.ePopType.ScaleTV;
            // A null or empty caption hides the caption area instead of showing blank text.
            popup.ActivateCaption(!string.IsNullOrEmpty(caption));
            if (!string.IsNullOrEmpty(caption))
            {
                popup.SetCaptionMessage(caption);
            }
            popup.ActivateBody(true);
            popup.SetBodyMessage(body);
            popup.SetBodyFontSize(28);
            popup.SetVisibleLeftButton(false);
            popup.SetVisibleRightButton(true);
            popup.SetVisibleCloseButton(false);
            popup.ClearRightButtonEvent();
            popup.SetRightButtonMessage(button);
            popup.SetRightButtonEvent(action);
            popup.Open();
        }
        return popup;
    }

    /// <summary>
    /// Same layout as CreatePopup_SingleButton, but both buttons are shown. The left, right and
    /// close listeners are cleared first, so only left_action and right_action remain attached.
    /// </summary>
    public cPopup CreatePopup_TwinButton(
string caption,
string body,
string left_button,
string right_button,
UnityEngine.Events.UnityAction left_action,
UnityEngine.Events.UnityAction right_action
)
    {
        cPopup popup = CreateGeneralPurposePopup();
        if (popup)
        {
            popup.IsManualHeightChange = false;
            popup.PopType = cPopup.ePopType.ScaleTV;
            popup.ActivateCaption(!string.IsNullOrEmpty(caption));
            if (!string.IsNullOrEmpty(caption))
            {
                popup.SetCaptionMessage(caption);
            }
            popup.ActivateBody(true);
            popup.SetBodyMessage(body);
            popup.SetBodyFontSize(28);
            popup.SetVisibleLeftButton(true);
            popup.SetVisibleRightButton(true);
            popup.SetVisibleCloseButton(false);
            popup.ClearLeftButtonEvent();
            popup.ClearRightButtonEvent();
            popup.ClearCloseButtonEvent();
            popup.SetLeftButtonMessage(left_button);
            popup.SetRightButtonMessage(right_button);
            popup.SetLeftButtonEvent(left_action);
            popup.SetRightButtonEvent(right_action);
            popup.Open();
        }
        return popup;
    }

}
