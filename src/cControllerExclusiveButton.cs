/*
 * Ties a button to one controller ID: Check is true only when the given ID equals the stored one,
 * and SetControllerID changes the owner at runtime.
 */
using UnityEngine;

// コントローラーのIDごとに排他制御するボタン
public class cControllerExclusiveButton : MonoBehaviour
{
	[SerializeField]
	private cControllerInputManager.eControllerID m_ControllerID = cControllerInputManager.eControllerID.Controller1;		// 自分のコントローラーのID

	// コントローラーのIDのチェッカー
	public bool Check( cControllerInputManager.eControllerID id )
	{
		return id == m_ControllerID;
	}

	// ID を SET
	public void SetControllerID( cControllerInputManager.eControllerID id )
	{
		m_ControllerID = id;
	}
}
