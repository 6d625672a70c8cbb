/*
 * Moves a background image sideways by m_scrool_speed on each physics step and turns back once its
 * x passes plus or minus limit_x; it starts moving right.
 */
using UnityEngine;
using UnityEngine.UI;

public class cSteadyBG : cMonoBehaviourEx {

	[SerializeField] GameObject ima;
	bool left_or_right = false;
	RectTransform rect = null;
	float m_scrool_speed = 1.0f;
	float limit_x;

	void Start (){
		if (ima != null)
		{
			rect = ima.GetComponent<RectTransform> ();
			float y = rect.sizeDelta.x;
			var c_Scaler = ima.GetComponentInParent<CanvasScaler>().gameObject;
            var m_c = c_Scaler.GetComponent<RectTransform>();
			// Half the image's excess width over the canvas. For example, a 2000-wide image on a
			// 1080-wide canvas gives 460.
			limit_x = (y - (m_c.sizeDelta.x)) / 2;
		}
	}
		void FixedUpdate ()
		{
			if (left_or_right == true) {
				LeftPos ();
			} else {
				RightPos ();
			}
	}

	void LeftPos(){
		rect.AddLocalPositionX( -m_scrool_speed );
		if (rect.localPosition.x < -limit_x) {
			left_or_right = false;
		}
	}
	void RightPos(){
		rect.AddLocalPositionX( m_scrool_speed );
        if (rect.localPosition.x > limit_x) {
			left_or_right = true;
		}
	}
}
