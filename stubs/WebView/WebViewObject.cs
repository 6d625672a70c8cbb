// Stand-in for the unity-webview plugin's WebViewObject (no web view on this machine); only what src/ calls.
// It loads nothing: LoadURL and EvaluateJS say so in the log, and no page ever calls back.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    public void Init(Action<string> cb = null) { }

    public void LoadURL(string url)
    {
        Debug.Log("[WebViewObject] no web view here; not loaded: " + url);
    }

    public void EvaluateJS(string js)
    {
        Debug.Log("[WebViewObject] no web view here; script not run.");
    }

    public void SetMargins(int left, int top, int right, int bottom) { }

    public void SetVisibility(bool v) { }
}
