/*
 * Lets the player edit which stamps sit in the numbered slots of cSystem.MultiPlayMgr.stamp_ids
 * (slot key to stamp number) by drag and drop, and saves the result to PlayerPrefs. Start attaches
 * callbacks to the cDrag and cDrop components of a paged row of used slots, a paged palette of
 * stamps 1 to 49, and a removal zone. The first drag callback of a gesture records the source in
 * m_DragStampId and m_DropType. Drop callbacks record the target in m_DropId, and
 * OnSelectIconDragEnd then applies an add, swap, move or removal, refreshes both views and saves.
 * Stamps already placed in a slot are greyed out and locked in the palette.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class cStampSetting : cMonoBehaviourEx{
	
	private const float STAMP_VISIBLETIME = 3.0f;	// スタンプがプレイア達の活動可能エリア上に表示される時間

	private const	int 	LIST_DRAW_NUM  = 8;

	[SerializeField]	private RectTransform	m_Canvas	= null;	// 設定されているキャンバスのrect
	[SerializeField]	private GameObject[]	m_UsedList	= null;	// プレイヤーの上に表示されるスタンプリスト
	[SerializeField]	private GameObject[]	m_StampList	= null;	// 使用していないスタンプリスト
	private				GameObject				m_SoundPrefabOk		= null;	// スタンプ削除成功時鳴らすサウンドプレハブ
	private				GameObject				m_SoundPrefabCancel	= null;	// スタンプ削除取り消し時鳴らすサウンドプレハブ
	[SerializeField]	private GameObject 	m_DragIconObj = null;	// UIでドラッグ中に表示するオブジェクト、uGuiで一定に表示するオブジェクト
	
	[SerializeField]	private	cDrop		m_RemoveDropRect	= null;	// 削除時のドロップ領域判定取得用

	// 各ナビゲーション群
	[SerializeField]	private Image[]	m_UsedNavigation	= new Image[ 3 ];
	[SerializeField]	private Image[]	m_Navigation		= new Image[ 6 ];
	
	private	int		m_UsedPageNum;		// 使用中スタンプを今、何ページ目なのか取得用変数
	private	int		m_ListPageNum;		// スタンプ一覧を今、何ページ目なのか取得用変数


	// スタンプ、ドラッグ時にアレ
	private int  m_DropId;						// ドラッグ系によって取得する変数  "-1" = ドロップ無し
												//								  "-2" = 削除ドロップ
	private int  m_DragStampId;					// ドロップ系によって取得する変数
	/// <summary>
	/// True when the drag started in the palette, where m_DragStampId holds a stamp number; false
	/// when it started in a used slot, where m_DragStampId holds that slot's key.
	/// </summary>
	private	bool m_DropType;					// ドロップした時にフラグ着く変数
	/// <summary>
	/// Set by the first drag callback of a gesture and cleared on drag end, so the source is
	/// identified once per gesture.
	/// </summary>
	private	bool m_IsDragStart = false;			// １回目呼び出し用の変数		

	/// <summary>
	/// Each used slot both accepts drops and can be dragged, while palette items can only be
	/// dragged; every entry is expected to carry these components.
	/// </summary>
	void Start () 
	{
		//使用中のスタンプおされた
		for( int i = 0; i < m_UsedList.Length; ++i )
		{
			cDrop	drop_obj = m_UsedList[ i ].GetComponent< cDrop >();
			drop_obj.CallbackDrop = OnSelectIconDrop;			//cDropの中に　OnSelectIconDropに行く 
			cDrag drag_obj	 = m_UsedList[ i ].GetComponent< cDrag >();      //cDrag呼び出し
			drag_obj.CallbackDrag = OnSelectIconDrag;           // 押して動かした時  これも様々な動きをしてる
			drag_obj.CallbackDragEnd = OnSelectIconDragEnd;		//ここにもCallbackで呼び出し
		}
	

		//使ってないスタンプおされた
		for( int count = 0; count < m_StampList.Length; ++count )
		{
			cDrag stamp_icon = m_StampList[ count ].GetComponent<cDrag>();    // cDrag呼び出し
			stamp_icon.CallbackDrag = OnSelectIconDrag;   // 省エネバージョン Callbackで呼び出してる
			stamp_icon.CallbackDragEnd = OnSelectIconDragEnd; //  Callbackで呼び出してる
		}

		// 削除ゾーフにドロップしたとき
		m_RemoveDropRect.CallbackDrop = OnRemoveIconDrop;
		m_SoundPrefabOk = Resources.Load( "Prefab/Audio/SE/se1" ) as GameObject; // SE読み込み
		m_SoundPrefabCancel = Resources.Load( "Prefab/Audio/SE/se2" ) as GameObject;//SE読み込み
		m_UsedPageNum = 0;//追加したスタンプ位置
		m_ListPageNum = 0;
	}
	
	/// <summary>
	/// Unityライフサイクル
	/// </summary>
	void OnEnable()
	{
		// Both views are rebuilt with textures each time this object is enabled, so they show the
		// current stamp_ids.
		SetUsedList();
		SetUsedNavigationColor();
		SetStampList( true );
		SetStampNavigationColor();
	}
	
	/// <summary>
	/// プレイヤーの上に表示されてるスタンプ達　
	/// </summary>
	void SetUsedList()
	{
		for( int i = 0; i < m_UsedList.Length; ++i )
		{
			var obj = m_UsedList[ i ].GetComponent< RawImage >();   // 使用されているアイコン
			if( obj == null )
			{
				continue;
			}
			// The slot key is page times row length plus position; with four entries in
			// m_UsedList, page 2 position 1 is key 9. Empty slots show a plain white texture.
			if( cSystem.MultiPlayMgr.stamp_ids.ContainsKey( m_UsedPageNum * m_UsedList.Length + i  ) )
			{
				obj.texture =			//表示画像の変更
					Resources.Load(
								"Texture/Stamp/main_stamp_" + 
								string.Format( "{0:000}", cSystem.MultiPlayMgr.stamp_ids[ m_UsedPageNum * m_UsedList.Length + i ] )  // 押す順にあれば反映
								) as Texture2D;
			}
			else
			{
				obj.texture =Resources.Load( "Texture/UI/Graphics/white" ) as Texture2D;
			}
		}
	}
	
	/// <summary>
	/// 次へ。　１＜２＜３＜１←ぐるぐる
	/// </summary>
	public void OnNextUsedList()
	{
		// The number of used pages equals the number of navigation markers, wrapping from the last
		// page back to 0.
		m_UsedPageNum = ( m_UsedPageNum + 1 ) % m_UsedNavigation.Length;
		SetUsedNavigationColor();
		SetUsedList();
	}
	
	/// <summary>
	/// プレイヤーたちの上にあるスタンプを選択する　前へ←
	/// </summary>
	public void OnPrevUsedList()
	{
		// Wraps from page 0 to the last page instead of going negative.
		if( m_UsedPageNum == 0 )
		{
			m_UsedPageNum = m_UsedNavigation.Length - 1;
		}
		else
		{
			m_UsedPageNum--;
		}
		SetUsedNavigationColor();
		SetUsedList();
	}
	
	/// <summary>
	/// プレイヤーたちの上にあるスタンプを選択する ナビゲーションの色の視覚的状況
	/// </summary>
	private void SetUsedNavigationColor()
	{
		for( int count = 0; count < m_UsedNavigation.Length; count++ )
		{
			if( count == m_UsedPageNum )
			{
				m_UsedNavigation[ count ].color = new Color32( 255, 255, 255, 255 );
			}
			else
			{
				m_UsedNavigation[ count ].color = new Color32( 100, 100, 100, 255 );
			}
		}
	}
	
	/// <summary>
	/// 使用していないスタンプ一覧の表示　imagesetがtrueなら画像も設定
	/// </summary>
	private void SetStampList( bool imageset )
	{
		const int stamp_list_max = 49; // スタンプ一覧の表示上限
		for( int count = 0; count < m_StampList.Length; ++count )
		{
			// Palette position maps to stamp number draw_index + 1; with 8 entries per page, page
			// 2 shows stamps 17 to 24.
			int draw_index = ( m_ListPageNum * m_StampList.Length ) + count;
			GameObject  obj	   = m_StampList[ count ];
			// Positions past index 48 are hidden, so the palette never offers a stamp number above
			// 49.
			if( stamp_list_max <= draw_index )
			{
				obj.SetActive( false );  //非表示
			}
			else
			{
				obj.SetActive( true );

				var obj_image = m_StampList[ count ].GetComponent<RawImage>();
				if( obj_image == null )
				{
					continue;
				}
				// Textures are reloaded only on enable and page changes; after an edit, only the
				// used state below is refreshed.
				if( imageset )
				{
					obj_image.texture =
								Resources.Load(
								"Texture/Stamp/main_stamp_" +
								string.Format( "{0:000}", draw_index + 1 )
								) as Texture2D;
				}
				// A stamp counts as used if any slot on any used page holds it, not only the page
				// being shown.
				bool  flag = cSystem.MultiPlayMgr.stamp_ids.ContainsValue( draw_index + 1 ); // 0始まりではなく1始まり

				// Used stamps are tinted grey at 200/255, show their Using overlay, and lose
				// dragging and clicking, so they can't be dragged into a second slot from the
				// palette.
				obj_image.color = flag ? new Color( 200.0f / 255.0f, 200.0f / 255.0f, 200.0f / 255.0f, 1.0f ) : Color.white;
				//===========================================
				// 使用済みのスタンプを見分けやすくする
				// Using かというhiddenのオブジェクトがいるのでそれを検索して非表示。
				var tUsingImage = m_StampList[ count ].transform.Find( "Using" );
				tUsingImage.gameObject.SetActive( flag );
				// 使用済みならドラッグできなくする
				cDrag drag = obj.GetComponent< cDrag >();
				if( drag != null )
				{
					drag.enabled = !flag; // falseなら操作できない
				}
				Button button =  obj.GetComponent< Button >();
				if   (button != null)
				{
					button.interactable = !flag;
				}
				//==========================================
			}
		}
	}
	
	/// <summary>
	/// 次のスタンプ一覧ページへ
	/// </summary>
	public void OnNextStampList()
	{
		m_ListPageNum = ( m_ListPageNum + 1 ) % m_Navigation.Length;
		SetStampNavigationColor();
		SetStampList( true );
	}
	
	/// <summary>
	/// 前のスタンプ一覧ページへ　←
	/// </summary>
	public void OnPrevStampList()
	{
		if( m_ListPageNum == 0 )
		{
			m_ListPageNum = m_Navigation.Length - 1;
		}
		else
		{
			m_ListPageNum--;
		}
		SetStampNavigationColor();
		SetStampList( true );
	}
	
	/// <summary>
	/// スタンプ一覧が何ページ目かのナビゲーションの色の視覚的状況を変更。
	/// </summary>
	private void SetStampNavigationColor()
	{
		for( int count = 0; count < m_Navigation.Length; count++ )
		{
			if( count == m_ListPageNum ) //選択しているページは255で
			{
				m_Navigation[ count ].color = new Color32( 255, 255, 255, 255 );
			}
			else	//選択していないページは
			{
				m_Navigation[ count ].color = new Color32( 100, 100, 100, 255 );
			}
		}
	}
	
	/// <summary>
	/// スタンプドラッグ中　押しながら
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="position">Position.</param>
	public void OnSelectIconDrag( GameObject obj, Vector2 position )
	{
		                      //アイコン取得
		RectTransform drag_obj = m_DragIconObj.GetComponent<RectTransform>();   // ドラッグで振り回してるアイコン
		Vector2 posi = position;
		//下記でキャンバスサイズに合わせて補正
		posi.x *= m_Canvas.sizeDelta.x / Screen.width;
		posi.y *= m_Canvas.sizeDelta.y / Screen.height;

		// Anchoring at the bottom-left corner makes anchoredPosition an offset from the canvas's
		// bottom-left, matching screen coordinates.
		drag_obj.anchorMax = Vector2.zero;  // ドラッグアイコンアンカーポジション初期化
		drag_obj.anchorMin = Vector2.zero;  // ドラッグアイコンアンカーポジション初期化
		drag_obj.anchoredPosition = posi;   // ドラッグアイコンアンカーポジションをposに対応させる

		// The icon follows the pointer on every call, but the source lookup runs only on the first
		// call of a gesture.
		if( m_IsDragStart == false )
		{
			m_DropId = -1;	//ドロップされてないなら-1
			m_IsDragStart = true;
			
			// Palette entries set m_DragStampId to the stamp number itself; for example page 1,
			// position 3 with 8 entries gives stamp 12.
			for( int count = 0; count < m_StampList.Length; count++ )
			{
				//下のアイコン
				if( m_StampList[ count ] == obj )
				{
					//以下のアイコンを配置するために配列のindexnoをドラッグする配列番号で計算
					m_DragStampId = m_ListPageNum * m_StampList.Length  + count + 1;
					
					m_DragIconObj.SetActive( true );//ドラッグされるアイコン表示
					m_DragIconObj.GetComponent<RawImage>().texture =
										Resources.Load(
												"Texture/Stamp/main_stamp_" + string.Format( "{0:000}", m_DragStampId )
											) as Texture2D;
					m_DropType = true;
					return;
				}
			}
			// Used slots set m_DragStampId to the slot key instead, and only when that slot holds
			// a stamp.
			for( int count = 0; count < m_UsedList.Length; count++ )
			{
				// 上のアイコン
				if( m_UsedList[ count ] == obj )
				{
					//下のスタンプをUIアイコンのドラッグしている数にしている
					int id = m_UsedPageNum * m_UsedList.Length + count;
					// Dragging an empty slot leaves m_DragStampId at -1 and shows no icon, so the
					// move branch at drag end skips it.
					if( cSystem.MultiPlayMgr.stamp_ids.ContainsKey( id ) == false )
					{
						m_DropType = false;
						m_DragStampId = -1;
						return; //上のスタンプをドラッグしつつ、下のスタンプに指が当たると返却以下に行かない関数を返す。
					}
					m_DragStampId = id;
					m_DragIconObj.SetActive( true ); //ドラッグされるアイコンを表示
					m_DragIconObj.GetComponent<RawImage>().texture =
										Resources.Load(
											"Texture/Stamp/main_stamp_" + string.Format( "{0:000}", cSystem.MultiPlayMgr.stamp_ids[ id ] )
											) as Texture2D;
					// The removal zone appears only for drags from an occupied used slot and is
					// hidden again on drag end.
					m_RemoveDropRect.gameObject.SetActive( true );  //削除エリアを表示
					m_DropType = false;  //上のアイコンからのドラッグ
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// ドラックをやめた指を離した
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="position">Position.</param>
	public void OnSelectIconDragEnd( GameObject obj, Vector2 position )
	{
		m_DragIconObj.SetActive( false );  //指を離したので表示を消す
		m_IsDragStart = false;

		// ドラッグしてるのが下からのとき
		if( m_DropType )
		{
			// Adding to a slot overwrites whatever stamp was there. Adds, swaps and removals all
			// save the set.
			if( 0 <= m_DropId )
			{
				OnPlaySEOK();
				// The drop handler has already drawn the new texture in the target slot, so only
				// the palette's used state is refreshed here.
				cSystem.MultiPlayMgr.stamp_ids[ m_DropId ] = m_DragStampId;
				SetStampList( false );//ここのstampの取得群と下から上
				SaveStampData();
			}
		}
		else  // ドラックをやめた指を離したとき..上から下
		{
			m_RemoveDropRect.gameObject.SetActive( false );
			// Needs both a target slot and a real source; dropping back on the source slot leaves
			// m_DropId at -1, so nothing changes.
			if( 0 <= m_DropId && 0 <= m_DragStampId )
			{
				OnPlaySEOK();
				// ドロップされたスタンプと今あるスタンプをスワップして登録
				if( cSystem.MultiPlayMgr.stamp_ids.ContainsKey( m_DropId ) )
				{
					// For example, if slot 0 holds stamp 5 and the dragged slot 3 holds stamp 9,
					// the result is slot 0 = 9 and slot 3 = 5.
					int swap = cSystem.MultiPlayMgr.stamp_ids[ m_DropId ];
					cSystem.MultiPlayMgr.stamp_ids[ m_DropId ] = cSystem.MultiPlayMgr.stamp_ids[ m_DragStampId ];
					cSystem.MultiPlayMgr.stamp_ids[ m_DragStampId ] = swap;
				}
				else
				{
					// ドロップされた場所にダイレクトでスタンプ登録してドラッグしていたスタンプを削除
					cSystem.MultiPlayMgr.stamp_ids[ m_DropId ] = cSystem.MultiPlayMgr.stamp_ids[ m_DragStampId ];
					// Without a stamp in the target, the entry moves to the new key and the old
					// key disappears.
					cSystem.MultiPlayMgr.stamp_ids.Remove( m_DragStampId );
				}
				SetUsedList();
				SetStampList( false );
				SaveStampData();
			}
			else if( m_DropId == -2 )
			{
				// A drop on the removal zone deletes the dragged slot's entry; OnRemoveIconDrop is
				// the only place in this class that sets -2.
				OnPlaySECancel();
				cSystem.MultiPlayMgr.stamp_ids.Remove( m_DragStampId );  // ドラッグしていたスタンプを削除
				SetUsedList();
				SetStampList( false );
				SaveStampData();
			}
		}
	}
	
	/// <summary>
	/// スタンプポップアップが発生、およびスタンプUIにドロップされた時に呼ばれるコールバック
	/// </summary>
	/// <param name="drop">Drop.</param>
	/// <param name="drag">Drag.</param>
	public void OnSelectIconDrop( GameObject drop, GameObject drag )
	{
		Debug.Log( "OnSelectCardIconDrop:" + drop.name );
		// Only drops onto used slots are handled; the target key is page * row length + position.
		for( int count = 0; count < m_UsedList.Length; count++ )
		{
			// ドロップ系
			if( m_UsedList[ count ] == drop )
			{
				// ドラッグ中にドロップ
				if( m_DropType )//ドラッグ中の「カード」なら入れ替える処理が必要
				{
					string text = "対戦：スタンプ設定_stamp[" + m_DropId
										+ "->" + ( m_UsedPageNum * m_UsedList.Length + count ) + "]";
					// Logs the previous and new target keys under id 340002 before m_DropId is
					// overwritten.
					cSystem.SetBehaviorLog( 340002, "対戦：スタンプ設定_stamp["
									+ m_DropId + "->"
									+ ( m_UsedPageNum * m_UsedList.Length + count ) + "]",
									false );
					// A palette drag records the target and previews the stamp in that slot at
					// once; stamp_ids itself changes only on drag end.
					m_DropId = m_UsedPageNum * m_UsedList.Length + count;
					var dropImg = drop.GetComponent<RawImage>();  //ドロップしたスタンプの描画
					if( dropImg != null )
					{
						dropImg.texture =
							Resources.Load(
										"Texture/Stamp/main_stamp_" + string.Format( "{0:000}", m_DragStampId )
										) as Texture2D;

					}
					break;
				}
                
				// ドラッグ後、ドロップ前にキャンセルされたとき（自身にドロップ）
				if( drag == drop )
				{
					break;   //取りやめは返却
				}
				// ドラッグ後にドロップ、上側のスタンプだから置く予定なので情報の記憶
				m_DropId = m_UsedPageNum * m_UsedList.Length + count;
			}
		}
	}
	
	/// <summary>
	/// 専用削除用のドロップゾーンにドロップさされたら割当
	/// </summary>
	/// <param name="drop">Drop.</param>
	/// <param name="drag">Drag.</param>
	public void OnRemoveIconDrop( GameObject drop, GameObject drag )
	{
		// ドロップされたのがcMultiPlayManagerの登録中の物なら削除
		m_DropId = -2;
	}
	
	/// <summary>
	/// Each call instantiates a new copy of the loaded prefab and plays its AudioSource through
	/// cSystem.AudioMgr; nothing plays if the prefab failed to load.
	/// </summary>
	public void OnPlaySEOK()
	{
		if( m_SoundPrefabOk == null )
		{
			return;
		}
		var obj = Instantiate( m_SoundPrefabOk ) as GameObject;
		AudioSource audioSource = obj.GetComponent< AudioSource >();
		cSystem.AudioMgr.Play( audioSource, 0 );
	}	
	/// <summary>
	/// Same as OnPlaySEOK with the cancel sound, used when a stamp is removed.
	/// </summary>
	public void OnPlaySECancel()
	{
		if( m_SoundPrefabCancel == null )
		{
			return;
		}
		var obj = Instantiate( m_SoundPrefabCancel ) as GameObject;
		AudioSource audioSource = obj.GetComponent< AudioSource >();
		cSystem.AudioMgr.Play( audioSource, 0 );
	}
	
	private void SaveStampData()
	{
		// Saves the values in slot order; an empty slot is saved as 0 (stamps start at 1), so the loader keeps the gap.
		List<int> temp = new List<int>();
		// SortedDictionary orders the keys ascending so that the list index equals the slot key;
		// for example {0: 5, 2: 9} is saved as [5,0,9] under StampData.
		foreach( KeyValuePair<int, int> pair in new SortedDictionary<int, int>( cSystem.MultiPlayMgr.stamp_ids ) )
		{
			while( temp.Count < pair.Key ) temp.Add( 0 );
			temp.Add( pair.Value );
		}
		string tempString = LitJson.JsonMapper.ToJson( temp );
		PlayerPrefsWrapper.SetString( "StampData", tempString );
		PlayerPrefsWrapper.Save();
	}
}
