/*
 * Stops the sound whose ID is held in soundID through the audio manager on entering the state, and
 * finishes in the same call.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("DORRELOR Unique")]
    public sealed class DORRELOR_StopSound : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        public FsmInt soundID;

        // ========================================================================
        // Function

        public override void Reset()
        {
            soundID = null;
        }

        public override void OnEnter()
        {
            cSystem.AudioMgr.Stop(soundID.Value);
            Finish();
        }
    }
}
