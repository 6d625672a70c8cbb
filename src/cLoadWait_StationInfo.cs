/*
 * Holds a serialized list of station entries, each with an ID, a panel position and scale, and a
 * marker position. It exposes them as a dictionary keyed by station ID that is built on first
 * access and then cached.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu( "Script/Setting/LoadWait_StationInfo" )]
public class cLoadWait_StationInfo : ScriptableObject 
{
	[System.Serializable]
	public class cStationInfo
	{
		public ulong	StationID			{ get { return( m_ID ); } }
		public Vector3	StationPanelPos		{ get { return( m_PanelPos ); } }
		public Vector3	StationPanelScale	{ get { return( m_PanelScale ); } }
		public Vector3  MarkerPos           { get { return ( m_MarkerPos ); } }
        [SerializeField]
		private ulong	m_ID		= 0;
        
        [SerializeField]
		private Vector3	m_PanelPos		= Vector3.zero;
		[SerializeField]
		private Vector3	m_PanelScale;
        
        [SerializeField]
        private Vector3 m_MarkerPos = Vector3.zero;
	}

    [SerializeField]
    cStationInfo[] StationList;


	public Dictionary<ulong, cStationInfo>	pStationInfo
	{
		get
		{
			if ( StationList == null || StationList.Length <= 0 ){ return null; }

			// Arrays hash by reference, so the cache is rebuilt when StationList is replaced by
			// another array, not when its elements are edited in place.
			if( m_pStationInfo == null || StationList.GetHashCode() != m_HashCode )
			{
				m_pStationInfo	= new Dictionary<ulong, cStationInfo>();

				foreach( cStationInfo data in StationList )
				{
					if( data == null ){ continue; }

					// Null entries are skipped, and a repeated ID keeps the last entry.
					m_pStationInfo[ data.StationID ] = data;
				}

				m_HashCode		= StationList.GetHashCode();
			}

			return ( m_pStationInfo );
		}
	}

	private	Dictionary<ulong, cStationInfo>	m_pStationInfo;
	private	int	m_HashCode;
}
