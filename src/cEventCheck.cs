/*
 * On start, clears the current mission and then picks the next scene. If the current server time
 * lies inside any event session, the mission is set from challenge info and Lobby is loaded;
 * otherwise Main is loaded.
 */
using System;
using Library.Common;

public class cEventCheck : UnityEngine.MonoBehaviour
{
	private void Start()
	{
		VELDANIA.ResetMission();
		this.EventCheck();
	}

	private void EventCheck()
	{
		bool flag = false;
		// Sessions are fetched with indices 1 to the count, that is, the loop index plus one.
		for (int i = 0; i < cSystem.DatabaseMgr.GetEventSessionsCount(); i++)
		{
			flag = false;
			cServerConnectManager.cEventSessions eventSessions = cSystem.DatabaseMgr.GetEventSessions(i + 1);
			DateTime t = Library.Common.cUnixTimeUtility.ConvertToDateTime(eventSessions.start_at);
			DateTime t2 = Library.Common.cUnixTimeUtility.ConvertToDateTime(eventSessions.end_at);
			DateTime t3 = Library.Common.cUnixTimeUtility.ConvertToDateTime(cSystem.m_nowtime);
			// The start is inclusive and the end exclusive: a time equal to start_at counts as
			// inside, and a time equal to end_at does not.
			if ((t3.CompareTo(t) > 0 || t3.CompareTo(t) == 0) && t3.CompareTo(t2) < 0)
			{
				flag = true;
			}
			if (flag)
			{
				VELDANIA.MstMission = cSystem.DatabaseMgr.GetChallengeInfo(19999, 1);
				cSystem.SceneCtrl.LoadLevel("Lobby", true);
				// The first active session wins, and later sessions are not checked.
				return;
			}
		}
		cSystem.SceneCtrl.LoadLevel("Main", true);
	}
}
