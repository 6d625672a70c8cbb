/*
 * Makes an arrow bob back and forth along the axis it points to, around the local position it had
 * at Awake. OnEnable puts it back on that base position and restarts the timer, so each showing
 * starts at rest.
 */
using UnityEngine;

public class cArrowAnimation : MonoBehaviour
{

	[System.Serializable]
	public enum eTYPE
	{
		UP,
		DOWN,
		LEFT,
		RIGHT,
	};

	[SerializeField]
	private cArrowAnimation.eTYPE m_Type;

	private Vector3 m_BasePosition;

	private float m_CursorMoveCnt;


	// Use this for initialization
	void Awake()
	{

		m_BasePosition = transform.localPosition;

		m_CursorMoveCnt = 0f;
	}

	// Use this for initialization
	void Start()
	{
	}

	void OnEnable()
	{
		transform.localPosition = m_BasePosition;

		m_CursorMoveCnt = 0f;
	}

	// Update is called once per frame
	void Update()
	{

		this.m_CursorMoveCnt += Time.deltaTime;
		// Degrees times the degree-to-radian factor give 4π·t radians, so the offset swings ±4
		// units with a period of 0.5 s; at t = 0.125 it peaks at +4.
		float amt = Mathf.Sin((180.0f) * this.m_CursorMoveCnt * 0.0174532924f * 4f) * 4f;

		Vector3 move = this.m_BasePosition;

		switch (m_Type) {
		case eTYPE.UP:
			move.y += amt;
			break;

		case eTYPE.DOWN:
			move.y -= amt;
			break;

		case eTYPE.LEFT:
			move.x -= amt;
			break;

		case eTYPE.RIGHT:
			move.x += amt;
			break;
		}

		transform.localPosition = move;
	}
}
