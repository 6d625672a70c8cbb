/*
 * Turns this object to follow the device gyro, measured from a reference attitude. A drag in the
 * lower quarter of the screen also tilts a MasCon controller object found by its path.
 */
using UnityEngine;

public class cRotateWithGyro : MonoBehaviour
{

    Quaternion gyro;
    Vector3 preMousePos;
    [SerializeField, Range(0.1f, 10f)]
    float rotateSpeed = 0.3f;

    // Use this for initialization
    void Start()
    {
        Input.gyro.enabled = true;
    }
    private void Update()
    {
        MouseUpdate();


        gyro = Input.gyro.attitude;
        // Negating x and y and adding a 90 degree X turn puts the attitude in the same frame
        // cStartCameraController uses.
        gyro = Quaternion.Euler(90, 0, 0) * new Quaternion(-gyro.x, -gyro.y, gyro.z, gyro.w);

        transform.localRotation = Quaternion.Inverse(cStartCameraController.ini_gyro) * gyro;

    }

    void MouseUpdate()
    {
        if (Input.GetMouseButtonDown(0))
        {
            preMousePos = Input.mousePosition;
        }
        MouseDrag(Input.mousePosition);
    }

    void MouseDrag(Vector3 mousePos)
    {
        Vector3 delta = mousePos - preMousePos;
        if (delta.magnitude < 0.00001f)
        {
            return;
        }

        // Only drags in the bottom quarter count: a height of 1080 gives 1080 / 20 * 5 = 270
        // pixels.
        if (mousePos.x >= Screen.width / 10 * 0 && mousePos.x <= Screen.width / 10 * 10
            && mousePos.y <= Screen.height / 20 * 5)
        {
            if (Input.GetMouseButton(0))
            {
                MasconRotate(new Vector2(-delta.y, delta.x) * rotateSpeed * 2.5f);
            }
        }
        

        preMousePos = mousePos;
    }

    public void MasconRotate(Vector2 angle)
    {
        GameObject target = GameObject.Find("Canvas/SiteMode/MasCon/MasCon/MasCon_controller");


        // The tilt is applied only if the result stays between 30 and 85 degrees.
        if (target.transform.localEulerAngles.x + angle.x >= 30f)
            if (target.transform.localEulerAngles.x + angle.x <= 85f)
                target.transform.RotateAround(target.transform.position, target.transform.right, angle.x);
    }

}
