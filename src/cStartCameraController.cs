/*
 * Each frame stores the converted gyro attitude in the static ini_gyro, which cRotateWithGyro uses
 * as its reference rotation.
 */
using UnityEngine;
using Library.DesignPattern;

public class cStartCameraController : MonoBehaviour
{
    /// <summary>
    /// マイコのジャイロセンサーの初期角度
    /// </summary>
    public static Quaternion ini_gyro;

    // Use this for initialization
    void Start()
    {
        Input.gyro.enabled = true;
    }

    private void Update()
    {
        ini_gyro = Input.gyro.attitude;
        ini_gyro = Quaternion.Euler(90, 0, 0) * new Quaternion(-ini_gyro.x, -ini_gyro.y, ini_gyro.z, ini_gyro.w);
    }
}
