// Stand-in for the Facebook SDK's Facebook.Unity.FB (the SDK and its network are not here); only what src/ calls.
// Init completes at once without network; app events are only logged.
using System;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        // The SDK's InitDelegate lives in src/, which this library cannot see; a parameterless delegate fits it.
        public static void Init(Action onInitComplete = null)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp()
        {
            Debug.Log("[FB] ActivateApp: no network here, the app event is not sent.");
        }
    }
}
