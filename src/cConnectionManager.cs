using System.Collections;
using System.Collections.Generic;
using Library.DesignPattern;
using UnityEngine;

/// <summary>
/// コネクションマネージャー.
/// </summary>
[AddComponentMenu("Scripts/Manager/ConnectionManager")]
public class cConnectionManager : cSingleton<cConnectionManager>
{
    /// <summary>
    /// コネクション時タイムアウトしました状態を表す Boolean プロパティを設定または取得します.
    /// </summary>
    public bool PauseNetwork { private get; set; }

    /// <summary>
    /// 通信エラー時、自動でリトライする回数を取得または設定します.
    /// </summary>
    public int AutoRetryCount { get; set; }

    /// <summary>
    /// 通信エラー時の自動リトライするときのインターバルの時間を取得または設定します.
    /// </summary>
    public float AutoRetryInterval { get; set; }

	/// <summary>
	/// 送受信リクエストの数.
	/// </summary>
	public int RequestCount
	{
		get
		{
			// Returns 0 rather than failing when the list is null, so callers can poll this before
			// any request has been queued.
			return this.m_ConnectInfo != null ? this.m_ConnectInfo.Count : 0;
		}
	}

	/// <summary>
	/// 現在のキャッシュの取得進捗.
	/// </summary>
	public float CurrentProgress
	{
		get
		{
			// With nothing queued, progress reads as 0, not as the last finished request's value.
			if (this.m_ConnectInfo == null)         return 0.0f;
			if (this.m_ConnectInfo.Count <= 0)      return 0.0f;

			// Only the head of the queue is ever running, so its progress stands for the current
			// request.
			return this.m_ConnectInfo[0].Progress;
		}
	}

    /// <summary>
    /// 接続要求の予約を行う設定情報.
    /// </summary>
    public struct tagConnectConfig
    {
        /// <summary>
        /// 割り込み要求かどうか.
        /// </summary>
        public bool IsInterruptRequest;
        /// <summary>
        /// 通信のタイムアウト時間（サーバーの情報を取得する場合か割り込み要求のみ有効）

        /// 0以下は設定を無視. 時間は秒.
        /// </summary>
        public float TimeoutTime;
        /// <summary>
        /// 通信先のURLを指定する.
        /// </summary>
        public string ConnectInfo;
        /// <summary>
        /// キャッシュか通信かを判別.
        /// </summary>
        public bool CacheOrDownload;

        /// <summary>
        /// Creates an instance of <see cref="tagConnectConfig"/> with the struct
        /// initialized in a default state for usage.
        /// </summary>
        public static tagConnectConfig Create()
        {
            tagConnectConfig rtnVal = new tagConnectConfig();
            rtnVal.IsInterruptRequest = false;
            // A negative timeout means no timeout is applied; any value of 0 or less is ignored.
            rtnVal.TimeoutTime = -1f;
            rtnVal.ConnectInfo = null;
            rtnVal.CacheOrDownload = false;
            return rtnVal;
        }
    }

    /// <summary>
    /// The m move next.
    /// </summary>
    private bool m_MoveNext = true;           // 次の接続情報の設定を受け付けられるか
    /// <summary>
    /// The m move next2.
    /// </summary>
    private bool[] m_MoveNext2 = new bool[4]; // プレイヤーＩＤごとの次の接続情報の設定を受け付けられるか

    /// <summary>
    /// The m connect info.
    /// </summary>
    private List<cConnectionItem> m_ConnectInfo = new List<cConnectionItem>();

    /// <summary>
    /// 開始.
    /// </summary>
    protected virtual void Start()
    {
        // スケジューラーを起動.
        this.StartCoroutine(this.Action_Scheduler());
    }

    /// <summary>
    /// 通信の処理が終了後に呼ばれるコールバックを設定.
    /// </summary>
    /// <param name="obj">接続要求のオブジェクト</param>
    /// <param name="is_interrupt_request">割り込み要求かどうか</param>
    /// <param name="time_out">通信のタイムアウト時間（サーバーの情報を取得する場合か割り込み要求のみ有効）

    /// 0以下は設定を無視. 時間は秒.</param>
    [System.Obsolete("将来的に削除される可能性があります。")]
    public void ReserveRequest(cMonoBehaviourEx obj, bool is_interrupt_request = false, float time_out = -1)
    {
        tagConnectConfig config = tagConnectConfig.Create();
        config.IsInterruptRequest = is_interrupt_request;
        config.TimeoutTime = time_out;
        this.ReserveRequest(obj, config);
    }


    /// <summary>
    /// 通信の処理が終了後に呼ばれるコールバックを設定.
    /// </summary>
    /// <param name="obj">接続要求のオブジェクト</param>
    /// <param name="config">接続の設定情報</param>
    public void ReserveRequest(cMonoBehaviourEx obj, tagConnectConfig config)
    {
        // 接続情報管理用のオブジェクトを取得.
        GameObject connect_item = this.GetConnectItemObject();

        // 接続情報の接続用のコンポーネントを取得.
        cConnectionItem connect_comp = connect_item.GetComponent<cConnectionItem>();

        // 接続情報を設定.
        if (connect_comp)
        {
            // 通知先オブジェクトを通知リストに登録.
            connect_comp.AttachObserver(obj);
            // 通信のタイムアウト時間（サーバーの情報を取得する場合か割り込み要求のみ有効）

            // 0以下は設定を無視. 時間は秒.
            connect_comp.TimeOutTime = config.TimeoutTime;
            // 通信先のURLを指定する.
            connect_comp.ConnectInfo = config.ConnectInfo;
            // キャッシュか通信かを判別.
            connect_comp.m_CacheOrDownload = config.CacheOrDownload;
        }
        // 待ちリストに追加.
        this.AddReserveList(connect_comp, config.IsInterruptRequest);
    }

