/*
 * Registers this GameObject with the multiplayer manager on Awake, and on destroy clears it only
 * if no other object has replaced it.
 */
using UnityEngine;


[AddComponentMenu("Scripts/Scene/PhotonLobby")]
[DisallowMultipleComponent]
public class cPhotonLobby : Photon.PunBehaviour
{
	[SerializeField] private cSceneLobby pSceneLobby = null;


	void Awake()
	{
		cSystem.MultiPlayMgr.punBehavior = this.gameObject;
	}

	void OnDestroy()
	{
		if (cSystem.MultiPlayMgr.punBehavior == this.gameObject) {
			cSystem.MultiPlayMgr.punBehavior = null;
		}
	}
	
}
