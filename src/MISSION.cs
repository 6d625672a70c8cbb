/*
 * Mission state codes, a shared menu number, and a test for whether a mission's app_value text
 * contains the 期間表示 marker; null or empty text counts as no.
 */
using System;
using ick;
using ick.type;
using static cServerConnectManager;

public static class MISSION {
	public const int StateNew = 0;		// 新規達成
	public const int StateNormal = 1;	// 通常
	public const int StateClear = 2;	// 達成済

	public static int Menu;

	public static bool is期間表示( this cChallengeMissionData ths )
	{
		if ( string.IsNullOrEmpty( ths.app_value ) ) return ( false );
		return( 0 <= ths.app_value.IndexOf("期間表示"));
	}
}
