/*
 * Ranks up to four players from their status data. Init fills a shared list with one work entry
 * per player. Sort orders that list by the chosen rule and then assigns rank numbers, with tied
 * players sharing a rank. ByRank and ByIndex read the result by position or by player. The state
 * is static and shared, so Init must come before Sort, and Clear resets it between games.
 */
using System;
using System.Collections.Generic;

namespace veldania
{
	/// <summary>
	/// 順位に依る処理一式
	/// </summary>
	public static class 順位
	{
		public class Work
		{
			public int rank;
			public int idxPlayer;
		}
		
		public const int SUBORDINATE = 0;
		public const int UPPERLEVEL = 1;
		
		private delegate bool IsSameRank(cPreferenceManager.cGameDataInfo.cStatusInfo lhs
										,cPreferenceManager.cGameDataInfo.cStatusInfo rhs);
		
		/// <summary>
		/// The same Work objects sit in _elms by player index and in _lst in ranked order, so ranks
		/// written through the list are what ByIndex reads.
		/// </summary>
		private static Work[]	_elms = ick.Ary.New<Work>(4);
		private static List<Work>	_lst = new List<Work>(4);
		
		/// <summary>
		/// ランキングプロセスを初期化する。
		/// 対戦プレイヤーの情報が全てそろったら、呼び出してください。
		/// </summary>
		/// <param name='src'>
		/// 配列　要素数は４が前提
		/// </param>
		public static void Init(cPreferenceManager.cGameDataInfo.cPlayerInfo[] src)
		{
			_lst.Clear();
			int count = src.Length;
			// 縛りプレイクエストの場合は、 NPC　を4人に増やすので、
			// プレイヤーの数を制限する必要があります。
			if(VELDANIA.MstEvent != null
			&& cSystem.DatabaseMgr.GetEventSessions(VELDANIA.MstEvent.event_session_id).type == 9){
				// For events whose session type is 9, the last four entries of src are left out of
				// ranking.
				count -= 4;
			}
			
			for( int i = 0 ; i < count;i++ ){
				Work w = _elms[i];
				// Every player counts as last place until a Sort runs; count must not exceed
				// _elms.Length.
				w.rank = count - 1;
				w.idxPlayer = i;
				_lst.Add(w);
			}
		}
		/// <summary>
		/// ランキングに使用したメモリを解除する。
		/// 遷移のタイミングで呼び出してください。
		/// </summary>
		public static void Clear()
		{
			_lst.Clear();
			for( int i = 0 ; i < _elms.Length ; i++ ){
				_elms[i].rank = 0;
				_elms[i].idxPlayer = 0;
			}
		}
		
		/// <summary>
		/// 同着プレイヤーの順位を調整しなければならないので、個別に処理する
		/// </summary>
		/// <param name='src'>
		/// sour.
		/// </param>
		private static void SortPostProc( cPreferenceManager.cGameDataInfo.cPlayerInfo[] src
						 ,IsSameRank isSame,int synchronism = UPPERLEVEL ){
			// 先ずはリストを順位に振り直し。
			{
				int c = _lst.Count;
				for( int i = 0 ; i < c ; i++ ){
					_lst[i].rank = i;
				}
			}
			
			// 同着問題プレイヤーの順位を調整。
			if( synchronism == SUBORDINATE ){
				//	下位クラスを調整
				for( int i = _lst.Count-1 ; i >= 0 ; i-- ){
					cPreferenceManager.cGameDataInfo.cStatusInfo ri = 
						src[ _lst[i].idxPlayer ].Status;
					for( int j = i - 1 ; j >= 0 ; j-- ){
						cPreferenceManager.cGameDataInfo.cStatusInfo rj = 
							src[ _lst[j].idxPlayer ].Status;
						if(isSame(rj,ri)){
							_lst[j].rank = _lst[i].rank;
						}
					}
				}
				return;
			}
			//	上位クラスを調整
			for( int i = 0 ; i < _lst.Count ; i++ ){
				cPreferenceManager.cGameDataInfo.cStatusInfo ri = 
						src[ _lst[i].idxPlayer ].Status;
				for( int j = i + 1  ; j < _lst.Count ; j++ ){
					cPreferenceManager.cGameDataInfo.cStatusInfo rj = 
							src[ _lst[j].idxPlayer ].Status;
					if(isSame(rj,ri)){
						_lst[j].rank = _lst[i].rank;
					}
				}
			}
		}
		
