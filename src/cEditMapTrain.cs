/*
 * Drives one train of up to three cars over rail pieces placed on a grid in the map editor. It
 * fades the train in when it starts, and fades it out and resets it when it leaves the track,
 * meets a piece it cannot enter, or runs too long. Each Update adjusts m_speed, either from the
 * tilt of a controller object when one exists or by easing toward a target set through
 * speedChange. It then moves the lead car, maps its position to a grid cell and matches that cell
 * against tagged rail objects to start curves, station stops or a stop. A probe one cell ahead
 * decides whether the track goes on, the lead car turns during curves, and the other cars chase
 * the car in front. The fade and reset go through setTransObject and subInit, while
 * InittrainStation and MasterSpeedChange let other code override the station and speed state.
 */
using UnityEngine;

//----------------------------------
// 列車を表示する　線路等の処理を行う
// 
// 線路のタグをObjectBuilding ローカール変数をm_TrainFront,m_TrainCenter,m_TrainRearに
// 格納し制御させる予定
//
// 20150402 かなり複雑ですが要は一定以上のスピード行きなり変化させるとカクカクするので
// その問題を解消すべくマスコン使用時とキー操作時とで処理を分けて、お互いがお互いに
// 影響が出ない仕組みにしました。また、欠陥もチェック処理により見つけ出し
// カーブ等の処理がなされた状態になるようチェックなども見つけ出しました。
// これで列車運行についての見た目の処理に関して完成とみてます。
//  最後に自分で移動させてるのは列車ではなく列車を制御しているオブジェクトです。
//
//20150604 マスコン操作時の見栄え向上。
//	曲がる時に減速するかわり（他列車に追いつかれることがない
//	加速する条件を減らしました。円滑にできるようになったと思います。
//	同じ駅には１秒以上とまるようになりました。
//	ゲージをあげて（マスコンをあげて）ても減速するように
//	見栄えだけ変更しました。またプレイヤーが最新の軌道があるとこ
//	だと（駅とか）あがったあとに減速するという処理になってしまう
//
//20160706 列車が消えなくなるタイミングを変更
// m_stoptrainCount へ変更
//----------------------------------
public class cEditMapTrain : MonoBehaviour {

	//先頭車両 1314追加
	private GameObject m_TrainFront;
	//2両目車両
	private GameObject m_TrainCenter;
	//末尾車両 1315追加
	private GameObject m_TrainRear;
	//車両ゲームオビジェクト管理配列
	private GameObject[] m_Train;
	//画像制御用
	private int m_Train_num;

	//直前画像制御用
	private int m_sub_x;
	/// <summary>
	/// Together with m_sub_x (both -99 after Awake), this holds the last grid cell whose rail piece
	/// was evaluated, so a piece is evaluated once when the lead car enters its cell, not every
	/// frame; subInit leaves both as they are.
	/// </summary>
	private int m_sub_y;
	//曲がる際に使うカーブ用変数
	private int m_carb_count;
	//曲がる際に回転させなきゃいけない角度（-を入れれば逆回転
	private float m_carb_angle;
	//内部的に使用するカーブ制御用
	private bool m_carb_check;
	//親機である場合かどうか
	public bool m_rail_move;
	//初回もーどがどういったモードか
	public int m_train_type;

	/// <summary>
	/// The rear car's rotation and, in dammyTrainposition, its position pushed one step forward;
	/// both are stored in the follower pass at index 2, used at index 3 to turn the middle car, and
	/// kept across frames.
	/// </summary>
	private Quaternion dammyTrainrotation;
	//モデルの速度設定と停止処理用
	private bool m_rail_touch = true;
	/// <summary>
	/// Speed step used as an index into the curve tables; m_pre_speed_count is the requested step,
	/// kept in 0..2 by speedChange and copied here in key mode, while type-0 rail pieces force both
	/// to 1 and type-1 trains on the map force 3.
	/// </summary>
	private int m_speed_count = 1;
	private int m_pre_speed_count = 1;
	/// <summary>
	/// Distance moved per frame along the forward axis; comparisons use (int)(value*10000), so 0.02
	/// reads as 200 units and 0.0001 is one unit.
	/// </summary>
	private float m_speed = 0.02f;
	private Vector3 dammyTrainposition = Vector3.zero;
	private float m_subspeed = 0.02f;
	/// <summary>
	/// Zero while running; any positive value means the train is stopping, rises by one each frame,
	/// drives the fade-out and triggers the reset at m_stoptrainCount.
	/// </summary>
	private int stop_counter = 0;

	//画像制御用（一時消しになる）
	private int show_counter = 0;
	//駅等、停車処理用
	private bool m_railStationStop = false;
	/// <summary>
	/// Phase of a station stop: 1 is braking, 2 to 59 is waiting, 60 and above is pulling away.
	/// </summary>
	private int m_railStationCount = 0;

	/// <summary>
	/// Frames since the last subInit; at m_killtrainCount a stop starts outside controller mode and
	/// no new station stop is accepted.
	/// </summary>
	private int m_MyselfKillCounter = 0;
	//消える処理時間（同じ位置にいた場合、時間加算終了後に消去（再表示させるには必ず動かさなきゃ行けない
	private const int m_killtrainCount = 3600;
	/// <summary>
	/// Length in frames of both the fade-in and the fade-out; at 9 alpha units per frame, 30 frames
	/// covers 0 to 255.
	/// </summary>
	private const int m_stoptrainCount = 30;

	/// <summary>
	/// Set while a curve runs in controller mode, so the first frame after the curve restores
	/// m_speed from m_subspeed.
	/// </summary>
	private bool m_firstMas;


