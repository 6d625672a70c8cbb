/*
 * Shows one train card: a front image with its level, and a back with cost, stations, route text
 * and a minimap. In museum mode it also shows a 3D model that can be rotated. Setup loads the
 * images and the model asynchronously and shows a shared loading indicator while they load. The
 * lock toggle only changes local state until SyncLockInfo runs on OK, left or right, and
 * SyncLockInfo sends a changed flag to the server. OK hides the card and clears its data and
 * callbacks, so Setup must run again before the card is used.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class cTrainCard : cMonoBehaviourEx
{
	public delegate void TrainCardCallback();
	private const string CARD_ASSET_INITIAL = "train_card_";
	private const string CARD_INDIVIDUAL_ASSET = "traincard/traincard/";
	private const string CARD_BACK_ROUTE_DIR = "traincard/traincard_back_map/";
	private const string CARD_BACK_ROUTE_FILE = "train_card_back_map_";
	private const string CARD_BACK_DIR = "traincard/traincard_back_bg/";
	private const string CARD_BACK_FILE = "train_card_back_bg_";

	[Header("カード表側")]
	[SerializeField] GameObject m_Front;
	[SerializeField] GameObject m_FrontContents;
	[SerializeField] GameObject m_FrontLevel;
	[SerializeField] Text m_FrontText;
	[SerializeField] Text m_FrontTextLevel;
	[SerializeField] GameObject m_FrontTextLevelNum1;
	[SerializeField] GameObject m_FrontTextLevelNum2;
	[SerializeField] BhvStopOnRoute m_FrontRouteView;
	[SerializeField] Image m_FrontShowRouteImage;
	[Header("カード裏側")]
	[SerializeField] GameObject m_Back;
	[SerializeField] GameObject m_BackContents;
	[SerializeField] Text m_BackTextCost;
	[SerializeField] Text m_BackTextRoulette;
	[SerializeField] Text m_BackTextInfo;
	[SerializeField] Text m_BackTextStations;
	[SerializeField] Text m_BackTextRoute;
	[SerializeField] Text m_BackTextName;
	[SerializeField] GameObject m_BackImageMap;
	[SerializeField] GameObject m_BackImageRoulette;
	[SerializeField] GameObject m_BackImagePower;
	[SerializeField] Sprite[] m_BackImagePowerSprites;
	[Header("カードモデル")]
	[SerializeField] GameObject m_ModelView;
	[SerializeField] GameObject m_ModelBase;
	[Header("カード共通")]
	[SerializeField] Image m_ImageLock;
	[SerializeField] Image m_ImageLockOff;
	[SerializeField] Image m_ImageLockOn;
	[SerializeField] GameObject m_Loading;
	[SerializeField] GameObject m_ButtonOK_Normal;
	[SerializeField] GameObject m_ButtonOK_Museum;
	[SerializeField] GameObject m_ButtonChange_Normal;
	[SerializeField] GameObject m_ButtonChange_Museum;

	private cServerConnectManager.cReceiveGetCard.cTrainCardGetData m_CardData;
	/// <summary>
	/// Local lock state edited by OnLockPressed, compared with m_CardData.favorite_flag by
	/// SyncLockInfo.
	/// </summary>
	private bool m_LockStatus;

	private TrainCardCallback m_CBOKPressed;
	private TrainCardCallback m_CBFlipPressed;
	private TrainCardCallback m_CBLeftPressed;
	private TrainCardCallback m_CBRightPressed;

	private bool m_MuseumMode;

	/// <summary>
	/// Model clone owned by this card in museum mode; each museum Setup destroys and replaces it.
	/// </summary>
	private GameObject m_Model;

	/// <summary>
	/// Indexed by data.card_type in Setup, so card_type must be 0 to 4; types 0 to 3 share
	/// translucent white and type 4 has its own colour.
	/// </summary>
	private static readonly Color32[] level_color =
	{
		new Color32(255, 255, 255, 230),
		new Color32(255, 255, 255, 230),
		new Color32(255, 255, 255, 230),
		new Color32(255, 255, 255, 230),
		new Color32(93, 75, 35, 230)
	};

	public void Setup(cServerConnectManager.cTrainCardData data,
		cServerConnectManager.cReceiveGetCard.cTrainCardGetData card,
		TrainCardCallback cbok,
		TrainCardCallback cbflip,
		TrainCardCallback cbleft,
		TrainCardCallback cbright,
		bool museumMode = false)
	{
		// Comparing references skips a rebuild when the same card object is passed again outside
		// museum mode; the current face and old callbacks are kept. Museum mode always rebuilds,
		// so the model is recreated.
		if ((object)m_CardData == (object)card && !museumMode) return;

		m_CardData = card;
		m_CBOKPressed = cbok;
		m_CBFlipPressed = cbflip;
		m_CBLeftPressed = cbleft;
		m_CBRightPressed = cbright;
		m_MuseumMode = museumMode;

		this.gameObject.SetActive( true );

		if (!m_MuseumMode)
		{
			// 鍵情報反映
			m_LockStatus = (m_CardData.favorite_flag == 1);
			// The lock icon is grey when favorite_flag is 0. m_LockStatus starts as a copy of the
			// flag.
			Library.Common.cUtility.SetGrayscale(m_ImageLock, (m_CardData.favorite_flag == 0));
		}

		// カード表側のアセット
		string cardFileName = CARD_ASSET_INITIAL + data.card_id.ToString("D4");

		// ロード中開始
		if (m_Loading && m_Front.GetActive())
		{
			m_Loading.SafeSetActivate(true);
		}

		// カード画像差し替え
		var frontFrontLoader = cGraphicAutoBind.Create(m_FrontContents,
			CARD_INDIVIDUAL_ASSET + cardFileName,
			cardFileName);
		// The front loader and the back map loader share one indicator, and whichever finishes
		// first hides it. If the front is showing, its pinch zoom is reset for the new image.
		frontFrontLoader.OnLoadFinished = delegate () {
			// ロード中終了
			if (m_Loading)
			{
				m_Loading.SafeSetActivate(false);
			}
			if (m_Front.GetActive())
			{
				m_Front.GetComponent<cPinchScalingManager> ().SetScrollReset ();
			}
		};

		// レベルのカラー
		m_FrontText.color = level_color[data.card_type];
		m_FrontTextLevel.color = level_color[data.card_type];

		// レベルの値
		m_FrontTextLevelNum1.SafeSetActivate(false);
		m_FrontTextLevelNum2.SafeSetActivate(false);
		// Both digit objects are hidden first so only one stays visible; str_step 12 uses Num2,
		// and 0 to 9 use Num1.
		if (data.str_step >= 10)
		{
			// 2桁
			m_FrontTextLevelNum2.SafeSetActivate(true);
			m_FrontTextLevelNum2.GetComponent<Text>().text = data.str_step.ToString();
			m_FrontTextLevelNum2.GetComponent<Text>().color = level_color[data.card_type];
		}
		else
		{
			// 1桁
			m_FrontTextLevelNum1.SafeSetActivate(true);
			m_FrontTextLevelNum1.GetComponent<Text>().text = data.str_step.ToString();
			m_FrontTextLevelNum1.GetComponent<Text>().color = level_color[data.card_type];
		}

		// ルートのセットアップ
		int[] routesNum = new int[1];
		int[] stops = new int[1];
		m_FrontRouteView.setup(data, stops, 0, routesNum);

		// 裏側のセットアップ
		// カード画像差し替え
		string backFileName = CARD_BACK_FILE + data.card_back_image_id.ToString("D3");
		// Back texts and icons stay hidden until the back background image has loaded, then its
		// callback shows them again.
		SetBackItemsActive(false);
		var backFrontLoader = cGraphicAutoBind.Create(m_BackContents,
			CARD_BACK_DIR + backFileName,
			backFileName);
		backFrontLoader.OnLoadFinished = delegate () {
			SetBackItemsActive(true);
		};

		// ミニマップ
		string routeFileName = CARD_BACK_ROUTE_FILE + data.via_image_id.ToString("D4");

		// ロード中開始
		if (m_Loading && m_Back.GetActive())
		{
			m_Loading.SafeSetActivate(true);
		}

		// マップ画像のセットアップ
		var backMapLoader = cGraphicAutoBind.Create(m_BackImageMap,
			CARD_BACK_ROUTE_DIR + routeFileName,
			routeFileName);
		backMapLoader.OnLoadFinished = delegate () {
			// ロード中終了
			if (m_Loading)
			{
				m_Loading.SafeSetActivate(false);
			}
		};

		// テキスト
		string[] stopStations = data.stop_station_ids.Split('_');
		// stop_station_ids is split on underscores, so "10_25_31" gives start 10 and end 31, and a
		// single id makes start and end the same. int.Parse throws if a part is not numeric.
		var startStation = cSystem.DatabaseMgr.GetStationInfo(int.Parse(stopStations[0]));
		var endStation = cSystem.DatabaseMgr.GetStationInfo(int.Parse(stopStations[stopStations.Length - 1]));

		// dmu_flag 0 selects ecost and power sprite 0; any other value selects fcost and sprite 1.
		m_BackTextCost.text = (data.dmu_flag == 0) ? data.ecost.ToString() : data.fcost.ToString();
		m_BackTextRoulette.text = data.roulette_max_value.ToString();
		m_BackTextInfo.text = data.card_description;
		// If either station lookup returns null, the stations line is left empty.
		m_BackTextStations.text = startStation != null && endStation != null ? (startStation.station_name + "～" + endStation.station_name) : String.Empty;
		// Underscores become list separators, so "3_7" shows as "3､ 7".
		m_BackTextRoute.text = data.vehicle_district_ids.Replace("_", "､ ");
		m_BackTextName.text = data.card_name_kana + "　" + data.card_name;
		m_BackImagePower.GetComponent<Image>().sprite = (data.dmu_flag == 0) ? m_BackImagePowerSprites[0] : m_BackImagePowerSprites[1];

		if (m_MuseumMode)
		{
			// モデルのセットアップ
			if (m_Model != null)
			{
				// The previous model is destroyed before a fresh clone of m_ModelBase is made, so
				// repeated museum setups do not pile up models.
				Destroy(m_Model);
			}
			m_Model = GameObject.Instantiate(m_ModelBase);
			m_Model.SetActive(true);
			m_Model.transform.position = m_ModelBase.transform.localPosition;
			m_Model.transform.rotation = m_ModelBase.transform.rotation;
			m_ModelView.GetComponent<cModelRotate>().obj = m_Model;

			if (m_ModelView.GetActive())
			{
				m_ModelView.GetComponent<cPinchScalingManager>().SetScrollReset();
			}

			// モデルダウンロード
			if (!String.IsNullOrEmpty(data.model_name))
			{
				// ロード中開始
				if (m_Loading && m_ModelView.GetActive())
				{
					m_Loading.SafeSetActivate(true);
				}

				string modelFileName = data.model_name;
				var mdlLoader = m_Model.AddComponent<cModelAutoBind>();
				mdlLoader.AssetBundleName = TRAIN.PathAB.MDL(modelFileName);
				mdlLoader.AssetName = modelFileName;
				mdlLoader.IsResetTransform = true;
				mdlLoader.OnLoadFinished = delegate
				{
					m_Model.SetLayerRecursively(10);
					m_Model.SetLocalScale(1f);
					m_Model.SetLocalAngle(0f, 210f, 0f);

					// ロード中終了
					if (m_Loading)
					{
						m_Loading.SafeSetActivate(false);
					}
				};
			}
		}

		// UIの分岐
		m_ImageLock.gameObject.SetActive(!m_MuseumMode);
		m_FrontShowRouteImage.gameObject.SetActive(!m_MuseumMode);
	}

	/// <summary>
	/// Shows or hides the back's texts and icons together; m_BackImageMap is not toggled here.
	/// </summary>
	private void SetBackItemsActive(bool b)
	{
		m_BackTextCost.gameObject.SetActive(b);
		m_BackTextRoulette.gameObject.SetActive(b);
		m_BackTextInfo.gameObject.SetActive(b);
		m_BackTextStations.gameObject.SetActive(b);
		m_BackTextRoute.gameObject.SetActive(b);
		m_BackTextName.gameObject.SetActive(b);
		m_BackImagePower.SetActive(b);
		m_BackImageRoulette.SetActive(b);
	}

	/// <summary>
	/// Each Show method leaves exactly one of front, back and model view active, which
	/// OnFlipPressed relies on.
	/// </summary>
	public void ShowFront()
	{
		m_Front.SetActive( true );
		m_Back.SetActive( false );
		m_ModelView.SetActive(false);
	}

	public void ShowBack()
	{
		m_Front.SetActive( false );
		m_Back.SetActive( true );
		m_ModelView.SetActive(false);
	}

	public void ShowModel()
	{
		m_Front.SetActive(false);
		m_Back.SetActive(false);
		m_ModelView.SetActive(true);
	}

	/// <summary>
	/// The lock is synced while m_CardData is still set. Hiding the route view and greying its
	/// button makes the next card open with the route hidden. Clearing m_CardData makes the next
	/// Setup rebuild, even for the same card.
	/// </summary>
	public void OnOKPressed()
	{
		SyncLockInfo();
		this.gameObject.SetActive( false );
		m_FrontRouteView.gameObject.SetActive(false);
		Library.Common.cUtility.SetGrayscale(m_FrontShowRouteImage, !m_FrontRouteView.gameObject.GetActive());

		if(m_CBOKPressed != null){
			m_CBOKPressed();
		}

		m_CardData = null;
		m_CBOKPressed = null;
		m_CBFlipPressed = null;
		m_CBLeftPressed = null;
		m_CBRightPressed = null;
	}

	/// <summary>
	/// Front goes to back, and back goes to model only in museum mode. Any other state goes to
	/// front, so normal mode alternates front and back. The callback runs after the face has
	/// changed.
	/// </summary>
	public void OnFlipPressed()
	{
		if (m_Front.GetActive())
		{
			ShowBack();
		}
		else if (m_Back.GetActive() && m_MuseumMode)
		{
			ShowModel();
		}
		else
		{
			ShowFront();
		}

		if(m_CBFlipPressed != null){
			m_CBFlipPressed();
		}
	}

	/// <summary>
	/// The lock change is sent before the caller moves to another card.
	/// </summary>
	public void OnLeftPressed()
	{
		SyncLockInfo();
		if(m_CBLeftPressed != null){
			m_CBLeftPressed();
		}
	}

	public void OnRightPressed()
	{
		SyncLockInfo();
		if(m_CBRightPressed != null){
			m_CBRightPressed();
		}
	}

	/// <summary>
	/// Toggles the route overlay; its button is grey while the route is hidden.
	/// </summary>
	public void OnShowRoutePressed()
	{
		m_FrontRouteView.gameObject.SetActive(!m_FrontRouteView.gameObject.GetActive());
		Library.Common.cUtility.SetGrayscale(m_FrontShowRouteImage, !m_FrontRouteView.gameObject.GetActive());
	}

	/// <summary>
	/// Changes only local state; the server is updated later by SyncLockInfo.
	/// </summary>
	public void OnLockPressed()
	{
		m_LockStatus = !m_LockStatus;
		Library.Common.cUtility.SetGrayscale(m_ImageLock, !m_LockStatus);
	}

	/// <summary>
	/// Sends a request only when the local state differs from favorite_flag, and updates the flag
	/// first so a repeat sync does not resend. With flag 0 and the lock on, the flag becomes 1 and
	/// one Connect_CardLock call is made.
	/// </summary>
	private void SyncLockInfo()
	{
		if (!m_MuseumMode && ((m_CardData.favorite_flag == 1) != m_LockStatus))
		{
			m_CardData.favorite_flag = m_LockStatus ? 1 : 0;
			cSystem.ServerMgr.Connect_CardLock(this, cSystem.PrefMgr.UserData.Basic.UserId, m_CardData.user_train_card_id, m_CardData.favorite_flag);
		}
	}

	public bool IsShowingFront()
	{
		return m_Front.GetActive();
	}
}
