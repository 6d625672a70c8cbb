/*
 * Keeps a UI marker positioned over a world object, bobbing up and down while it waits to be
 * picked. Each idle frame it projects the object into viewport space, converts that to
 * canvas-centred local coordinates, lifts it 100 units and adds a sine sway. Pointer events change
 * Idle to IdleConnect only while get_ok is set. Setting End, directly or through
 * OnCompleteHandler, destroys the object on the next Update. FriendPresentObject is a plain record
 * whose numeric fields start at zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

#pragma warning disable 0618

public class cFriendBillBoard : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler
{
	public int layout_item_id;
	
	private int frameCnt;
	public ItemMode m_mode;

	public Transform buildObjectTranceform;

	public float amplitude = 5f;
	public bool get_ok = true;

	public DateTime dtime;
	public int index;

	public int x;
	public int y;
	
	public class FriendPresentObject
	{
		public int layout_item_id;
		public int item_id;
		public int item_num;
		public int item_type;
		public int x;
		public int y;
		public DateTime dtime;

		public FriendPresentObject()
		{
			layout_item_id = 0;
			item_id = 0;
			item_num = 0;
			item_type = 0;
			x = 0;
			y = 0;
		}
	}

	public enum ItemMode{
		Idle,
		IdleConnect,
		Move,
		End
	}
	
	// Use this for initialization
	void Start ()
	{
		this.changeMode(ItemMode.Idle);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_mode == ItemMode.Idle || m_mode == ItemMode.IdleConnect) {
			//揺れの制御
			frameCnt++;
			// 10000 is a multiple of 100, so the wrap does not break the 100-frame sway cycle.
			if (10000 <= frameCnt) {
				frameCnt = 0;
			}
			
			//座標の設定
			RectTransform canvas = GameObject.Find ("Canvas").GetComponent<RectTransform> ();
			Vector3 screenPos = Camera.main.WorldToViewportPoint (buildObjectTranceform.position);
			// Viewport 0–1 maps to a range centred on the canvas: x 0.75 on an 800-wide canvas
			// gives 600 − 400 = 200.
			Vector3 diff2 = new Vector3(
				screenPos.x * canvas.sizeDelta.x - canvas.sizeDelta.x*0.5f,
				screenPos.y * canvas.sizeDelta.y - canvas.sizeDelta.y*0.5f,
			    0);

			diff2.y += 100f;
			this.transform.SetLocalPosition(diff2);

			
			//揺れの適用
			float cycle = frameCnt % 100;
			// Dividing by 99 makes frames 0 and 99 both give sin 0, and frame 25 gives a value
			// close to 1.
			float Amplt = Mathf.Sin (2f * Mathf.PI * cycle / 99f);
			// The sway is added after the position is reset each frame, so the offsets never add
			// up.
			this.gameObject.transform.SetPositionY(gameObject.transform.position.y + amplitude * Amplt);
		} else if (m_mode == ItemMode.Move) {
			
		} else if (m_mode == ItemMode.End) {
			destroy_item ();
		}
	}

	void OnCompleteHandler()
	{
		this.changeMode (ItemMode.End);
	}
	
	public void OnCursorDown(){
		// Unlike the pointer handlers, this path works only while the left button is not held.
		if (m_mode == ItemMode.Idle && get_ok && !Input.GetMouseButton(0)) {
			this.changeMode(ItemMode.IdleConnect);
		}
	}
	
	public void OnPointerDown(PointerEventData eventData)
	{
		if (m_mode == ItemMode.Idle && get_ok) {
			this.changeMode(ItemMode.IdleConnect);
		}
	}
	public void OnPointerEnter(PointerEventData eventData)
	{
		// Entering with the button already held lets a drag across several markers pick each one.
		if (m_mode == ItemMode.Idle && get_ok && Input.GetMouseButton (0)) {
			this.changeMode(ItemMode.IdleConnect);
		}
	}
	
	public void changeMode(ItemMode mode)
	{
		m_mode = mode;
	}

	private void destroy_item()
	{
		Destroy (this.transform.gameObject);
	}
}
