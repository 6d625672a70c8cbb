/*
 * Asks the current scene for a popup and configures its type, frame height, height mode, caption
 * and body visibility, button visibility and texts. It then gives each of the three buttons a
 * callback that sends that button's event to that button's target. If the scene returns no popup,
 * OnEnter returns without calling Finish.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Builds the general-purpose popup from these settings and opens it. Each button raises its
	/// event at its configured event target.
	/// </summary>
	[ActionCategory ("DORRELOR Unique")]
	public sealed class DORRELOR_OpenPopup : ComponentAction<cPopup>
	{
        // ポップアップ種別
        public cPopup.ePopType isMoment;

        // 枠の高さ
        public FsmFloat height;

        // 高さ自動調整
        public FsmBool autoResizeHeight;

        // ---------------------------------------------------
        // 題名
        [ActionSection("題名")]
        public FsmBool enableCaption;
        /// <summary>
        /// Passed to SetCaptionMessage even when enableCaption is false; the two settings are
        /// applied separately.
        /// </summary>
        public FsmString caption;

        // ---------------------------------------------------
        // 本文
        [ActionSection("本文")]
        public FsmBool enableBody;
        /// <summary>
        /// Like caption, this is passed to SetBodyMessage whether or not enableBody is set.
        /// </summary>
        public FsmString body;

        [ActionSection("左ボタン")]
        public FsmBool visibleLeftButton;
        public FsmString leftButtonText;
        /// <summary>
        /// Read when the button is pressed, not when the popup opens, because the callback reads
        /// the field at that time.
        /// </summary>
        public FsmEventTarget leftButtonEventTarget;
        public FsmEvent leftButtonEvent;

        // ---------------------------------------------------
        // 右ボタン
        [ActionSection("右ボタン")]
        public FsmBool visibleRightButton;
        public FsmString rightButtonText;
        public FsmEventTarget rightButtonEventTarget;
        public FsmEvent rightButtonEvent;

        // ---------------------------------------------------
        // ×ボタン
        [ActionSection("×ボタン")]
        public FsmBool visibleCloseButton;
        public FsmEventTarget closeButtonEventTarget;
        public FsmEvent closeButtonEvent;

		public override void Reset ()
		{
			isMoment = cPopup.ePopType.ScaleFade;
			// The default height is the popup's own minimum constant.
			height = cPopup.MIN_HEIGHT;
            autoResizeHeight = false;

			enableCaption = true;
			enableBody = true;

			visibleLeftButton = true;
			visibleRightButton = true;
			visibleCloseButton = true;

			caption = string.Empty;
            body = string.Empty;
            leftButtonText = "Yes!";
            rightButtonText = "No...";
			leftButtonEvent = null;
			rightButtonEvent = null;
			closeButtonEvent = null;
		}
		
		public override void OnEnter()
		{
            var popup = cSystem.SceneCtrl.Scene.CreateGeneralPurposePopup();
			if (popup == null) {
				return;
			}
            popup.PopType = isMoment;
            // The flag is inverted: autoResizeHeight true sets IsManualHeightChange false. The
            // height on the next line is passed either way.
            popup.IsManualHeightChange = !autoResizeHeight.Value;
			popup.SetFrameHeight(height.Value);
            popup.ActivateCaption(enableCaption.Value);
            popup.ActivateBody(enableBody.Value);
            popup.SetVisibleLeftButton(visibleLeftButton.Value);
            popup.SetVisibleRightButton(visibleRightButton.Value);
            popup.SetVisibleCloseButton(visibleCloseButton.Value);
            popup.SetCaptionMessage(caption.Value);
            popup.SetBodyMessage(body.Value);
            popup.SetLeftButtonMessage(leftButtonText.Value);
            popup.SetRightButtonMessage(rightButtonText.Value);
			// All three clears run before the three Set calls, so nothing is cleared after this
			// action's callbacks are registered.
			popup.ClearLeftButtonEvent();
			popup.ClearRightButtonEvent();
			popup.ClearCloseButtonEvent();

			// Each lambda captures this action and reads its target and event fields at press
			// time, not at open time.
			popup.SetLeftButtonEvent(() => {
				Fsm.Event(leftButtonEventTarget, leftButtonEvent);
			});
			popup.SetRightButtonEvent(() => {
				Fsm.Event(rightButtonEventTarget, rightButtonEvent);
			});
			popup.SetCloseButtonEvent(() => {
				Fsm.Event(closeButtonEventTarget, closeButtonEvent);
			});

            popup.Open();
			// The action finishes as soon as the popup opens. The button events reach their targets
			// later, when the player presses a button.
			Finish();
		}
	}
}
