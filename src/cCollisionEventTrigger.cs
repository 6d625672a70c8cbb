/*
 * Forwards Unity's trigger and collision callbacks to per-type event lists, so behaviour can be
 * wired in the inspector or attached from code. m_pEvent holds one cEventInfo per eType, and the
 * enum value is used as the array index. Awake fills any empty slots. After that, Set, Add,
 * Remove, GetCount and Clear each act on a single slot. Each physics callback invokes the matching
 * slot, passing the Collider or Collision as an object argument.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// コライダーのコリジョンイベントをトリガー機能化するコンポーネント
/// (+ RigidBody無しで使用するコライダーは、事前にチェックを入れておく必要があります)
/// </summary>
[AddComponentMenu("Scripts/Library/Common/CollisionEventTrigger")]
public sealed class cCollisionEventTrigger : cMonoBehaviourEx
{
	/// <summary>
	/// コライダーイベント判定 タイプ
	/// </summary>
	public enum eType : byte
	{
		/// <summary>
		/// The numeric values 0 to 5 index m_pEvent directly, and the array length comes from the
		/// count of names, so members must stay contiguous and start at zero.
		/// </summary>
		TriggerEnter = 0,				// 開始
		TriggerStay,					// 維持
		TriggerExit,					// 終了
		CollisionEnter,					// 開始
		CollisionStay,					// 維持
		CollisionExit,					// 終了
	}

	/// <summary>
	/// イベントリスト
	/// </summary>
	[System.Serializable]
	public class cEventInfo
	{
		// UnityEventクラスを継承したイベント
		[System.Serializable]
		sealed class EventInfo : UnityEvent<object> { }

		[SerializeField]
		private bool m_Foldout = false;

		// uGUIボタンみたいにインスペクターでUnityEventに配置できるようにするため
		[SerializeField]
		private EventInfo m_Event = new EventInfo();


		/// <summary>
		/// Clear removes only listeners added at runtime, not inspector-configured ones, so after
		/// Set the given call is the only runtime listener alongside any persistent ones.
		/// </summary>
		public void Set(UnityAction<object> call)
		{
			Clear();
			Add(call);
		}
		public void Add(UnityAction<object> call)
		{
			if (m_Event != null)
			{
				m_Event.AddListener(call);
			}
		}
		public void Remove(UnityAction<object> call)
		{
			if (m_Event != null)
			{
				m_Event.RemoveListener(call);
			}
		}
		public int GetCount()
		{
			// GetPersistentEventCount counts only listeners configured in the inspector, so calls
			// attached through Add or Set do not change this number.
			return m_Event != null ? m_Event.GetPersistentEventCount() : 0;
		}
		public void Clear()
		{
			if (m_Event != null)
			{
				m_Event.RemoveAllListeners();
			}
		}
		public void Invoke(object obj)
		{
			if (m_Event != null)
			{
				m_Event.Invoke(obj);
			}
		}
	}

	/// <summary>
	/// イベントリストの配列
	/// </summary>
	[SerializeField]
	private cEventInfo[] m_pEvent = new cEventInfo[System.Enum.GetNames(typeof(eType)).Length];



	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
		Init();
	}
	/// <summary>
	/// 初期化
	/// </summary>
	private void Init()
	{
		// Ensures every eType index has a cEventInfo before any physics callback arrives, because
		// the public methods silently skip null slots.
		if (m_pEvent == null)
		{
			m_pEvent = new cEventInfo[ System.Enum.GetNames ( typeof ( eType ) ).Length ];
		}

		for (int i = 0; i < System.Enum.GetNames(typeof(eType)).Length; ++i)
		{
			if (m_pEvent[i] == null)
			{
				m_pEvent[i] = new cEventInfo();
			}
		}
	}

	/// <summary>
	/// 指定のタイプにイベント追加
	/// (すでに他に同一タイプのイベントを入れていた場合は、クリアします)
	/// </summary>
	/// <param name="type">タイプ</param>
	/// <param name="call">実行するイベント</param>
	public void Set(eType type, UnityAction<object> call)
	{
		if (m_pEvent != null && m_pEvent[(int)type] != null)
		{
			m_pEvent[(int)type].Set(call);
		}
	}
	/// <summary>
	/// 指定のタイプにイベント追加
	/// </summary>
	/// <param name="type">タイプ</param>
	/// <param name="call">実行するイベント</param>
	public void Add(eType type, UnityAction<object> call)
	{
		if (m_pEvent != null && m_pEvent[(int)type] != null)
		{
			m_pEvent[(int)type].Add(call);
		}
	}
	/// <summary>
	/// 指定のタイプのイベント削除
	/// </summary>
	/// <param name="type">タイプ</param>
	/// <param name="call">実行するイベント</param>
	public void Remove(eType type, UnityAction<object> call)
	{
		if (m_pEvent != null && m_pEvent[(int)type] != null)
		{
			m_pEvent[(int)type].Remove(call);
		}
	}
	/// <summary>
	/// 指定のタイプのイベント数を取得
	/// </summary>
	/// <param name="type">タイプ</param>
	/// <returns>イベント数</returns>
	public int GetCount(eType type)
	{
		return (m_pEvent != null && m_pEvent[(int)type] != null) ? m_pEvent[(int)type].GetCount() : 0;
	}
	/// <summary>
	/// 指定のタイプのイベントをクリア（削除）
	/// </summary>
	/// <param name="type">タイプ</param>
	public void Clear(eType type)
	{
		if (m_pEvent != null && m_pEvent[(int)type] != null)
		{
			m_pEvent[(int)type].Clear();
		}
	}


	/// <summary>
	/// 指定のタイプのイベントを手動実行
	/// </summary>
	/// <param name="type">タイプ</param>
	/// <param name="obj">実行前の嵌めるパラメータ</param>
	private void Invoke(eType type, object obj)
	{
		if (m_pEvent != null && m_pEvent[(int)type] != null)
		{
			m_pEvent[(int)type].Invoke(obj);
		}
	}

	/// <summary>
	/// Monoplyイベント：当たり判定系＞指定タイプのイベントを実行します
	/// </summary>
	/// <param name="other">相手方</param>
	void OnTriggerEnter(Collider other)
	{
		// The listener receives the object as a plain object, so it must cast it back to Collider
		// for trigger types or to Collision for the collision types below.
		Invoke(eType.TriggerEnter, other);
	}
	void OnTriggerStay(Collider other)
	{
		Invoke(eType.TriggerStay, other);
	}
	void OnTriggerExit(Collider other)
	{
		Invoke(eType.TriggerExit, other);
	}

	/// <summary>
	/// Monoplyイベント：衝突判定系＞指定タイプのイベントを実行します
	/// </summary>
	/// <param name="other">相手方</param>
	void OnCollisionEnter(Collision other)
	{
		// Collision callbacks pass a Collision, which carries contact data, rather than the
		// Collider that trigger callbacks pass.
		Invoke(eType.CollisionEnter, other);
	}
	void OnCollisionStay(Collision other)
	{
		Invoke(eType.CollisionStay, other);
	}
	void OnCollisionExit(Collision other)
	{
		Invoke(eType.CollisionExit, other);
	}
}
