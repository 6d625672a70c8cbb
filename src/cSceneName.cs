/*
 * Holds scene identifiers in three separate forms: string constants in cSceneName, explicit
 * numeric values in cSceneNameBuildEnum for the first twenty-two of those names in the same order,
 * and cSceneNameEnum members that each carry a scene asset path through a LabeledEnum attribute.
 * Each form is written out separately here, so adding, removing or renaming a scene means editing
 * every form that should list it.
 */
#region cSceneName
using System;
using Library.Common;

/// <summary>
/// シーン名
/// </summary>
public static class cSceneName
{
    /// <summary>
    /// Each value equals its constant's identifier; because these are const, callers in other
    /// assemblies keep the old string until they are rebuilt.
    /// </summary>
    public const string Logo = "Logo";

    public const string Lobby = "Lobby";

    public const string FirstStart = "FirstStart";

    public const string Main = "Main";

    public const string Gacha = "Gacha";

    /// <summary>
    /// GameMain has a constant and a BuildEnum value but no cSceneNameEnum member, whereas
    /// Maingame, a separate name, has all three.
    /// </summary>
    public const string GameMain = "GameMain";

    public const string Garage = "Garage";

    public const string Transition = "Transition";

    public const string Title = "Title";

    public const string MasterChallenge = "MasterChallenge";

    public const string Maingame = "Maingame";

    public const string Avatar = "Avatar";

    public const string Friend = "Friend";

    public const string TravelDiary = "TravelDiary";

    public const string DailyMission = "DailyMission";

    public const string Monetize = "Monetize";

    public const string News = "News";

    public const string Present = "Present";

    public const string Result = "Result";

    public const string Menu = "Menu";

    public const string Maintenance = "Maintenance";

    public const string TitleHonor = "TitleHonor";

    /// <summary>
    /// IC_Shop and StaminaRecovery have cSceneNameEnum members but no cSceneNameBuildEnum value.
    /// </summary>
    public const string IC_Shop = "IC_Shop";

    public const string StaminaRecovery = "StaminaRecovery";

    /// <summary>
    /// From Coin_Shop to the end, the constants have no counterpart in either enum.
    /// </summary>
    public const string Coin_Shop = "Coin_Shop";

    public const string Message = "Message";

    public const string Album = "Album";

    public const string ChallengeList = "ChallengeList";

    public const string ReGacha = "ReGacha";

    public const string FriendHome = "FriendHome";

    public const string Story = "Story";

    public const string EditMap = "EditMap";

    public const string Sonar = "Sonar";

    public const string ShopMenu = "ShopMenu";

    public const string EventRanking = "EventRanking";

    public const string EventMission = "EventMission";

    public const string StoryList = "StoryList";

    public const string EventCheck = "EventCheck";

    public const string MailBox = "MailBox";
}

/// <summary>
/// BuildEnum代替用
/// </summary>
[Flags]
public enum cSceneNameBuildEnum
{
    /// <summary>
    /// Members follow the order of the cSceneName constants from Logo through TitleHonor; every
    /// value is set explicitly, so reordering members leaves their numbers unchanged.
    /// </summary>
    Logo = 1,

    Lobby = 2,

    FirstStart = 4,

    Main = 8,

    Gacha = 22,

    GameMain = 50,

    Garage = 100,

    Transition = 296,

    Title = 598,

    MasterChallenge = 1298,

    Maingame = 4132,

    Avatar = 8264,

    Friend = 16534,

    TravelDiary = 33170,

    DailyMission = 91012,

    Monetize = 206696,

    News = 415030,

    Present = 1249394,

    Result = 2498884,

    Menu = 5390984,

    Maintenance = 17073526,

    TitleHonor = 34173266,
}

public enum cSceneNameEnum
{
    /// <summary>
    /// Values are implicit and count from zero in declaration order, for example gacha_seki01 = 0,
    /// Avatar = 4 and result = 32, so inserting or removing a member renumbers every later one; the
    /// LabeledEnum string holds the scene's asset path.
    /// </summary>
    [LabeledEnum("Assets/gacha_seki01.unity")]
    gacha_seki01,

    [LabeledEnum("Assets/home_seki1.unity")]
    home_seki1,

    [LabeledEnum("Assets/home_seki1_3.unity")]
    home_seki1_3,

    [LabeledEnum("Assets/Plugins/InAppBillingAndroid/demo/IABTestScene.unity")]
    IABTestScene,

    [LabeledEnum("Assets/Scenes/Avatar.unity")]
    Avatar,

    [LabeledEnum("Assets/Scenes/DailyMission.unity")]
    DailyMission,

    [LabeledEnum("Assets/Scenes/FirstStart.unity")]
    FirstStart,

    [LabeledEnum("Assets/Scenes/Friend.unity")]
    Friend,

    [LabeledEnum("Assets/Scenes/Gacha.unity")]
    Gacha,

    [LabeledEnum("Assets/Scenes/Garage.unity")]
    Garage,

    [LabeledEnum("Assets/Scenes/Lobby.unity")]
    Lobby,

    [LabeledEnum("Assets/Scenes/Logo.unity")]
    Logo,

    [LabeledEnum("Assets/Scenes/Main.unity")]
    Main,

    [LabeledEnum("Assets/Scenes/Maingame.unity")]
    Maingame,

    [LabeledEnum("Assets/Scenes/Maintenance.unity")]
    Maintenance,

    [LabeledEnum("Assets/Scenes/MasterChallenge.unity")]
    MasterChallenge,

    [LabeledEnum("Assets/Scenes/Menu.unity")]
    Menu,

    [LabeledEnum("Assets/Scenes/Monetize.unity")]
    Monetize,

    [LabeledEnum("Assets/Scenes/News.unity")]
    News,

    [LabeledEnum("Assets/Scenes/Present.unity")]
    Present,

    [LabeledEnum("Assets/Scenes/Result.unity")]
    Result,

    /// <summary>
    /// main differs from Main only by letter case and points at another path; result and Result at
    /// the end differ the same way.
    /// </summary>
    [LabeledEnum("Assets/Scenes/testgps/main.unity")]
    main,

    [LabeledEnum("Assets/Scenes/Title.unity")]
    Title,

    [LabeledEnum("Assets/Scenes/TitleHonor.unity")]
    TitleHonor,

    [LabeledEnum("Assets/Scenes/Transition.unity")]
    Transition,

    [LabeledEnum("Assets/Scenes/TravelDiary.unity")]
    TravelDiary,

    /// <summary>
    /// IC_Shop and StaminaRecovery break the otherwise path-sorted order; their implicit values are
    /// 26 and 27.
    /// </summary>
    [LabeledEnum("Assets/Scenes/IC_Shop.unity")]
    IC_Shop,

    [LabeledEnum("Assets/Scenes/StaminaRecovery.unity")]
    StaminaRecovery,

    [LabeledEnum("Assets/Temporary/Texture/Atlas/sample/selnoria_sample.unity")]
    selnoria_sample,

    [LabeledEnum("Assets/Temporary/Texture/Atlas/sample/sub_scene/LoginBonus.unity")]
    LoginBonus,

    [LabeledEnum("Assets/Temporary/Texture/Atlas/sample/sub_scene/LoginBonus_01.unity")]
    LoginBonus_01,

    [LabeledEnum("Assets/Temporary/Texture/Atlas/sample/sub_scene/ranking_sample.unity")]
    ranking_sample,

    [LabeledEnum("Assets/Temporary/Texture/Atlas/sample/sub_scene/result.unity")]
    result,
}
#endregion
