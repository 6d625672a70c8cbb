/*
 * Train card types and asset naming: Asset builds bare icon and frame names, and PathAB builds
 * folder-qualified bundle paths from card data, looking records up through
 * DatabaseMgr.GetTrainInfo when given an int id.
 */
using UnityEngine;
using System;
using ick;
using static cServerConnectManager;

public static class TRAIN {

	public enum CardType
	{
        None,
		Local,
		Exp,
		L_Exp,
		S_Exp,
		Consolidated,	// 連結器
		Pacifier,

		MaxVal
	}
	/// <summary>
	/// Holds five names, indexed by CardType value from None to S_Exp; later types have no entry.
	/// </summary>
	public static readonly string[] TYPE2STR = 
	{
        string.Empty,
		"普通",
		"快速",
		"特急",
		"新幹線",
	};

	public static readonly string MDLNM_標準電車 = "tra_103_01";

	public static class Asset
    {
		/// <summary>
		/// Pads the id to four digits, so 7 gives train_card_icon_0007.
		/// </summary>
		public static string ICN( int id )                     { return ( string.Format(  "train_card_icon_{0:D4}" , id ) ); }
		public static string ICNFRM( int typeCard )
            {
                if ( typeCard == (int)CardType.Local ) return( "train_frame_local" );
                else if ( typeCard == (int)CardType.Exp ) return( "train_frame_exp" );
                else if ( typeCard == (int)CardType.L_Exp ) return( "train_frame_l-exp" );
                else if ( typeCard == (int)CardType.S_Exp ) return( "train_frame_s-exp" );
                // None, Consolidated, Pacifier and any other value fall through to an empty name.
                return string.Empty;
            }
    }

	//	Resources.ab　上からのパス
	public static class PathAB {
        /// <summary>
        /// The model name is lower-cased, so Tra_103_01 maps to train/train_list/tra_103_01.
        /// </summary>
        public static string MDL( string name )                 { return "train/train_list/" + name.ToLower( ); }
		public static string MDL( cTrainCardData mst )          { return MDL( mst.model_name ); }
		public static string CRD0( cTrainCardData mst )         { return string.Format(  "traincard/traincard/train_card_{0:D4}" , mst.card_id ); }
		public static string CRD1( cTrainCardData mst )         { return string.Format(  "traincard/traincard_back/train_card_back_{0:D4}" , mst.card_id ); }
		public static string ICN( cTrainCardData mst )          { return string.Format( "traincard/traincard_icon_list/train_card_icon_{0:D4}" , mst.card_id ); }
        /// <summary>
        /// For a type without a frame this yields just the folder path ending in a slash.
        /// </summary>
        public static string ICNFRM( cTrainCardData mst )       { return "traincard/traincard_icon_list/" + TRAIN.Asset.ICNFRM( mst.card_type ); }

		public static string MDL( int id )		                { return MDL( cSystem.DatabaseMgr.GetTrainInfo( id ) ); }
		public static string CRD0( int id )                     { return CRD0( cSystem.DatabaseMgr.GetTrainInfo( id ) ); }
		public static string CRD1( int id )                     { return CRD1( cSystem.DatabaseMgr.GetTrainInfo( id ) ); }
    }
}
