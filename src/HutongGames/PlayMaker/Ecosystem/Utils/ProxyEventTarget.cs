/*
 * Where a proxy sends its events: owner, a GameObject, broadcast to all, or an FSM component.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Ecosystem;
using HutongGames.PlayMaker.Ecosystem.Utils;

namespace HutongGames.PlayMaker.Ecosystem.Utils
{
	public enum ProxyEventTarget
	{
		Owner,
		GameObject,
		BroadCastAll,
		FsmComponent
	}
}
