/*
 * Runs one web request or AssetBundle load as a coroutine and reports each stage to observers
 * through NotifyMessage. Action_Connect first asks observers to validate the connection and
 * announces ConnectBegin. It then waits until a Create method supplies a WWW or a loaded bundle,
 * and polls the request each frame under the timeout and retry limits from cSystem.ConnectMgr.
 * OnApplicationPause shares m_ConnectType with the coroutine: a pause followed by a resume makes
 * the wait loop stop and retry. Every outcome ends by disposing the WWW, clearing the URL and
 * state, and calling the optional callback.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using Library.Common;

//-------------------------------------------
// 通信要素
// 
// メモ: 自動通信中の再通信制御機能や、データ取得機能を入れておいたので、
// 使っていないプロジェクトでもご自由にお使いください
//-------------------------------------------
[AddComponentMenu("Scripts/Unsetting/cConnectionItem")]
public sealed class cConnectionItem : cMonoBehaviourEx
{
  //----------------------------------------------------------------
  // 各メソッド
  //----------------------------------------------------------------
  //=========================================================================
  // Unity関連
  //=========================================================================
  //-----------------------------------------------
  // 初期化
  // 
  // call ... 終了時のイベントを登録したい場合、各シーン側で登録する
  //-----------------------------------------------
  void Awake()
  {
    // Starting at None makes IsConnect false until Action_Connect runs.
    m_ConnectType = eConnectType.None;

    // 時間制御
    TimeOutTime = TIME_OUT_NONE;  // タイムアウトなしにする
    ConnectIndex = -1;            // インデックスをリセット
  }

  //-----------------------------------------------
  // 通知
  //-----------------------------------------------
  bool NotifyMessage(cnxDefine.eSendType type, params object[] objs)
  {
    // 出した通知は、すべてのcConnectionItemが受け取る
    m_pSubjectData.Clear();
    // Each notification carries exactly one command and its arguments, because the previous data
    // is cleared first.
    m_pSubjectData.Add(type, objs);

    // The return value matters only for ConnectValidate, where a false result stops Action_Connect
    // before any request is polled.
    return SendSubject();
  }

  //----------------------
  // WWWの作成
  //----------------------
  public void CreateWWW(string url)
  {
    // エラーで強制 Disposeに入った場合を想定して
    if (m_Www != null) m_Www.Dispose();

    // WWWの作成
    m_ConnectType = eConnectType.Run;
    // Setting Run here is what lets OnApplicationPause mark the request as paused, because that
    // handler only acts on Run.
    m_Www = new WWW(url);
  }

  /// <summary>
  /// Same as the URL-only overload but sends post_data as the request body.
  /// </summary>
  public void CreateWWW(string url, byte[] post_data)
  {
    // エラーで強制 Disposeに入った場合を想定して
    if (m_Www != null) m_Www.Dispose();

    // WWWの作成
    m_ConnectType = eConnectType.Run;
    m_Www = new WWW(url, post_data);
  }

  /// <summary>
  /// Same flow, with the body built from a WWWForm.
  /// </summary>
  public void CreateWWW(string url, WWWForm form)
  {
    // エラーで強制 Disposeに入った場合を想定して
    if (m_Www != null) m_Www.Dispose();

    // WWWの作成
    m_ConnectType = eConnectType.Run;
    m_Www = new WWW(url, form);
  }

  /// <summary>
  /// Same flow, with a raw body plus extra request headers.
  /// </summary>
  public void CreateWWW(string url, byte[] post_data, Dictionary<string, string> headers)
  {
    // エラーで強制 Disposeに入った場合を想定して
    if (m_Www != null) m_Www.Dispose();

    // WWWの作成
    m_ConnectType = eConnectType.Run;
    m_Www = new WWW(url, post_data, headers);
  }

  //------------------
  // ダウンロード処理
  //------------------
  public void CreateLoadFromFile(string url)
  {
    // アセットバンドルから、データを作成
    m_AssetData = AssetBundle.LoadFromFile(url);
    // If the load returns null, m_LoadOk stays false and Action_Connect goes on waiting for a WWW
    // instead of taking the no-network branch.
    if (m_AssetData != null) m_LoadOk = true;
  }

  /// <summary>
  /// Cache-or-download variants follow the same dispose-then-Run pattern; hash or version picks
  /// which cached copy is valid.
  /// </summary>
  public void CreateLoadFromCacheOrDownload(string url, Hash128 hash)
  {
    // エラーで強制 Disposeに入った場合を想定して
    if (m_Www != null) m_Www.Dispose();

    // WWWの作成
    m_ConnectType = eConnectType.Run;
    m_Www = WWW.LoadFromCacheOrDownload(url, hash);
  }

  public void CreateLoadFromCacheOrDownload(string url, int version)
  {
    // エラーで強制 Disposeに入った場合を想定して
    if (m_Www != null) m_Www.Dispose();

    // WWWの作成
    m_ConnectType = eConnectType.Run;
    m_Www = WWW.LoadFromCacheOrDownload(url, version);
  }

  /// <summary>
  /// crc is passed through so the downloaded bundle can be checked against it.
  /// </summary>
  public void CreateLoadFromCacheOrDownload(string url, Hash128 hash, uint crc)
  {
    // エラーで強制 Disposeに入った場合を想定して
    if (m_Www != null) m_Www.Dispose();

    // WWWの作成
    m_ConnectType = eConnectType.Run;
    m_Www = WWW.LoadFromCacheOrDownload(url, hash, crc);
  }

  public void CreateLoadFromCacheOrDownload(string url, int version, uint crc)
  {
    // エラーで強制 Disposeに入った場合を想定して
    if (m_Www != null) m_Www.Dispose();

    // WWWの作成
    m_ConnectType = eConnectType.Run;
    m_Www = WWW.LoadFromCacheOrDownload(url, version, crc);
  }

  //----------------------
  // 接続開始
  //----------------------
  public IEnumerator Action_Connect(UnityAction call=null)
  {
    // 初期化
    m_ConnectType = eConnectType.Init;

    // 再通信回数
    int retryCount = 0;

    // 通信準備ができているかチェック
    if ((cSystem.GetInternetRechability() != NetworkReachability.NotReachable) || m_CacheOrDownload)
    {
      //-------------------
      //成功
      //-------------------
      // 通信数の制限をかける (cSystem.Actionの中で、やっています)
      if (true == NotifyMessage(cnxDefine.eSendType.ConnectValidate))
      {
        // Post-increment makes the body run AutoRetryCount + 1 times. For example, with
        // AutoRetryCount 2, retryCount takes the values 1, 2 and 3 inside the loop, and the fourth
        // test (3 < 3) ends it.
        while (retryCount++ < cSystem.ConnectMgr.AutoRetryCount + 1)
        {
          // キャッシュ読み込みできるまで待機
          while (Caching.ready == false) yield return null;

          // 通信デフォ設定
          m_LoadOk = false;
          // m_LoadOk was just cleared, so it can only be true next if CreateLoadFromFile succeeded
          // while this notification was being handled.
          NotifyMessage(cnxDefine.eSendType.ConnectBegin);

          // 通信なしのデータ取得を行います
          if (true == m_LoadOk)
          {
            Debug.Log("通信せずにデータ取得");
            // The bundle goes straight to observers; m_Www stays null, so the cleanup below has
            // nothing to dispose.
            NotifyMessage(cnxDefine.eSendType.AssetBundleLoad, m_AssetData);
            break;
          }

          // WWWが生成されるまで待つ
          while (m_Www == null) yield return null;
          // Kept for the log lines and shown in the Inspector; it is cleared again at the end.
          m_URL = m_Www.url;

          // 接続始めた
          if (m_CacheOrDownload) Debug.Log("AssetBundleCacheDownLoad" + m_URL);
          else if (retryCount == 1) Debug.Log("[NETWORK] 通信を開始 (" + m_URL + ") 残:" + (cSystem.ConnectMgr.RequestCount-1));
          else Debug.LogWarning("[NETWORK] 再通信 (" + m_URL + ")  " +  (retryCount - 1) + "回目");

          // タイムアウト計測
          float timeOutDelta = 0.0f;

          // 通信が終わるのを待つ、もしくはタイムアウト時間を過ぎたら終了する
          while (m_Www.isDone == false &&
            ((cSystem.GetInternetRechability() != NetworkReachability.NotReachable) || m_CacheOrDownload) &&
            (timeOutDelta < TimeOutTime || TimeOutTime == TIME_OUT_NONE) && m_ConnectType != eConnectType.Resume)
          {
            // タイムアウトなしの場合は、計測しない
            if (TimeOutTime != TIME_OUT_NONE)
            {
              // 時間計測
              timeOutDelta += cRealTime.DeltaTime;
            }

            // The wait ends when the request is done, the network drops (ignored for cache
            // downloads), the timeout is reached or a resume is detected. timeOutDelta grows only
            // when a timeout is set, so TimeOutTime 10 ends the wait after about ten seconds of
            // accumulated frame time.
            yield return null;
          }

          // 待機
          if (tmTantalize > 0f) yield return new WaitForSeconds(tmTantalize);

          //-------------------
          //失敗
          //-------------------
          if ((cSystem.GetInternetRechability() == NetworkReachability.NotReachable) && m_CacheOrDownload == false 
            || m_ConnectType == eConnectType.Resume)
          {
            // 再通信
            yield return new WaitForSeconds(cSystem.ConnectMgr.AutoRetryInterval);
            
            // retryCount already counts the current attempt, so with AutoRetryCount 2 the third
            // failure falls through to ConnectTimeOut.
            if (retryCount < cSystem.ConnectMgr.AutoRetryCount + 1)
            {
              // Resetting Resume to Run keeps the next pass from leaving its wait loop at once;
              // m_Www is not replaced, so the next pass polls whatever it holds then.
              m_ConnectType = eConnectType.Run;
              continue;
            }

            // キャッシュ読み込みできるまで待機
            while (Caching.ready == false) yield return null;

            // Reported as a timeout after the retry interval and the cache-ready wait.
            NotifyMessage(cnxDefine.eSendType.ConnectTimeOut);
            break;
          }
          else if (timeOutDelta >= TimeOutTime && TimeOutTime != TIME_OUT_NONE)
          {
            // 再通信
            if (retryCount < cSystem.ConnectMgr.AutoRetryCount + 1)
            {
              //通信用のスレッドを用意する
              cSystem.AssetBundleMgr.RetryLastConnect();
              // RetryLastConnect is called before looping back; the next pass waits on m_Www as
              // before.
              continue;
            }

            // Reached only when the last allowed attempt also timed out.
            NotifyMessage(cnxDefine.eSendType.ConnectTimeOut);
            break;
          }
          else
          {
            //-------------------
            //失敗
            //-------------------
            // 通信エラー
            if (!string.IsNullOrEmpty(m_Www.error))
            {
              // 通信エラー
              NotifyMessage(cnxDefine.eSendType.ConnectError, m_Www.error);
              // An error string takes priority, even though the request finished.
              break;
            }

            //-------------------
            //成功
            //-------------------
            // 取得したWWWを送る
            NotifyMessage(cnxDefine.eSendType.ConnectFinished , m_Www);
            // The WWW is disposed right after this notification, so observers must read its data
            // while handling it.
            break;
          }
        }
      }
      else
      {
        // A rejected ConnectValidate is reported as a timeout, and no request is polled.
        NotifyMessage(cnxDefine.eSendType.ConnectTimeOut);
      }
    }
    else
    {
      // ネットワークに接続していない
      NotifyMessage(cnxDefine.eSendType.ConnectTimeOut);
    }

    // Every path reaches this cleanup, so IsConnect reads false once the coroutine ends, before
    // the callback runs.
    if (m_Www != null) m_Www.Dispose();
    m_Www = null;
    m_URL = string.Empty;
    m_ConnectType = eConnectType.None;

    // 終了時に呼ぶメソッドがあれば呼びます
    if (call != null) call();

    yield return null;
  }

  //-----------------------------
  // ステート
  //-----------------------------
  void OnApplicationPause(bool pause_state)
  {
    // Only a running request is marked paused; a pause during Init or None is ignored.
    if (pause_state == true && m_ConnectType == eConnectType.Run)
    {
      m_ConnectType = eConnectType.Pause;
    }
    else if (pause_state == false && m_ConnectType == eConnectType.Pause)
    {
      // Resume makes the wait loop exit and the failure branch retry after AutoRetryInterval.
      m_ConnectType = eConnectType.Resume;
    }
  }

  /// <summary>
  /// None means idle, Init means Action_Connect has started, Run means a Create method supplied a
  /// request, and Pause and Resume follow the application pause state.
  /// </summary>
  enum eConnectType
  {
    None,
    Init,
    Run,
    Pause,
    Resume
  }
  //-------------------
  // プロパティ
  //-------------------
  public bool IsConnect { get { return m_ConnectType != eConnectType.None; } }
  /// <summary>
  /// The getter is private; callers can only set the limit, and TIME_OUT_NONE disables it.
  /// </summary>
  public float TimeOutTime { private get; set; }

  public float Progress 
  { 
    // Reads 0 while no request exists, including before a Create method runs and after cleanup.
    get { return (m_Www != null) ? m_Www.progress : 0f; }
  }

  public string ConnectInfo { get; set; }
  public int ConnectIndex { get; set; }
  public WWW pWWW { get { return m_Www; } }

  // TimeOutTime の時間を渡すと無限ループ、なし
  public const float TIME_OUT_NONE = -1f;

  //-------------------
  // ユニティからいじるもの
  //-------------------
  // テスト用URL
  [SerializeField] string m_URL = string.Empty;

  // 最小限の通信制御を行っています。
  WWW m_Www;
  /// <summary>
  /// Written both by the coroutine and by OnApplicationPause.
  /// </summary>
  eConnectType m_ConnectType;

  // WWWがキャッシュから返された場合
  bool m_LoadOk;
  /// <summary>
  /// Set only by CreateLoadFromFile and handed to observers with AssetBundleLoad.
  /// </summary>
  AssetBundle m_AssetData;

  // 実験1: ひたすら待つ
  // 実験2: ロード終了から一定時間扇風機を回す
  public float tmTantalize;

  /// <summary>
  /// When true, a connection can start and keep waiting while the network is unreachable, and the
  /// start log names it as a cache download.
  /// </summary>
  public bool m_CacheOrDownload;
}
