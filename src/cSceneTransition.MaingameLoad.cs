/*
 * Runs the main-game asset load as a step that is polled repeatedly and returns true only when it
 * is finished. On its first pass it clears the load counters and queues many assets with
 * cSystem.ObjPoolMgr: animator controllers, prefabs, materials, textures, one prefab per map and
 * one CSV per map. It then records the manager's outstanding LoadCount as the total. Each later
 * pass reads LoadCount again and passes the total to AddConnectValue whenever the count has
 * changed. Once the count reaches zero, the pass clears m_ConnectInfo, sets m_NowCoroutineId to -1
 * and raises cSystem.m_GameDataLoadFlag.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Library.Common;
/// <summary>遷移.</summary>
public partial class cSceneTransition : cScene {

	//==================================
	// 遷移
	//==================================
	/// <summary>M_GAME共通ロード.</summary>
	bool Action_LoadMaingameCommon ()
	{
		// Finishing routine for the polling branch: it runs only once LoadCount has dropped to
		// zero, and its true result tells the caller the step is done.
		Func<bool> endCoroutine = () => {
			// Sends the final progress update with the recorded total; when nothing was queued the
			// total is 0, so 1 is passed instead and a zero total never reaches AddConnectValue.
			AddConnectValue(true, m_LoadCountMax == 0f ? 1f : m_LoadCountMax);
			m_ConnectInfo.Reset();
			m_NowCoroutineId = -1;
			// The global flag is raised only here, after the outstanding count has reached zero,
			// so anything reading cSystem.m_GameDataLoadFlag sees it set only after this load
			// completes.
			cSystem.m_GameDataLoadFlag = true;
			return true;
		};

		// The setup block below runs only when IsFirstActionCoroutine reports true for the current
		// coroutine id; every other call takes this polling branch and queues nothing.
		if(!IsFirstActionCoroutine(m_NowCoroutineId)){

			// LoadCount reaching zero is the only completion test, so if every queued asset has
			// loaded before the first poll, the step ends on that poll.
			if(cSystem.ObjPoolMgr.LoadCount==0){return endCoroutine();}
			// Progress is pushed only when the outstanding count differs from the last one seen;
			// with 150 queued, polls seeing 150, 150, 148 report on the first 150 and on 148.
			// Because m_LoadCountOld starts at 0, the first poll with loads left always reports.
			if(cSystem.ObjPoolMgr.LoadCount!=m_LoadCountOld){ AddConnectValue(false, m_LoadCountMax); m_LoadCountOld = cSystem.ObjPoolMgr.LoadCount; }
			// Returning false keeps the caller polling.
			return false;

		}

			//外部初期化.
			m_LoadCount = 0;
			// Counters are zeroed before anything is queued, so values from an earlier run cannot
			// leak into this run's progress figures.
			m_LoadCountOld = 0;
			m_LoadCountMax = 0;
					
			//★.
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "text_loading", typeof(RuntimeAnimatorController));
			// Animator controllers are queued without a callback, so they are only loaded into the
			// pool and no object is created from them here.
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "loading", typeof(RuntimeAnimatorController));
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "deckselect", typeof(RuntimeAnimatorController));
			//★サウンド.
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "mission_failure", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			// Prefabs from here on are queued with a callback that calls CreateGameObject on the
			// pool entry the manager hands back, so each one produces an instance as well as the
			// loaded asset.
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "mission_success", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "card_release", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "card_switch", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "coin_down", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "coin_up", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "event_bad", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "event_good", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "gameend", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "gamestart", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "point_up_01", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "point_up_02", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "point_up_03", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "point_up_04", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "ranking", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "roulette_num", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "stamina_down", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "stamina_up", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "station_01", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "station_02", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "station_03", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "turn_btn", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "victory", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			//★.
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "arrow", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "coin_gold", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "coin_silver", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "coin_bronze", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "coin_platinum", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "Pbox_G", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "Pbox_S", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "Pbox_R", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "Pbox", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "Pbox_G_ALL", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "item_get", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
            // Entries in this block share the scene/s_m_init path and differ only by asset name. A
            // new asset needs one more line in the same pattern, and it is counted automatically
            // because LoadCount is read after all registrations.
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "Pass_IN", typeof(GameObject), false, (objPoolData) => { objPoolData.CreateGameObject(); });
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "Pass_Loop", typeof(GameObject), false, (objPoolData) => { objPoolData.CreateGameObject(); });
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "Pass_OUT", typeof(GameObject), false, (objPoolData) => { objPoolData.CreateGameObject(); });
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "Pass_B", typeof(GameObject), false, (objPoolData) => { objPoolData.CreateGameObject(); });
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "Pass_S", typeof(GameObject), false, (objPoolData) => { objPoolData.CreateGameObject(); });
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "Pass_G", typeof(GameObject), false, (objPoolData) => { objPoolData.CreateGameObject(); });
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "ev_Valentine_chara_0_get", typeof(GameObject), false, (objPoolData) => { objPoolData.CreateGameObject(); });
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "ev_Valentine_chara_0_loop", typeof(GameObject), false, (objPoolData) => { objPoolData.CreateGameObject(); });
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "ev_Valentine_chara_1_get", typeof(GameObject), false, (objPoolData) => { objPoolData.CreateGameObject(); });
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "ev_Valentine_chara_1_loop", typeof(GameObject), false, (objPoolData) => { objPoolData.CreateGameObject(); });
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "ev_Valentine_chara_2_get", typeof(GameObject), false, (objPoolData) => { objPoolData.CreateGameObject(); });
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "ev_Valentine_chara_2_loop", typeof(GameObject), false, (objPoolData) => { objPoolData.CreateGameObject(); });
			//★パックマンオブジェクト.
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "pacman_esa", typeof(GameObject), false, (objPoolData) => { objPoolData.CreateGameObject(); });
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "pacman_power", typeof(GameObject), false, (objPoolData) => { objPoolData.CreateGameObject(); });
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "pacman_fruitsget", typeof(GameObject), false, (objPoolData) => { objPoolData.CreateGameObject(); });
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "pacman_lost", typeof(GameObject), false, (objPoolData) => { objPoolData.CreateGameObject(); });
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "pacman_powerget", typeof(GameObject), false, (objPoolData) => { objPoolData.CreateGameObject(); });
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "p_apple", typeof(GameObject), false, (objPoolData) => { objPoolData.CreateGameObject(); });
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "p_cherry", typeof(GameObject), false, (objPoolData) => { objPoolData.CreateGameObject(); });
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "p_melon", typeof(GameObject), false, (objPoolData) => { objPoolData.CreateGameObject(); });
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "p_orange", typeof(GameObject), false, (objPoolData) => { objPoolData.CreateGameObject(); });
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "p_strawberry", typeof(GameObject), false, (objPoolData) => { objPoolData.CreateGameObject(); });
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "coin_get", typeof(GameObject), false, (objPoolData) => { objPoolData.CreateGameObject(); });
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "coin_S_loop", typeof(GameObject), false, (objPoolData) => { objPoolData.CreateGameObject(); });
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "coin_M_loop", typeof(GameObject), false, (objPoolData) => { objPoolData.CreateGameObject(); });
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "coin_L_loop", typeof(GameObject), false, (objPoolData) => { objPoolData.CreateGameObject(); });

			//★エフェクト.
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_l_init", "ef_circle_01", typeof(Material));
			// Effect materials come from scene/s_l_init rather than scene/s_m_init and are queued
			// without a callback.
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_l_init", "ef_circle_02", typeof(Material));
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_l_init", "ef_kira_01", typeof(Material));

			// The suffix comes from the saved map type: Low gives _low, High gives _high, and any
			// other map type leaves the prefab names unsuffixed.
			string k_mapType = "";
			switch(cSystem.PrefMgr.SaveData.MapType)
			{	case(cnxDefine.eMapType.Low):k_mapType = "_low";break;
				case(cnxDefine.eMapType.High):k_mapType = "_high";break;
			}
			string k_path = "";

			k_path = "combinemap/";
			// Map numbers run from 1 through MAP_MAX inclusive, with one prefab per map.
			for(int i=1; i<=MAP_MAX;i++)
			{
				
				// ToString("00") pads to two digits, so map 3 with the High setting yields
				// mapdata_03_high; numbers of 100 or more keep all their digits.
				string name = "mapdata_"+ i.ToString("00") + k_mapType;
				// The asset name is appended to the folder to form the load path, so that example
				// loads combinemap/mapdata_03_high under the asset name mapdata_03_high.
				cSystem.ObjPoolMgr.SetObjectPool(k_path + name, name, typeof(GameObject),false, (objPoolData)=>{objPoolData.CreateGameObject();});
	
			}

			//マップデータ読み込み
			for(int i=1;  i<=MAP_MAX;i++ ){

				string path = "maingame/csv";
				// CSV names use the same two-digit padding but never take the map-type suffix, so
				// one CSV per map serves every map type.
				string name = "mapdata_" + string.Format("{0:00}",i);
				// The callback reads only objPoolData and never the loop variable, so each
				// registration works on its own file whenever its load completes.
				cSystem.ObjPoolMgr.SetObjectPool(path, name, typeof(TextAsset),false, (objPoolData)=>{
					// A null entry or a failed TextAsset load ends the callback without
					// registering any dictionary for that map; the second case also logs a warning
					// naming the asset.
					if(objPoolData == null) { return; }
					TextAsset loadData = objPoolData.GetLoadData<TextAsset>();
					if(loadData == null) { Debug.LogWarning("CSVデータの読み込みに失敗しました。 CSV:" + objPoolData.AssetName); return; }

					int id = 0;
					int.TryParse(objPoolData.AssetName.Replace("mapdata_", string.Empty), out id);

					string[] memberName = null;
					// Maps a column index to the integer found in that column.
					Dictionary<int, int> test = new Dictionary<int, int>();

					System.IO.StringReader reader = new System.IO.StringReader(loadData.text);	    
				    // Peek returns -1 at the end of the text, so the loop reads every line. Each
				    // split replaces memberName, so only the fields of the last line remain when
				    // the loop ends.
				    while (reader.Peek() > -1) {
					     string line = reader.ReadLine();
									
						// 1行をカンマ区切りで分割する
						memberName = (line.Split(','));
						
					}
					// memberName stays null when the text has no lines, and an empty dictionary is
					// still registered in that case.
					if(memberName != null)
					{
						for(int index=0; index < memberName.Length; index++){
							int image_num;
							// Fields that are not integers are skipped and leave a gap in the
							// keys: a last line of 4,,9 gives {0:4, 2:9}.
							if(int.TryParse(memberName[index], out image_num)){
								test[index] = image_num;
							}

						}	
					}

					// Registers the parsed dictionary with the pool manager, wrapped in an object
					// array and keyed by the CSV's asset name instead of a load path, with the
					// final flag set to true.
					cSystem.ObjPoolMgr.SetObjectPool(new object[] { test }, objPoolData.AssetName, null, null, null, null, null, true);

				});

			}

			//★カード演出.
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "card_exp", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "card_Lexp", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "card_Sexp", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});

			//★漏れ、見落としのないように常時読み込んでくひつようのあるやつ
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "noentry", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			// These prefabs follow the same path and CreateGameObject callback pattern as the
			// other scene/s_m_init prefabs, so they add to LoadCount the same way.
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "omake", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "score_in", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "score_out", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});

			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "speed_up_1", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "speed_up_2", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "speed_up_3", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});

			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "tra_change_end_C", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "tra_change_loop_C", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "warp_in", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "warp_out", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "cardskill", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});
			//★コイン振りまく用カウント読み込み用
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "coin_fall", typeof(GameObject), false, (objPoolData)=>{objPoolData.CreateGameObject();});

			//★おまけ時用、数字テクスチャ
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "omake_num_p1", typeof(Texture));
			// The ten omake_num_p textures are queued as Texture with no callback, so nothing is
			// instantiated from them here.
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "omake_num_p2", typeof(Texture));
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "omake_num_p3", typeof(Texture));
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "omake_num_p4", typeof(Texture));
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "omake_num_p5", typeof(Texture));
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "omake_num_p6", typeof(Texture));
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "omake_num_p7", typeof(Texture));
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "omake_num_p8", typeof(Texture));
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "omake_num_p9", typeof(Texture));
			cSystem.ObjPoolMgr.SetObjectPool("scene/s_m_init", "omake_num_p10", typeof(Texture));
			// The player character folder is registered with a null asset name, null type and no
			// callback; every other entry in this method names a single asset.
			cSystem.ObjPoolMgr.SetObjectPool("Prefab/Character/Player", null, null, null, null, null, false);

		// LoadCount is read only after every registration above, so it becomes the total that both
		// the progress reports and the final update use.
		m_LoadCountMax = cSystem.ObjPoolMgr.LoadCount;
		// The setup pass always returns false, so completion is detected on a later poll even when
		// nothing was queued.
		return false;
	}
}
