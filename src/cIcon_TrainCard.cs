/*
 * Shows a train card icon. When m_StateFlag is 1, Awake finds the Power, Roulette, Roulette_Number
 * and Section text children, but keeps any label already assigned in the inspector. Start then
 * writes the stored strings into those labels. Each setter saves its string and refreshes its
 * label only if that label exists, so a value set before the label is found is still shown later.
 * SetRank and SetUserTrainCard control how many rank objects are visible.
 */
using Library.Common;
using UnityEngine;
using UnityEngine.UI;

public class cIcon_TrainCard : cMonoBehaviourEx
{
    //------------------------------------------------------------------------------
    /// <summary>
    /// 定数
    /// </summary>
    /// <returns></returns>
    //------------------------------------------------------------------------------

    const int RANK_OBJEXT_MAX = 5;
    readonly int RAMK_MIN;
    readonly int RAMK_MAX = 5;
    const int TRAIN_INFO_MAX = 5;
    public cIcon_TrainCard() { }

    //------------------------------------------------------------------------------
    /// <summary>
    /// フィールド
    /// </summary>
    /// <returns></returns>
    //------------------------------------------------------------------------------
    [SerializeField] int m_StateFlag; //表示データFLAG
    private bool m_ButtonPush = false;
    private int m_OrganizationId;

    /// <summary>
    /// Sets how many rank objects UpdateRank turns on, counted from index 0.
    /// </summary>
    [SerializeField] private int m_Rank = 1;
    // ランクオブジェクト
    GameObject[] m_RankObject = new GameObject[RANK_OBJEXT_MAX];
    // 表示テキストオブジェクト
    [SerializeField] Text m_TextPower;
    Text m_TextRouletName;
    [SerializeField] Text m_TextRouletNumber;
    [SerializeField] Text m_TextSection;
    //表示テキスト
    [SerializeField] string m_TrainPower = "電力10";
    [SerializeField] string m_TrainRouletNumber = "1～10";
    [SerializeField] string m_TrainSection = "新大阪～博多";
    //投げる用
    private GameObject m_Power;
    /// <summary>
    /// Labels are searched for only when m_StateFlag is 1. With any other value, every label stays
    /// as assigned in the inspector, and m_Power stays null.
    /// </summary>
    void Awake()
    {
        //表示データがカードだけ表示
        if (m_StateFlag == 1)
        {
            //初期表示パラメーター
            if (m_TextPower == null)
            {
                Transform t;
                // transform.Find looks only at direct children named Power. If none exists,
                // m_TextPower and m_Power both remain null, and UpdateTrainPower and
                // SetDataShowChange do nothing.
                t = transform.Find("Power");
                if (t)
                {
                    m_TextPower = t.GetComponent<Text>();
                }
                if (t)
                {
                    m_Power = t.gameObject;
                }
            }
            else
            {
                m_Power = m_TextPower.gameObject;
            }
            // Unlike the other labels, Roulette has no inspector override and is always looked up.
            m_TextRouletName = cUtility.GetChild(transform, "Roulette").GetComponent<Text>();
            if (m_TextRouletNumber == null) {
                m_TextRouletNumber = cUtility.GetChild(transform, "Roulette_Number").GetComponent<Text>();
            }
            if (m_TextSection == null) {
                m_TextSection = cUtility.GetChild(transform, "Section").GetComponent<Text>();
            }
        }
    }
    /// <summary>
    /// Awake runs before Start, so the found labels are ready before the stored strings are written
    /// to them.
    /// </summary>
    void Start()
    {
        //表示データがカードだけ表示
        if (m_StateFlag == 1)
        {
            UpdateTrainPower();
            UpdateTrainRouletNumber();
            UpdateTrainSection();
        }
    }

    void UpdateRank()
    {
        for (int i = 0; i < RANK_OBJEXT_MAX; i++)
        {
            if (m_RankObject[i] != null)
            {
                // Example with m_Rank 3: objects 0 to 2 are active and 3 to 4 are inactive. A rank
                // of 0 or less hides all five, and a rank of 5 or more shows all five.
                m_RankObject[i].SetActive(i < m_Rank);
            }
        }
    }
    void UpdateTrainPower() {
        if(m_TextPower != null) {
            m_TextPower.text = m_TrainPower;
        }
    }
    void UpdateTrainRouletNumber() {
        if(m_TextRouletNumber != null) {
            m_TextRouletNumber.text = m_TrainRouletNumber;
        }
    }
    void UpdateTrainSection() {
        if(m_TextSection != null) {
            m_TextSection.text = m_TrainSection;
        }
    }
    /// <summary>
    /// Only turns the Power object on; no method shown here turns it off again.
    /// </summary>
    public void SetDataShowChange()
    {
        if (m_Power != null)
        {
            m_Power.SetActive(true);
        }
    }
    //電力設定
    public void setTrainPower(string power)
    {
        m_TrainPower = power;
        UpdateTrainPower();
    }
    // ルーレット番号設定
    public void setTrainRouletNumber(string rouletNum) {
        m_TrainRouletNumber = rouletNum;
        UpdateTrainRouletNumber();
    }
    // 区間設定
    public void setTrainSection(string section) {
        m_TrainSection = section;
        UpdateTrainSection();
    }

    // ランクを設定する.
    public void SetRank(int rank)
    {
        m_Rank = rank;
        UpdateRank();
    }
    // 編成IDを設定する
    public void SetOrganizationId(int deck_id)
    {
        // The id is stored but not read in this class.
        m_OrganizationId = deck_id;
    }

    public void SetUserTrainCard(cUserTrainCard utc)
    {
        // Only the rank is taken from the card; the text labels are left unchanged.
        SetRank(utc.Rank);
    }
}
