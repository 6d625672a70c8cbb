/*
 * Localizes a graphic by asking cSystem.LocalizeMgr for the asset named by the sibling
 * cGraphicAutoBind, then relays the manager's Success or Failed result to its own observers.
 * AttachObserver is called with the cGraphicAutoBind the first time LocalizeTarget is read, and
 * both Localize and Notify read it before they act.
 */
using UnityEngine;
using UnityEngine.UI;
using Library.Common;

//-------------------------------------------
// グラフィック系のローカライズキャッチ
//-------------------------------------------
[RequireComponent(typeof(cGraphicAutoBind))]
[AddComponentMenu("Scripts/ManagerItem/LocalizeItemGraphicBinder")]
public sealed class cLocalizeItemGraphicBinder : cLocalizeItem
{
  //=========================================================================
  // プロパティ
  //=========================================================================
  cGraphicAutoBind LocalizeTarget
  {
    get
    {
      // Lookup and AttachObserver run once; after that the cached field is returned without
      // attaching again.
      if(m_LocalizeTarget == null)
      {
        m_LocalizeTarget = GetComponent<cGraphicAutoBind>();
        AttachObserver(m_LocalizeTarget);
      }

      return m_LocalizeTarget;
    }
  }

  //=========================================================================
  // 変数
  //=========================================================================
  cGraphicAutoBind m_LocalizeTarget;

  //=========================================================================
  // メソッド
  //=========================================================================
  //-------------------------
  // グラフィックを直接読みに行く場合はこれ
  //-------------------------
  public override void Localize()
  {
    // Does nothing if the binder or the localize manager is missing.
    if(LocalizeTarget == null ||  cSystem.LocalizeMgr == null) return;

    // グラフィックバインダーを直接取得して、画像をアタッチしに行きます
    cSystem.LocalizeMgr.Localize(this, LocalizeTarget.AssetBundleName);
  }

  //-------------------------
  // 外から常にLocalizeItemからLocalizeを叩く場合はこれ
  //-------------------------
  public override bool Notify(cMonoBehaviourEx subject)
  {
    // Only notifications from a cLocalizeManager that carry data are handled; anything else goes
    // straight to the base class.
    if(subject && subject.SubjectData != null && subject is cLocalizeManager)
    {
      for(int i = 0; i < subject.SubjectData.Count(); ++i)
      {
        switch(subject.SubjectData[i].Command)
        {
        case cnxDefine.eSendType.Success:
        case cnxDefine.eSendType.Failed:
          {
            if(LocalizeTarget != null)
            {
              m_pSubjectData.Clear();
              // Only the first argument of each command is forwarded, replacing any data this item
              // held before.
              m_pSubjectData.Add(subject.SubjectData[i].Command, subject.SubjectData[i].Argument[0]);
              SendSubject();
            }
          }
          break;
        }
      }
    }

    // The base handler runs in every case, after any relaying.
    return base.Notify(subject);
  }
}
