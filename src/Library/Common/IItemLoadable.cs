/*
 * Exposes a cServerConnectManager.cItemData record through a read-only Item property.
 */
using UnityEngine;

namespace Library.Common
{
	public interface IItemLoadable
	{
		cServerConnectManager.cItemData Item { get; }
	}
}
