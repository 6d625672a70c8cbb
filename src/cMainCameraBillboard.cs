/*
 * Turns this object to face along the main camera every frame after movement. Start looks up the
 * tagged main camera, and the Target setter can replace it. The Z angle from before the turn is
 * put back unless that is disabled.
 */
using UnityEngine;

public class cMainCameraBillboard : cMonoBehaviourEx {

    private Transform m_Target;
    [SerializeField] private bool m_AxisOnlyY = false;
    [SerializeField] private bool m_DisableRotateZ = false;

    public Transform Target {
        set { m_Target = value; }
    }

    public bool IsAxisOnlyY {
        set { m_AxisOnlyY = value; }
    }

    public bool IsDisableRotateZ {
        set { m_DisableRotateZ = value; }
    }

    void Start() {
        m_Target = GameObject.FindWithTag("MainCamera").GetComponent<Camera>().transform;
    }

    void LateUpdate() {
        if (m_Target == null) {
            return;
        }

        var z = transform.eulerAngles.z;
        var dir = m_Target.position - transform.position;
        if (m_AxisOnlyY) {
            // Keeping only the height difference makes the computed forward (tx-px, 0, tz-pz), so
            // the object turns around Y alone to face the target horizontally.
            dir.x = dir.z = 0.0f;
            transform.forward = (m_Target.position - dir - transform.position).normalized;
        } else {
            transform.forward = m_Target.forward;
        }

        // The Z roll was read before forward was set, and it is restored here so that the object
        // keeps its own tilt.
        if (!m_DisableRotateZ) {
            this.SetLocalAngleZ(z);
        }
    }
}
