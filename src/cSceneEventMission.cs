/*
 * Shows the player's event mission score and rank. On start it spawns the up/down UI, fetches the
 * event's challenge-mission record from cSystem.DatabaseMgr using the session, level and mission
 * ids, and stores it in VELDANIA.MstEvent. It then requests event info from the server. The reply
 * arrives through Notify, which stores it in VELDANIA.EventInfo, fills the score and rank texts,
 * and advances the FSM. The web view button builds its URL from the stored event session id.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using static Library.Common.cnxDefine;
using UnityEngine.Events;

////Scene制御////


/// <summary>
/// 総力戦報酬受け取りシーン
/// </summary>
[DisallowMultipleComponent]
[AddComponentMenu("Scripts/Scene/Scene Title")]
public class cSceneEventMission : cScene
{
    //イベントミッション
    [SerializeField] private GameObject m_goEvent;
    [Header("webview")]
    [SerializeField] private RectTransform m_rtWebViewTgt;

    /// <summary>
    ///  1. スタート
    /// </summary>
    protected override void Start()
    {
        base.Start();

        var temp2 = Instantiate(Resources.Load("Prefab/UI/UpdownUI")) as GameObject;
        // The clone is renamed because Instantiate adds "(Clone)" to the name. This lets a later
        // GameObject.Find("UpdownUI"), such as the one in the ranking scene, find it.
        temp2.name = "UpdownUI";

        // MstEvent is set before the request goes out. OnWebViewOpen and the ranking scene both
        // read its event_session_id.
        VELDANIA.MstEvent = cSystem.DatabaseMgr.EventChallengeMissions(VELDANIA.SessionID, VELDANIA.MstMission.challenge_mission_level_id, VELDANIA.MstMission.challenge_mission_id);
        cSystem.ServerMgr.Connect_GetEventInfo(this, cSystem.PrefMgr.UserData.Basic.UserId);
    }

    /// <summary>
    /// 戻る
    /// </summary>
    public void OnBackScene()
    {
        cSystem.SceneCtrl.LoadPrevLevel();
    }

    /// <summary>
    /// 総力戦ランキング
    /// </summary>
    public void OnSceneChangeRanking()
    {
        cSystem.SceneCtrl.LoadLevel("EventRanking", true);
    }

    /// <summary>
    /// 通知を受信したときの処理を記述可能  
    /// </summary>
    public override bool Notify(cMonoBehaviourEx subject)
    {
        if ((subject != null) && (subject.SubjectData != null))
        {
            if (subject is cServerConnectManager)
            {
                // A notice can carry several entries. Each one is handled in turn, and then the
                // base class sees the subject.
                for (int i = 0; i < subject.SubjectData.Count(); i++)
                {
                    switch (subject.SubjectData[i].Command)
                    {
            
                        case eSendType.ConnectFinished:
                            {
                                //内容を格納する
                                cServerConnectManager.eConnectType type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];

                                // Argument[0] holds the connect type and Argument[1] the decoded
                                // reply. Only GetEventInfo is acted on here.
                                switch (type)
                                {

                                    //イベント情報を取得
                                    case cServerConnectManager.eConnectType.GetEventInfo:
                                        {
                                            cServerConnectManager.cReceiveGetEventInfo recv = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetEventInfo;

                                            // A session id of zero or less means there is no event
                                            // data. EventInfo and the texts then keep their
                                            // previous values, but the FSM still advances below.
                                            if (recv.event_session_id > 0)
                                            {
                                                VELDANIA.EventInfo = recv;

                                                TextExt.Text(m_goEvent.GetComponentInChild<Text>("Score/ScoreNum"),recv.point);
                                                m_goEvent.GetComponentInChild<Text>("Ranking/RankingNum").text = recv.rank + "位";
                                            }

                                            TransitionFSM("TRANSITION");
                                        }
                                        break;
                                }
                            }
                            break;

                        // Connection errors, timeouts, server errors and master updates are
                        // ignored in this scene and left to the base Notify.
                        case eSendType.ConnectError:
                            {
                            }
                            break;

                        case eSendType.ConnectTimeOut:
                            {
                            }
                            break;

                        case eSendType.ServerError:
                            {
                            }
                            break;

                        case eSendType.MasterUpdate:
                            {
                            }
                            break;
                    }
                }
            }
        }

        // The base Notify runs for every subject, including ones not handled above, and its result
        // is what this method returns.
        return base.Notify(subject);
    }

    /// <summary>
    /// webView開く
    /// </summary>
    public void OnWebViewOpen()
    {
        string domain = cSystem.ServerMgr.GetDomain(cServerConnectManager.eUrlType.Domain);

        domain += CVal.WV_EVENT_NOTICE_URL ;
        // For example, user id 123 and event session 7 append "?userid=123&eventid=7" after the
        // domain and the notice path.
        domain += string.Format("?userid={0}&eventid={1}", cSystem.PrefMgr.UserData.Basic.UserId, VELDANIA.MstEvent.event_session_id);

        cWebViewController2.OpenWebView(m_rtWebViewTgt, domain);
    }

    /// <summary>
    /// webView閉じる
    /// </summary>
    public void OnWebViewClose()
    {
        cWebViewController2.CloseWebView(m_rtWebViewTgt);
    }

    /// <summary>
    /// 接続情報
    /// </summary>
    private sealed class cConnectInfo
    {
        public cServerConnectManager.eConnectType Type;
        public object Data;
        public bool IsConnect;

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
}
