/*
 * Shows chat stamps for four player slots. A picker page of 12 buttons maps a pressed button to a
 * stamp number through cSystem.MultiPlayMgr.stamp_ids. That stamp is drawn on the player's game
 * icon, on the result icon and on the HUD image above the player model, and inside a Photon room
 * it is sent to the other clients by RPC. Each draw starts a countdown of STAMP_VISIBLETIME
 * seconds for that player, and Update hides all three images when it runs out. Other code can also
 * ask for a random stamp from a set of types, either at once or after a fixed or random delay.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public sealed class cStamp : cMonoBehaviourEx{

	[SerializeField] private PhotonView m_PhotonView = null;
	[SerializeField] private GameObject m_BackGround = null;
	[SerializeField] private GameObject m_StampList = null;
	[SerializeField] private RawImage[] m_StampPlayer = new RawImage[4];  //ゲーム用スタンプ表示用
	[SerializeField] private RawImage[] m_rmgRanking = new RawImage[4];   // リザルト用スタンプ表示用
	[SerializeField] private Image[] m_Navigation = new Image[3];
	public enum eType
	{
		Greeting_01 = 1,	//あいさつ	おはよー
		Greeting_02 = 2, 	//あいさつ	おやすみー
		Greeting_03 = 3,    // あいさつ はーい
		Greeting_04 = 4,    // あいさつ よろしく！

		Joy_01 = 5,     // 勝って嬉しい はしゃぎ
		Joy_02 = 6,     // 勝って嬉しい といちゃー
		Joy_03 = 7,     // 勝って嬉しい たのしー
		Joy_04 = 8,     // 勝って嬉しい にゃあ"
		Sad_01 = 9, 	//負けて落ち込む	みすった・・・
		Sad_02 = 10,    //負けて落ち込む せつないなぁ
		Sad_03 = 11,    //負けて落ち込む ダイブ

		Dialogue_01 = 12,   //対話	進んで
		Dialogue_02 = 13,   //対話	って！
		Dialogue_03 = 14,   //対話	しくよろ
		Dialogue_04 = 15,   //対話	どう？
		Dialogue_05 = 16,   //対話	じゃじゃーん
		Dialogue_06 = 17,   //対話	はいたっち！
		Dialogue_07 = 18,   //対話	貸して！
		Dialogue_08 = 19,   //対話	あ、ごめん
		Dialogue_09 = 20,   //対話	がんばる

		Mortifying_01 = 21, 	//コンプ・ガガーン		コンプ・ガガーン	ゴミついてた・・・
		Mortifying_02 = 22,     // コンプ・ガガーン	はずかしー(はぁーと)
		Mortifying_03 = 23,     // コンプ・ガガーン	ごめんね
		Mortifying_04 = 24,     // コンプ・ガガーン	ゴゴゴ・・・

		Expectation_01 = 25,	// 期待 楽しみだなぁ

		Waiting_01 = 26,    // 待機中・・ 暇だ
		Waiting_02 = 27,    // 待機中・・ 眠い

		Confirm_01 = 28,        // 確認 ちょっと来て
		Confirm_02 = 29,        // 確認 どうする？

		Answer_01 = 30,         // 返答 まかせて
		Answer_02 = 31,         // 返答 はやくして
		Answer_03 = 32,         // 返答 どいてー
		Answer_04 = 33,         // 返答 しょうがないなぁ

		Imitative_01 = 34,  // マネして マネして
		Imitative_02 = 35,  // マネして よく見ててね
		Imitative_03 = 36,  // マネして はい、こんな感じ
		Imitative_04 = 37,  // マネして に が手

        Linking_01 = 38,    // 絡み なんで無視するの・・・？
        Linking_02 = 39,    // 絡み にこにこちゃんかわぇええ・・・

        Face_01 =40,        // 瞳ちゃんの顔
        Face_02 =41,        // ユズちゃんの顔
        Face_03 =42,        // さくらちゃんの顔
        Face_04 =43,        // きゅべちゃんの顔
        Face_05 =44,        // チサトちゃんの顔
        Face_06 =45 ,       // まりおくんの顔
        Face_07 =46,        // イチロウくんの顔
	}
	private const int STAMP_PAGE_SIZE = 12;		// 1ページあたりのスタンプ数
	private	  const float STAMP_VISIBLETIME = 3.0f;	// スタンプがプレイア達の活動可能エリア上に表示される時間
	/// <summary>
	/// Current picker page, 0 to 2; the arrow buttons keep it in that range, and every slot key is
	/// page * STAMP_PAGE_SIZE + button.
	/// </summary>
	private	int  m_Stamp_num;
	/// <summary>
	/// Seconds left for each player's stamp, indexed like m_StampPlayer; a value of 0 or less means
	/// nothing is counting down.
	/// </summary>
	private float[] stamp_count = new float[4];

	void Update()
	{
		for( int count = 0; count < 4; ++count )
		{
			if( stamp_count[ count ] > 0 )
			{
				stamp_count[ count ] -= Time.deltaTime;
				// Only the frame that takes the timer to zero or below hides the images; after
				// that the outer check skips this player until SetStampDraw sets the timer again.
				if( stamp_count[ count ] <= 0 )
				{
					if( m_StampPlayer[ count ] != null )
					{
						m_StampPlayer[ count ].gameObject.SetActive( false );
					}
					if( m_rmgRanking[ count ] )
					{
						m_rmgRanking[ count ].gameObject.SetActive( false );
					}
                    cPlayer player = cSystem.CharacterMgr.Player(count);
                    if(player != null)
                    {
                        var tW = TransformExt.Child(player.pModel, "HUD_stamp/Image");
                        tW.gameObject.SetActive(false);
                    }
				}
			}
		}
	}

	/// <summary>
	/// スタンプ一覧 左ボタン
	/// </summary>
	public void onClickStampLeftButton(){
		// Adding 2 modulo 3 steps back one page with wrap-around and never goes negative: 0
		// becomes 2, 1 becomes 0, 2 becomes 1.
		m_Stamp_num =(m_Stamp_num + 2) % 3; //０：１：２しかないから
		SetStampNavigationColor();
		setStampList();
	}
	
	/// <summary>
	/// スタンプ一覧 右ボタン
	/// </summary>
	public void onClickStampRightButton(){
		m_Stamp_num =(m_Stamp_num + 1) % 3; //０：１：２しかないから Mod使った
		SetStampNavigationColor();
		setStampList();
	}
	
	/// <summary>
	/// 12種あるうちのスタンプボタンを押した時
	/// </summary>
	/// <param name="num">Number.</param>
	public void onClickStampButton(int num){
		// For example page 1, button 5 gives key 17; stamp_ids maps that slot key to the stamp
		// number that is drawn and sent.
		int s_num = m_Stamp_num * STAMP_PAGE_SIZE + num;	// ここで送るスタンプの0〜48の番号変換
		if( cSystem.MultiPlayMgr.stamp_ids.ContainsKey( s_num ) )
		{
			int user_id =  0;
			if( cSystem.MultiPlayMgr.IsMultiMode )
			{
				if( PhotonNetwork.inRoom ) {
					// Uses the local player's position in m_pListPlayer as the display index; if
					// no entry matches, user_id ends at the list count, and SetStampDraw returns
					// early when that is out of range.
					for( user_id = 0; user_id < cSystem.MultiPlayMgr.m_pListPlayer.Count; user_id++ )
					{
						if( cSystem.MultiPlayMgr.m_pListPlayer[ user_id ].Player != null && cSystem.MultiPlayMgr.m_pListPlayer[ user_id ].Player == PhotonNetwork.player )
						{
							break;
						}
					}
					SetStampDraw( cSystem.MultiPlayMgr.stamp_ids[ s_num ], user_id );
				}
			}
			else
			{
				// Outside multiplayer mode the stamp is shown on index 0.
				SetStampDraw( cSystem.MultiPlayMgr.stamp_ids[ s_num ], user_id );
			}
			// The RPC goes only to the other clients because the sender has already drawn the
			// stamp above; receivers run RPC_GameSyncStamp with the same stamp number and index.
			if( PhotonNetwork.inRoom && m_PhotonView != null ) {
				object[] prop = { cSystem.MultiPlayMgr.stamp_ids[ s_num ], user_id };
				m_PhotonView.RPC( "RPC_GameSyncStamp", PhotonTargets.Others, prop );
			}
		}

		// The picker closes whether or not the pressed slot holds a stamp.
		SetStampListActive( false ); // スタンプ選ぶ一覧を下げる
	}

	/// <summary>
	/// スタンプ選択一覧の表示切替
	/// </summary>
	/// <param name="flag">Flag.</param>
	public void SetStampListActive( bool flag )
	{
		// Refreshes the page contents and navigation before changing visibility, so opening the
		// picker shows the current stamp_ids.
		if( m_StampList != null )
		{
			SetStampNavigationColor();
			setStampList();
			m_StampList.SetActive( flag );
		}
		if( m_BackGround != null )
		{
			m_BackGround.SetActive( flag );
		}
	}
	
	/// <summary>
	/// スタンプポップアップが発生、consIconにスタンプを押した時、そしてプレイヤーHeadUIにスタンプ表示
	/// </summary>
	/// <param name="index">Index.</param>
	public void SetStampDraw(
				              int index,
				              float delay_min, 
				              float delay_max,
				              params eType[] stamp_type
					    )
	{
		// Picks a delay between the two bounds with cSystem.GetRandom and hands off to the
		// fixed-delay overload.
		SetStampDraw( index, cSystem.GetRandom( delay_min, delay_max ), stamp_type );
	}
	
	public void SetStampDraw( int index, float delay, params eType[] stamp_type )
	{
		// The method group resolves to the (int, eType[]) overload below, which DelayMethod runs
		// in a coroutine after the delay.
		StartCoroutine( this.DelayMethod<int, eType[]>( delay, SetStampDraw, index, stamp_type ) );
	}
	
	public void SetStampDraw( int index, params eType[] stamp_type )
	{
		// Picks one of the given types with cSystem.GetRandom and passes its integer value as the
		// stamp number; with two int arguments, the first is the stamp number and the second the
		// player index.
		SetStampDraw( ( int )stamp_type[ cSystem.GetRandom( 0, stamp_type.Length - 1 ) ], index );
	}
	/// <summary>
	///  絵を変える
	/// </summary>
	/// <param name="num">Number.</param>
	/// <param name="index">Index.</param>
	void SetStampDraw( int num, int index ) {
		// The index must be a valid player slot in both m_StampPlayer and stamp_count; the result
		// image array is bounds-checked separately below.
		if( index < 0 || index >= m_StampPlayer.Length || index >= stamp_count.Length )
		{
			return;
		}
		// Stamp numbers are zero-padded to three digits, so stamp 7 loads
		// Texture/Stamp/main_stamp_007.
		var tT = Resources.Load( "Texture/Stamp/main_stamp_" + string.Format( "{0:000}", num ) ) as Texture2D;
		if( m_StampPlayer[ index ] )
		{
			m_StampPlayer[ index ].texture = tT;
			m_StampPlayer[ index ].gameObject.SetActive( true );
		}
		if( index < m_rmgRanking.Length && m_rmgRanking[ index ] )
		{
			m_rmgRanking[ index ].texture = tT;
			m_rmgRanking[ index ].gameObject.SetActive( true );
		}
		StampSe();
		// Resetting the timer restarts the full display time even when a stamp for this player is
		// still showing.
		stamp_count[ index ] = STAMP_VISIBLETIME;
		cPlayer player = cSystem.CharacterMgr.Player(index);
        if(player != null)
        {
            // The HUD image is looked up under the player model on each draw rather than cached.
            var tW = TransformExt.Child(player.pModel, "HUD_stamp/Image");
            
            tW.GetComponent<RawImage>().texture = (Resources.Load("Texture/Stamp/main_stamp_" + string.Format("{0:000}", num)) as Texture2D);

            tW.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// プレイヤー左緑色パネル
	/// </summary>
	public void setStampList()
	{
		if( m_StampList == null )
		{
			return;
		}
		for( int i = 0; i < STAMP_PAGE_SIZE; i++ )	//１２ページ内スタンプ
		{
			// Slot objects are named RawImage1 to RawImage12, one-based, while i and the slot keys
			// are zero-based.
			var root = m_StampList.transform.Find("Stamp/RawImage" + ( i + 1 ));
			if( root == null )
			{
				continue;
			}
			var obj = root.GetComponent<RawImage>();
			if( obj == null )
			{
				continue;
			}
			// Slots with no entry in stamp_ids are hidden rather than left blank.
			if( cSystem.MultiPlayMgr.stamp_ids.ContainsKey( STAMP_PAGE_SIZE * m_Stamp_num + i ) )
			{
				obj.texture =
					Resources.Load(
						"Texture/Stamp/main_stamp_" + 
							string.Format( "{0:000}", cSystem.MultiPlayMgr.stamp_ids[ STAMP_PAGE_SIZE * m_Stamp_num + i ] )
							) as Texture2D;
				root.gameObject.SetActive(true);
				
			}
			else
			{
				root.gameObject.SetActive(false);
			}

		}
	}
	//Nav表示
	private void SetStampNavigationColor()
	{
		for( int count = 0; count < m_Navigation.Length; count++ ) {
			if( count == m_Stamp_num ) {
				// The marker for the current page is drawn white and the others grey.
				m_Navigation[ count ].color = new Color32( 255, 255, 255, 255 );
			} else {
				m_Navigation[ count ].color = new Color32( 100, 100, 100, 255 );
			}
		}
	}
	void StampSe()
	{
		// A new cPlaySound object is created for every stamp shown, including stamps received by
		// RPC.
		var gameObj = new GameObject("Sound");
		var cpSound = gameObj.AddComponent<cPlaySound>();

		cpSound.AssetBundleName = "scene/s_m_init";

		cpSound.SoundName = "se_stamp";

		cpSound.RegisterPitch = 1;

		cpSound.IsRegisterLoop = false;

		cpSound.IsFinishedDestroy = true;

		cpSound.RegisterVolume = 0.7f;

		cpSound.Delay = 0.0f;

		cpSound.Play();
	}
	/// <summary>
	/// Receives the stamp number and player index sent by onClickStampButton and draws them without
	/// sending again.
	/// </summary>
	[PunRPC]
	public void RPC_GameSyncStamp( int Stamp, int userid, PhotonMessageInfo info )
	{
		SetStampDraw( Stamp, userid );
	}

}
