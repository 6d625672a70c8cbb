// Stand-in for Unity's UnityEngine.Input, Touch, LocationService, Gyroscope and Compass (the engine is not here); only what src/ calls.
// There is no device here: no touches, no keys held, no mouse button held and the pointer at (0, 0) until a test
// gives a tap (Input.Tap): mouse button 0 goes down at that screen position on the next frame and is released after it,
// and the pointer stays there; location turned off until a test gives it a position (Input.location.SetPosition): then
// the user has it on, Start runs it at once and lastData reports that position. PlayerLoop.Reset undoes both.
using System;

namespace UnityEngine
{
    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public struct LocationInfo
    {
        public float latitude { get; set; }
        public float longitude { get; set; }
        public float altitude { get; set; }
        public float horizontalAccuracy { get; set; }
        public double timestamp { get; set; }
    }

    public class LocationService
    {
        LocationServiceStatus m_Status = LocationServiceStatus.Stopped;
        LocationInfo? m_Position;

        // The position the device reports, as a test gives it (no location hardware here).
        public void SetPosition(float latitude, float longitude) { m_Position = new LocationInfo { latitude = latitude, longitude = longitude }; }

        // Without a position the user has not turned it on.
        public bool isEnabledByUser { get { return m_Position.HasValue; } }
        public LocationServiceStatus status { get { return m_Status; } }
        public LocationInfo lastData { get { return m_Position ?? new LocationInfo(); } }

        // With a position it runs at once; without one starting fails at once.
        public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters) { m_Status = m_Position.HasValue ? LocationServiceStatus.Running : LocationServiceStatus.Failed; }
        public void Stop() { m_Status = LocationServiceStatus.Stopped; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        // No gyroscope here: the device never turns.
        public Quaternion attitude { get { return Quaternion.identity; } }
    }

    public class Compass
    {
        public bool enabled { get; set; }
        public float trueHeading { get { return 0f; } }
    }

    public static class Input
    {
        internal static LocationService s_Location = new LocationService();
        static readonly Gyroscope s_Gyro = new Gyroscope();
        static readonly Compass s_Compass = new Compass();
        internal static Vector3 s_MousePosition;
        internal static int s_TapFrame = -1;

        public static Touch[] touches { get { return new Touch[0]; } }
        public static int touchCount { get { return 0; } }

        public static Touch GetTouch(int index)
        {
            throw new ArgumentException("Index out of bounds.");
        }

        // A press of mouse button 0 at this screen position, as a test gives it (no mouse here): down for the next frame only.
        public static void Tap(Vector2 position) { s_MousePosition = position; s_TapFrame = Time.frameCount + 1; }

        public static Vector3 mousePosition { get { return s_MousePosition; } }
        public static bool GetMouseButton(int button) { return GetMouseButtonDown(button); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && Time.frameCount == s_TapFrame; }
        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }

        public static LocationService location { get { return s_Location; } }
        public static Gyroscope gyro { get { return s_Gyro; } }
        public static Compass compass { get { return s_Compass; } }
    }
}
