#if (!NX_PRODUCTION) || DEVELOPMENT_BUILD
#define NX_DEBUG_OUTPUT
#endif // (!NX_PRODUCTION) || DEVELOPMENT_BUILD

using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using Library.Common;

[DisallowMultipleComponent]
[AddComponentMenu("Scripts/Unique/Gacha/LotEffect")]
public class cLotEffect : cMonoBehaviourEx
{
	//=========================================================================
	// 定数
	//=========================================================================
	private const int LOAD_COUNT_NONE = -1;

	public enum ePlayState : int
	{
		Init = 0,
		Pause,
		Play,
		Finished,
	}

	//=========================================================================
	// 列挙型
	//=========================================================================
	private enum eDefineList
	{
		[LabeledEnum("EFFECT_ANIMATOR_START_TOGGLE_NAME")] EffectAnimatorStartToggleName = 0,
	}

	private enum eConditionType
	{
		None = 0,
		Normal,
		Express,
		LimitedExpress,
		SuperExpress,
	}

	//=========================================================================
	// 内部クラス
	//=========================================================================
	[Serializable]
	private sealed class cLotData
	{
		[SerializeField][Tooltip("ガチャデータコピー元")] private Transform m_CopyBase = null;			// コピー元.
		[SerializeField][Tooltip("モデル表示先")] private Transform m_ModelTarget = null;				// モデル表示位置.
		[SerializeField][Tooltip("カード画像")] private MeshRenderer m_CardImage = null;				// カード画像の表示.

		//---------------------------------------------------------------------
		// 生成.
		//---------------------------------------------------------------------
		public Transform Create()
		{
			return m_CopyBase ? GameObject.Instantiate( m_CopyBase ) : null;
		}
	}

	[Serializable]
	private sealed class cLotSoundInfo
	{
		[SerializeField][Tooltip("再生フレーム")] private int m_Frame = 0;					// 再生フレーム.
		private bool m_Played = false;														// 再生済み.
		private cPlaySound m_SoundData = null;												// 再生中サウンド.
		[SerializeField][Tooltip("サウンド名")] private string m_AssetName = string.Empty;	// サウンド名.
		[SerializeField][Tooltip("バイブ名")] private string m_VibName = string.Empty;		// バイブ名.

		public float NormalizedTime { private get; set; }									// 再生タイミング.

		//---------------------------------------------------------------------
		// 再生タイミングの計算.
		//---------------------------------------------------------------------
		public void CalcNormalizedTime( int max_frame )
		{
			this.NormalizedTime = (float)m_Frame / (float)max_frame;
		}

		//---------------------------------------------------------------------
		// タイミングが来ていれば再生.
		//---------------------------------------------------------------------
		public void TryPlay( float normalized_time )
		{
			if( m_Played || this.NormalizedTime > normalized_time ){
				return;
			}

			GameObject sound_object = new GameObject( "LotEffect_SoundSE" );
			m_SoundData = sound_object.AddComponent<cPlaySound>();
			m_SoundData.AssetBundleName = "scene/s_l_init";
			m_SoundData.SoundName = m_AssetName;
			m_SoundData.RegisterPitch = 1f;
			m_SoundData.IsRegisterLoop = false;
			m_SoundData.RegisterVolume = 0.5f;
			m_SoundData.IsFinishedDestroy = true;
			m_SoundData.Play();

			m_Played = true;
		}

		//---------------------------------------------------------------------
		// 停止.
		//---------------------------------------------------------------------
		public void Stop()
		{
			if( m_SoundData ){
				m_SoundData.Stop();
			}
		}
	}

	[Serializable]
	private sealed class cSoundList : cReorderableList<cLotSoundInfo>
	{
	}

	//=========================================================================
	// SerialzieField
	//=========================================================================
	[SerializeField] private cLotEffectItem m_Normal = null;					// 演出：普通.
	[SerializeField] private cLotEffectItem m_Gold = null;						// 演出：プレミア.
	[SerializeField] private cLotEffectItem m_Rainbow = null;					// 演出：SSR.

	[SerializeField][Tooltip("演出モデル")] private GameObject[] m_EffectModel = null;		// 演出モデル.
	[SerializeField][Tooltip("演出Mecanim")] private Animator m_EffectAnimator = null;		// 演出アニメーター.
	[SerializeField][Tooltip("終了時間測定用Mecanim")] private Animator m_EffectTimeAnimator = null;	// 演出時間測定アニメーター.
	[SerializeField] private int m_MaxFrame = 1;			// 再生フレーム数.
	[SerializeField][Tooltip("ガチャデータコピー先")] private Transform[] m_CopyTarget = null;	// ガチャデータのコピー先.
	[SerializeField] private cLotSoundInfo[] m_SoundData = null;					// サウンド情報.

