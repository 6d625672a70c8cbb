/*
 * Moves one player's train across a grid map and turns each arrival at a cell into the next step.
 * Every physics step FixedUpdate moves the train toward m_vTargetPos. When the train reaches that
 * cell, moveTrain reads the rail piece or station code there from the main-game scene and calls
 * OnMoveUP/Down/Left/Right, asks checkBranch to choose a direction, or stops the train with a
 * TRANSITION event. A PlayMaker FSM owns the phases: its state handlers install the per-frame
 * m_Action that Action_Scheduler polls. When a train card is in use, SetChangeMoveButton builds
 * the station chains toward the previous and next stop, OnWatchView copies the chosen chain into
 * m_ViaStation, and arrivals walk it with m_ViaStationCount. Car yaw angles live in _angl車両 and
 * reach the car objects through applyAngle, while ChangeTrain swaps the model, reusing a cached
 * one or loading it from an asset bundle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ick;
using ick.type;

[DisallowMultipleComponent]
public sealed class cPlayer : cActor {
	#region 定数
	/// <summary>
	/// Indices into _angl車両 and TBL_車両NM for the front, center and rear cars; PLAYER_TRAIN_ALL (3)
	/// extends the same index space to mean the whole train object.
	/// </summary>
	const int 車両IDX_F = 0, 車両IDX_C = 1, 車両IDX_R = 2;
	const int 車両IDX_MaxVal = 3;

	/// <summary>
	/// Step size per FixedUpdate is m_MoveSpeed * MOVE_SPEED along one axis; at the default speed 2
	/// that is 0.075 world units per physics step.
	/// </summary>
	const float MOVE_SPEED = 0.0375f;
	static readonly string[] TBL_車両NM = new[] { "Front", "Center", "Rear" }; //本来は『Front,Center,Rear』の順でゲームオブジェクトが並んでいるはずだが、万一のときのため名前で取る。

	/// <summary>
	/// Uniform scale applied to the root transform in DataLoad.
	/// </summary>
	const float SCALE_EX = 1.2f;
	#endregion
	#region タイプ
	public enum eCharaType	{        Player,        Com,        Master    }
	/// <summary>
	/// ガレージブースト (Status.UseBoost, the boost item id). 2, 3 and 14 are the gold box group
	/// (cSceneMaingame.16); the others take the ids that no other code reads by number.
	/// </summary>
	public enum eGarageBoost
	{
		PBox						= 2,
		FailPBox					= 3,
		PBoxGet						= 5,
		PBoxGet2					= 6,
		PBoxGet3					= 7,
		PBoxX2						= 8,
		DoublePointAndCollect		= 10,
		FailDoublePointAndCollect	= 12,
		PBoxALL						= 14,
	}
	/// <summary>
	/// The numeric values (Wait 0, Up 1, Down 2, Left 3, Right 4) are stored as a byte in
	/// m_MoveCourse and used directly as indexes into the Move_button and select_course arrays, so
	/// the order must not change.
	/// </summary>
	public enum eMoveType {        Wait,Up,Down,Left,Right    }
	/// <summary>
	/// now_view is the facing already shown and next_view is the requested one; SetTrainAngle
	/// compares the two each step and starts a turn while they differ.
	/// </summary>
	public enum eView{        eVIEW_UP,        eVIEW_DOWN,        eVIEW_LEFT,        eVIEW_RIGHT    }
	#endregion

	#region Status フィールド
	/// <summary>
	/// Polled once per frame by Action_Scheduler; when it returns true the scheduler clears it, and
	/// null means nothing runs.
	/// </summary>
	System.Func<bool> m_Action = null;//次にやりたいこと
	byte m_MoveCourse = 0;//進んでいく方向
	/// <summary>
	/// Values 1 to 4 select Next_station_id(0..3) of the previous station in checkBranch, so this
	/// holds the tapped direction plus one; 0 selects no banned stations.
	/// </summary>
	byte m_TapMoveCourse=0;
	bool m_started_flag=false;// 発車しているか
	/// <summary>
	/// Counts frames while the train is in the not-yet-started state; once it exceeds 5 the train
	/// counts as started.
	/// </summary>
	int m_sensibility_cnt = 0;
	/// <summary>列車の地上高調整</summary>
	float m_TrainPosOffsetY = 0f;
	/// <summary>移動先座標</summary>
	Vector3 m_vTargetPos = new Vector3();
	/// <summary>移動先への加減算座標値</summary>
	Vector3 m_vAddPos = new Vector3();
	/// <summary>経由駅数</summary>
	int m_ViaStationCount = 0;
	/// <summary>
	/// Previous and next stop ids around the current stop on the card route, filled by
	/// SetChangeMoveButton; OnWatchView copies one of them into m_NextStationId.
	/// </summary>
	int m_NextStationPrevId = 0;
	int m_NextStationNextId = 0;
	/// <summary>次の駅</summary>
	int m_NextStationId = 0;
	/// <summary>
	/// eMoveType value, as int, of the direction leading toward the previous stop, or 0 (Wait) when
	/// none was found; OnWatchView compares it with m_MoveCourse.
	/// </summary>
	int m_ViaCoursePrev=0;

	/// <summary>
	/// Same as m_ViaCoursePrev but toward the next stop; when both are equal, OnWatchView switches
	/// to split mode.
	/// </summary>
	int m_ViaCourseNext=0;
	/// <summary>経由駅で分け</summary>
	bool m_ViaStationSplit = false;
	
	/// <summary>目的路線ID</summary>
	int m_TargetRoute = 0;
	/// <summary>目的駅ID</summary>
	int m_TargetStation = 0;
	/// <summary>目的地になるモノの識別</summary>
	int m_TargetId = 0;

	/// <summary>
	/// Index into cSystem.PrefMgr.GameData.PlayerInfo for this train's persistent status; most
	/// status reads and writes here go through it.
	/// </summary>
	public int PlayerId;
	public int pTargetDestination;
	/// <summary>
	/// Non-null while the player rides a train card route; this switches moveTrain, checkBranch,
	/// SetChangeMoveButton and OnWatchView into route-following behavior.
	/// </summary>
	cServerConnectManager.cTrainCardData m_UseTrainCard;
	/// <summary>
	/// Card type 4 gives faster movement in OperateInit and adds the express-route test in can降車.
	/// </summary>
	int m_UseTrainCardType = 0;

	public bool IsMoveEnd  { get; private set; }
	public int pID  { get; set; }
	public eCharaType pType  { get; set; }
	public int PhotonID  { get; set; }
	public int pTargetStation => m_TargetStation;
	public int pTargetRoute => m_TargetRoute;
	public int pTargetId { get => m_TargetId; set => m_TargetId = value; }
	public byte pMoveCourse { get => m_MoveCourse; set => m_MoveCourse = value; }
	public byte pTapMoveCourse { get => m_TapMoveCourse; set => m_TapMoveCourse = value; }
	public Transform pModel => m_pModel;
	public Transform TrainCenterTransform { get; private set; }
	public cServerConnectManager.cTrainCardData pUseTrainCard { get => m_UseTrainCard; set { m_UseTrainCard = value; } }
	public int pUseTrainCardType { get => m_UseTrainCardType; set => m_UseTrainCardType = value; }
	public int[] pViaStationPrev => m_ViaStationPrev;
	public int[] pViaStationNext => m_ViaStationNext;
	public int pViaStationCount => m_ViaStationCount;
	public int pNextStationPrevId => m_NextStationPrevId;
	public int pNextStationNextId => m_NextStationNextId;
	public bool IsChangedTrainModel { get; private set; } = false;
	#endregion
	#region other フィールド
	private System.Collections.Generic.List<string> m_iLoadCount = new System.Collections.Generic.List<string>();

	Transform m_pModel;
	Transform m_pCharacterModel;
	cSceneMaingame m_pSceneMaingame = null;

	/// <summary>
	/// Speed multiplier: OperateInit keeps it at 2 or more, and at 5 or more the OnMove* methods
	/// snap the rotation instead of animating the turn.
	/// </summary>
	float m_MoveSpeed = 2f;
	public float pTrainPosOffsetY {	get=> m_TrainPosOffsetY;set=>m_TrainPosOffsetY=value;}
	public float pMoveSpeed { get => m_MoveSpeed; set => m_MoveSpeed = value; }
	public int pBendSpeed { set => m_BendSpeed = value; }
	public bool IsChangeEffect { get; set; }
	public bool IsChangeEffectEnd { get; set; }
	public GameObject pChangeEffectLoop { get; set; }
	public GameObject pChangeEffectEnd { get; set; }

	public string nowTrainModelName { get; set; }
	public string trainName { get; set; }
	#endregion
	#region Status 初期化専用フィールド
	public eView now_view = eView.eVIEW_DOWN;
	public eView next_view = eView.eVIEW_DOWN;

	/// <summary>
	/// Local yaw in degrees of the front, center and rear cars, kept in [0, 360) by AddAngle and
	/// pushed to the car objects by applyAngle.
	/// </summary>
	float[] _angl車両 = new float[3];

	/// <summary>
	/// Steps per 90° phase of a corner animation, since each step turns 90 / m_BendSpeed degrees;
	/// with 3 that is 30° per step and 9 steps for the three phases.
	/// </summary>
	int m_BendSpeed = 5;
	// 電車のブレのクールタイム
	int angle_change_cnt = 0;

	/// <summary>
	/// Grid cell of the train; moving Up decreases y and moving Left decreases x.
	/// </summary>
	public XYs32 pMapPos = new XYs32();

	int[] m_AvaterSetNum = new int[3];
	public int[] pAvaterSetNum { get { return m_AvaterSetNum; } }

	public GameObject pCardEffect;
	public GameObject pTrainEffect;

	/// <summary>
	/// Active station chain toward the chosen next stop, copied from m_ViaStationPrev or
	/// m_ViaStationNext in OnWatchView and read at index m_ViaStationCount; a 0 entry ends the
	/// chain.
	/// </summary>
	int[]	m_ViaStation = new int[200];  	// 経由路線データ
	int[]	m_ViaStationPrev = new int[200];  	// 経由路線データ(分岐で、進む正方向)
	int[]	m_ViaStationNext = new int[200];  	// 経由路線データ(分岐で、逆方向)

	public bool m_NextStationStop = true;	//ボタンで止まらない駅かどうか
	/// <summary>
	/// Train length times 3 as computed by CreateTrain; a 180° turn pushes the train forward by a
	/// third of it.
	/// </summary>
	float m_TrainScale = 1f;
	GameObject _go車両C = null;
	GameObject _go車両F = null;
	GameObject _go車両R = null;
	/// <summary>
	/// Container object of the newest pending asset load; a load callback only applies its model
	/// while it is still this object, so a later ChangeTrain replaces an earlier load.
	/// </summary>
	private GameObject m_LoadingTrain = null;
	/// <summary>アニメーション用汎用角度</summary>
	private float m_angle;

	/// <summary>
	/// Corner phase: 0 turns the front car, 1 turns the whole body while the front and rear cars
	/// counter-rotate, and 2 brings the rear car back in line.
	/// </summary>
	private int m_animation;
	/// <summary>
	/// Set by SetTrainAngle to request a quarter turn and cleared by CornerLeft/CornerRight after
	/// phase 2; FixedUpdate checks the left flag first.
	/// </summary>
	private bool m_anim_left_flag;
	private bool m_anim_right_flag;

	/// <summary>
	/// True when a branch could not be settled automatically and the FSM was sent to SWITCH_1; it
	/// is passed to ChangeMoveButtonActive and reset in OnWatchView.
	/// </summary>
	public bool IsBranchflag;

	#endregion
	#region Unity event
	/// <summary>
	/// Caches Model, Model/CenterPosition and Model/Train before Start; CreateTrain parents new
	/// models under the Train transform and moves CenterPosition to the middle of the train.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		this.m_pModel = TransformExt.Child(this.transform, "Model");
		this.TrainCenterTransform = TransformExt.Child(this.m_pModel, "CenterPosition");
		this.m_pCharacterModel = TransformExt.Child(this.m_pModel, "Train");
		this.m_iLoadCount.Clear();
	}

	/// <summary>データ読み込み</summary>
	private void DataLoad()
	{
		// Clearing this keeps FixedUpdate from moving or turning the train until CreateTrain has
		// built a model.
		IsChangedTrainModel = false;

		this.transform.SetLocalPosition(VELDANIA.GridToWorld(pMapPos));

		this.transform.SetLocalAngleY(180f);
		this.transform.SetLocalScale(SCALE_EX);

		string mdl_name = TRAIN.MDLNM_標準電車;
		// The station lookup uses the status at pMyIndex, not PlayerId.
		int cur_sta_id = cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.pMyIndex].Status.NowStation;
		cServerConnectManager.cStationData stationdata = cSystem.DatabaseMgr.GetStationInfo(cur_sta_id);
		mdl_name = stationdata.Train_model_name(0);
		// DataLoad ends by placing, turning and scaling the object at its grid cell, then firing
		// TRANSITION to move the FSM on.
		TransitionFSM("TRANSITION");
	}

	protected override void Start()
	{
		// The scheduler starts before the scene is fetched, but its first poll only happens after
		// a frame's yield, and m_Action is still null at that point.
		base.Start();
		this.IsMoveEnd = false;
		this.StartCoroutine(this.Action_Scheduler());
		this.m_pSceneMaingame = cSystem.SceneCtrl.GetScene<cSceneMaingame>();
		this.DataLoad();
	}

	/// <summary>
	/// Movement and corner animation run only in the WatchView state with a built model; applyAngle
	/// runs on every physics step, so car angles set from outside still show in other states.
	/// </summary>
	void FixedUpdate()
	{
		if (this._PlayMakerFSM.ActiveStateName == "WatchView")
		{
			if (this.IsChangedTrainModel) { } else { return; } //　ブレにかかわるアニメ、移動もこのフレームではさせない
			this.moveTrain();
			// The turn-frame limit is 10 divided by the integer speed: speed 2 gives 5 steps and
			// speed 3 gives 3.
			SetTrainAngle(10/((int)m_MoveSpeed));// 発進開始時の転向モーション用
			if (m_anim_left_flag)
			{
				CornerLeft();
			}
			else if (m_anim_right_flag)
			{
				CornerRight();
			}
		}
		this.applyAngle();
	}

	/// <summary>機関毎に方向調整</summary>
	private void applyAngle()
	{
		if (_go車両F) { _go車両F.transform.SetLocalAngleY(this._angl車両[車両IDX_F]); }
		if (_go車両C) { _go車両C.transform.SetLocalAngleY(this._angl車両[車両IDX_C]); }
		if (_go車両R) { _go車両R.transform.SetLocalAngleY(this._angl車両[車両IDX_R]); }
	}
	#endregion
	#region メソッド

	/// <summary>
	/// Runs only in the Wait state: it resets speed 2 and bend 3, applies the card type (type 4
	/// gives speed 3 and bend 2, types 2 and 3 keep the defaults), then fires TRANSITION.
	/// </summary>
	public void OperateInit()
	{
		if (this._PlayMakerFSM.ActiveStateName == "Wait")
		{
			int index = cSystem.CharacterMgr.OperatePlayerIndex;
			m_MoveSpeed = 2f;
			m_BendSpeed = 3;
			if (this.m_UseTrainCard != null)
			{
				switch (this.m_UseTrainCardType)
				{
					case 4:
						m_MoveSpeed = 3f;
						m_BendSpeed = 2;
						break;
					case 3:
					case 2:
						m_MoveSpeed = 2f;
						m_BendSpeed = 3;
						break;
				}
			}
			if (m_MoveSpeed < 2f)
			{
				m_MoveSpeed = 2f;
				m_BendSpeed = 3;
			}

			Debug.Log("player　OperateInit");

			this.TransitionFSM("TRANSITION");      
		}
	}

	/// <summary>
	/// Works out the candidate position as the current position plus m_vAddPos and treats the cell
	/// as reached once the candidate meets or passes m_vTargetPos on the axis of travel. On arrival
	/// it advances pMapPos one cell, adds mileage and reads the code of the new cell. Straight
	/// pieces keep any overshoot, while curves, branches, rail ends and stations snap to the
	/// reached cell center through fn_get_tail. Each OnMove* call then sets the next target and
	/// step.
	/// </summary>
	private void moveTrain()
	{
		bool moveend = false;
		var preMapPos = this.pMapPos;
		Vector3 pre_pos = this.transform.localPosition;
		pre_pos.x += m_vAddPos.x;
		pre_pos.y += m_vAddPos.y;
		pre_pos.z += m_vAddPos.z;

		int index = cSystem.CharacterMgr.OperatePlayerIndex;
		m_started_flag = true;
		if (!m_started_flag)// まだ発車していないとき
		{
			m_sensibility_cnt++;
			pre_pos.x -= m_vAddPos.x * 1.05f;
			pre_pos.y -= m_vAddPos.y * 1.05f;
			pre_pos.z -= m_vAddPos.z * 1.05f;
			if (m_sensibility_cnt > 5)
			{
				m_sensibility_cnt = 0;
				m_started_flag = true;
			}
		}

		// Runs the arrival test and, only when it passes, the one-cell pMapPos update, returning
		// whether the cell was reached; m_MoveCourse Wait matches no case, so the train never
		// arrives while it waits.
		Func<Func<bool>/*目的マス移動完了判定*/,Action/*目的マス用XY座標演算*/, bool> fn_judge = (fn_judge_param, fn_call_map_pos) =>
		{
			if ((fn_judge_param != null) && fn_judge_param())
			{
				fn_call_map_pos?.Invoke();
				return true;
			}
			return false;
		};
		switch ((eMoveType)m_MoveCourse)
		{
			case eMoveType.Up:
				// Up travels toward +z in world space while the map row decreases, so arrival is z
				// at or beyond the target.
				moveend = fn_judge(() => pre_pos.z >= m_vTargetPos.z,	() => pMapPos.y--);
				break;
			case eMoveType.Down:
				moveend = fn_judge(() => pre_pos.z <= m_vTargetPos.z,	() => pMapPos.y++);
				break;
			case eMoveType.Left:
				moveend = fn_judge(() => pre_pos.x <= m_vTargetPos.x,	() => pMapPos.x--);
				break;
			case eMoveType.Right:
				moveend = fn_judge(() => pre_pos.x >= m_vTargetPos.x,	() => pMapPos.x++);
				break;
		}

		if (moveend)
		{
			cSystem.PrefMgr.GameData.PlayerInfo[this.PlayerId].Status.Mileage++;
			var _line = this.m_pSceneMaingame.GetNextLine(this.pMapPos);		//次にある路線の情報
			// Codes 50 to 70 fold onto 0 to 20, so 54 is handled exactly like 4.
			if (_line >= 50 && _line <= 70)
			{
				_line = _line - 50;
			}
			// Reads m_vTargetPos when called, so it must run before any OnMove* call replaces the
			// target; called first, it returns the center of the cell just reached.
			Func<Vector3> fn_get_tail = () => this.m_vTargetPos;
			switch (_line)
			{
			// Any course other than Up, including a sideways one, continues Down here.
			case 1:	//上下線
				if (this.m_MoveCourse == (int)eMoveType.Up)
				{
					this.OnMoveUP();
				}
				else
				{
					this.OnMoveDown();
				}
					break;
			case 2:	//左右線
				if (this.m_MoveCourse == (int)eMoveType.Left)
				{
					this.OnMoveLeft();
				}
				else
				{
					this.OnMoveRight();
				}
					break;
			case 3:	//踏切線
				switch ((eMoveType)this.m_MoveCourse)
				{
					case eMoveType.Up: this.OnMoveUP(); break;
					case eMoveType.Down: this.OnMoveDown(); break;
					case eMoveType.Left: this.OnMoveLeft(); break;
					case eMoveType.Right:
					default: this.OnMoveRight(); break;
				}
				break;
			// Curves snap to the cell center, then turn; for this piece, arriving while moving
			// Down exits Right and any other arrival exits Up.
			case 4:	//左下線
				pre_pos = fn_get_tail();
				if (m_MoveCourse == (int)eMoveType.Down){ OnMoveRight(); } else { OnMoveUP(); }
				break;
			case 5:	//下右線
				pre_pos = fn_get_tail();
				if (m_MoveCourse == (int)eMoveType.Up){ OnMoveRight(); } else { OnMoveDown(); }
				break;
			case 6:	//右上線
				pre_pos = fn_get_tail();
				if (m_MoveCourse == (int)eMoveType.Right){ OnMoveUP(); } else { OnMoveLeft(); }
				break;
			case 7:	//上左線
				pre_pos = fn_get_tail();
				if (m_MoveCourse == (int)eMoveType.Right){ OnMoveDown();	} else { OnMoveLeft(); }
				break;

			// Entering along the through line keeps going and entering from the joining arm merges
			// onto it; only the remaining course, which can split, is handed to checkBranch.
			case 8:	//上分岐
				//decide
				if (this.m_MoveCourse == (int)eMoveType.Up)
				{
					this.OnMoveUP();
				}
				else if (m_MoveCourse == (int)eMoveType.Left)
				{
					pre_pos = fn_get_tail();
					OnMoveUP();
				}
				else
				{
					pre_pos = fn_get_tail();
					this.checkBranch();	
				}
				break;
			case 9:	//右分岐
				//decide
				if (this.m_MoveCourse == (int)eMoveType.Down)
				{
					this.OnMoveDown();
				}
				else if (m_MoveCourse == (int)eMoveType.Left)
				{
					pre_pos = fn_get_tail();
					OnMoveDown();
				}
				else
				{
					pre_pos = fn_get_tail();
					this.checkBranch();	
				}
				break;
			case 10:	//下分岐
				//decide
				if (this.m_MoveCourse == (int)eMoveType.Up)
				{
					this.OnMoveUP();
				}
				else if (m_MoveCourse == (int)eMoveType.Right)
				{
					pre_pos = fn_get_tail();
					OnMoveUP();
				}
				else
				{
					pre_pos = fn_get_tail();
					checkBranch();	
				}
				break;
			case 11:	//左分岐
				//decide
				if (this.m_MoveCourse == (int)eMoveType.Down)
				{
					this.OnMoveDown();
				}
				else if (m_MoveCourse == (int)eMoveType.Right)
				{
					pre_pos = fn_get_tail();
					OnMoveDown();
				}
				else
				{
					pre_pos = fn_get_tail();
					checkBranch();	
				}
				break;
			case 12:	//右上分岐
				//decide
				if (this.m_MoveCourse == (int)eMoveType.Right)
				{
					this.OnMoveRight();
				}
				else if (m_MoveCourse == (int)eMoveType.Up)
				{
					pre_pos = fn_get_tail();
					OnMoveRight();
				}
				else
				{
					pre_pos = fn_get_tail();
					checkBranch();	
				}
				break;
			case 13:	//左上分岐
				//decide
				if (this.m_MoveCourse == (int)eMoveType.Left)
				{
					this.OnMoveLeft();
				}
				else if (m_MoveCourse == (int)eMoveType.Up)
				{
					pre_pos = fn_get_tail();
					OnMoveLeft();
				}
				else
				{
					pre_pos = fn_get_tail();
					checkBranch();	
				}
				break;
			case 14:	//右下分岐
				//decide
				if (this.m_MoveCourse == (int)eMoveType.Right)
				{
					this.OnMoveRight();
				}
				else if (m_MoveCourse == (int)eMoveType.Down)
				{
					pre_pos = fn_get_tail();
					OnMoveRight();
				}
				else
				{
					pre_pos = fn_get_tail();
					checkBranch();	
				}
				break;
			case 15:	//左下分岐
				//decide
				if (this.m_MoveCourse == (int)eMoveType.Left)
				{
					this.OnMoveLeft();
				}
				else if (m_MoveCourse == (int)eMoveType.Down)
				{
					pre_pos = fn_get_tail();
					OnMoveLeft();
				}
				else
				{
					pre_pos = fn_get_tail();
					checkBranch();	
				}
				break;
			
			// A rail end always snaps to the cell center and heads in the piece's single fixed
			// direction.
			case 16:	//レール終着点	上線線
				pre_pos = fn_get_tail();
				OnMoveUP();
				break;
			case 17:	//レール終着点	下線線
				pre_pos = fn_get_tail();
				OnMoveDown();
				break;
			case 18:	//レール終着点	左線線
				pre_pos = fn_get_tail();
				OnMoveLeft();
				break;
			case 19:	//レール終着点	右線線
				pre_pos = fn_get_tail();
				OnMoveRight();
					break;

			default:
				// Codes above 100 are station ids and are handled as stations.
				if (_line > 100)	//行き先が駅
				{
					m_pSceneMaingame.SetErrorLog("動=" + _line, false);

					// Keeps the visited-station history as a path: returning to the second-to-last
					// entry removes the last one, and anything else is appended. With [A,B],
					// arriving at A gives [A] and arriving at C gives [A,B,C]. An empty list skips
					// this block, and the following check adds the first entry.
					int last = cSystem.PrefMgr.GameData.PlayerInfo[this.PlayerId].Status.RouteHistoryViaStation.Count - 1;
					if (last >= 0)
					{
						if (last > 0 && cSystem.PrefMgr.GameData.PlayerInfo[this.PlayerId].Status.RouteHistoryViaStation[last - 1] == _line)
						{
							cSystem.PrefMgr.GameData.PlayerInfo[this.PlayerId].Status.RouteHistoryViaStation.RemoveRange(last, cSystem.PrefMgr.GameData.PlayerInfo[this.PlayerId].Status.RouteHistoryViaStation.Count - last);
						}
						else
						{
							cSystem.PrefMgr.GameData.PlayerInfo[this.PlayerId].Status.RouteHistoryViaStation.Add(_line);
						}
					}
					if (cSystem.PrefMgr.GameData.PlayerInfo[this.PlayerId].Status.RouteHistoryViaStation.Count == 0)
					{
						cSystem.PrefMgr.GameData.PlayerInfo[this.PlayerId].Status.RouteHistoryViaStation.Add(_line);
					}
					// TurnPrevStation becomes the entry before the newest one, so [A,B,C] gives B;
					// a single-entry history leaves it unchanged.
					int history_count = cSystem.PrefMgr.GameData.PlayerInfo[this.PlayerId].Status.RouteHistoryViaStation.Count;
					if (history_count > 1)
					{
						cSystem.PrefMgr.GameData.PlayerInfo[this.PlayerId].Status.TurnPrevStation = cSystem.PrefMgr.GameData.PlayerInfo[this.PlayerId].Status.RouteHistoryViaStation[history_count - 2];
					}

					if (this.m_UseTrainCard != null)
					{
						// m_NextStationId is the stop chosen in OnWatchView, so only that station
						// stops a card train and every other station is passed through.
						if (_line == m_NextStationId)	//停車駅
						{
							pre_pos = fn_get_tail();
							m_pSceneMaingame.CheckRouteComplete(PlayerId, _line);
							// Clearing m_started_flag makes the end of this method set
							// m_NextStationStop to true and keeps the PACMAN stop logic below from
							// firing again.
							this.m_started_flag = false;
							this.TransitionFSM("TRANSITION");
							m_pSceneMaingame.SetErrorLog("駅到着=" + _line, false);

							var _sta_info = cSystem.DatabaseMgr.GetStationInfo(_line);
							var _route_ids = _sta_info.Routes_ids();
							{//現在駅、路線
								cSystem.PrefMgr.GameData.PlayerInfo[this.PlayerId].Status.NowStation = _line;

								// The current route is kept if the station lies on it; otherwise
								// it becomes the station's first route.
								bool flag = true;
								for (int i = 0; i < _route_ids.Length; i++)
								{
									if (cSystem.PrefMgr.GameData.PlayerInfo[this.PlayerId].Status.NowRoute == _route_ids[i])
									{
										flag = false;

										break;
									}
								}
								if (flag) { cSystem.PrefMgr.GameData.PlayerInfo[this.PlayerId].Status.NowRoute = _route_ids[0]; }
							}
							// 降車チェック
							var use_card = this.m_UseTrainCard;
							if (use_card != null)
							{
								int[] _stop_station_ids = use_card.Stop_station_ids();
								// Alighting is checked only near either end of the stop list: with
								// 6 stops, steps 0, 1, 4 and 5 are checked and steps 2 and 3 are
								// skipped.
								if (!(cSystem.PrefMgr.GameData.PlayerInfo[this.PlayerId].Status.UseCardMoveStep > 1 && cSystem.PrefMgr.GameData.PlayerInfo[this.PlayerId].Status.UseCardMoveStep < _stop_station_ids.Length - 2))
								{
									if (_line == use_card.from_station_id || _line == use_card.to_station_id)
									{
										if (can降車(_line))
										{
											// トレイン降りる
											this.m_pSceneMaingame.SetAlighting(this.PlayerId, false, false);
											this.m_UseTrainCard = null;
										}
									}
								}
							}
						}
						else //通過駅
						{
							// A passed station advances m_ViaStationCount, then searches the
							// station's neighbors in direction order Up, Down, Left, Right, after
							// CheckStationIdCorrection, for the next chain entry. The first match
							// sets the course. A 0 chain entry never matches, so the train stops
							// here as if it had arrived.
							m_pSceneMaingame.CheckRouteComplete(PlayerId, _line);
							pre_pos = fn_get_tail();
							m_ViaStationCount++;

							var loc_data = cSystem.DatabaseMgr.GetStationInfo(_line);
							if (loc_data == null)
							{
								Debug.LogWarning("駅情報が見つかりません。 ID:" + _line);
							}
							else
							{
								eMoveType[] ary_loc_ids = new eMoveType[] { eMoveType.Up, eMoveType.Down, eMoveType.Left, eMoveType.Right };
								var is_next_found = false;
								for (int i = 0; i < 4 ; i++)
								{
									var next_ids = loc_data.Next_station_id(i);
									if (next_ids.Length > 0)
									{
										for (int j = 0; j < next_ids.Length; j++)
										{
											next_ids[j] = this.m_pSceneMaingame.CheckStationIdCorrection(PlayerId, next_ids[j], i);
											
											if (next_ids[j] != 0 && m_ViaStation[m_ViaStationCount] != 0)
											{
												if(next_ids[j] == m_ViaStation[m_ViaStationCount])
												{
													if (i == 0) { OnMoveUP(); }
													else if (i == 1) { OnMoveDown(); }
													else if (i == 2) { OnMoveLeft(); }
													else if (i == 3) { OnMoveRight(); }
													is_next_found = true;

													break;
												}
											}
										}
									}
									
									if(is_next_found)
									{
										break;
									}
								}
								if (!is_next_found)
								{
									m_started_flag = false;
									pre_pos = fn_get_tail();
									this.TransitionFSM("TRANSITION");
									m_pSceneMaingame.SetErrorLog("駅到着=" + _line, false);
								}
							}
						}
					}
					else
					{
						// Without a card, every station ends the move.
						m_started_flag = false;
						pre_pos = fn_get_tail();
						this.TransitionFSM("TRANSITION");
						m_pSceneMaingame.SetErrorLog("駅到着=" + _line, false);
					}

					// Present pickup: in a passenger event a stamp-rally session (sub_type 1)
					// collects only when the train has stopped, other sessions always collect; a
					// mission event never collects here; with no event it always collects.
					if (m_pSceneMaingame.EventPassenger)
					{
						if (VELDANIA.MstEvent != null)
						{
							if (cSystem.DatabaseMgr.GetEventSessions(VELDANIA.MstEvent.event_session_id).sub_type == 1)
							{   // スタンプラリー
								if (!m_started_flag) { m_pSceneMaingame.CheckPresentGet(_line); }
							}
							else
							{
								m_pSceneMaingame.CheckPresentGet(_line);
							}
						}
					}
					else if (m_pSceneMaingame.EventMission) { }
					else { m_pSceneMaingame.CheckPresentGet(_line); }

					// In the PACMAN event, players below m_PlayerCount form one side and the rest
					// the other. Reaching a station where an opponent stands stops a moving train,
					// and for the first side only when that opponent's type is 2. Then AttackGhost
					// is called, with the argument order depending on the side, and any hit sends
					// the scene to WARP_WAIT.
					bool _event_warp = false;
					if (m_pSceneMaingame.EventPACMAN)
					{ 
						if (this.PlayerId < m_pSceneMaingame.m_PlayerCount)
						{
							for(int i = m_pSceneMaingame.m_PlayerCount;i < cSystem.CharacterMgr.PlayerCount;i++)
							{
								if (_line == cSystem.PrefMgr.GameData.PlayerInfo[i].Status.NowStation)
								{
									if (cSystem.PrefMgr.GameData.PlayerInfo[i].Status.type == 2 && m_started_flag)
									{
										m_started_flag = false;
										this.TransitionFSM("TRANSITION");
										if (cSystem.CharacterMgr.Player(this.PlayerId).pUseTrainCard != null)
										{
											// SetAlighting here receives OperatePlayerIndex, not
											// PlayerId.
											m_pSceneMaingame.SetAlighting(index, true, false);
										}
									}
									if (m_pSceneMaingame.AttackGhost(cSystem.CharacterMgr.OperatePlayerIndex, i)) { _event_warp = true; }
								}
							}
						}
						else
						{
							for(int i = 0;i < m_pSceneMaingame.m_PlayerCount;i++)
							{
								if (_line == cSystem.PrefMgr.GameData.PlayerInfo[i].Status.NowStation)
								{
									//止まるようにする
									if (m_started_flag)
									{
										m_started_flag = false;
										this.TransitionFSM("TRANSITION");
										if (cSystem.CharacterMgr.Player(this.PlayerId).pUseTrainCard != null)
										{
											m_pSceneMaingame.SetAlighting(index, true, false);
											cSystem.PrefMgr.GameData.PlayerInfo[this.PlayerId].Status.NowStation = _line;
											cSystem.PrefMgr.GameData.PlayerInfo[this.PlayerId].Status.PrevStation = _line;
											cSystem.PrefMgr.GameData.PlayerInfo[this.PlayerId].Status.TurnPrevStation = _line;
										}
									}
									if (m_pSceneMaingame.AttackGhost(i, cSystem.CharacterMgr.OperatePlayerIndex)) { _event_warp = true; }
								}
							}
						}
						if (_event_warp) {
							m_pSceneMaingame.TransitionFSM("WARP_WAIT");
						}
					}
					m_pSceneMaingame.SetErrorLog("終", false);
				}

			break;
			}

		}

		// m_NextStationStop is recomputed after every step: true when the train is stopped or has
		// no card. With a card it is true only when m_NextStationId is a neighbor, in any
		// direction, of the newest history station.
		if (!m_started_flag)
		{
			m_NextStationStop = true;
		}
		else
		{
			if (m_UseTrainCard != null)
			{
				m_NextStationStop = false; //trueだと駅で何かしらのボタンが必ず表示されるようになる
				if (cSystem.PrefMgr.GameData.PlayerInfo[this.PlayerId].Status.RouteHistoryViaStation.Count > 0)
				{
					var i = cSystem.PrefMgr.GameData.PlayerInfo[this.PlayerId].Status.RouteHistoryViaStation.Count -1;
					var sta_id = cSystem.PrefMgr.GameData.PlayerInfo[this.PlayerId].Status.RouteHistoryViaStation[i];
					var loc_data = cSystem.DatabaseMgr.GetStationInfo(sta_id);
					if (loc_data != null) {
						var next_id = new List<int>();
						for (int j = 0; j < 4; j++)
						{
							var ary_id = loc_data.Next_station_id(j);
							for (int k = 0; k < ary_id.Length; k++) {
								next_id.Add(ary_id[k]);
							}
						}
						if (next_id.Contains(this.m_NextStationId)) {
							this.m_NextStationStop = true;
						}
					}
				}
			}
			else
			{
				this.m_NextStationStop = true;
			}
		}

		pre_pos.y = m_TrainPosOffsetY;	//システム側が決めているフィールドの地平に従う
		this.transform.SetPosition(pre_pos);
		// On each cell arrival the camera follows the train's center transform again.
		if (moveend)
		{
			cSystem.CameraMgr.SetTarget(this.TrainCenterTransform);
		}
	}

	/// <summary>揺れアニメーションの描画</summary>
	private void SetTrainAngle(int angle_cnt = 20)
	{
		if(now_view == next_view){/*自分は何もしない*/}
		else
		{
			this.angle_change_cnt++;
			if(this.now_view == eView.eVIEW_UP)
			{
				if (next_view == eView.eVIEW_UP) { /*自分は何もしない*/}
				else if (next_view == eView.eVIEW_DOWN)
				{
					this.SetLocalAngle(new Vector3(0f,180f, 0f));
					angle_change_cnt = 0;
					now_view = next_view;
					this.AddPosition(this.transform.forward * (m_TrainScale/3));
				}
				else if (next_view == eView.eVIEW_LEFT)
				{
					if (!m_anim_left_flag)
					{
						m_anim_left_flag = true;
					}
				}
				else if (next_view == eView.eVIEW_RIGHT)
				{
					m_anim_right_flag = true;
				}
			}
			else if (now_view == eView.eVIEW_DOWN)
			{
				if (next_view == eView.eVIEW_UP) 
				{
					this.SetLocalAngle(new Vector3(0f, 0f, 0f));
					this.angle_change_cnt = 0;
					this.now_view = next_view;
					this.AddPosition(this.transform.forward * (m_TrainScale / 3));
				}
				else if (next_view == eView.eVIEW_DOWN) 
				{
					/*自分は何もしない*/
				}
				else if (next_view == eView.eVIEW_LEFT)
				{
					m_anim_right_flag = true;
				}
				else if (next_view == eView.eVIEW_RIGHT)
				{
					if (!m_anim_left_flag)
					{
						m_anim_left_flag = true;
					}
				}
			}
			else if (now_view == eView.eVIEW_LEFT)
			{
				if (next_view == eView.eVIEW_UP)
				{
					m_anim_right_flag = true;
				}
				else if (next_view == eView.eVIEW_DOWN)
				{
					if (!m_anim_left_flag)
					{
						m_anim_left_flag = true;
					}
				}
				else if (next_view == eView.eVIEW_LEFT) { }
				else if (next_view == eView.eVIEW_RIGHT)
				{
					this.SetLocalAngle(new Vector3(0f, 90f, 0f));
					this.angle_change_cnt = 0;
					this.now_view = next_view;
					this.AddPosition(this.transform.forward * (m_TrainScale / 3));
				}
			}
			else if(now_view == eView.eVIEW_RIGHT)
			{
				if (next_view == eView.eVIEW_UP) 
				{
					if (!m_anim_left_flag)
					{
						m_anim_left_flag = true;
					}
				}
				else if (next_view == eView.eVIEW_DOWN) 
				{
					m_anim_right_flag = true;
				}
				else if (next_view == eView.eVIEW_LEFT)
				{
					this.SetLocalAngle(new Vector3(0f, 270f, 0f));
					this.angle_change_cnt = 0;
					this.now_view = next_view;
					this.AddPosition(this.transform.forward * (m_TrainScale / 3));
				}
				else if (next_view == eView.eVIEW_RIGHT)
				{
				}
			}
			if (this.angle_change_cnt >= angle_cnt)
			{
				this.angle_change_cnt = 0;
				this.now_view = next_view;
			}
		}
	}

	/// <summary>
	/// Wraps into [0, 360) for val in [0, 360) and add in [-360, 360): 350 + 30 gives 20, and 10 -
	/// 30 gives 340.
	/// </summary>
	private static float AddAngle(float val, float add)
	{
		return (val + 360 + add) % 360;
	}
	/// <summary>
	/// Each call turns by 90 / m_BendSpeed degrees. With bend 3: phase 0 turns the front car +30°
	/// three times to 90°. Phase 1 turns the body +30° while the front and rear cars turn -30°, so
	/// the front ends back at 0 and the rear at 270. Phase 2 brings the rear back to 0. Net result:
	/// the body turns +90° and all cars are straight again.
	/// </summary>
	public void CornerRight()
	{
		float rotate_val = 90f / this.m_BendSpeed;

		this.m_angle += rotate_val; 
		switch (this.m_animation)
		{
			case 0:
				this._angl車両[車両IDX_F] = AddAngle(this._angl車両[車両IDX_F], rotate_val);
				break;
			case 1:
				this._angl車両[車両IDX_F] = AddAngle(this._angl車両[車両IDX_F], -rotate_val);
				this.AddLocalAngleY(rotate_val);
				this._angl車両[車両IDX_R] = AddAngle(this._angl車両[車両IDX_R], -rotate_val);
				break;
			case 2:
				this._angl車両[車両IDX_R] = AddAngle(this._angl車両[車両IDX_R], rotate_val);
				break;
		}
		if (this.m_angle >= 90)
		{
			this.m_animation++;
			this.m_angle = 0;
			if (this.m_animation > 2)
			{
				this.m_animation = 0;
				this.m_anim_right_flag = false;
			}
		}
	}
	/// <summary>
	/// Mirror of CornerRight with the signs reversed, giving a net -90° body turn, and it clears
	/// the left flag when done.
	/// </summary>
	public void CornerLeft()
	{
		float rotate_val = 90f / this.m_BendSpeed;

		this.m_angle += rotate_val; 
		switch (this.m_animation)
		{
			case 0:
				this._angl車両[車両IDX_F] = AddAngle(this._angl車両[車両IDX_F], -rotate_val);
				break;
			case 1:
				this._angl車両[車両IDX_F] = AddAngle(this._angl車両[車両IDX_F], rotate_val);
				this.AddLocalAngleY(-rotate_val);
				this._angl車両[車両IDX_R] = AddAngle(this._angl車両[車両IDX_R], rotate_val);
				break;
			case 2:
				this._angl車両[車両IDX_R] = AddAngle(this._angl車両[車両IDX_R], -rotate_val);
				break;
		}
		if (this.m_angle >= 90)
		{
			this.m_animation++;
			this.m_angle = 0;
			if (this.m_animation > 2)
			{
				this.m_animation = 0;
				this.m_anim_left_flag = false;
			}
		}
	}

	/// <summary>
	/// Chooses the exit at a branch cell by reading the station reachable in each of the four
	/// neighboring cells and ignoring the player's PrevStation. With a card it follows the via
	/// chain. Without one it skips the stations banned by the tapped direction and moves on only
	/// when exactly one direction remains; otherwise it sets IsBranchflag and fires SWITCH_1 so the
	/// player picks.
	/// </summary>
	private void checkBranch()
	{
		if(this.m_UseTrainCard != null)
		{
			// Cell offsets for direction indexes 0 to 3 (Up, Down, Left, Right), matching the
			// eMoveType order minus one.
			int[] branch_check_x = new int[4] { 0, 0, -1, 1 };
			int[] branch_check_y = new int[4] { -1, 1, 0, 0};

			if (m_ViaStationSplit)
			{
				//もし次の駅をレールによって一意に定められなくなるとき、次の二つの行先予定駅かどうかで判断
				int split = 0;
				// Split mode counts the directions, each at most once, whose station is the
				// current entry of either the previous or the next chain. Two or more means the
				// rails alone cannot decide, so the method returns there, and asks the player only
				// when the two chain entries differ.
				for (int i = 0; i < 4; i++)
				{
					var station = m_pSceneMaingame.GetNextStation(pMapPos.x + branch_check_x[i], pMapPos.y + branch_check_y[i], i, string.Empty);
					int[] stations = cSceneMaingame.SplitStation(station);
					for (int j = 0; j < stations.Length; j++)
					{
						var level_station_node = cSystem.DatabaseMgr.GetStationInfo(stations[j]);
						if (level_station_node != null)
						{
							if (cSystem.PrefMgr.GameData.PlayerInfo[PlayerId].Status.PrevStation == level_station_node.id)
							{
								continue;
							}
							if (level_station_node.id == m_ViaStationPrev[m_ViaStationCount] || 
								level_station_node.id == m_ViaStationNext[m_ViaStationCount])
							{
								split++;
								break;
							}
						}
					}
				}
				if (split >= 2)
				{
					if (m_ViaStationPrev[m_ViaStationCount] != m_ViaStationNext[m_ViaStationCount])
					{
						IsBranchflag = true;
						TransitionFSM("SWITCH_1");
					}
					return;
				}
				else
				{
					IsBranchflag = false;
				}
			}

			// Non-split card mode takes the first direction whose station equals the current
			// m_ViaStation entry; if none matches, no course is set here.
			for (int i = 0; i < 4; i++)
			{
				var station = m_pSceneMaingame.GetNextStation(pMapPos.x + branch_check_x[i], pMapPos.y + branch_check_y[i], i, string.Empty);
				int[] stations = cSceneMaingame.SplitStation(station);
				for (var l = 0; l < stations.Length; l++)
				{
					var level_station_node = cSystem.DatabaseMgr.GetStationInfo(stations[l]);
					if (level_station_node != null)
					{
						if (cSystem.PrefMgr.GameData.PlayerInfo[PlayerId].Status.PrevStation == level_station_node.id)
						{
							continue;
						}
						if (level_station_node.id == m_ViaStation[m_ViaStationCount])
						{
							if (i == 0) { OnMoveUP(); }
							else if (i == 1) { OnMoveDown(); }
							else if (i == 2) { OnMoveLeft(); }
							else if (i == 3) { OnMoveRight(); }
							return;
						}
					}
				}
			}
		}
		else
		{
			int[] branch_check_x = new int[4] { 0, 0, -1, 1 };
			int[] branch_check_y = new int[4] { -1, 1, 0, 0 };
			int branch_counter = 0;
			int one_route = 0;
			// Stations reachable from PrevStation in the tapped direction are banned so the train
			// does not go back the way the player came.
			var ban_stations = Ary0.Int;
			var sta_info = cSystem.DatabaseMgr.GetStationInfo(cSystem.PrefMgr.GameData.PlayerInfo[PlayerId].Status.PrevStation);
			if (sta_info != null) { 
				if (m_TapMoveCourse == 1){
					ban_stations = sta_info.Next_station_id(0);
				}else if (m_TapMoveCourse == 2){
					ban_stations = sta_info.Next_station_id(1);
				}else if (m_TapMoveCourse == 3){
					ban_stations = sta_info.Next_station_id(2);
				}else if (m_TapMoveCourse == 4){
					ban_stations = sta_info.Next_station_id(3);
				}
			}

			for (int i = 0; i < 4; i++)
			{
				var station = m_pSceneMaingame.GetNextStation(pMapPos.x + branch_check_x[i], pMapPos.y + branch_check_y[i], i, string.Empty);
				int[] stations = cSceneMaingame.SplitStation(station);
				for (var l = 0; l < stations.Length; l++)
				{
					var level_station_node = cSystem.DatabaseMgr.GetStationInfo(stations[l]);
					if (level_station_node != null)
					{
						if (cSystem.PrefMgr.GameData.PlayerInfo[PlayerId].Status.PrevStation == level_station_node.id)
						{
							continue;
						}
						bool m_Ischeck = false;
						for(var j =0; j < ban_stations.Length; j++) {
							// An entry above 100000 bans station entry % 100000, so 100123 bans
							// 123. Any 0 entry bans every candidate, which leaves no route and
							// leads to SWITCH_1.
							if (ban_stations[j] > 100000) {
								if (ban_stations[j] % 100000 == level_station_node.id) {
									m_Ischeck = true;
								}
							}
							else if(ban_stations[j] == 0){
								m_Ischeck = true;
							}
						}
						if (m_Ischeck) { continue; }
						
						// The break only leaves the station loop, so each direction counts once,
						// and branch_counter keeps the last open direction.
						one_route++;
						branch_counter = i; 
						break;
					}
				}
			}
			if (one_route == 1)
			{
				IsBranchflag = false;
				if (branch_counter == 0) { OnMoveUP(); }
				else if (branch_counter == 1) { OnMoveDown(); }
				else if (branch_counter == 2) { OnMoveLeft(); }
				else if (branch_counter == 3) { OnMoveRight(); }

			}
			else
			{
				IsBranchflag = true;
				TransitionFSM("SWITCH_1");
			}
		}
	}

	/// <summary>
	/// Sets the move buttons for the current cell. A station with a card gets a direction bitmask
	/// from the card's stop and via lists. A station without a card uses its move_type. A rail cell
	/// passes its line code. pRoadClosedCeckFlag is set for the call and cleared at the end only by
	/// the call that set it.
	/// </summary>
	public void SetChangeMoveButton(bool delete_move_flag)
	{
		bool stop_detail_map_scale = false;
		if (!m_pSceneMaingame.pRoadClosedCeckFlag)
		{
			stop_detail_map_scale = true;
			m_pSceneMaingame.pRoadClosedCeckFlag = true;
		}

		delete_move_flag = false;

		var line = m_pSceneMaingame.GetNextLine(pMapPos);
		if (line > 100)
		{
			var loc_data = cSystem.DatabaseMgr.GetStationInfo(line);
			if(loc_data == null)
			{
				Debug.LogWarning("駅情報が見つかりません。 ID:" + line);
				m_pSceneMaingame.ChangeMoveButtonActive(3, IsBranchflag, 0);
			}
			else
			{
				// Indexed by eMoveType to give the button bit of the current course, which is
				// removed from the card bitmask when delete_move_flag applies.
				int[] Move_button = new int[5];
				Move_button[0] = 0;//移動ボタンが無いときの値
				Move_button[1] = 2;
				Move_button[2] = 1;
				Move_button[3] = 8;
				Move_button[4] = 4;

				Debug.LogWarning("駅情報。 :"+loc_data.station_name);
				int prev_id = 0, next_id = 0;

				// Previous results are cleared so directions not found below stay 0.
				for (int i = 0; i < 4;i++ )
				{
					m_pSceneMaingame.pNextStationId[i] = 0;
				}
				//移動可能方向
				if (m_UseTrainCard != null)
				{
					byte course = 0;
					int sta_counter = 0, used_sta_counter = 0;

					int[] _stop_station_ids = m_UseTrainCard.Stop_station_ids();
					int[] _via_station_ids = m_UseTrainCard.Via_station_ids();

					if (_stop_station_ids.Length > 0)
					{
						// For a non-negative step, prev_id and next_id are the neighbors of the
						// current step in the stop list. sta_counter counts how often the current
						// station occurs in the stops up to the step, and used_sta_counter how
						// often prev_id does. The via-list walk then turns this into which
						// occurrence of the station in the via list is meant when a route passes
						// it more than once.
						if(cSystem.PrefMgr.GameData.PlayerInfo[this.PlayerId].Status.UseCardMoveStep >= 0)
						{
							int current = cSystem.PrefMgr.GameData.PlayerInfo[this.PlayerId].Status.UseCardMoveStep;
							if (current > 0)
							{
								prev_id = _stop_station_ids[current - 1];
								m_NextStationPrevId = prev_id;
							}
							if (current < _stop_station_ids.Length - 1)
							{
								next_id = _stop_station_ids[current + 1];
								m_NextStationNextId = next_id;
							}

							for (int i = 0; i <= current; i++)
							{
								if (loc_data.id == _stop_station_ids[i])
								{
									sta_counter++;
								}
								if (prev_id == _stop_station_ids[i])
								{
									used_sta_counter++;
								}
							}

							int for_counter = 0;
							int used_sta_counter2 = 0;
							int iplus = 0;
							if (prev_id > 0)
							{
								for (int i = 0; i < _via_station_ids.Length; i++)
								{
									if (prev_id == _via_station_ids[i]) 
									{ 
										used_sta_counter2++; 
									}
									if (loc_data.id == _via_station_ids[i])
									{
										if (used_sta_counter2 < used_sta_counter)
										{
											if (for_counter < sta_counter - 1)
											{
												for_counter++;
											}
											else
											{
												iplus++;
											}
										}
										else
										{
											for_counter++;
										}
									}

									if (for_counter == sta_counter)
									{
										break;
									}
								}
							}
							sta_counter += iplus;
						}
						else
						{
							//駅へ移動
							sta_counter = 1;
							for (int i = 0; i < _stop_station_ids.Length; i++)
							{
								if (loc_data.id == _stop_station_ids[i])
								{
									if (i > 0) 
									{
										prev_id = _stop_station_ids[i - 1]; 
										this.m_NextStationPrevId = prev_id; 
									}
									if (i < _stop_station_ids.Length - 1) 
									{
										next_id = _stop_station_ids[i + 1];
										this.m_NextStationNextId = next_id;
									}
									break;
								}
							}
						}
					}

					m_ViaCoursePrev = 0;
					m_ViaCourseNext = 0;
					int via_counter = 1;
					if (_via_station_ids.Length > 0)
					{
						for (int i = 0; i < _via_station_ids.Length; i++)
						{
							// Finds the sta_counter-th occurrence of the station in the via list;
							// its index i anchors the searches toward the previous and next via
							// entries.
							if (loc_data.id == _via_station_ids[i])
							{
								if (sta_counter == via_counter)
								{
									string[] nexts = new string[] { loc_data.next_station_id1, loc_data.next_station_id2, loc_data.next_station_id3, loc_data.next_station_id4};
									int[] move_buttons = new int[] { 1, 2, 4, 8 };
									eMoveType[] course_buttons = new eMoveType[] { eMoveType.Up, eMoveType.Down, eMoveType.Left, eMoveType.Right };

									// Finds the direction whose corrected neighbor is the via
									// entry before i, adds its bit and records it. It then walks
									// the via list backward into m_ViaStationPrev until prev_id is
									// reached: with via [P,x,y,S] and S at i=3 that gives [y,x,P].
									// A hop rejected by GetNextStationCourse removes the direction
									// again.
									if (prev_id > 0)
									{
										bool check = false;
										for (int dir = 0; dir < 4; dir++)
										{
											var stations = cSceneMaingame.SplitStation(nexts[dir]);
											if (stations.Length > 0)
											{
												for (int j = 0; j < stations.Length; j++)
												{
													stations[j] = m_pSceneMaingame.CheckStationIdCorrection(PlayerId, stations[j], dir);
													if (stations[j] == _via_station_ids[i - 1])
													{
														course += (byte)move_buttons[dir];
														m_ViaCoursePrev = (int)course_buttons[dir];
														m_pSceneMaingame.pNextStationId[dir] = prev_id;

														int k = 0;
														while (true)
														{
															var next_course = m_pSceneMaingame.GetNextStationCourse(_via_station_ids[i - k], _via_station_ids[i - 1 - k]);
															if (next_course >= 0)
															{
																m_ViaStationPrev[k] = _via_station_ids[i - 1 - k];
																if (prev_id == _via_station_ids[i - 1 - k])
																{
																	break;
																}
																k++;
																if (i - 1 - k < 0 || k > 2000)
																{
																	break;
																}
															}
															else
															{
																course -= (byte)move_buttons[dir];
																m_ViaCoursePrev = 0;
																m_pSceneMaingame.pNextStationId[dir] = 0;
																break;
															}
														}
														check = true;
														break;
													}
												}
											}
											if(check)
											{
												break;
											}
										}
									}

									// Mirror of the backward search: it walks forward into
									// m_ViaStationNext until next_id or the end of the via list.
									if (next_id > 0)
									{
										bool check = false;
										for (int dir = 0; dir < 4; dir++)
										{
											var stations = cSceneMaingame.SplitStation(nexts[dir]);
											if (stations.Length > 0)
											{
												for (int j = 0; j < stations.Length; j++)
												{
													stations[j] = m_pSceneMaingame.CheckStationIdCorrection(PlayerId, stations[j], dir);
													if (stations[j] == _via_station_ids[i + 1])
													{
														course += (byte)move_buttons[dir];
														m_ViaCourseNext = (int)course_buttons[dir];
														m_pSceneMaingame.pNextStationId[dir] = next_id;

														int k = 0;
														while (true)
														{
															var next_course = m_pSceneMaingame.GetNextStationCourse(_via_station_ids[i + k], _via_station_ids[i + 1 + k]);
															if (next_course >= 0)
															{
																m_ViaStationNext[k] = _via_station_ids[i + 1 + k];
																if (next_id == _via_station_ids[i + 1 + k])
																{
																	break;
																}
																k++;
																if (i + 1 + k >= _via_station_ids.Length)
																{
																	break;
																}
															}
															else
															{
																course -= (byte)move_buttons[dir];
																m_ViaCourseNext = 0;
																m_pSceneMaingame.pNextStationId[dir] = 0;
																break;
															}
														}
														check = true;
														break;
													}
												}
											}
											if (check)
											{
												break;
											}
										}
									}
									break;
								}
								via_counter++;
							}
						}
					}

					//波紋停止
					if (delete_move_flag && !m_pSceneMaingame.firstUseCard)
					{
						m_pSceneMaingame.SetMoveButtonActive(course - Move_button[(int)m_MoveCourse], true);
					}
					else 
					{
						m_pSceneMaingame.SetMoveButtonActive(course, true);
					}
					
					// firstUseCard only affects the first card-based button setup and is cleared
					// after it.
					m_pSceneMaingame.firstUseCard = false; //波紋停止
				}
				//移動のみ
				else if(delete_move_flag)
				{
					m_pSceneMaingame.ChangeMoveButtonActive(loc_data.move_type, IsBranchflag, Move_button[(int)m_MoveCourse]);
				}
				else 
				{
					m_pSceneMaingame.ChangeMoveButtonActive(loc_data.move_type, IsBranchflag, 0);
				}
			}
		}
		else
		{
			m_pSceneMaingame.ChangeMoveButtonActive(line, IsBranchflag, 0);
		}
		if(stop_detail_map_scale)
		{
			m_pSceneMaingame.pRoadClosedCeckFlag = false;
		}
	}

	public void SetTargetStation(int station, int route)
	{
		m_TargetRoute = route;
		m_TargetStation = station;
	}

	/// <summary>
	/// When the player's status names a UseTrain and use_train is set, that name replaces mdl_name,
	/// except in the PACMAN event for type 3, where only names containing "ijike" are accepted. The
	/// method returns early for the current model and for players below m_PlayerCount while
	/// isTrainChange is off. Otherwise it removes the old cars and builds the new model from the
	/// cache or from an asset bundle load.
	/// </summary>
	public void ChangeTrain(string mdl_name, bool use_train=true)
	{
		Debug.LogWarning("ChangeTrain "+mdl_name);
		if (cSystem.PrefMgr.GameData.PlayerInfo[this.PlayerId].Status.UseTrain != null && use_train)
		{
			if (m_pSceneMaingame.EventPACMAN
				&& cSystem.PrefMgr.GameData.PlayerInfo[this.PlayerId].Status.type == 3)
			{
				if (mdl_name.IndexOf("ijike") < 0)
				{
					return;
				}
			}
			else
			{
				mdl_name = cSystem.PrefMgr.GameData.PlayerInfo[this.PlayerId].Status.UseTrain;
			}

			if (cSystem.PrefMgr.GameData.PlayerInfo[this.PlayerId].Status.UseTrain.IndexOf("tra") < 0)
			{
				TransformExt.Child(this.m_pModel, "Sphere").SafeSetActivate(false);
			}
		}

		if (nowTrainModelName == mdl_name)
		{
			return;
		}


		if (!this.m_pSceneMaingame.isTrainChange && this.PlayerId < this.m_pSceneMaingame.m_PlayerCount)
		{
			return;
		}

		m_pSceneMaingame.SetErrorLog("ChangeTrain(" + mdl_name + ")");

		if (!IsChangeEffect)
		{
			StartCoroutine(m_pSceneMaingame.DrawChangeTrainEffect(this));
		}
		IsChangedTrainModel = false;
		Transform tra_child = TransformExt.Child(this.m_pCharacterModel, "Train");

		if (tra_child != null)
		{
			GameObject.Destroy(tra_child.gameObject);
		}

		GAMEOBJECT.Destroy(ref _go車両C);
		GAMEOBJECT.Destroy(ref _go車両F);
		GAMEOBJECT.Destroy(ref _go車両R);

		// Builds the cache key as folder/name: "tra_abc" gives "abc/tra_abc" and "tra_kiha01"
		// gives "01/tra_kiha01".
		string object_name = mdl_name.IndexOf("tra_kiha") >= 0 ? mdl_name.Replace("tra_kiha", string.Empty)+"/"+mdl_name : mdl_name.Replace("tra_", string.Empty)+"/"+mdl_name;
		nowTrainModelName = mdl_name;

		// Any earlier pending load container is destroyed, so only the newest request can finish.
		if (m_LoadingTrain != null)
		{
			Destroy(m_LoadingTrain);
		}
		//用意してあったやつをつかう
		if (cSystem.CharacterMgr.loadedTrain.ContainsKey(object_name))
		{
			CreateTrain(cSystem.CharacterMgr.loadedTrain[object_name].transform.GetChild(0).gameObject);
			this.IsChangeEffect = false;

			string delete_trainName = trainName;
			trainName = object_name;

			//　前の列車をアンロードする
			if (delete_trainName != null)
			{
				// The previously cached model is unloaded once the new one is in place, except
				// "ijike" models during the PACMAN event.
				if (!m_pSceneMaingame.EventPACMAN || delete_trainName.IndexOf("ijike") < 0)
				{
					cSystem.CharacterMgr.DestroyLoadedTrain(delete_trainName);
				}
			}
			
		}
		else{//取っといてないので、読み込む
			GameObject train = new GameObject(object_name);
			var binder = train.AddComponent<cModelAutoBind>();
			binder.AssetBundleName = TRAIN.PathAB.MDL(mdl_name);
			binder.AssetName = mdl_name;
			binder.IsResetTransform = false;
			// The callback runs only if no later ChangeTrain replaced m_LoadingTrain. It builds
			// the cars, caches the container for reuse and restarts the PACMAN animation if the
			// train is already moving.
			binder.OnLoadFinished = () =>
			{
				if (this.m_LoadingTrain == train)
				{
					this.CreateTrain(binder.transform.GetChild(0).gameObject);
					this.IsChangeEffect = false;
					cSystem.CharacterMgr.loadedTrain[object_name] = train;
					
					var delete_trainName = trainName;
					trainName = object_name;

					//　前の列車をアンロードする
					if (delete_trainName != null)
					{
						if (!m_pSceneMaingame.EventPACMAN || delete_trainName.IndexOf("ijike") < 0)
						{
							cSystem.CharacterMgr.DestroyLoadedTrain(delete_trainName);
						}
					}
					m_LoadingTrain = null;
					if(mdl_name == "tra_pacman" && this._PlayMakerFSM.ActiveStateName == "WatchView"){
						ChangePACMANMove(true);
					}
				}
			};
			
			m_LoadingTrain = train; 
		}
		
		m_pSceneMaingame.SetErrorLog("ChangeTrainEnd");
	}

	/// <summary>
	/// Teleports to a grid cell and sets the course to Wait, so moveTrain cannot register an
	/// arrival until a new course is set.
	/// </summary>
	public void ChangeTrainPos(XYs32 map_pos)
	{
		pMapPos = map_pos;
		this.transform.position = VELDANIA.GridToWorld(pMapPos, m_TrainPosOffsetY);
		this.m_MoveCourse = (byte)eMoveType.Wait;
	}

	/// <summary>
	/// Without a card it returns false, and for card types other than 4 it returns true. For type 4
	/// it returns false only when the station's first route is in the S_EXP_ROUTES list; an unknown
	/// station returns true.
	/// </summary>
	public bool can降車(int id駅)
	{
		if (this.pUseTrainCard == null)
		{
			return false;
		}

		if (this.m_UseTrainCardType != 4)
		{
			return true;
		}

		var sta_data = cSystem.DatabaseMgr.GetStationInfo(id駅);
		if (sta_data == null)
		{
			return true;
		}

		var ary_id = cSceneMaingame.SplitStation(cSystem.DatabaseMgr.GetMstCommons("S_EXP_ROUTES").value);
		if (System.Array.IndexOf(ary_id, sta_data.Routes_ids().ElementAt(0)) < 0){ return true; }

		return false;
	}

	private void CreateTrain(GameObject pfb)
	{
		// The source is deactivated first so the copy is created inactive and only becomes active
		// after it has a parent and a name; the cached source stays inactive.
		pfb.SetActive(false);
		GameObject train = GameObject.Instantiate(pfb);
		train.SetActive(true);
		train.SafeSetParent(this.m_pCharacterModel);
		train.name = "Train";

		GameObject root = new GameObject("TrainData");
		root.SafeSetParent(train);
		float dis_z = 0;

		for (int i = 0; i < TBL_車両NM.Length; i++)
		{
			//車両の子root化
			Transform trainChild = train.transform.Find(TBL_車両NM[i]);
			// A front car named "front" in lower case is accepted as well.
			if (i == 車両IDX_F && trainChild == null)
			{
				trainChild = train.transform.Find("front");
			}

			if (trainChild == null) { continue; }
			switch (i)
			{
				case 車両IDX_C:
					this._go車両C = trainChild.gameObject;
					this._go車両C.transform.parent = root.transform;
					break;
				case 車両IDX_F:
					this._go車両F = trainChild.gameObject;
					dis_z = this._go車両F.transform.localPosition.z;
					this._go車両F.transform.parent = root.transform;

					if (pfb.name.StartsWith("tra_pacmon"))
					{
						var particle = GameObjectExt.Child(this._go車両F, "pacmon/Particle pacmon");
						if (pfb.name.StartsWith("tra_pacmon_ijike"))
						{
							particle = GameObjectExt.Child(this._go車両F, "pacmon_ijike/Particle pacmon");
						}
						if(particle != null) { particle.gameObject.SetLocalScale(1.1f);	}
					}
					
					break;
				case 車両IDX_R:
					this._go車両R = trainChild.gameObject;
					this._go車両R.transform.parent = root.transform;
					break;
			}
		}

		float train_r_margin = 0f;
		if (this._go車両F)
		{
			if (this._go車両C && this._go車両R) { }
			else if (this._go車両R)
			{
				train_r_margin = -0.15f;
			}
		}
		// The car root is shifted back by twice the front car's z, plus a margin when only the
		// front and rear cars exist: with front z 0.5 that is -1.0 - 0.15 = -1.15.
		root.AddLocalPositionZ(dis_z * -2 + train_r_margin);
		// Models whose name lacks "tra" are lifted 0.3 units.
		if (nowTrainModelName != null && nowTrainModelName.IndexOf("tra") < 0)
		{
			train.SetLocalPositionY(0.3f);
		}
		// With all three cars the length is |front z| + |rear z|, for example 0.5 + 0.5 = 1.0, and
		// after the ×3 this gives 3.0, so a reversal push is 1.0. A front car alone gives 0.
		m_TrainScale = 0;
		if (this._go車両F)
		{
			if (this._go車両C && this._go車両R)
			{
				this.TrainCenterTransform.SetLocalPositionZ(root.transform.localPosition.z + this._go車両C.transform.localPosition.z);
				m_TrainScale = Mathf.Abs(this._go車両F.transform.localPosition.z) + Mathf.Abs(this._go車両R.transform.localPosition.z);
			}
			else if (this._go車両R)
			{
				this.TrainCenterTransform.SetLocalPositionZ(root.transform.localPosition.z + this._go車両F.transform.localPosition.z + this._go車両R.transform.localPosition.z);
				m_TrainScale = -train_r_margin;
			}
			else
			{
				this.TrainCenterTransform.SetLocalPositionZ(root.transform.localPosition.z);
			}
		}
		m_TrainScale *= 3;
		// Setting IsChangedTrainModel lets FixedUpdate resume movement on the next physics step.
		this.IsChangedTrainModel = true;
		applyAngle();
	}
	#endregion


	#region 車両の向き

	const int PLAYER_TRAIN_ALL = 3;

	/// <summary>
	/// Only the y of angle is used for a single car, while PLAYER_TRAIN_ALL sets the whole object's
	/// rotation; other indexes change nothing, but applyAngle still runs.
	/// </summary>
	public void SetTrainAngle(int index, Vector3 angle)
	{
		switch (index)
		{
			case 車両IDX_F: 
				this._angl車両[index] = (angle.y); break;
			case 車両IDX_C: 
				this._angl車両[index] = (angle.y); break;
			case 車両IDX_R: 
				this._angl車両[index] = (angle.y); break;
			case PLAYER_TRAIN_ALL: 
				this.SetLocalAngle(angle); break;
		}
		this.applyAngle();
	}

	/// <summary>
	/// Returns the stored yaw of one car, the whole object's local Euler angles for
	/// PLAYER_TRAIN_ALL, or zero for any other index.
	/// </summary>
	public Vector3 GetTrainAngle(int index)
	{
		switch (index)
		{
			case 車両IDX_F: return new Vector3(0f, this._angl車両[index], 0f);
			case 車両IDX_C: return new Vector3(0f, this._angl車両[index], 0f);
			case 車両IDX_R: return new Vector3(0f, this._angl車両[index], 0f);
			case PLAYER_TRAIN_ALL: return transform.localEulerAngles;
		}
		return Vector3.zero;
	}

	#endregion

	#region 各FSM State
	/// <summary>
	/// On entering the operate-wait state it allows camera touch, installs the wait action,
	/// refreshes the move buttons and stops the PACMAN walk animation.
	/// </summary>
	private void OnOperateWait()
	{
		var cameraMain = cSystem.CameraMgr.MainCamera.GetComponent<cCameraMain>();
		if(cameraMain != null)
		{
			cameraMain.IsEnableTouch = true;
		}

		m_Action = Action_OperateWait;
		SetChangeMoveButton(true);
		this.IsMoveEnd = false;
		ChangePACMANMove(false);
	}

	/// <summary>対象マスへ移動関数のUP</summary>
	private void OnMoveUP()
	{
		// If the FSM is already in Move_Up, TRANSITION is fired to advance it.
		if (this._PlayMakerFSM.ActiveStateName == "Move_Up")
		{
			this.TransitionFSM("TRANSITION");
		}
		var cur_pos = transform.localPosition;
		m_MoveCourse = (byte)eMoveType.Up;

		// The target is the cell one row up at the current height, and the step is speed *
		// MOVE_SPEED along +z. A speed of 5 or more snaps the yaw to 180°; slower trains only set
		// next_view and let SetTrainAngle animate the turn.
		m_vTargetPos = VELDANIA.GridToWorld(pMapPos+new XYs32(0,-1),cur_pos.y);
		m_vAddPos = new Vector3(0, 0, 1f*m_MoveSpeed*MOVE_SPEED);
		
		//車体回転
		if (m_MoveSpeed >= 5f)
		{
			this.SetLocalAngle(new Vector3(0, 180f, 0f));
		}
		else
		{
			this.next_view = eView.eVIEW_UP;
		}
	}

	/// <summary>対象マスへ移動関数のDOWN</summary>
	private void OnMoveDown()
	{
		if (this._PlayMakerFSM.ActiveStateName == "Move_Down")
		{
			this.TransitionFSM("TRANSITION");
		}

		var cur_pos = transform.localPosition;
		m_MoveCourse = (byte)eMoveType.Down;
		// Same scheme as OnMoveUP toward +1 row along -z; the snapped yaw is 360°.
		m_vTargetPos = VELDANIA.GridToWorld(pMapPos + new XYs32(0, 1), cur_pos.y);
		m_vAddPos = new Vector3(0, 0, -1f * m_MoveSpeed * MOVE_SPEED);
        if (m_MoveSpeed >= 5f)
        {
            this.SetLocalAngle(new Vector3(0, 360f, 0f));
        }
        else
        {
            this.next_view = eView.eVIEW_DOWN;
        }
    }

	/// <summary>対象マスへ移動関数のLEFT</summary>
	private void OnMoveLeft()
	{
		if (this._PlayMakerFSM.ActiveStateName == "Move_Left")
		{
			this.TransitionFSM("TRANSITION");
		}

		var cur_pos = transform.localPosition;
		m_MoveCourse = (byte)eMoveType.Left;
		// Same scheme toward -1 column along -x; the snapped yaw is 450°.
		m_vTargetPos = VELDANIA.GridToWorld(pMapPos + new XYs32(-1, 0), cur_pos.y);
		m_vAddPos = new Vector3(-1f * m_MoveSpeed * MOVE_SPEED, 0, 0);
        if (m_MoveSpeed >= 5f)
        {
            this.SetLocalAngle(new Vector3(0, 450f, 0f));
        }
        else
        {
            this.next_view = eView.eVIEW_LEFT;
        }
    }

	/// <summary>対象マスへ移動関数のRIGHT</summary>
	private void OnMoveRight()
	{
		if (this._PlayMakerFSM.ActiveStateName == "Move_Right")
		{
			this.TransitionFSM("TRANSITION");
		}
		var cur_pos = transform.localPosition;
		m_MoveCourse = (byte)eMoveType.Right;
		// Same scheme toward +1 column along +x; the snapped yaw is 270°.
		m_vTargetPos = VELDANIA.GridToWorld(pMapPos + new XYs32(1, 0), cur_pos.y);
		m_vAddPos = new Vector3(1f * m_MoveSpeed * MOVE_SPEED, 0, 0);
        if (m_MoveSpeed >= 5f)
        {
            this.SetLocalAngle(new Vector3(0, 270f, 0f));
        }
        else
        {
            this.next_view = eView.eVIEW_RIGHT;
        }
    }

	/// <summary>
	/// On entering the watch state it disables camera touch and, with a card, picks which chain to
	/// follow. Split mode compares the previous stop with the status NextStation for the current
	/// course; otherwise the course must match m_ViaCoursePrev or m_ViaCourseNext. Only the
	/// non-split path resets m_ViaStationCount and re-arms split mode when both courses are equal.
	/// </summary>
	private void OnWatchView()
	{
		m_Action = Action_WatchView;
		this.IsMoveEnd = false;

		this.IsBranchflag = false;
		var cameraMain = cSystem.CameraMgr.MainCamera.GetComponent<cCameraMain>();
		if(cameraMain != null)
		{
			cameraMain.IsEnableTouch = false;
		}

		if (m_UseTrainCard != null)
		{
			// Maps eMoveType to direction index 0 to 3, so a Left course reads NextStation[2].
			int[] select_course = new int[5];
			select_course[0] = 0;
			select_course[(int)eMoveType.Up] = 0;
			select_course[(int)eMoveType.Down] = 1;
			select_course[(int)eMoveType.Left] = 2;
			select_course[(int)eMoveType.Right] = 3;

			if (m_ViaStationSplit)
			{
				m_ViaStationSplit = false;
				if (m_NextStationPrevId == cSystem.PrefMgr.GameData.PlayerInfo[PlayerId].Status.NextStation[select_course[(int)m_MoveCourse]])
				{
					for (int i = 0; i < m_ViaStationPrev.Length; i++)
					{
						m_ViaStation[i] = m_ViaStationPrev[i];
					}
					m_NextStationId = m_NextStationPrevId;
				}
				else
				{
					for (int i = 0; i < m_ViaStationNext.Length; i++)
					{
						m_ViaStation[i] = m_ViaStationNext[i];
					}
					m_NextStationId = m_NextStationNextId;
				}
			}
			else
			{
				if (m_MoveCourse == m_ViaCoursePrev)
				{
					for (int i = 0; i < m_ViaStationPrev.Length; i++)
					{
						m_ViaStation[i] = m_ViaStationPrev[i];
					}
					m_NextStationId = m_NextStationPrevId;
				}
				else if (m_MoveCourse == m_ViaCourseNext)
				{
					for (int i = 0; i < m_ViaStationNext.Length; i++)
					{
						m_ViaStation[i] = m_ViaStationNext[i];
					}
					m_NextStationId = m_NextStationNextId;
				}

				m_ViaStationSplit = false;
				if (m_ViaCourseNext == m_ViaCoursePrev)
				{
					m_ViaStationSplit = true;
				}
				m_ViaStationCount = 0;
			}
		}
		ChangePACMANMove(true);
	}

	/// <summary>
	/// Fires TRANSITION, marks the move finished for outside callers and removes the per-frame
	/// action.
	/// </summary>
	private void OnMoveEnd()
	{	
		this.TransitionFSM("TRANSITION");
		this.IsMoveEnd = true;
		ChangePACMANMove(false);

		m_Action=null;
	}

	/// <summary>
	/// Direction index 0 to 3 sets the course, now_view and a fixed yaw, then straightens every
	/// car; next_view is left unchanged.
	/// </summary>
	public void SetTrainAngleY(int index)
	{
		if (index == 0)
		{
			m_MoveCourse = (byte)eMoveType.Up;
			now_view = eView.eVIEW_UP;
			this.SetLocalAngle(new Vector3(0f, 360f, 0f));
		}
		if (index == 1)
		{
			m_MoveCourse = (byte)eMoveType.Down;
            now_view = eView.eVIEW_DOWN;
			this.SetLocalAngle(new Vector3(0f, 180f, 0f));
		}
		if (index == 2)
		{
			m_MoveCourse = (byte)eMoveType.Left;
            now_view = eView.eVIEW_LEFT;
			this.SetLocalAngle(new Vector3(0f, 270f, 0f));
		}
		if (index == 3)
		{
			m_MoveCourse = (byte)eMoveType.Right;
            now_view = eView.eVIEW_RIGHT;
			this.SetLocalAngle(new Vector3(0f, 450f, 0f));
		}

		Ary.Fill(this._angl車両, 0f);
		this.applyAngle();
	}

	/// <summary>
	/// Only affects the operating player in the PACMAN event, and only when the exact child path
	/// exists with an Animator; "stop" and "move" are always set as opposites.
	/// </summary>
	public void ChangePACMANMove(bool move_flag)
	{
		
		if (m_pSceneMaingame.EventPACMAN && cSystem.CharacterMgr.OperatePlayerIndex == this.PlayerId)
		{
			Transform child = transform.Find("Model/PACMAN/tra_pacman(Clone)");

			if (child != null)
			{
				Animator animator = child.GetComponent<Animator>();

				if (animator != null)
				{
					animator.SetBool("stop", !move_flag);
					animator.SetBool("move", move_flag);
				}
			}
		}
	}

	private void OnFPS_iTweenComplete()
	{
		this.TransitionFSM("TRANSITION");
		Debug.Log("TransitioFSM(OnFPS)");
	}

	private void OnTPS_iTweenComplete()
	{
		this.TransitionFSM("TRANSITION");
		Debug.Log("TransitioFSM(OnTPS)");
	}
	public void MenuWindowOpen()
	{
		Debug.Log("メニューひらく");
	}
	public void MenuWindowOpenComplete()
	{
		Debug.Log("メニューひらく完了");
	}
	public void MenuWindowClose()
	{
		Debug.Log("メニューとじる");
	}

	/// <summary>
	/// For asset-bundle manager notifications it instantiates each GameObject argument without
	/// "(Clone)" in its name and registers the AudioSource found on the loaded asset, not on the
	/// new instance.
	/// </summary>
	public override bool Notify(cMonoBehaviourEx subject)
	{
		bool result = base.Notify(subject);
		if (subject is cAssetBundleManager)
		{
			for (int i = 0; i < subject.SubjectData.Count(); i++)
			{
				GameObject bundle = subject.SubjectData[i].Argument[0] as GameObject;
				if (bundle != null)
				{
					GameObject model = GameObject.Instantiate(bundle);
					model.name = model.name.Replace("(Clone)", string.Empty);
					AudioSource source = bundle.GetComponent<AudioSource>();
					if (source != null) {
						cSystem.AudioMgr.RegisterDirect(source);
						Debug.Log("読み込み:"+source.name);
					}
				}
			}
		}
		return result;
	}
	#region アクション

	/// <summary>
	/// Once the camera has finished a reset and has no new target, it consumes the reset flag,
	/// refreshes the buttons and advances the camera FSM. It always returns false, so it stays
	/// installed until the state changes.
	/// </summary>
	private bool Action_OperateWait()
	{
		if (cSystem.CameraMgr.IsResetMoveEnable && cSystem.CameraMgr.NewTarget == null)
		{
			cSystem.CameraMgr.IsResetMoveEnable = false;
			SetChangeMoveButton(true);
			cSystem.CameraMgr.NotifyTransitionFSM("TRANSITION");
		}

		return false;
	}

	private bool Action_Operate()
	{
		return false;
	}

	private bool Action_WatchView()
	{
		return false;
	}

	public void ClearCoroutineAction()
	{
		m_Action = null;
	}

	/// <summary>
	/// Yields before each poll, so an action set during a frame first runs on the next frame; an
	/// action that returns true is removed.
	/// </summary>
	private IEnumerator Action_Scheduler()
	{
		while (true)
		{
			yield return null;

			if (m_Action == null) { continue; }

			if (m_Action())
			{
				m_Action = null;
			}
		}
	}
#endregion
	#endregion
}
