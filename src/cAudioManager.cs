/*
 * Plays sounds through a flyweight pool of AudioSource objects and tracks each playback under an
 * integer ID, whose decimal string is the key into the inherited mInfos table. Play obtains a
 * source from CreateValue, which ends in Creator: Creator loads a prefab from Resources or falls
 * back to a source added by RegisterDirect, then clones it under this object. Background music
 * alternates between two slots so PlayBGM can crossfade. Update advances the fade and crossfade,
 * then releases any finished or destroyed source and notifies the objects registered for its ID.
 * Per-type volumes are written to exposed mixer parameters, and Awake must run first to load the
 * mixer and reset the slot and mute arrays.
 */
using UnityEngine.Audio;
using UnityEngine.Events;
using Library.Common;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Derives from the flyweight base with AudioSource values and string keys, so every per-ID lookup
/// below converts the int ID with ToString before touching mInfos.
/// </summary>
[AddComponentMenu("Scripts/Manager/AudioManager")]
public class cAudioManager : Library.DesignPattern.cFlyweight<AudioSource, string, cAudioManager>
{
    /****************************************
		宣言
	****************************************/
    //--------------------------------------.
    //  ID
    //--------------------------------------.
    //!	無し.
    public const int	ID_NONE		= -1;

	//--------------------------------------.
	//  BGM用ID
	//--------------------------------------.
	private eBgmGroup	m_BgmGroup	= eBgmGroup.Sub;
	/// <summary>
	/// One play ID per BGM slot, indexed by the cast eBgmGroup value. The slot field starts at Sub,
	/// so the first PlayBGM flips to Main and fills index 0.
	/// </summary>
	private int[]		m_BgmID		= new int[System.Enum.GetNames( typeof( eBgmGroup ) ).Length];

	//--------------------------------------.
	//  サウンドタイプ
	//--------------------------------------.
	public enum eSoundType
	{
		/// <summary>
		/// These labels are passed as exposed mixer parameter names in SetVolume, GetVolume and
		/// ResetVolume. The declaration order also matters, because m_MuteVolume and ResetVolume
		/// index by the cast int value.
		/// </summary>
		[LabeledEnumAttribute("Master")]	Master,	//!< マスター音量.
		[LabeledEnumAttribute("BGM")]		BGM,	//!< BGM.
		[LabeledEnumAttribute("SE")]		SE,		//!< SE.
		[LabeledEnumAttribute("Voice")]		Voice,	//!< ボイス.
		[LabeledEnumAttribute("Jingle")]	Jingle	//!< ジングル.
	}

	//--------------------------------------.
	//  BGM群
	//--------------------------------------.
	private enum eBgmGroup
	{
		/// <summary>
		/// PlayBGM passes these labels to FindMatchingGroups, so each slot can be routed to its own
		/// mixer branch.
		/// </summary>
		[LabeledEnumAttribute("MainMusic")]	Main,	//!< メイン.
		[LabeledEnumAttribute("SubMusic")]	Sub		//!< サブ.
	}

	//--------------------------------------.
	//  コールバック
	//--------------------------------------.
	private UnityEvent	m_pPlayFinish	= new UnityEvent();		//!<  デフォルトの再生終了コールバック.

	//--------------------------------------.
	//  オーディオミキサー.
	//--------------------------------------.
	private AudioMixer			m_Mixer;			//!< オーディオミキサー.
	/// <summary>
	/// Filled in Awake, which adds the component when none is attached, so ActiveListener normally
	/// has something to toggle.
	/// </summary>
	private AudioListener		m_Listener;			//!< リスナー.

	//--------------------------------------.
	//  スナップショット
	//--------------------------------------.
	public enum eSnapshot
	{
		/// <summary>
		/// ChangeSnapshot passes these labels as snapshot names to FindSnapshot.
		/// </summary>
		[LabeledEnumAttribute("Main")]			Main,			//!< 通常シーン.
		[LabeledEnumAttribute("Transition")]	Transition		//!< 遷移シーン.
	}
	/// <summary>
	/// Null until the first ChangeSnapshot call, which decides between a plain transition and a
	/// weighted blend.
	/// </summary>
	private AudioMixerSnapshot	m_NowSnapshot;		//!< 現在のスナップショット.

	//--------------------------------------.
	//  ボリューム調整用
	//--------------------------------------.
	private readonly float	VOLUME_OFFSET	= 80f;		//!< ボリュームオフセット.

	//--------------------------------------.
	//  フェード用
	//--------------------------------------.
	private float	m_FadeValue;				//!< 時間.
	/// <summary>
	/// FadeBGM sets the start, end and duration and resets the progress to zero. Update then moves
	/// m_FadeNowVolume from start to end. Because progress and duration both start at zero, no fade
	/// runs until FadeBGM is called.
	/// </summary>
	private float	m_FadeStartVolume;			//!< 始値.
	private float	m_FadeNowVolume;			//!< 現在値.
	private float	m_FadeEndVolume;			//!< 終値.
	private float	m_FadeTime;					//!< 経過時間.
	/// <summary>
	/// The crossfade is timed separately from the fade, so both can run at once. m_FadeNowVolume
	/// still scales both slots during a crossfade.
	/// </summary>
	private float	m_CrossFadeValue;			//!< クロスフェードの値.
	private float	m_CrossFadeTime;			//!< クロスフェード時間.

	//--------------------------------------.
	//  サウンドのボリューム
	//--------------------------------------.
	private float	m_fBGMVolume	= 1.0f;		//!< BGM.
	private float	m_fSEVolume		= 1.0f;		//!< SE.
	private float	m_fVoiceVolume	= 1.0f;		//!< ボイス.
	/// <summary>
	/// Holds the volume saved by SetMute for each eSoundType, indexed by the cast int value.
	/// MUTE_NONE marks a type that is not muted.
	/// </summary>
	private float[]	m_MuteVolume	= new float[System.Enum.GetNames( typeof( eSoundType ) ).Length];
	private readonly float	MUTE_NONE = -1f;

