using UnityEngine;

/// <summary>
/// 常にカメラを向くビルボード実装.<br />
/// 向き合わせるターゲットが設定されていない場合はメインカメラに向く.
/// </summary>
public class cCameraBillboard : cMonoBehaviourEx
{
	[SerializeField]
	private Transform m_Target;

	private Camera m_Camera;
	
	
	public Transform Target	{
		
		set {
			m_Target = value;
		}
	}
	
	
	public Camera pCamera {
		get {
			if (m_Camera == null) {
				var camera = GameObject.FindWithTag("MainCamera");
				if (camera != null) {
					m_Camera = camera.GetComponent<Camera>();
				}
			}		
			return m_Camera;
		}
	}


	// Update is called once per frame
	protected virtual void LateUpdate () {
		// When no Target is set, the main camera is used instead.
		if (m_Target == null && pCamera != null) {
			m_Target = pCamera.transform;
		}
		
		if (m_Target == null) {
			return;
		}
	
		// Keeps the current Z roll, because copying the camera's forward would otherwise change
		// it.
		var eulerAngle = transform.eulerAngles.z;		
		
		var from = m_Target.position - transform.position;
		
		transform.forward = m_Target.forward;
		
		this.SetLocalAngleZ(eulerAngle);
	}
}
