/*
 * Routes the program's logging through one static gate and sends the same calls on to
 * UnityEngine.Debug. Each logging or break call first checks IsEnable and returns early when it is
 * false, so nothing is logged in builds where Unity's debug flag is off. Plain Log, LogError and
 * LogWarning messages also go to cSystem.DebugMgr. The Format and Exception variants only reach
 * Unity's console.
 */
using System;

using UnityEngine;

public static class Debug
{
    public static bool isDebugBuild { get; private set; }

    public static void Break()
    {
        // The same early-return guard opens every logging and break method, so a disabled build
        // skips both the Unity call and the cSystem.DebugMgr forwarding.
        if (!IsEnable)
            return;

        UnityEngine.Debug.Break();
    }

    public static void DebugBreak()
    {
        if (!IsEnable)
            return;

        UnityEngine.Debug.DebugBreak();
    }
    #region [Log]
    public static void Log(object message)
    {
        if (!IsEnable)
            return;

        UnityEngine.Debug.Log(message);
        // The cSystem.DebugMgr check is made on every call, so messages logged before that manager
        // exists go only to Unity's console.
        if (cSystem.DebugMgr)
            cSystem.DebugMgr.AddLog(message);
    }

    public static void Log(object message, UnityEngine.Object context)
    {
        if (!IsEnable)
            return;

        // The context object is passed only to Unity's console; cSystem.DebugMgr receives just the
        // message.
        UnityEngine.Debug.Log(message, context);
        if (cSystem.DebugMgr)
            cSystem.DebugMgr.AddLog(message);
    }
    #endregion

    #region [LogError]
    public static void LogError(object message)
    {
        if (!IsEnable)
            return;

        UnityEngine.Debug.LogError(message);
        if (cSystem.DebugMgr)
            cSystem.DebugMgr.AddLogError(message);
    }

    public static void LogError(object message, UnityEngine.Object context)
    {
        if (!IsEnable)
            return;

        UnityEngine.Debug.LogError(message, context);
        if (cSystem.DebugMgr)
            cSystem.DebugMgr.AddLogError(message);
    }

    public static void LogErrorFormat(string format, params object[] args)
    {
        if (!IsEnable)
            return;

        // Formatted errors are not forwarded to cSystem.DebugMgr; only the object-message
        // overloads are.
        UnityEngine.Debug.LogErrorFormat(format, args);
    }

    public static void LogErrorFormat(UnityEngine.Object context, string format, params object[] args)
    {
        if (!IsEnable)
            return;

        UnityEngine.Debug.LogErrorFormat(context, format, args);
    }
    #endregion

    #region [LogWarning]
    public static void LogWarning(object message)
    {
        if (!IsEnable)
            return;

        UnityEngine.Debug.LogWarning(message);
        if (cSystem.DebugMgr)
            cSystem.DebugMgr.AddLogWarning(message);
    }

    public static void LogWarning(object message, UnityEngine.Object context)
    {
        if (!IsEnable)
            return;

        UnityEngine.Debug.LogWarning(message, context);
        if (cSystem.DebugMgr)
            cSystem.DebugMgr.AddLogWarning(message);
    }

    public static void LogWarningFormat(string format, params object[] args)
    {
        if (!IsEnable)
            return;

        UnityEngine.Debug.LogWarningFormat(format, args);
    }

    public static void LogWarningFormat(UnityEngine.Object context, string format, params object[] args)
    {
        if (!IsEnable)
            return;

        UnityEngine.Debug.LogWarningFormat(context, format, args);
    }
    #endregion

    #region [LogException]

    public static void LogException(System.Exception exception)
    {
        if (!IsEnable)
            return;

        // Exceptions are not forwarded to cSystem.DebugMgr either.
        UnityEngine.Debug.LogException(exception);
    }

    public static void LogException(System.Exception exception, UnityEngine.Object context)
    {
        if (!IsEnable)
            return;

        UnityEngine.Debug.LogException(exception, context);
    }
    #endregion

    static bool IsEnable
    {
        get
        {
            // Unity reports true in the editor and in development builds, so release players drop
            // every call above.
            return UnityEngine.Debug.isDebugBuild;
        }
    }

    #region [quash UnityEngine.Debug throw exception]
    /// <summary>
    /// These drawing methods have empty bodies, so calls to them draw nothing in any build.
    /// </summary>
    public static void DrawLine(Vector3 start, Vector3 end, Color color)
    {
    }
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
    {
    }
    public static void DrawRay(Vector3 start, Vector3 dir, Color color)
    {
    }

    #endregion
}
