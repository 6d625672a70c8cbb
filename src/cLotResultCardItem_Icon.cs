#if (!NX_PRODUCTION) || DEVELOPMENT_BUILD
#define NX_DEBUG_OUTPUT
#endif // (!NX_PRODUCTION) || DEVELOPMENT_BUILD

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using Library.Common;
using Library.DesignPattern;

[AddComponentMenu("Scripts/Unique/Gacha/LotResult Icon")]
public sealed class cLotResultCardItem_Icon : cLotResultCardBase
{
	//=========================================================================
	// 列挙型
	//=========================================================================
	private enum eDefineList
	{
		[LabeledEnum("TRAIN_CARD_ID_FORMAT")] TrainCardIdFormat = 0,
	}

	//=========================================================================
	// SerializeField
	//=========================================================================
	[SerializeField][Tooltip("レアリティ画像")] private Image m_ConditionImage = null;       // レアリティ画像.

	private string m_ConditionImageSpriteName = string.Empty;
	private Sprite m_LoadedConditionSprite = null;

	//=========================================================================
	// メソッド
	//=========================================================================
	//-------------------------------------------------------------------------
	// ロードしたものを順次反映.
	//-------------------------------------------------------------------------
	public override void Play()
	{
		// 反映.
		base.Play();

		if( m_ConditionImage )
		{
			m_ConditionImage.sprite = m_LoadedConditionSprite;

			cUtility.ReattachGraphicShader( m_ConditionImage, true, true );	// 再アタッチ.
		}
	}

	//-------------------------------------------------------------------------
	// 値のセット.
	//-------------------------------------------------------------------------
	public override bool Set( cServerConnectManager.cGachaCardData data, bool is_duplicate )
	{
		if( !base.Set( data, is_duplicate ) ){
			return false;
		}

		// 列車情報の取得.
		cServerConnectManager.cTrainCardData train_data = cSystem.DatabaseMgr.GetTrainInfo( data.card_id );	// 存在チェック.

		// レアリティ設定.
		if( train_data != null )
		{
			// レアリティ画像.
			string base_name = cnxDefine.cAssetName.GetCardFrameAssetName( (cnxDefine.cAssetName.eTrainCardFrame)(train_data.card_type-1) );
			cnxDefine.cAssetBundleInfo condition_image_info = new cnxDefine.cAssetBundleInfo( "traincard/traincard_icon_list/" + base_name, base_name );

			if( condition_image_info != null )
			{
				m_ConditionImageSpriteName = base_name;
				// アセット情報のロード.
				cDatabaseManager.cAssetBundleDataInfo asset_bundle_info = cSystem.DatabaseMgr.GetAssetBundleInfo( condition_image_info.AssetBundle );

				if( asset_bundle_info != null ){

					this.RemainLoadCount += 1;

					// 画像の取得リクエスト.
					cAssetBundleManager.tagRequestConfig request_config = cAssetBundleManager.tagRequestConfig.Create( asset_bundle_info.Hash, asset_bundle_info.CRC );
					cSystem.AssetBundleMgr.RequestLoad<Sprite>( this, condition_image_info, request_config );
				}
			}
		}
		return true;
	}

	//-------------------------------------------------------------------------
	// 列車カード用画像情報の取得
	//-------------------------------------------------------------------------
	public override cnxDefine.cAssetBundleInfo GetCardImageInfo( int card_id )
	{
		// idをファイル名に変換.
		string id = card_id.ToString( cSystem.SceneDefine.GetValue( LabeledEnumAttribute.GetLabel<eDefineList>( eDefineList.TrainCardIdFormat ) ) );
		return new cnxDefine.cAssetBundleInfo( "traincard/traincard_icon_list/train_card_icon_" + id, "train_card_icon_" + id );
	}

	//-------------------------------------------------------------------------
	// サーバからの通知を受け取るイベント.
	//-------------------------------------------------------------------------
	public override bool Notify( cMonoBehaviourEx subject )
	{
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

							// レアリティ取得.
							if( this.m_ConditionImage && this.m_ConditionImage.material && obj is Sprite )
							{
								Sprite condition_image_obj = obj as Sprite;

								if( condition_image_obj.name.Equals( m_ConditionImageSpriteName ) )
								{
									m_LoadedConditionSprite = condition_image_obj;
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
