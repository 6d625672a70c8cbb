using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using UnityEngine;
using Library.DesignPattern;
using LitJson;
#if UNITY_IOS
using ExternalLib.LitJson;
#endif

/// <summary>
/// サーバー通信用のクラス.
/// </summary>
public partial class cServerConnectManager : cSingleton<cServerConnectManager>
{
		public sealed partial class cReceiveGetMasterConvertStationMedals
		{
				public string message { get; private set; }

				public int num { get; private set; }

				public cConvertStationMedals[] data { get; private set; }
		}
		
		public sealed class cReceiveGetMasterCardSkills
		{
				public cReceiveGetMasterCardSkills () {}
		
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
				
				public int num { get; private set; }
				public cCardSkills[] data { get; private set; }
		}
	
		public sealed class cReceiveGetMasterEventRarities
		{
				public cReceiveGetMasterEventRarities () {}
		
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
		
				public int num { get; private set; }
				public cEventRarities[] data { get; private set; }
		}
	
		public sealed class cReceiveGetMasterEventMissions
		{
				public cReceiveGetMasterEventMissions () {}
		
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
		
				public int num { get; private set; }
				public cEventMissions[] data { get; private set; }
		}
	
		public sealed class cReceiveGetMasterPartsShops
		{
				public cReceiveGetMasterPartsShops () {}
		
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
		
				public int num { get; private set; }
				public cPartsShops[] data { get; private set; }
		}
	
		public sealed class cReceiveGetMasterHomeLayoutPartsTypes
		{
				public cReceiveGetMasterHomeLayoutPartsTypes () {}

				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }

