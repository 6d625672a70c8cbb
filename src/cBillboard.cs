/*
 * Turns this object in LateUpdate, either yawing it toward a target on the horizontal plane or
 * copying the target's forward, then puts back the Z angle it had before.
 */
using UnityEngine;

/// <summary>
/// ビルボードを実現します.
/// </summary>
[DisallowMultipleComponent]
public class cBillboard : MonoBehaviour
{
	[SerializeField] private Transform m_Target;
	[SerializeField] private bool m_AxisOnlyY = false;				// Y軸のみ回転する.
	[SerializeField] private bool m_DisableRotateZ = false;			// Z軸の回転をゼロに.

	#region public methods.
	public Transform Target{ set{ this.m_Target = value; }}
	public bool IsAxisOnlyY{ set{ this.m_AxisOnlyY = value; }}
	public bool IsDisableRotateZ{ set{ this.m_DisableRotateZ = value; }}
	#endregion

	//=============================================================================
	private void LateUpdate()
	{
		if( this.m_Target == null )
		{
			return;
		}

		// Z軸の回転を防御する場合は保管する.
		float rotate = this.transform.eulerAngles.z;

		// 判定後、カメラの方向を向くように.
		Vector3 sa = m_Target.position - this.transform.position;
		if( m_AxisOnlyY )
		{
			// Removing the vertical part leaves a flat direction: at the origin with the target at
			// (3,5,4), sa becomes (0,5,0) and forward (0.6,0,0.8).
			sa.x = sa.z = 0;
			this.transform.forward = (this.m_Target.position - sa - this.transform.position).normalized;
		}
		else
		{
			this.transform.forward = this.m_Target.forward;
		}

		// Z軸の回転値を戻す.
		if (!this.m_DisableRotateZ)
		{
			this.SetLocalAngleZ(rotate);
		}
	}
}
