/*
 * Sets the active state of several GameObjects at once, each paired by index with its own
 * recursive flag. OnEnter applies the state and finishes unless everyFrame is on; with everyFrame,
 * OnUpdate repeats it. Changed objects are stored per index so that OnExit can give each one the
 * opposite state when resetOnExit is set. State changes go through SafeSetActivate.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("DORRELOR Unique")]
    [Tooltip("Activates/deactivates a Game Object. Use this to hide/show areas, or enable/disable many Behaviours at once.")]
	public class DORRELOR_ActivateGameObjects : FsmStateAction
    {

        [CompoundArray("Object Count", "Game Object", "Recursive")]
        [RequiredField]
		public FsmGameObject[] gameObject;

        /// <summary>
        /// Indexed in step with gameObject: the CompoundArray pairing keeps entry i's recursive
        /// flag with object i.
        /// </summary>
        public FsmBool[] recursive;
		
		[RequiredField]
		[Tooltip("Check to activate, uncheck to deactivate Game Object.")]
		public FsmBool activate;

		[Tooltip("Reset the game objects when exiting this state. Useful if you want an object to be active only while this state is active.\nNote: Only applies to the last Game Object activated/deactivated (won't work if Game Object changes).")]
		public bool resetOnExit;

		[Tooltip("Repeat this action every frame. Useful if Activate changes over time.")]
		public bool everyFrame;

		private GameObject[] activatedGameObject;
		
        public override void Reset()
        {
            gameObject = new FsmGameObject[1];
			activate = true;
            recursive = new FsmBool[1];
			resetOnExit = false;
			everyFrame = false;
		}

        public override void OnEnter()
        {
			DoActivateGameObject();
			
			if (!everyFrame) Finish();
		}

		public override void OnUpdate()
		{
			DoActivateGameObject();
		}

        public override void OnExit()
		{
            if (activatedGameObject == null) return;

            for (int i = 0; i < activatedGameObject.Length; i++)
            {
                // Slots left null because the activation loop stopped early are skipped here.
                if (resetOnExit && activatedGameObject[i] != null)
                {
                    if (recursive[i].Value)
                        SetActiveRecursively(activatedGameObject[i], !activate.Value);
                    else
                        activatedGameObject[i].SafeSetActivate(!activate.Value);
                }
            }
        }
		
		void DoActivateGameObject()
        {
            // Allocated once, on first use, with gameObject's length, then reused on every later
            // frame.
            if (activatedGameObject == null)
            {
                activatedGameObject = new GameObject[gameObject.Length];
            }
			
			for (int i = 0; i < gameObject.Length; i++)
			{
				var go = gameObject[i].Value;
				
				// A null entry ends the whole pass, so objects after it are neither changed nor
				// stored for OnExit.
				if (go == null)
					return;

                if (recursive[i].Value)
                    SetActiveRecursively(go, activate.Value);
                else if (go.activeSelf != activate.Value)
                    go.SafeSetActivate(activate.Value);

                activatedGameObject[i] = go;
			}
		}

        public void SetActiveRecursively(GameObject go, bool state)
        {
            go.SafeSetActivate(state);
            foreach (Transform childTransform in go.transform)
            {
                SetActiveRecursively(childTransform.gameObject, state);
            }
        }

    }
}
