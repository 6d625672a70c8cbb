/*
 * Connects the lobby to the native Nearby plugin through NearbyInterface: Start initialises it,
 * StartPublish broadcasts the local user ID, and StartSubscribe listens for nearby devices. Both
 * start calls stop any running session first, so only one mode runs at a time. Every plugin
 * callback only writes a debug log.
 */
using UnityEngine;


//////////////////////////////////////////////////////////////////////////////////////
// Gets callbacks from the native plugin
//////////////////////////////////////////////////////////////////////////////////////
public class cNearbyMessagesReceiver : MonoBehaviour , INearbyReceiver
{


    [SerializeField]
    private cSceneLobby m_SceneLobby;
	
    private void Start()
    {
		Log("Start()");

		string serviceId = string.Empty;
		serviceId = "NOT USED - DEFINED IN MANIFEST";
		


		NearbyInterface.Init (serviceId);
	}
	
	public void StartPublish()
	{
		Log("StartPublish()");
		NearbyInterface.Stop ();
		// The published message is the local user ID converted with ToString.
		NearbyInterface.StartPublishing(cSystem.PrefMgr.UserData.Basic.UserId.ToString());
	}

    public void StartSubscribe()
	{
		Log("StartSubscribe()");
		NearbyInterface.Stop ();
		NearbyInterface.StartSubscribing();
	}

	public void onNearbyStop()
	{
		Log("onNearbyStop()");
		// Stops whichever of publishing or subscribing is running.
		NearbyInterface.Stop ();
	}

	public void OnPermissionDenied()
	{
		Log("OnPermissionDenied()");
	}

	public void OnPublicationSuccess()
	{
		Log("OnPublicationSuccess()");
	}

	public void OnPublicationFail()
	{
		Log("OnPublicationFail()");
	}

	public void OnPublicationExpired()
	{
		Log("OnPublicationExpired()");
	}

	public void OnSubscribingSuccess()
	{
		Log("OnSubscribingSuccess()");
	}

	public void OnSubscribingFail()
	{
		Log("OnSubscribingFail()");
	}

	public void OnSubscribingExpired()
	{
		Log("OnSubscribingExpired()");
	}

    public void OnMessageFound(string message)
	{
		// The received message text is only logged; nothing else is done with it here.
		Log("OnMessageFound(): " + message);
	}
	
	public void OnMessageLost(string message)
	{
		Log("OnMessageLost(): " + message);
	}

	public void Log(string message)
	{
		Debug.Log( message );
	}
}