	//--------------------------------------.
	//  再生管理
	//--------------------------------------.
	private int			m_IdCounter		= 0;			//!< カウンタ.
	/// <summary>
	/// Play compares this against the entry count of mInfos. Entries that Update has not yet swept
	/// still count toward the limit.
	/// </summary>
	private readonly int COUNT_MAX		= 30;			//!< 最大同時再生数.

	//--------------------------------------.
	//  登録されてあるサウンドソース
	//--------------------------------------.
	private Dictionary<string, AudioSource >	m_RegisterSources	= new Dictionary<string, AudioSource>();

	//--------------------------------------.
	//  再生中のソースへの登録リスト
	//--------------------------------------.
	private Dictionary<string, List<cMonoBehaviourEx>>	m_NotifyList	= new Dictionary<string, List<cMonoBehaviourEx>>();
	/// <summary>
	/// A paused AudioSource reports isPlaying as false, so Update's sweep would treat it as
	/// finished. Keys in this set are skipped by the sweep until Stop or Resume removes them.
	/// </summary>
	private HashSet<string>	m_PausedKeys	= new HashSet<string>();	//!< Keys of paused sources.

/****************************************
		関数
	****************************************/
	//--------------------------------.
	//  初期化.
	//--------------------------------.
	protected virtual void	Awake()
	{
		//--------------------------------------.
		//  リスナーの取得.
		//--------------------------------------.
		m_Listener	= GetComponent<AudioListener>();

		//--------------------------------------.
		//  リスナーがアタッチされてなかった場合.
		//--------------------------------------.
		if( m_Listener == null )
		{
			// Guarantees a listener exists even when the manager object was set up without one.
			m_Listener	= gameObject.AddComponent<AudioListener>();
		}

		//--------------------------------------.
		//  ミキサーをロード.
		//--------------------------------------.
		m_Mixer	= Resources.Load<AudioMixer>( "Audio/Master" );


		//--------------------------------------.
		//  ボリュームの初期化.
		//--------------------------------------.
		m_fBGMVolume	= 1.0f;
		m_fSEVolume		= 1.0f;
		m_fVoiceVolume	= 1.0f;
		// A multiplier of 1 leaves BGM volume unchanged until FadeBGM starts a fade.
		m_FadeNowVolume	= 1.0f;

		//--------------------------------------.
		//  BGM IDの初期化.
		//--------------------------------------.
		for( int loop = 0; loop < m_BgmID.Length; loop++ )
		{
			// The play counter starts at zero and only grows, so the key "-1" never matches a live
			// entry. BGM slot lookups therefore fail cleanly before the first PlayBGM.
			m_BgmID[loop]	= ID_NONE;
		}

		//--------------------------------------.
		//  ミュートボリュームを未使用にする.
		//--------------------------------------.
		for( int loop = 0; loop < m_MuteVolume.Length; loop++ )
		{
			// ResumeMute does nothing for a type until SetMute has stored a volume for it.
			m_MuteVolume[loop]	= MUTE_NONE;
		}
	}

