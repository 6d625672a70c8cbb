/*
 * Fills the front face of a drawn card. Set looks the card up in the database, colours the type
 * and step texts on the parent card at once, and caches the series name, power cost, roulette
 * count and a start-to-end station text. Play later pushes those cached values into the UI.
 * GetCardImageInfo builds the asset names for the card art. Notify takes sprites from the asset
 * bundle manager, keeps the one whose name equals m_TuningImageSpriteName, and lowers the base's
 * remaining load count. The separators and the id format come from scene definitions keyed by the
 * eDefineList labels.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

using System.Text.RegularExpressions;

/// <summary>
/// ガチャカードUI(表)
/// </summary>

[AddComponentMenu("Scripts/Unique/Gacha/LotResult Main")]
public sealed class cLotResultCardItem_Main : cLotResultCardBase {
    /// <summary>
    /// Only this class reads it; it must be set before Set to choose the multi-line separator over
    /// the single-line one.
    /// </summary>
    public bool IsFirstEndStationTextMultiLine {
        private get;
        set;
    }

	/// <summary>
	/// 定義リスト
	/// </summary>
	private enum eDefineList {
		[Library.Common.LabeledEnum("TRAIN_CARD_ID_FORMAT")]

		TrainCardIdFormat,
		[Library.Common.LabeledEnum("START_END_STATION_SEPARATOR_MULTI")]

		StartEndStationSeparatorMulti,
		[Library.Common.LabeledEnum("START_END_STATION_SEPARATOR_SINGLE")]

		StartEndStationSeparatorSingle,
		[Library.Common.LabeledEnum("ROULETTE_SEPARATOR")]

		RouletteSeparator
	}

	#region HIDE_VARIABLES

	private string m_TuningImageSpriteName = string.Empty;

	/// <summary>
	/// Written by Set and read by Play. If Set finds no database entry, they keep their earlier
	/// values: empty and zero on a fresh instance.
	/// </summary>
	private string m_LoadedTrainSeriesText = string.Empty;

	private string m_LoadedTrainNameText = string.Empty;

	private string m_LoadedFirstEndStationText = string.Empty;

	private Sprite m_LoadedTuningSprite = null;

	private int m_LoadedUsagePowerCount = 0;

	private int m_LoadedRouletteCount = 0;

	#endregion HIDE_VARIABLES

	#region SERIALIZE_VARIABLES

	[SerializeField]

	[Tooltip("改良度画像")]
	private Image m_TuningImage = null;

	/// <summary>
	/// 親カードの設定に使用する
	/// </summary>
	[SerializeField]

	[Tooltip("親カード")]
	private Image m_CardTuningImage = null;

	[SerializeField]
	[Header("詳細")]

	[Tooltip("シリーズ")]
	private cText m_TrainSeries = null;

	[SerializeField]

	[Tooltip("名前")]
	private cText m_TrainName = null;

	[SerializeField]

	[Tooltip("電力")]
	private cNumber m_UsagePower = null;

	[SerializeField]

	[Tooltip("ルーレット")]
	private cNumber m_Roulette = null;

	[SerializeField]

	[Tooltip("始発=終点")]
	private cText m_FirstEndStation = null;
	#endregion SERIALIZE_VARIABLES

	#region PUBLIC_METHOD

	/// <summary>
	/// Play only copies the values Set cached, so Set must run first. Text targets that are not
	/// assigned are skipped.
	/// </summary>
	public override void Play() {
		base.Play();

		// シリーズ名
		if(this.m_TrainSeries) {
			this.m_TrainSeries.SetMessage(this.m_LoadedTrainSeriesText);
		}

		// 名前
		if(this.m_TrainName) {
			this.m_TrainName.SetMessage(this.m_LoadedTrainNameText);
		}

		// 消費電力
		cNumber.Create(ref this.m_UsagePower, m_LoadedUsagePowerCount);

		// ルーレット可能数
		cNumber.Create(ref this.m_Roulette, 6 + this.m_LoadedRouletteCount);
		// The number shows 6 plus the roulette count, and the header shows 1 plus the count
		// followed by the separator. A count of 2 gives a header of "3" plus the separator and a
		// number of 8.
		if(this.m_Roulette) {
			this.m_Roulette.__Header = ((1 + this.m_LoadedRouletteCount).ToString() + cSystem.SceneDefine.GetValue(Library.Common.LabeledEnumAttribute.GetLabel(eDefineList.RouletteSeparator)));
		}

		// 「始発」=「終点」
		if(this.m_FirstEndStation) {
			this.m_FirstEndStation.SetMessage(this.m_LoadedFirstEndStationText);
		}
	}

	public override bool Set(cServerConnectManager.cGachaCardData data, bool is_duplicate) {
		// cLotResultCardBaseの処理
		if(!base.Set(data, is_duplicate)) { 
			// When the base rejects the data, nothing is cached and the earlier values stay.
			return false;
		}

		cServerConnectManager.cTrainCardData card_data = cSystem.DatabaseMgr.GetTrainInfo(data.card_id);
		if(card_data != null) {
			// 色を設定
			Text trainCardTypeText = m_CardTuningImage.transform.Find("Text").gameObject.GetComponent<Text>();
			Text trainCardStepText = m_CardTuningImage.transform.Find("Text_Lv").gameObject.GetComponent<Text>();
			GameObject trainCardStepNumGameObject1 = m_CardTuningImage.transform.Find("Text_Lv_Num1").gameObject;
			GameObject trainCardStepNumGameObject2 = m_CardTuningImage.transform.Find("Text_Lv_Num2").gameObject;
			// Indexed by card_type, so only types 0 to 4 are in range. Type 4 uses the dark colour
			// and the others use white, all at alpha 230.
			var colors = new Color32[]{
				new Color32(255,255,255,230),
				new Color32(255,255,255,230),
				new Color32(255,255,255,230),
				new Color32(255,255,255,230),
				new Color32(93,75,35,230),
			};
			trainCardTypeText.color = colors[card_data.card_type];
			trainCardStepText.color = colors[card_data.card_type];
			cExtensions.SafeSetActivate( trainCardStepNumGameObject1, false );
			cExtensions.SafeSetActivate( trainCardStepNumGameObject2, false );
			// Both number objects are hidden first, then one is shown. A step of 12 goes into Num2
			// as "12"; a step of 7 goes into Num1 as "7".
			if( card_data.str_step >= 10 ){
				cExtensions.SafeSetActivate( trainCardStepNumGameObject2, true );
				trainCardStepNumGameObject2.GetComponent<Text>().text = card_data.str_step.ToString();
				trainCardStepNumGameObject2.GetComponent<Text>().color = colors[card_data.card_type];
			} else {
				cExtensions.SafeSetActivate( trainCardStepNumGameObject1, true );
				trainCardStepNumGameObject1.GetComponent<Text>().text = card_data.str_step.ToString();
				trainCardStepNumGameObject1.GetComponent<Text>().color = colors[card_data.card_type];
			}

			// シリーズ名
			this.m_LoadedTrainSeriesText = card_data.card_name_kana + " " + card_data.card_name;
	
			// 電力
			this.m_LoadedUsagePowerCount = card_data.ecost;

			// ルーレット可能数
			this.m_LoadedRouletteCount = card_data.roulette_max_value;

			// 始発・終点駅情報
			cServerConnectManager.cStationData Firststation = cSystem.DatabaseMgr.GetStationInfo(card_data.from_station_id);
			cServerConnectManager.cStationData Lastestation = cSystem.DatabaseMgr.GetStationInfo(card_data.to_station_id);
			// A missing station leaves its side empty, so the separator still appears with text on
			// one side only.
			string first = (null == Firststation) ? string.Empty : Firststation.station_name;
			string last = (null == Lastestation) ? string.Empty : Lastestation.station_name;

			// 文字列セパレータ
			string separator = this.IsFirstEndStationTextMultiLine ? cSystem.SceneDefine.GetValue(Library.Common.LabeledEnumAttribute.GetLabel(eDefineList.StartEndStationSeparatorMulti)) : cSystem.SceneDefine.GetValue(Library.Common.LabeledEnumAttribute.GetLabel(eDefineList.StartEndStationSeparatorSingle));

			// 「始発」=「終点」初期値
			this.m_LoadedFirstEndStationText = Regex.Unescape(first + separator + last);
		}
		// Returns true even when the card is not in the database; only a base rejection returns
		// false.
		return true;
	}

	/// <summary>
	/// 読み込み対象アセットバンドル情報を作成する
	/// </summary>
	/// <returns>アセットバンドル情報[assetName][bundleName]</returns>
	public override Library.Common.cnxDefine.cAssetBundleInfo GetCardImageInfo(int card_id) {
		// The id format comes from scene definitions. If it were D4, card 37 would give
		// train_card_0037 under traincard/traincard.
		string card = card_id.ToString(cSystem.SceneDefine.GetValue(Library.Common.LabeledEnumAttribute.GetLabel(eDefineList.TrainCardIdFormat)));
		string loadedAssetName = "traincard/traincard/train_card_" + card;
		string loadedAssetsName = "train_card_" + card;

		return new Library.Common.cnxDefine.cAssetBundleInfo(loadedAssetName, loadedAssetsName);
	}

    /// <summary>
    /// 更新通知
    /// </summary>
    /// <param name="subject">通知クラス</param>
	public override bool Notify(cMonoBehaviourEx subject) {
		// 登録してないとダメ？
		if(subject && subject.SubjectData != null) {
			// アセットバンドルマネージャからの通知？
			if(subject is cAssetBundleManager) {
				// アセットバンドルから取得できた
				for(int i = 0; i < subject.SubjectData.Count(); ++i) {
					var data = subject.SubjectData[i];
					var command = data.Command;
					switch(command) {
					// Only GetAssetBundle commands are handled, with the loaded object as the
					// first argument. A null argument is skipped silently, while a non-sprite or a
					// missing m_TuningImage logs a warning.
					case Library.Common.cnxDefine.eSendType.GetAssetBundle:
						object obj = data.Argument[0];
						if(obj != null) {
							// 読み込みが成功したかどうか
							if(obj is Sprite && this.m_TuningImage ) {
								Sprite loadedSprite = obj as Sprite;

								// スプライトの名前がファイル名。完全一致していれば目的のものが読み込まれたということ
								if(loadedSprite.name.Equals(m_TuningImageSpriteName)) {
									this.m_LoadedTuningSprite = loadedSprite;

									// 残りの読み込み数を減らす
									--RemainLoadCount;
								}
							} else {
								Debug.LogWarning("[WARNING] cLotResultCardBase => 読み込めませんでした。");
							}
						}
						break;
					}
				}
			}
		}

		// 基本処理
		return base.Notify(subject);
	}
	#endregion PUBLIC_METHOD
}
