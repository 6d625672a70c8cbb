/*
 * Keeps the minimap camera over the main camera on the ground plane and leaves its own height
 * unchanged. Start snaps to the main camera found by its scene path. Each Update then follows that
 * camera's position minus the PosOffset of its cCameraMain, in X and Z.
 */
using UnityEngine;

[AddComponentMenu("Maingame/cMiniMapCamera")]
public class cMiniMapCamera : cMonoBehaviourEx
{
    private GameObject m_pMainCamera = null;

    // Use this for initialization
    protected virtual void Start ()
    {
        // カメラの初期位置
        m_pMainCamera = null;
        m_pMainCamera = GameObject.Find("System/cCameraManager/Main Camera");
        Vector3 vPos = this.transform.position;
        vPos.x = m_pMainCamera.transform.position.x;
        vPos.z = m_pMainCamera.transform.position.z;

        this.transform.position = vPos;
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        // If the path lookup failed or the object was destroyed, the main camera is looked up
        // again by tag.
        if (m_pMainCamera == null)
        {
            // 位置取得
            m_pMainCamera = GameObject.FindGameObjectWithTag("Main Camera");
        }

        // 自分の位置も同じように
        cCameraMain pMainCamera = m_pMainCamera.GetComponent<cCameraMain>();
        Vector3 vPos = this.transform.position;
        // Subtracting PosOffset centres the minimap on the point the main camera is offset from,
        // not on the camera itself.
        vPos.x = m_pMainCamera.transform.position.x - pMainCamera.PosOffset.x;
        vPos.z = m_pMainCamera.transform.position.z - pMainCamera.PosOffset.z;

        this.transform.position = vPos;
    }
}
