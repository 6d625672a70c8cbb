/*
 * Each LateUpdate sets this object's forward to the main camera's forward and then restores its
 * earlier Z angle. The camera is found by tag when none is assigned, and it replaces any Target
 * that has been set.
 */
using UnityEngine;


public class cSonarCameraBillboard : cMonoBehaviourEx {

    [SerializeField] private Transform m_Target;
	[SerializeField] private Camera m_Camera;

    public Transform Target {
        set { m_Target = value; }
    }

	public Camera pCamera
	{
		get{
			// The camera is found lazily by the MainCamera tag and cached. If none exists, null is
			// returned and the LateUpdate stops early.
			if (m_Camera == null) {
				GameObject obj = GameObject.FindWithTag ("MainCamera");
				if (obj != null) {
					m_Camera = obj.GetComponent<Camera> ();
				}
			}	

			return m_Camera;
		}
	}
	
	protected virtual void LateUpdate() {
		if (pCamera != null)
			m_Target = pCamera.transform;
		
		if (m_Target == null) {
            return;
        }

        var z = transform.eulerAngles.z;
        var dir = m_Target.position - transform.position;
		
			transform.forward = m_Target.forward;

        this.SetLocalAngleZ(z);
	}
}