	// Use this for initialization
	void Awake () {
		m_carb_count = 0;
		m_Train_num = 0;
		m_sub_x = -99;
		m_sub_y = -99;

		// Slots fill in the order Front, Center, Rear and skip missing children, so index 0 is the
		// lead car and m_Train_num is the number of cars found.
		m_Train = new GameObject[3];
		m_Train[0] = null;
		m_Train[1] = null;
		m_Train[2] = null;

		//1314追加
		//先頭車両
		Transform t = this.gameObject.transform.Find("Front");
		m_TrainFront = null;
		if(t) {
			m_TrainFront = t.gameObject;
			m_Train[m_Train_num++] = m_TrainFront;
		}

		//車両選択してわたってきているので
		//なかったら
		t = this.gameObject.transform.Find("Center");
		m_TrainCenter = null;
		if(t) {
			m_TrainCenter = t.gameObject;
			m_Train[m_Train_num++] = m_TrainCenter;
		}

		//末尾車両 1315追加
		t = this.gameObject.transform.Find("Rear");
		m_TrainRear = null;
		if(t) {
			m_TrainRear = t.gameObject;
			m_Train[m_Train_num++] = m_TrainRear;

			// With exactly two cars, one of them Rear, the rear car moves under a new object
			// placed 0.12 behind the root on z and is set 0.12 ahead of it; the new object takes
			// the rear's slot, so the follower code turns and moves the wrapper instead of the
			// car.
			if(m_Train_num == 2){
				//1316追加
				//TrainRearにEmptyオブジェクトをかませて、LocalSpaceを統一し、位置はずれた位置とする
				GameObject emptyObj = new GameObject("Empty");
				emptyObj.transform.parent = this.transform;

				//このレイヤーをTrain3Dにする必要アリ
				emptyObj.layer = t.gameObject.layer;

				//1316後半追加
				//調整
				emptyObj.transform.localPosition = new Vector3(0.0f,0.0f,-0.12f);
				emptyObj.transform.localScale = new Vector3(1f,1f,1f);
				t.gameObject.transform.parent = emptyObj.transform;
				t.gameObject.transform.SetLocalPositionZ(0.12f);
				m_TrainRear = emptyObj;
				m_Train[m_Train_num - 1] = m_TrainRear;
			}
		}

		//透明にしておく処理
		for(int i=0;i<m_Train.Length;i++){
			if(m_Train[i] == null)continue;
			GameObject parentObj = m_Train[i];

			//親機
			Renderer parentRenderer = parentObj.GetComponent<Renderer>();
			if(parentRenderer != null){
				var materials = parentRenderer.materials;
				foreach(var material in materials){
					material.shader = Shader.Find("MineTo/3D/単品/SELNORIA/鏡面反射(透過)");
					material.color = new Color( material.color.r, material.color.g, material.color.b, 0);
				}
				if(m_train_type == 1){
					m_Train[i].layer = LayerMask.NameToLayer("Train3D");
				}
				else{
					m_Train[i].layer = LayerMask.NameToLayer("TransparentFX");
				}
			}

			//親機の子機
			if(parentObj.transform.childCount > 0){
				foreach (Transform child in parentObj.transform){
					if(m_train_type == 1){
						child.gameObject.layer = LayerMask.NameToLayer("Train3D");
					}
					else{
						child.gameObject.layer = LayerMask.NameToLayer("TransparentFX");
					}
					Renderer childRenderer = child.GetComponent<Renderer>();
					// Children named smoke or Particle star01 to star04 keep their materials and
					// only get the layer change.
					if(childRenderer != null && child.name != "smoke" && child.name != "Particle star01" && child.name != "Particle star02" && child.name != "Particle star03" && child.name != "Particle star04"){
						var materials = childRenderer.materials;
						foreach(var material in materials){
							material.shader = Shader.Find("MineTo/3D/単品/SELNORIA/鏡面反射(透過)");
							material.color = new Color( material.color.r, material.color.g, material.color.b, 0);
						}
					}

					//ビームのエフェクト用
					if(child.transform.childCount > 0){
						foreach (Transform child2 in child.gameObject.transform){
							if(m_train_type == 1){
								child2.gameObject.layer = LayerMask.NameToLayer("Train3D");
							}
							else{
								child2.gameObject.layer = LayerMask.NameToLayer("TransparentFX");
							}
							Renderer child2Renderer = child2.GetComponent<Renderer>();
							if(child2Renderer != null && child.name != "smoke" && child.name != "Particle star01" && child.name != "Particle star02" && child.name != "Particle star03" && child.name != "Particle star04"){
								var materials = child2Renderer.materials;
								foreach(var material in materials){
									material.shader = Shader.Find("MineTo/3D/単品/SELNORIA/鏡面反射(透過)");
									material.color = new Color( material.color.r, material.color.g, material.color.b, 0);
								}
							}
						}
					}
				}
			}
		}
	}

	//----------
	//初期ポジション
	//サブの初期化
	//----------
	public void subInit(){
		// Returns the motion, curve, station and fade counters to their start values and speed to
		// 0.02 at step 1; it leaves m_rail_touch, m_sub_x, m_sub_y and the car transforms as they
		// are.
		m_railStationStop = false;
		m_railStationCount = 0;
		m_MyselfKillCounter = 0;
		stop_counter = 0;
		show_counter = 0;

		m_speed = 0.02f;
		m_subspeed = m_speed;
		m_pre_speed_count = 1;
		m_speed_count = 1;
		m_firstMas = false;

		m_carb_count = 0;
		m_carb_check = false;
	}

	//----------
	//通常駅の初期設定
	//----------
	public void InittrainStation()
	{
		// Outside controller mode the stop begins at the pull-away phase (count 60) at 0.02, so
		// Update holds cruising speed and ends the stop once the count reaches 80 on a rail cell
		// that is not a station; in controller mode any running station stop is cancelled.
		if (cSystem.EditMapCameraMgr.m_masterControllMode == false)
		{
			m_railStationCount = 60;
			m_speed = m_subspeed = 0.02f;
			m_speed_count = m_pre_speed_count = 1;
			m_railStationStop = true;
		}
		else
		{
			if (m_railStationStop)
			{
				m_railStationStop = false;
				m_railStationCount = 0;
			}
		}
	}


