/*
 * DbgEnv's accessors always return 0 and its Load and Save do nothing, so the slots DbgVal holds
 * are never read or stored here.
 */
using System;
using UnityEngine;

[Serializable]
public class DbgVal {
	public enum S32 {
		IsShowAllocator = 1,	// アロケータ情報を表示するか
		IsShowDebugLog,			// デバッグログを表示するか
		IsShowManagerInfo,		// マネージャー情報を表示するか
		IsShowUserInfo,			// ユーザー情報を表示するか
		IsShowConnectInfo,		// コネクト情報を表示するか
		図鑑All,				// 全図鑑登録
		スゴロクTurn,			// スゴロクターン数
		MaxVal,
	};

	/// <summary>
	/// Sized by MaxVal, which is 8 because numbering starts at 1; indices 1 to 7 hold the named
	/// settings and index 0 stays unused.
	/// </summary>
	public int[] s32 = new int[(int)S32.MaxVal];
}
 
public static class DbgEnv {
	public static int S32( int tgt, string oprt="", int val=0 ) {
		return 0;
	}

	public static int S32sv( int tgt, string oprt="", int val=0 ) {
		return 0;
	}

	//========================================================================
	//!< 保存情報ロード＆セーブ系
	public static void Load() {
		
	}

	public static void Save() {
		
	}
}
