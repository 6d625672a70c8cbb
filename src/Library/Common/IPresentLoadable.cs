/*
 * Exposes a cServerConnectManager.cPresentData record through a read-only Present property.
 */
using UnityEngine;

namespace Library.Common
{
	public interface IPresentLoadable
	{
		cServerConnectManager.cPresentData Present { get; }
	}
}