	//----------
	// 更新
	//----------
	void Update () {
		// Nothing runs until m_rail_move is set, and the end of the stop sequence clears it again.
		if(m_rail_move == false)return;

		//----------
		//マスコンの場合は手記移動に比べて列車の進むスピードとマスコンの角度に
		//特別なｘ直のある形にし、なだらかに動くようにする
		//45度以下になると減速する。
		//75度以上になるとアクセルする。
		//----------
		GameObject controller = GameObject.Find("Canvas/SiteMode/MasCon/MasCon/MasCon_controller");
		// When the controller object exists, speed comes from its tilt; during a curve speed is
		// pinned at 0.02, and m_firstMas makes the first frame after the curve restore the speed
		// saved in m_subspeed.
		if(controller != null){
			if(m_carb_count > 0){
				m_firstMas = true;
				if((int)(m_speed * 10000) >= 300){
					//カクカク対策
					m_speed = 0.02f;
				}
				else{
					m_speed = 0.02f;
				}
			}
			else{
				if(m_firstMas){
					m_speed = m_subspeed;
					m_firstMas = false;
				}
				// Tilt acts only while running, outside a station stop and not curving: an x angle
				// up to 45 brakes one unit a frame down to 0, 75 or more accelerates one unit a
				// frame up to 400 (0.04), and anything between holds. Example: from 0.02, reaching
				// 0.04 takes about 200 frames.
				if(stop_counter == 0 && (m_railStationStop == false) && (m_carb_count == 0)){
				if(controller.transform.localEulerAngles.x <= 45){
					if((int)(m_speed * 10000) > 0){
					//カクカク対策
					m_speed -= 0.0001f;
					}
				}
				else if(controller.transform.localEulerAngles.x >= 75){
					if((int)(m_speed * 10000) < 400){
						//カクカク対策
						m_speed += 0.0001f;
					}
				}
				m_subspeed = m_speed;
				}
			}
		}
		//------
		//キー位置等の場合の車速処理
		//※	最速で2.00f ここからスピードアップすると色々と過剰に動くので
		//	速いという状態はないです。
		//	それに合わせて、基本的なスピード処理も加減速対策用に変更
		//------
		else if(stop_counter == 0 && (m_railStationStop == false) && (m_carb_count == 0)){

			//直前のスピードに代入することで止まる状態に持っていこうとしています。
			m_speed_count = m_pre_speed_count;
			// In key mode the target comes from the requested step: 0 stops the train, and 1 and 2
			// both aim at 0.02.
			switch(m_speed_count){
			case 0:
				m_subspeed = 0f;
				break;
			case 1:
				m_subspeed = 0.02f;
				break;
			case 2:
				m_subspeed = 0.02f;
				break;
			}

			if(m_carb_count > 0){
				//直前が加速度線だとすすす、というスピードをあげていくと停車するとき
				//さっきまでなってた速度のまだ停車しようとする感じになっちゃうので
				//ここは完全に止める状態に
				m_firstMas = true;
				m_subspeed = m_speed = 0.02f;
			}

			//------
			//徐々にスピードを加減させていく処理
			//------
			if((int)(m_speed * 10000) != (int)(m_subspeed * 10000)){
				if((int)(m_speed * 10000) > (int)(m_subspeed * 10000)){
					m_speed -= 0.001f;
				}
				if((int)(m_speed * 10000) < (int)(m_subspeed * 10000)){
					m_speed += 0.001f;
				}
			}
		}

		//-------
		//先頭車両を早く進ませて、位置を決める。
		//-------
		Transform current = m_Train[0].transform;
		bool ttouch = false;
		if(m_rail_touch){
			// The lead advances only while m_rail_touch holds and its x and z are both 5.00 or
			// more, so a train reset to x,z 0 stays where it is; type-1 trains run at a fixed 0.08
			// (0.04 in a curve) at step 3.
			if((int)(current.position.x * 100.0f) >= 500){
				if((int)(current.position.z * 100.0f) >= 500){
					//左上部分の2対の線路なしは消えて動かない問題の解消
					if(m_train_type == 1){
						m_speed = 0.08f;
						if(m_carb_count > 0){
							//カクカク対策
							m_speed = 0.04f;
						}
						m_speed_count = m_pre_speed_count = 3;
					}
					//値はふわふわするので
					current.position += (current.TransformDirection(Vector3.forward) * m_speed);
					//角度の方
					int angle_num = Mathf.RoundToInt(current.eulerAngles.y) % 360 / 90;
					//列車の位置は見やすく、線路の大きさで位置合わせをする
					//曲がってる途中で微調整しようとすると途中で置き換わって
					//とんでもない値になるので、今は曲がってる真っ最中ではない場合に調整している
					if(m_carb_count == 0){
						// Outside curves the cross-track coordinate snaps to the 0.375 grid
						// centred on 13.5: quadrants 0 and 2 snap x, and 1 and 3 snap z. Example:
						// x 15.2 gives (15.2+0.1875-13.5)*1000 = 1887, /375 = 5, *375/1000 =
						// 1.875, +13.5 = 15.375.
						if(angle_num == 0 || angle_num == 2){
							cExtensions.SetPositionX(current.transform,(int)((current.position.x + 0.1875f - 13.5f) * 1000) / 375 * 375 / 1000.0f +13.5f);
						} else {
							cExtensions.SetPositionZ(current.transform,(int)((current.position.z + 0.1875f - 13.5f) * 1000) / 375 * 375 / 1000.0f +13.5f);
						}
						//角度の奴自体が微妙にずれる奴でしたので角度の奴自体は終了時にはずれなくする処理を追加
						//90度の倍数以外で角度がずれていた場合
						int freze = Mathf.RoundToInt(current.eulerAngles.y);
						if(freze % 90 != 0){
							//停止
							if(stop_counter == 0){
								stop_counter = 1;
							}
						}
					}
				}
			}
		}
		//カーブとかでどうしても止まる処理のと取られかねないので
		//線路を通った場合だけ処理を行う
		int cur_x = (int)((current.position.x + 0.1875 - 13.5) * 1000) / 375;
		int cur_y = (int)((current.position.z + 0.1875 - 13.5) * 1000) / 375;
		//物理演算用のポジション取得スマートか～と思ったけど他に綺麗なやり方思い浮かばない。。
		GameObject[] gameObjects = GameObject.FindGameObjectsWithTag ("ObjectBuilding");
		foreach (GameObject gameObject in gameObjects) {
			//現在の位置を探る
			cMouseDrag mouseDrag = gameObject.gameObject.GetComponent<cMouseDrag>();
			if(m_train_type == 0 && mouseDrag.sub_type == cMouseDrag.subpartsType.TYPE_RAIL){
				if(gameObject == cSystem.EditMapCameraMgr.m_selectedGameObject)continue;
				//何かの物体が当たっているのかを探る、停止中に探るのは無駄なのでゼロの座標の時のみに
				//max間近の時のことも考えて停止してる状態で探ってみます。
				if(cur_x == mouseDrag.x && cur_y == mouseDrag.y && stop_counter == 0){
					ttouch = true;
				}
				//線路を複数選択した際も全ての線路を確認する
				if(cur_x == mouseDrag.x && cur_y == mouseDrag.y){
					//角度が同じ場合は処理がいらんので（物体が黙っている場合は別
					if((m_sub_x != mouseDrag.x || m_sub_y != mouseDrag.y)){
						//回っている奴なので、富豪的に角度を取得します。
						int tmouse = Mathf.RoundToInt((float)mouseDrag.angle);
						// Rail angle and heading become quadrants through /90; the repeated test
						// that both are even or both are odd means the rail axis is parallel to
						// the heading, which straight passage and station stops require.
						int tnow = Mathf.RoundToInt(current.eulerAngles.y) % 360;
						//分岐線の処理、それをここで入れてきましょう
						if(mouseDrag.dir_type == cMouseDrag.dirType.TYPE_BRANCH1){
							// crangle1[q] is q-1 mod 4. A rail quadrant one below the heading
							// starts a positive curve; a quadrant equal to the heading picks at
							// random between a negative curve and going straight; other parallel
							// quadrants go straight; anything else drops contact and ends the
							// scan.
							int[] crangle1 = new int[]{3,0,1,2};
							int[] crangle2 = new int[]{0,1,2,3};
							int[] crscount = new int[]{0,14,7,3};
							float[] crctangle = new float[]{0f,6f,12f,30f};
							int crangle = 99;
							m_speed_count = m_pre_speed_count = 1;
							//混雑しないように変更
							if(tmouse / 90 == crangle2[tnow / 90]){
								crangle = 100;
							}

							//ここに入ったらダメよ
							if(tmouse / 90 == crangle1[tnow / 90]){
								// At step 1 a curve lasts 14 frames; the rotation block turns 6
								// degrees for 12 of them and 9 for the last two, so 72 + 18 = 90
								// degrees.
								m_carb_count = crscount[m_speed_count];
								m_carb_angle = crctangle[m_speed_count];
								m_carb_check = true;
							}else 
							if(tmouse / 90 == crangle2[tnow / 90]){
								if(crangle == 100){
									crangle = UnityEngine.Random.Range(0,2);
								}
								if(crangle == 0){
									m_carb_count = crscount[m_speed_count];
									m_carb_angle = crctangle[m_speed_count] * -1;
									m_carb_check = true;
								}else if((((tmouse / 90) == 0 || (tmouse / 90) == 2) && ((tnow / 90) == 0 || (tnow / 90) == 2)) || (((tmouse / 90) == 1 || (tmouse / 90) == 3) && ((tnow / 90) == 1 || (tnow / 90) == 3))){
									//駅設置時の処理を入れる
									if(mouseDrag.trainstop){
										// A station piece starts a stop only when none is running,
										// the kill counter is below m_killtrainCount and
										// controller mode is off; count 1 is the braking phase
										// handled near the end of Update.
										if(m_railStationStop == false && m_railStationCount == 0 && m_MyselfKillCounter < m_killtrainCount){
											if(!cSystem.EditMapCameraMgr.m_masterControllMode){
												m_railStationStop = true;
												m_railStationCount++;
											}
										}
									}
								}else{
									ttouch = false;
									break;
								}
							}else if((((tmouse / 90) == 0 || (tmouse / 90) == 2) && ((tnow / 90) == 0 || (tnow / 90) == 2)) || (((tmouse / 90) == 1 || (tmouse / 90) == 3) && ((tnow / 90) == 1 || (tnow / 90) == 3))){
								//駅設置時の処理を入れる
								if(mouseDrag.trainstop){
									if(m_railStationStop == false && m_railStationCount == 0 && m_MyselfKillCounter < m_killtrainCount){
										if(!cSystem.EditMapCameraMgr.m_masterControllMode){
											m_railStationStop = true;
											m_railStationCount++;
										}
									}
								}
							}else{
								ttouch = false;
								break;
							}
						}
						else if(mouseDrag.dir_type == cMouseDrag.dirType.TYPE_BRANCH2){
							// crangle2[crangle1[q]] is q-2, the opposite quadrant, and
							// crangle3[crangle1[q]] is q-1. The opposite quadrant picks at random
							// between a positive curve and going straight, q-1 curves negatively,
							// the same quadrant goes straight, and anything else blocks.
							int[] crangle1 = new int[]{3,0,1,2};
							int[] crangle2 = new int[]{3,0,1,2};
							int[] crangle3 = new int[]{0,1,2,3};
							int[] crscount = new int[]{0,14,7,3};
							float[] crctangle = new float[]{0f,6f,12f,30f};
							int crangle = 99;
							m_speed_count = m_pre_speed_count = 1;
							//混雑しないように変更
							if(tmouse / 90 == crangle2[crangle1[tnow / 90]]){
								crangle = 100;
							}
							//ここに入ったらとおる
							if(tmouse / 90 == crangle2[crangle1[tnow / 90]]){
								if(crangle == 100){
									crangle = UnityEngine.Random.Range(0,2);
								}
								if(crangle == 0){
									m_carb_count = crscount[m_speed_count];
									m_carb_angle = crctangle[m_speed_count];
									m_carb_check = true;
								}else if((((tmouse / 90) == 0 || (tmouse / 90) == 2) && ((tnow / 90) == 0 || (tnow / 90) == 2)) || (((tmouse / 90) == 1 || (tmouse / 90) == 3) && ((tnow / 90) == 1 || (tnow / 90) == 3))){
									//駅設置時の処理を入れる
									if(mouseDrag.trainstop){
										if(m_railStationStop == false && m_railStationCount == 0 && m_MyselfKillCounter < m_killtrainCount){
											if(!cSystem.EditMapCameraMgr.m_masterControllMode){
												m_railStationStop = true;
												m_railStationCount++;
											}
										}
									}
								}else{
									ttouch = false;
									break;
								}
							}
							else
							if(tmouse / 90 == crangle3[crangle1[tnow / 90]]){
								m_carb_count = crscount[m_speed_count];
								m_carb_angle = crctangle[m_speed_count] * -1;
								m_carb_check = true;
							}else if((((tmouse / 90) == 0 || (tmouse / 90) == 2) && ((tnow / 90) == 0 || (tnow / 90) == 2)) || (((tmouse / 90) == 1 || (tmouse / 90) == 3) && ((tnow / 90) == 1 || (tnow / 90) == 3))){
								//駅設置時の処理を入れる
								if(mouseDrag.trainstop){
									if(m_railStationStop == false && m_railStationCount == 0 && m_MyselfKillCounter < m_killtrainCount){
										if(!cSystem.EditMapCameraMgr.m_masterControllMode){
											m_railStationStop = true;
											m_railStationCount++;
										}
									}
								}
							}else{
								ttouch = false;
								break;
							}
						}
						else if(mouseDrag.dir_type == cMouseDrag.dirType.TYPE_CARB){
							// Plain curve piece: rail quadrant q-1 turns positive, q turns
							// negative, and any other quadrant blocks; it has no straight way
							// through.
							int[] crangle = new int[]{3,0,1,2};
							int[] crangle2 = new int[]{0,1,2,3};
							int[] crscount = new int[]{0,14,7,3};
							float[] crctangle = new float[]{0f,6f,12f,30f};
							m_speed_count = m_pre_speed_count = 1;
							//ここに入ったらとおる
							if(tmouse / 90 == crangle[tnow / 90]){
								m_carb_count = crscount[m_speed_count];
								m_carb_angle = crctangle[m_speed_count];
								m_carb_check = true;
							}
							else
							if(tmouse / 90 == crangle2[tnow / 90]){
								m_carb_count = crscount[m_speed_count];
								m_carb_angle = crctangle[m_speed_count] * -1;
								m_carb_check = true;
							}else{
								ttouch = false;
								break;
							}
						}
						else if((int)mouseDrag.dir_type == 0){
							if((((tmouse / 90) == 0 || (tmouse / 90) == 2) && ((tnow / 90) == 0 || (tnow / 90) == 2)) || (((tmouse / 90) == 1 || (tmouse / 90) == 3) && ((tnow / 90) == 1 || (tnow / 90) == 3))){
								//駅設置時の処理を入れる
								if(mouseDrag.trainstop){
									if(m_railStationStop == false && m_railStationCount == 0 && m_MyselfKillCounter < m_killtrainCount){
										if(!cSystem.EditMapCameraMgr.m_masterControllMode){
											m_railStationStop = true;
											m_railStationCount++;
										}
									}
								}
							}else{
								ttouch = false;
								break;
							}
						}else{
						}
						// Pieces of other dir types take no action here but still mark the cell as
						// handled.
						m_sub_x = cur_x;
						m_sub_y = cur_y;
					}
				}
			}
			//拡張線路用
			else if(m_train_type == 1 && mouseDrag.sub_type == cMouseDrag.subpartsType.TYPE_EXP_RAIL){
				if(gameObject == cSystem.EditMapCameraMgr.m_selectedGameObject)continue;
				//何かの物体が当たっているのかを探る、停止中に探るのは無駄なのでゼロの座標の時のみに
				//max間近の時のことも考えて停止してる状態で探ってみます。
				if(cur_x == mouseDrag.x && cur_y == mouseDrag.y && stop_counter == 0){
					ttouch = true;
				}
				//線路を複数選択した際も全ての線路を確認する
				if(cur_x == mouseDrag.x && cur_y == mouseDrag.y){
					if((m_sub_x != mouseDrag.x || m_sub_y != mouseDrag.y)){
						//回っている奴なので、富豪的に角度を取得します。
						int tmouse = Mathf.RoundToInt((float)mouseDrag.angle);
						int tnow = Mathf.RoundToInt(current.eulerAngles.y) % 360;
						//最上部の処理、それをここで入れてきましょう
						if(mouseDrag.dir_type == cMouseDrag.dirType.TYPE_TOPLINE_CARB1 || mouseDrag.dir_type == cMouseDrag.dirType.TYPE_TOPLINE_CARB2){
							int[] crangle1 = new int[]{3,0,1,2};
							int[] crangle2 = new int[]{0,1,2,3};
							// At index 3, which type-1 trains use, a curve lasts 7 frames: 5 at 12
							// degrees and 2 at the 15 of ctangle[3], so 60 + 30 = 90.
							int[] crscount = new int[]{0,14,7,7};
							float[] crctangle = new float[]{0f,6f,12f,12f};
							//ここに入ったらとおる
							if(tmouse / 90 == crangle1[tnow / 90]){
								m_carb_count = crscount[m_speed_count];
								m_carb_angle = crctangle[m_speed_count];
								m_carb_check = true;
							}else if(tmouse / 90 == crangle2[tnow / 90]){
								m_carb_count = crscount[m_speed_count];
								m_carb_angle = crctangle[m_speed_count] * -1;
								m_carb_check = true;
							}else{
								ttouch = false;
								break;
							}
						}else if(mouseDrag.dir_type == cMouseDrag.dirType.TYPE_TOPLINE1 || mouseDrag.dir_type == cMouseDrag.dirType.TYPE_TOPLINE2){
							if((((tmouse / 90) == 0 || (tmouse / 90) == 2) && ((tnow / 90) == 0 || (tnow / 90) == 2)) || (((tmouse / 90) == 1 || (tmouse / 90) == 3) && ((tnow / 90) == 1 || (tnow / 90) == 3))){
							}else{
								ttouch = false;
								break;
							}
						}else{
							ttouch = false;
							break;
						}
						m_sub_x = cur_x;
						m_sub_y = cur_y;
					}
				}
			}
		}
		// Probe: when not curving, or on the frame a curve starts, the lead moves one cell (1.5/4
		// = 0.375) ahead, first turning 90 degrees for a new curve so the exit cell is tested, and
		// the cell it reaches is checked for rail.
		if(m_rail_touch && ttouch){
			//カーブのタッチを確認するため、今の列車の位置の回転値で
			//少し先に進める(しかし、これは確認だけなのでいずれ戻すよ
			bool tttouch = true;

			//曲がってないことを意味する
			if(m_carb_count == 0 || m_carb_check == true){
				//今の列車の位置の回転値で少し先に進める
				int temp_cur_x = 0;
				int temp_cur_y = 0;

				if(m_carb_count == 0){
					current.position += (current.TransformDirection(Vector3.forward) * (1.5f / 4f));
					temp_cur_x = (int)((current.position.x + 0.1875 - 13.5) * 1000) / 375;
					temp_cur_y = (int)((current.position.z + 0.1875 - 13.5) * 1000) / 375;
					//進めた分戻します
					current.position -= (current.TransformDirection(Vector3.forward) * (1.5f / 4f));
				}else if(m_carb_check == true){
					float carbangle = 90f;
					if(m_carb_angle < 0){
						carbangle = -90f;
					}

					Vector3 roll = new Vector3(0f,carbangle,0f);
					current.Rotate(roll);

					current.position += (current.TransformDirection(Vector3.forward) * (1.5f / 4f));
					temp_cur_x = (int)((current.position.x + 0.1875 - 13.5) * 1000) / 375;
					temp_cur_y = (int)((current.position.z + 0.1875 - 13.5) * 1000) / 375;
				}


				//同じ場所に奴があったらそこに物体がかぶってるから行けない
				foreach (GameObject gameObject in gameObjects) {
					cMouseDrag mouseDrag = gameObject.gameObject.GetComponent<cMouseDrag>();
					if(m_train_type == 0 && mouseDrag.sub_type == cMouseDrag.subpartsType.TYPE_RAIL){
						if(gameObject == cSystem.EditMapCameraMgr.m_selectedGameObject)continue;
						//新しいカーブの座標取得
						if(temp_cur_x == mouseDrag.x && temp_cur_y == mouseDrag.y){
							//元からの座標じゃない場合にそこにいけないという処理にする
							if(cur_x != temp_cur_x || cur_y != temp_cur_y){
								tttouch = false;
								if((int)mouseDrag.dir_type == 0){
									//回っている奴なので、富豪的に角度を取得します。
									int tmouse = Mathf.RoundToInt((float)mouseDrag.angle);
									int tnow = Mathf.RoundToInt(current.eulerAngles.y) % 360;
									if((((tmouse / 90) == 0 || (tmouse / 90) == 2) && ((tnow / 90) == 0 || (tnow / 90) == 2)) || (((tmouse / 90) == 1 || (tmouse / 90) == 3) && ((tnow / 90) == 1 || (tnow / 90) == 3))){
										//そのまま抜けていぇーい
									}else{
										ttouch = false;
										break;
									}
								}
							}
						}
					}
					//拡張線路用
					else if(m_train_type == 1 && mouseDrag.sub_type == cMouseDrag.subpartsType.TYPE_EXP_RAIL){
						if(gameObject == cSystem.EditMapCameraMgr.m_selectedGameObject)continue;
						//新しいカーブの座標取得
						if(temp_cur_x == mouseDrag.x && temp_cur_y == mouseDrag.y){
							//元からの座標じゃない場合にそこにいけないという処理にする
							if(cur_x != temp_cur_x || cur_y != temp_cur_y){
								tttouch = false;
								if((int)mouseDrag.dir_type == 0){
									//回っている奴なので、富豪的に角度を取得します。
									int tmouse = Mathf.RoundToInt((float)mouseDrag.angle);
									int tnow = Mathf.RoundToInt(current.eulerAngles.y) % 360;
									if((((tmouse / 90) == 0 || (tmouse / 90) == 2) && ((tnow / 90) == 0 || (tnow / 90) == 2)) || (((tmouse / 90) == 1 || (tmouse / 90) == 3) && ((tnow / 90) == 1 || (tnow / 90) == 3))){
										//そのまま抜けていぇーい
									}else{
										ttouch = false;
										break;
									}
								}
							}
						}
					}
				}
				//もどし処理が入る場合は入れる
				if(m_carb_check == true){
					m_carb_check = false;
					float carbangle = 90f;
					if(m_carb_angle < 0){
						carbangle = -90f;
					}
					//進めた分戻します
					current.position -= (current.TransformDirection(Vector3.forward) * (1.5f / 4f));
					Vector3 roll = new Vector3(0f,-carbangle,0f);
					current.Rotate(roll);
				}
				//なければ進んでいいよ
				if(tttouch == true){
					ttouch = false;
					m_rail_touch = false;//勝手に通れるよ
					stop_counter += 1;//停止処理に入るよ
				}else {
				}
			} else {
			}
		}
		//touch現在進んでいるのが進んでいない、通れないをチェック
		if(!m_rail_touch || ttouch){
			//接触THE停止時
			//stop_countはすでに停止して動いているか、停止中だと動いて仕方ないのでこの記述
			if(stop_counter > 0){
				stop_counter += 1;
			}
		}

		//触ってない場合は接触判定に変更する
		//触ってたのにと接触判定の処理しない場合、前に進む処理を
		if(m_rail_touch && !ttouch){
			m_rail_touch = false;
			//かなーり怪しい処理
			//つっこむとループしてる状態になる、異体、ちょっとかぶってた場合の処理
			current.position += (current.TransformDirection(Vector3.forward) * -m_speed);
			stop_counter += 1;
		}
		//touchしてない場合は動かしてほしい、触ってる場合は動かしてほしくないのどっちだよ！！
		else if(ttouch){
			m_rail_touch = true;
		}

		//------
		//曲がるときに回転させる動きをさせる。
		//------
		int count = m_carb_count--;
		if(count > 0 && stop_counter == 0){
			float[] ctangle = new float[]{0f,9f,15f,15f};
			if(m_carb_count == 0 || m_carb_count == 1){
				if(m_carb_angle > 0){
					m_carb_angle = ctangle[m_speed_count];
				}else{
					m_carb_angle = ctangle[m_speed_count] * -1f;
				}
			}
			Vector3 vector = new Vector3(0f, m_carb_angle, 0f);
			current.Rotate(vector);
		}
		//カウントを切った場合には回転係数を止めます。
		//止めなきゃ連続回転していく感じになります。
		if(m_carb_count <= 0){
			m_carb_count = 0;
		}

		//------
		//後続の車両を前の車両に追従させる処理
		//------
		for(int i=1;i<m_Train_num+1;i++){
			// dist is 0.12, or 0.125 with two cars, or 0.16 for type-1 trains.
			float dist = 0.12f;
			if(m_Train_num >= 3){
				//3両時の処理
				if(i <= 2 && m_Train[i] == null){
					continue;
				}
			}
			else {
				if(i >= m_Train_num){
					continue;
				}
				if(m_Train[i] == null){
					continue;
				}
			}
			if(m_Train_num == 2){
				dist = 0.125f;
			}

			//富豪的ですが、試運転車両用
			if(m_train_type == 1){
				dist = 0.16f;//ちょっと大きな数に設定しないと安全側に倒して速度落とすに引っかかって速度がとんでもないふうになるので
			}
			Vector3 back,front;
			//動かしてる車両な模型なので、間の車両で表示させます
			if(i == 3){
				back = m_Train[i - 2].transform.position;
				front = m_Train[i - 1].transform.position;
			}
			else {
				back = m_Train[i - 1].transform.position;
				front = m_Train[i].transform.position;
			}
			float distance = Vector3.Distance(back,front);

			if(distance >= dist){
				if(m_Train_num == 2){
					//進行方向に向かせる//0.95で回転させていきます。
					m_Train[i].transform.rotation = Quaternion.Slerp(m_Train[i].transform.rotation, Quaternion.LookRotation(m_Train[i -1].transform.position - m_Train[i].transform.position), 0.95f);
					//進行方向自体を移動
					m_Train[i].transform.position += (m_Train[i].transform.forward * m_speed);
				}
				else {
					if(i == 3){
						// The middle car gets a rotation between the rear's rotation from before
						// its turn and the direction from the middle car to the rear's projected
						// point, weight 0.5 (1 for type 1). This is skipped when either equals the
						// identity rotation, and the car then moves forward by m_speed again.
						float maxr = 0.5f;
						if(m_train_type == 1){
							maxr = 1;
						}
						//先頭車両をその時の回転から、目標に向かう回転を加えて回転しますできるだけ壊れない
						if(dammyTrainrotation == Quaternion.Euler(Vector3.zero) || Quaternion.LookRotation(dammyTrainposition - m_Train[i -1].transform.position) == Quaternion.Euler(Vector3.zero)){
						}else{
							m_Train[i -1].transform.rotation = Quaternion.Slerp(dammyTrainrotation, Quaternion.LookRotation(dammyTrainposition - m_Train[i -1].transform.position), maxr);
						}
						//進行方向自体を移動
						m_Train[i - 1].transform.position += (m_Train[i - 1].transform.forward * (m_speed));
					}
					else if(i == 2){
						// Only the rear's rotation changes here; its rotation from before the turn
						// and its position pushed one step forward are stored for i = 3, and the
						// rear itself is not moved.
						dammyTrainrotation = m_Train[i].transform.rotation;
						//後半の車両の回転を
						//進行方向に向かせる//0.5で回転させていきます。
						m_Train[i].transform.rotation = Quaternion.Slerp(m_Train[i].transform.rotation, Quaternion.LookRotation(m_Train[i -1].transform.position - m_Train[i].transform.position), 0.5f);
						//先頭の車両の回転移動
						//進行方向自体を移動
						dammyTrainposition = m_Train[i].transform.position;
						dammyTrainposition += (m_Train[i].transform.forward * m_speed);
					}else {
						//新規車両の回転をリアから合わせる感じにする
						//後半の車両の回転を
						//進行方向に向かせる
						m_Train[i].transform.rotation = Quaternion.Slerp(m_Train[i].transform.rotation, Quaternion.LookRotation(m_Train[i -1].transform.position - m_Train[i].transform.position), 1f);
						//先頭の車両の回転移動
						//進行方向自体を移動
						m_Train[i].transform.position += (m_Train[i].transform.forward * m_speed);
					}
				}
			}
		}

		//----------
		//上で止まるのが確定の処理だった場合
		//----------
		if(stop_counter > 0){
			// Fade-out: alpha is 255 minus 9 per frame and reaches 0 from frame 29. At frame 30
			// the train stops, the root goes to local x,z 0, each car goes to world x,z 0 with
			// zero local angles, and subInit clears the rest; the return skips the fade-in and
			// station code for this frame.
			setTransObject(255 - stop_counter * 9);

			if(stop_counter >= m_stoptrainCount){
				//線路止まっていいからコンテナ棄てるだけ棄てて停止
				m_rail_move = false;

				//----------
				//並列形式になったので、列車の情報の初期化を
				//行わないと誤作動が起こる可能性がありそうですので
				//ここで最初に戻したいと思います
				//----------
				transform.SetLocalPositionX(0);
				transform.SetLocalPositionZ(0);

				//1320追加
				//列車オブジェクトが増量したので、富豪的に消去して初期化させているのと、同じ処理です
				for(int i=0;i < m_Train.Length;i++){
					if(m_Train[i] == null)continue;
					m_Train[i].transform.SetPositionX(0);
					m_Train[i].transform.SetPositionZ(0);
					m_Train[i].transform.SetLocalAngle(new Vector3(0,0,0));
				}

				//消去時間をリセットするようにする。
				stop_counter = 0;

				//画像表示時間をリセットする。
				//富豪的ですが、内部値の消去がめんどうなので（汗
				show_counter = 0;
				subInit();
				return;
			}
		}
		// Fade-in over the first 30 frames after a start or reset (0, 9, ... up to 255). It runs
		// after the fade-out call, so during those frames it sets the final alpha.
		if(show_counter < m_stoptrainCount){
			setTransObject(show_counter * 9);
			show_counter++;
		}

		// Station stop, key mode only: count 1 brakes 3 units a frame to 0 (about 67 frames from
		// 0.02), counts 2 to 59 wait 58 frames, and from 60 speed rises 3 units a frame and is
		// pinned to 0.02 once it reaches 200.
		if(m_railStationStop){
			if(!cSystem.EditMapCameraMgr.m_masterControllMode){
				if(m_railStationCount == 1){
					m_speed -= (0.0003f);
					int railspeed = (int)(m_speed * 10000);
					if(railspeed <= 0){
						m_speed = 0;
						m_railStationCount = 2;
					}
				}else if(m_railStationCount >= 2 && m_railStationCount < 60){
					m_railStationCount++;
				}else if(m_railStationCount >= 60){
					m_speed += (0.0003f);
					int railspeed = (int)(m_speed * 10000);
					if(railspeed >= 200){
						m_speed = 0.02f;
					}
					m_railStationCount++;
					// Matching rails in the lead's cell set ttouch, true for a plain rail and
					// false for a station, with the last match deciding; the release needs a count
					// of 80 or more, at least 160 units of speed and ttouch.
					foreach (GameObject gameObject in gameObjects)
					{
						//現在の位置を探る
						cMouseDrag mouseDrag = gameObject.gameObject.GetComponent<cMouseDrag>();
						if (m_train_type == 0 && mouseDrag.sub_type == cMouseDrag.subpartsType.TYPE_RAIL)
						{
							if (gameObject == cSystem.EditMapCameraMgr.m_selectedGameObject)continue;
							if (cur_x == mouseDrag.x && cur_y == mouseDrag.y)
							{
								//駅結線処理
								ttouch = true;
								if(mouseDrag.trainstop){
									ttouch = false;
								}
							}
						}
					}
					//停車後に十分な時間が経ち、スピードが戻って駅以外の線路にいる場合に発車完了とする
					if(m_railStationCount >= 80 && railspeed >= 160){
						if(ttouch){
							m_railStationCount = 0;
							m_railStationStop = false;
						}
					}
				}
			}
		}

		// The counter is compared before it increments; once it reaches m_killtrainCount outside
		// controller mode, a running train starts its fade-out even on good track.
		if(m_MyselfKillCounter++ >= m_killtrainCount && stop_counter == 0 && !cSystem.EditMapCameraMgr.m_masterControllMode){
			stop_counter = 1;	
		}
	}

