/*
 * Localizes a Text by passing the key m_Property to cSystem.LocalizeMgr and blanking the text
 * while it waits. When the manager notifies back, Success writes the returned string, and Failed
 * restores the text that was saved in m_Temporary on the first Localize.
 */
using UnityEngine;
using UnityEngine.UI;
using Library.Common;

//-------------------------------------------
// テキスト系のローカライズキャッチ
//-------------------------------------------
[RequireComponent(typeof(Text))]
[AddComponentMenu("Scripts/ManagerItem/LocalizeItemText")]
public sealed class cLocalizeItemText : cLocalizeItem
{
  //=========================================================================
  // Inspector設定対象
  //=========================================================================
  [SerializeField]string m_Property = string.Empty;         // ローカライズのキーとして使うプロパティ

  //=========================================================================
  // プロパティ
  //=========================================================================
  Text LocalizeTarget
  {
    get
    {
      if(m_LocalizeTarget == null) m_LocalizeTarget = GetComponent<Text>();

      return m_LocalizeTarget;
    }
  }

  //=========================================================================
  // 変数
  //=========================================================================
  Text m_LocalizeTarget;
  /// <summary>
  /// Holds the text that was shown before localization, used as the fallback on Failed.
  /// </summary>
  string m_Temporary = string.Empty;                   // テンポラリ的に入れておく文章

  //=========================================================================
  // メソッド
  //=========================================================================
  //-------------------------
  // テキストを直接読みに行く場合はこれ
  //-------------------------
  public override void Localize()
  {
    if(LocalizeTarget == null || cSystem.LocalizeMgr == null) return;

    // テキストを直接取得して、文章をタグで結局ローカライズしに行く
    if(string.IsNullOrEmpty(m_Temporary))
    {
      // Captured only while empty, so later calls keep the first text. If that text was empty, a
      // later call saves whatever is shown then, for example an earlier Success result.
      m_Temporary = LocalizeTarget.text;
    }

    // Cleared so the old text is not shown while the lookup is pending.
    LocalizeTarget.text = string.Empty;
    cSystem.LocalizeMgr.Localize(this, m_Property);
  }

  //-------------------------
  // 外から常にLocalizeItemからLocalizeを叩く場合はこれ
  //-------------------------
  public override bool Notify(cMonoBehaviourEx subject)
  {
    if(subject && subject.SubjectData != null && subject is cLocalizeManager)
    {
      for(int i = 0; i < subject.SubjectData.Count(); ++i)
      {
        switch(subject.SubjectData[i].Command)
        {
        // The argument is cast with as, so a non-string value writes null to the text.
        case cnxDefine.eSendType.Success: if(LocalizeTarget != null) LocalizeTarget.text = subject.SubjectData[i].Argument[0] as string; break;
        case cnxDefine.eSendType.Failed: if(LocalizeTarget != null) LocalizeTarget.text = m_Temporary; break;
        }
      }
    }

    // The base handler runs after the text has been updated.
    return base.Notify(subject);
  }
}
