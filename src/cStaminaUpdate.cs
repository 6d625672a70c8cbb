using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 上部UIのスタミナ表示 (TopUI/Stamina): "stamina/max" in StaminaNext and the ratio as the x scale
/// of StaminaBar, read from the user data.
/// </summary>
[AddComponentMenu("Scripts/UI/StaminaUpdate")]
public class cStaminaUpdate : cMonoBehaviourEx
{
    void Start()
    {
        Reset();
    }

    /// <summary>
    /// ユーザーデータのスタミナで表示し直す.
    /// </summary>
    public void Reset()
    {
        if (cSystem.PrefMgr == null || cSystem.PrefMgr.UserData == null || cSystem.PrefMgr.UserData.Basic == null) { return; }
        int stamina = cSystem.PrefMgr.UserData.Basic.Stamina;
        int stamina_max = cSystem.PrefMgr.UserData.Basic.StaminaMax;

        Transform next = transform.Find("StaminaNext");
        Text label = next ? next.GetComponent<Text>() : null;
        if (label != null)
        {
            label.text = stamina + "/" + stamina_max;
        }
        Transform bar = transform.Find("StaminaBar");
        if (bar != null)
        {
            bar.SetLocalScaleX(stamina_max > 0 ? Mathf.Clamp01((float)stamina / stamina_max) : 0f);
        }
    }

    /// <summary>
    /// スタミナを最大まで回復して表示する.
    /// </summary>
    public void recoverMax()
    {
        if (cSystem.PrefMgr == null || cSystem.PrefMgr.UserData == null || cSystem.PrefMgr.UserData.Basic == null) { return; }
        cSystem.PrefMgr.UserData.Basic.Stamina = cSystem.PrefMgr.UserData.Basic.StaminaMax;
        Reset();
    }
}