	//--------------------------------.
	//  更新.
	//--------------------------------.
	protected virtual void	Update()
	{
		//--------------------------------------.
		//  フェード.
		//--------------------------------------.
		if( m_FadeValue < m_FadeTime )
		{
			// 加算.
			m_FadeValue	+= Time.deltaTime;
			// Clamping lets the last frame reach exactly the end volume. Example: a 2 s fade at
			// 1.98 s plus 0.03 s clamps to 2, giving lerp 1.
			if( m_FadeValue > m_FadeTime )
			{
				// Once progress equals the duration, the outer condition turns false and the fade
				// stops updating.
				m_FadeValue	= m_FadeTime;
			}

			// 補間値を求める.
			float	lerp		= ( m_FadeValue / m_FadeTime );
			// The result persists after the fade ends and keeps acting as a multiplier in PlayBGM
			// and the crossfade.
			m_FadeNowVolume		= Mathf.Lerp( m_FadeStartVolume, m_FadeEndVolume, lerp );

			// 再生中のBGMに現在のボリュームを入れる.
			if( mInfos.ContainsKey( m_BgmID[(int)m_BgmGroup].ToString() ) && mInfos[m_BgmID[(int)m_BgmGroup].ToString()].Object != null )
			{
				// Only the current slot's source receives the fade volume here. When a crossfade
				// is also running, the block below overwrites this value in the same frame.
				mInfos[m_BgmID[(int)m_BgmGroup].ToString()].Object.volume	= m_FadeNowVolume * m_fBGMVolume;
			}
		}

		//--------------------------------------.
		//  クロスフェード.
		//--------------------------------------.
		if( m_CrossFadeValue < m_CrossFadeTime )
		{
			// 加算.
			m_CrossFadeValue	+= Time.deltaTime;
			if( m_CrossFadeValue > m_CrossFadeTime )
			{
				// Same clamp as the fade, so the incoming slot ends at full lerp and the outgoing
				// slot ends at zero.
				m_CrossFadeValue	= m_CrossFadeTime;
			}

			// 補間値を求める.
			float	lerp	= ( m_CrossFadeValue / m_CrossFadeTime );

			// 二種類のグループを求める.
			eBgmGroup	other	= ( m_BgmGroup == eBgmGroup.Main ) ? eBgmGroup.Sub : eBgmGroup.Main;

			// 他のグループをフェードアウトする.
			if( mInfos.ContainsKey( m_BgmID[(int)other].ToString() ) && mInfos[m_BgmID[(int)other].ToString()].Object != null )
			{
				// Example: a 2 s crossfade at 0.5 s gives lerp 0.25, so the outgoing slot gets
				// 0.75 × BGM volume × fade multiplier. It is only silenced, not stopped; the next
				// PlayBGM that reuses that slot stops it.
				mInfos[m_BgmID[(int)other].ToString()].Object.volume	= ( 1f - lerp ) * m_fBGMVolume * m_FadeNowVolume;
			}

			// 自分をフェードイン.
			if( mInfos.ContainsKey( m_BgmID[(int)m_BgmGroup].ToString() ) && mInfos[m_BgmID[(int)m_BgmGroup].ToString()].Object != null )
			{
				// The incoming slot mirrors the outgoing one. At lerp 0.25 it plays at 0.25 × BGM
				// volume × fade multiplier.
				mInfos[m_BgmID[(int)m_BgmGroup].ToString()].Object.volume	= lerp * m_fBGMVolume * m_FadeNowVolume;
			}
		}

		//--------------------------------------.
		//  再生終了したキーを取得してResource管理を解除する.
		//--------------------------------------.
		while( true )
		{
			// アゲイン判定.
			bool	isContinue	= true;

			// 再生終了したオーディオソースを返す.
			foreach( var render in mInfos )
			{
				//--------------------------------------.
				//  Objectがnullの場合はレファレンス取得前にオブジェクトが消えている.
				//--------------------------------------.
				if( render.Value.Object == null )
				{
					//--------------------------------------.
					//  レファレンスを解除する.
					//--------------------------------------.
					Release( ref render.Value.Object, true );

					// ループ再実行.
					isContinue	= false;

					// 再生終了コールバックを呼ぶ.
					SendNotifyMessage(
						Library.Common.cnxDefine.eSendType.ReleaseSound,
						render.Key );

					// 登録者リストを削除する.
					m_NotifyList.Remove( render.Key );
					// A destroyed object also loses its pause marker, so the key cannot stay
					// blocked. This branch sends the release notification but does not invoke
					// m_pPlayFinish.
					m_PausedKeys.Remove( render.Key );

					// Enumeration stops after each release, and the outer while starts a fresh
					// pass. Only one entry is handled per pass, and the loop ends only when a full
					// pass releases nothing.
					break;
				}

				// インスタンスからAudioSourceを取得する.
				AudioSource	source	= render.Value.Object.GetComponent<AudioSource>();

				// 再生中ではないオーディオソースの判定.
				if( source != null && !source.isPlaying && !m_PausedKeys.Contains( render.Key ) )
				{
					//--------------------------------------.
					//  レファレンスを解除する.
					//--------------------------------------.
					Release( ref render.Value.Object, true );

					// ループ再実行.
					isContinue	= false;

					// 再生終了コールバックを呼ぶ.
					if( m_pPlayFinish != null )
					{
						// The default finish callback takes no arguments and fires for any
						// finished, non-paused source, BGM or not. It is not told which ID ended.
						m_pPlayFinish.Invoke();
					}

					// 再生終了コールバックを呼ぶ.
					SendNotifyMessage(
						Library.Common.cnxDefine.eSendType.ReleaseSound,
						render.Key );

					// 登録者リストを削除する.
					m_NotifyList.Remove( render.Key );

					// Same restart as the destroyed-object branch, so the next pass starts over
					// from the top of the table.
					break;
				}
			}

			//--------------------------------------.
			//  判定は無いのでループを抜ける.
			//--------------------------------------.
			if( isContinue )
			{
				// A full pass with no release means every remaining entry is still playing or
				// paused.
				break;
			}
		}
	}

	//--------------------------------.
	//  リスナーの有効化.
	//--------------------------------.
	public void	ActiveListener( bool flag )
	{
		// Unity's bool conversion is false for a destroyed listener as well as for null.
		if( m_Listener )
		{
			m_Listener.enabled	= flag;
		}
	}
	
	//--------------------------------.
	//  スナップショットの変更.
	//--------------------------------.
	public void	ChangeSnapshot( eSnapshot type, float time = 0f )
	{
		// Converts the enum to its label and uses that label as the snapshot name.
		ChangeSnapshot( LabeledEnumAttribute.GetLabel( type ), time );
	}
	public void	ChangeSnapshot( string name, float time = 0f )
	{
		// ーミキサーが登録されてない場合は処理しない.
		if( !m_Mixer )
		{
			return;
		}

		AudioMixerSnapshot	next	= m_Mixer.FindSnapshot( name );
		if( m_NowSnapshot == null )
		{
			// The first call has no previous snapshot to blend from, so it transitions straight to
			// the target.
			next.TransitionTo( time );
		}
		else
		{
			// Weights of 0 and 1 blend from the current snapshot fully into the target over the
			// given time.
			m_Mixer.TransitionToSnapshots( new AudioMixerSnapshot[]{ m_NowSnapshot, next }, new float[]{ 0f, 1f }, time );
		}

		// Remembered so the next call can blend from it.
		m_NowSnapshot	= next;
	}

	//--------------------------------.
    //  全破棄.
	//--------------------------------.
    public override void DisposeAll()
    {
		// Clears only the name-to-source registrations. Playing entries in mInfos are left as they
		// are.
		m_RegisterSources.Clear();
    }

	//--------------------------------.
    // オーディオソースの直接登録.
	//--------------------------------.
    public void RegisterDirect( AudioSource source )
    {
		//--------------------------------------.
		//  既に登録されてある場合、削除する.
		//--------------------------------------.
		if( m_RegisterSources.ContainsKey( source.name ) )
		{
			//--------------------------------------.
			//  リソースからロードしたものでない場合、破棄する.
			//--------------------------------------.
			bool		isDestroy	= false;
			AudioSource	before		= null;
			if( m_RegisterSources[source.name] != null && m_RegisterSources[source.name].GetComponent<cAutoBind>() == null )
			{
				before		= m_RegisterSources[source.name];
				isDestroy	= true;
			}
			// Removing the old entry first lets the Add below succeed, since Dictionary.Add throws
			// on a duplicate key.
			m_RegisterSources.Remove( source.name );
		
		}

		// Registrations are keyed by the GameObject name. Creator searches them by that name when
		// Resources.Load finds nothing, so the name doubles as the filename passed to Play.
		m_RegisterSources.Add( source.name, source );
    }

