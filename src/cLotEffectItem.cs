#if (!NX_PRODUCTION) || DEVELOPMENT_BUILD
#define NX_DEBUG_OUTPUT
#endif // (!NX_PRODUCTION) || DEVELOPMENT_BUILD

using UnityEngine;
using System;
using Library.Common;
using Library.DesignPattern;

[DisallowMultipleComponent]
[AddComponentMenu("Scripts/Unique/Gacha/LotEffect Item")]
public class cLotEffectItem : cMonoBehaviourEx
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
	[SerializeField][Tooltip("モデル表示先")] private GameObject m_ModelTarget = null;				// モデル表示位置.
    [SerializeField][Tooltip("カード画像")] private MeshRenderer m_CardImage = null;     			// カード画像の表示.

	//=========================================================================
	// プロパティ
	//=========================================================================
	public int RemainLoadCount{ get; private set; }	// ロード中カウント.

	//=========================================================================
	// メソッド
	//=========================================================================
	//-------------------------------------------------------------------------
	// 値のセット.
	//-------------------------------------------------------------------------
	public void Set( cServerConnectManager.cTrainCardData card_data )
	{
		if( card_data == null ){
			return;
		}

		// 残数.
		this.RemainLoadCount = 0;
		
		// カード画像セット.
		if( m_CardImage )
		{
			// idをadata名に変換
			string id = card_data.card_id.ToString( cSystem.SceneDefine.GetValue( LabeledEnumAttribute.GetLabel<eDefineList>( eDefineList.TrainCardIdFormat ) ) );
			string asset_bundle_name = "traincard/traincard/train_card_" + id;

			// アセット情報のロード.
			cDatabaseManager.cAssetBundleDataInfo asset_bundle_info = cSystem.DatabaseMgr.GetAssetBundleInfo( asset_bundle_name );

			if( asset_bundle_info != null ){
				this.RemainLoadCount += 1;

				// アセットのロード.
				string texture_asset_name = "train_card_" + id;									// 画像名.

				// 画像の取得リクエスト.
				cAssetBundleManager.tagRequestConfig request_config = cAssetBundleManager.tagRequestConfig.Create( asset_bundle_info.Hash, asset_bundle_info.CRC );
				request_config.Interrupt = cAssetBundleManager.eInterruptMode.NextConnect;
				cSystem.AssetBundleMgr.RequestLoad<Sprite>( this, asset_bundle_name, texture_asset_name, request_config );
			}
		}
	
		// モデル表示位置.
		if( m_ModelTarget )
		{
			string asset_bundle_name = "train/train_list/" + card_data.model_name.ToLower();

			// アセット情報のロード.
			cDatabaseManager.cAssetBundleDataInfo asset_bundle_info = cSystem.DatabaseMgr.GetAssetBundleInfo( asset_bundle_name );

			if( asset_bundle_info != null ){
				this.RemainLoadCount += 1;

				// アセットのロード.
				string asset_name = card_data.model_name;							// モデル名.

				// モデルの取得リクエスト.
				cAssetBundleManager.tagRequestConfig request_config = cAssetBundleManager.tagRequestConfig.Create( asset_bundle_info.Hash, asset_bundle_info.CRC );
				request_config.Interrupt = cAssetBundleManager.eInterruptMode.NextConnect;
				cSystem.AssetBundleMgr.RequestLoad<GameObject>( this, "train/train_list/" + card_data.model_name.ToLower(), asset_name, request_config );
			}
		}
	}

	//-------------------------------------------------------------------------
	// 破棄(Destroy)：取得した物を全破棄.
	//-------------------------------------------------------------------------
	protected override void OnDestroy()
	{
		base.OnDestroy();

		cSystem.AssetBundleMgr.Release( "train/train_list", false );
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
							if( this.m_CardImage && this.m_CardImage.material && obj is Sprite )
							{
								Sprite card_obj = obj as Sprite;

								// BuildInShaderにShaderを再アッタチ.
								this.m_CardImage.material.mainTexture = card_obj.texture;	// カード画像をマテリアルにセット.

								cUtility.ReattachRendererShader( this.m_CardImage, true, true );	// 再アタッチ.
							}
							// モデルアセット取得.
							else if( this.m_ModelTarget && obj is GameObject )
							{
								GameObject model = GameObject.Instantiate( obj as GameObject );

								if( this.m_ModelTarget ){

									// 親子付け.
									model.SafeSetParent( this.m_ModelTarget );

									// アバター角度調整.
									model.AddLocalAngleY( 180f );

									// BuildINShaderに再アタッチ.
									cUtility.ReattachRendererShader( model, true, true );	// 再アタッチ.
								}
							}
							else
							{
								Debug.LogWarning( "[WARNING] cLotEffectItem => 読み込めませんでした。" );
							}
						}

						this.RemainLoadCount -= 1;
						break;
					}
				}
			}
		}
		return base.Notify(subject);
	}
}