		/// <summary>
		/// スコアを順位付けの条件としてソートを行う
		/// </summary>
		/// <param name='src'>
		/// Source.
		/// </param>
		private static void SortRuleスコア( cPreferenceManager.cGameDataInfo.cPlayerInfo[] src 
							,int synchronism = UPPERLEVEL ){
			// Higher Point sorts first. List.Sort is not stable, so the order among equal entries
			// is not fixed, and ties are settled through the rank numbers afterwards.
			_lst.Sort((Work a,Work b)=>{
				int r = src[b.idxPlayer].Status.Point - src[a.idxPlayer].Status.Point;
				return r;
			});
			SortPostProc(src, (cPreferenceManager.cGameDataInfo.cStatusInfo lhs,cPreferenceManager.cGameDataInfo.cStatusInfo rhs)=>{
				return (lhs.Point == rhs.Point);
			},synchronism);
		}
		
		private static void SortRuleスピード( cPreferenceManager.cGameDataInfo.cPlayerInfo[] src 
							,int synchronism = UPPERLEVEL ){
			_lst.Sort((Work a,Work b)=>{
				// Higher Count目的駅済() sorts first, with Point breaking ties; both must match for
				// two players to share a rank.
				int r = (src[b.idxPlayer].Status.Count目的駅済()
						- src[a.idxPlayer].Status.Count目的駅済()
						);
				if( r == 0 ){
					r = src[b.idxPlayer].Status.Point - src[a.idxPlayer].Status.Point;
				}
				return r;
			});
			SortPostProc(src,(lhs,rhs)=>{
				return ((lhs.Count目的駅済() == rhs.Count目的駅済()) && (lhs.Point == rhs.Point));
			},synchronism);
		}
		
		private static void SortRuleコイン(cPreferenceManager.cGameDataInfo.cPlayerInfo[] src 
							,int synchronism = UPPERLEVEL ){
			_lst.Sort((Work a,Work b)=>{
				int r = src[b.idxPlayer].Status.Coin - src[a.idxPlayer].Status.Coin;
				return r;
			});
			SortPostProc(src, (lhs,rhs)=>{
				return (lhs.Coin == rhs.Coin);
			},synchronism);
		}
		
		public static void Sort(int rule,
								cPreferenceManager.cGameDataInfo.cPlayerInfo[] src,
								int synchronism = UPPERLEVEL){
			// Rules other than 0, 1 and 2 leave the list and ranks unchanged.
			switch(rule){
			case 0:	SortRuleスコア(src,synchronism);	break;
			case 1:	SortRuleスピード(src,synchronism);	break;
			case 2:	SortRuleコイン(src,synchronism);	break;
			}
		}
		/// <summary>
		/// 指定した順位のプレイヤーを取得する
		/// </summary>
		/// <returns>
		/// The rank.
		/// </returns>
		/// <param name='rnk'>
		/// Rnk.
		/// </param>
		public static int ByRank(int rnk){
			// Indexes by list position, not rank value: with a tie for first, ByRank(1) returns
			// the second tied player.
			return _lst[rnk].idxPlayer;
		}
		/// <summary>
		/// 指定したプレイヤーの順位を取得する
		/// </summary>
		/// <returns>
		/// The index.
		/// </returns>
		/// <param name='idx'>
		/// Index.
		/// </param>
		public static int ByIndex(int idx){
			// Reads by player index, so a tied player reports the shared rank.
			return _elms[idx].rank;
		}
	}
}