	//=========================================================================
	// フィールド
	//=========================================================================
	private int m_LoadCount = LOAD_COUNT_NONE;									// ロード中カウント.
	private List<cLotEffectItem> m_EffectItem = new List<cLotEffectItem>();		// 演出オブジェクト達.
	private UnityEvent[] m_OnEvent = new UnityEvent[Enum.GetNames(typeof(ePlayState)).Length];

	//=========================================================================
	// プロパティ
	//=========================================================================
	public ePlayState PlayState { get; private set; }							// プレイ状態.
	public int LotCount { get; set; }											// 引いた数.

	//=========================================================================
	// MonoBehaviour
	//=========================================================================
	//--------------------------------------------------------------------------
	// 起動.
	//--------------------------------------------------------------------------
	protected virtual void Awake()
	{
		this.PlayState = ePlayState.Init;
	}

	//--------------------------------------------------------------------------
	// 更新.
	//--------------------------------------------------------------------------
	protected virtual void Update()
	{
#if NX_DEBUG_OUTPUT
		if( Input.GetMouseButtonDown( (int)cnxDefine.eMouseButton.R ) ){
#if UNITY_EDITOR
			Debug.Log( "PlayState : " + this.PlayState );
#endif // #if UNITY_EDITOR
		}
#endif // NX_DEBUG_OUTPUT

		switch( this.PlayState )
		{
		case ePlayState.Init:			// 初期化.
			if( m_LoadCount == 0 ) {

				this.CallEvent();

			} else if( m_LoadCount > 0 ) {

				// 計算.
				m_LoadCount = 0;
				foreach( cLotEffectItem item in m_EffectItem ){

					m_LoadCount += item.RemainLoadCount;
				}
			}
			break;

		case ePlayState.Pause:			// 停止.
			this.CallEvent();
			break;

		case ePlayState.Play:			// 再生.

			if( m_LoadCount == 0 ) {

				m_LoadCount = LOAD_COUNT_NONE;

				if( m_EffectModel != null ){
					foreach( GameObject item in m_EffectModel ){
						item.SafeSetActivate( true );
					}
				}

				// オブジェクト有効化.
				if( m_EffectItem != null ){
					foreach( cLotEffectItem item in m_EffectItem ){
						item.SafeSetActivate( true );
					}
				}

				// エフェクト開始.
				if( m_EffectAnimator )
				{
					m_EffectAnimator.SetBool( cSystem.SceneDefine.GetValue( LabeledEnumAttribute.GetLabel<eDefineList>( eDefineList.EffectAnimatorStartToggleName ) ), true );	// Animatorを動かし始めます
				}

				// サウンド再生タイミングの計算.
				if( m_SoundData != null ){
					foreach( cLotSoundInfo item in m_SoundData ){
						item.CalcNormalizedTime( m_MaxFrame );
					}
				}

				this.CallEvent();
			}
			
			bool is_end_effect = false;
			// 終了判定.
			if( m_EffectTimeAnimator ){

				AnimatorStateInfo time_state = m_EffectTimeAnimator.GetCurrentAnimatorStateInfo(0);
				if( time_state.normalizedTime >= 1f ){
					// 終了した.

					is_end_effect = true;
				}

				// サウンド再生.
				if( m_SoundData != null ){
					foreach( cLotSoundInfo item in m_SoundData ){
						item.TryPlay( time_state.normalizedTime );
					}
				}

			} else {

				is_end_effect = true;
			}

			if( is_end_effect ){

				this.PlayState = ePlayState.Finished;

				this.CallEvent();
			}

			break;
		}
	}

	//=========================================================================
	// 汎用メソッド
	//=========================================================================

