/*
 * Stores which controller and which player are bound to this object. The MAX value of each enum
 * means "unassigned": it is the starting value, and each Clear method puts it back.
 */
using ick;
using Library.Common;
using UnityEngine;
using UnityEngine.UI;

public class cControllerPressButton : MonoBehaviour
{
    /// <summary>
    /// GetControllerID returns ControllerMAX until SetControllerID runs, and again after
    /// ClearControllerID, so callers can test for MAX to see that no controller is bound.
    /// </summary>
    cControllerInputManager.eControllerID m_ControllerID = cControllerInputManager.eControllerID.ControllerMAX;
    cCursorManager.ePlayerID m_PlayerID = cCursorManager.ePlayerID.PlayerMAX;

    public cControllerPressButton() { }

    // 接続コントローラーを取得
    public cControllerInputManager.eControllerID GetControllerID()
    {
        return m_ControllerID;
    }
    // 接続コントローラーを設定
    public void SetControllerID(cControllerInputManager.eControllerID controller)
    {
        m_ControllerID = controller;
    }
    // 接続コントローラー情報を破棄
    public void ClearControllerID()
    {
        m_ControllerID = cControllerInputManager.eControllerID.ControllerMAX;
    }

    // プレイヤーを取得
    public cCursorManager.ePlayerID GetPlayerID()
    {
        return m_PlayerID;
    }
    // プレイヤーを設定
    public void SetPlayerID(cCursorManager.ePlayerID player)
    {
        m_PlayerID = player;
    }
    // プレイヤー情報を破棄
    public void ClearPlayerID()
    {
        m_PlayerID = cCursorManager.ePlayerID.PlayerMAX;
    }
}