	//--------------------------------.
	//  サウンド再生終了時に特定のオブジェクトへ送る.
	//--------------------------------.
	private void	SendNotifyMessage( cnxDefine.eSendType notify_type, string key, params object[] args )
	{
		// A key with no registrant list sends nothing.
		if( !m_NotifyList.ContainsKey( key ) )
		{
			return;
		}

		// The observer set is rebuilt for each message: cleared, filled with this key's
		// registrants, sent, then cleared again. Registrants of one key therefore never receive
		// another key's message.
		ClearObserver();
		foreach( var target in m_NotifyList[key] )
		{
			AttachObserver( target );
		}
		// The notify type is stored together with any extra arguments before SendSubject
		// dispatches them.
		m_pSubjectData.Add( notify_type, args );
		SendSubject();
		ClearObserver();
	}

	//--------------------------------.
    //  生成処理.
	//--------------------------------.
    protected override AudioSource Creator( string rtti )
    {
         //--------------------------------------.
         //  リソースファイルのロード.
         //--------------------------------------.
         GameObject	obj		= Resources.Load<GameObject>( rtti );

		//--------------------------------------.
		//  アセットバンドル名.
		//--------------------------------------.
		string	abName	= string.Empty;

		//--------------------------------------.
		//  Nullの場合は登録してあるソースから取得する.
		//--------------------------------------.
		if( obj == null )
		{
			// Fallback when no resource exists at that path. It finds the registration whose key
			// equals rtti exactly and skips entries whose source has been destroyed.
			foreach( var Source in m_RegisterSources )
			{
				if( Source.Key != rtti ) continue;
				
				if( Source.Value == null ) continue;

				// The registered object serves as a template; the code below plays a clone of it.
				obj		= Source.Value.gameObject;

				//--------------------------------------.
				//  AssetBundleなのか検索する.
				//--------------------------------------.
				cAutoBind	bind	= Source.Value.gameObject.GetComponent<cAutoBind>();
				if( bind != null )
				{
					abName	= bind.AssetBundleName;
				}
				// Keys are unique, so the first match ends the search.
				break;
			}
		}

         //--------------------------------------.
         //  取得できた場合.
         //--------------------------------------.
		if( obj != null )
        {
            //--------------------------------------.
            //  膨張して返す.
            //--------------------------------------.
            obj	= cSystem.PrefabFty.Create( obj );

            //--------------------------------------.
            //  親の登録.
            //--------------------------------------.
			obj.SafeSetParent( transform );

			//--------------------------------------.
			//  読み込み判定がある場合は終了判定を行う.
			//--------------------------------------.
			cAutoBind	bind	= obj.GetComponent<cAutoBind>();
			if( bind != null )
			{
				// Marks the clone's binding as loaded.
				bind.IsLoadFinished	= true;
			}
        }

        //--------------------------------------.
        //  取得できなかった場合.
        //--------------------------------------.
        else
        {
            // Neither a resource nor a registration matched. Play then removes the entry and
            // returns ID_NONE.
            return null;
        }

        // Returns null when the clone has no AudioSource component.
        return obj.GetComponent<AudioSource>();
    }

	//--------------------------------.
    //  破棄処理.
	//--------------------------------.
    protected override void Deletor( ref AudioSource obj )
    {
        if( obj == null )
        {
            // Makes disposing a null reference a no-op.
            return;
        }
	
        cSystem.PrefabFty.Destroy<AudioSource>( obj );
		// Clearing through ref also clears the caller's variable.
		obj		= null;
    }

	//--------------------------------.
    //  開放処理.
	//--------------------------------.
    public override void Dispose( ref AudioSource obj )
    {
        //--------------------------------------.
        //  ロードしたリソースでは無いか.
        //--------------------------------------.
        if( !IsContains( ref obj ) )
        {
			//--------------------------------------.
			//  サウンド情報以外なので直接削除する.
			//--------------------------------------.
            Deletor( ref obj );
            // Sources not tracked by the flyweight are destroyed immediately instead of being
            // released.
            return;
        }
		
		// Tracked sources go to Release with false. ForceDispose is the same path but passes true.
		Release( ref obj, false );
    }

	//--------------------------------.
    //  強制開放.
	//--------------------------------.
    public override void ForceDispose( ref AudioSource obj )
    {
        //--------------------------------------.
        //  ロードしたリソースでは無いか.
        //--------------------------------------.
        if( !IsContains( ref obj ) )
        {
			//--------------------------------------.
			//  サウンド情報以外なので直接削除する.
			//--------------------------------------.
            Deletor( ref obj );
            return;
        }
		
		Release( ref obj, true );
    }

	//--------------------------------.
    //  等価比較.
	//--------------------------------.
    protected override bool Checker( ref AudioSource obj1, ref AudioSource obj2 )
    {
        // Compares the two components with Equals.
        return obj1.Equals( obj2 );
    }

	//--------------------------------.
    //  IDの等価比較.
	//--------------------------------.
    protected override bool EqualKey( string rtti1, string rtti2 )
    {
        // string.Equals on two strings is an ordinal, case-sensitive comparison.
        return rtti1.Equals( rtti2 );
    }

