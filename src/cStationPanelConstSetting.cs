/*
 * Exposes a serialized int array as pStationList, returning the array itself.
 */
using UnityEngine;

public class cStationPanelConstSetting : ScriptableObject
{
	[SerializeField] private int[] StationList;

	public int[]	pStationList
	{
		get
		{
			return ( StationList );
		}
	}
}
