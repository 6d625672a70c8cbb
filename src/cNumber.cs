/*
 * Shows an integer on a sibling UI Text with a header and footer, animating from the previous
 * value to a new one through iTween. SetValue starts a tween, or sets the value at once when time
 * is zero or less. Value_OnUpdate stores each step in m_nNow and sets the dirty flag. Update
 * rebuilds the label text only on frames where that flag is set, using comma grouping or, when
 * enabled, Roman numerals. With IncludeChildren, each SetValue also copies the same settings and
 * value to every cNumber found under this transform.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Library.Common;

/// <summary>
/// 値の増減が滑らかにできるラベル（条件：UnityEngine.UI.Text）
/// </summary>
[RequireComponent(typeof(Text))]
[AddComponentMenu("Scripts/Library/System/Number")]
public sealed class cNumber : cMonoBehaviourEx {
	public delegate void OnComplete();

	[SerializeField, Tooltip("ヘッダー")]
	private string Header = null;
	[SerializeField, Tooltip("フッター")]
	private string Footer = null;
	[SerializeField, Range(0f, 10f), Tooltip("挙動時間")]
	private float Time = 0.1f;
	[SerializeField, Tooltip("挙動タイプ")]
	private iTween.EaseType EaseType = iTween.EaseType.linear;

	// 完了通知
	public OnComplete __CompleteCallback = null;

	/// <summary>
	/// Start of the next tween when the caller gives no explicit start, and it is overwritten with
	/// each target. For example, SetValue(100) followed by SetValue(250) tweens from 100 to 250.
	/// </summary>
	private int m_nFrom = 0;

	private Text m_pLabel = null;
	private Text Label {
		get
		{
			if (m_pLabel == null)
			{
				m_pLabel = GetComponent<Text>();
			}
			return m_pLabel;
		}
	}


	private int m_nNow = 0;
	/// <summary>
	/// Dirty flag that lets Update rebuild the string once per frame at most, however many tween
	/// steps or completions occurred in between.
	/// </summary>
	private bool m_bChanged = false;

	[SerializeField]
	private bool IncludeChildren = false;

	[SerializeField, Tooltip("RichCodeの影響判定")]
	private bool AffectedRichCode = false;

	/// <summary>
	/// ヘッダー
	/// </summary>
	public string __Header {
		set {
			Header = value;
			// RichCodeのチェック
			CheckRichCode();
		}
	}

	/// <summary>
	/// フッター
	/// </summary>
	public string __Footer {
		set {
			Footer = value;
			// RichCodeのチェック
			CheckRichCode();
		}
	}

	/// <summary>
	/// カンマを利用するか
	/// </summary>
	public bool __IsComma {
		private get;
		set;
	}

	/// <summary>
	/// 初期化済みか
	/// </summary>
	public bool IsInit {
		get;
		private set;
	}

	/// <summary>
	/// 初期化済みの場合、初期化時に指定したた値
	/// </summary>
	public int InitValue {
		private get;
		set;
	}

	/// <summary>
	/// 現在の値の取得
	/// </summary>
	public int Data
	{
		get { return m_nNow; }
	}

	/// <summary>
	/// ローマ数字表記への変換
	/// </summary>
	[SerializeField]
	[Tooltip("ローマ数字変換\n(1～3999まで有効)\n\n※カンマ設定有効時は機能しません。")]
	private bool m_RomanNumeral = false;
	public bool UseRomanNumeral
	{
		set { m_RomanNumeral = value; }
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
		// Shows the starting value, normally 0, before any SetValue, so the label is not left with
		// its design-time text.
		if (__IsComma)
		{
			Label.text = Header + string.Format("{0:#,0}", m_nFrom) + Footer;
		}
		else
		{
			Label.text = Header + m_nFrom + Footer;
		}
	}

	void Start()
	{
		// IsInit becomes true only after the child list is gathered and InitValue has been
		// applied.
		InitChild();
		IsInit = true;
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update() {
		if(m_bChanged == false) {
			return;
		}

		if(Label == null) {
			return;
		}

		// The comma branch bypasses ConvertRomanNumeral, so Roman numerals take effect only when
		// commas are off.
		if (__IsComma)
		{
			Label.text = Header + string.Format("{0:#,0}", m_nNow) + Footer;
		}
		else
		{
			Label.text = Header + ConvertRomanNumeral(m_nNow) + Footer;
		}
		m_bChanged = false;
	}

	#region 文字列操作
	enum eRomanType : int
	{
		[LabeledEnum("")]		LimitOver = 4000,
		[LabeledEnum("M")]		Thousand = 1000,
		[LabeledEnum("CM")]		NineHundred = 900,
		[LabeledEnum("D")]		FiveHundred = 500,
		[LabeledEnum("CD")]		FourHundred = 400,
		[LabeledEnum("C")]		OneHundred = 100,
		[LabeledEnum("XC")]		Ninety = 90,
		[LabeledEnum("L")]		Fifty = 50,
		[LabeledEnum("XL")]		Forty = 40,
		[LabeledEnum("X")]		Ten = 10,
		[LabeledEnum("IX")]		Nine = 9,
		[LabeledEnum("V")]		Five = 5,
		[LabeledEnum("IV")]		Four = 4,
		[LabeledEnum("I")]		One = 1,
	}

	/// <summary>
	/// ローマ数字へ変換（条件1～3999）
	/// </summary>
	/// <param name="data">変換を行う数値</param>
	/// <returns>数値の文字列表記</returns>
	private string ConvertRomanNumeral(int data)
	{
		if (m_RomanNumeral == false)
		{
			return data.ToString();
		}


		// Greedy subtraction from largest to smallest: 1994 gives M (994 left), CM (94), XC (4),
		// IV, so "MCMXCIV". Zero or negative values never enter the while loop and give an empty
		// string, as do values of 4000 (LimitOver) and above.
		int remainder = data;
		StringBuilder str = new StringBuilder();
		if (remainder < (int)eRomanType.LimitOver)
		{
			// There are 14 enum names. Indices 0 to 12 map to the values in descending order, and
			// index 13 reaches default and is skipped, so LimitOver is never appended.
			for (int i = 0; i < System.Enum.GetNames(typeof(eRomanType)).Length; ++i)
			{
				eRomanType roman = eRomanType.LimitOver;
				switch (i)
				{
					case 0:		roman = eRomanType.Thousand; break;
					case 1:		roman = eRomanType.NineHundred; break;
					case 2:		roman = eRomanType.FiveHundred; break;
					case 3:		roman = eRomanType.FourHundred; break;
					case 4:		roman = eRomanType.OneHundred; break;
					case 5:		roman = eRomanType.Ninety; break;
					case 6:		roman = eRomanType.Fifty; break;
					case 7:		roman = eRomanType.Forty; break;
					case 8:		roman = eRomanType.Ten; break;
					case 9:		roman = eRomanType.Nine; break;
					case 10:	roman = eRomanType.Five; break;
					case 11:	roman = eRomanType.Four; break;
					case 12:	roman = eRomanType.One; break;
					default:	continue;
				}

				while ((remainder - (int)roman) >= 0)
				{
					remainder -= (int)roman;
					str.Append(LabeledEnumAttribute.GetLabel(roman));
				}
			}
		}

		return str.ToString();
	}
	#endregion



	#region RichCode
	/// <summary>
	/// RichText機能として利用される文字コード
	/// </summary>
	private enum eRichType : int {
		[LabeledEnum("<color=.*?>")]			ColorBegin = 0,
		[LabeledEnum("<size=.*?>")]				SizeBegin,
		[LabeledEnum("<i>")]					ItalicBegin,
		[LabeledEnum("<b>")]					BoldBegin,
		[LabeledEnum("</color>")]				ColorEnd,
		[LabeledEnum("</size>")]				SizeEnd,
		[LabeledEnum("</i>")]					ItalicEnd,
		[LabeledEnum("</b>")]					BoldEnd,
	}

	/// <summary>
	/// AffectedRichCodeで利用されるRichCodeのチェック
	/// </summary>
	private void CheckRichCode() {
		// With AffectedRichCode on, tags are kept. Otherwise each eRichType label is used as a
		// regex pattern, so "<color=.*?>" removes any color opening tag whatever its value.
		if(AffectedRichCode) {
			return;
		}

		for ( int i=0; i<System.Enum.GetNames ( typeof(eRichType) ).Length; ++i ) {
			string rich = LabeledEnumAttribute.GetLabel((eRichType)i);
			Header = Regex.Replace(Header, rich, string.Empty);
			Footer = Regex.Replace(Footer, rich, string.Empty);
		}
	}
	#endregion



	#region 連結取得
	private List<cNumber> m_pChildren = new List<cNumber>();

	void InitChild()
	{
		if(m_pChildren != null &&
			m_pChildren.Count > 0)
		{
			return;
		}

		// The list is filled before SetValue runs, and GetComponentsInChildren also returns this
		// component. This keeps the count above zero, so the nested SetValue, when IncludeChildren
		// calls back into InitChild, returns at once instead of recursing. The true argument
		// includes inactive children.
		cNumber[] children = this.transform.GetComponentsInChildren<cNumber>(true);
		m_pChildren.AddRange(children);

		SetValue(InitValue);

		if (children != null)
		{
			foreach (cNumber child in children)
			{
				child.InitValue = InitValue;
			}
		}
	}
	#endregion



	#region 値の設定
	/// <summary>
	/// 値の設定
	/// </summary>
	/// <param name="value">設定する値</param>
	public void SetValue(int value)
	{
		SetValue(value, m_nFrom, Time, EaseType);
	}

	/// <summary>
	/// 値の設定
	/// </summary>
	/// <param name="value">設定する値</param>
	/// <param name="from">初期値</param>
	public void SetValue(int value, int from)
	{
		SetValue(value, from, Time, EaseType);
	}

	/// <summary>
	/// 値の設定
	/// </summary>
	/// <param name="value">設定する値</param>
	/// <param name="type">挙動タイプ</param>
	public void SetValue(int value, iTween.EaseType type)
	{
		SetValue(value, m_nFrom, Time, type);
	}

	/// <summary>
	/// 値の設定
	/// </summary>
	/// <param name="value">設定する値</param>
	/// <param name="from">初期値</param>
	/// <param name="type">挙動タイプ</param>
	public void SetValue(int value, int from, iTween.EaseType type)
	{
		SetValue(value, from, Time, type);
	}

	/// <summary>
	/// 値の設定
	/// </summary>
	/// <param name="value">設定する値</param>
	/// <param name="speed">挙動スピード</param>
	/// <param name="type">挙動タイプ</param>
	public void SetValue(int value, float speed, iTween.EaseType type)
	{
		SetValue(value, m_nFrom, speed, type);
	}

	/// <summary>
	/// 値の設定
	/// </summary>
	/// <param name="value">設定する値</param>
	/// <param name="from">初期値</param>
	/// <param name="speed">挙動スピード</param>
	public void SetValue(int value, int from, float speed)
	{
		SetValue(value, from, speed, EaseType);
	}

	/// <summary>
	/// 値の設定
	/// </summary>
	/// <param name="value">設定する値</param>
	/// <param name="speed">挙動スピード</param>
	public void SetValue(int value, float speed)
	{
		SetValue(value, m_nFrom, speed, EaseType);
	}

	/// <summary>
	/// 値の設定
	/// </summary>
	/// <param name="value">設定する値</param>
	/// <param name="from">初期値</param>
	/// <param name="time">挙動スピード</param>
	/// <param name="type">挙動タイプ</param>
	public void SetValue(int value, int from, float time, iTween.EaseType type)
	{
		// A time of zero or less stops any running tween and stores the value directly, and Update
		// then shows it without animation.
		if(time <= 0.0f) {
			iTween.Stop(gameObject);
			m_nNow = value;
		} else {
			iTween.Stop(gameObject);
			// iTween calls "Complete" and "Value_OnUpdate" by name on this GameObject, so renaming
			// those methods breaks the animation and the completion callback.
			iTween.ValueTo(
								gameObject,
								iTween.Hash(
								"from", from,
								"to", value,
								"time", time,
								"oncomplete", "Complete",
								"onupdate", "Value_OnUpdate",
								"easetype", type
								));
		}

		// The new target becomes the default start for the next overload call that omits from.
		m_nFrom = value;

		if(IncludeChildren)
		{
			InitChild();

			for (int i = 0; i < m_pChildren.Count; ++i)
			{
				// The list includes this component itself, and skipping it prevents an endless
				// recursive SetValue.
				if (m_pChildren[i] == this)
				{
					continue;
				}

				m_pChildren[i].__IsComma = __IsComma;
				m_pChildren[i].__Header = Header;
				m_pChildren[i].__Footer = Footer;
				m_pChildren[i].SetValue(value, from, time, type);
			}
		}

		m_bChanged = true;
	}

	/// <summary>
	/// スコアの初期化
	/// </summary>
	/// <param name="value">設定する値</param>
	public static void Create(ref cNumber cmp, int value)
	{
		if (cmp == null)
		{
			return;
		}

		// InitValue is set first so that a later InitChild, run from Start or from SetValue,
		// reapplies the same value and hands it on to the children.
		cmp.InitValue = value;
		cmp.SetValue(value);
	}
	#endregion



	/// <summary>
	/// tweenの代入ごとの処理
	/// </summary>
	/// <param name="value">値</param>
	private void Value_OnUpdate(float value) {
		// The float from the tween is truncated toward zero, so 99.9 shows as 99 until the final
		// step.
		m_nNow = (int)value;
		m_bChanged = true;
	}

	/// <summary>
	/// tween完了通知
	/// </summary>
	public void Complete() {
		if( __CompleteCallback != null ) {
			__CompleteCallback();
		}

		m_bChanged = true;
	}
}
