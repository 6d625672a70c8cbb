/*
 * Stores map chip definitions (number, category, prefab, size and flags) in a serialized array and
 * serves them through a dictionary keyed by chip number. pMapChipDictionary builds that dictionary
 * lazily and rebuilds it whenever m_ObjectList refers to a different array. SetObjectList causes
 * such a rebuild by allocating a new array, and ReCreateMapChipInfo forces one. Lookups, existence
 * checks and shader reattachment all go through that property.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

[AddComponentMenu( "Script/Setting/MapChipParts" )]
public class cMapChipParts : ScriptableObject 
{
    [System.Serializable]
    public enum eCategory
    {
        Line = 0,
        Ground,
        Road,
        LineRoad,
        River,
        Waterside,
        /// <summary>
        /// Coastline is an alias with the same value 5 as Waterside, and counting continues from
        /// it, so Plant is 6 and BulletTrainRoad is 15.
        /// </summary>
        Coastline = Waterside,
        Plant,
        Building,
        Housing,
        Factory,
        PublicFacility,
        Commercial,
        Station,
        SymbolLandmark,
        Mountain,
        BulletTrainRoad,
    }
    [System.Serializable]
    public class cMapChipInfo
    {
        public ulong MapChipNumber
        {
            get { return m_MapChipNumber; }
        }

        public eCategory Category
        {
            get { return m_Category; }
        }

        public GameObject ObjectData
        {
            get { return m_ObjectData; }
        }

        public Vector2 Size
        {
            get { return m_Size; }
        }

        public bool IsMiniMapView
        {
            get { return m_MiniMapView; }
        }
        public bool IsBulletTrain
        {
            get { return m_BulletTrain; }
        }

        public bool IsStation
        {
            get { return m_Station; }
        }

        public cMapChipInfo() { }
        /// <summary>
        /// Lets chip data be built in code; category_id is cast without a range check, so 6 becomes
        /// Plant and an unlisted number is kept as a bare enum value.
        /// </summary>
        public cMapChipInfo(
            ulong map_chip_number,
            int category_id,
            GameObject object_data,
            Vector2 size,
            bool is_mini_map_view,
            bool is_bullet_train,
            bool is_station
            ) {
            m_MapChipNumber = map_chip_number;
            m_Category = (eCategory)category_id;
            m_ObjectData = object_data;
            m_Size = size;
            m_MiniMapView = is_mini_map_view;
            m_BulletTrain = is_bullet_train;
            m_Station = is_station;
        }
        [SerializeField] private ulong          m_MapChipNumber;
        [SerializeField] private eCategory	    m_Category;
        [SerializeField] private GameObject	    m_ObjectData;
        [SerializeField] private Vector2	    m_Size;
        [SerializeField] private bool		    m_MiniMapView;
        [SerializeField] private bool		    m_BulletTrain;
        [SerializeField] private bool		    m_Station;
	}

    [SerializeField] private cMapChipInfo[]                             m_ObjectList;
    private Dictionary<ulong, cMapChipInfo>                             m_MapChipDictionary;

    /// <summary>
    /// Hash of the array the dictionary was built from; it is 0 until the first build.
    /// </summary>
    private int                              m_HashCode = 0;

	private Dictionary<ulong, cMapChipInfo> pMapChipDictionary
	{
		get
		{
			// Array hashing is by reference, so assigning a new array triggers a rebuild, while
			// editing elements of the current one does not.
			if ( m_MapChipDictionary == null || m_HashCode != m_ObjectList.GetHashCode() )
			{
				if ( m_ObjectList == null ) return null ;

				m_MapChipDictionary = new Dictionary<ulong, cMapChipInfo>() ;

				foreach( cMapChipInfo data in m_ObjectList )
				{
                    // Duplicates are only logged; the assignment below keeps the last entry with a
                    // given number.
                    if ( m_MapChipDictionary.ContainsKey( data.MapChipNumber ) )
                    {
                        Debug.Log( "重複するMapChipNumberが設定されています。 ObjectData:" + ( ( data.ObjectData == null ) ? string.Empty : data.ObjectData.name ) );
                    }
					m_MapChipDictionary[ data.MapChipNumber ] = data ;
				}

                m_HashCode = m_ObjectList.GetHashCode();
			}

			return ( m_MapChipDictionary ) ;
		}
	}

    /// <summary>
    /// MapChipInfoを再作成
    /// </summary>
    public Dictionary<ulong, cMapChipInfo> ReCreateMapChipInfo()
    {
        if( m_MapChipDictionary != null )
        {
            // Clear also empties any dictionary a caller got earlier from this method, because it
            // is the same instance.
            m_MapChipDictionary.Clear();
            m_MapChipDictionary = null;
        }

        return ( pMapChipDictionary );
    }

    /// <summary>
    /// MapChipInfo取得
    /// </summary>
    public cMapChipInfo GetMapChipInfo( ulong map_chip_number )
    {
        // Returns null for an unknown number instead of letting the dictionary indexer throw.
        if ( !IsMapChipInfo( map_chip_number ) ) { return null; }

        return ( pMapChipDictionary[map_chip_number] );
    }

    /// <summary>
    /// MapChipInfoが存在するか
    /// </summary>
    public bool IsMapChipInfo( ulong map_chip_number )
    {
        if ( !pMapChipDictionary.ContainsKey( map_chip_number ) ) { return false; }

        return ( true );
    }

    /// <summary>
    /// シェーダーを再アタッチしたオブジェクトを取得
    /// </summary>
    /// <param name="key">キー</param>
    /// <returns>再アタッチした要素</returns>
    public GameObject GetReAttachShaderGameObject( ulong key )
    {
        if ( !pMapChipDictionary.ContainsKey( key ) ) { return null; }

        GameObject data = pMapChipDictionary[key].ObjectData;

        if ( data == null ) { return null; }

        // Inactive children are included, and each material's shader is replaced by the one
        // Shader.Find returns for its name.
        Graphic[] graphic = data.GetComponentsInChildren<Graphic>( true );
        if ( graphic != null )
        {
            foreach ( Graphic one in graphic )
            {
                if ( one == null ) { continue; }
                if ( one.material == null ) { continue; }

                one.material.shader = Shader.Find( one.material.shader.name );
            }
        }

        Renderer[] render = data.GetComponentsInChildren<Renderer>( true );
        if ( render != null )
        {
            foreach ( Renderer one in render )
            {
                // sharedMaterials avoids per-renderer copies, so the reassigned shader applies to
                // the material assets themselves.
                Material[] anshader_material = one.sharedMaterials;
                if ( anshader_material != null )
                {
                    foreach ( Material anshader in anshader_material )
                    {
                        if ( anshader == null ) { continue; }

                        anshader.shader = Shader.Find( anshader.shader.name );
                    }
                }
            }
        }

        return data;
    }

    public void SetObjectList( cMapChipInfo[] map_chip_list )
    {
        // A null list leaves the current contents unchanged.
        if ( map_chip_list == null )
        {
            return;
        }

        // Copies the elements into a new array, so later changes to the caller's array do not
        // touch this list, and the new reference makes the next lookup rebuild the dictionary.
        m_ObjectList = new cMapChipInfo[map_chip_list.Length];
        for( int i = 0;i < map_chip_list.Length; ++i )
        {
            m_ObjectList[i] = map_chip_list[i];
        }
    }
}
