/*
 * Drives the main game scene's per-frame work. LoadWait_Finish runs once loading ends: it aims the
 * camera at the operating player's train, then either skips destination selection or advances the
 * FSM and fills in each player's avatar face and numbered balloon, and finally raises the
 * last-destination flag when one destination remains. Update refreshes the time-limit readout,
 * steps the coin, stamina and point effects, tints popup buttons and records the peak managed heap
 * size. FixedUpdate counts down the multiplayer turn limit and reacts on expiry according to the
 * active PlayMaker state name, then polls station changes and steps the timed station-name,
 * route-complete and train-angle displays. These methods share state only through the scene's
 * member fields and the FSM's active state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

//============================================================================
public partial class cSceneMaingame : cScene
{
	/// <summary>
	/// Dereferences OperatePlayer() and Player(n) without null checks, so the players must already
	/// exist in CharacterMgr when this runs.
	/// </summary>
	private void LoadWait_Finish()
	{
		// The camera follows the operating player's train center with no offset.
		cSystem.CameraMgr.SetTarget( cSystem.CharacterMgr.OperatePlayer().TrainCenterTransform, 0.5f, Vector3.zero );

		// 目的地がない（目的地選択回数）場合は目的地選択をスキップする
		if (cSystem.PrefMgr.GameData.QuestInfo.LastDestinationFlag ) {
			// The flag is only raised at the end of this method. A quest that starts with one
			// destination therefore still goes through TRANSITION and the avatar setup on this
			// call, and only a later call takes SWITCH_2.
			TransitionFSM( "SWITCH_2" );
		} else {
			TransitionFSM( "TRANSITION" );

			// 人数分を表示
			for (int n = 0; n < ConstDef.MAX_PLAYER; ++n)
			{
				// Loops over every MAX_PLAYER slot, but only slots below m_PlayerCount get HUD
				// setup; the rest are left untouched.
				if (n < m_PlayerCount) {
					cPlayer player = cSystem.CharacterMgr.Player (n);
					Transform transImage = player.pModel.Child ("HUD_avatar/Image");

					if (transImage != null) {
						int avatarID = cSystem.PrefMgr.GameData.PlayerInfo [n].Status.Avatar;
						var avatarInfo = cSystem.DatabaseMgr.GetAvatarInfo (avatarID);
						// The face resource name is the avatar filename with "face_" inserted
						// three characters from the end. For example, "av_001" (length 6) becomes
						// "av_face_001". A filename shorter than three characters makes Insert
						// throw.
						var res = avatarInfo.avatar_filename.Insert (avatarInfo.avatar_filename.Length - 3, "face_");
						var binder = cGraphicAutoBind.Create (transImage, "avatar/avatar_face_02", res);
						// Once the graphic has loaded, it is resized to its native size so faces
						// of differing dimensions are not stretched to the old rect; images
						// without a Graphic component are skipped.
						binder.OnLoadFinished = ()=>
							{
								var img = transImage.GetComponent<UnityEngine.UI.Graphic>();
								if(img!=null){
									img.SetNativeSize();
								}
							};	
						transImage.gameObject.SafeSetActivate(on: true);
					} else {
						Debug.LogWarning ("HUD_avatar/Imageが見つかりませんでした。");
					}

					Transform transBalloon = player.pModel.Child ("HUD_avatar/balloon");

					if (transBalloon != null) {
						transBalloon.gameObject.SafeSetActivate (on: true);
						// Balloon textures are numbered from 1, so slot 0 loads
						// "main_avatar_balloon_1P".
						int j = n + 1;
						RawImage image = transBalloon.GetComponent<RawImage> ();

						if (image != null) {
							// The 'as' cast leaves the texture null if the resource is missing or
							// is not a Texture2D.
							image.texture = (Resources.Load("Texture/UI/MainGame/fix/main_avatar_balloon_" + j + "P") as Texture2D);
						}
					}
				}
			}
		}
		
		// ラストフラグ
		if (cSystem.PrefMgr.GameData.QuestInfo.Destination.Length == 1) {
			// Set after the branch above, so it only changes what the next call does.
			cSystem.PrefMgr.GameData.QuestInfo.LastDestinationFlag = true;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy ();

		// Unity's object truth test is also false for a destroyed SoPRankFrame, so release is
		// skipped in that case.
		if (this.SoPRankFrame) {
			this.SoPRankFrame.release ();
		}
	}

	// [A1 -> A4] 更新処理
	protected override void Update()
	{
		base.Update();

		if (this.pMaingameUI != null)
		{
			// m_TimeLimitFixed keeps falling below zero in states FixedUpdate does not handle on
			// expiry, so the readout is clamped to 0.
			this.pMaingameUI.UpdateTimeLimitDisp(this.m_TimeLimitFixed > 0.0f ? this.m_TimeLimitFixed : 0.0f);
		}

		// 演出.
		EffectUpdate();

		// タッチによるマップ移動.
		MapMoveUpdate ();
		
		UpdateToDestinationMapPos();
		
		VoiceUpdate();
		
		// Converts bytes to megabytes: 52,428,800 bytes gives 50.0. Passing false reads the
		// current figure without forcing a collection.
		float memory = System.GC.GetTotalMemory(false) / 1024f / 1024f;
		
		// Only a new peak is written to PlayerPrefs, so a write happens only when the peak rises.
		if (memory > m_MaxMemory) 
		{
			m_MaxMemory = memory;
			PlayerPrefsWrapper.SetFloat("MaxMemory",m_MaxMemory);
		}
	}

	// [Ax -> Ax] 更新処理
	private void FixedUpdate()
	{
		// The countdown runs only in multiplayer and only while m_bTimeLimitStop is false; this
		// method sets the stop flag but never clears it.
		if (!m_bTimeLimitStop)
		{
			if (cSystem.MultiPlayMgr.IsMultiMode)
			{
				this.m_TimeLimitFixed -= Time.fixedDeltaTime;

				// Once the limit is reached, the response depends on the PlayMaker state. In
				// states not listed, the timer keeps falling below zero and this check repeats
				// every step.
				if (this.m_TimeLimitFixed <= 0.0f)
				{
					if (_PlayMakerFSM.Fsm.ActiveStateName == "OperateTurn")
					{
						// Runs the standard timeout sequence: TurnTimeOut, timer pinned at 0,
						// countdown stopped, and the turn marked as timed out through
						// m_IsTimeLimitTurn. SetUseTrainMask runs before it.
						SetUseTrainMask ();
						this.TurnTimeOut();
						this.m_TimeLimitFixed = 0.0f;
						this.m_bTimeLimitStop = true;
						this.m_IsTimeLimitTurn = true;
					}
					else if (_PlayMakerFSM.Fsm.ActiveStateName == "UseTrainPopupOperate")
					{
						// Only the FSM is switched here and the timer is not stopped, so SWITCH_2
						// is sent again on every fixed step while this state stays active.
						TransitionFSM( "SWITCH_2" );
					}
					else if (_PlayMakerFSM.Fsm.ActiveStateName == "ConsolidatedRPopupOperate")
					{
						bool use = true;

						// If the consolidated popup is already closing, the timeout is deferred:
						// nothing is reset and the check repeats on the next step.
						GameObject obj = pMaingameUI.go(cMaingameUI.eUIType.PopupConsolidated);
						if (obj != null)
						{
							cSelnoriaPopup popup = obj.GetComponent<cSelnoriaPopup>();
							if (popup != null && popup.isClosing)
							{
								use = false;
							}
						}

						if (use)
						{
							SetUseTrainMask ();
							this.TurnTimeOut();
							this.m_TimeLimitFixed = 0.0f;
							this.m_bTimeLimitStop = true;
							this.m_IsTimeLimitTurn = true;

							TransitionFSM( "SWITCH_1" );
						}
					}
					else if (_PlayMakerFSM.Fsm.ActiveStateName == "OperateActor")
					{
						this.TurnTimeOut();
						this.m_TimeLimitFixed = 0.0f;
						this.m_bTimeLimitStop = true;
						this.m_IsTimeLimitTurn = true;
					}
					else if (_PlayMakerFSM.Fsm.ActiveStateName == "MoveUp"
						|| _PlayMakerFSM.Fsm.ActiveStateName == "MoveDown"
						|| _PlayMakerFSM.Fsm.ActiveStateName == "MoveLeft"
						|| _PlayMakerFSM.Fsm.ActiveStateName == "MoveRight"
					)
					{
						// In the Move states, the train-card close handler and the local-button
						// handler run before the usual timeout sequence.
						this.OnClickUseTrainCardClose();
						this.onClickLocalButton();
						this.TurnTimeOut();
						this.m_TimeLimitFixed = 0.0f;
						this.m_bTimeLimitStop = true;
						this.m_IsTimeLimitTurn = true;
					}
					else if (_PlayMakerFSM.Fsm.ActiveStateName == "ConsolidatedPopupOperate")
					{
						bool use = true;

						GameObject obj = pMaingameUI.go(cMaingameUI.eUIType.PopupConsolidated);
						if (obj != null)
						{
							cSelnoriaPopup popup = obj.GetComponent<cSelnoriaPopup>();
							if (popup != null && popup.isClosing)
							{
								use = false;
							}
						}
						
						if (use)
						{
							this.TurnTimeOut();
							this.m_TimeLimitFixed = 0.0f;
							this.m_bTimeLimitStop = true;
							this.m_IsTimeLimitTurn = true;

							this.TransitionFSM( "SWITCH_2" );
						}
					}
					else if (_PlayMakerFSM.Fsm.ActiveStateName  == "DeckSelectOperate" || _PlayMakerFSM.Fsm.ActiveStateName  == "DeckSelectOperate 2")
					{
						// Deck selection on expiry only advances the FSM and stops the timer;
						// TurnTimeOut is not called and m_IsTimeLimitTurn is left as it was.
						TransitionFSM( "TRANSITION" );
						this.m_TimeLimitFixed = 0.0f;
						this.m_bTimeLimitStop = true;
					}
				}
			}
		}
		
		// 移動用駅の増減チェック.
		bool	setFlag = false;
		// Compares the operating player's first four NextStation entries with the cached
		// m_CheckNextStation, copying any change and setting setFlag. The loop stops early if
		// PlayerInfo is null, has no more than i entries, or no player is operating.
		for (int i = 0; i < 4; i++)
		{
			if(cSystem.PrefMgr.GameData.PlayerInfo == null) {
				break;
			}
			if(cSystem.PrefMgr.GameData.PlayerInfo.Length <= i) {
				break;
			}
			if(cSystem.CharacterMgr.OperatePlayerIndex < 0) {
				break;
			}
			if (m_CheckNextStation[i] != cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NextStation[i])
			{
				m_CheckNextStation[i] = cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NextStation[i];
				setFlag = true;
			}
		}
		
		// T1からT2のターン切り替わりのタイミングで燃料通貨を変更したり移動可能マーク付けたり演出切り換え.
		m_DrawStateCount += Time.fixedDeltaTime;
		// A refresh fires when the accumulator passes 3.333 seconds (3 + 1/3) or a next station
		// changed. While m_TurnCount is 0 the accumulator is not reset, so the first step after
		// the count rises refreshes at once.
		if (m_DrawStateCount > (3.0f + (1.0f/3.0f)) || setFlag)
		{
			if(m_TurnCount > 0) {
				m_DrawStateCount = 0;
				
				// 駅ステータスアイコンを描画.
				this.setStatusIcon();
				
				// Each refresh flips m_EventDrawSwitching, so its value alternates from one
				// refresh to the next.
				m_EventDrawSwitching = ! m_EventDrawSwitching;
				if( cSystem.CharacterMgr.WaitBranch() == false || cSystem.CharacterMgr.IsMyOperate)
				{
					if((_PlayMakerFSM != null && _PlayMakerFSM.Fsm.ActiveStateName == "OperateTurn") || (_PlayMakerFSM != null && _PlayMakerFSM.Fsm.ActiveStateName == "OperateActor"))
					{
						// SetToDestination(true) is called with m_setToDestination_preStation
						// cleared to 0, only while TrainMoveButtonReset is hidden and the state is
						// OperateTurn or OperateActor.
						if (pMaingameUI.go(cMaingameUI.eUIType.TrainMoveButtonReset).GetActive() == false)
						{
							m_setToDestination_preStation = 0;
							SetToDestination(true);
						}
					}
				}
			}
		}

		// 駅名表示.
		if (m_StationNameFlag > 0)
		{
			// The station-name panel scales in during its first 0.1 s and can hide after 5/6 s
			// (about 0.833 s); m_StationNameCount is never reset in this method.
			this.m_StationNameCount += Time.fixedDeltaTime;
			if (this.m_StationNameCount > (5.0f/6.0f))
			{
				if (_PlayMakerFSM != null && _PlayMakerFSM.Fsm.ActiveStateName != "OperateActor")
				{
					// A flag value of 1 lets the panel hide. A value of 2 or more keeps it shown,
					// as do the OperateActor state and a null FSM.
					if (m_StationNameFlag < 2)
					{
						m_StationNameFlag = 0;
						var o = pMaingameUI.go(cMaingameUI.eUIType.StationNamePanel);
						if (o != null) {
							o.SafeSetActivate (false);
						}
					}
				}
			}
			else if (this.m_StationNameCount < 0.1f)
			{
				var o = pMaingameUI.go(cMaingameUI.eUIType.StationNamePanel);
				if (o != null)
				{
					// Below 5/60 s (about 0.083 s), the scale is 0.16 × (count × 60 + 1): 0.32 at
					// 1/60 s and 0.8 at 4/60 s. From 5/60 s up to 0.1 s it is fixed at 0.7.
					if (this.m_StationNameCount < ((1.0f/60.0f)*5.0f))
					{
						o.SetLocalScale (0.16f * (this.m_StationNameCount * 60.0f + 1.0f));
					}
					else
					{
						o.transform.localScale = VEC3.New(0.7f);
					}
				}
			}
		}

		// 経路完成メッセージ表示.
		if (this.m_RouteCompleteNameFlag)
		{
			this.m_RouteCompleteNameCount += Time.fixedDeltaTime;
			if (this.m_RouteCompleteNameCount > 3.0f)
			{
				this.m_RouteCompleteNameFlag = false;
				GameObject o = pMaingameUI.go(cMaingameUI.eUIType.ef_station_02);
				if (o != null)
				{
					o.SafeSetActivate(false);
				}
			}
			else if (this.m_RouteCompleteNameCount < 0.1f)
			{
				// The effect is switched on only on the first step, when the count equals one
				// fixed step; it is switched off once the count passes 3 seconds.
				if( this.m_RouteCompleteNameCount <= Time.fixedDeltaTime )
				{
					GameObject o = pMaingameUI.go(cMaingameUI.eUIType.ef_station_02);
					if (o != null)
					{
						o.SafeSetActivate(true);
					}
				}
			}
		}

		// 列車描画向き変更.
		for (int i = 0; i < cSystem.CharacterMgr.PlayerCount; i++)
		{
			// Each entry is a one-shot request. Values above 100 are passed unchanged with false,
			// 1 to 4 are passed as 0 to 3 with true, and 5 to 100 set no angle. In every case the
			// entry is cleared and the train is moved back to its map position.
			if (this.m_TrainChangeAngleStation[i] > 0)
			{
				if (this.m_TrainChangeAngleStation[i] > 100)
				{
					this.SetTrainAngle(i, this.m_TrainChangeAngleStation[i], false);
				}
				else if (this.m_TrainChangeAngleStation[i] <= 4)
				{
					this.SetTrainAngle(i, (this.m_TrainChangeAngleStation[i] - 1), true);
				}
				this.m_TrainChangeAngleStation[i] = 0;
				cSystem.CharacterMgr.Player(i).ChangeTrainPos(cSystem.CharacterMgr.Player(i).pMapPos);
				
				if (i == cSystem.CharacterMgr.OperatePlayerIndex)
				{
					// For the operating player, camera movement is switched off after the train is
					// repositioned.
					this.OnCameraMoveEnable(false);
				}
			}
		}
	}
	
	public void EffectUpdate()
	{
		// Each of four slots eases its coin icon from the origin toward m_CoinUpPos over
		// EFFECT_ANIMETIME, using Time.deltaTime because this runs from Update. The easing maps
		// fraction t to 1 − (1 − t)³ of the target, so at t = 0.5 the icon is 0.875 of the way
		// there.
		for (int i = 0; i < 4; ++i) {
			if( m_CoinUpEnable[i]) {
				
				bool isFinish = false;
				m_CoinUpTime[i] += Time.deltaTime;
				
				if( m_CoinUpTime[i] >= EFFECT_ANIMETIME) {
					// Clamping the time makes the final frame land exactly on the target position.
					m_CoinUpTime[i] = EFFECT_ANIMETIME;
					isFinish = true;
				}
				
				Vector2 tgtpos;
				tgtpos.x = iTween.easeOutCubic(0.0f, m_CoinUpPos[i].x, m_CoinUpTime[i]/EFFECT_ANIMETIME );
				tgtpos.y = iTween.easeOutCubic(0.0f, m_CoinUpPos[i].y, m_CoinUpTime[i]/EFFECT_ANIMETIME );
				
				if (m_CoinUpOBJ[i] != null) {
					m_CoinUpOBJ[i].SetLocalPosition(tgtpos.x, tgtpos.y, 0.0f);
				}
				else {
					// A missing coin object ends the slot at once, without the icon burst.
					isFinish = true;
				}
				if( isFinish) {
					if (m_CoinUpOBJ[i] != null) {
						// The slot's ef_icon is turned off, moved to the coin's final position and
						// turned on again, and then the slot is freed.
						GameObject ef_icon = GameObject.Find( "SceneMaingame/UI/Canvas4/ef_icon"+i);
						if( ef_icon) {
							ef_icon.SafeSetActivate(false);
							ef_icon.SetLocalPosition( m_CoinUpOBJ[i].transform.localPosition);
							ef_icon.SafeSetActivate(true);
						}
					}
					m_CoinUpEnable[i] = false;
				}
			}
		}
		
		if (m_CoinDownEnable) {
			// isActive is true when the coin-down object is inactive, so the effect also ends if
			// something else hid it. Otherwise it ends once down_01 has played through
			// (normalizedTime ≥ 1).
			bool isActive = !m_CoinDownOBJ.GetActive();
			
			var anim = m_CoinDownOBJ.GetComponent<Animator>();
			anim.speed = m_Anim_speed;
			
			if ((anim.GetCurrentAnimatorStateInfo(0).IsName("down_01") &&
			     anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)||
				isActive) {
				m_CoinDownOBJ.SafeSetActivate(false);
				m_CoinDownEnable = false;
			}
		}

		for (int i = 0; i < 4; ++i) {
			if( m_StaminaUpEnable[i]) {
				
				bool isFinish = false;
				m_StaminaUpTime[i] += Time.deltaTime;
				
				if( m_StaminaUpTime[i] >= EFFECT_ANIMETIME) {
					m_StaminaUpTime[i] = EFFECT_ANIMETIME;
					isFinish = true;
				}
				
				Vector2 tgtpos;
				tgtpos.x = iTween.easeOutCubic(0.0f, m_StaminaUpPos[i].x, m_StaminaUpTime[i]/EFFECT_ANIMETIME );
				tgtpos.y = iTween.easeOutCubic(0.0f, m_StaminaUpPos[i].y, m_StaminaUpTime[i]/EFFECT_ANIMETIME );
				
				if (m_StaminaUpOBJ[i] != null) {
					m_StaminaUpOBJ[i].SetLocalPosition(tgtpos.x, tgtpos.y , 0.0f);
				}
				else {
					isFinish = true;
				}
				if( isFinish) {
					if (m_StaminaUpOBJ[i] != null) {
						GameObject ef_icon = GameObject.Find( "SceneMaingame/UI/Canvas4/ef_icon"+i);
						if( ef_icon) {
							ef_icon.SafeSetActivate(false);
							ef_icon.SetLocalPosition( m_StaminaUpOBJ[i].transform.localPosition);
							ef_icon.SafeSetActivate(true);
						}
					}

					// A finished stamina icon refreshes the local player's electric and fuel power
					// readouts, so the new values appear only after the animation.
					this.pMaingameUI.UpdatePowerDisp( cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.pMyIndex].Status.ElectricPower );
					m_StaminaUpEnable[i] = false;
					
					this.pMaingameUI.UpdateFuelPowerDisp( cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.pMyIndex].Status.FuelPower );
				}
			}
		}
		if (m_StaminaDownEnable)
		{
			bool isActive = !m_StaminaDownOBJ.GetActive();

			var anim = m_StaminaDownOBJ.GetComponent<Animator>();
			anim.speed = m_Anim_speed;

			if ((anim.GetCurrentAnimatorStateInfo(0).IsName("down_01") &&
			     anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)||
				isActive)
			{
				// The same readout refresh happens when the stamina-down animation ends or its
				// object was hidden.
				this.pMaingameUI.UpdatePowerDisp( cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.pMyIndex].Status.ElectricPower );
				m_StaminaDownOBJ.SafeSetActivate(false);
				m_StaminaDownEnable = false;

				this.pMaingameUI.UpdateFuelPowerDisp( cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.pMyIndex].Status.FuelPower );
			}
		}
		
		for (int i = 0; i < 4; ++i)
		{
			if( m_PointUpEnable[i])
			{
				bool isFinish = false;
				
				m_PointUpTime[i] += Time.deltaTime;
				
				if( m_PointUpTime[i] >= EFFECT_ANIMETIME)
				{
					m_PointUpTime[i] = EFFECT_ANIMETIME;
					isFinish = true;
				}
				
				Vector2 tgtpos;
				tgtpos.x = iTween.easeOutCubic(0.0f, m_PointUpPos[i].x, m_PointUpTime[i]/EFFECT_ANIMETIME );
				tgtpos.y = iTween.easeOutCubic(0.0f, m_PointUpPos[i].y, m_PointUpTime[i]/EFFECT_ANIMETIME );
				
				if (m_PointUpOBJ[i] != null)
				{
					m_PointUpOBJ[i].SetLocalPosition(tgtpos.x, tgtpos.y , 0.0f);
				}
				else
				{
					isFinish = true;
				}
				if( isFinish)
				{
					if (m_PointUpOBJ[i] != null)
					{
						GameObject ef_icon = GameObject.Find( "SceneMaingame/UI/Canvas4/ef_icon"+i);
						if( ef_icon)
						{
							ef_icon.SafeSetActivate(false);
							ef_icon.SetLocalPosition( m_PointUpOBJ[i].transform.localPosition);
							ef_icon.SafeSetActivate(true);
						}
					}
					// A finished point icon refreshes the point readout of every player, not only
					// slot i.
					for (int n = 0; n < this.m_PlayerCount; n++)
					{
						this.pMaingameUI.UpdatePointDisp( cSystem.PrefMgr.GameData.PlayerInfo[n].Status.Point, n );
					}
					
					m_PointUpEnable[i] = false;
				}
			}
		}
		
		// While m_TimerColor runs, AchieveMissionMsg fades from alpha 1 to 0 with ease-out; at 50%
		// complete the alpha is 1 − 0.875 = 0.125.
		if (m_TimerColor.Update(Time.deltaTime) || !m_TimerColor.HasCompleted()) {
			
			float tgtAlpha = iTween.easeOutCubic(1.0f, 0.0f, m_TimerColor.GetPercentageComplete());
			
			GameObject tgtObj = pMaingameUI.go(cMaingameUI.eUIType.AchieveMissionMsg);
			tgtObj.GetComponent<CanvasGroup>().alpha = tgtAlpha;
		}
		
		
		if (m_TimerOperationPlayer.Update(Time.deltaTime) || !m_TimerOperationPlayer.HasCompleted()) {
			
			float tgtAlpha = iTween.easeOutCubic(1.0f, 0.0f, m_TimerOperationPlayer.GetPercentageComplete());
			
			GameObject tgtObj = pMaingameUI.go(cMaingameUI.eUIType.Text_OperationPlayer);
			// Applies the same fade to the operating-player banner, written as a byte alpha: 0.125
			// × 255 truncates to 31.
			tgtObj.GetComponent<Image>().color = new Color32(255,255,255,(byte)(tgtAlpha*255));
		}
	}
	
	public void MapMoveUpdate()
	{
		GameObject popUpMenu = pMaingameUI.go(cMaingameUI.eUIType.PopupMenu);
		
		// Popup right buttons show full white only during the local player's operation in
		// OperateTurn or OperateActor; otherwise they are dimmed to 100/255 grey. Only active
		// popups are touched.
		if (popUpMenu != null && popUpMenu.activeSelf) {
			GameObject rightButton = pMaingameUI.go(cMaingameUI.eUIType.PopupMenuRightButton);
			
			if (rightButton != null) {
				if (cSystem.CharacterMgr.IsMyOperate && _PlayMakerFSM != null && (_PlayMakerFSM.Fsm.ActiveStateName == "OperateTurn" || _PlayMakerFSM.Fsm.ActiveStateName == "OperateActor")) {
					rightButton.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
				} else {
					rightButton.GetComponent<Image>().color = new Color32(100, 100, 100, 255);
				}
			}
		}
		
		GameObject popUpMission = pMaingameUI.go(cMaingameUI.eUIType.PopupMission);
		
		if (popUpMission != null && popUpMission.activeSelf) {
			GameObject rightButton = pMaingameUI.go(cMaingameUI.eUIType.PopupMissionRightButton);
			
			if (rightButton != null) {
				if (cSystem.CharacterMgr.IsMyOperate && _PlayMakerFSM != null && (_PlayMakerFSM.Fsm.ActiveStateName == "OperateTurn" || _PlayMakerFSM.Fsm.ActiveStateName == "OperateActor")) {
					rightButton.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
				} else {
					rightButton.GetComponent<Image>().color = new Color32(100, 100, 100, 255);
				}
			}
		}
	}
	
	/// <summary>
	/// Activates one movement button value chosen from move_type. Types 1 to 7 use a fixed base and
	/// 8 to 15 pick between two bases by flag, minus delete_move_type in both cases. Types 16 to 19
	/// pass 1, 2, 4 and 8, ignoring flag and delete_move_type. Any other type sets nothing.
	/// </summary>
	public void ChangeMoveButtonActive(int move_type, bool flag,int delete_move_type=0)
	{
		// 移動可能方向ボタン変更.
		
		if (move_type >= 50 && move_type <= 70) {
			// Types 50 to 70 are shifted down by 50. For example, 58 with flag false and
			// delete_move_type 2 passes 11 − 2 = 9. Types 66 to 69 become 16 to 19, while 50 and
			// 70 become 0 and 20, which match no case.
			move_type = move_type - 50;
		}
		
		if (move_type == 1) {
			this.SetMoveButtonActive(3 - delete_move_type, true);
		}
		else if (move_type == 2) {
			this.SetMoveButtonActive(12 - delete_move_type, true);
		}
		else if (move_type == 3) {
			this.SetMoveButtonActive(15 - delete_move_type, true);
		}
		else if (move_type == 4) {
			this.SetMoveButtonActive(9 - delete_move_type, true);
		}
		else if (move_type == 5) {
			this.SetMoveButtonActive(10 - delete_move_type, true);
		}
		else if (move_type == 6) {
			this.SetMoveButtonActive(5 - delete_move_type, true);
		}
		else if (move_type == 7) {
			this.SetMoveButtonActive(6 - delete_move_type, true);
		}
		else if (move_type == 8) {
			if (flag == true) {
				this.SetMoveButtonActive(10 - delete_move_type, true);
			}
			else {
				this.SetMoveButtonActive(11 - delete_move_type, true);
			}
		}
		else if (move_type == 9) {
			if (flag == true) {
				this.SetMoveButtonActive(9 - delete_move_type, true);
			}
			else {
				this.SetMoveButtonActive(11 - delete_move_type , true);
			}
		}
		else if (move_type == 10)
		{
			if (flag == true) {
				this.SetMoveButtonActive(6 - delete_move_type, true);
			}
			else {
				this.SetMoveButtonActive(7 - delete_move_type, true);
			}
		}
		else if (move_type == 11) {
			if (flag == true) {
				this.SetMoveButtonActive(5 - delete_move_type, true);
			}
			else {
				this.SetMoveButtonActive(7 - delete_move_type, true);
			}
		}
		else if (move_type == 12) {
			if (flag == true) {
				this.SetMoveButtonActive(6 - delete_move_type , true);
			}
			else {
				this.SetMoveButtonActive(14 - delete_move_type, true);
			}
		}
		else if (move_type == 13) {
			if (flag == true) {
				this.SetMoveButtonActive(10 - delete_move_type, true);
			}
			else {
				this.SetMoveButtonActive(14 - delete_move_type, true);
			}
		}
		else if (move_type == 14) {
			if (flag == true) {
				this.SetMoveButtonActive(5 - delete_move_type, true);
			}
			else {
				this.SetMoveButtonActive(13 - delete_move_type , true);
			}
		}
		else if (move_type == 15) {
			if (flag == true) {
				this.SetMoveButtonActive(9 - delete_move_type, true);
			}
			else {
				this.SetMoveButtonActive(13 - delete_move_type, true);
			}
		}
		else if (move_type == 16) {
			this.SetMoveButtonActive(1, true);
		}
		else if (move_type == 17) {
			this.SetMoveButtonActive(2, true);
		}
		else if (move_type == 18) {
			this.SetMoveButtonActive(4, true);
		}
		else if (move_type == 19) {
			this.SetMoveButtonActive(8, true);
		}
	}
}
