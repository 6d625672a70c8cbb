using UnityEngine;
using Library.DesignPattern;

/// <summary>
/// 実時間. Time and DeltaTime in real seconds, apart from Time.timeScale, for waits and tweens
/// that must go on while the game time is slowed or stopped.
/// </summary>
[AddComponentMenu("Scripts/Manager/RealTime")]
public sealed class cRealTime : cSingleton<cRealTime>
{
    /// <summary>起動からの実時間(秒).</summary>
    public static float Time
    {
        get { return UnityEngine.Time.unscaledTime; }
    }

    /// <summary>前のフレームからの実時間(秒).</summary>
    public static float DeltaTime
    {
        get { return UnityEngine.Time.unscaledDeltaTime; }
    }
}