	//--------------------------------.
	//  ソースが登録されているか.
	//--------------------------------.
	public bool	IsRegister( string source_name )
	{
		// Looks up by GameObject name, the same key RegisterDirect uses.
		return m_RegisterSources.ContainsKey( source_name );
	}

	//--------------------------------.
	//  再生中のサウンドのピッチ変更.
	//--------------------------------.
	public void	SetPitch( int id, float value )
	{
		//--------------------------------------.
		//  IDなしは処理終了.
		//--------------------------------------.
		if( id == ID_NONE )
		{
			return;
		}

		//--------------------------------------.
		//  参照が取れたら.
		//--------------------------------------.
		AudioSource	source		= GetValue( id.ToString() );
		// GetValue fetches the entry under the ID string. A stopped or swept ID yields nothing to
		// change.
		if( source != null )
		{
			source.pitch	= value;
		}
		// Dispose runs whether or not the lookup succeeded, pairing every GetValue in these per-ID
		// helpers.
		Dispose( ref source );
	}

	//--------------------------------.
	//  ループ.
	//--------------------------------.
	public void	SetLoop( int id, bool flag )
	{
		//--------------------------------------.
		//  IDなしは処理終了.
		//--------------------------------------.
		if( id == ID_NONE )
		{
			return;
		}

		//--------------------------------------.
		//  参照が取れたら.
		//--------------------------------------.
		AudioSource	source	= GetValue( id.ToString() );
		if( source != null )
		{
			// Looping keeps isPlaying true, so Update never sweeps this entry until it is stopped.
			source.loop		= flag;
		}
		Dispose( ref source );
	}

	//--------------------------------.
	//  サウンドを終了するまでの時間を返す.
	//--------------------------------.
	public float	GetSoundEndTime( int id )
	{
		//--------------------------------------.
		//  再生できてない場合は処理終了.
		//--------------------------------------.
		float	time	= 0f;
		if( id == ID_NONE )
		{
			return time;
		}

		//--------------------------------------.
		//  参照が取れたら.
		//--------------------------------------.
		AudioSource	source	= GetValue( id.ToString() );
		if( source != null )
		{
			// Returns the full clip length in seconds, ignoring position and pitch. A 3.5 s clip
			// returns 3.5 at any playback point.
			time	= source.clip.length;
		}
		Dispose( ref source );
		return time;
	}

	//--------------------------------.
	//  再生中のどこを再生しているか取得.
	//--------------------------------.
	public float	GetPlayTime( int id )
	{
		//--------------------------------------.
		//  再生できてない場合は処理終了.
		//--------------------------------------.
		float	time	= 0f;
		if( id == ID_NONE )
		{
			return time;
		}

		//--------------------------------------.
		//  参照が取れたら.
		//--------------------------------------.
		AudioSource	source	= GetValue( id.ToString() );
		if( source != null )
		{
			// AudioSource.time is the current playback position in seconds.
			time	= source.time;
		}
		Dispose( ref source );
		return time;
	}

	//--------------------------------.
	//  再生中の確認.
	//--------------------------------.
	public bool IsPlaying( int id )
	{
		//--------------------------------------.
		//  IDなし.
		//--------------------------------------.
		if( id == ID_NONE )
		{
			return false;
		}

		//--------------------------------------.
		//  連想配列に登録されていない場合はfalse.
		//--------------------------------------.
		if( mInfos == null || !mInfos.ContainsKey( id.ToString() ) || mInfos[id.ToString()].Object == null )
		{
			// Reads mInfos directly instead of using GetValue, so no Dispose is needed here.
			return false;
		}

		// A paused source reports false here even though its entry is kept.
		return mInfos[id.ToString()].Object.isPlaying;
	}

	//--------------------------------.
	//  コールバック.
	//--------------------------------.

	//--------------------------------------.
	//  終了コールバックのコールバックのクリア.
	//--------------------------------------.
	public void ClearPlayFinishEvent()
	{
		// The event is created at field initialisation, so this check always passes.
		if( m_pPlayFinish != null )
		{
			m_pPlayFinish.RemoveAllListeners();
		}
	}
	
	//--------------------------------------.
	//  終了コールバックのコールバックの追加.
	//--------------------------------------.
	public void AddPlayFinishEvent( UnityAction call )
	{
		if( m_pPlayFinish != null )
		{
			m_pPlayFinish.AddListener( call );
		}
	}

	//--------------------------------------.
	//  終了コールバックのコールバックの設定.
	//--------------------------------------.
	public void SetPlayFinishEvent( UnityAction call )
	{
		// Clearing first leaves exactly one runtime listener, the one given.
		ClearPlayFinishEvent();
		AddPlayFinishEvent( call );
	}

	//--------------------------------------.
	//  終了コールバックのコールバックの解除.
	//--------------------------------------.
	public void RemovePlayFinishEvent( UnityAction call )
	{
		if( m_pPlayFinish != null )
		{
			m_pPlayFinish.RemoveListener( call );
		}
	}

	//--------------------------------.
	//  ボリュームの操作.
	//--------------------------------.
	public void SetVolume( eSoundType type, float volume )
	{
		// For BGM, the current slot's source gets the raw volume without the fade multiplier, and
		// the value is kept for later fades and crossfades.
		if( type == eSoundType.BGM )
		{
			if( mInfos.ContainsKey( m_BgmID[(int)m_BgmGroup].ToString() ) && mInfos[m_BgmID[(int)m_BgmGroup].ToString()].Object != null )
			{
				mInfos[m_BgmID[(int)m_BgmGroup].ToString()].Object.volume	= volume;
			}
			m_fBGMVolume	= volume;
		}
		if( type == eSoundType.SE )
		{
			// The SE value is only stored. Every type, SE included, still goes to the mixer below.
			m_fSEVolume		= volume;
		}

		// Maps 0–1 linearly onto −80 to 0 decibels: 0 gives −80, 0.25 gives −60, 1 gives 0. Values
		// outside 0–1 are clamped.
		volume		= Mathf.Clamp01( volume ) * VOLUME_OFFSET - VOLUME_OFFSET;
		// The enum label must name an exposed mixer parameter.
		m_Mixer.SetFloat( LabeledEnumAttribute.GetLabel( type ), volume );
	}
	public void SetVolume( int id, float volume )
	{
		//--------------------------------------.
		//  IDなし.
		//--------------------------------------.
		if( id == ID_NONE )
		{
			return;
		}

		//--------------------------------------.
		//  参照が取れたら.
		//--------------------------------------.
		AudioSource	source		= GetValue( id.ToString() );
		if( source != null )
		{
			// Sets this one source's volume, unclamped. The mixer parameters are left alone.
			source.volume = volume;
		}
		Dispose( ref source );
	}

