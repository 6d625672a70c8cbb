// Stand-in for the SocialConnector plugin (the device's share sheet is not here); only what src/ calls.
// Nothing is shared; the text is noted in the log.
using UnityEngine;

public static class SocialConnector
{
    public static void Share(string text, string url = null, string textureUrl = null)
    {
        Debug.Log("[SocialConnector] no share sheet here; not shared: " + text);
    }
}
