// Stand-in for the Rakuten Reward SDK (neither it nor its service is here); only what src/ calls.
// Nobody is signed in to the reward service: a logged action earns nothing and is only noted in the log, there
// are no unclaimed rewards, and the reward portal does not open.
using UnityEngine;

public class RakutenReward
{
    static RakutenReward s_Instance;

    RakutenReward() { }

    public static RakutenReward GetInstance()
    {
        if (s_Instance == null) s_Instance = new RakutenReward();
        return s_Instance;
    }

    public int GetUnclaimedCount()
    {
        return 0;
    }

    public void OpenPortal()
    {
        Debug.Log("[RakutenReward] not signed in; the reward portal is not here.");
    }

    public void LogAction(string actionCode)
    {
        Debug.Log("[RakutenReward] not signed in; action not sent: " + actionCode);
    }
}