	public float	GetVolume( eSoundType type )
	{
		float	volume;

		// Inverts the mapping in SetVolume: −40 dB gives (−40 + 80) / 80 = 0.5. Returns 0 when the
		// mixer has no such parameter, and values above 0 dB give more than 1.
		return ( m_Mixer.GetFloat( LabeledEnumAttribute.GetLabel( type ), out volume ) ) ? ( volume + VOLUME_OFFSET ) / VOLUME_OFFSET : 0f;
	}

	public float	GetVolume( int id )
	{
		float	volume	= 0f;
		if( id == ID_NONE )
		{
			return volume;
		}

		//--------------------------------------.
		//  参照が取れたら.
		//--------------------------------------.
		AudioSource	source		= GetValue( id.ToString() );
		volume = ( source != null ) ? source.volume : 0f;
		Dispose( ref source );

		return volume;
	}

	public void	ResetVolume()
	{
		int	length	= System.Enum.GetNames( typeof( eSoundType ) ).Length;
		
		// Relies on the eSoundType values running from 0 without gaps, so each cast lands on a
		// declared member.
		for( int loop = 0; loop < length; loop++ )
		{
			ResetVolume( ( eSoundType )loop );
		}
	}
	public void	ResetVolume( eSoundType type )
	{
		// ClearFloat resets the exposed parameter to its initial value. The stored BGM and SE
		// values are not reset.
		m_Mixer.ClearFloat( LabeledEnumAttribute.GetLabel( type ) );
	}

	public void	SetMute( eSoundType type )
	{
		//--------------------------------------.
		//  現在のボリュームをミュートボリュームに格納しておく.
		//--------------------------------------.
		m_MuteVolume[(int)type]	= GetVolume( type );
		SetVolume( type, 0f );
	}

	public void	ResumeMute( eSoundType type )
	{
		//--------------------------------------.
		//  未使用の場合はなにもしない.
		//--------------------------------------.
		if( m_MuteVolume[(int)type] == MUTE_NONE )
		{
			// Nothing to restore when the type was never muted.
			return;
		}

		//--------------------------------------.
		//  零以下の場合は1.0fにする.
		//--------------------------------------.
		if( m_MuteVolume[(int)type] <= 0f )
		{
			// A saved value of zero or less would restore silence, so it becomes full volume
			// instead.
			m_MuteVolume[(int)type] = 1f;
		}

		//--------------------------------------.
		//  ミュートボリュームに格納しておいた値を返す.
		//--------------------------------------.
		SetVolume( type, m_MuteVolume[(int)type] );
		// Marking the entry unused makes a second ResumeMute a no-op.
		m_MuteVolume[(int)type]	= MUTE_NONE;
	}

	//--------------------------------.
	//  BGMを再生する.
	//--------------------------------.
	public int PlayBGM( string filename, float fade_time = 0f, float delay = 0f )
	{
		//--------------------------------------.
		//  フェードタイムをマイナスを許可しない.
		//--------------------------------------.
		if( fade_time < 0f )
		{
			// A negative duration is treated as an instant switch.
			fade_time	= 0f;
		}

		//--------------------------------------.
		//  交互参照を行う.
		//--------------------------------------.
		m_BgmGroup	= ( m_BgmGroup == eBgmGroup.Main ) ? eBgmGroup.Sub : eBgmGroup.Main;
		
		//--------------------------------------.
		//  再生中だった場合は止める.
		//--------------------------------------.
		if( mInfos.ContainsKey( m_BgmID[(int)m_BgmGroup].ToString() ) && mInfos[m_BgmID[(int)m_BgmGroup].ToString()].Object != null )
		{
			// The slot about to be reused still holds the BGM from two calls back, so that BGM is
			// stopped before its ID is replaced.
			Stop( m_BgmID[(int)m_BgmGroup] );
		}

		//--------------------------------------.
		//  再生する.
		//--------------------------------------.
		m_BgmID[(int)m_BgmGroup]	= Play( filename, delay );

		//--------------------------------------.
		//  BGM用にMixerGroupの更新を行う.
		//--------------------------------------.
		if( mInfos.ContainsKey( m_BgmID[(int)m_BgmGroup].ToString() ) && mInfos[m_BgmID[(int)m_BgmGroup].ToString()].Object != null && mInfos[m_BgmID[(int)m_BgmGroup].ToString()].Object.outputAudioMixerGroup != null )
		{
			//--------------------------------------.
			//  BGM用にMixerGroupの更新を行う.
			//--------------------------------------.
			AudioMixerGroup[]	list	= m_Mixer.FindMatchingGroups( LabeledEnumAttribute.GetLabel( m_BgmGroup ) );
			if( list != null )
			{
				foreach( var group in list )
				{
					// Among the groups matching the slot label, this picks the one named like the
					// source's current output group and routes the source there. If no name
					// matches, routing is unchanged.
					if( !group.name.Equals( mInfos[m_BgmID[(int)m_BgmGroup].ToString()].Object.outputAudioMixerGroup.name ) )
					{
						continue;
					}
					mInfos[m_BgmID[(int)m_BgmGroup].ToString()].Object.outputAudioMixerGroup	= group;
					break;
				}
			}
		}

		//--------------------------------------.
		//  フェードタイムが０の場合、クロスフェードは行わない.
		//--------------------------------------.
		if( fade_time > 0f )
		{
			// 初期化.
			m_CrossFadeValue	= 0f;
			// Restarting progress at zero hands the volume ramp to Update. Until the next frame,
			// the new source plays at its own volume.
			m_CrossFadeTime		= fade_time;
		}
		//--------------------------------------.
		//  フェードなしなので停止する.
		//--------------------------------------.
		else
		{
			// Without a fade, the other slot stops at once. The new BGM starts at BGM volume times
			// the fade multiplier.
			Stop( m_BgmID[(int)( ( m_BgmGroup == eBgmGroup.Main ) ? eBgmGroup.Sub : eBgmGroup.Main )] );
			if( mInfos.ContainsKey( m_BgmID[(int)m_BgmGroup].ToString() ) && mInfos[m_BgmID[(int)m_BgmGroup].ToString()].Object != null )
			{
				mInfos[m_BgmID[(int)m_BgmGroup].ToString()].Object.volume	= m_fBGMVolume * m_FadeNowVolume;
			}
		}

		// ID.
		return m_BgmID[(int)m_BgmGroup];
	}

