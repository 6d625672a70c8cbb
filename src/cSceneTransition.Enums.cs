/*
 * Declares two enums nested in the partial scene-transition class. eNextMaster is an ordered list
 * of destinations, each tagged with a LabeledEnum string. The private eTips has two members with
 * explicit values 1 and 2. The eNextMaster members have no explicit values, so each one's number
 * is its position in the list, while its label text stays the same wherever the member sits.
 */
using UnityEngine;
using UnityEngine.UI;
using Library.Common;

/// <summary>
/// シーン遷移.
/// </summary>
public partial class cSceneTransition : cScene {
	/// <summary>
	/// 遷移先の一覧.
	/// </summary>
	public enum eNextMaster
	{
		/// <summary>ダミー.</summary>
		[LabeledEnum("")]
		None,
        /// <summary>
        /// ChallengeLevel is the first real category and gets the value 1, right after None at 0.
        /// Each later member counts up by one from here. Inserting a member in the middle therefore
        /// renumbers every member after it, so any stored or serialized number would then point at
        /// a different category.
        /// </summary>
        [LabeledEnum("ChallengeLevel")]
        ChallengeLevel,
		[LabeledEnum("Challenge")]
		Challenge,
        [LabeledEnum("Station")]
        Station,
        [LabeledEnum("RouteInfo")]
        RouteInfo,
        [LabeledEnum("StationEvent")]
        StationEvent,
        [LabeledEnum("Train")]
        Train,
        /// <summary>
        /// Each label repeats its identifier's spelling exactly, including Avator here. Renaming a
        /// member without also editing its label makes the identifier and label text differ.
        /// </summary>
        [LabeledEnum("Avator")]
        Avator,
        [LabeledEnum("Gacha")]
        Gacha,
        [LabeledEnum("GachaOdds")]
        GachaOdds,
        /// <summary>
        /// Serialcode keeps the lowercase c in both the identifier and the label.
        /// </summary>
        [LabeledEnum("Serialcode")]
        Serialcode,
        [LabeledEnum("Item")]
        Item,
		[LabeledEnum("Present")]
		Present,
        [LabeledEnum("PresentMessage")]
        PresentMessage,
		[LabeledEnum("AppPurchase")]
		AppPurchase,
		[LabeledEnum("DailyMission")]
		DailyMission,
        [LabeledEnum("NpcUser")]
        NpcUser,
        [LabeledEnum("NpcDeck")]
        NpcDeck,
        [LabeledEnum("Serif")]
        Serif,
        [LabeledEnum("Materials")]
        Materials,
        [LabeledEnum("Stamps")]
        Stamps,
        [LabeledEnum("LoginBonus")]
        LoginBonus,
        [LabeledEnum("RankingRewards")]
        RankingRewards,
        [LabeledEnum("Models")]
        Models,
        [LabeledEnum("TitleHonor")]
        TitleHonor,
        [LabeledEnum("RankMatchRewards")]
        RankMatchRewards,
        [LabeledEnum("ConvertCurrencies")]
        ConvertCurrencies,
        [LabeledEnum("EventSessions")]
        EventSessions,
        [LabeledEnum("EventChallengeMissions")]
        EventChallengeMissions,
        [LabeledEnum("EventSpecialCards")]
        EventSpecialCards,
        [LabeledEnum("EffectItems")]
        EffectItems,
        [LabeledEnum("Scenarios")]
        Scenarios,
        [LabeledEnum("Chapters")]
        Chapters,
        /// <summary>
        /// ScenarioResouces is spelled the same way in the identifier and the label, so any text
        /// comparison must use this exact spelling.
        /// </summary>
        [LabeledEnum("ScenarioResouces")]
        ScenarioResouces,
        [LabeledEnum("ScoreBoostItem")]
        ScoreBoostItem,
        [LabeledEnum("ChallengeMissionMenus")]
        ChallengeMissionMenus,
        [LabeledEnum("ConvertStationMedals")]
        ConvertStationMedals,
        [LabeledEnum("CardSkills")]
        CardSkills,
        [LabeledEnum("EventRarities")]
        EventRarities,
        [LabeledEnum("Commons")]
        Commons,
        [LabeledEnum("EventMissions")]
        EventMissions,
        [LabeledEnum("PartsShops")]
        PartsShops,
        [LabeledEnum("HomeLayoutParts")]
        HomeLayoutParts,
        [LabeledEnum("HomeLayoutPartsTypes")]
        HomeLayoutPartsTypes,
        [LabeledEnum("CardEvolutions")]
        CardEvolutions,
        [LabeledEnum("SonarGroupPoints")]
        SonarGroupPoints,
        [LabeledEnum("SonarGroups")]
        SonarGroups,
        [LabeledEnum("SonarMenus")]
        SonarMenus,
        [LabeledEnum("SonarPoints")]
        SonarPoints,
        [LabeledEnum("EventBaits")]
        EventBaits,
        [LabeledEnum("SonarEvents")]
        SonarEvents,
        [LabeledEnum("TargetItemRarities")]
        TargetItemRarities,
        [LabeledEnum("ChallengeMissionStations")]
        ChallengeMissionStations,
        [LabeledEnum("ChallengeMissionAreas")]
        ChallengeMissionAreas,
        /// <summary>
        /// Trips is the last real category, with the value 54, and Transition follows at 55. A loop
        /// over only the real categories therefore runs from 1 through 54.
        /// </summary>
        [LabeledEnum("Trips")]
        Trips,
        /// <summary>
        /// Transition sits after Trips with an empty label like None, so None and Transition
        /// bracket the real categories and neither names a master to look up. New categories belong
        /// before this member.
        /// </summary>
        [LabeledEnum("")]
		Transition,
	}

	/// <summary>
	/// チップス定義.
	/// </summary>
	private enum eTips {
		// 画像1
		Image1 = 1,
		// 画像2
		Image2 = 2,
	}
}
