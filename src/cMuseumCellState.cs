/*
 * Holds the five icon slots of one museum row, each referencing its icon, section label, frame and
 * level objects; SetStar writes "Lv" plus the level into the Text children named TextLv and
 * TextLv2 under Stars.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class Name : cMuseumCellState
/// </summary>
public sealed
class cMuseumCellState : cMonoBehaviourEx {
	#region Serialize
	[SerializeField]
	public IconState[] IconStates = new IconState[5];
	#endregion  // Serialize

	[System.Serializable]
	public struct IconState
	{
		[SerializeField]
		public GameObject Icon;
		[SerializeField]
		public GameObject Section;
		[SerializeField]
		public GameObject Frame;
		[SerializeField]
		public GameObject Stars;
		[SerializeField]
		private GameObject StarBase;

		/// <summary>
		///	レベル設定
		/// </summary>
		/// <param name="vol"></param>
		public void SetStar(int vol) {
			Stars.GetComponentInChild<Text>("TextLv").text		= "Lv" + vol.ToString();
			Stars.GetComponentInChild<Text>("TextLv2").text		= "Lv" + vol.ToString();
		}
	}
}
