/*
 * Reports when this renderer starts or stops being drawn by one named camera, turning Unity's
 * per-camera render callback into change events. OnWillRenderObject marks the frame as rendered
 * only for the camera whose name SetEvent stored. The next Update compares that mark with the
 * previous one. On a change it adds a BecameVisible or BecameInvisible entry, with the configured
 * arguments, to the inherited subject data and calls SendSubject. Until SetEvent runs, no camera
 * name matches, so nothing is ever sent.
 */
using System;
using UnityEngine;

/// <summary>
/// カメラに見えたら呼ぶクラス.
/// </summary>
[DisallowMultipleComponent]
[RequireComponent(typeof(Renderer))]
[AddComponentMenu("Scripts/Library/System/Culling Renderer")]
public sealed class cBecameCameraCallBack : cMonoBehaviourEx
{
	/// <summary>
	/// レンダリングのモード.
	/// </summary>
	private enum eRenderModeType : int
	{
		/// <summary>
		/// Now is set during the latest render pass and Old keeps the value from the previous
		/// Update, giving a one-frame history.
		/// </summary>
		Now = 0,
		Old,
	}

	/// <summary>
	/// コンフィグ情報.
	/// </summary>
	public sealed class cConfigInfo
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public cConfigInfo() : this(null, null)
		{
		}

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public cConfigInfo(object[] visible_args, object[] invisible_args)
		{
			this.VisibleArgument = visible_args;
			this.InvisibleArgument = invisible_args;
		}

		#region public.
		public object[] InvisibleArgument{ get; private set; }	// 見えていない時のイベントに飛ばす引数.
		public object[] VisibleArgument{ get; private set; }	// 見えている時のイベントに飛ばす引数.
		#endregion
	}

	private string m_TargetCameraName;
	private cConfigInfo m_ConfigData;
	/// <summary>
	/// Sized from the enum's name count, so two slots, both false at start.
	/// </summary>
	private bool[] m_IsRendered = new bool[Enum.GetNames(typeof(eRenderModeType)).Length];

	//=============================================================================
	private void Update()
	{
		if (this.m_IsRendered[(int)eRenderModeType.Now])
		{
			// まだ飛ばしていなければ.
			if( !this.m_IsRendered[(int)eRenderModeType.Old])
			{
				var args = this.m_ConfigData != null ? this.m_ConfigData.VisibleArgument : null;
				this.m_pSubjectData.Add(Library.Common.cnxDefine.eSendType.BecameVisible, args);
				this.SendSubject();
			}
		}
		else
		{
			// 前回のレンダリング時の状態を見る.
			if (this.m_IsRendered[(int)eRenderModeType.Old])
			{
				var args = this.m_ConfigData != null ? this.m_ConfigData.InvisibleArgument : null;
				this.m_pSubjectData.Add(Library.Common.cnxDefine.eSendType.BecameInvisible, args);
				this.SendSubject();
			}
		}

		// Shifting Now into Old and clearing it makes each change fire once. Visible then visible
		// sends nothing, and visible then hidden sends one BecameInvisible.
		this.m_IsRendered[(int)eRenderModeType.Old] = this.m_IsRendered[(int)eRenderModeType.Now];
		this.m_IsRendered[(int)eRenderModeType.Now] = false;
	}

	//=============================================================================
	/// <summary>
	/// コールバックを登録します.
	/// </summary>
	public void SetEvent(Camera camera_data, cConfigInfo config)
	{
		// Only the name is kept, so any camera with the same name also counts.
		this.SetEvent(camera_data.name, config);
	}

	//=============================================================================
	/// <summary>
	/// コールバックを登録します.
	/// </summary>
	public void SetEvent(string camera_name, cConfigInfo config)
	{
		this.m_TargetCameraName = camera_name;
		this.m_ConfigData = config;
	}

	//=============================================================================
	private void OnWillRenderObject()
	{
		// 対象のカメラじゃなければ返す.
		if( !Camera.current.name.Equals(this.m_TargetCameraName))
		{
			return;
		}

		// 登録されているカメラ名なので、描画してると判定.
		this.m_IsRendered[(int)eRenderModeType.Now] = true;
	}
}