				public int num { get; private set; }
				public cHomeLayoutPartsTypes[] data { get; private set; }
		}
	
		public sealed class cReceiveGetMasterHomeLayoutParts
		{
				public cReceiveGetMasterHomeLayoutParts () {}

				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }

				public int num { get; private set; }
				public cHomeLayoutParts[] data { get; private set; }
		}
	
		public sealed class cReceiveGetMasterCardEvolutions
		{
				public cReceiveGetMasterCardEvolutions () {}

				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }

				public int num { get; private set; }
				public cCardEvolutions[] data { get; private set; }
		}
	
		public sealed class cReceiveCardEvolution
		{
				public cReceiveCardEvolution () {}

				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }

				public int num { get; private set; }
				public cTrainCardDataEvo train_card_data { get; private set; }
		}
	
		public sealed class cReceiveGetMasterSonarGroupPoints
		{
				public cReceiveGetMasterSonarGroupPoints () {}
				
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
				
				public int num { get; private set; }
				public cSonarGroupPoints[] data { get; private set; }
		}
		
		public sealed class cReceiveGetMasterSonarGroups
		{
				public cReceiveGetMasterSonarGroups () {}
		
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
		
				public int num { get; private set; }
				public cSonarGroups[] data { get; private set; }
		}
		
		public sealed class cReceiveGetMasterSonarMenus
		{
				public cReceiveGetMasterSonarMenus () {}
		
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
		
				public int num { get; private set; }
				public cSonarMenus[] data { get; private set; }
		}
		
		public sealed class cReceiveGetMasterSonarPoints
		{
				public cReceiveGetMasterSonarPoints () {}
		
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
		
				public int num { get; private set; }
				public cSonarPoints[] data { get; private set; }
		}
	
		public sealed class cReceiveGetMasterEventBaits
		{
				public cReceiveGetMasterEventBaits () {}
		
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
				
				public int num { get; private set; }
				public cEventBaits[] data { get; private set; }
		}
		
		public sealed class cReceiveGetMasterSonarEvents
		{
				public cReceiveGetMasterSonarEvents () {}
		
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
		
				public int num { get; private set; }
				public cSonarEvents[] data { get; private set; }
		}
	
		public sealed class cReceiveGetMasterTargetItemRarities
		{
				public cReceiveGetMasterTargetItemRarities () {}

				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }

				public int num { get; private set; }
				public cTargetItemRarities[] data { get; private set; }
		}
		
		public sealed class cReceiveGetMasterChallengeMissionStations
		{
				public cReceiveGetMasterChallengeMissionStations () {}

				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }

				public int num { get; private set; }
				public cChallengeMissionStations[] data { get; private set; }
		}
		
		public sealed class cReceiveGetMasterChallengeMissionAreas
		{
				public cReceiveGetMasterChallengeMissionAreas () {}

				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }

				public int num { get; private set; }
				public cChallengeMissionAreas[] data { get; private set; }
		}
		
		public sealed class cReceiveGetMasterTrips
		{
				public cReceiveGetMasterTrips () {}
		
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
		
				public int num { get; private set; }
				public cTrips[] data { get; private set; }
		}
	
		public sealed class cReceiveGetAssetBundleInfo
		{
				public cAppInfo Android { get; private set; }

				public cAppInfo iOS { get; private set; }
		
				public cAppInfo Switch { get; private set; }

				public long master_update { get; set; }

				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }

				public class cAssetBundleInfo
				{
						public string url { get; set; }
						public string version { get; set; }
				}

				public cAssetBundleInfo[] asset_bundle_data { get; set; }
		}

		public sealed class citem_data
		{
				public citem_data ()
				{
						item_id = 0;
						item_type = 0;
						item_num = 0;
						item_name = string.Empty;
				}

				public int item_id { get; set; }
				public int item_type { get; set; }
				public int item_num { get; set; }
				public string item_name { get; set; }
		}

		public sealed class cReceivePaymentGoogle
		{
				public cReceivePaymentGoogle () {}
		
				public cAppInfo Android { get; private set; }
		
				public cAppInfo iOS { get; private set; }
		
				public cAppInfo Switch { get; private set; }
		
				public long master_update { get; private set; }

				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
		
				public int point { get; private set; }
				public int icoca { get; private set; }
				public int free_icoca { get; private set; }

				public citem_data[] item_data { get; private set; }

				public int coin { get; private set; }
			
				public string item_name { get; private set; }		
		}

		public sealed class cReceivePaymentApple
		{
				public cReceivePaymentApple () {}
		
				public cAppInfo Android { get; private set; }
		
				public cAppInfo iOS { get; private set; }
		
				public cAppInfo Switch { get; private set; }
		
				public long master_update { get; private set; }
		
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
		
				public int point { get; private set; }
				public int icoca { get; private set; }
				public int free_icoca { get; private set; }

				public citem_data[] item_data { get; private set; }

				public int coin { get; private set; }

				public string item_name { get; private set; }
		}

		public sealed class cReceiveGetMstStartStations
		{
				public cReceiveGetMstStartStations () {}
		
				public cAppInfo Android { get; private set; }
		
				public cAppInfo iOS { get; private set; }
		
				public cAppInfo Switch { get; private set; }
		
				public long master_update { get; private set; }

				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }

				public cGetStartStations[] data { get; private set; }
		}
	
		public sealed class cReceiveGetMstDestinationStations
		{
				public cReceiveGetMstDestinationStations () {}
		
				public cAppInfo Android { get; private set; }
		
				public cAppInfo iOS { get; private set; }
		
				public cAppInfo Switch { get; private set; }
		
				public long master_update { get; private set; }

				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }

				public cGetStartStations[] data { get; private set; }
		}

		public class cReceiveMultiStart
		{
				public cReceiveMultiStart () {}
		
				public cAppInfo Android { get; private set; }
		
				public cAppInfo iOS { get; private set; }
		
				public cAppInfo Switch { get; private set; }
		
				public long master_update { get; private set; }

				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }

				public string current_time { get; private set; }

				public int day_type { get; private set; }

				public int stamina;
				public string stamina_end_time;
		}

		public class cMstCommons
		{
				public int id;
				public string name;
				public string value;
				public string created_at;
				public string updated_at;
		}
	
		public class cReceiveGetMstCommons
		{
				public cReceiveGetMstCommons () {}
		
				public cAppInfo Android { get; private set; }
		
				public cAppInfo iOS { get; private set; }
		
				public cAppInfo Switch { get; private set; }
		
				public long master_update { get; private set; }
		
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
		
				public string current_time { get; private set; }
		
				public int day_type { get; private set; }
		
				public cMstCommons[] data { get; private set; }
		}

		public class cReceiveGetUserWeekHistory
		{
				public cReceiveGetUserWeekHistory () {}
		
				public cAppInfo Android { get; private set; }
		
				public cAppInfo iOS { get; private set; }
		
				public cAppInfo Switch { get; private set; }
		
				public long master_update { get; private set; }
		
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
		
				public string current_time { get; private set; }
		
				public int day_type { get; private set; }
		
				public int user_week_history_num { get; private set; }
		
				public class cWeekHistory
				{
						public cWeekHistory () {}

						public int type { get; private set; }
						public int value { get; private set; }
						public string created_at { get; private set; }
				}
		
				public cWeekHistory[] user_week_history_data { get; private set; }
		
				public int user_total_history_num { get; private set; }
		
				public class cTotalHistory
				{
						public cTotalHistory () {}
						
						public int type { get; private set; }
						public int value { get; private set; }
						public int rank { get; private set; }
						public int friend_rank { get; private set; }
				}
		
				public cTotalHistory[] user_total_history_data { get; private set; }
		}

		public class cMstMaterials
		{
				public int id;
				public int material_id;
				public int item_id;
				public string created_at;
				public string updated_at;
		}
	
		public class cReceiveGetMstMaterials
		{
				public cReceiveGetMstMaterials () {}
		
				public cAppInfo Android { get; private set; }
		
				public cAppInfo iOS { get; private set; }
		
				public cAppInfo Switch { get; private set; }
		
				public long master_update { get; private set; }
		
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
		
				public string current_time { get; private set; }
		
				public int day_type { get; private set; }
		
				public cMstMaterials[] data { get; private set; }
		}

		public class cMstStamps
		{
				public int id;
				public int image_id;
				public string created_at;
				public string updated_at;
		}

		public class cReceiveGetMstStamps
		{
				public cReceiveGetMstStamps () {}
		
				public cAppInfo Android { get; private set; }
		
				public cAppInfo iOS { get; private set; }
		
				public cAppInfo Switch { get; private set; }
		
				public long master_update { get; private set; }
		
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
		
				public string current_time { get; private set; }
		
				public int day_type { get; private set; }
		
				public cMstStamps[] data { get; private set; }
		}

		public class cReceiveGetMuseum
		{
				public cReceiveGetMuseum () {}
		
				public cAppInfo Android { get; private set; }
		
				public cAppInfo iOS { get; private set; }
		
				public cAppInfo Switch { get; private set; }
		
				public long master_update { get; private set; }
		
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }

				public string current_time { get; private set; }
		
				public int day_type { get; private set; }
		
				public int card_num { get; private set; }
		
				public int[] card_id { get; private set; }
		}

		public class cReceiveBehaviorLog
		{
				public cReceiveBehaviorLog () {}
		
				public cAppInfo Android { get; private set; }
		
				public cAppInfo iOS { get; private set; }
		
				public cAppInfo Switch { get; private set; }
		
				public long master_update { get; private set; }
		
				public int result { get; private set; }
		
				public string current_time { get; private set; }
		
				public int day_type { get; private set; }
		
				public int code { get; private set; }
				public string message { get; private set; }
		}

		/// <summary>
		/// 	タイトル名誉リスト 受信用クラス.
		/// </summary>
		public sealed class cReceiveTitleHonorList
		{
				public cReceiveTitleHonorList () {}
				
				public cAppInfo Android { get; private set; }
				
				public cAppInfo iOS { get; private set; }
				
				public cAppInfo Switch { get; private set; }
				
				public long master_update { get; private set; }

				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }

				public string current_time { get; private set; }

				public int day_type { get; private set; }

				public cTitleHonorListData[] title_data { get; private set; }

				public int title_num { get; private set; }

				public int title_total { get; private set; }

				public int type { get; private set; }
		}
	
		public sealed class cReceiveTitleHonorReward
		{
				public cReceiveTitleHonorReward () {}
		
				public cAppInfo Android { get; private set; }
				
				public cAppInfo iOS { get; private set; }
				
				public cAppInfo Switch { get; private set; }
				
				public long master_update { get; private set; }
		
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
		
				public string current_time { get; private set; }
		
				public int day_type { get; private set; }

				public cTitleHonorListData title_data { get; private set; }

				public cPresentSaveData[] present_data { get; private set; }

				public int present_num { get; private set; }
		}

		public sealed class cReceiveTitleHonorSetting
		{
				public cReceiveTitleHonorSetting () {}
				
				public cAppInfo Android { get; private set; }
				
				public cAppInfo iOS { get; private set; }
				
				public cAppInfo Switch { get; private set; }
				
				public long master_update { get; private set; }

				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }

				public string current_time { get; private set; }

				public int day_type { get; private set; }
		}

		public class cReceiveGetTravelledRoute
		{
				public cReceiveGetTravelledRoute () {}
		
				public cAppInfo Android { get; private set; }
		
				public cAppInfo iOS { get; private set; }
		
				public cAppInfo Switch { get; private set; }
		
				public long master_update { get; private set; }
		
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
		
				public string current_time { get; private set; }
		
				public int day_type { get; private set; }
		
				public int route_num { get; private set; }
		
				public class cRoute
				{
						public cRoute () {}

						public int route_id { get; private set; }
						public string station_ids { get; private set; }
						public int new_flag { get; private set; }
						public int travelled_flag { get; private set; }
				}
		
				public cRoute[] route_data { get; private set; }
		}

		public class cReceiveGetStoryInfo
		{
				public cReceiveGetStoryInfo () {}
		
				public cAppInfo Android { get; private set; }
		
				public cAppInfo iOS { get; private set; }
		
				public cAppInfo Switch { get; private set; }
		
				public long master_update { get; private set; }
		
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
		
				public string current_time { get; private set; }
		
				public int day_type { get; private set; }
		
				public int scenario_num { get; private set; }
		
				public int[] scenario_id_list { get; private set; }
		}

		public class cReceiveStoryRead
		{
				public cReceiveStoryRead () {}
		
				public cAppInfo Android { get; private set; }
		
				public cAppInfo iOS { get; private set; }
		
				public cAppInfo Switch { get; private set; }
		
				public long master_update { get; private set; }
		
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
		
				public string current_time { get; private set; }
		
				public int day_type { get; private set; }
		}
	
		public class cReceiveConvartMedal
		{
				public cReceiveConvartMedal () {}
		
				public cAppInfo Android { get; private set; }
				
				public cAppInfo iOS { get; private set; }
				
				public long master_update { get; private set; }
				
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
				
				public string current_time { get; private set; }
				
				public int day_type { get; private set; }

				public cUserInfo user_data { get; private set; }

				public int item_num { get; private set; }

				public cReceiveGetItem.cGetItemData[] item_data { get; private set; }
		}

		public class cReceiveEventPresentGet
		{
				public cReceiveEventPresentGet () {}
				
				public cAppInfo Android { get; private set; }
				
				public cAppInfo iOS { get; private set; }
				
				public long master_update { get; private set; }
				
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
				
				public string current_time { get; private set; }
				
				public int day_type { get; private set; }	
		}
	
		public class cReceivePresentDistribution
		{
				public cReceivePresentDistribution () {}

				public cAppInfo Android { get; private set; }
				
				public cAppInfo iOS { get; private set; }

				public long master_update { get; private set; }
				
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
				
				public string current_time { get; private set; }
				
				public int day_type { get; private set; }
			
				public cReceiveGetItem.cGetItemData[] present_data { get; private set; }
		}

		public class cReceiveEventPointGet
		{
				public cReceiveEventPointGet () {}
		
				public cAppInfo Android { get; private set; }
				
				public cAppInfo iOS { get; private set; }
				
				public long master_update { get; private set; }
				
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
				
				public string current_time { get; private set; }
				
				public int day_type { get; private set; }	
		}
	
		public class cReceiveCardLock
		{
				public cReceiveCardLock () {}
		
				public cAppInfo Android { get; private set; }
		
				public cAppInfo iOS { get; private set; }
		
				public cAppInfo Switch { get; private set; }
		
				public long master_update { get; private set; }
		
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
				
				public string current_time { get; private set; }
				
				public int day_type { get; private set; }
		}
	
		public class cSonarMenuList
		{
				public cSonarMenuList () {}
		
				public int id { get; private set; }
				public int complete_flag { get; private set; }
		}
		
		public class cSonarGroupList
		{
				public cSonarGroupList () {}
		
				public int id { get; private set; }
				public string expired_date { get; private set; }
				public int complete_flag { get; private set; }
		}
	
		public class cSonarPointList
		{
				public cSonarPointList () {}
		
				public int id { get; private set; }
				public string last_get_time { get; private set; }
		}
	
		public sealed class cReceiveSonarGet
		{
				public cReceiveSonarGet () {}
		
				public cAppInfo Android { get; private set; }
				
				public cAppInfo iOS { get; private set; }
				
				public long master_update { get; private set; }
				
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
				
				public string current_time { get; private set; }
				
				public int day_type { get; private set; }
				
				public cSonarMenuList[] sonar_menu_list { get; private set; }
				
				public cSonarGroupList[] sonar_group_list { get; private set; }
	
				public cSonarPointList[] sonar_point_list { get; private set; }
	
				public int[] event_sonar_data_list { get; private set; }
		}
		
		public sealed class cReceiveSonarUpdate
		{
				public cReceiveSonarUpdate () {}

				public cAppInfo Android { get; private set; }

				public cAppInfo iOS { get; private set; }
		
				public cAppInfo Switch { get; private set; }

				public long master_update { get; private set; }

				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }

				public string current_time { get; private set; }

				public int day_type { get; private set; }

				public citem_data[] get_item_list { get; private set; }

				public citem_data[] complete_item_list { get; private set; }

				public cUserInfo user_data { get; private set; }
		}
	
		public sealed class cReceiveSonarEventUpdate
		{
				public cReceiveSonarEventUpdate () {}
		
				public cAppInfo Android { get; private set; }
				
				public cAppInfo iOS { get; private set; }
		
				public cAppInfo Switch { get; private set; }
				
				public long master_update { get; private set; }

				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }

				public string current_time { get; private set; }

				public int day_type { get; private set; }

				public citem_data[] get_item_list { get; private set; }
		}

		public sealed class cReceivePaymentProcessSwitch
		{
				public cReceivePaymentProcessSwitch () {}
		
				public cAppInfo Android { get; private set; }
				
				public cAppInfo iOS { get; private set; }
		
				public cAppInfo Switch { get; private set; }
		
				public long master_update { get; private set; }
		
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
		
				public string current_time { get; private set; }
				
				public int day_type { get; private set; }

				public int point { get; private set; }
				public int icoca { get; private set; }
				public int free_icoca { get; private set; }

				public citem_data[] item_data { get; set; }
				public citem_data[] add_item_data { get; set; }

				public int coin { get; private set; }	
				public int add_icoca { get; private set; }
				public int add_free_icoca { get; private set; }
				public int add_coin { get; private set; }
		}

		public class cAdvertisingData
		{
				public cAdvertisingData () {}
				
				public int advertising_id { get; private set; }
				public int once_flag { get; private set; }
		}
		
		public sealed class cReceiveAdvertisingGet
		{
				public cReceiveAdvertisingGet () {}
				
				public cAppInfo Android { get; private set; }
				
				public cAppInfo iOS { get; private set; }
		
				public cAppInfo Switch { get; private set; }
		
				public long master_update { get; private set; }
				
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }
				
				public string current_time { get; private set; }
				
				public int day_type { get; private set; }
		
				public int advertising_num { get; private set; }
				public cAdvertisingData[] advertising_data { get; private set; }
		}

		public class cDirectMessageData
		{
				public cDirectMessageData () {}
				
				public int dm_id { get; private set; }
				public int status { get; private set; }
				public string title{ get; private set; }
				public string start_at{ get; private set; }
				public string expire_at{ get; private set; }
				public string end_at{ get; private set; }
				public int present_group_id { get; private set; }
		}

		public sealed class cReceiveCheckDirectMessage
		{
				public cReceiveCheckDirectMessage () {}
				
				public cAppInfo Android { get; private set; }
				
				public cAppInfo iOS { get; private set; }
		
				public cAppInfo Switch { get; private set; }
		
				public long master_update { get; private set; }
				
				public int result { get; private set; }
				public int code { get; private set; }
				public string message { get; private set; }

				public string current_time { get; private set; }
				
				public int day_type { get; private set; }
		
				public int dm_num { get; private set; }
				public cDirectMessageData[] dm_data { get; private set; }
		}
		
		public sealed partial class cReceiveOpenDirectMessage
		{
				public cReceiveOpenDirectMessage () {}

				public cAppInfo Android { get; private set; }
				
				public cAppInfo iOS { get; private set; }
		
				public cAppInfo Switch { get; private set; }
		}
}
