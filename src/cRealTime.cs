using UnityEngine;
using Library.DesignPattern;

/// <summary>
/// 実時間. Time and DeltaTime in real seconds, apart from Time.timeScale, for waits and tweens
/// that must go on while the game time is slowed or stopped.
/// </summary>
[AddComponentMenu("Scripts/Manager/RealTime")]
public sealed class cRealTime : cSingleton<cRealTime>
{
    private static float m_DeltaTime = 0f;
    private static float m_LastTime = -1f;

    /// <summary>起動からの実時間(秒).</summary>
    public static float Time
    {
        get { return UnityEngine.Time.realtimeSinceStartup; }
    }

    /// <summary>前のフレームからの実時間(秒).</summary>
    public static float DeltaTime
    {
        get { return m_DeltaTime; }
    }

    private void Update()
    {
        float now = UnityEngine.Time.realtimeSinceStartup;
        m_DeltaTime = (m_LastTime < 0f) ? 0f : now - m_LastTime;
        m_LastTime = now;
    }
}
