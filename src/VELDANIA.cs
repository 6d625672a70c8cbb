/*
 * Shared static state and constants for event play. Server replies, mission masters, session and
 * item ids sit in static fields that ResetMission clears, while Everybody holds the multiplayer
 * setup that initEverybody allocates and resets. ResetMission leaves Everybody, isEverybody,
 * MissionLevelID and MissionID untouched. GridToWorld and 目的地到達Pt turn grid cells and table
 * indices into world positions and points.
 */
using UnityEngine;
using ick;
using ick.type;
using static cServerConnectManager;

public static class VELDANIA
	{
	public static cReceiveGetEventInfo EventInfo = null;
	public static cReceiveEndChallengeMissionInfo RewardMission = null;
	public static cReceiveEventMissionEnd RewardEvent = null;

	/// <summary>
	/// World units per grid cell, used by GridToWorld.
	/// </summary>
	public const float MAP_CHIP_SIZE = 0.375f;
	public const int ITEM_NONE = 0;
	public const int ITEM_DEME_UP1 = 1;
	public const int ITEM_DEME_UP3 = 2;
	public const int ITEM_POWER_COST_1_2 = 3;
	public const int ITEM_POWER_COST_1_4 = 4;
	// 列車のスキル
	public const int ITEM_BOOST = 1;						// ブースト
	/// <summary>
	/// Train-skill numbers restart at 1, so they overlap the item numbers above: ITEM_GOLD_PRESENT1
	/// and ITEM_DEME_UP3 are both 2, and context must tell which set a value belongs to.
	/// </summary>
	public const int ITEM_GOLD_PRESENT1 = 2;				// ゴールドプレゼント(銀素材แ5)
	public const int ITEM_GOLD_PRESENT2 = 3;				// ゴールドプレゼント(金素材5)
	public const int ITEM_CHARM_TRAIN = 4;					// チャーム
	public const int ITEM_BOOST_HARUKA = 5;					// ブーストはるか
	public const int ITEM_BOOST_NOZOMI = 6;					// ブーストのぞみ
	public const int ITEM_BOOST_HIKARI = 7;					// ブーストひかり
	public const int ITEM_GOLD_HART = 8;					// ゴールドハート
	public const int ITEM_SUPPORT_HARUKA = 9;				// サポートはるか
	public const int ITEM_SUPPORT_NOZOMI = 10;				// サポートのぞみ
	public const int ITEM_SUPPORT_HIKARI = 11;				// サポートひかり
	public const int ITEM_SUPPORT_AZUMA = 12;				// サポートあずま
	public const int ITEM_SAKURA_HART = 13;					// サクラハート
	public const int ITEM_SUPPORT_MAKURAGI = 14;			// サポートマクラギ
	public const int ITEM_BOOST_PACMAN = 15;				// ブーストパックマン
	public const int ITEM_BOOST_COIN = 16;					// ブーストコイン
	public const int ITEM_BOOST_BROMIDE = 17;				// ブーストブロマイド
	public const int ITEM_BOOST_FESP = 18;					// ブーストフェスパス
	public const int ITEM_BOOST_SETCOIN = 19;

	// カールールの番号 
	public const int CARD_RULE_通常 = 0;
	public const int CARD_RULE_ガチ = 1;
	
	// ゲームルール
	public const int Ruleスコア = 0;
	public const int Ruleスピード = 1;
	public const int Ruleコイン = 2;
	
	// ターンの制限時間
	public const float TURN_TIME_LIMIT = 60.0f;			// 60秒

	
	
	
	public static cChallengeMissionData MstMission = null;
	public static cEventChallengeMissions MstEvent = null;
	
	//　イベント
	public static bool isEverybody = false;
	public static int SessionID = 0;
	
	/// <summary>
	/// Lives in a static field as a struct. Edit fields through VELDANIA.Everybody, because changing a
	/// local copy leaves the static untouched.
	/// </summary>
	public struct EverybodyData
	{
		public bool Init_flag;								// 初期化済み
		public bool Start_flag;								// ゲーム開始
		public int BattlePlayerNum;							// 対戦人数
		public int[] AvatarPage;							// 代理対象
		public int[] AvatarSelectPt;						// アバター選択ポイント
		public int[] AvatarSelectMii;						// Mii選択
		public int[] SelectType;							// 1:Miiアバター 2:NPC
		public int Rule;									// 0:通常ルール 1:ハードルール
		public int Turn;									// 3 or 5
		public int[ , ] DeckCard;							// 車両カードのID
		public int[ , ] UserCardIndex;						// 使うカードを示す配列(-1=破棄済み　それ以外は使用カードの番号)
		public int[ ] ShuffleIndex;							// シャッフルした値
	}
	
	/// <summary>
	/// Its arrays stay null until initEverybody runs, so call that before reading them.
	/// </summary>
	public static EverybodyData Everybody;
	/// <summary>
	/// -1 is the unset value that ResetMission restores.
	/// </summary>
	public static int SubTypeID = -1;
	public static int MissionLevelID = 0;
	public static int MissionID = 0;
	
	// ブースト系
	public static int EffectItemId = 0;
	public static int BoostItemId = 0;
	
	public static int SpeedClearBonus = 0;
	// 頂点

	public const int 頂点type = 2;
	public const int トーナメント予選type = 3;
	public const int トーナメント決勝type = 4;
	public const int 感謝祭type = 5;
	public const int 捕まえるtype = 6;
	public const int 旅客type = 7;
	public const int ミッションtype = 8;
	public const int パックマンtype = 9;
	public const int タッグマッチtype = 10;
	public const int ワンフェスtype = 11;

	public const int presentノーマル = 0;
	public const int present銀 = 1;
	public const int present金 = 2;

	public const int PACMANチェリー = 0;
	public const int PACMANストロベリー = 1;
	public const int PACMANオレンジ = 2;
	public const int PACMANアップル = 3;
	public const int PACMANメロン = 4;
	public const int PACMANエサ = 5;
	public const int PACMANパワーエサ = 6;
	
	public const int MULTI_ID = 9999;
	public const int EVENT_ID = 19999;
	public const int TOURNAMENT_YOSEN_ID = 29999;
	public const int TOURNAMENT_KESSYO_ID = 39999;
	public const int KANSYASAI_ID = 49999;
	public const int TUKAMAERU_ID = 59999;
	public const int STORY_ID = 100000;
	
	// 目的地到着時のPT
	public static readonly int[] TBL_目的地到達Pt普 = { 10 , 6 , 3 , 0 };
	/// <summary>
	/// Final-stage table; each value is at least the normal table's value at the same index.
	/// </summary>
	public static readonly int[] TBL_目的地到達Pt終 = { 30 , 15 , 10 , 5 };

	/// <summary>
	/// Grid x scales to world x and grid y to negative world z, so cell (4, 2) with y 0 lands at
	/// (1.5, 0, -0.75).
	/// </summary>
	public static Vector3 GridToWorld( XYs32 xy , float y=0.0f )
	{
		return( new Vector3( xy.x * MAP_CHIP_SIZE , y , -xy.y * MAP_CHIP_SIZE ) );
	}

	/// <summary>
	/// idx indexes a four-entry table, so only 0 to 3 are valid and larger values throw; idx 2
	/// gives 3 points normally and 10 when b最終 is true.
	/// </summary>
	public static int 目的地到達Pt( int idx , bool b最終=false )
	{
		int[] tbl = ( b最終 ) ? ( TBL_目的地到達Pt終 ) : ( TBL_目的地到達Pt普 );
		return ( tbl[ idx ] );
	}
	/// <summary>
	/// Reset values match the field initializers, so a reset leaves these fields as at startup.
	/// </summary>
	public static void ResetMission()
	{
		MstMission = null;
		MstEvent = null;

		EventInfo = null;
		RewardMission = null;
		RewardEvent = null;
		
		SessionID = 0;						// セッションふってます
		SubTypeID = -1;						// サブタイプ̫
		SpeedClearBonus = 0;

		EffectItemId = 0;
		BoostItemId = 0;

	}
	/// <summary>
	/// Writes through the static field so the changes stick; the arrays get four slots and the card
	/// grids 4 by 5, all zero-filled, with Turn starting at 3.
	/// </summary>
	public static void initEverybody()
	{
		Everybody.Init_flag = false;			// 初期化済み
		Everybody.Start_flag = false;			// ゲーム開始
		Everybody.BattlePlayerNum = 0;			// 対戦人数
		Everybody.AvatarPage = new int[ 4 ];	// 代理対象
		Everybody.AvatarSelectPt = new int[ 4 ];// アバター選択ポイント
		Everybody.AvatarSelectMii = new int[ 4 ];// Mii選択
		Everybody.SelectType = new int[ 4 ];	// 1:Miiアバター 2:NPC
		Everybody.Rule = 0;						// 0:通常ルール 1:ガチ2対2対戦
		Everybody.Turn = 3;						// 3 or 5
		Everybody.DeckCard = new int[ 4 , 5 ];	// 車両カードのID
		Everybody.UserCardIndex = new int[ 4 , 5 ];	// 使うカードを示す配列(-1=破棄済み　それ以外は使用カードの番号)
		Everybody.ShuffleIndex = new int[ 4 ];	// シャッフルした値
	}

}
