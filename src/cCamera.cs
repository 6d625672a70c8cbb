/*
 * Keeps a camera at a distance from the Axis transform, clamped to the range m_Near to m_Far.
 * LateUpdate computes the offset that reaches that distance along the current line to the target.
 * FixedUpdate applies the offset once and clears it, then turns the camera toward Axis, or toward
 * the world origin when Axis is unset.
 */
using UnityEngine;

/**
 * @brief   【クラス】カメラベースのコントローラークラス
 */
[AddComponentMenu ("Scripts/Behaviour/Base/Camera")]
public class cCamera : cActor {

    [SerializeField]
    private float m_Near = 1.0f;
    [SerializeField]
    private float m_Far = 100.0f;
    readonly protected float SPEED_MOVE = 0.05f;
    readonly protected float THETA_MAX = 179.9990f;
    readonly protected float THETA_MIN = 0.0010f;
    public float _fLimitTheta { protected get; set; }                                         // カメラの向き制限用の値
    public Transform Axis { protected get; set; }    // ターゲットの中心座標
    protected float m_fZoom;

    Vector3 _vBeforeAxisPosition;
    Vector3 _vMove;

    public bool IsLookAtEnable { get; set; }

    /// <summary>
    /// Startイベント
    /// </summary>
    protected override void Start ()
    {
        base.Start ();
        
        Vector3 vTargetCenter = Vector3.zero;
        if (Axis) {
            vTargetCenter = Axis.position;
        }

        // The starting distance, not yet clamped to the Near/Far range.
        m_fZoom = Vector3.Distance (vTargetCenter, this.transform.position);

        IsLookAtEnable = true;
    }

    /// <summary>
    /// LateUpdateイベント
    /// </summary>
    private void LateUpdate ()
    {
        Vector3 vTargetCenter = Vector3.zero;
        Vector3 forward = Vector3.forward;

        if (Axis != null) {
            vTargetCenter = Axis.position;
            Vector3 backward = vTargetCenter - this.transform.position;

            // Example: target at the origin, camera at (0,0,150), m_Far 100. The distance 150
            // clamps to 100, forward becomes (0,0,1), and _vMove is (0,0,-50), bringing the camera
            // to (0,0,100). With the camera exactly on the target, normalized is zero and so is
            // the move.
            float distance = backward.magnitude;
            if (distance > m_Far) {
                m_fZoom = m_Far;
            } else if (distance < m_Near) {
                m_fZoom = m_Near;
            } else {
                m_fZoom = distance;
            }

            forward = -backward.normalized;
            _vMove = vTargetCenter + forward * m_fZoom - this.transform.position;
        }
    }

    protected virtual void FixedUpdate ()
    {
        // 移動量を適用
        transform.position += _vMove;
        // Each LateUpdate overwrites _vMove rather than adding to it, so only the latest result is
        // applied; any extra FixedUpdate in the same frame applies zero.
        _vMove = Vector3.zero;

        // 注視点
        if (IsLookAtEnable) {
            transform.LookAt (Axis != null ? Axis.position : Vector3.zero, Vector2.up);
        }
    }

    /// <summary>
    /// 編集中の値チェック
    /// </summary>
    private void OnValidate ()
    {
        // Editing the values so that Far is below Near raises Far to Near.
        if (m_Far < m_Near) {
            m_Far = m_Near;
        }

        if (m_Near > m_Far) {
            m_Near = m_Far;
        }
    }

    /// <summary>
    /// メイン更新通知時用コールバック
    /// </summary>
    public virtual void OnChangedMain ()
    {
    }


}
