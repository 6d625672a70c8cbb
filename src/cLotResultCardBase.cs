#if (!NX_PRODUCTION) || DEVELOPMENT_BUILD
#define NX_DEBUG_OUTPUT
#endif // (!NX_PRODUCTION) || DEVELOPMENT_BUILD

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using Library.Common;
using Library.DesignPattern;

[DisallowMultipleComponent]
public abstract class cLotResultCardBase : cMonoBehaviourEx
{
	//=========================================================================
	// 列挙型
	//=========================================================================
	protected enum eConditionType
	{
		None = 0,
		Normal,
		Express,
		LimitedExpress,
		SuperExpress,
	}

	//=========================================================================
	// メソッド
	//=========================================================================
	public abstract cnxDefine.cAssetBundleInfo GetCardImageInfo( int card_id );

	//=========================================================================
	// SerializeField
	//=========================================================================
	[SerializeField][Header("基本")][Tooltip("カード画像")] private Image m_CardImage = null;     			// カード画像の表示.
	[SerializeField][Tooltip("NEW画像")] private Image m_NewSuggestImage = null;
	[SerializeField][Tooltip("特効リボン")] private Image m_SpecialImage = null;

	//=========================================================================
	// フィールド
	//=========================================================================
	private Sprite m_LoadedCardSprite = null;
	private string m_CardImageSpriteName = string.Empty;
	private bool m_Possessed = false;
	private bool m_Special = false;

	//=========================================================================
	// プロパティ
	//=========================================================================
	public int RemainLoadCount{ get; protected set; }	// ロード中カウント.

	//=========================================================================
	// メソッド
	//=========================================================================
	//-------------------------------------------------------------------------
	// ロードしたものを順次反映.
	//-------------------------------------------------------------------------
	public virtual void Play()
	{
		// カードアセットセット.
		if( m_CardImage ){

			m_CardImage.sprite = m_LoadedCardSprite;

			cUtility.ReattachGraphicShader( m_CardImage, true, true );	// 再アタッチ.
		}
	}

	//-------------------------------------------------------------------------
	// 所持済の示唆.
	//-------------------------------------------------------------------------
	public void SyncPossessedSuggest()
	{
		m_NewSuggestImage.SafeSetActivate( !m_Possessed );
	}

	//-------------------------------------------------------------------------
	// 特効の示唆.
	//-------------------------------------------------------------------------
	public void SyncSpecialIcon()
	{
		m_SpecialImage.SafeSetActivate( m_Special );
	}

	//-------------------------------------------------------------------------
	// 値のセット.
	//-------------------------------------------------------------------------
	public virtual bool Set( cServerConnectManager.cGachaCardData data, bool is_duplicate )
	{
		// 残数.
		this.RemainLoadCount = 0;

		if( data == null ){
			return false;
		}

		// 列車情報の取得.
		cServerConnectManager.cTrainCardData train_data = cSystem.DatabaseMgr.GetTrainInfo( data.card_id );	// 存在チェック.

		// データがある場合.
		if( train_data != null )
		{
			// カード画像.
			cnxDefine.cAssetBundleInfo card_image_info = this.GetCardImageInfo( train_data.card_id );	// idをadata名に変換

			if( card_image_info != null )
			{
				m_CardImageSpriteName = card_image_info.Asset;
				// アセット情報のロード.
				cDatabaseManager.cAssetBundleDataInfo asset_bundle_info = cSystem.DatabaseMgr.GetAssetBundleInfo( card_image_info.AssetBundle );

				if( asset_bundle_info != null ){

					this.RemainLoadCount += 1;

					// 画像の取得リクエスト.
					cAssetBundleManager.tagRequestConfig request_config = cAssetBundleManager.tagRequestConfig.Create( asset_bundle_info.Hash, asset_bundle_info.CRC );
					cSystem.AssetBundleMgr.RequestLoad<Sprite>( this, card_image_info, request_config );
				}
			}

			// New:示唆.
			m_Possessed = false;
			
			// ガシャ引いた後で所持枚数チェックするとおかしくなるので重複したかどうか(初引きかどうか)、引数で渡してもらう.
			if( is_duplicate ){
				m_Possessed = true;
			}
			else if( cSystem.PrefMgr != null && cSystem.PrefMgr.UserData != null && cSystem.PrefMgr.UserData.MusiumData != null && cSystem.PrefMgr.UserData.MusiumData.card_id != null ){		// 払い出し時に使う.
			
				foreach( int id in cSystem.PrefMgr.UserData.MusiumData.card_id ){
					if( id == train_data.card_id ){
						m_Possessed = true;
						break;
					}
				}
			}
			
			// 特効アイコン.
			m_Special = false;
			cServerConnectManager.cEventSpecialCards event_card = cSystem.DatabaseMgr.EventSpecialCards( train_data.card_id );
			if( event_card != null ){
				m_Special =  true;
			}
		}
		return true;
	}

	//-------------------------------------------------------------------------
	// サーバからの通知を受け取るイベント.
	//-------------------------------------------------------------------------
	public override bool Notify( cMonoBehaviourEx subject )
	{
		if( !cUtility.CheckNotifyAssetBundleConnectError( subject ) ){
			return false;
		}

		if( subject != null &&
			subject.SubjectData != null &&
			subject is cAssetBundleManager
		){
			// リスト数分走査.
			for( int i=0; i<subject.SubjectData.Count(); ++i )
			{
				cSubjectData.cData data = subject.SubjectData[i];

				switch( data.Command )
				{
				case cnxDefine.eSendType.GetAssetBundle:
					{
						object obj = data.Argument[0];

						if( obj != null ){

							// カードアセット取得.
							if( this.m_CardImage && obj is Sprite )
							{
								Sprite card_obj = obj as Sprite;

								if( card_obj.name.Equals( m_CardImageSpriteName ) )
								{
									m_LoadedCardSprite = card_obj;
									this.RemainLoadCount -= 1;
								}
							}
							else
							{
								Debug.LogWarning( "[WARNING] cLotResultCardBase => 読み込めませんでした。" );
							}
						}
						break;
					}
				}
			}
		}
		return base.Notify(subject);
	}
}
