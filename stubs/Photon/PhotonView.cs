// Stand-in for Photon PUN classic's PhotonView, PhotonMessageInfo and Photon.PunBehaviour (the Photon service is
// not here); only what src/ calls. An RPC reaches the players the target names; on this machine that is at most
// the local player, whose [PunRPC] method on this GameObject's components then runs at once.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (!PhotonNetwork.connected)
        {
            Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode!");
            return;
        }
        if (!PhotonNetwork.inRoom)
        {
            Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all.");
            return;
        }
        if (target == PhotonTargets.Others) return;     // nobody else is in the room
        ExecuteRpc(methodName, parameters ?? new object[0]);
    }

    void ExecuteRpc(string methodName, object[] parameters)
    {
        bool named = false, invoked = false;
        foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
        {
            foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (m.Name != methodName || !m.IsDefined(typeof(PunRPC), true)) continue;
                ParameterInfo[] ps = m.GetParameters();
                object[] args = null;
                if (Matches(ps, parameters, ps.Length)) args = parameters;
                else if (ps.Length == parameters.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo) && Matches(ps, parameters, parameters.Length))
                {
                    args = new object[ps.Length];
                    Array.Copy(parameters, args, parameters.Length);
                    args[parameters.Length] = new PhotonMessageInfo();
                }
                named = true;
                if (args == null) continue;
                invoked = true;
                try { m.Invoke(mb, args); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
            }
        }
        if (!invoked)
            Debug.LogError(named
                ? "PhotonView on '" + name + "': RPC method \"" + methodName + "\" does not take these " + parameters.Length + " arguments."
                : "PhotonView on '" + name + "' has no method \"" + methodName + "\" marked with the [PunRPC] property! Args: " + parameters.Length);
    }

    static bool Matches(ParameterInfo[] ps, object[] values, int count)
    {
        if (values.Length != count || ps.Length < count) return false;
        for (int i = 0; i < count; i++)
        {
            Type t = ps[i].ParameterType;
            if (values[i] == null ? t.IsValueType : !t.IsInstanceOfType(values[i])) return false;
        }
        return true;
    }
}

// What an RPC method may take last; src/ reads nothing of it.
public struct PhotonMessageInfo
{
}

namespace Photon
{
    // The base class of the project's Photon callback receivers; the callbacks reach them by message.
    public class PunBehaviour : UnityEngine.MonoBehaviour
    {
    }
}
