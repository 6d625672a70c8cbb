/*
 * Shows a per-user notice screen whose title and OK button action depend on the login user state
 * held in cSystem.PrefMgr.UserData.Login. Start fills in the title, body text and button handler,
 * writes a behavior log entry, then, unless the account is locked, records the notice index in
 * PlayerPrefs under "message_idx".
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// ユーザー個別お知らせシーン.
/// </summary>
[DisallowMultipleComponent]
public class cSceneMessage : cScene
{
    /// <summary>
    /// ユーザー状態.
    /// </summary>
    private enum eState
    {
        /// <summary>
        /// Integer values are compared against Login.UserState by casting in Start.
        /// </summary>
        eLock = -1,
        eNormal = 0,
        eMessage,    // お知らせメッセージ表示
        eAlert,      // 警告メッセージ表示
    }

    [SerializeField]
    private Text m_txTitle = null;
    [SerializeField]
    private Text m_txMessage = null;
    [SerializeField]
    private Button m_btnOK = null;

    protected override void Start()
    {
        // ユーザー状態で挙動をわける.
        switch (cSystem.PrefMgr.UserData.Login.UserState)
        {
            // For a locked account, OK leads back to the Title scene via LoadLevel instead of
            // LoadScene.
            case (int)eState.eLock:
                m_txTitle.text = "アカウントロック";
                // アカウントロック時はタイトルに戻る.
                m_btnOK.onClick.AddListener(() =>
                {
                    cSystem.SceneCtrl.LoadLevel("Title", true);
                });
                break;

            // Normal state sets no title and attaches no listener, so the OK button does nothing.
            case (int)eState.eNormal:
                break;

            case (int)eState.eMessage:
                m_txTitle.text = "お知らせ";
                m_btnOK.onClick.AddListener(() =>
                {
                    cSystem.SceneCtrl.LoadScene("Main", true, true, false);
                });
                break;

            case (int)eState.eAlert:
                m_txTitle.text = "警告";
                m_btnOK.onClick.AddListener(() =>
                {
                    cSystem.SceneCtrl.LoadScene("Main", true, true, false);
                });
                break;
        }
        // The message body is set for every state, including values outside this enum.
        m_txMessage.text = cSystem.PrefMgr.UserData.Login.Message;
        string CacheMessage = String.Format("ユーザー個別お知らせ表示_user_state[{0}] notice [{1}]",
                                    cSystem.PrefMgr.UserData.Login.UserState, cSystem.PrefMgr.UserData.Login.MessageIdx);
        cSystem.SetBehaviorLog(121001,
                CacheMessage, true);
        //出力された場合、起動直後にメッセージを表示させない様保存している
        if (cSystem.PrefMgr.UserData.Login.UserState != (int)eState.eLock)
        {
            // The stored index only grows: with 3 cached and MessageIdx 5, it saves 5; with
            // MessageIdx 2, it keeps 3.
            int cachMsgIdx = PlayerPrefsWrapper.GetInt("message_idx", 0);
            if (cachMsgIdx < cSystem.PrefMgr.UserData.Login.MessageIdx)
            {
                cachMsgIdx = cSystem.PrefMgr.UserData.Login.MessageIdx;
                PlayerPrefsWrapper.SetInt("message_idx", cachMsgIdx);
                PlayerPrefsWrapper.Save();
            }
        }
    }
}
