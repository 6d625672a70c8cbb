/*
 * Holds the app's fixed configuration: API and asset base addresses per environment, a Photon
 * version string, a stamina extension ID, and WebView page paths relative to a shared root. URL
 * and URL_RESOURCE are the live pair and start on the release values. ToVal turns a platform name
 * into an AVal.OS value, and APPLICATION exposes the platform names plus a platform property whose
 * value ToVal can map.
 */
using UnityEngine;


public static class CVal {

	//========================================================================
	//!< アドレス
	public static readonly string URL_DEV = "http://203.0.113.10/";
	public static readonly string URL_DEV_RESOURCE ="http://203.0.113.10:9000/";
	public static readonly string URL_STG = "http://stg.api.service.example/";
	public static readonly string URL_STG_RESOURCE = "http://stg.api.service.example/asset/";
	public static readonly string URL_RALTETOR = string.Empty;
	public static readonly string URL_RALTARA = string.Empty;

	public static readonly string URL_RVW = "https://demand.api.service.example/";
	public static readonly string URL_RVW_RESOURCE = "https://demand.api.service.example/asset/";

	public static readonly string URL_REL = "https://api.service.example/";
	public static readonly string URL_REL_RESOURCE = "https://api.service.example/asset/";

    /// <summary>
    /// Unlike the readonly constants, these two are assignable; until something reassigns them
    /// every reader gets the release API and asset hosts, and changing one without the other would
    /// point API calls and asset downloads at different environments.
    /// </summary>
    public static string URL = URL_REL;
    public static string URL_RESOURCE = URL_REL_RESOURCE;
    //========================================================================

    //リリース用PhotonKeyword
	public static readonly string PhotonGameVersion = "P-Train@1.2.0";		//!< GameVersion

    /// <summary>
    /// Starts equal to PhotonGameVersion but is assignable, so at runtime it may differ while
    /// PhotonGameVersion stays fixed.
    /// </summary>
    public static string PhotonKeyword = PhotonGameVersion;

	/// <summary>
	/// 拡張定義のID (GetStaminaExtensionsData): 1 and 2, the IC and item stamina recoveries, are
	/// cServerConnectManager.StaminaExtension; the train slot extension follows them.
	/// </summary>
	public enum eStaminaExtension {
		Card = 3,	// 列車の所持枠
	}
    
    //========================================================================

    // 接続先URLベースURL
    public static string URL_BASE_URL = string.Empty;

	//!< WebView用HTMLパス
	public static readonly string WEBVIEW_ROOT = "webview/help_20160720/";
	/// <summary>
	/// Static fields initialize in textual order, so every WV_ entry depends on WEBVIEW_ROOT being
	/// declared above it; if it came later it would still be null when these run and each entry
	/// would be just its suffix.
	/// </summary>
	public static readonly string WV_RULE_TITLE_URL	= WEBVIEW_ROOT + "rule/rule_title.html";
	public static readonly string WV_NOTICE			= WEBVIEW_ROOT + "notice/index.html";
	public static readonly string WV_EVENT_NOTICE_URL	= WEBVIEW_ROOT + "event/index.php";
	public static readonly string WV_RANKING_BONUS_URL	= WEBVIEW_ROOT + "event/ranking_bonus.php";
	public static readonly string WV_HELP_URL		= WEBVIEW_ROOT + "index.html";
	public static readonly string WV_GACHA_ODDS_URL	= WEBVIEW_ROOT + "gacha/odds.php";
	public static readonly string WV_RANKING_EXPLAIN = WEBVIEW_ROOT + "ranking/explain.php";
	public static readonly string WV_RULE_URL		= WEBVIEW_ROOT + "rule/index.html";
	public static readonly string WV_EV_RANKING		= WEBVIEW_ROOT + "event/result.php";
	public static readonly string WV_KOIYAMAGATA_URL	= WEBVIEW_ROOT + "new_entry/chizu/campaign.php";
	public static readonly string WV_FILEGET_URL	= WEBVIEW_ROOT + "campaign/170106/";
	public static readonly string WV_LOGINBONUS_URL	= WEBVIEW_ROOT + "/login_bonus/"; 
	public static readonly string WV_RANKINGBONUS_URL	= WEBVIEW_ROOT + "ranking/bonus.php"; 
	public static readonly string WV_EVENTRANKING= WEBVIEW_ROOT + "ranking/event/record.php";
	public static readonly string WV_SONARINFO		= WEBVIEW_ROOT + "gps/index.php";
	public static readonly string WV_ADVERTISING	= WEBVIEW_ROOT + "/advertising/";
	public static readonly string WV_DM_URL			= WEBVIEW_ROOT + "/directmessage/";

	/// <summary>
	/// Ends in an empty cardid= value, so it becomes a full page path only once an ID is appended,
	/// e.g. 1234 gives ...card/detail.php?cardid=1234.
	/// </summary>
	public static readonly string WV_PRESENT_TRAIN		= WEBVIEW_ROOT + "card/detail.php?cardid=";

	public static readonly string WV_HELP_EDITMAP		= WEBVIEW_ROOT + "/directmessage/";
	public static readonly string WV_HELP_GARAGE1		= WEBVIEW_ROOT + "/directmessage/";
	public static readonly string WV_HELP_GARAGE2		= WEBVIEW_ROOT + "/directmessage/";
	public static readonly string WV_HELP_GARAGE3		= WEBVIEW_ROOT + "/directmessage/";
	/// <summary>
	/// These four share the help/ path and differ only in their query string.
	/// </summary>
	public static readonly string WV_HELP_REMODELING		= WEBVIEW_ROOT + "help/?remodeling";
	public static readonly string WV_HELP_SYNTHESIS		= WEBVIEW_ROOT + "help/?synthesis";
	public static readonly string WV_HELP_LAYOUT		= WEBVIEW_ROOT + "help/?layout";
	public static readonly string WV_HELP_PLATINUM_RANK	= WEBVIEW_ROOT + "help/?platinumRank";
	/// <summary>
	/// The os_type=1 query value is fixed in the string, so it is the same whatever platform is
	/// running.
	/// </summary>
	public static readonly string WV_FORM_URL = WEBVIEW_ROOT + "form/form.php?os_type=1";
	public static readonly string WV_LAWS = WEBVIEW_ROOT + "laws/index.php?os_type=1";

	//!< 公式サイトURL
	public static readonly string WEB_OFFICIAL		= "http://www.service.example/";

	//!< SwtichAppID
	public static readonly long SWITCH_APP_ID = 0L; // placeholder
}

public static class ToVal {
	/// <summary>
	/// Matching is exact and case-sensitive; any other key, such as "android", "Standalone" or
	/// null, falls through to AVal.OS.None.
	/// </summary>
	public static AVal.OS OS( string key ) {
		switch( key ) {
		case "Android":	return AVal.OS.Android;
		case "iOS":		return AVal.OS.iOS;
		case "Switch":	return AVal.OS.Switch;
		}

		return AVal.OS.None;
	}
}

//!< アプリケーション情報
public static class APPLICATION {
	public const string PLATFORM_Android		= "Android";
	public const string PLATFORM_iOS			= "iOS";
	public const string PLATFORM_Standalone		= "Standalone";
	public const string PLATFORM_None			= "None";
	public const string PLATFORM_Switch			= "Switch";

	/// <summary>
	/// Returns the Android name on every build, so ToVal.OS(platform) always yields
	/// AVal.OS.Android.
	/// </summary>
	public static string platform	{ get { return PLATFORM_Android; } }
}
