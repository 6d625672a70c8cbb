using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// テキストクラス
/// </summary>
[AddComponentMenu("Scripts/Library/System/Text")]
public class cText : cMonoBehaviourEx
{
	private Text m_Text;

	/// <summary>
	/// 内部データ
	/// </summary>
	public Text Data
	{
		get { return m_Text; }
	}
	/// <summary>
	/// テキストの取得
	/// </summary>
	private Text Text
	{
		get
		{
			if (m_Text == null)
			{
				m_Text = GetComponent<Text>();
			}
			return m_Text;
		}
	}

	private cGradient[] m_Gradient;
	private cOutline[] m_Outline;
	private Shadow[] m_Shadow;
	/// <summary>
	/// Base colours in a fixed order: Text, then each cOutline, then each Shadow. Alpha and
	/// MergeColor read them with the same running index, so this order must match Start.
	/// </summary>
	private Color[] m_BasicColor;


	[SerializeField, Range(0f, 1f)]
	private float m_AwakeAlpha = 1f;

	private float m_Alpha = 1.0f;

	/// <summary>
	/// テキストの透明度
	/// </summary>
	public float Alpha
	{
		get { return m_Alpha; }
		set
		{
			// Before Start, the value is only stored. Start then overwrites it with m_AwakeAlpha.
			m_Alpha = value;

			if (m_BasicColor == null)
			{
				return;
			}

			int count = 0;

			// テキストの透明度
			if (m_Text == null)
			{
				m_Text = GetComponent<Text>();
			}
			if (m_Text == null)
			{
				m_Text = gameObject.AddComponent<Text>();
			}
			{
				Color col = m_Text.color;
				// Scales the base alpha, not the current one. A base of 0.8 with Alpha 0.5 gives
				// 0.4, and repeated sets do not compound.
				col.a = m_BasicColor[count++].a * m_Alpha;
				m_Text.color = col;
			}

			// 縁の透明度
			if (m_Outline == null)
			{
				m_Outline = GetComponents<cOutline>();
			}
			if (m_Outline != null)
			{
				for (int i = 0; i < m_Outline.Length; i++)
				{
					Color col = m_Outline[i].effectColor;
					col.a = m_BasicColor[count++].a * m_Alpha;
					m_Outline[i].effectColor = col;
				}
			}

			// 影の透明度
			if (m_Shadow == null)
			{
				m_Shadow = GetComponents<Shadow>();
			}
			if (m_Shadow != null)
			{
				for (int i = 0; i < m_Shadow.Length; i++)
				{
					Color col = m_Shadow[i].effectColor;
					col.a = m_BasicColor[count++].a * m_Alpha;
					m_Shadow[i].effectColor = col;
				}
			}
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	protected virtual void Start()
	{
		m_Gradient = GetComponents<cGradient>();
		m_Outline = GetComponents<cOutline>();
		m_Shadow = GetComponents<Shadow>();

		// One slot for Text plus one for each cOutline and each Shadow. cOutline derives from
		// Outline, which is a Shadow, so a cOutline also appears in the Shadow array and takes a
		// second slot.
		int count = 1;	// テキストのあるぶん
		if (m_Outline != null)
		{
			count += m_Outline.Length;
		}
		if (m_Shadow != null)
		{
			count += m_Shadow.Length;
		}

		int m_Index = 0;
		m_BasicColor = new Color[count];


		// 基本カラー
		if (Text != null)
		{
			m_BasicColor[0] = Text.color;
		}

		// アウトラインディフォルトカラー
		if (m_Outline != null)
		{
			for (int i = 0; i < m_Outline.Length; i++)
			{
				// Pre-increment keeps slot 0 for the Text colour.
				m_BasicColor[++m_Index] = m_Outline[i].effectColor;
			}
		}

		// 影ディフォルトカラー
		if (m_Shadow != null)
		{
			for (int i = 0; i < m_Shadow.Length; i++)
			{
				m_BasicColor[++m_Index] = m_Shadow[i].effectColor;
			}
		}

		// 初期の透明度をセット
		Alpha = m_AwakeAlpha;
	}

	#region メッセージ
	/// <summary>
	/// メッセージの設定
	/// </summary>
	/// <param name="value">変数</param>
	public void SetMessage(System.Boolean value)
	{
		SetMessage(value.ToString());
	}
	/// <summary>
	/// メッセージの設定
	/// </summary>
	/// <param name="value">変数</param>
	public void SetMessage(System.Char value)
	{
		SetMessage(value.ToString());
	}
	/// <summary>
	/// メッセージの設定
	/// </summary>
	/// <param name="value">変数</param>
	public void SetMessage(System.Byte value)
	{
		SetMessage(value.ToString());
	}
	/// <summary>
	/// メッセージの設定
	/// </summary>
	/// <param name="value">変数</param>
	public void SetMessage(System.Int32 value)
	{
		SetMessage(value.ToString());
	}
	/// <summary>
	/// メッセージの設定
	/// </summary>
	/// <param name="value">変数</param>
	public void SetMessage(System.UInt32 value)
	{
		SetMessage(value.ToString());
	}
	/// <summary>
	/// メッセージの設定
	/// </summary>
	/// <param name="value">変数</param>
	public void SetMessage(System.Int16 value)
	{
		SetMessage(value.ToString());
	}
	/// <summary>
	/// メッセージの設定
	/// </summary>
	/// <param name="value">変数</param>
	public void SetMessage(System.UInt16 value)
	{
		SetMessage(value.ToString());
	}
	/// <summary>
	/// メッセージの設定
	/// </summary>
	/// <param name="value">変数</param>
	public void SetMessage(System.Int64 value)
	{
		SetMessage(value.ToString());
	}
	/// <summary>
	/// メッセージの設定
	/// </summary>
	/// <param name="value">変数</param>
	public void SetMessage(System.UInt64 value)
	{
		SetMessage(value.ToString());
	}
	/// <summary>
	/// メッセージの設定
	/// </summary>
	/// <param name="value">変数</param>
	public void SetMessage(System.Single value)
	{
		// Goes through ToString with the current culture. With a cNumber present, only whole
		// values such as "3" reach SetValue.
		SetMessage(value.ToString());
	}
	/// <summary>
	/// メッセージの設定
	/// </summary>
	/// <param name="value">変数</param>
	public void SetMessage(System.Double value)
	{
		SetMessage(value.ToString());
	}
	/// <summary>
	/// メッセージの設定
	/// </summary>
	/// <param name="value">変数</param>
	public void SetMessage(System.Decimal value)
	{
		SetMessage(value.ToString());
	}
	/// <summary>
	/// メッセージの設定
	/// </summary>
	/// <param name="value">変数</param>
	public void SetMessage(System.String str)
	{
		cNumber num = GetComponent<cNumber>();

		// With a cNumber on the same object, the string goes to SetValue only when it parses as an
		// int. "1.5", "True" or "1,000" are dropped and the text stays as it is.
		if(num != null) {
			int iRes;
			if(int.TryParse(str, out iRes)) {
				num.SetValue(iRes);
			}
		} else if(Text != null) {
			Text.text = str;
		}
	}
	#endregion

	#region 色の補正
	/// <summary>
	/// 色データの倍率設定
	/// </summary>
	/// <param name="from">放つ色</param>
	public void MergeColor(Color from)
	{
		if (m_BasicColor == null)
		{
			return;
		}

		int count = 0;

		// 複数色対応
		if (Text == null)
		{
			m_Text = GetComponent<Text>();
		}
		if (Text == null)
		{
			m_Text = gameObject.AddComponent<Text>();
		}
		{
			// Multiplies the base colour component by component, e.g. (1,0.5,0,1)×(0.5,0.5,0.5,1)
			// = (0.5,0.25,0,1). Because it starts from the base colours, any factor set through
			// Alpha is replaced.
			Text.color = m_BasicColor[count++] * from;
		}

		// 縁
		if (m_Outline == null)
		{
			m_Outline = GetComponents<cOutline>();
		}
		if (m_Outline != null)
		{
			for (int i = 0; i < m_Outline.Length; i++)
			{
				m_Outline[i].effectColor = m_BasicColor[count++] * from;
			}
		}

		// 影
		if (m_Shadow == null)
		{
			m_Shadow = GetComponents<Shadow>();
		}
		if (m_Shadow != null)
		{
			for (int i = 0; i < m_Shadow.Length; i++)
			{
				m_Shadow[i].effectColor = m_BasicColor[count++] * from;
			}
		}
	}

	/// <summary>
	/// 色データの倍率設定
	/// </summary>
	/// <param name="value">放つ色</param>
	/// <param name="with_alpha">アルファ値も変更する場合はtrue、変更しない場合はfalse</param>
	public void MergeColor(float value, bool with_alpha)
	{
		if (with_alpha)
		{
			MergeColor(new Color(value, value, value, value));
		}
		else
		{
			// An alpha factor of 1 keeps the base alpha, but still discards any earlier Alpha
			// setting.
			MergeColor(new Color(value, value, value, 1f));
		}
	}
	#endregion

	/// <summary>
	/// メッセージの判定
	/// </summary>
	/// <param name="value">判定データ</param>
	/// <returns>判定結果</returns>
	public bool EqualMessage(System.Boolean value)
	{
		return EqualMessage(value.ToString());
	}
	/// <summary>
	/// メッセージの判定
	/// </summary>
	/// <param name="value">判定データ</param>
	/// <returns>判定結果</returns>
	public bool EqualMessage(System.Char value)
	{
		return EqualMessage(value.ToString());
	}
	/// <summary>
	/// メッセージの判定
	/// </summary>
	/// <param name="value">判定データ</param>
	/// <returns>判定結果</returns>
	public bool EqualMessage(System.Byte value)
	{
		return EqualMessage(value.ToString());
	}
	/// <summary>
	/// メッセージの判定
	/// </summary>
	/// <param name="value">判定データ</param>
	/// <returns>判定結果</returns>
	public bool EqualMessage(System.Int32 value)
	{
		return EqualMessage(value.ToString());
	}
	/// <summary>
	/// メッセージの判定
	/// </summary>
	/// <param name="value">判定データ</param>
	/// <returns>判定結果</returns>
	public bool EqualMessage(System.UInt32 value)
	{
		return EqualMessage(value.ToString());
	}
	/// <summary>
	/// メッセージの判定
	/// </summary>
	/// <param name="value">判定データ</param>
	/// <returns>判定結果</returns>
	public bool EqualMessage(System.Int16 value)
	{
		return EqualMessage(value.ToString());
	}
	/// <summary>
	/// メッセージの判定
	/// </summary>
	/// <param name="value">判定データ</param>
	/// <returns>判定結果</returns>
	public bool EqualMessage(System.UInt16 value)
	{
		return EqualMessage(value.ToString());
	}
	/// <summary>
	/// メッセージの判定
	/// </summary>
	/// <param name="value">判定データ</param>
	/// <returns>判定結果</returns>
	public bool EqualMessage(System.Int64 value)
	{
		return EqualMessage(value.ToString());
	}
	/// <summary>
	/// メッセージの判定
	/// </summary>
	/// <param name="value">判定データ</param>
	/// <returns>判定結果</returns>
	public bool EqualMessage(System.UInt64 value)
	{
		return EqualMessage(value.ToString());
	}
	/// <summary>
	/// メッセージの判定
	/// </summary>
	/// <param name="value">判定データ</param>
	/// <returns>判定結果</returns>
	public bool EqualMessage(System.Single value)
	{
		return EqualMessage(value.ToString());
	}
	/// <summary>
	/// メッセージの判定
	/// </summary>
	/// <param name="value">判定データ</param>
	/// <returns>判定結果</returns>
	public bool EqualMessage(System.Double value)
	{
		return EqualMessage(value.ToString());
	}
	/// <summary>
	/// メッセージの判定
	/// </summary>
	/// <param name="value">判定データ</param>
	/// <returns>判定結果</returns>
	public bool EqualMessage(System.Decimal value)
	{
		return EqualMessage(value.ToString());
	}
	/// <summary>
	/// メッセージの判定
	/// </summary>
	/// <param name="value">判定データ</param>
	/// <returns>判定結果</returns>
	public bool EqualMessage(System.String value)
	{
		if (Text == null)
		{
			return false;
		}

		// Exact, case-sensitive comparison with the shown text, including any header, footer or
		// separators a cNumber adds. Bool values compare as "True" or "False".
		return Text.text.Equals(value);
	}
}
