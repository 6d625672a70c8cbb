using Library.Common;
using UnityEngine;

/// <summary>
/// コントローラースティック挙動ボタン
/// </summary>
public class cCursorExclusiveButton : MonoBehaviour
{
    /// <summary>
    /// Set in the Inspector. Check matches only this exact player, so the button answers to one
    /// player alone.
    /// </summary>
    [SerializeField] cCursorManager.ePlayerID m_PlayerID;
    public cCursorExclusiveButton() { }


    /// <summary>
    /// プレイヤーID入力チェック
    /// </summary>
    /// <param name="id">入力ID</param>
    /// <returns>true:入力されたID=設定ID</returns>
    public bool Check(cCursorManager.ePlayerID id)
    {
        return (id == m_PlayerID);
    }
}