	//--------------------------------.
	//  BGMを再生する ( 直接ソースから再生 ).
	//--------------------------------.
	public int	PlayBGM( AudioSource src, float fade_time = 0f, float delay = 0f )
	{
		//--------------------------------------.
		//  フェードタイムをマイナスを許可しない.
		//--------------------------------------.
		if( fade_time < 0f )
		{
			fade_time	= 0f;
		}

		//--------------------------------------.
		//  交互参照を行う.
		//--------------------------------------.
		m_BgmGroup	= ( m_BgmGroup == eBgmGroup.Main ) ? eBgmGroup.Sub : eBgmGroup.Main;
		
		//--------------------------------------.
		//  再生中だった場合は止める.
		//--------------------------------------.
		if( mInfos.ContainsKey( m_BgmID[(int)m_BgmGroup].ToString() ) && mInfos[m_BgmID[(int)m_BgmGroup].ToString()].Object != null )
		{
			Stop( m_BgmID[(int)m_BgmGroup] );
		}

		//--------------------------------------.
		//  再生する.
		//--------------------------------------.
		m_BgmID[(int)m_BgmGroup]	= Play( src, delay );

		//--------------------------------------.
		//  BGM用にMixerGroupの更新を行う.
		//--------------------------------------.
		if( mInfos.ContainsKey( m_BgmID[(int)m_BgmGroup].ToString() ) && mInfos[m_BgmID[(int)m_BgmGroup].ToString()].Object != null && mInfos[m_BgmID[(int)m_BgmGroup].ToString()].Object.outputAudioMixerGroup != null )
		{
			//--------------------------------------.
			//  BGM用にMixerGroupの更新を行う.
			//--------------------------------------.
			AudioMixerGroup[]	list	= m_Mixer.FindMatchingGroups( LabeledEnumAttribute.GetLabel( m_BgmGroup ) );
			if( list != null )
			{
				foreach( var group in list )
				{
					if( !group.name.Equals( mInfos[m_BgmID[(int)m_BgmGroup].ToString()].Object.outputAudioMixerGroup.name ) )
					{
						continue;
					}
					mInfos[m_BgmID[(int)m_BgmGroup].ToString()].Object.outputAudioMixerGroup	= group;
					break;
				}
			}
		}

		//--------------------------------------.
		//  フェードタイムが０の場合、クロスフェードは行わない.
		//--------------------------------------.
		if( fade_time > 0f )
		{
			// 初期化.
			m_CrossFadeValue	= 0f;
			m_CrossFadeTime		= fade_time;
		}
		//--------------------------------------.
		//  フェードなしなので停止する.
		//--------------------------------------.
		else
		{
			// Same instant switch as the filename overload, applied to a BGM played from a given
			// source.
			Stop( m_BgmID[(int)( ( m_BgmGroup == eBgmGroup.Main ) ? eBgmGroup.Sub : eBgmGroup.Main )] );
			if( mInfos.ContainsKey( m_BgmID[(int)m_BgmGroup].ToString() ) && mInfos[m_BgmID[(int)m_BgmGroup].ToString()].Object != null )
			{
				mInfos[m_BgmID[(int)m_BgmGroup].ToString()].Object.volume	= m_fBGMVolume * m_FadeNowVolume;
			}
		}

		// ID.
		return m_BgmID[(int)m_BgmGroup];
	}

	//--------------------------------.
	//  サウンドを再生する.
	//--------------------------------.
	public int Play( string filename, float delay = 0f )
	{
		// 生成する.
		AudioSource	src	= CreateValue( filename );

		// No registrant is attached, so a null entry is added to the notify list.
		return Play( null, src, delay );
	}

	//--------------------------------.
	//  登録者つきでサウンドを再生する.
	//--------------------------------.
	public int Play( cMonoBehaviourEx obj, string filename, float delay = 0f )
	{
		// 生成する.
		AudioSource	src	= CreateValue( filename );

		return Play( obj, src, delay );
	}

	//--------------------------------.
	//  直接AudioSourceを再生する.
	//--------------------------------.
	public int Play( AudioSource src, float delay = 0f )
	{
		return Play( null, src, delay );
	}

