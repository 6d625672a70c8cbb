/*
 * Parses the delimited text fields of server records into arrays: model names split on '-', id
 * lists go through SplitStation on '_', and a few helpers pick coordinates, neighbours or asset
 * names. Every split field must be non-null, since string.Split is called on it directly.
 */
using UnityEngine;
using System;
using ick;
using ick.type;

public static class cServerConnectManagerExt {
	public static string[] Train_model_name( this cServerConnectManager.cStationData ths )
	{
		return ( ths.train_model_name.Split( '-' ) );
	}
	
	/// <summary>
	/// Out-of-range indexes give an empty string, so "a-b" with idx 2 returns ""; a negative idx
	/// throws IndexOutOfRangeException.
	/// </summary>
	public static string Train_model_name( this cServerConnectManager.cStationData ths , int idx )
	{
		string[] split_txt = ths.train_model_name.Split( '-' );
		if ( split_txt.Length > idx )
		{
			return ( split_txt[ idx ] );
		}
		return ( string.Empty );
	}

	public static int[] Routes_ids( this cServerConnectManager.cStationData ths )
	{
		return ( SplitStation( ths.routes_ids ) );
	}

	public static XYs32 Route_coordinate( this cServerConnectManager.cStationData ths )
	{
		return ( new XYs32( ths.route_coordinate_x , ths.route_coordinate_y ) );
	}

	public static int[] Next_station_id( this cServerConnectManager.cStationData ths , int dir ) {
		// dir 0 to 3 selects next_station_id1 to next_station_id4; any other value returns
		// Ary0.Int.
		if ( ( dir == 0 ) )
		{
			return ( SplitStation( ths.next_station_id1 ) );
		} else if ( ( dir == 1 ) ) {
			return ( SplitStation( ths.next_station_id2 ) );
		} else if ( ( dir == 2 ) ) {
			return ( SplitStation( ths.next_station_id3 ) );
		} else if ( ( dir == 3 ) ) {
			return ( SplitStation( ths.next_station_id4 ) );
		}
		return ( Ary0.Int );
	}

	public static int[] SplitStation( string station_txt )
	{
		int[] ret = null;
		// Entries that are not integers become 0, so "12_x_5" gives {12, 0, 5} and an empty field
		// gives {0}, not an empty array.
		string[] split_txt = station_txt.Split( '_' );
		ret = new int[ split_txt.Length ];
		
		for ( int i = 0 ; i < split_txt.Length ; ++i )
		{
			int val;
			if ( !int.TryParse( split_txt[ i ] , out val ) )
			{
				val = 0;
			}
			ret[ i ] = val;
		}
		
		return ( ret );
	}

	public static int[] Stop_station_ids( this cServerConnectManager.cTrainCardData ths )
	{
		return ( SplitStation( ths.stop_station_ids ) );
	}

	public static int[] Via_station_ids( this cServerConnectManager.cTrainCardData ths )
	{
		return ( SplitStation( ths.via_station_ids ) );
	}

	public static string[] Vehicle_district_ids( this cServerConnectManager.cTrainCardData ths )
	{
		// Districts stay strings and are not passed through SplitStation.
		return ( ths.vehicle_district_ids.Split( '_' ) );
	}

    public static string AssetMDL( this cServerConnectManager.cStationData ths )
    {
        // Returns the raw hyphen-joined string, unlike Train_model_name, which splits it.
        return ( ths.train_model_name );
    }

    public static string AssetICN( this cServerConnectManager.cStationData ths )
    {
        // Uses the station id in the train card icon name pattern.
        return ( TRAIN.Asset.ICN( ths.id ) );
    }

    public static int[] Stop_station_ids( this cServerConnectManager.cRouteData ths )
    {
        return ( SplitStation( ths.stop_station_ids ) );
    }

    public static bool Is発着駅( this cServerConnectManager.cRouteData ths , int id駅 )
    {
        // True when the id matches either end of the route.
        return ( ths.start_station_id == id駅 || ths.stop_station_id == id駅 );
    }

	public static int[] Npc_user_ids( this cServerConnectManager.cChallengeMissionData ths )
	{
		return ( SplitStation( ths.npc_user_ids ) );
	}

	public static int[] Clear_condition_value( this cServerConnectManager.cChallengeMissionData ths )
	{
		return ( SplitStation( ths.clear_condition_value ) );
	}

    public static int[] Train_card_ids( this cServerConnectManager.cNpcUserDeckData ths )
    {
        return ( SplitStation( ths.train_card_ids ) );
    }
}
