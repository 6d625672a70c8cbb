// Stand-in for the Google Nearby Messages plugin (no nearby service on this machine); only what src/ calls.
// Publishing and subscribing are only logged: nothing is ever found.
using UnityEngine;

// The callbacks a receiver of the plugin's messages has.
public interface INearbyReceiver
{
    void OnPermissionDenied();
    void OnPublicationSuccess();
    void OnPublicationFail();
    void OnPublicationExpired();
    void OnSubscribingSuccess();
    void OnSubscribingFail();
    void OnSubscribingExpired();
    void OnMessageFound(string message);
    void OnMessageLost(string message);
}

public static class NearbyInterface
{
    public static void Init(string serviceId) { Debug.Log("[Nearby] no nearby service here (" + serviceId + ")."); }

    public static void StartPublishing(string message) { Debug.Log("[Nearby] not published: " + message); }

    public static void StartSubscribing() { Debug.Log("[Nearby] not subscribed."); }

    public static void Stop() { }
}