	//-------------------------------------------------------------------------
	// 各アイテムのセット.
	//-------------------------------------------------------------------------
	public void Set( cServerConnectManager.cGachaCardData[] card_data )
	{
		m_LoadCount = 0;
		if( m_CopyTarget == null || card_data == null ){
			return;
		}

		// 再生停止.
		this.PlayState = ePlayState.Init;

		// リストクリア.
		m_EffectItem.Clear();

		// リストを走査.
		for( int i= 0; i<card_data.Length; ++i )
		{
			if( i >= m_CopyTarget.Length )
			{
				continue;
			}

			// 列車情報の取得.
			cServerConnectManager.cTrainCardData train_data = cSystem.DatabaseMgr.GetTrainInfo( card_data[i].card_id );

			// データが無い：次のカードへ.
			if( train_data == null ){
				continue;
			}

			cLotEffectItem lot_card = null;

			// レア度で選択.
			switch( (eConditionType)train_data.card_type )
			{
			case eConditionType.LimitedExpress:	// 限定.
				lot_card = GameObject.Instantiate( m_Gold );	// コピー.
				break;
			case eConditionType.SuperExpress:	// 特急.
				lot_card = GameObject.Instantiate( m_Rainbow );	// コピー.
				break;
			default:							// その他.
				lot_card = GameObject.Instantiate( m_Normal );	// コピー.
				break;
			}

			// 親子付け.
			lot_card.SafeSetParent( m_CopyTarget[i] );

			// 値セット.
			if( lot_card )
			{
				lot_card.Set( train_data );

				// 残数.
				m_LoadCount += lot_card.RemainLoadCount;

				// リストへの挿入.
				m_EffectItem.Add( lot_card );
			}
		}
	}

	//-------------------------------------------------------------------------
	// 再生ステップ.
	//-------------------------------------------------------------------------
	public void Step()
	{
		if( this.PlayState == ePlayState.Finished ){
			return;
		}

		this.PlayState = this.PlayState + 1;

		if( this.PlayState == ePlayState.Finished ){

			int layer = 0;

			// アニメーターを最後まで全部再生.
			Animator[] animators = this.GetComponentsInChildren<Animator>(true);
			if( animators != null ){
				foreach( Animator item in animators ){

					AnimatorStateInfo animator_state = item.GetCurrentAnimatorStateInfo(layer);
					item.Play( animator_state.fullPathHash, layer, 1f );
				}
			}

			// パーティクルを全部停止.
			ParticleSystem[] particles = this.GetComponentsInChildren<ParticleSystem>(true);
			if( particles != null ){
				foreach( ParticleSystem item in particles ){
					item.SafeSetActivate( false );
				}
			}

			// サウンドを全部停止.
			if( m_SoundData != null ){
				foreach( cLotSoundInfo item in m_SoundData ){
					item.Stop();
				}
			}
		}
	}

	//--------------------------------------------------------------------------
	// イベント呼出し.
	//--------------------------------------------------------------------------
	private void CallEvent()
	{
		UnityEvent on_event = this.GetEvent( this.PlayState );
		if( on_event != null ){

			on_event.Invoke();
		}
	}

	//--------------------------------------------------------------------------
	// データの破棄.
	//--------------------------------------------------------------------------
	public void DestroyData()
	{
		GameObject.Destroy(m_Normal.gameObject);
		GameObject.Destroy(m_Gold.gameObject);
		GameObject.Destroy(m_Rainbow.gameObject);

		// モデルはプレハブのため破棄.
		if( m_EffectModel.Length > 1 ){
			GameObject.Destroy( m_EffectModel[1] );
		}
	}

	#region イベント

	/// <summary>
	/// イベント取得.
	/// </summary>
	private UnityEvent GetEvent( ePlayState state )
	{
		if( m_OnEvent == null )
		{
			m_OnEvent = new UnityEvent[Enum.GetNames(typeof(ePlayState)).Length];
		}

		if( m_OnEvent[(int)state] == null ){

			m_OnEvent[(int)state] = new UnityEvent();
		}

		return m_OnEvent[(int)state];
	}

	/// <summary>
	/// イベントの追加.
	/// </summary>
	public void AddEvent( ePlayState state, params UnityAction[] call )
	{
		UnityEvent on_event = this.GetEvent( state );
		if( on_event == null ){
			return;
		}

		foreach( UnityAction item in call ){

			on_event.AddListener( item );
		}
	}

	/// <summary>
	/// イベントの除去.
	/// </summary>
	public void RemoveEvent( ePlayState state, params UnityAction[] call )
	{
		UnityEvent on_event = this.GetEvent( state );
		if( on_event == null ){
			return;
		}

		foreach( UnityAction item in call ){

			on_event.RemoveListener( item );
		}
	}

	/// <summary>
	/// 全てのイベントの全削除.
	/// </summary>
	public void ClearEvent( ePlayState state )
	{
		UnityEvent on_event = this.GetEvent( state );

		if( on_event == null ){
			return;
		}

		on_event.RemoveAllListeners();
	}

	/// <summary>
	/// 指定イベントのセット.
	/// </summary>
	public void SetEvent( ePlayState state, params UnityAction[] call )
	{
		// 全部削除.
		this.ClearEvent( state );

		// セット.
		this.AddEvent( state, call );
	}

	#endregion
}
