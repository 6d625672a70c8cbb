// Stand-in for PlayMaker's HutongGames.PlayMaker.Actions.EaseFsmAction (the product is not here); only what
// src/'s subclass uses. After the delay it eases each fromFloats[i] towards toFloats[i] over `time` seconds into
// resultFloats[i] (backwards with reverse); at the end it sets finishAction, and the subclass finishes.
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    public abstract class EaseFsmAction : FsmStateAction
    {
        /// <summary>
        /// This stub's EaseType has only these ten curves; PlayMaker's own EaseType also offers
        /// others, such as spring, bounce and punch.
        /// </summary>
        public enum EaseType
        {
            linear,
            easeInQuad,
            easeOutQuad,
            easeInOutQuad,
            easeInCubic,
            easeOutCubic,
            easeInOutCubic,
            easeInSine,
            easeOutSine,
            easeInOutSine
        }

        [RequiredField]
        public FsmFloat time;
        public FsmFloat delay;
        public EaseType easeType;
        public FsmBool reverse;
        public FsmEvent finishEvent;
        public bool realTime;

        protected float[] fromFloats = new float[0];
        protected float[] toFloats = new float[0];
        protected float[] resultFloats = new float[0];
        /// <summary>Set once the ease has reached its end.</summary>
        protected bool finishAction;
        /// <summary>True from the end of the delay until the end of the ease.</summary>
        protected bool isRunning;
        protected float runningTime;
        /// <summary>How far along the ease is, 0 to 1 (1 to 0 with reverse).</summary>
        protected float percentage;

        float delayTime;
        float lastRealTime;

        public override void Reset()
        {
            time = 1f;
            delay = new FsmFloat { UseVariable = true };
            easeType = EaseType.linear;
            reverse = new FsmBool { UseVariable = true };
            finishEvent = null;
            realTime = false;
        }

        public override void OnEnter()
        {
            finishAction = false;
            isRunning = false;
            runningTime = 0f;
            percentage = 0f;
            delayTime = 0f;
            lastRealTime = Time.realtimeSinceStartup;
        }

        public override void OnUpdate()
        {
            float now = Time.realtimeSinceStartup;
            float deltaTime = realTime ? now - lastRealTime : Time.deltaTime;
            lastRealTime = now;
            if (finishAction) return;

            if (!isRunning)
            {
                delayTime += deltaTime;
                if (delay != null && !delay.IsNone && delayTime < delay.Value) return;
                isRunning = true;
            }
            else
            {
                runningTime += deltaTime;
            }

            UpdatePercentage();
            float eased = Ease(percentage);
            for (int i = 0; i < resultFloats.Length && i < fromFloats.Length && i < toFloats.Length; i++)
                resultFloats[i] = fromFloats[i] + (toFloats[i] - fromFloats[i]) * eased;

            if (runningTime >= Duration)
            {
                isRunning = false;
                finishAction = true;
            }
        }

        float Duration { get { return time != null ? time.Value : 0f; } }

        protected void UpdatePercentage()
        {
            percentage = Duration > 0f ? Mathf.Clamp01(runningTime / Duration) : 1f;
            if (reverse != null && !reverse.IsNone && reverse.Value) percentage = 1f - percentage;
        }

        float Ease(float t)
        {
            switch (easeType)
            {
                case EaseType.easeInQuad: return t * t;
                case EaseType.easeOutQuad: return t * (2f - t);
                case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case EaseType.easeInCubic: return t * t * t;
                case EaseType.easeOutCubic: t -= 1f; return t * t * t + 1f;
                case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
                case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
                case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
                case EaseType.easeInOutSine: return (1f - Mathf.Cos(Mathf.PI * t)) / 2f;
                default: return t;
            }
        }
    }
}
