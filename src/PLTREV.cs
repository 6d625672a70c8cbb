/*
 * Static flags and two string constants shared across the program: a bundle folder path and an
 * asset name prefix.
 */
using UnityEngine;

using ick;

public static class PLTREV
{
    public static bool NOW_EVENT_POP = false;
	public static bool NOW_EVENT_POP_CHECK = false;
	public static bool NOW_GACHA_POP = false;
	public static bool NOW_GACHA_POP_CHECK = false;

	public const string TITLEBNR_AB_NAME = "event/eventbnr/";
	public const string TITLEBNR_A_NAME = "ev_title_";
}
