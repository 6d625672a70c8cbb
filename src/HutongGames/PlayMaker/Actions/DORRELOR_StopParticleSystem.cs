/*
 * Stops the ParticleSystem on the given GameObject when the state is entered, then finishes at
 * once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("DORRELOR Unique")]
    public sealed class DORRELOR_StopParticleSystem : FsmStateAction
    {
        [RequiredField]
        [UIHint(UIHint.FsmGameObject)]
        public FsmGameObject particle;

        // ========================================================================
        // Function

        public override void Reset()
        {
            particle = null;
        }

        public override void OnEnter()
        {
            // The Unity object's implicit bool conversion also skips destroyed objects; the action
            // finishes whether or not anything was stopped.
            if (particle != null && particle.Value)
            {
                ParticleSystem paSy = particle.Value.GetComponent<ParticleSystem>();
                paSy.Stop();
            }
            Finish();
        }
    }
}
