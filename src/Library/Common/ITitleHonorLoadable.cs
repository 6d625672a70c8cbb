/*
 * Exposes a cServerConnectManager.cTitleHonorData record through a read-only TitleHonor property.
 */
using UnityEngine;

namespace Library.Common
{
	public interface ITitleHonorLoadable
	{
		cServerConnectManager.cTitleHonorData TitleHonor { get; }
	}
}
