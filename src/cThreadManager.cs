/*
 * Queues coroutines to run off the main thread through CielaSpike's StartCoroutineAsync and tracks
 * them by an integer ID. Play adds an entry, and the Scheduler coroutine started in Start walks
 * the list every frame. It starts entries that have no task or one still in Init, and it removes
 * entries that are done, cancelled or in error after running their finish callbacks. Stop and Wait
 * find an entry by ID, while GetThreadName and GetTaskState take a list index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Library.DesignPattern;
using CielaSpike;

/// <summary>
/// 非同期処理管理クラス
/// </summary>
[AddComponentMenu("Scripts/Manager/ThreadManager")]
public sealed class cThreadManager : cSingleton<cThreadManager>
{
	/// <summary>
	/// 無効値
	/// </summary>
	public const int	THREAD_ID_NONE	= -1;


	/// <summary>
	/// オブジェクト数取得
	/// </summary>
	public int Count{ get{ return m_ObjectList.Count; } }


	/// <summary>
	/// 管理クラス
	/// </summary>
	class cThreadObject
	{
		public cThreadObject( int uniqueID, IEnumerator obj, bool is_output_log = false, System.Action call = null )
		{
			UniqueID		= uniqueID;
			Data			= obj;
			Task			= null;
			IsWait			= false;
			OnFinishEvent	= call;
			IsOutputLog		= is_output_log;
		}

		public int					UniqueID		{ get; private set; }
		public IEnumerator			Data			{ get; private set; }
		public CielaSpike.Task		Task;
		public System.Action		OnFinishEvent	{ get; private set; }
		public bool					IsOutputLog		{ get; private set; }
		public bool					IsWait;
	}
	/// <summary>
	/// The next ID to hand out; Stop and Wait return early for IDs above it.
	/// </summary>
	private int								m_IdCounter		= 0;
	private List<cThreadObject>				m_ObjectList	= new List<cThreadObject>();
	
	
	/// <summary>
	/// 初期化
	/// </summary>
	void Start()
	{
		//スケジューラ起動
		StartCoroutine( Scheduler() );
	}
	
	/// <summary>
	/// 処理を登録
	/// </summary>
	public int	Play( IEnumerator function, System.Action call = null, bool is_output_log = false )
	{
		m_ObjectList.Add( new cThreadObject( m_IdCounter, function, is_output_log, call ) );
		// The ID is the counter before incrementing, so the first call returns 0 and the next
		// returns 1.
		return m_IdCounter++;
	}
	/// <summary>
	/// 処理を停止
	/// </summary>
	public void	Stop( int id )
	{
		//まだ登録されてないIDなら処理しない
		if( id > m_IdCounter ){ return; }
		
		for( int i = 0; i < m_ObjectList.Count; ++i )
		{
			if( m_ObjectList[i].UniqueID != id ){ continue; }

			//停止
			CielaSpike.Task    task = m_ObjectList[i].Task;
			// Not started yet: drop the entry now and run its finish callback, as for a cancelled task.
			if( task == null )
			{
				cThreadObject obj = m_ObjectList[i];
				m_ObjectList.RemoveAt( i );
				if( obj.OnFinishEvent != null ) obj.OnFinishEvent();
				break;
			}
			// A running task is only cancelled here; the scheduler removes it and runs its
			// callback once its state reports Cancelled.
			task.Cancel();
			m_ObjectList[i].Task = task;
			break;
		}
	}

	/// <summary>
	/// 非同期処理を待つ
	/// </summary>
	public void	Wait( int id )
	{
		//まだ登録されてないIDなら処理しない
		if( id > m_IdCounter ){ return; }

		for( int i = 0; i < m_ObjectList.Count; ++i )
		{
			if( m_ObjectList[i].UniqueID != id ){ continue; }

			// Only sets a flag; the scheduler acts on it on a later frame while the task is still
			// running.
			m_ObjectList[i].IsWait = true;
			break;
		}
	}


	/// <summary>
	/// 名前を取得
	/// </summary>
	public string GetThreadName( int array_index )
	{
		if( array_index < 0 || m_ObjectList.Count <= array_index || m_ObjectList[array_index].Data == null ){ return string.Empty; }
		return m_ObjectList[array_index].Data.ToString();
	}


	/// <summary>
	/// タスクの状態を取得
	/// </summary>
	public CielaSpike.TaskState	GetTaskState( int array_index )
	{
		// An entry the scheduler has not started yet also reports Error, the same as a bad index.
		if( array_index < 0 || m_ObjectList.Count <= array_index || m_ObjectList[array_index].Task == null ){ return CielaSpike.TaskState.Error; }
		return m_ObjectList[array_index].Task.State;
	}


	/// <summary>
	/// スケジューラ
	/// </summary>
	IEnumerator Scheduler()
	{
		while( true )
		{
			// Walking backwards keeps RemoveAt from shifting entries that have not been visited
			// yet in this pass.
			for( int i = m_ObjectList.Count - 1; i >= 0 ; --i)
			{
				//まだ開始してなければスタート
				CielaSpike.Task    task = m_ObjectList[i].Task;
				if( task == null || task.State == CielaSpike.TaskState.Init )
				{
					this.StartCoroutineAsync( m_ObjectList[i].Data, out task );
					m_ObjectList[i].Task = task;
					
					if( m_ObjectList[i].IsOutputLog ) Debug.Log( "cThreadManager ⇒ "+ m_ObjectList[i].Data +"のスレッド開始" );
				}
				//終了したのであれば開放
				else if( task.State == CielaSpike.TaskState.Cancelled || task.State == CielaSpike.TaskState.Done )
				{
					if( m_ObjectList[i].IsOutputLog ) Debug.Log( "cThreadManager ⇒ " + m_ObjectList[i].Data + "のスレッドを破棄" );
					// Finish callbacks run here on the main thread, inside the scheduler
					// coroutine, before the entry is removed.
					if( m_ObjectList[i].OnFinishEvent != null ) m_ObjectList[i].OnFinishEvent();

					m_ObjectList.RemoveAt( i);
				}
				//エラーチェック
				else if( task.State == CielaSpike.TaskState.Error )
				{
					// An entry in the Error state is logged once, its finish callback runs, and it
					// is removed.
					if( m_ObjectList[i].IsOutputLog ) Debug.LogError( "cThreadManager ⇒ "+ task.Exception.Message +"("+ m_ObjectList[i].Data +")" );
					if( m_ObjectList[i].OnFinishEvent != null ) m_ObjectList[i].OnFinishEvent();

					m_ObjectList.RemoveAt( i );
				}
				else
				{
					if( m_ObjectList[i].IsWait ) StartCoroutine( task.Wait() );
				}
			}
			
			// Yielding null resumes the loop once per frame.
			yield return null;
		}
	}
}
