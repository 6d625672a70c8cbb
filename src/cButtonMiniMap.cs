/*
 * Finds the MiniMap object under the main game's 2D UI when the scene starts, hides it, and flips
 * its shown state each time the button handler runs.
 */
using UnityEngine;

public class cButtonMiniMap : cMonoBehaviourEx {
	private GameObject m_pMiniMap;

	protected virtual void Start () {

		m_pMiniMap = null;

		//親が消えていても起動出来る用検索
		GameObject _ui = GameObject.Find("SceneMaingame/UI/2D");
		if(_ui != null)
		{
			Transform _trans = _ui.transform.Find("MiniMap");
			if(_trans != null)
			{
				m_pMiniMap = _trans.gameObject;
				//OFFにしておく
				m_pMiniMap.SetActive(false);
			}
		}
	}

	public void onButtonPush(){
		if (m_pMiniMap.activeSelf) {
			m_pMiniMap.SetActive (false);
		} else {
			m_pMiniMap.SetActive (true);
		}
	}
}
