/*
 * Shows one item as an icon with a count, keeps its id, and switches between a selectable state
 * and a selected state.
 */
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class cMenuItemButton : MonoBehaviour {
	private int m_ItemId;
	[SerializeField] private Image m_ItemIcon;
	[SerializeField] private Text m_Num;
	[SerializeField] private GameObject m_Select;

	// Use this for initialization
	void Start ()
	{
	}

	void Update ()
	{
	}

	public void SetItemInfo(int id, int iconId, int num)
	{
		m_ItemId = id;
		// The icon is loaded from Resources by id, so an iconId of 5 loads "Texture/Item/item_5".
		m_ItemIcon.sprite = Resources.Load<Sprite>("Texture/Item/item_" + iconId);
		m_Num.text = "x" + num;
	}

	public void EnableSelectDisp(bool enable)
	{
		// While selected, the Button component is disabled, so the item cannot be clicked again,
		// and the selection overlay is shown.
		GetComponent<Button>().enabled	= !enable;
		m_Select.SetActive(enable);
	}

	public int GetItemId()
	{
		return m_ItemId;
	}

}
