/*
 * Runs the main game HUD. On wake it takes a set of effect prefabs from the object pool and lays
 * them out under 3D/Effect. It then resolves each eUIType label path to a child object and caches
 * it, so go() can return parts by enum value. Game code calls the Update...Disp methods to push
 * distances, points, turn numbers, station names and event scores into those cached texts, images
 * and sprite fonts, most of them clamped to a display ceiling first. UpdateNextStationNameDisp
 * queues next-station entries, and the per-frame Update rotates through them on a timed loop,
 * writing each shown station back into the operated player's NextStation slot. The queue stays
 * until UpdateNextStationNameClear empties it, and player, quest and event data are read from the
 * cSystem managers rather than stored here.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Library.Common;
using veldania;

public class cMaingameUI : cMonoBehaviourEx
{

	/// <summary>
	/// UpdateTrainSectionText multiplies frame time by this value. m_Alfa therefore falls from 1 to
	/// 0 in about 1/2 = 0.5 s before the station name changes.
	/// </summary>
	private const int	FADE_TIME = 2;	//!< テキストのフェードに掛かる秒数とかそんなの
	/// <summary>
	/// UpdateKmDisp clamps to this value, so a distance of 123456 shows as 99999 and a negative one
	/// shows as 0.
	/// </summary>
	private const int	KM_MAX = 99999;	//!< 距離の最大表示数
	private const int	BOX_MAX = 9999;	//!< 収穫箱の最大表示数
	/// <summary>
	/// UpdatePointDisp applies this ceiling after any event scaling. A score of 1500 therefore
	/// shows as 999 on the regular text and is passed on as 999 to the event slot.
	/// </summary>
	private const int	POINT_MAX = 999;	//!< 入手ポイントの最大表示数
	/// <summary>
	/// UpdateEvPointDisp, UpdateEvPresentCountDisp and UpdateEvTagmatchCoinDisp all share this
	/// ceiling.
	/// </summary>
	private const int	EV_POINT_MAX = 9999;	//!< イベント用入手ポイントの最大表示数
	/// <summary>
	/// This ceiling is used only for the sprite-font score that UpdatePointDisp draws when the
	/// event session type is 9.
	/// </summary>
	private const int	PACMAN_POINT_MAX = 99999;	//!< パックマンイベント用入手ポイントの最大表示数
	/// <summary>
	/// UpdatePowerDisp clamps to this value, so 1200 shows as 999.
	/// </summary>
	private const int	POWER_MAX = 999;	//!< パワーの最大表示数

	/// <summary>
	/// The pRoll getter fills this on its first successful lookup. It stays null until then.
	/// </summary>
	private cRouletteRoll m_pRoll = null;	//!< ルーレットのアニメ用

	private int m_GetCoinNumDisp;
	public int CoinCount;

	//! UI種類
	public enum eUIType
	{
		/// <summary>
		/// Each label is a hierarchy path that Awake passes to transform.Find on this object. Awake
		/// walks the members by integer value 0..count-1, so members must keep implicit sequential
		/// values and must not be given explicit numbers. When two members share a path, as
		/// PopupEvent and PopupDestination do, both keys hold the same object.
		/// </summary>
		[LabeledEnum("2D")] _2DUI,
		[LabeledEnum("3D")] _3DUI,
		[LabeledEnum("3D/roulette")] Roulette3D,
		[LabeledEnum("3D/roulette/roulette")] RouletteBoard3D,

		[LabeledEnum("2D/Button_move_cursor/Button_up")] TrainMoveButtonUp,
		[LabeledEnum("2D/Button_move_cursor/Button_up/Text")] TrainMoveButtonUpText,
		[LabeledEnum("2D/Button_move_cursor/Button_up/Text2")] TrainMoveButtonUpText2,
		[LabeledEnum("2D/Button_move_cursor/Button_down")] TrainMoveButtonDown,
		[LabeledEnum("2D/Button_move_cursor/Button_down/Text")] TrainMoveButtonDownText,
		[LabeledEnum("2D/Button_move_cursor/Button_down/Text2")] TrainMoveButtonDownText2,
		[LabeledEnum("2D/Button_move_cursor/Button_left")] TrainMoveButtonLeft,
		[LabeledEnum("2D/Button_move_cursor/Button_left/Text")] TrainMoveButtonLeftText,
		[LabeledEnum("2D/Button_move_cursor/Button_left/Text2")] TrainMoveButtonLeftText2,
		[LabeledEnum("2D/Button_move_cursor/Button_right")] TrainMoveButtonRight,
		[LabeledEnum("2D/Button_move_cursor/Button_right/Text")] TrainMoveButtonRightText,
		[LabeledEnum("2D/Button_move_cursor/Button_right/Text2")] TrainMoveButtonRightText2,
		[LabeledEnum("2D/Button_move_cursor/Stop_Alighting/Button_stop")] TrainMoveButtonStop,
		[LabeledEnum("2D/Button_move_reset")] TrainMoveButtonReset,
		[LabeledEnum("2D/Move_reset_camera")] TrainMoveButtonReset2,
		[LabeledEnum("2D/Button_alighting")] Button_alighting,
		[LabeledEnum("2D/Button_move_cursor/Stop_Alighting/Button_alighting2")] Button_alighting2,
		[LabeledEnum("2D/MainUI_Header")] MainUI_Header,
		[LabeledEnum("2D/MainUI_Footer")] MainUI_Footer,
		[LabeledEnum("2D/Button_Mission")] Button_Mission,
		[LabeledEnum("2D/Button_Ev_Mission")] Button_Ev_Mission,
		[LabeledEnum("2D/Button_roulette")] Button_roulette,
		[LabeledEnum("2D/Button_minimap")] Button_minimap,
		[LabeledEnum("2D/Button_RouteView")] Button_RouteView,
		[LabeledEnum("2D/Button_CameraZoom")] Button_CameraZoom,
		[LabeledEnum("2D/Button_Rely")] Button_Rely,
		[LabeledEnum("2D/Button_Stamp")] Button_stamp,
		/// <summary>
		/// Unlike most members, this path starts at the 2D_Roulette root, so it resolves only if
		/// that root is a child of this object.
		/// </summary>
		[LabeledEnum("2D_Roulette/Minimap/Scroll View/GameObject/Map")] Mini_Map,
		[LabeledEnum("2D/CardLock/CheckBox")] CheckBox,
		[LabeledEnum("2D/CardLock/CheckMark")] CheckMark,
		[LabeledEnum("2D/FormationChange")] FormationChange,
		[LabeledEnum("2D/FormationChange/Buttons/Button_Mission")] Button_D_Mission,
		[LabeledEnum("2D/FormationChange/Buttons/Button_Stamp")] Button_D_Stamp,
		[LabeledEnum("2D/FormationChange/Buttons/Button_Map")] Button_D_Map,

		[LabeledEnum("2D/MainUI_Header/Icon")] HeaderIcon,
		[LabeledEnum("2D/MainUI_Header/MemberState1/Icon_event")] Icon_event1,
		[LabeledEnum("2D/MainUI_Header/MemberState1/Icon_linking")] Icon_linking1,
		[LabeledEnum("2D/MainUI_Header/MemberState1/Icon_state")] Icon_state1,
		[LabeledEnum("2D/MainUI_Header/MemberState1/PRank")] M_PRank1,
		[LabeledEnum("2D/MainUI_Header/MemberState1/Avatar")] M_Avatar1,
		[LabeledEnum("2D/MainUI_Header/MemberState1/Stamp")] M_Stamp1,
		[LabeledEnum("2D/MainUI_Header/MemberState1/Rank")] Icon_Rank1,
		[LabeledEnum("2D/MainUI_Header/MemberState1/Operate")] Icon_Operate1,
		[LabeledEnum("2D/MainUI_Header/MemberState1/EffectItem")] Icon_EffectItem1,
		[LabeledEnum("2D/MainUI_Header/MemberState2/Icon_event")] Icon_event2,
		[LabeledEnum("2D/MainUI_Header/MemberState2/Icon_linking")] Icon_linking2,
		[LabeledEnum("2D/MainUI_Header/MemberState2/Icon_state")] Icon_state2,
		[LabeledEnum("2D/MainUI_Header/MemberState2/PRank")] M_PRank2,
		[LabeledEnum("2D/MainUI_Header/MemberState2/Avatar")] M_Avatar2,
		[LabeledEnum("2D/MainUI_Header/MemberState2/Stamp")] M_Stamp2,
		[LabeledEnum("2D/MainUI_Header/MemberState2/Rank")] Icon_Rank2,
		[LabeledEnum("2D/MainUI_Header/MemberState2/Operate")] Icon_Operate2,
		[LabeledEnum("2D/MainUI_Header/MemberState2/EffectItem")] Icon_EffectItem2,
		[LabeledEnum("2D/MainUI_Header/MemberState3/Icon_event")] Icon_event3,
		[LabeledEnum("2D/MainUI_Header/MemberState3/Icon_linking")] Icon_linking3,
		[LabeledEnum("2D/MainUI_Header/MemberState3/Icon_state")] Icon_state3,
		[LabeledEnum("2D/MainUI_Header/MemberState3/PRank")] M_PRank3,
		[LabeledEnum("2D/MainUI_Header/MemberState3/Avatar")] M_Avatar3,
		[LabeledEnum("2D/MainUI_Header/MemberState3/Stamp")] M_Stamp3,
		[LabeledEnum("2D/MainUI_Header/MemberState3/Rank")] Icon_Rank3,
		[LabeledEnum("2D/MainUI_Header/MemberState3/Operate")] Icon_Operate3,
		[LabeledEnum("2D/MainUI_Header/MemberState3/EffectItem")] Icon_EffectItem3,
		[LabeledEnum("2D/MainUI_Header/MemberState4/Icon_event")] Icon_event4,
		[LabeledEnum("2D/MainUI_Header/MemberState4/Icon_linking")] Icon_linking4,
		[LabeledEnum("2D/MainUI_Header/MemberState4/Icon_state")] Icon_state4,
		[LabeledEnum("2D/MainUI_Header/MemberState4/PRank")] M_PRank4,
		[LabeledEnum("2D/MainUI_Header/MemberState4/Avatar")] M_Avatar4,
		[LabeledEnum("2D/MainUI_Header/MemberState4/Stamp")] M_Stamp4,
		[LabeledEnum("2D/MainUI_Header/MemberState4/Rank")] Icon_Rank4,
		[LabeledEnum("2D/MainUI_Header/MemberState4/Operate")] Icon_Operate4,
		[LabeledEnum("2D/MainUI_Header/MemberState4/EffectItem")] Icon_EffectItem4,
		[LabeledEnum("2D/MainUI_Header/FuelGauge")] FuelGauge,
		[LabeledEnum("2D_Roulette/Roulette")] Roulette,

		[LabeledEnum("2D/Turn/TurnNum1")] TurnNum1,
		[LabeledEnum("2D/Turn/TurnNum2")] TurnNum2,
		[LabeledEnum("2D/Turn/TurnNum3")] TurnNum3,
		[LabeledEnum("2D/Turn")] TurnUI,

		[LabeledEnum("2D/TurnTimeLimit")] TurnTimeLimit,
		[LabeledEnum("2D/TurnTimeLimit/Text")] TurnTimeLimitText,

		[LabeledEnum("2D/Popup")] Popup,
		[LabeledEnum("2D/Popup/PopupEvent")] PopupEvent,
		[LabeledEnum("2D/Popup/PopupEventGood")] PopupEventGood,
		[LabeledEnum("2D/Popup/PopupEventBad")] PopupEventBad,
		[LabeledEnum("2D/Popup/PopupEvent")] PopupDestination,
		[LabeledEnum("2D/Popup/PopupUseTrain")] PopupUseTrain,
		[LabeledEnum("2D/Popup/PopupUseTrain/msg")] PopupUseTrainMsg,
		[LabeledEnum("2D/Popup/PopupUseTrain/msg/NextIcon")] PopupUseTrainMsgNextIcon,
		[LabeledEnum("2D/Popup/PopupUseTrain/Card1")] PopupUseTrainCard1,
		[LabeledEnum("2D/Popup/PopupUseTrain/Card2")] PopupUseTrainCard2,
		[LabeledEnum("2D/Popup/PopupUseTrain/Card3")] PopupUseTrainCard3,
		[LabeledEnum("2D/Popup/PopupUseTrain/Card4")] PopupUseTrainCard4,
		[LabeledEnum("2D/Popup/PopupUseTrain/Card5")] PopupUseTrainCard5,
		[LabeledEnum("2D/Popup/PopupUseTrain/SkillButton")] PopupUseTrainSkillButton,
		[LabeledEnum("2D/Popup/PopupUseTrain/RightButton")] PopupUseTrainRightButton,
		[LabeledEnum("2D/Popup/PopupConsolidated")] PopupConsolidated,
		[LabeledEnum("2D/Popup/PopupConsolidated/Avatar_base/Avatar")] PopupConsolidatedAvatar,
		[LabeledEnum("2D/Popup/PopupRanking")] PopupRanking,
		[LabeledEnum("2D/Popup/PopupRanking/RankingBar1")] RankingBar1,
		[LabeledEnum("2D/Popup/PopupRanking/RankingBar2")] RankingBar2,
		[LabeledEnum("2D/Popup/PopupRanking/RankingBar3")] RankingBar3,
		[LabeledEnum("2D/Popup/PopupRanking/RankingBar4")] RankingBar4,
		[LabeledEnum("2D/Popup/PopupRanking/RankingBar1/Avatar_base/Avatar")] RankingAvatar1,
		[LabeledEnum("2D/Popup/PopupRanking/RankingBar2/Avatar_base/Avatar")] RankingAvatar2,
		[LabeledEnum("2D/Popup/PopupRanking/RankingBar3/Avatar_base/Avatar")] RankingAvatar3,
		[LabeledEnum("2D/Popup/PopupRanking/RankingBar4/Avatar_base/Avatar")] RankingAvatar4,
		[LabeledEnum("2D/Popup/PopupRanking/RankingBar1/Avatar_base/PRankFrame")] RankingAvatar1Frame,
		[LabeledEnum("2D/Popup/PopupRanking/RankingBar2/Avatar_base/PRankFrame")] RankingAvatar2Frame,
		[LabeledEnum("2D/Popup/PopupRanking/RankingBar3/Avatar_base/PRankFrame")] RankingAvatar3Frame,
		[LabeledEnum("2D/Popup/PopupRanking/RankingBar4/Avatar_base/PRankFrame")] RankingAvatar4Frame,

		[LabeledEnum("2D/RouteCompleteName")] RouteCompleteName,
		[LabeledEnum("2D/RouteCompleteName/Text")] RouteCompleteNameText,

		[LabeledEnum("2D/CurrentTurn")] CurrentTurn,
		[LabeledEnum("2D/CurrentTurn/Text_Player")] CurrentTurnText_Player,
		[LabeledEnum("2D/CurrentTurn/Image_Num1")] CurrentTurnImage_Num1,
		[LabeledEnum("2D/CurrentTurn/Image_Num2")] CurrentTurnImage_Num2,
		[LabeledEnum("2D/CurrentTurn/Image")] CurrentTurnImage,

		[LabeledEnum("2D/Text/Text_OperationPlayer")] Text_OperationPlayer,
		[LabeledEnum("2D/Text/Text_DestinationStart")] Text_DestinationStart,
		[LabeledEnum("2D/Text/Text_UseTrainCard")] Text_UseTrainCard,

		[LabeledEnum("2D/Popup/PopupMission2")] PopupMission2,
		[LabeledEnum("2D_Pop/PopupMission")] PopupMission,
		[LabeledEnum("2D_Pop/PopupMission/Frame/Map")] PopupMissionRightButton,
		[LabeledEnum("2D_Pop/background2")] BackGround2,
		[LabeledEnum("2D_Pop/background3")] BackGround3,
		[LabeledEnum("2D_Pop/Button_MoveCancel")] Button_MoveCancel,
		[LabeledEnum("2D_Pop/Kakunin")] Kakunin,
		[LabeledEnum("2D_Pop/backgroundTouch")] BackGroundTouch,
		[LabeledEnum("2D_Pop/Tap")] RouletteTap,
		[LabeledEnum("2D_Pop/PopupMenu")] PopupMenu,
		[LabeledEnum("2D_Pop/PopupMenu/Frame/Map")] PopupMenuRightButton,

		[LabeledEnum("2D/PlayerStateTurn")] PlayerStateTurn,
		[LabeledEnum("2D/PlayerStateTurn/Image_Num")] PlayerStateTurn_Num,
		[LabeledEnum("2D/PlayerStateImage")] PlayerStateImage,

		/// <summary>
		/// Footer slots are numbered from 0 in the hierarchy but from 1 in member names.
		/// Button_Train1 therefore maps to Button_Train0, and Button_Train5 maps to Button_Train4.
		/// </summary>
		[LabeledEnum("2D/MainUI_Footer/Button_Train0")] Button_Train1,
		[LabeledEnum("2D/MainUI_Footer/Button_Train0/Button")] Button_Train1_Button,
		[LabeledEnum("2D/MainUI_Footer/Button_Train0/Mask")] Button_Train1_Mask,
		[LabeledEnum("2D/MainUI_Footer/Button_Train0/Arrow")] Button_Train1_Arrow,
		[LabeledEnum("2D/MainUI_Footer/Button_Train0/Improper")] Button_Train1_Improper,
		/// <summary>
		/// The skill text for each footer slot sits directly under 2D (TextSkill1..5), not under
		/// its button.
		/// </summary>
		[LabeledEnum("2D/TextSkill1")] Button_Train1_TextSkill,
		[LabeledEnum("2D/MainUI_Footer/Button_Train0/SkillCountDown")] Button_Train1_SkillCountDown,
		[LabeledEnum("2D/MainUI_Footer/Button_Train1")] Button_Train2,
		[LabeledEnum("2D/MainUI_Footer/Button_Train1/Button")] Button_Train2_Button,
		[LabeledEnum("2D/MainUI_Footer/Button_Train1/Mask")] Button_Train2_Mask,
		[LabeledEnum("2D/MainUI_Footer/Button_Train1/Arrow")] Button_Train2_Arrow,
		[LabeledEnum("2D/MainUI_Footer/Button_Train1/Improper")] Button_Train2_Improper,
		[LabeledEnum("2D/TextSkill2")] Button_Train2_TextSkill,
		[LabeledEnum("2D/MainUI_Footer/Button_Train1/SkillCountDown")] Button_Train2_SkillCountDown,
		[LabeledEnum("2D/MainUI_Footer/Button_Train2")] Button_Train3,
		[LabeledEnum("2D/MainUI_Footer/Button_Train2/Button")] Button_Train3_Button,
		[LabeledEnum("2D/MainUI_Footer/Button_Train2/Mask")] Button_Train3_Mask,
		[LabeledEnum("2D/MainUI_Footer/Button_Train2/Arrow")] Button_Train3_Arrow,
		[LabeledEnum("2D/MainUI_Footer/Button_Train2/Improper")] Button_Train3_Improper,
		[LabeledEnum("2D/TextSkill3")] Button_Train3_TextSkill,
		[LabeledEnum("2D/MainUI_Footer/Button_Train2/SkillCountDown")] Button_Train3_SkillCountDown,
		[LabeledEnum("2D/MainUI_Footer/Button_Train3")] Button_Train4,
		[LabeledEnum("2D/MainUI_Footer/Button_Train3/Button")] Button_Train4_Button,
		[LabeledEnum("2D/MainUI_Footer/Button_Train3/Mask")] Button_Train4_Mask,
		[LabeledEnum("2D/MainUI_Footer/Button_Train3/Arrow")] Button_Train4_Arrow,
		[LabeledEnum("2D/MainUI_Footer/Button_Train3/Improper")] Button_Train4_Improper,
		[LabeledEnum("2D/TextSkill4")] Button_Train4_TextSkill,
		[LabeledEnum("2D/MainUI_Footer/Button_Train3/SkillCountDown")] Button_Train4_SkillCountDown,
		[LabeledEnum("2D/MainUI_Footer/Button_Train4")] Button_Train5,
		[LabeledEnum("2D/MainUI_Footer/Button_Train4/Button")] Button_Train5_Button,
		[LabeledEnum("2D/MainUI_Footer/Button_Train4/Mask")] Button_Train5_Mask,
		[LabeledEnum("2D/MainUI_Footer/Button_Train4/Arrow")] Button_Train5_Arrow,
		[LabeledEnum("2D/MainUI_Footer/Button_Train4/Improper")] Button_Train5_Improper,
		[LabeledEnum("2D/TextSkill5")] Button_Train5_TextSkill,
		[LabeledEnum("2D/MainUI_Footer/Button_Train4/SkillCountDown")] Button_Train5_SkillCountDown,
		[LabeledEnum("2D/Use_Card")] Use_Card,
		[LabeledEnum("2D/Use_Card/Use_Card_Arrow")] Use_Card_Arrow,
		[LabeledEnum("2D/MainUI_Header/Name")] P_Text_Name,
		[LabeledEnum("2D/MainUI_Header/Text_Power")] P_Text_Power,
		[LabeledEnum("2D/MainUI_Header/Text_FuelPower")] P_Text_FuelPower,
		[LabeledEnum("2D/MainUI_Header/Text_Coin")] P_Text_Coin,
		[LabeledEnum("2D/MainUI_Header/MemberState1/Text_Point")] M_Text_Point1,
		[LabeledEnum("2D/MainUI_Header/MemberState2/Text_Point")] M_Text_Point2,
		[LabeledEnum("2D/MainUI_Header/MemberState3/Text_Point")] M_Text_Point3,
		[LabeledEnum("2D/MainUI_Header/MemberState4/Text_Point")] M_Text_Point4,
		[LabeledEnum("2D/MainUI_Header/Ev_Point_Bg")] M_Ev_Point_Bg,
		[LabeledEnum("2D/MainUI_Header/MemberState1/Text_Ev_Point")] M_Text_Ev_Point1,
		[LabeledEnum("2D/MainUI_Header/MemberState2/Text_Ev_Point")] M_Text_Ev_Point2,
		[LabeledEnum("2D/MainUI_Header/MemberState3/Text_Ev_Point")] M_Text_Ev_Point3,
		[LabeledEnum("2D/MainUI_Header/MemberState4/Text_Ev_Point")] M_Text_Ev_Point4,
		[LabeledEnum("2D/MainUI_Header/SpeedAtackBg")] SpeedAtackBg,
		[LabeledEnum("2D/MainUI_Header/SpeedAtackBg/Point_Bg")] Point_Bg,
		[LabeledEnum("2D/MainUI_Header/AtackBg")] AtackBg,
		[LabeledEnum("2D/MainUI_Header/MemberState1/Text_S_Atack")] M_Text_S_Atack1,
		[LabeledEnum("2D/MainUI_Header/MemberState2/Text_S_Atack")] M_Text_S_Atack2,
		[LabeledEnum("2D/MainUI_Header/MemberState3/Text_S_Atack")] M_Text_S_Atack3,
		[LabeledEnum("2D/MainUI_Header/MemberState4/Text_S_Atack")] M_Text_S_Atack4,
		[LabeledEnum("2D/MainUI_Header/MemberState1")] MemberState1,
		[LabeledEnum("2D/MainUI_Header/MemberState2")] MemberState2,
		[LabeledEnum("2D/MainUI_Header/MemberState3")] MemberState3,
		[LabeledEnum("2D/MainUI_Header/MemberState4")] MemberState4,
		[LabeledEnum("2D/ToDestination1")] ToDestination1,
		[LabeledEnum("2D/ToDestination2")] ToDestination2,
		[LabeledEnum("2D/ToDestination3")] ToDestination3,
		[LabeledEnum("2D/ToDestination4")] ToDestination4,
		[LabeledEnum("2D/ToDestination5")] ToDestination5,
		[LabeledEnum("2D_StationPanels/ToDestinationBase")] ToDestinationBase,
		[LabeledEnum("2D_StationPanels/ToDestinationBase/ToDestinationItem")] ToDestinationItem,
		[LabeledEnum("2D_StationPanels/ToDestinationBase/ToDestinationItem_start")] ToDestinationItemStart,
		[LabeledEnum("2D_StationPanels/ToDestinationBase/ToDestinationItem_final")] ToDestinationItemFinal,
		[LabeledEnum("2D_StationPanels/ToDestinationBase/StationLongPressPanel")] StationLongPressPanel,
		[LabeledEnum("2D_StationPanels/ToDestinationBase/ConstStationItem")] ConstStationItem,
		[LabeledEnum("2D/MainUI_Footer/Text_Turn")] Text_Turn,
		[LabeledEnum("2D/background")] BackGround,
		[LabeledEnum("2D_Pop/StampList")] StampList,

		[LabeledEnum("2D/StationNamePanel")] StationNamePanel,
		[LabeledEnum("2D/StationNamePanel/Text_Station_Name")] StationNamePanel1,
		[LabeledEnum("2D/StationNamePanel/Text_Station_Name_kana")] StationNamePanel2,
		[LabeledEnum("2D/StationNamePanel/Text_Station_Name_Roman")] StationNamePanel3,
		[LabeledEnum("2D/StationNamePanel/Text_Station_Name_Prev")] StationNamePanel4,
		[LabeledEnum("2D/StationNamePanel/Text_Station_Name_Next")] StationNamePanel7,
		[LabeledEnum("2D/StationNamePanel/Yajirushi_Prev")] StationNamePanel8,
		[LabeledEnum("2D/StationNamePanel/Yajirushi_Next")] StationNamePanel9,

		[LabeledEnum("2D/MultiDeckWait")] MultiDeckWait,

		[LabeledEnum("2D_Pop/UseTrainIconSelect")] UseTrainIconSelect,
		[LabeledEnum("2D_Pop/UseTrainIconSelect/LocalButton")] LocalButton,
		[LabeledEnum("2D_Pop/UseTrainIconSelect/IconLock")] UseTrain_IconLock,
		[LabeledEnum("2D_Pop/PopupUseTrain2")] PopupUseTrain2,
		[LabeledEnum("2D_Pop/PopupUseTrain2/Card")] PopupUseTrain2Card,
		[LabeledEnum("2D_Pop/PopupDisconnected")] PopupDisconnected,
		[LabeledEnum("2D_Pop/PopupDisconnected2")] PopupDisconnected2,
		[LabeledEnum("2D_Pop/PopupDisconnected3")] PopupDisconnected3,
		[LabeledEnum("2D_Pop/PopupEventMission")] PopupEventMission,
		[LabeledEnum("2D_Pop/PopupRewardEverybody")] PopupRewardEverybody,

		[LabeledEnum("2D/MascotMsg1")] MascotMsg1,
		[LabeledEnum("2D/MascotMsg2")] MascotMsg2,
		[LabeledEnum("2D/MascotMsg3")] MascotMsg3,
		[LabeledEnum("2D/MascotMsg4")] MascotMsg4,
		[LabeledEnum("2D/AchieveMission")] AchieveMissionMsg,
		[LabeledEnum("2D/EventMissionClear")] EventMissionClear,
		[LabeledEnum("2D/Present")] Present,
		[LabeledEnum("2D/Present/Text_r")] Present_r,
		[LabeledEnum("2D/Present/Text_s")] Present_s,
		[LabeledEnum("2D/Present/Text_g")] Present_g,
		[LabeledEnum("2D/Present/Present_r")] Present_r_obj,
		[LabeledEnum("2D/Present/Present_s")] Present_s_obj,
		[LabeledEnum("2D/Present/Present_g")] Present_g_obj,

		[LabeledEnum("2D/Pacmon_Count")] Pacmon_Count,

		[LabeledEnum("2D/MainUI_Header/Ev_Tagmatch")] Tagmatch_base,
		[LabeledEnum("2D/MainUI_Header/Ev_Tagmatch/Text_a")] Tagmatch_a,
		[LabeledEnum("2D/MainUI_Header/Ev_Tagmatch/Text_b")] Tagmatch_b,

		/// <summary>
		/// Members under 3D/Effect resolve only because Awake first creates the pooled effects,
		/// parents them and renames them (for example card_release1..5 and ranking2..4) before
		/// running the lookup loop. The Canvas4 members are not created here and must already exist
		/// in the hierarchy.
		/// </summary>
		[LabeledEnum("3D/Effect/coin_down")] ef_coin_down,
		[LabeledEnum("3D/Effect/gameend")] ef_gameend,
		[LabeledEnum("3D/Effect/gamestart")] ef_gamestart,
		[LabeledEnum("3D/Effect/station_01")] ef_station_01,
		[LabeledEnum("3D/Effect/station_02")] ef_station_02,
		[LabeledEnum("3D/Effect/station_03")] ef_station_03,
		[LabeledEnum("3D/Effect/turn_btn")] ef_turn_btn,
		[LabeledEnum("3D/Effect/event_good")] ef_event_good,
		[LabeledEnum("3D/Effect/event_bad")] ef_event_bad,
		[LabeledEnum("3D/Effect/cardskill")] ef_card_skill,
		[LabeledEnum("3D/Effect/card_release1")] ef_card_release1,
		[LabeledEnum("3D/Effect/card_release2")] ef_card_release2,
		[LabeledEnum("3D/Effect/card_release3")] ef_card_release3,
		[LabeledEnum("3D/Effect/card_release4")] ef_card_release4,
		[LabeledEnum("3D/Effect/card_release5")] ef_card_release5,
		[LabeledEnum("3D/Effect/card_switch")] ef_card_switch,
		[LabeledEnum("Canvas4/ef_point0")] ef_point_up1,
		[LabeledEnum("Canvas4/ef_coin0")] ef_coin_up1,
		[LabeledEnum("Canvas4/ef_stamina0")] ef_stamina_up1,
		[LabeledEnum("Canvas4/ef_point1")] ef_point_up2,
		[LabeledEnum("Canvas4/ef_coin1")] ef_coin_up2,
		[LabeledEnum("Canvas4/ef_stamina1")] ef_stamina_up2,
		[LabeledEnum("Canvas4/ef_point2")] ef_point_up3,
		[LabeledEnum("Canvas4/ef_coin2")] ef_coin_up3,
		[LabeledEnum("Canvas4/ef_stamina2")] ef_stamina_up3,
		[LabeledEnum("Canvas4/ef_point3")] ef_point_up4,
		[LabeledEnum("Canvas4/ef_coin3")] ef_coin_up4,
		[LabeledEnum("Canvas4/ef_stamina3")] ef_stamina_up4,
		[LabeledEnum("3D/Effect/roulette_num")] ef_roulette_num,
		[LabeledEnum("3D/Effect/roulette_num/mainnum")] ef_roulette_num_main,
		[LabeledEnum("3D/Effect/roulette_num/mainnum 2")] ef_roulette_num_main2,
		[LabeledEnum("3D/Effect/roulette_num/mainnum 2/num1")] ef_roulette_num_main2_num1,
		[LabeledEnum("3D/Effect/roulette_num/mainnum 2/num2")] ef_roulette_num_main2_num2,
		[LabeledEnum("3D/Effect/roulette_num/subnum")] ef_roulette_num_sub,
		[LabeledEnum("3D/Effect/roulette_num/subnum/num1")] ef_roulette_num_sub_num1,
		[LabeledEnum("3D/Effect/roulette_num/subnum/num2")] ef_roulette_num_sub_num2,
		[LabeledEnum("3D/Effect/stamina_down")] ef_stamina_down,
		[LabeledEnum("3D/Effect/victory")] ef_victory,
		[LabeledEnum("3D/Effect/mission_failure")] ef_mission_failure,
		[LabeledEnum("3D/Effect/mission_success")] ef_mission_success,
		[LabeledEnum("3D/Effect/ranking2")] ef_ranking2,
		[LabeledEnum("3D/Effect/ranking3")] ef_ranking3,
		[LabeledEnum("3D/Effect/ranking4")] ef_ranking4,
		[LabeledEnum("3D/Effect/warp_01")] ef_warp_01,
		[LabeledEnum("3D/Effect/coin_fall")] ef_coin_fall,

		[LabeledEnum("Sprite")] SpriteBase,
	}

	/// <summary>
	/// Looks up the cRouletteRoll component on the Roulette part on first use and caches it in
	/// m_pRoll. While the cache is still null, every access repeats the lookup.
	/// </summary>
	public cRouletteRoll pRoll
	{
		get
		{
			if (m_pRoll == null && UIList[eUIType.Roulette] != null)
			{
				m_pRoll = go(eUIType.Roulette).GetComponent<cRouletteRoll>();
			}

			return m_pRoll;
		}
	}

	/// <summary>
	/// Awake fills this once. A member whose path was not found gets no key, which is why go()
	/// checks ContainsKey and returns null instead of throwing.
	/// </summary>
	private Dictionary<eUIType, GameObject> UIList = new Dictionary<eUIType, GameObject>();

	/// <summary>
	/// Steps run in a fixed order: pooled effects are created and renamed, then every eUIType path
	/// is resolved, then the point, distance and power displays are zeroed. The zeroing calls read
	/// cSystem.PrefMgr game data, so those managers must exist before this object wakes.
	/// </summary>
	protected virtual void Awake()
	{
		// If there is no 3D/Effect child, effect loading is skipped entirely. The path
		// registration below still runs, and effect members are then logged as missing.
		Transform ef = transform.Find("3D/Effect");
		if (ef != null)
		{
			// Each entry holds the bundle name, the pooled asset name, the name given to the
			// instance, the rotation as quaternion x,y,z,w ((0,0,0,1) means no rotation), local
			// position, scale, anchor min and max, anchored position, size delta and pivot.
			// card_release and ranking load the same asset several times under different names and
			// layouts.
			var load = new [] {
				// 失敗エフェクト
				new cLoadRectTransform("scene/s_m_init", "mission_failure", "mission_failure", new Vector4(0f, 0f, 0f, 1f), new Vector3(0f, 0f, 0f), new Vector3(1f, 1f, 1f), new Vector2(.5f, .5f), new Vector2(.5f, .5f), new Vector2(0f, 0f), new Vector2(100f, 100f), new Vector2(.5f, .5f)),
				// 成功エフェクト
				new cLoadRectTransform("scene/s_m_init", "mission_success", "mission_success", new Vector4(0f, 0f, 0f, 1f), new Vector3(0f, 0f, 0f), new Vector3(1f, 1f, 1f), new Vector2(.5f, .5f), new Vector2(.5f, .5f), new Vector2(0f, 0f), new Vector2(100f, 100f), new Vector2(.5f, .5f)),
				// 容量ダウンの時に表示するエフェクト
				new cLoadRectTransform("scene/s_m_init", "coin_down", "coin_down", new Vector4(0f, 0f, 0f, 1f), new Vector3(0f, -0.78f, 0f), new Vector3(1f, 1f, 1f), new Vector2(.5f, 1f), new Vector2(.5f, 1f), new Vector2(0f, -640f), new Vector2(720f, 1280f), new Vector2(.5f, .5f)),
				// 容量アップの時に表示するエフェクト
				new cLoadRectTransform("scene/s_m_init", "coin_up", "coin_up", new Vector4(0f, 0f, 0f, 1f), new Vector3(0f, -0.78f, 0f), new Vector3(1f, 1f, 1f), new Vector2(.5f, 1f), new Vector2(.5f, 1f), new Vector2(0f, -640f), new Vector2(720f, 1280f), new Vector2(.5f, .5f)),
				// ゲームの終了を表すエフェクト
				new cLoadRectTransform("scene/s_m_init", "gameend", "gameend", new Vector4(0f, 0f, 0f, 1f), new Vector3(0f, 0f, 0f), new Vector3(1f, 1f, 1f), new Vector2(.0f, .0f), new Vector2(1f, 1f), new Vector2(0f, 0f), new Vector2(0f, 0f), new Vector2(.5f, .5f)),
				// ゲームの開始を表すエフェクト
				new cLoadRectTransform("scene/s_m_init", "gamestart", "gamestart", new Vector4(0f, 0f, 0f, 1f), new Vector3(0f, 0f, 0f), new Vector3(1f, 1f, 1f), new Vector2(.0f, .0f), new Vector2(1f, 1f), new Vector2(0f, 0f), new Vector2(0f, 0f), new Vector2(.5f, .5f)),
				// プレイヤーステータスアップの時に表示するエフェクト
				new cLoadRectTransform("scene/s_m_init", "stamina_up", "stamina_up", new Vector4(0f, 0f, 0f, 1f), new Vector3(0f, -0.78f, 0f), new Vector3(1f, 1f, 1f), new Vector2(.5f, 1f), new Vector2(.5f, 1f), new Vector2(0f, -640f), new Vector2(720f, 1280f), new Vector2(.5f, .5f)),
				// 駅予報発動演出
				new cLoadRectTransform("scene/s_m_init", "station_01", "station_01", new Vector4(0f, 0f, 0f, 1f), new Vector3(0f, 0f, 0f), new Vector3(1f, 1f, 1f), new Vector2(.0f, .0f), new Vector2(1f, 1f), new Vector2(0f, 0f), new Vector2(0f, 0f), new Vector2(.5f, .5f)),
				// 駅予報発動演出
				new cLoadRectTransform("scene/s_m_init", "station_02", "station_02", new Vector4(0f, 0f, 0f, 1f), new Vector3(0f, 0f, 0f), new Vector3(1f, 1f, 1f), new Vector2(.0f, .0f), new Vector2(1f, 1f), new Vector2(0f, 0f), new Vector2(0f, 0f), new Vector2(.5f, .5f)),
				// 駅予報発動演出
				new cLoadRectTransform("scene/s_m_init", "station_03", "station_03", new Vector4(0f, 0f, 0f, 1f), new Vector3(0f, 0f, 0f), new Vector3(1f, 1f, 1f), new Vector2(.0f, .0f), new Vector2(1f, 1f), new Vector2(0f, 0f), new Vector2(0f, 0f), new Vector2(.5f, .5f)),
				// 電車移動ボタン使用時の演出
				new cLoadRectTransform("scene/s_m_init", "turn_btn", "turn_btn", new Vector4(0f, 0f, 0f, 1f), new Vector3(0f, -267.148f, 0f), new Vector3(1f, 1f, 1f), new Vector2(.5f, .0f), new Vector2(.5f, .0f), new Vector2(0f, 640f), new Vector2(720f, 1280f), new Vector2(.5f, .5f)),
				// 電車降車アイテムイベント発動演出
				new cLoadRectTransform("scene/s_m_init", "event_good", "event_good", new Vector4(0f, 0f, 0f, 1f), new Vector3(0f, 0f, 0f), new Vector3(1f, 1f, 1f), new Vector2(.0f, .0f), new Vector2(1f, 1f), new Vector2(0f, 0f), new Vector2(0f, 0f), new Vector2(.5f, .5f)),
				// 電車降車アイテムイベント発動演出
				new cLoadRectTransform("scene/s_m_init", "event_bad", "event_bad", new Vector4(0f, 0f, 0f, 1f), new Vector3(0f, 0f, 0f), new Vector3(1f, 1f, 1f), new Vector2(.0f, .0f), new Vector2(1f, 1f), new Vector2(0f, 0f), new Vector2(620f, 1180.44f), new Vector2(.5f, .5f)),
				// 車両切替え演出
				new cLoadRectTransform("scene/s_m_init", "card_switch", "card_switch", new Vector4(0f, 0f, 0f, 1f), new Vector3(0f, 0f, 0f), new Vector3(1f, 1f, 1f), new Vector2(.0f, .0f), new Vector2(1f, 1f), new Vector2(0f, 0f), new Vector2(620f, 1180.44f), new Vector2(.5f, .5f)),
				// ポイントアップ（プレイヤー１）
				new cLoadRectTransform("scene/s_m_init", "point_up_01", "point_up_01", new Vector4(0f, 0f, 0f, 1f), new Vector3(-5f, 2.72f, 0f), new Vector3(1f, 1f, 1f), new Vector2(.5f, 1f), new Vector2(.5f, 1f), new Vector2(-5f, -636.5f), new Vector2(730f, 1287f), new Vector2(.5f, .5f)),
				// ポイントアップ（プレイヤー２）
				new cLoadRectTransform("scene/s_m_init", "point_up_02", "point_up_02", new Vector4(0f, 0f, 0f, 1f), new Vector3(-5f, 2.72f, 0f), new Vector3(1f, 1f, 1f), new Vector2(.5f, 1f), new Vector2(.5f, 1f), new Vector2(-5f, -636.5f), new Vector2(730f, 1287f), new Vector2(.5f, .5f)),
				// ポイントアップ（プレイヤー３）
				new cLoadRectTransform("scene/s_m_init", "point_up_03", "point_up_03", new Vector4(0f, 0f, 0f, 1f), new Vector3(-5f, 2.72f, 0f), new Vector3(1f, 1f, 1f), new Vector2(.5f, 1f), new Vector2(.5f, 1f), new Vector2(-5f, -636.5f), new Vector2(730f, 1287f), new Vector2(.5f, .5f)),
				// ポイントアップ（プレイヤー４）
				new cLoadRectTransform("scene/s_m_init", "point_up_04", "point_up_04", new Vector4(0f, 0f, 0f, 1f), new Vector3(-5f, 2.72f, 0f), new Vector3(1f, 1f, 1f), new Vector2(.5f, 1f), new Vector2(.5f, 1f), new Vector2(-5f, -636.5f), new Vector2(730f, 1287f), new Vector2(.5f, .5f)),
				// ルーレットの目数
				new cLoadRectTransform("scene/s_m_init", "roulette_num", "roulette_num", new Vector4(0f, 0f, 0f, 1f), new Vector3(0f, -80f, 0f), new Vector3(1f, 1f, 1f), new Vector2(.5f, .5f), new Vector2(.5f, .5f), new Vector2(0f, -80f), new Vector2(1280f, 720f), new Vector2(.5f, .5f)),
				// プレイヤーステータスダウンの時に表示するエフェクト
				new cLoadRectTransform("scene/s_m_init", "stamina_down", "stamina_down", new Vector4(0f, 0f, 0f, 1f), new Vector3(0f, -0.78f, 0f), new Vector3(1f, 1f, 1f), new Vector2(.5f, 1f), new Vector2(.5f, 1f), new Vector2(0f, -640f), new Vector2(730f, 1280f), new Vector2(.5f, .5f)),
				// Victoryエフェクト
				new cLoadRectTransform("scene/s_m_init", "victory", "victory", new Vector4(0f, 0f, 0f, 1f), new Vector3(0f, 0f, 0f), new Vector3(1f, 1f, 1f), new Vector2(.0f, .0f), new Vector2(1f, 1f), new Vector2(0f, 0f), new Vector2(720f, 1280f), new Vector2(.5f, .5f)),
				
				// リリースエフェクト
				new cLoadRectTransform("scene/s_m_init", "card_release", "card_release1", new Vector4(0f, 0f, 0f, 1f), new Vector3(-1f, 0.78f, 0f), new Vector3(1f, 1f, 1f), new Vector2(.5f, .0f), new Vector2(.5f, .0f), new Vector2(-1f, 640f), new Vector2(722f, 1280f), new Vector2(.5f, .5f)),
				new cLoadRectTransform("scene/s_m_init", "card_release", "card_release2", new Vector4(0f, 0f, 0f, 1f), new Vector3(90f, 0.78f, 0f), new Vector3(1f, 1f, 1f), new Vector2(.5f, .0f), new Vector2(.5f, .0f), new Vector2(90f, 640f), new Vector2(540f, 1280f), new Vector2(.5f, .5f)),
				new cLoadRectTransform("scene/s_m_init", "card_release", "card_release3", new Vector4(0f, 0f, 0f, 1f), new Vector3(181f, 0.78f, 0f), new Vector3(1f, 1f, 1f), new Vector2(.5f, .0f), new Vector2(.5f, .0f), new Vector2(181f, 640f), new Vector2(358f, 1280f), new Vector2(.5f, .5f)),
				new cLoadRectTransform("scene/s_m_init", "card_release", "card_release4", new Vector4(0f, 0f, 0f, 1f), new Vector3(271f, 0.78f, 0f), new Vector3(1f, 1f, 1f), new Vector2(.5f, .0f), new Vector2(.5f, .0f), new Vector2(271f, 640f), new Vector2(178f, 1280f), new Vector2(.5f, .5f)),
				new cLoadRectTransform("scene/s_m_init", "card_release", "card_release5", new Vector4(0f, 0f, 0f, 1f), new Vector3(365f, 0.78f, 0f), new Vector3(1f, 1f, 1f), new Vector2(.5f, .0f), new Vector2(.5f, .0f), new Vector2(365f, 640f), new Vector2(-10f, 1280f), new Vector2(.5f, .5f)),
				// ランキングエフェクト
				new cLoadRectTransform("scene/s_m_init", "ranking", "ranking2", new Vector4(0f, 0f, 0f, 1f), new Vector3(0f, -0.78f, 0f), new Vector3(1f, 1f, 1f), new Vector2(.5f, 1f), new Vector2(.5f, 1f), new Vector2(0f, -640f), new Vector2(720f, 1280f), new Vector2(.5f, .5f)),
				new cLoadRectTransform("scene/s_m_init", "ranking", "ranking3", new Vector4(0f, 0f, 0f, 1f), new Vector3(0f, -0.78f, 0f), new Vector3(1f, 1f, 1f), new Vector2(.5f, 1f), new Vector2(.5f, 1f), new Vector2(0f, -640f), new Vector2(720f, 1280f), new Vector2(.5f, .5f)),
				new cLoadRectTransform("scene/s_m_init", "ranking", "ranking4", new Vector4(0f, 0f, 0f, 1f), new Vector3(0f, -0.78f, 0f), new Vector3(1f, 1f, 1f), new Vector2(.5f, 1f), new Vector2(.5f, 1f), new Vector2(0f, -640f), new Vector2(1441f, 2560f), new Vector2(.5f, .5f)),

				// カードスキルエフェクト
				new cLoadRectTransform("scene/s_m_init", "cardskill", "cardskill", new Vector4(0f, 0f, 0f, 1f), new Vector3(0f, 0f, 0f), new Vector3(1f, 1f, 1f), new Vector2(.5f, 1f), new Vector2(.5f, 1f), new Vector2(360f, 0f), new Vector2(720f, 1280f), new Vector2(.5f, .5f)),
				// コイン落としエフェクト（ミッション目的指標）
				new cLoadRectTransform("scene/s_m_init", "coin_fall", "coin_fall", new Vector4(0f, 0f, 0f, 1f), new Vector3(0f, 0f, 0f), new Vector3(1f, 1f, 1f), new Vector2(.5f, 1f), new Vector2(.5f, 1f), new Vector2(360f, 0f), new Vector2(720f, 1280f), new Vector2(.5f, .5f)),
			};

			foreach (var i in load)
			{
				// Gets an instance from the shared object pool. A null result logs the bundle and
				// asset names and skips the entry, so any eUIType member pointing at its renamed
				// path stays unresolved.
				var eff = cSystem.ObjPoolMgr.GetReAttachShaderGameObject(i.AssetBundle, i.Asset);
				if (eff == null)
				{
					Debug.LogWarning("エフェクトの読み込みに失敗しました。 AssetBundleの定義を確認して下さい。\nAssetBundle:"+ i.AssetBundle +" Asset:"+ i.Asset);
					continue;
				}
				// The rename must match the eUIType paths under 3D/Effect. Each instance starts
				// hidden until triggered, and layer 1 is set on the root object only, so its
				// children keep their own layers.
				eff.SafeSetParent(ef);
				eff.name = i.Rename;
				eff.SafeSetActivate(false);
				// 描画レイヤーを設定する
				eff.layer = 1;
				// Adding a RectTransform to a GameObject replaces its plain Transform, which lets
				// the anchor, size and pivot values below apply even to non-UI prefabs.
				RectTransform rect = eff.GetComponent<RectTransform>();
				if (rect == null)
				{
					rect = eff.AddComponent<RectTransform>();
				}

				if (rect != null)
				{
					// The Vector4 is copied component-wise into a Quaternion. Anchors are set
					// before anchoredPosition, and anchoredPosition is set after localPosition, so
					// the final x/y comes from the anchored position (for coin_down, 0,-640 from a
					// top-centre anchor) rather than from the local position.
					rect.localRotation = new Quaternion(i.LocalRotation.x, i.LocalRotation.y, i.LocalRotation.z, i.LocalRotation.w);
					rect.localPosition = i.LocalPosition;
					rect.localScale = i.LocalScale;
					rect.anchorMin = i.AnchorMin;
					rect.anchorMax = i.AnchorMax;
					rect.anchoredPosition = i.AnchorPosition;
					rect.sizeDelta = i.SizeDelta;
					rect.pivot =  i.Pivot;
				}
				else
				{
					// UIではないようだ
					eff.transform.localPosition = i.LocalPosition;
					eff.transform.localRotation = new Quaternion(i.LocalRotation.x, i.LocalRotation.y, i.LocalRotation.z, i.LocalRotation.w);
					eff.SetLocalAngle( i.LocalRotation );
					eff.SetLocalScale( i.LocalScale );
				}

				// VICTORYの文字表示エフェクト
				if (i.Asset == "victory")
				{
					// The popup_base child is switched off, so activating the victory effect later
					// shows the effect without its text popup until that child is turned on
					// separately.
					Transform victory = eff.transform.Find("popup_base");
					if (victory != null)
					{
						victory.SafeSetActivate(false);
					}
				}

				// カードスキルエフェクト
				if (i.Asset == "cardskill" || i.Asset == "coin_fall")
				{
					// cardskill and coin_fall each carry their own Canvas child. Because layer 1
					// was set on the root only, the whole Canvas subtree is set to layer 1 again
					// here with SetLayer.
					GameObject canvasObj =  eff.transform.Find("Canvas").gameObject;
					if (canvasObj != null)
					{
						// 描画レイヤーを再度設定
						SetLayer(canvasObj, 1);

						RectTransform rect_canvas = canvasObj.GetComponent<RectTransform>();
						if( rect_canvas != null )
						{
							// cardskill keeps its Canvas at unit scale. coin_fall shrinks its
							// Canvas to 0.65 on every axis and switches on the Canvas's "white"
							// child.
							if (i.Asset == "cardskill")
							{
								canvasObj.transform.SetLocalScale(new Vector3(1f, 1f, 1f));
							}
							else
							{
								canvasObj.transform.SetLocalScale(new Vector3(0.65f, 0.65f, 0.65f));
								canvasObj.transform.Find("white").SafeSetActivate(true);
							}
						}
					}
				}
				// Release is called once for each pooled asset name. Single-use assets are
				// released right after their instance is set up. For the assets loaded more than
				// once, Release waits for the last copy: card_release after card_release5, and
				// ranking after ranking4. The five card_release entries therefore lead to one
				// Release call, on the fifth of them.
				if ((i.Asset != "card_release" && i.Asset != "ranking") ||
					((i.Asset == "card_release" && i.Rename == "card_release5") ||
					(i.Asset == "ranking" && i.Rename == "ranking4")))
				{
						cSystem.ObjPoolMgr.Release(i.AssetBundle, i.Asset);
				}
			}

		}

		// The member count comes from Enum.GetNames, and each index is cast back to eUIType. This
		// works only because the enum uses implicit values 0..count-1.
		int max = Enum.GetNames( typeof( eUIType ) ).Length;
		for( int i = 0; i < max; i++ )
		{
			string path = LabeledEnumAttribute.GetLabel<eUIType>( (eUIType)i );
			// transform.Find resolves slash-separated paths relative to this object and also finds
			// inactive children, so hidden popups register as well.
			Transform t = this.transform.Find( path );
			if( t == null )
			{
				// A missing path is only logged. No key is stored, so go() later returns null for
				// that member.
				Debug.LogWarning("次のパスのオブジェクトが見つかりません :" + path );
				continue;
			}
			// Members that share a path store the same GameObject under separate keys.
			UIList[(eUIType)i] = t.gameObject;		
		}

		//====================================================================
		// 表示初期化
		for (int i=0; i<4; i++)
		{
			// Sets all four player point slots to 0. Depending on the current quest rule and
			// event, UpdatePointDisp may replace that 0 with the player's coin count or an
			// event-scaled value.
			UpdatePointDisp(0, i);
		}
		// UpdateKmDisp writes into the P_Text_Coin part, so this zeroes that number.
		UpdateKmDisp(0);
		UpdatePowerDisp(0);
	}

	// ------------------------------------------------------ //
	//! オブジェクトの描画レイヤーを親",子にまで書き込む
	// ------------------------------------------------------ //
	private void SetLayer( GameObject self, int layer )
	{
		// Works depth-first: it sets the given object, then recurses into each child, so every
		// descendant ends up on the same layer.
		self.layer = layer;
		foreach (Transform child in self.transform)
		{
			SetLayer( child.gameObject, layer );
		}
	}

	protected virtual void Update()
	{
		// Runs the next-station rotation every frame. It does nothing while no entries are queued.
		UpdateTrainSectionText();
	}


	/// <summary>
	/// A timer value, not a colour that is applied anywhere here. UpdateTrainSectionText moves it
	/// between about 0 and about 1, and UpdateNextStationNameClear resets it to 1. It is not
	/// clamped, so it can overshoot slightly past 0 or 1 on the frame the phase flips.
	/// </summary>
	private float	m_Alfa = 1.0f;	//!< フェードテキストのアルファ値

	/// <summary>
	/// One queued next-station display. Obj is the Text object it writes to. StationName, StationId
	/// and RouteId are parallel arrays of length Num. Course groups entries that share one display
	/// slot. ShowIdx is the current rotation position.
	/// </summary>
	private class CardSectionInfo
	{
		public CardSectionInfo()
		{
			Reset();
		}
		public GameObject Obj { get; set; }
		public int Num { get; set; }
		public int Course { get; set; }
		public string[] StationName { get; set; }
		public int[] StationId { get; set; }
		public int[] RouteId { get; set; }
		public int ShowIdx { get; set; }
		public void Reset()
		{
			Obj = null;
			Num = 0;
			StationName = null;
			StationId = null;
			RouteId = null;
			ShowIdx = 0;
			Course = 0;
		}
	}

	// 区間表示テキストフェード
	private List<CardSectionInfo> m_FadeText = new List<CardSectionInfo>();
	/// <summary>
	/// As the code uses it, false means m_Alfa is falling toward 0; reaching 0 rotates the shown
	/// station and sets the flag true. True means m_Alfa is rising back to 1, after which the flag
	/// returns to false.
	/// </summary>
	private bool	m_bFadeFlag = false;	//!< 区間表示のフラグ移動がfalse、目的地選択がture

	/// <summary>
	/// For each course it alternates a falling phase, which ends by changing the displayed station,
	/// and a rising phase that only waits. One full cycle takes about 0.5 s down and about 0.5 s
	/// up.
	/// </summary>
	private void UpdateTrainSectionText()
	{
		// One flag per Course value, rebuilt every frame. Only the first queued entry with a
		// non-null Obj for each course is processed in a frame. Course must be 0..7 to index this
		// array.
		bool[] StationUse = new []{false,false,false,false,false,false,false,false};

		if (m_FadeText.Count > 0)
		{
			if (!m_bFadeFlag)
			{
				// At 60 fps each frame subtracts about 0.033 (1/60 × 2), so m_Alfa goes from 1 to
				// 0 in roughly 30 frames.
				m_Alfa -= Time.deltaTime * FADE_TIME;
				for (int i = 0; i < m_FadeText.Count; i++)
				{
					if (StationUse[m_FadeText[i].Course])
					{
						continue;
					}
					GameObject gameObj = m_FadeText[i].Obj;
					if (gameObj != null)
					{
						UnityEngine.UI.Text textTemp = gameObj.GetComponent<UnityEngine.UI.Text>();

						StationUse[m_FadeText[i].Course] = true;

						// The text changes only on a frame where m_Alfa has reached 0. Earlier
						// frames in this phase just mark the course as handled.
						if (m_Alfa <= 0f)
						{
							//  番号を更新しても良いようにルートが複数ある駅は区間表示でどれを表示しているか保持しておく
							int num = 0;
							// Counts the entries at or after i that share i's Course. Because i is
							// the first entry processed for its course, this count covers that
							// course's entries from here on.
							for(int j = i; j < m_FadeText.Count;j++)
							{
								if(m_FadeText[i].Course == m_FadeText[j].Course)
								{
									num ++;
								}
							}
							// When several entries share a course, entry i's ShowIdx is a rotating
							// counter from 0 to num-1 that picks which entry's first station name
							// to show. With three entries for course 1, ShowIdx going from 0 to 1
							// shows the second entry's StationName[0] through entry i's Text.
							if(num > 1)
							{
								m_FadeText[i].ShowIdx++;
								if (m_FadeText[i].ShowIdx >= num)
								{
									m_FadeText[i].ShowIdx = 0;
								}
								num = 0;
								// Walks the whole list, counting the entries of this course until
								// the count equals ShowIdx. That entry's first station is shown.
								for (int j = 0; j < m_FadeText.Count; j++)
								{
									if (m_FadeText[i].Course == m_FadeText[j].Course)
									{
										if(m_FadeText[i].ShowIdx == num)
										{
											textTemp.text = m_FadeText[j].StationName[0];
											// The write-back needs player data to exist, the
											// operated player index to be non-negative and in
											// range, the course to be 0..3, and the station id to
											// be non-zero. If any check fails, only the text
											// changes.
											if (cSystem.PrefMgr.GameData.PlayerInfo != null
												&& cSystem.PrefMgr.GameData.PlayerInfo.Length > cSystem.CharacterMgr.OperatePlayerIndex
												&& m_FadeText[j].Course < 4
												&& m_FadeText[j].StationId[0] != 0
												&& cSystem.CharacterMgr.OperatePlayerIndex >= 0
												)
											{
												//現在プレイヤーが選んでいる駅を更新しマップに表示できるようにしている
												cPreferenceManager.cGameDataInfo.cStatusInfo PlayerStatus = cSystem.PrefMgr.GameData.PlayerInfo[(cSystem.CharacterMgr.OperatePlayerIndex)].Status;
												// NextStation is indexed by course, so it must have
												// at least four slots for courses 0..3.
												PlayerStatus.NextStation[m_FadeText[j].Course] = m_FadeText[j].StationId[0];
											}
											break;
										}
										num ++;
									}
								}
							}
							else
							{
								// With a single entry, ShowIdx steps through that entry's own
								// StationName array and wraps at Num. With Num 3 it goes 0, 1, 2,
								// 0.
								m_FadeText[i].ShowIdx++;
								if (m_FadeText[i].ShowIdx >= m_FadeText[i].Num)
								{
									m_FadeText[i].ShowIdx = 0;
								}
								textTemp.text = m_FadeText[i].StationName[m_FadeText[i].ShowIdx];
								if (cSystem.PrefMgr.GameData.PlayerInfo != null
									&& cSystem.PrefMgr.GameData.PlayerInfo.Length > cSystem.CharacterMgr.OperatePlayerIndex
									&& m_FadeText[i].Course < 4
									&& m_FadeText[i].StationId[m_FadeText[i].ShowIdx] != 0
									&& cSystem.CharacterMgr.OperatePlayerIndex >= 0
									)
								{
									//現在プレイヤーが選んでいる駅を更新しマップに表示できるようにしている
									cPreferenceManager.cGameDataInfo.cStatusInfo PlayerStatus = cSystem.PrefMgr.GameData.PlayerInfo[(cSystem.CharacterMgr.OperatePlayerIndex)].Status;
									PlayerStatus.NextStation[m_FadeText[i].Course] = m_FadeText[i].StationId[m_FadeText[i].ShowIdx];
								}
							}

							// m_Alfa is shared, so every course that reaches this point in the
							// same frame rotates together. The phase flip only affects the next
							// frame.
							m_bFadeFlag = true;
						}
					}
				}
			}
			else
			{
				// The rising phase adds Time.fixedDeltaTime rather than the frame time. With the
				// default 0.02 s fixed step, each frame adds 0.04 and the rise takes about 25
				// frames whatever the frame rate.
				m_Alfa += Time.fixedDeltaTime * FADE_TIME;
				for (int i = 0; i < m_FadeText.Count; i++)
				{
					if (StationUse[m_FadeText[i].Course] == true)
					{
						continue;
					}
					var gameObj = m_FadeText[i].Obj;
					if (gameObj != null)
					{
						StationUse[m_FadeText[i].Course] = true;

						// Once m_Alfa reaches 1 the falling phase restarts. No text is changed in
						// this phase.
						if (m_Alfa >= 1f)
						{
							m_bFadeFlag = false;
						}
					}
				}
			}
		}
	}
	
	// 距離表示
	public void UpdateKmDisp( int km )
	{
		// 距離最大値はアセットが無いので上限を設けておく
		km = Mathf.Clamp( km, 0, KM_MAX );

		// The clamped distance is written through the cNumber component on the P_Text_Coin part.
		// If that part was not resolved, nothing happens.
		GameObject obj = go(eUIType.P_Text_Coin);
		if( obj != null )
		{
			// The component is passed to cNumber.Create by ref together with the clamped value.
			cNumber num = obj.GetComponent<cNumber>();
			cNumber.Create( ref num, km );
		}
	}

	// ポイント表示
	public void UpdatePointDisp( int pointnum ,int index)
	{
		//指標表示 枚数表示にコインの入手枚数を足した数を出す
		if(cSystem.PrefMgr.GameData.QuestInfo != null && cSystem.PrefMgr.GameData.PlayerInfo != null && cSystem.PrefMgr.GameData.PlayerInfo.Length > index && VELDANIA.MstEvent == null && 2 == cSystem.PrefMgr.GameData.QuestInfo.Rule)
		{
			// When quest rule 2 is active and there is no event, the player's Coin replaces the
			// caller's value, so this slot shows coins. If index is out of range for PlayerInfo,
			// the value passed in is kept.
			pointnum = cSystem.PrefMgr.GameData.PlayerInfo[index].Status.Coin;
		}

		// index picks one of four per-player slots and must be 0..3, or this array lookup throws.
		eUIType[] uiType = new eUIType[] {
			eUIType.M_Text_Point1, eUIType.M_Text_Point2, eUIType.M_Text_Point3, eUIType.M_Text_Point4
		};

		// With an active event, the session record is looked up by the event's session id. Only
		// session type 9 changes the display here.
		if( VELDANIA.MstEvent != null )
		{
			cServerConnectManager.cEventSessions sess = cSystem.DatabaseMgr.GetEventSessions( VELDANIA.MstEvent.event_session_id );
			if( sess.type == 9 )
			{
				// パックマンイベントの場合はパーセンテージ表示
				if( cSystem.PrefMgr.GameData.PlayerInfo != null && cSystem.PrefMgr.GameData.PlayerInfo.Length > index )
				{
					float rate = cSystem.PrefMgr.GameData.PlayerInfo[index].Status.EvPointRate;
					// Example: pointnum 500, EvPointRate 1.5 and EvPointSub 100 give (int)750 −
					// 100 = 650. The result is clamped to 0..99999 and drawn with the sprite font,
					// while the plain Text part is hidden.
					pointnum = (int)(pointnum * rate);
					pointnum -= cSystem.PrefMgr.GameData.PlayerInfo[index].Status.EvPointSub;
					pointnum = Mathf.Clamp( pointnum, 0, PACMAN_POINT_MAX);

					// The plain Text part is looked up through go() without a null check, so it
					// must be resolved in type 9 sessions.
					Transform objTxt = go( uiType[index] ).transform;	// 非圧縮フォント
					objTxt.SafeSetActivate(false);
					// Looks for the sprite-font sibling galtano_text next to the hidden text
					// part.
					Transform objFont = objTxt.parent.Child("galtano_text");	// 圧縮フォント
					objFont.SafeSetActivate(true);
					objFont.GetComponent<cSpriteFont>().SetText( pointnum.ToString() );
				}
			}
		}
		// 入手ポイントを数値で管理しているキャラクターのセリフが長くなってしまうため、表示上の最大値を設けておく
		pointnum = Mathf.Clamp( pointnum, 0, POINT_MAX );

		// The 0..999 clamp runs after the type 9 branch. A sprite-font value of 2000 therefore
		// leaves 999 in the hidden Text and in the value passed to UpdateEvPointDisp.
		GameObject obj = go( uiType[index] );
		if( obj != null )
		{
			Text text = obj.GetComponent<Text>();
			if( text != null )
			{
				// Setting the material to null makes the Text use its default material again.
				text.Text( pointnum );
				text.material = null;
			}
		}

		// イベント用も更新しておく
		UpdateEvPointDisp( pointnum, index );

		// The per-player label is refreshed with the quest rule as its selector (0 points, 1
		// arrivals, 2 coins). It is skipped when no quest data is loaded.
		if (cSystem.PrefMgr.GameData.QuestInfo != null)
		{
			UpdateAtackDisp(index, cSystem.PrefMgr.GameData.QuestInfo.Rule);
		}
	}

	// イベント用ポイント表示
	public void UpdateEvPointDisp( int pointnum ,int index)
	{
		// index must be 0..3 for this lookup. If player data is missing or too short, the whole
		// method leaves the event slot unchanged.
		eUIType[] uiType = new eUIType[] {
			eUIType.M_Text_Ev_Point1, eUIType.M_Text_Ev_Point2, eUIType.M_Text_Ev_Point3, eUIType.M_Text_Ev_Point4
		};

		if( cSystem.PrefMgr.GameData.PlayerInfo != null && cSystem.PrefMgr.GameData.PlayerInfo.Length > index )
		{
			float rate = cSystem.PrefMgr.GameData.PlayerInfo[index].Status.EvPointRate;

			if( VELDANIA.MstEvent != null )
			{
				cServerConnectManager.cEventSessions sess = cSystem.DatabaseMgr.GetEventSessions( VELDANIA.MstEvent.event_session_id );
				// In session type 11, every play adds a fixed bonus read from the
				// EVENT_PLAY_COUNT_POINT common value.
				if( sess.type == 11 )
				{
					int count = 0;
					// If the value cannot be parsed, TryParse leaves count at 0 and the bonus is
					// zero.
					int.TryParse(cSystem.DatabaseMgr.GetMstCommons( "EVENT_PLAY_COUNT_POINT" ).value, out count);
					pointnum += cSystem.PrefMgr.GameData.PlayerInfo[index].Status.play_count * count;
				}
			}

			// Example: pointnum 300, play_count 4 and a bonus of 50 give 500. Rate 1.2 then gives
			// 600, which is clamped to 0..9999. The rate is applied whether or not an event is
			// active.
			pointnum = Mathf.Clamp( (int)(pointnum * rate), 0, EV_POINT_MAX );
			GameObject obj = go( uiType[index] );
			if( obj != null )
			{
				Text text = obj.GetComponent<Text>();
				if( text != null )
				{
					text.Text( pointnum );
					text.material = null;
				}
			}
		}
	}

	// イベント用プレゼント回数表示
	public void UpdateEvPresentCountDisp( int[] param )
	{
		// The three present kinds in order r, s, g. param must have at least three elements, in
		// that order.
		eUIType[] uiType = new eUIType[] {
			eUIType.Present_r, eUIType.Present_s, eUIType.Present_g
		};

		for( int i = 0; i < 3; i++ )
		{
			int pnum = param[i];
			// 入手ポイントを数値で管理しているキャラクターのセリフが長くなってしまうため、表示上の最大値を設けておく
			pnum = Mathf.Clamp( pnum, 0, EV_POINT_MAX );

			GameObject obj = go( uiType[i] );
			if( obj != null )
			{
				Text text = obj.GetComponent<Text>();
				if( text != null )
				{
					text.Text( pnum );
					text.material = null;
				}
			}
		}
	}

	// タッグマッチ用ポイント表示
	public void UpdateEvTagmatchCoinDisp(  )
	{
		int[] coinAry = new int[2];

		// コインを班ごとに足しこむ
		ick.Ary.Fill( coinAry, 0 );
		// PlayerInfo must be non-null here. Players 0 and 1 add to team a and players 2 and 3 to
		// team b through i/2, and any player from index 4 up is ignored. Coins of 10, 20, 5 and 7
		// give a 30 and b 12.
		for(int i=0; i<cSystem.PrefMgr.GameData.PlayerInfo.Length; i++ )
		{
			if(i < 4)
			{
				coinAry[i/2] += cSystem.PrefMgr.GameData.PlayerInfo [i].Status.Coin;
			}
		}

		eUIType[] uiType = new eUIType[] {
			eUIType.Tagmatch_a, eUIType.Tagmatch_b
		};

		int pnum = 0;
		for( int i = 0; i < 2; i++ )
		{
			// Each team total is clamped to 0..9999 before display, so team totals above that show
			// as 9999.
			pnum = Mathf.Clamp( coinAry[i], 0, EV_POINT_MAX );

			GameObject obj = go( uiType[i] );
			if( obj != null )
			{
				Text text = obj.GetComponent<Text>();
				if( text != null )
				{
					text.Text( pnum );
					text.material = null;
				}
			}
		}
	}

	// スピードアタック用ミッション完了、到着数表示
	public void UpdateSPDAtackDisp(int index)
	{
		// Acts only under quest rule 1. QuestInfo must be non-null, and index must be 0..3.
		if (cSystem.PrefMgr.GameData.QuestInfo.Rule == 1)
		{
			eUIType[] uiType = new eUIType[] {
				eUIType.M_Text_S_Atack1, eUIType.M_Text_S_Atack2, eUIType.M_Text_S_Atack3, eUIType.M_Text_S_Atack4
			};

			// widget表示、非表示
			GameObject SPDAtackbg = go(eUIType.SpeedAtackBg);
			// Only checks that SpeedAtackBg exists, not that it is active. The text is updated
			// even while the background is hidden.
			if (SPDAtackbg != null)
			{
				GameObject obj = go(uiType[index]);
				if (obj != null)
				{
					Text text = obj.GetComponent<Text>();
					if (text != null)
					{
						cPreferenceManager.cGameDataInfo.cPlayerInfo status = cSystem.PrefMgr.GameData.PlayerInfo[index];
						// The text is the number of target stations already reached over the
						// quest's ClearPoint, for example "3/5".
						string LogTemp = veldania.Veldania.Count目的駅済(status.Status) + "/" + cSystem.PrefMgr.GameData.QuestInfo.ClearPoint;
						text.text = LogTemp;
						text.material = null;
					}
				}
			}

		}
	}

	// ポイントラベル、枚数表示
	public void UpdateAtackDisp(int pid, int index)
	{
		// pid is the player slot 0..3, and the second parameter is the quest rule value, which
		// UpdatePointDisp passes as QuestInfo.Rule.
		if (cSystem.PrefMgr.GameData.PlayerInfo == null)
		{
			return;
		}

		eUIType[] uiType = new eUIType[] {
			eUIType.M_Text_S_Atack1, eUIType.M_Text_S_Atack2, eUIType.M_Text_S_Atack3, eUIType.M_Text_S_Atack4
		};

		// widget表示、非表示
		GameObject obj_atackbg = go(eUIType.AtackBg);
		if( obj_atackbg != null )
		{
			// Updates only while AtackBg is active. When the background is hidden, the label keeps
			// its old text.
			if( obj_atackbg.GetActive() )
			{
				GameObject obj = go( uiType[pid] );
				if( obj != null )
				{
					// text置換
					Text text = obj.GetComponent<Text>();
					if( text != null )
					{
						// 値置換
						cPreferenceManager.cGameDataInfo.cPlayerInfo status = cSystem.PrefMgr.GameData.PlayerInfo[pid];
						string LogTemp = string.Empty;

						//  ルールによって取得する値を変更する
						// ミッション,到着駅表示
						if (index == 1)
						{
							// Under rule 1 this shows reached target stations over ClearPoint, for
							// example "2/4", the same format as UpdateSPDAtackDisp.
							LogTemp = veldania.Veldania.Count目的駅済(status.Status) + "/" + cSystem.PrefMgr.GameData.QuestInfo.ClearPoint;
						}
						// ポイントラベル表示
						else if (index == 0)
						{
							// Under rule 0 this shows the player's Point total as plain digits,
							// with no ceiling applied.
							LogTemp = status.Status.Point.ToString();
						}
						// 獲得小判表示：小判の枚数だった場所にポイント表示
						else if (index == 2)
						{
							// Under rule 2 this shows the player's Coin count.
							LogTemp = status.Status.Coin.ToString();
						}

						// Any rule other than 0, 1 or 2 leaves LogTemp empty, which blanks the
						// label.
						text.text = LogTemp;
						text.material = null;
					}
				}
			}
		}
	}
	
	// パワー表示
	public void UpdatePowerDisp( int powernum )
	{
		// 入手ポイントを数値で管理しているキャラクターのセリフが長くなってしまうため、表示上の最大値を設けておく
		powernum = Mathf.Clamp( powernum, 0, POWER_MAX );

		// The clamped power is written through the cNumber component of P_Text_Power. If that part
		// is missing, nothing is written.
		GameObject obj = go( eUIType.P_Text_Power );
		if( obj != null )
		{
			cNumber num = obj.GetComponent<cNumber>();
			cNumber.Create( ref num, powernum );
		}
	}

	// 容量表示
	public void UpdateFuelPowerDisp( int powernum )
	{
		// 容量ゲージ
		GameObject FuelGaugeObj = go(eUIType.FuelGauge);
		// FUEL_MAX is read and parsed with float.Parse on every call, before the gauge check. A
		// non-numeric value therefore throws a FormatException even when the gauge part is
		// missing.
		float FuelMax = float.Parse(cSystem.DatabaseMgr.GetMstCommons("FUEL_MAX").value);

		if (FuelGaugeObj != null)
		{
			Image FuelGaugeImage = FuelGaugeObj.GetComponent<Image>();
			if (FuelGaugeImage != null)
			{
				// The fill is the fuel divided by FUEL_MAX, so 30 with a maximum of 120 gives
				// 0.25.
				FuelGaugeImage.fillAmount = (float)powernum / FuelMax;
			}
		}
	}

	// 残りターン数表示
	public void UpdateTurnDisp( int turnnum )
	{
		// All three digit parts are hidden first, and then only as many as the number needs are
		// shown again.
		GameObject Turn01 = go( eUIType.TurnNum1 );
		GameObject Turn02 = go( eUIType.TurnNum2 );
		GameObject Turn03 = go( eUIType.TurnNum3 );

		// 表示初期化
		if ( Turn01 != null ) { Turn01.SetActive( false ); }
		if ( Turn02 != null ) { Turn02.SetActive( false ); }
		if ( Turn03 != null ) { Turn03.SetActive( false ); }

		// Without the ones digit nothing is shown. Once TurnNum1 exists, TurnNum2 and TurnNum3 are
		// used below without null checks, so all three must be resolved.
		if (Turn01 == null) { return ; }
		// 1の位表示
		Turn01.SetActive( true );

		// 4桁出す予定の数じゃないはずなので、そうなるように調整
		if( turnnum < 10 ) { Turn01.transform.SetLocalPositionX( 0f ); }
		else if( turnnum < 100 )
		{
			// Two digits: the ones digit moves to +25 and the tens digit to −25, so the pair is
			// centred on 0.
			Turn01.transform.SetLocalPositionX( 25f );
			Turn02.transform.SetLocalPositionX( -25f );
			Turn02.SetActive( true );
		}
		else
		{
			// Three digits: ones at +50 and tens at 0. The hundreds part is shown at whatever
			// position it already has.
			Turn01.transform.SetLocalPositionX( 50f );
			Turn02.transform.SetLocalPositionX( 0f );
			Turn02.SetActive( true );
			Turn03.SetActive( true );
		}


		// 各桁にあった画像に差し替え
		Turn01.GetComponent<RawImage>().texture = Resources.Load( "Texture/UI/MainGame/number/main_turn_num_" + turnnum % 10 ) as Texture2D;
		// Each digit comes from its own arithmetic. For 123 the ones digit is 3 (123 % 10), the
		// tens digit is 2 (123 % 100 / 10) and the hundreds digit is 1 (123 / 100). Textures are
		// loaded even for hidden digits; for 7, the tens and hundreds digits get digit 0.
		Turn02.GetComponent<RawImage>().texture = Resources.Load( "Texture/UI/MainGame/number/main_turn_num_" + turnnum % 100 / 10 ) as Texture2D;
		Turn03.GetComponent<RawImage>().texture = Resources.Load( "Texture/UI/MainGame/number/main_turn_num_" + turnnum / 100 ) as Texture2D;

		// パックマンなら残り残数も出す
		cPreferenceManager.cGameDataInfo.cStatusInfo status = cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status;
		// The extra countdown is shown only when the operated player's status type is e_SP or SP.
		// PlayerInfo and OperatePlayerIndex must be valid here.
		if( status.type == (int)PrefType.e_SP || status.type == (int)PrefType.SP )	
		{
			string colortext = string.Empty;

			// NPCId picks a hex colour for each known enemy. Any other id leaves colortext empty,
			// TryParseHtmlString returns false, and the digits take whatever colour results from
			// that call.
			switch(status.NPCId)
			{
			case (int)cStaticParameterDef.NPCID_ENEMY.PACMON_AKABEI : colortext = "#ff2a00"; break;
			case (int)cStaticParameterDef.NPCID_ENEMY.PACMON_PINKY : colortext = "#ff6ff0"; break;
			case (int)cStaticParameterDef.NPCID_ENEMY.PACMON_AOSUKE : colortext = "#00c0ff"; break;
			case (int)cStaticParameterDef.NPCID_ENEMY.PACMON_GUZUTA : colortext = "#ffa800"; break;
			}
			Color color = new Color();
			ColorUtility.TryParseHtmlString( colortext, out color );
			cPlayer player = cSystem.CharacterMgr.Player(cSystem.CharacterMgr.OperatePlayerIndex);
			// The Pacmon_Count object under the operated player's model holds a Content container
			// and a hidden Font template.
			var count = player.pModel.Child("Pacmon_Count").gameObject;
			count.SetActive(true);
			var content = count.Child("Content");
			// Destroy is deferred until the end of the frame, so the children do not shift while
			// this loop indexes them. The old digits disappear in the same frame the new clones
			// appear.
			for(int i=0;i<content.transform.childCount;i++)
			{
				GameObject.Destroy(content.transform.GetChild(i).gameObject);
			}
			string TurnStr = turnnum.ToString();
			// Creates one Font clone per character of the number. For 15, two clones show "1" and
			// "5", each with a coloured "col" layer and a "flm" layer.
			for(int i = 0;i<TurnStr.Length;i++)
			{
				var objFont = GameObject.Instantiate( count.Child("Font") );
				objFont.SafeSetParent(content.transform);
				objFont.SetActive(true);
				objFont.Child("col").GetComponent<cSpriteFont>().SetColor( color );
				objFont.Child("col").GetComponent<cSpriteFont>().SetText( TurnStr[i].ToString() );
				objFont.Child("flm").GetComponent<cSpriteFont>().SetText( TurnStr[i].ToString() );
			}
		}
	}
	/// <summary>
	/// Hides the countdown only under the same status-type check as UpdateTurnDisp. For other
	/// player types it does nothing.
	/// </summary>
	public void PacmonCountFalse()
	{
		cPreferenceManager.cGameDataInfo.cStatusInfo status = cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status;
		if( status.type == (int)PrefType.e_SP || status.type == (int)PrefType.SP )	
		{
			cPlayer player = cSystem.CharacterMgr.Player(cSystem.CharacterMgr.OperatePlayerIndex);
			player.pModel.Child("Pacmon_Count").gameObject.SafeSetActivate(false);
		}
	}

	// チュートリアル時間制限数表示
	public void UpdateTimeLimitDisp( float time_limit )
	{
		GameObject obj = go(eUIType.TurnTimeLimitText);
		if( obj == null ) { return ; }
		Text text = obj.GetComponent<Text>();
		if (text == null) { return ; }

		// The cast truncates toward zero, so 9.8 seconds shows "あと：9" and 0.5 shows "あと：0".
		text.text = "あと："+(int)time_limit;
		text.material = null;
	}

	// チュートリアル　プレイヤーステータス用残りターン数表示
	public void UpdatePlayerStateTurnDisp( int turnnum )
	{
		// Shows only the ones digit from the remaining_num textures, so 12 shows 2. The part is
		// activated but never hidden here.
		GameObject Turn01 = go( eUIType.PlayerStateTurn_Num );

		if (Turn01 == null) { return ; }
		// 1の位表示
		Turn01.SetActive( true );

		// 各桁にあった画像に差し替え
		Turn01.GetComponent<RawImage>().texture = Resources.Load( "Texture/UI/MainGame/fix/remaining_num/remaining_num_" + turnnum % 10 ) as Texture2D;
		return;
	}

	// チュートリアル　残りターン数表示
	public void UpdateLimitTurnDisp( int now_turn, int limit_turn )
	{
		GameObject obj = go(eUIType.Text_Turn);
		if( obj == null ) { return ; }
		Text text = obj.GetComponent<Text>();
		if (text == null) { return ; }

		// Produces text such as "ターン 3/10" from the current and limit turn numbers.
		text.text = "ターン "+now_turn+"/"+limit_turn;
		text.material = null;
	}

	// 駅情報表示
	public void UpdateStationNameDisp( int station_id, int station_id_prev, int station_id_next )
	{
		// The main station's name, kana and roman text go into panels 1 to 3 only when the lookup
		// succeeds. If it fails, those texts keep their old values and are not hidden.
		cServerConnectManager.cStationData stationData = cSystem.DatabaseMgr.GetStationInfo(station_id);
		if (stationData != null)
		{
			// お題の駅表示
			GameObject obj = go(eUIType.StationNamePanel1);
			if (obj != null)
			{
				Text text = obj.GetComponent<Text>();
				if (text != null)
				{
					text.text = stationData.station_name;
					text.material = null;
				}
			}
			// お題の駅読み仮名表示
			GameObject obj2 = go(eUIType.StationNamePanel2);
			if (obj2 != null)
			{
				Text text = obj2.GetComponent<Text>();
				if (text != null)
				{
					text.text = stationData.station_name_kana;
					text.material = null;
				}
			}
			// お題の駅表示
			GameObject obj3 = go(eUIType.StationNamePanel3);
			if (obj3 != null)
			{
				Text text = obj3.GetComponent<Text>();
				if (text != null)
				{
					text.text = stationData.station_name_roman;
					text.material = null;
				}
			}
		}

		// 前の駅表示
		cServerConnectManager.cStationData stationData2 = cSystem.DatabaseMgr.GetStationInfo(station_id_prev);
		// The previous station's text (panel 4) and arrow (panel 8) are shown together with its
		// kana reading. If the lookup fails, both are hidden.
		if (stationData2 != null)
		{
			GameObject obj4 = go(eUIType.StationNamePanel4);
			if (obj4 != null)
			{
				obj4.SetActive(true);
			}
			GameObject obj5 = go(eUIType.StationNamePanel8);
			if (obj5 != null)
			{
				obj5.SetActive(true);
			}
			// 前の駅表示
			GameObject obj2 = go(eUIType.StationNamePanel4);
			if (obj2 != null)
			{
				Text text = obj2.GetComponent<Text>();
				if (text != null)
				{
					text.text = stationData2.station_name_kana;
					text.material = null;
				}
			}
		}
		else
		{
			GameObject obj4 = go(eUIType.StationNamePanel4);
			if (obj4 != null)
			{
				obj4.SetActive(false);
			}
			GameObject obj5 = go(eUIType.StationNamePanel8);
			if (obj5 != null)
			{
				obj5.SetActive(false);
			}
		}

		// 次の駅表示
		cServerConnectManager.cStationData stationData3 = cSystem.DatabaseMgr.GetStationInfo(station_id_next);
		// Same pattern as the previous station: panel 7 holds the next station's kana and panel 9
		// is its arrow. Both are hidden when there is no station data.
		if (stationData3 != null)
		{
			GameObject obj6 = go(eUIType.StationNamePanel7);
			if (obj6 != null)
			{
				obj6.SetActive(true);
			}
			GameObject obj7 = go(eUIType.StationNamePanel9);
			if (obj7 != null)
			{
				obj7.SetActive(true);
			}
			// お題の駅表示
			GameObject obj2 = go(eUIType.StationNamePanel7);
			if (obj2 != null)
			{
				Text text = obj2.GetComponent<Text>();
				if (text != null)
				{
					text.text = stationData3.station_name_kana;
					text.material = null;
				}
			}
		}
		else
		{
			GameObject obj6 = go(eUIType.StationNamePanel7);
			if (obj6 != null)
			{
				obj6.SetActive(false);
			}
			GameObject obj7 = go(eUIType.StationNamePanel9);
			if (obj7 != null)
			{
				obj7.SetActive(false);
			}
		}
	}

	// 路線完了用文字表示
	public void UpdateRouteCompleteNameDisp( string str )
	{
		// 路線完了用文字表示
		GameObject obj = go(eUIType.RouteCompleteNameText);
		// Only the Text child is activated here. The active state of the RouteCompleteName parent
		// is left to the caller.
		if (obj == null) { return ; }
		obj.SetActive(true);
		Text text = obj.GetComponent<Text>();
		if (text == null) { return ; }
		text.text = str;
		text.material = null;
	}

	// 次停車駅表示
	public void UpdateNextStationNameDisp( string[] str, int[] station_id, int[] route_id, eUIType type, int course )
	{
		// type names the Text part for this course's display, for example one of
		// ToDestination1..5.
		GameObject obj = go( type );
		if( obj != null )
		{
			Text text = obj.GetComponent<Text>();
			if( text != null )
			{
				// str must have at least one element. Its first name is shown at once, and later
				// names appear only through the rotation in Update.
				text.text = str[0];
				text.material = null;
			}
		}
		// フェード表示用に格納する
		CardSectionInfo FadeText = new CardSectionInfo();
		// Obj may be null if type was not resolved. Such entries are skipped by the rotation and
		// do not claim their course in a frame.
		FadeText.Obj = obj;
		FadeText.Num = str.Length;
		FadeText.ShowIdx = 0;
		FadeText.Course = course;
		// The arrays are copied element by element, so the caller can reuse its own arrays.
		// station_id and route_id must be at least as long as str.
		FadeText.StationName = new string[FadeText.Num];
		FadeText.StationId = new int[FadeText.Num];
		FadeText.RouteId = new int[FadeText.Num];
		for (int j = 0; j < str.Length; j++)
		{
			FadeText.StationName[j] = str[j];
			FadeText.StationId[j] = station_id[j];
			FadeText.RouteId[j] = route_id[j];
		}
		// Every call appends a new entry. Two calls for the same course share that course's
		// display and rotate between entries until UpdateNextStationNameClear runs.
		m_FadeText.Add(FadeText);
	}

	// 次停車駅表示
	public void UpdateNextStationNameClear()
	{
		// フェード表示用に格納する
		for (int j = 0; j < m_FadeText.Count; j++)
		{
			// Each stored entry's arrays are blanked, with names set to empty and ids to -1,
			// before the list is emptied.
			for (int i = 0; i < m_FadeText[j].Num; i++)
			{
				m_FadeText[j].StationName[i] = string.Empty;
				m_FadeText[j].StationId[i] = -1;
				m_FadeText[j].RouteId[i] = -1;
			}
		}

		m_FadeText.Clear();
		m_bFadeFlag = false;
		// Resets to the start of a falling phase, so the first rotation of the next queue again
		// waits the full ~0.5 s.
		m_Alfa = 1;
	}

	// 現在のターン数表示
	public void UpdateTurnNumDisp( int turn, string player_name )
	{
		// The turn label image moves left to leave room for one or two digit images to its right.
		GameObject ObjCurrentTurnImage = go( eUIType.CurrentTurnImage );

		GameObject ObjCurrentTurnImage_Num1 = go( eUIType.CurrentTurnImage_Num1 );
		GameObject ObjCurrentTurnImage_Num2 = go( eUIType.CurrentTurnImage_Num2 );

		// 表示初期化
		if ( ObjCurrentTurnImage_Num1 != null ) { ObjCurrentTurnImage_Num1.SetActive( false ); }
		if ( ObjCurrentTurnImage_Num2 != null ) { ObjCurrentTurnImage_Num2.SetActive( false ); }

		// One digit: the label moves to −42 and the digit is placed at +80 with texture
		// turn_num_<turn>. The texture assignment is not null-guarded, so Num1 must exist.
		if( turn < 10 )
		{
			if ( ObjCurrentTurnImage != null ) { ObjCurrentTurnImage.transform.SetLocalPositionX( -42f ); }

			if (ObjCurrentTurnImage_Num1 != null)
			{
				// 1の位表示
				ObjCurrentTurnImage_Num1.SetActive( true );
				ObjCurrentTurnImage_Num1.transform.SetLocalPositionX( 80f );
			}

			// 各桁にあった画像に差し替え
			ObjCurrentTurnImage_Num1.GetComponent<RawImage>().texture = Resources.Load( "Texture/UI/MainGame/fix/turn_num_" + turn ) as Texture2D;
		}
		else
		{
			// Two digits: the label moves to −70 and Num1 sits at +52 showing the tens digit,
			// while Num2 shows the ones digit at its existing position. So 27 shows 2 then 7.
			if ( ObjCurrentTurnImage != null ) { ObjCurrentTurnImage.transform.SetLocalPositionX( -70f ); }
			
			if (ObjCurrentTurnImage_Num1 != null)
			{
				// 1の位,10の位表示
				ObjCurrentTurnImage_Num1.SetActive( true );
				ObjCurrentTurnImage_Num1.transform.SetLocalPositionX( 52f );
			}
			if ( ObjCurrentTurnImage_Num2 != null ) { ObjCurrentTurnImage_Num2.SetActive( true ); }

			// 各桁にあった画像に差し替え
			ObjCurrentTurnImage_Num1.GetComponent<RawImage>().texture = Resources.Load( "Texture/UI/MainGame/fix/turn_num_" + turn/10 ) as Texture2D;
			ObjCurrentTurnImage_Num2.GetComponent<RawImage>().texture = Resources.Load( "Texture/UI/MainGame/fix/turn_num_" + turn%10 ) as Texture2D;
		}

		// プレイヤー名表示
		GameObject ObjCurrentTurnText_Player = go( eUIType.CurrentTurnText_Player );
		if( ObjCurrentTurnText_Player != null )
		{
			Text textCurrentTurnText_Player = ObjCurrentTurnText_Player.GetComponent<Text>();
			if( textCurrentTurnText_Player != null )
			{
				// Appends さん and removes "\r\n", "\r" and "\n", so the name stays on one line.
				// "A\nB" becomes "ABさん".
				textCurrentTurnText_Player.text = Regex.Replace( player_name + "さん", "\\r\\n?|\\n", string.Empty );
				textCurrentTurnText_Player.material = null;
			}
		}
	}

	/// <summary>
	/// UI設定用情報
	/// </summary>
	public class cLoadRectTransform
	{
		/// <summary>
		/// A layout record read by Awake. After each pooled instance is created, its RectTransform
		/// receives these values. The parameterless constructor leaves the strings null and the
		/// vectors zero.
		/// </summary>
		public cLoadRectTransform(){ }
		public cLoadRectTransform( string asset_bundle, string asset, string rename, Vector4 local_rotation, Vector3 local_position, Vector3 local_scale, Vector2 anchor_min, Vector2 anchor_max, Vector2 anchor_position, Vector2 size_delta, Vector2 pivot )
		{
			AssetBundle = asset_bundle;
			Asset = asset;
			Rename = rename;
			LocalRotation = local_rotation;
			LocalPosition = local_position;
			LocalScale = local_scale;
			AnchorMin = anchor_min;
			AnchorMax = anchor_max;
			AnchorPosition = anchor_position;
			SizeDelta = size_delta;
			Pivot = pivot;
		}

		public string AssetBundle { get; set; }
		public string Asset { get; set; }
		public string Rename { get; set; }
		/// <summary>
		/// Holds quaternion components x, y, z, w, not Euler angles. (0,0,0,1) means no rotation.
		/// </summary>
		public Vector4 LocalRotation { get; set; }
		public Vector3 LocalPosition { get; set; }
		public Vector3 LocalScale { get; set; }
		public Vector2 AnchorMin { get; set; }
		public Vector2 AnchorMax { get; set; }
		public Vector2 AnchorPosition { get; set; }
		public Vector2 SizeDelta { get; set; }
		public Vector2 Pivot { get; set; }
	}

	/// <summary>
	/// UIパーツを取得する
	/// </summary>
	/// <param name="uiType"> UIパーツの種類
	/// <returns> UIパーツ
	public GameObject go( eUIType uiType )
	{
		// Returns null for members whose path was not found in Awake, and for every member before
		// Awake has run.
		if( !UIList.ContainsKey(uiType) )
		{
			return null;
		}
		return UIList[uiType];
	}
}