	//--------------------------------.
	//  直接AudioSourceを登録者つきで再生する.
	//--------------------------------.
	public int Play( cMonoBehaviourEx obj, AudioSource src, float delay = 0f )
	{
		// 最大数を超えた場合は終了.
		if( mInfos.Count >= COUNT_MAX )
		{	
			// At the limit nothing is created or played, and the counter does not advance.
			return ID_NONE;
		}

		// IDを文字化しておく.
		string	id		= m_IdCounter.ToString();

		//--------------------------------------.
		//  キー登録を行う.
		//--------------------------------------.
        RegisterValue( ref src, id );
		// The entry's object is set explicitly after RegisterValue, so the null check below sees
		// what CreateValue produced.
		mInfos[id].Object	= src;

		//--------------------------------------.
		//  nullだった場合は登録を解除してはじく.
		//--------------------------------------.
		if( mInfos[id].Object == null )
		{
			mInfos.Remove( id );
			// A failed creation, such as an unknown filename, leaves no entry and does not use up
			// an ID.
			return ID_NONE;
		}

		//--------------------------------------.
		//  親を自分にしておく.
		//--------------------------------------.
        src.transform.SafeSetParent( this );

        //--------------------------------------.
        //  再生する.
        //--------------------------------------.
        //  ディレイがある場合.
        //--------------------------------------.
        if( delay != 0f )
        {
            // PlayDelayed takes the delay in seconds.
            mInfos[id].Object.PlayDelayed( delay );
        }
        //--------------------------------------.
        //  それ以外.
        //--------------------------------------.
        else
        {
            mInfos[id].Object.Play();
        }

		//--------------------------------------.
		//  MixerGroupの更新を行う.
		//--------------------------------------.
		if( mInfos.ContainsKey( m_IdCounter.ToString() ) && mInfos[m_IdCounter.ToString()].Object != null && mInfos[m_IdCounter.ToString()].Object.outputAudioMixerGroup != null )
		{
			// m_IdCounter still equals id here. The search looks in m_Mixer for a group named like
			// the source's current group, so the source ends up routed through this manager's
			// mixer.
			AudioMixerGroup[]	list	= m_Mixer.FindMatchingGroups( mInfos[m_IdCounter.ToString()].Object.outputAudioMixerGroup.name );
			if( list != null )
			{
				foreach( var group in list )
				{
					if( !group.name.Equals( mInfos[m_IdCounter.ToString()].Object.outputAudioMixerGroup.name ) )
					{
						continue;
					}
					mInfos[m_IdCounter.ToString()].Object.outputAudioMixerGroup	= group;
					break;
				}
			}
		}
		//--------------------------------------.
		//  登録されてるIDに登録者がっない.
		//--------------------------------------.
		if( !m_NotifyList.ContainsKey( id ) )
		{
			// 生成する.
			m_NotifyList.Add( id, new List<cMonoBehaviourEx>() );
		}
		//--------------------------------------.
		//  登録者が登録されていない.
		//--------------------------------------.
		if( !m_NotifyList[id].Contains( obj ) )
		{
			// Registrants are added once per ID, and plays without one add null. The
			// post-increment then returns this ID: the first play returns 0 and the next uses 1.
			m_NotifyList[id].Add( obj );
		}

		// カウンタ加算はメンバ関数で行う.
		return m_IdCounter++;
	}

	//--------------------------------.
	//  停止.
	//--------------------------------.
	public void Stop( int id )
	{
		//--------------------------------------.
		//  処理なし.
		//--------------------------------------.
		if( id == ID_NONE || !IsContains( id.ToString() ) )
		{
			// Unknown or already swept IDs are ignored.
			return;
		}

		//--------------------------------------.
		//  停止処理.
		//--------------------------------------.
		AudioSource src = GetValue (id.ToString ());

		if (src != null) {
			src.Stop ();
		}
		// Clearing the pause marker lets Update's sweep reclaim the stopped source.
		m_PausedKeys.Remove( id.ToString() );
		//--------------------------------------.
		//  破棄処理.
		//--------------------------------------.
		Dispose (ref src);
	}
	//--------------------------------.
	//  ポーズ.
	//--------------------------------.
	public void Pause( int id )
	{
		//--------------------------------------.
		//  処理なし.
		//--------------------------------------.
		if( id == ID_NONE || !IsContains( id.ToString() ) )
		{
			return;
		}

		//--------------------------------------.
		//  停止処理.
		//--------------------------------------.
		AudioSource	src	= GetValue( id.ToString() );
		if( src != null )
		{
			src.Pause();
			// The marker is set only when the source was found. The HashSet ignores a duplicate
			// pause.
			m_PausedKeys.Add( id.ToString() );
		}
		Dispose( ref src );
	}

	//--------------------------------.
	//  再開.
	//--------------------------------.
	public void Resume( int id )
	{
		//--------------------------------------.
		//  処理なし.
		//--------------------------------------.
		if( id == ID_NONE || !IsContains( id.ToString() ) )
		{
			return;
		}

		//--------------------------------------.
		//  再開処理.
		//--------------------------------------.
		AudioSource	src	= GetValue( id.ToString() );
		if( src != null )
		{
			src.UnPause();
		}
		// Without its marker, the source is swept once it stops playing.
		m_PausedKeys.Remove( id.ToString() );
		Dispose( ref src );
	}

	//--------------------------------.
	//  BGMのフェード処理.
	//--------------------------------.
	public void FadeBGM( float fade_time, float fade_volume )
	{
		//--------------------------------------.
		//  初期化.
		//--------------------------------------.
		m_FadeStartVolume	= m_FadeNowVolume;
		// The fade starts from the current multiplier. FadeBGM(2, 0) from 1 gives 0.5 after 1 s.
		m_FadeEndVolume		= fade_volume;
		m_FadeValue			= 0f;
		// With a duration of zero, progress already equals the duration, so Update leaves the
		// volume unchanged.
		m_FadeTime			= fade_time;
	}
}
