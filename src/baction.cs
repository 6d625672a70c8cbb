using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Update shows the latest location every frame along with the distance to one fixed station.
/// GPSStart only runs when GameGPSButton is pressed.
/// </summary>
public class baction : MonoBehaviour
{
    // テキスト格納用の変数
    public Text TextIdo;
    public Text TextKeido;
    public Text TextBasyo;
    public string ErrorMsg;
    // Use this for initialization
    void Start()
    {
        // TextUIをゲームオブジェクトから探し、変数へ格納します。
        TextIdo = GameObject.Find("TextIdo").GetComponents<Text>()[0];
        TextKeido = GameObject.Find("TextKeido").GetComponents<Text>()[0];
        TextBasyo = GameObject.Find("TextBasyo").GetComponents<Text>()[0];
        ErrorMsg = "初期";
    }
    IEnumerator GPSStart()
    {
        Debug.Log ("１");
        // If the user has location turned off, the coroutine ends and ErrorMsg keeps its previous
        // text.
        if (!Input.location.isEnabledByUser)
            yield break;
        // Start(1, 1) asks for 1 m accuracy and a 1 m update distance.
        Debug.Log("２");
        // Starts the location service.
        Input.location.Start(1, 1);

        // Waits until the location service initializes
        int maxWait = 120;
        // Polls once per second, up to 120 times.
        while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0)
        {
            ErrorMsg = "取得中";
            yield return new WaitForSeconds(1);
            maxWait--;
        }
        Debug.Log("３");
        // If the service didn't initialize in 120 seconds this cancels location service use.
        if (maxWait < 1)
        {
            print("Timed out");
            ErrorMsg = "タイムアウト";
            yield break;
        }

        // If the connection failed this cancels location service use.
        if (Input.location.status == LocationServiceStatus.Failed)
        {
            print("Unable to determine device location");
            ErrorMsg = "取得失敗";
            yield break;
        }

        // If the connection succeeded, this retrieves the device's current location and displays it in the Console window.
        print("Location: " + Input.location.lastData.latitude + " " +
            Input.location.lastData.longitude + " " +
            Input.location.lastData.altitude + " " +
            Input.location.lastData.horizontalAccuracy + " " +
            Input.location.lastData.timestamp);
        ErrorMsg = "成功";
        // The service is stopped only after a successful reading; the timeout and failure paths
        // return earlier.
        Input.location.Stop();
    }

    /// <summary>
    /// ゲーム側からクリックしたらGPS取得
    /// </summary>
    public void GameGPSButton()
    {
        Debug.Log ("処理開始");
        // Started by name, so renaming GPSStart breaks this call without a compile error.
        StartCoroutine ("GPSStart");
    }

    // Update is called once per frame
    void Update()
    {
        // 緯度情報を表示します。
        TextIdo.text = "緯度:" + Input.location.lastData.latitude;

        // 経度情報を表示します。
        TextKeido.text = "経度:" + Input.location.lastData.longitude;

        //計算結果用変数
        bool flg = false;
        //現在地の緯度経度を入れる
        double nlat;
        double nlon;

        nlat = Input.location.lastData.latitude;//現在地の緯度
        nlon = Input.location.lastData.longitude;//現在地の経度

        // Fixed station coordinates in degrees.
        double station_lat = 34.81664276123047;//駅の緯度
        double station_lon = 135.57591247558594 ;//駅の経度

        //2点間の直線距離を計算
        double distance = kyori(station_lat, station_lon, nlat,nlon);
        // kyori returns kilometres, so 0.5 means 500 m. The text multiplies by 1000 to show
        // metres. A NaN distance fails this test and shows as an unknown place.
        if (Math.Abs(distance) <= 0.5) {
            flg = true;
        }

        //500m以内なら
        if (flg)
        {
            TextBasyo.text = ErrorMsg + "駅の近く:" + distance*1000;
        }
        else
        {
            TextBasyo.text = ErrorMsg + "不明な場所:" + distance*1000;
        }
    }

    /// <summary>
    /// 度数をラジアンに変換する
    /// </summary>
    /// <param name="deg">度数</param>
    /// <returns>ラジアン</returns>
    private static double deg2rad(double deg)
    {
        return (deg / 180d) * Math.PI;
    }

    /// <summary>
    /// 2点の緯度経度(度数表記)から距離(km)を計算する
    /// </summary>
    /// <param name="lat1">地点1の緯度</param>
    /// <param name="lng1">地点1の経度</param>
    /// <param name="lat2">地点2の緯度</param>
    /// <param name="lng2">地点2の経度</param>
    /// <returns>距離(km)</returns>
    private double kyori(double lat1, double lng1, double lat2, double lng2)
    {
        double A = 6378.137f;  // 赤道半径

        double radLat1 = lat1 * Math.PI / 180;
        double radLng1 = lng1 * Math.PI / 180;
        double radLat2 = lat2 * Math.PI / 180;
        double radLng2 = lng2 * Math.PI / 180;

        double my_lng1 = radLng2;
        double my_lng2 = radLng1;
        double my_lng3 = radLng2 - radLng1;
        Debug.Log(my_lng1+ "::" + my_lng2 + "::" + my_lng3);
        // Spherical law of cosines: d = A·acos(sinφ1·sinφ2 + cosφ1·cosφ2·cosΔλ). For example,
        // 0.01° of latitude gives about 1.11 km. For identical points, rounding can push the acos
        // argument just above 1, which gives NaN.
        double kyori3 = (A) * Math.Acos(Math.Sin(radLat1) * Math.Sin(radLat2) + Math.Cos(radLat1) * Math.Cos(radLat2) * Math.Cos(radLng2 - radLng1));

        return kyori3;
    }
}
