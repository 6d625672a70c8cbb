/*
 * Drives one train button in the garage list. Assigning UserTrainCard clears its flags and fills
 * the name, power, section and icon from cGrageDummyData. Unselect, RemodelMax and Selected are
 * combined so that any one of them disables the button and shows the unselect image. Taps go out
 * through TrainButtonAction and SelectedCancelAction, and the route button opens a popup and sends
 * SWITCH_1 to the SceneMain PlayMaker FSM.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// ガレージの並びメニューの列車ボタン
public class cTrainButton : cMonoBehaviourEx {
	[SerializeField] private Text m_TextTrainName;		// 列車名
	[SerializeField] private Text m_TextElectricPower;	// 電力
	[SerializeField] private Text m_TextSection;		// 部位
	[SerializeField] private cIcon_TrainCard m_Icon;	// 列車アイコン
	[SerializeField] private Button m_BtnRoute;			// ルート詳細ボタン
	[SerializeField] private GameObject m_GoUnselect;	// 選択不可画像
	[SerializeField] private GameObject m_GoRemodelMax;	// リモデル最大画像
	[SerializeField] private Button m_BtnSelectedCancel;// 選択済キャンセルボタン
	private PlayMakerFSM m_PmFsm;	// PlayMaker

	// 列車ボタンが押されたときのイベントデリゲート
	public UnityAction<cTrainButton> TrainButtonAction = null;
	// 選択済キャンセルが押されたときのイベントデリゲート
	public UnityAction<cTrainButton> SelectedCancelAction = null;

	/// <summary>
	/// ユーザー所有列車を受け取る
	/// </summary>
	public cUserTrainCard UserTrainCard {
		get { return m_UserTrainCard; }

		set {
			m_UserTrainCard = value;

			// 初期化
			Unselect = false;
			// Each of these setters ends by re-evaluating Unselect, so after all three run, the
			// button is enabled and every overlay is hidden.
			RemodelMax = false;
			Selected = false;

			// ステータス変更
			m_TextTrainName.text = TrainName;
			// ElectricPower indexes TrainCard.Rank by the user card's Rank, so Rank must be a
			// valid index into that array.
			m_TextElectricPower.text = ElectricPower.ToString();
			m_TextSection.text = Section;
			m_Icon.SetRank(Rank);
			m_Icon.SetOrganizationId(DeckId);
		}
	}

	/// <summary>
	/// 受け取ったユーザー所有列車の列車データを返す
	/// </summary>
	public cGrageDummyData.cDummyTrainCard TrainCard { get { return cGrageDummyData.GetTrainCard(TrainCardID); } }

	/// <summary>
	/// ユーザー所有列車ID
	/// </summary>
	public int UserTrainCardId { get { return UserTrainCard.UserTrainCardId; } }

	/// <summary>
	/// 列車ID
	/// </summary>
	public int TrainCardID { get { return UserTrainCard.TrainCardId; } }

	/// <summary>
	/// 列車名
	/// </summary>
	public string TrainName { get { return TrainCard.TrainName; } }

	/// <summary>
	/// 電力
	/// </summary>
	public int ElectricPower { get { return TrainCard.Rank[Rank].EPower; } }

	/// <summary>
	/// 部位
	/// </summary>
	public string Section { get { return TrainCard.Section; } }

	/// <summary>
	/// レアリティ
	/// </summary>
	public int Rank { get { return UserTrainCard.Rank; } }

	/// <summary>
	/// 連結枠ID
	/// </summary>
	public int DeckId { get { return UserTrainCard.DeckId; } }

	/// <summary>
	/// 選択不可状態にする
	/// </summary>
	public bool Unselect {
		get { return m_Unselect; }

		set {
			m_Unselect = value;
			// For example, with RemodelMax true, setting Unselect to false still gives fFlag true,
			// so the button stays disabled.
			bool fFlag = (value || RemodelMax || Selected);

			// ボタン有効・無効切り替え
			GetComponent<Button>().interactable = !fFlag;

			// 選択不可画像表示・非表示切り替え
			m_GoUnselect.SetActive(fFlag);
		}
	}
	private bool m_Unselect = false;

	/// <summary>
	/// リモデル済表示
	/// </summary>
	public bool RemodelMax {
		get { return m_RemodelMax; }

		set {
			// The Unselect assignment below overwrites m_Unselect with this value, then
			// re-evaluates all three flags.
			m_RemodelMax = value;
			
			// リモデルの完了表示切り替え
			m_GoRemodelMax.SetActive(value);

			// 選択不可効果
			Unselect = value;
		}
	}
	private bool m_RemodelMax = false;

	/// <summary>
	/// 選択済状態にする
	/// </summary>
	public bool Selected
	{
		get { return m_Selected; }

		set
		{
			// This also overwrites m_Unselect, so clearing Selected clears an earlier Unselect as
			// well.
			m_Selected = value;

			// 選択済みキャンセルボタン表示・非表示の設定
			m_BtnSelectedCancel.gameObject.SetActive(value);
			// ルート詳細ボタン表示非表示
			m_BtnRoute.gameObject.SetActive(!value);

			// 選択不可効果
			Unselect = value;
		}
	}
	private bool m_Selected = false;
	// ユーザー所有列車データ格納変数
	private cUserTrainCard m_UserTrainCard = null;

	/// <summary>
	/// Needs an object named SceneMain that carries a PlayMakerFSM; OnClickRouteButton uses the
	/// cached FSM.
	/// </summary>
	private void Awake() {
		// PlayMaker
		m_PmFsm = GameObject.Find("SceneMain").GetComponent<PlayMakerFSM>();
	}

	/// <summary>
	/// 列車ボタンが押されたときに呼ばれるメソッド
	/// </summary>
	public void OnClickTrainButton() {
		// 押したときのデリゲートを呼ぶ
		if (TrainButtonAction != null)
		{
			TrainButtonAction(this);
		}
	}

	/// <summary>
	/// ルート詳細ボタンが押されたときに呼ばれるメソッド
	/// </summary>
	public void OnClickRouteButton() {
		// Passes OnInitPopupRoute to cTinyPopup.Open as the delegate that writes the route text
		// into the popup's Text child.
		var popUp = GameObject.Find("Canvas/Garage/Popup");
		// ポップアップオープンとデリゲート渡し
		popUp.transform.Find("TinyPopupRoute").GetComponent<cTinyPopup>().Open(OnInitPopupRoute, null, null, null);
		// プログラム移行
		m_PmFsm.SendEvent("SWITCH_1");
	}

	/// <summary>
	/// ルート詳細ポップアップの表示内容を設定するデリゲートメソッド
	/// 路線テキストを流し込む
	/// </summary>
	public void OnInitPopupRoute(GameObject popup_root) {
		popup_root.transform.Find("Text").GetComponent<Text>().text = TrainCard.Route;
	}

	/// <summary>
	/// 選択済キャンセルボタンが押されたときに呼ばれるメソッド
	/// </summary>
	public void OnClickSelectedCancel() {
		// 初期状態にする
		Selected = false;
		// 選択済みをキャンセルするときのデリゲートを呼ぶ
		if (SelectedCancelAction != null)
		{
			// By this point Selected and Unselect are already false.
			SelectedCancelAction(this);
		}
	}
}
