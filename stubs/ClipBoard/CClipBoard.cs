// Stand-in for the native clipboard plugin's CClipBoard (the device clipboard is not here); only what src/ calls.
// The copied text is kept in this process and noted in the log.
using UnityEngine;

public static class CClipBoard
{
    static string s_Text = "";

    public static void SetText(string text)
    {
        s_Text = text ?? "";
        Debug.Log("[CClipBoard] copied: " + s_Text);
    }
}