	//メインのスピードを徐々に変えていく処理
	//スピードを徐々に変えていってるだけなので、壊れた時はこの状態を直接返すかでしょう
	public void speedChange(int speed)
	{
		// Adds a signed step to the requested speed step and clamps the result to 0..2: 1+1 = 2,
		// 2+1 = 3 becomes 2, 0-1 becomes 0. In key mode Update copies it into m_speed_count and
		// eases m_speed toward the matching target.
		m_pre_speed_count += speed;

		if(m_pre_speed_count < 0)
			m_pre_speed_count = 0;

		if(m_pre_speed_count > 1)
			m_pre_speed_count = 2;
	}

	//マスコン操作時に列車の動きが壊れた場合は直接マスコン情報を指示する形に変更
	public void MasterSpeedChange(float speed){
		// Sets the current and target speed together, so neither the key-mode easing nor the
		// restore after a curve pulls the speed elsewhere.
		m_subspeed = speed;
		m_speed = speed;
	}

	//全てのオブジェクトを透過表示する
	void setTransObject(int count){
		// Alpha is count/255 after clamping to 0..255, so 126 gives about 0.49, and RGB is kept.
		// Unlike Awake, a child's layer is set only when it has a Renderer, and smoke and particle
		// children are not excluded.
		if(count < 0)count = 0;
		if(count > 255)count = 255;

		float flo = (float)count / (float)255;
		for(int i=0;i<m_Train.Length;i++){
			if(m_Train[i] == null)continue;
			GameObject parentObj = m_Train[i];

			Renderer parentRenderer = parentObj.GetComponent<Renderer>();
			if(parentRenderer != null){
				var materials = parentRenderer.materials;
				foreach(var material in materials){
					material.color = new Color( material.color.r, material.color.g, material.color.b, flo);
				}
				if(m_train_type == 1){
					m_Train[i].layer = LayerMask.NameToLayer("Train3D");
				}
				else{
					m_Train[i].layer = LayerMask.NameToLayer("TransparentFX");
				}
			}

			if(parentObj.transform.childCount > 0){
				foreach (Transform child in parentObj.transform){
					Renderer childRenderer = child.GetComponent<Renderer>();
					if(childRenderer != null){
						var materials = childRenderer.materials;
						if(m_train_type == 1){
							child.gameObject.layer = LayerMask.NameToLayer("Train3D");
						}
						else{
							child.gameObject.layer = LayerMask.NameToLayer("TransparentFX");
						}
						foreach(var material in materials){
							material.color = new Color( material.color.r, material.color.g, material.color.b, flo);
						}
					}

					if(child.transform.childCount > 0){
						foreach (Transform child2 in child.gameObject.transform){
							Renderer child2Renderer = child2.GetComponent<Renderer>();
							if(child2Renderer != null){
								var materials = child2Renderer.materials;
								if(m_train_type == 1){
									child2.gameObject.layer = LayerMask.NameToLayer("Train3D");
								}
								else{
									child2.gameObject.layer = LayerMask.NameToLayer("TransparentFX");
								}
								foreach(var material in materials){
									material.color = new Color( material.color.r, material.color.g, material.color.b, flo);
								}
							}
						}
					}
				}
			}
		}
	}
}
