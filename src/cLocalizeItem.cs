/*
 * Abstract base for components that refresh their own content whenever Localize is called.
 */
using UnityEngine;
using Library.Common;

//-------------------------------------------
// ローカライズキャッチ
//-------------------------------------------
[AddComponentMenu("Scripts/ManagerItem/LocalizeItem")]
public abstract class cLocalizeItem : cMonoBehaviourEx, ILocazable
{
  public abstract void Localize();
}
