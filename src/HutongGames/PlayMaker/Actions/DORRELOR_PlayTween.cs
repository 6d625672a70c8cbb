/*
 * Starts the cUiTweener components of one tween group on a target object and signals the FSM
 * either at once or after every started tween has finished. OnEnter turns playCheck into two reset
 * flags. Play then collects tweeners from the target, and from its children when asked, activating
 * the target if allowed, and it rewinds, registers and plays each one in the group. OnFinished
 * counts the started tweens down through m_Active and sends the event at zero. When
 * disableWhenFinished asks for it, OnUpdate polls the same m_Tweens array each frame and
 * deactivates the target once no tween of the group is still enabled.
 */
using Library.Common;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("DORRELOR Unique")]
    public sealed class DORRELOR_PlayTween : FsmStateAction
    {
        // 処理開始
        [ActionSection("機能")]

        // 挙動実行対象
        [RequiredField]
        [Tooltip("挙動実行対象")]
        public FsmGameObject targetObject;
        // 子の挙動実行
        [Tooltip("子の連動")]
        public FsmBool includeChild;
        // 挙動グループ
        [Tooltip("挙動グループ")]
        public FsmInt tweenGroup;
        // 挙動再生フィルタ
        [Tooltip("判定")]
        public cnxDefine.eTrigger trigger;
        // 再生方向
        [Tooltip("再生方向")]
        public cnxDefine.eDirection direction;
        // 対象無効時
        [Tooltip("対象無効時")]
        public cnxDefine.eEnableCondition ifDisabledOnPlay;
        // 再生判定
        [Tooltip("再生判定")]
        public eResetOnPlay playCheck;
        // 終了時
        [Tooltip("終了時")]
        public cnxDefine.eDisableCondition disableWhenFinished;

        // イベント条件
        public enum eEventTiming
        {
            Moment,
            TweenFinished,
        }

        // 再生後
        [ActionSection("処理")]

        // イベント対象
        [Tooltip("イベント対象")]
        public FsmEventTarget eventTarget;
        // 再生後実行イベント
        [RequiredField]
        [Tooltip("イベント名")]
        public FsmEvent sendEvent;
        // イベント処理実行タイミング
        [Tooltip("処理実行タイミング")]
        public eEventTiming eventTiming;

        //=========================================================================
        public enum eResetOnPlay
        {
            Continue,
            Restart,
            RestartIfNotPlaying,
        }

        // Member
        GameObject m_GameObject;
        /// <summary>
        /// Both flags are set in OnEnter from playCheck and read only in Play, where they decide
        /// whether a tweener is rewound before it plays.
        /// </summary>
        bool m_ResetOnPlay;
        bool m_ResetIfDisabled;

        // ========================================================================
        cUiTweener[] m_Tweens;
        /// <summary>
        /// Number of started tweens still waiting for their finish callback; it is only counted
        /// when eventTiming is TweenFinished.
        /// </summary>
        int m_Active;

        // ========================================================================
        public override void Reset()
        {
            targetObject = null;
            includeChild = false;
            tweenGroup = 0;
            trigger = cnxDefine.eTrigger.Click;
            direction = cnxDefine.eDirection.Forward;
            ifDisabledOnPlay = cnxDefine.eEnableCondition.DoNothing;
            playCheck = eResetOnPlay.RestartIfNotPlaying;
            disableWhenFinished = cnxDefine.eDisableCondition.DoNotDisable;
            eventTarget = null;
            sendEvent = null;
            eventTiming = eEventTiming.TweenFinished;
            m_Tweens = null;
            m_Active = 0;
        }

        // ========================================================================
        public override void OnEnter()
        {
            // Continue never rewinds and Restart always rewinds; RestartIfNotPlaying rewinds only
            // tweeners that are currently disabled, that is, not running.
            switch (playCheck)
            {
                case eResetOnPlay.Continue:
                    m_ResetOnPlay = false;
                    m_ResetIfDisabled = false;
                    break;

                case eResetOnPlay.Restart:
                    m_ResetOnPlay = true;
                    m_ResetIfDisabled = false;
                    break;

                case eResetOnPlay.RestartIfNotPlaying:
                    m_ResetOnPlay = false;
                    m_ResetIfDisabled = true;
                    break;
            }

            // Always passes true; Play applies the configured direction itself.
            Play(true);

            // With Moment the event is sent right after the tweens start and the action finishes,
            // so tween completion is not waited for here.
            if (eventTiming == eEventTiming.Moment)
            {
                Fsm.Event(eventTarget, sendEvent);
                Finish();
            }
        }

        // ========================================================================
        public override void OnUpdate()
        {
            // With DoNotDisable this block is skipped, so OnUpdate does nothing and the action
            // only finishes through the Moment branch.
            if (disableWhenFinished != cnxDefine.eDisableCondition.DoNotDisable && m_Tweens != null)
            {
                bool isEnd = true;
                bool isForward = true;
                foreach (cUiTweener tw in m_Tweens)
                {
                    // Tweeners of other groups are ignored, so a running tween in another group
                    // does not delay this check.
                    if (tw.TweenGroup != tweenGroup.Value)
                    {
                        continue;
                    }
                    // An enabled tweener counts as still playing, and one is enough to wait
                    // another frame.
                    if (tw.enabled)
                    {
                        // アニメーション再生中
                        isEnd = false;
                        break;
                    }
                    // Deactivation is skipped if any finished tween of the group faces another way
                    // than the one named by disableWhenFinished.
                    if ((int)tw.Direction != (int)disableWhenFinished)
                    {
                        isForward = false;
                    }
                }
                // Example: group 1 holds two tweeners, both disabled and both facing the
                // configured direction. isEnd and isForward stay true, so the target is
                // deactivated and the action finishes.
                if (isEnd)
                {
                    if (isForward && m_Tweens != null && m_GameObject != null)
                    {
                        m_GameObject.SafeSetActivate(false, false);
                    }
                    m_Tweens = null;
                    Finish();
                }
            }
        }

        void Play(bool is_forward)
        {
            // Cleared before any early return so that OnFinished counts start from zero for this
            // play.
            m_Active = 0;

            GameObject go = targetObject.Value;
            if (go == null)
            {
                return;
            }

            m_GameObject = go;

            // ================================================================
            if (go != null && !go.activeSelf)
            {
                // An inactive target is only played when EnableThenPlay is selected; in every
                // other case nothing is started.
                if (ifDisabledOnPlay != cnxDefine.eEnableCondition.EnableThenPlay)
                {
                    return;
                }
                go.SafeSetActivate(true, false);
            }

            // Passing true also collects tweeners on inactive children.
            m_Tweens = includeChild.Value ? go.GetComponentsInChildren<cUiTweener>(true) : go.GetComponents<cUiTweener>();
            if (m_Tweens != null)
            {
                if (m_Tweens.Length == 0)
                {
                    // With no tweeners at all there is nothing to wait for, so the target is
                    // deactivated at once when deactivation on finish is requested.
                    if (disableWhenFinished != cnxDefine.eDisableCondition.DoNotDisable)
                    {
                        go.SafeSetActivate(false, false);
                    }
                }
                else
                {
                    bool bActive = false;

                    // Reverse flips the direction once for the whole group; TogglePlay instead
                    // lets each tweener switch its own direction further down.
                    if (direction == cnxDefine.eDirection.Reverse)
                    {
                        is_forward = !is_forward;
                    }

                    foreach (cUiTweener tw in m_Tweens)
                    {
                        if (tw.TweenGroup == tweenGroup.Value)
                        {
                            // Activates the target at most once, on the first matching tweener, if
                            // it is inactive at that point.
                            if (!bActive && go != null && !go.activeSelf)
                            {
                                bActive = true;
                                go.SafeSetActivate(true, false);
                            }

                            if (eventTiming == eEventTiming.TweenFinished)
                            {
                                // Each tweener of the group adds one, matching the single callback
                                // registered for it below; three tweeners give m_Active = 3.
                                ++m_Active;
                            }

                            if (direction == cnxDefine.eDirection.TogglePlay)
                            {
                                if (eventTiming == eEventTiming.TweenFinished)
                                {
                                    tw.AddOnFinished(OnFinished);
                                }

                                tw.Switch();
                            }
                            else
                            {
                                // Under RestartIfNotPlaying a running tweener keeps its position,
                                // while a stopped one is rewound before it plays.
                                if (m_ResetOnPlay || (m_ResetIfDisabled && !tw.enabled))
                                {
                                    tw.ResetToBeginning();
                                }

                                if (eventTiming == eEventTiming.TweenFinished)
                                {
                                    tw.AddOnFinished(OnFinished);
                                }

                                tw.Play(is_forward);
                            }
                        }
                    }
                }
            }
        }

        void OnFinished()
        {
            // With three tweeners the third callback takes m_Active from 1 to 0 and sends the
            // event; the first two only decrement.
            if (--m_Active == 0 && eventTiming == eEventTiming.TweenFinished)
            {
                Fsm.Event(eventTarget, sendEvent);
            }
        }
    }
}