    /// <summary>
    /// The clear request.
    /// </summary>
    public void ClearRequest()
    {
        // Walks from the end so each item's GameObject is destroyed before the list itself is
        // emptied.
        int keep = (!this.m_MoveNext && this.m_ConnectInfo.Count > 0) ? 1 : 0;
        for (int i = this.m_ConnectInfo.Count - 1; i >= keep; i--)
        {
            Destroy(this.m_ConnectInfo[i].gameObject);
        }

        // The scheduler reads index 0 when a connection ends, so a running head is kept for that
        // callback to remove.
        this.m_ConnectInfo.RemoveRange(keep, this.m_ConnectInfo.Count - keep);
    }

    /// <summary>
    /// 接続待ちリストに入れる.
    /// </summary>
    /// <param name="info">リストに入れたい接続情報のオブジェクト</param>
    /// <param name="is_interrupt_request">割り込み要求かどうか</param>
    private void AddReserveList(cConnectionItem info, bool is_interrupt_request)
    {
        // 割り込みでない場合はリストの最後に入れる.
        if (is_interrupt_request == false || this.m_ConnectInfo.Count <= 0)
        {
            // Non-interrupt requests, and any request made while the queue is empty, go to the
            // back in arrival order.
            this.m_ConnectInfo.Add(info);
        }
        else
        {
            // An interrupt is placed just after the leading run of items whose IsConnect is true,
            // so it never displaces a request that has already started.
            for (int i = 0; i < this.m_ConnectInfo.Count; i++)
            {
                if (this.m_ConnectInfo[i].IsConnect)
                {
                    // 見ているものが最終ならばリストの最後に入れる.
                    if (i == this.m_ConnectInfo.Count - 1)
                    {
                        // When every queued item is connecting, the interrupt goes to the end,
                        // since there is no waiting slot to jump into.
                        this.m_ConnectInfo.Add(info);
                        break;
                    }
                }
                else
                {
                    // Placed before the first waiting item, so interrupts run ahead of ordinary
                    // requests; a later interrupt lands ahead of an earlier waiting one.
                    this.m_ConnectInfo.Insert(i, info);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 接続情報管理用のオブジェクトを取得.
	/// 未使用の状態のオブジェクトを使いまわす.
    /// </summary>
    /// <returns>The item object.</returns>
    private GameObject GetConnectItemObject()
    {
		// Children whose cConnectionItem was removed by the scheduler are reused, so the number of
		// child objects stays at the peak count of requests ever queued.
		if (this.transform.childCount > 0)
		{
			for (int i=0; i<this.transform.childCount; ++i)
			{
				var child = this.transform.GetChild(i);
				
				// 接続管理コンポーネントが破棄状態ならば.
				if (child.GetComponent<cConnectionItem>()==false)
				{
					// コンポーネント追加.
					child.gameObject.AddComponent<cConnectionItem>();
					// Reuse returns on the first child without the component, which keeps repeated
					// reservations from creating new objects.
					return child.gameObject;
				}
			}
		}

		// オブジェクトを新規作成.
        GameObject connect_item = new GameObject("ConnectionItem");
        // The new object is parented under this manager so that later calls can find it again
        // through the child list.
        connect_item.AddComponent<cConnectionItem>();
        connect_item.SafeSetParent(this.transform);
        return connect_item;
    }

    /// <summary>
    /// 通信先の URL アドレスの一覧を返す.
    /// </summary>
    /// <returns>The all connect info.</returns>
    public string[] GetAllConnectInfo()
    {
        // Collects the target from every child that still holds a cConnectionItem, whether it is
        // running or waiting; children freed after finishing are skipped.
        List<string> all_connect_info = new List<string>();

        if (this.transform.childCount > 0)
        {
            for (int i = 0; i < this.transform.childCount; i++)
            {
                Transform child = this.transform.GetChild(i);
                cConnectionItem child_item = child.GetComponent<cConnectionItem>();

                if (child_item)
                {
                    all_connect_info.Add(child_item.ConnectInfo);
                }
            }
        }

        return all_connect_info.ToArray();
    }

    /// <summary>
    /// 通信をしているオブジェクトの待ち行列をコントロールしている.
    /// </summary>
    /// <returns>The scheduler.</returns>
    private IEnumerator Action_Scheduler()
    {
        while (true)
        {
			// Only one request runs at a time: m_MoveNext stays false until the running request
			// calls back, and PauseNetwork holds the queue without dropping any entry.
			if (this.m_ConnectInfo == null || this.m_ConnectInfo.Count == 0 || !this.m_MoveNext || this.PauseNetwork == true)
			{
				yield return null;
				continue;
			}

			// The device is kept awake from the start of each request until the last queued one
			// finishes.
			cSystem.NeverSleepTimeout ();

			this.m_MoveNext = false;
			this.StartCoroutine(this.m_ConnectInfo[0].Action_Connect(() =>
			{
				// Sleep is restored only when the finishing request is the last one left; if
				// others are queued the device stays awake for them.
				if(this.m_ConnectInfo == null || this.m_ConnectInfo.Count <= 1)
				{
					cSystem.RestoreSleepTimeout ();
				}

				// Only the component is destroyed, not its GameObject, so GetConnectItemObject can
				// reuse the child later.
				DestroyImmediate(this.m_ConnectInfo[0]);
				this.m_ConnectInfo.RemoveAt(0);

				// Set last so the scheduler cannot start the next head before the finished item
				// has been removed from index 0.
				this.m_MoveNext = true;
			}));

			// Waits a frame after starting a request; the flag stops a second start even if the
			// request finishes at once.
			yield return null;
		}
    }
}
