/*
 * Sets the active state of several GameObjects, each with its own recursive flag, and sends an
 * event right after the first pass in OnEnter. With everyFrame, the activation repeats in
 * OnUpdate, but the event is sent only on entry. Changed objects are kept per index so that OnExit
 * can give each one the opposite state when resetOnExit is on. Changes go through SafeSetActivate.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("DORRELOR Unique")]
    [Tooltip("Activates/deactivates a Game Object. Use this to hide/show areas, or enable/disable many Behaviours at once.")]
	public class SELNORIA_goActivateEndNextState : FsmStateAction
    {

        [CompoundArray("Object Count", "Game Object", "Recursive")]
        [RequiredField]
		public FsmGameObject[] gameObject;

        /// <summary>
        /// Paired by index with gameObject through the CompoundArray, so recursive[i] belongs to
        /// gameObject[i].
        /// </summary>
        public FsmBool[] recursive;
		
		[RequiredField]
		[Tooltip("Check to activate, uncheck to deactivate Game Object.")]
		public FsmBool activate;

		[Tooltip("Reset the game objects when exiting this state. Useful if you want an object to be active only while this state is active.\nNote: Only applies to the last Game Object activated/deactivated (won't work if Game Object changes).")]
		public bool resetOnExit;

        [Tooltip("Repeat this action every frame. Useful if Activate changes over time.")]
        public bool everyFrame;

		[Tooltip("Where to send the event.")]
		public FsmEventTarget eventTarget;

		[RequiredField]
        [Tooltip("The event to send. NOTE: Events must be marked Global to send between FSMs.")]
		public FsmEvent sendEvent;

		private GameObject[] activatedGameObject;
		
        public override void Reset()
        {
            gameObject = new FsmGameObject[1];
			activate = true;
            recursive = new FsmBool[1];
			resetOnExit = false;
        	everyFrame = false;
            eventTarget = null;
            sendEvent = null;
        }

        public override void OnEnter()
        {
			DoActivateGameObject();
			
			// The event is sent after the activation pass, whatever happened to the objects, and
			// before Finish.
			Fsm.Event(eventTarget, sendEvent);
			
            if (!everyFrame)
            {
                Finish();
            }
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
                // Reverses each stored slot, using the same index into recursive that activation
                // used.
                if (resetOnExit)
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
            if (activatedGameObject == null)
            {
                // Sized from gameObject once, on first use, and reused while the action stays
                // alive.
                activatedGameObject = new GameObject[gameObject.Length];
            }
			
			for (int i = 0; i < gameObject.Length; i++)
			{
				var go = gameObject[i].Value;
				
				// Stops at the first null entry, leaving later objects unchanged and their slots
				// unfilled.
				if (go == null)
					return;

                // Recursive mode sets every object in the tree. The plain path calls
                // SafeSetActivate only when activeSelf differs.
                if (recursive[i].Value)
                    SetActiveRecursively(go, activate.Value);
                else if (go.activeSelf != activate.Value)
                    go.SafeSetActivate(activate.Value);

                activatedGameObject[i] = go;
			}
		}

        public void SetActiveRecursively(GameObject go, bool state)
        {
            // Applies the state to go first and then, depth-first, to each descendant.
            go.SafeSetActivate(state);
            foreach (Transform childTransform in go.transform)
            {
                SetActiveRecursively(childTransform.gameObject, state);
            }
        }

    }
}
