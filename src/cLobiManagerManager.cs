/*
 * Singleton manager whose operations all do nothing: SignUp and ChangeName have empty bodies,
 * CanSignUpAndChangeName returns false, and the nested cLobiRecord reports no capture and ignores
 * every call. Awake only resets IsSignUp to false, and nothing shown here sets UserName or
 * IsSignUp to anything else.
 */
using UnityEngine;

//-------------------------------------------
// LOBI
//-------------------------------------------
[AddComponentMenu("Scripts/Manager/LobiManager")]
public class cLobiManagerManager : Library.DesignPattern.cSingleton<cLobiManagerManager>
{
  //-----------------------------------
  // クラス
  //-----------------------------------
  public sealed class cLobiRecord
  {
    public cLobiRecord(string name)
    {
    }

    /// <summary>
    /// Both flags are constant false, so callers that check them before recording never start.
    /// </summary>
    public bool IsCaptuaring { get { return false; } }
    public bool CanRecording { get { return false; } }

    public void StartCapturing()
    {
    }

    public void StopCapturing()
    {
    }

    public void Share(string title="Title", string detail="Detail")
    {
    }

    public void ShowHome()
    {
    }

    private void OnDismissingPostVideoView(string message)
    {
    }
  }

  //-----------------------------------
  // 各メソッド
  //-----------------------------------
  //---------------------
  // 初期化
  //---------------------
  protected virtual void Awake()
  {
    // Protected virtual, so a subclass that overrides Awake must keep this reset itself.
    IsSignUp = false;
  }

  //---------------------
  // サインイン
  //---------------------
  public void SignUp(string user_name)
  {
  }

  //-----------------------
  // ユーザー名の変更
  //-----------------------
  public void ChangeName(string user_name)
  {
  }

  public bool CanSignUpAndChangeName(string user_name)
  {
    // Always false, so callers that check it first never sign up or rename.
    return false;
  }

  //-------------------
  // コールバック
  //-------------------
  private void OnSignUpWithBaseName(string message)
  {
    // Logs the message it receives; nothing in this class calls it.
    Debug.Log("[NETWORK] cLobiManager => サインアップ (" + message + ")");
  }

  private void OnUpdateChangeName(string message)
  {
    Debug.Log("[NETWORK] cLobiManager => ユーザー名変更 (" + message + ")");
  }

  //-------------------
  // プロパティ
  //-------------------
  public string UserName { get; private set; }
  public bool IsSignUp { get; private set; }
}
