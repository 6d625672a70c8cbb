/*
 * Tilts a model about its own right axis when the left mouse button is dragged inside a screen
 * rectangle, keeping the tilt between 30 and 85 degrees. Each frame Update resets the stored mouse
 * position on any button press, then MouseDrag takes the movement since the last frame. MouseDrag
 * tests whether the pointer lies inside m_MasconTouchArea by normalising it against that
 * rectangle's corners, and passes the scaled vertical movement to MasconRotate. preMousePos is the
 * only state carried between frames.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class cEditmapViewCamera : MonoBehaviour
{
    #region Variable
    [SerializeField]
    private RectTransform m_MasconTouchArea;
    [SerializeField]
    private Transform m_MasconModelTransform;

    [SerializeField,Range(0.1f,10.0f)]
    private float wheelSpeed = 1.0f;
    [SerializeField, Range(0.1f, 10.0f)]
    private float moveSpeed = 0.3f;
    [SerializeField, Range(0.1f, 10.0f)]
    private float rotateSpeed = 0.3f;

    private Vector3 preMousePos;

    private const float MASCON_MIN_ANGLE = 30f;
    private const float MASCON_MAX_ANGLE = 85f;
    #endregion

    #region Update Function
    /// <summary>
    /// 毎フレームアップデート
    /// </summary>
    private void Update()
    {
        Vector3 mousePos = Input.mousePosition;
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2))
        {
            // Resetting on press makes the first drag frame's delta zero, so a new drag does not
            // jump by the distance moved since the last release.
            preMousePos = mousePos;
        }
        MouseDrag(mousePos);
    }
    #endregion

    /// <summary>
    /// マウスホイールが回された時の動作
    /// </summary>
    /// <param name="delta">動かす量</param>
    private void MouseWheel(float delta)
    {
        transform.position += transform.forward * delta * wheelSpeed;
    }

    /// <summary>
    /// マウスドラッグ
    /// </summary>
    /// <param name="mousePos"></param>
    private void MouseDrag(Vector3 mousePos)
    {
        Vector3 mouseDelta = mousePos - preMousePos;
        // With no movement it returns before preMousePos is written, which is harmless because the
        // position is unchanged.
        if (mouseDelta.magnitude < 0.00001f)
        {
            return;
        }
        if (IsPositionOnMascon(mousePos))
        {
            if (Input.GetMouseButton(0))
                MasconRotate(-mouseDelta.y * rotateSpeed * 2.5f);
        }
        else
        {
        }
        // The stored position advances even when the pointer is outside the area, so leaving and
        // re-entering does not add up movement.
        preMousePos = mousePos;
    }
    #region Method
    public void CameraRotate(Vector2 angle)
    {
        // Pitch is applied only if the unwrapped sum stays within 300–355 degrees; at 350, adding
        // 10 gives 360 and is refused.
        if (transform.localEulerAngles.x + angle.x >= 300 && transform.localEulerAngles.x + angle.x <= 355)
        {
            transform.RotateAround(transform.position, transform.right, angle.x);
        }
        // Yaw is skipped when the sum falls strictly between 90 and 270; the sum is not wrapped,
        // so 355 + 10 = 365 still passes.
        if (transform.localEulerAngles.y + angle.y < 270 && transform.localEulerAngles.y + angle.y > 90)
        {
            return;
        }
        transform.RotateAround(transform.position, Vector3.up, angle.y);
    }

    public void MasconRotate(float angle)
    {
        // An out-of-range step is dropped entirely, not clamped: at 80 degrees a +7.5 step gives
        // 87.5 and leaves the model at 80.
        if(m_MasconModelTransform.transform.localEulerAngles.x + angle < MASCON_MIN_ANGLE||
            m_MasconModelTransform.transform.localEulerAngles.x + angle > MASCON_MAX_ANGLE)
        {
            return;
        }
        m_MasconModelTransform.transform.RotateAround(m_MasconModelTransform.transform.position, m_MasconModelTransform.transform.right, angle);
    }

    public void MasconSetRotation(float angle)
    {
        if (angle < MASCON_MIN_ANGLE || angle > MASCON_MAX_ANGLE)
        {
            return;
        }
        m_MasconModelTransform.transform.SetAngleX(angle);
    }

    private bool IsPositionOnMascon(Vector2 mousePos)
    {
        Vector2 relativePos = GetRelativeMasconPosition(mousePos);
        return (relativePos.x >= 0 && relativePos.x <= 1 && relativePos.y >= 0 && relativePos.y <= 1);
    }

    private Vector2 GetRelativeMasconPosition(Vector2 mousePos)
    {
        Vector3[] corners = new Vector3[4];
        m_MasconTouchArea.GetWorldCorners(corners);
        // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so index 0 is the
        // origin and 2 and 1 give the width and height; with x from 100 to 300, a pointer at 150
        // gives 0.25.
        float relativeX = (mousePos.x - corners[0].x) / (corners[2].x - corners[0].x);
        float relativeY = (mousePos.y - corners[0].y) / (corners[1].y - corners[0].y);
        return new Vector2(relativeX, relativeY);
    }
    #endregion
}
