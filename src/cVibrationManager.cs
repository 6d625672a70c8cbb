/*
 * Plays vibration effect files on game controllers, keeping one player and one stored balance
 * value per controller ID. Each playback request loads the file bytes from Resources and wraps
 * them in a new VibrationFileResource and player. That player replaces any earlier one for the
 * same controller and starts from the beginning. An on/off setting is read from PlayerPrefsWrapper
 * in Start and written back by SetEnabled, and while it is off new playback requests are ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using Library.DesignPattern;

/// <summary>
/// バイブレーション管理クラス
/// </summary>
public class cVibrationManager : cSingleton<cVibrationManager>
{
	/// <summary>
	/// 振動エフェクトの種類
	/// </summary>
	public enum eVibrationEffect
	{
		/// <summary>
		/// Each value is used as an index into VIBRATION_FILES, so the order here must match that
		/// array; for example, Warp1 is 5 and plays the sixth path.
		/// </summary>
		PlayerTurn = 0,
		Train,
		Shinkansen,
		Roulette1,
		Roulette2,
		Warp1,
		Warp2,
		CardGet
	};


	//振動エフェクトのファイルパス
	private static readonly string[]	VIBRATION_FILES		= {
		"Vib/Audio_BuBu_1.bnvib",
		"Vib/TrainMove.bnvib",
		"Vib/Damped_Long.bnvib",
		"Vib/Roulette.bnvib",
		"Vib/Audio_Boom_1.bnvib",
		"Vib/warp.bnvib",
		"Vib/Audio_BuBoom.bnvib",
		"Vib/Get_Boom.bnvib"
	};

	//コントローラーごとの振動プレイヤー
	private Dictionary<cControllerInputManager.eControllerID, VibrationFilePlayer> m_VibrationPlayers = new Dictionary<cControllerInputManager.eControllerID, VibrationFilePlayer>();

	//コントローラーごとの左右バランス
	private Dictionary<cControllerInputManager.eControllerID, float> m_VibrationBalance = new Dictionary<cControllerInputManager.eControllerID, float>();
	
	//現在有効かどうか
	private bool m_Enabled = true;
	//プレイヤープリファレンスのキー
	private const string PLAYER_PREF_KEY = "VIBRATION";


	//振動レベルをプラグインに送信する時のインターバル(秒)
	private const float VIBRATION_INTERVAL = 0.005f;


	/// <summary>
	/// 振動が有効かどうかを取得する
	/// </summary>
	public bool IsEnabled()
	{
		return m_Enabled;
	}

	/// <summary>
	/// 振動を有効にする/無効にする
	/// </summary>
	public void SetEnabled( bool b )
	{
		m_Enabled	= b;
		// Stored as 1 or 0 and saved at once; players that are already running are not stopped
		// here.
		PlayerPrefsWrapper.SetInt( PLAYER_PREF_KEY, (m_Enabled ? 1 : 0) );
		PlayerPrefsWrapper.Save();
	}

	void Start()
	{
		// A missing key defaults to 1, so vibration starts enabled.
		m_Enabled = PlayerPrefsWrapper.GetInt( PLAYER_PREF_KEY, 1 ) != 0;
	}

	private void VibrationUpdate()
	{
		if( !m_Enabled )
		{
			return;
		}

		foreach( KeyValuePair<cControllerInputManager.eControllerID, VibrationFilePlayer> pair in m_VibrationPlayers )
		{
			cControllerInputManager.eControllerID	controller_id	= pair.Key;
			VibrationFilePlayer						player			= pair.Value;
		}
	}

	/// <summary>
	/// バイブレーションを再生する
	/// </summary>
	public void PlayVibration( string file, float balance = 0.5f, cControllerInputManager.eControllerID controller = cControllerInputManager.eControllerID.Controller1 )
	{
		if( !m_Enabled )
		{
			return;
		}

		m_VibrationBalance[controller] = balance;

		// The file is read from Resources again on every call; nothing is cached between plays.
		byte[]				data	= Resources.Load<TextAsset>( file ).bytes;
		VibrationFileResource	effect	= new VibrationFileResource( data );

		// Replacing the dictionary entry means a later StopVibration reaches only the newest
		// player for this controller.
		m_VibrationPlayers[controller] = new VibrationFilePlayer( effect );
		m_VibrationPlayers[controller].SetPlayPositionToFileStart();
		m_VibrationPlayers[controller].Play();
	}

	/// <summary>
	/// バイブレーションを再生する
	/// </summary>
	public void PlayVibration( eVibrationEffect effect, float balance, cControllerInputManager.eControllerID controller = cControllerInputManager.eControllerID.Controller1 )
	{
		PlayVibration( VIBRATION_FILES[(int)effect], balance, controller );
	}

	/// <summary>
	/// バイブレーションを再生する
	/// </summary>
	public void PlayVibration( eVibrationEffect effect, cControllerInputManager.eControllerID controller = cControllerInputManager.eControllerID.Controller1 )
	{
		PlayVibration( VIBRATION_FILES[(int)effect], 0.5f, controller );
	}

	/// <summary>
	/// バイブレーションを停止する
	/// </summary>
	public void StopVibration( cControllerInputManager.eControllerID controller = cControllerInputManager.eControllerID.Controller1 )
	{
		// A controller that has never played anything is skipped.
		if( m_VibrationPlayers.ContainsKey( controller ) )
		{
			m_VibrationPlayers[controller].Stop();
		}
	}
}
