/*
 * Runs a filter-and-sort popup whose state is one long bit mask, m_CheckType, and one sort index,
 * m_ClickSort. Area flags use bits 0 to 10 and train flags use bits from 16 upward. The check
 * handlers flip the bit for the pressed entry and show or hide the matching CheckMark object found
 * by path. Open saves both values into the Pre fields, syncs the marks to the mask, and rebuilds
 * the sort buttons from m_ListButtonBase. OK passes the index and mask to the stored callback,
 * cancel restores the saved values, and both then close and clear listeners.
 */
using UnityEngine;
using UnityEngine.UI;

public class cSortPopup2 : cActor
{
    [SerializeField]
    Button m_Cancel;
    [SerializeField]
    Text m_Title;
    [SerializeField]
    GameObject m_ListButtonBase;
    [SerializeField]
    GameObject m_ListParent;
    [SerializeField]
    Button m_Ok;
    Button[] m_Button;
    GameObject[] m_CheckMarkObj;

    /// <summary>
    /// ALL is 0, so it names no bit. Open's loops start at 1 to skip it, and OnClickButtonCheck
    /// treats type 0 as select-all.
    /// </summary>
    public const long AREA_ALL = 0;
    public const long AREA_KANSAI = 1 << 0;
    public const long AREA_HOKURIKU = 1 << 1;
    public const long AREA_NANKI = 1 << 2;
    public const long AREA_SANIN = 1 << 3;
    public const long AREA_SANYOU = 1 << 4;
    public const long AREA_SHIKOKU = 1 << 5;
    public const long AREA_KYUSYU = 1 << 6;
    public const long AREA_TOUKAI = 1 << 7;
    public const long AREA_KANTO = 1 << 8;
    public const long AREA_TOHOKU = 1 << 9;
    public const long AREA_HOKKAI = 1 << 10;

    public const long TRAIN_ALL = 0;
    /// <summary>
    /// Train flags start at bit 16, keeping them apart from the area bits in the same mask. For
    /// example, KANSAI plus LOCAL is 0x1 | 0x10000 = 0x10001.
    /// </summary>
    public const long TRAIN_LOCAL = 1 << 16;
    public const long TRAIN_EXP = 1 << 17;
    public const long TRAIN_LEXP = 1 << 18;
    public const long TRAIN_SEXP = 1 << 19;
    public const long TRAIN_SPECIAL = 1 << 20;
    public const long TRAIN_GENE1 = 2 << 20;
    public const long TRAIN_GENE2 = 3 << 20;

    /// <summary>
    /// 0xFFFFFFFF sets the low 32 bits, so every flag in both tables starts checked.
    /// </summary>
    long m_CheckType = 0xFFFFFFFF;
    long m_CheckTypePre = 0xFFFFFFFF;

    /// <summary>
    /// Entry i in these tables matches UI object Button(i-1) under ListCheck or ListCheck2, and
    /// entry 0 is the ALL value.
    /// </summary>
    long[] area_type = { AREA_ALL, AREA_KANSAI, AREA_HOKURIKU, AREA_NANKI, AREA_SANIN, AREA_SANYOU, AREA_SHIKOKU, AREA_KYUSYU, AREA_TOUKAI, AREA_KANTO, AREA_TOHOKU, AREA_HOKKAI };
    long[] train_type = { TRAIN_ALL, TRAIN_LOCAL, TRAIN_EXP, TRAIN_LEXP, TRAIN_SEXP };

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        m_SoundPrefabOk = Resources.Load("Prefab/Audio/SE/se1") as GameObject;
        m_SoundPrefabCancel = Resources.Load("Prefab/Audio/SE/se2") as GameObject;

        m_CheckType = 0xFFFFFFFF;
        m_CheckTypePre = 0xFFFFFFFF;

        m_ClickSort = 0;
        m_ClickSortPre = 0;
    }

    /// <summary>
    /// Sets both the live and the saved values, so a cancel before any change returns to these.
    /// </summary>
    public void SetSortType(int sort_type, long check_type)
    {
        m_CheckType = check_type;
        m_CheckTypePre = check_type;

        m_ClickSort = sort_type;
        m_ClickSortPre = sort_type;
    }

    public void Open(int disableIndex, string titleText, OnClickButton onClick, string[] buttonName)
    {
        // Saved before any toggles so that OnClickButtonLeft can undo everything chosen while the
        // popup was open.
        m_CheckTypePre = m_CheckType;
        m_ClickSortPre = m_ClickSort;

        m_OnClick = onClick;

        for(int i = 1; i < area_type.Length; ++i)
        {
            // Example: with the mask 0x3, Button0 and Button1 show marks and the other area
            // buttons hide theirs.
            bool check_flg = ((m_CheckType & area_type[i]) != 0);

            // Find gives null for a missing path, and .gameObject on null throws, so these UI
            // paths must exist.
            GameObject list_check = gameObject.transform.Find("Popup/ListCheck/Button" + (i - 1) + "/CheckMark").gameObject;
            list_check.SafeSetActivate(check_flg);
        }

        for (int i = 1; i < train_type.Length; ++i)
        {
            bool check_flg = ((m_CheckType & train_type[i]) != 0);

            GameObject list_check = gameObject.transform.Find("Popup/ListCheck2/Button" + (i - 1) + "/CheckMark").gameObject;
            list_check.SafeSetActivate(check_flg);
        }

        gameObject.SetActive(true);
        if (m_Cancel != null)
        {
            m_Cancel.onClick.AddListener(() => OnClickButtonLeft());
            m_Cancel.onClick.AddListener(() => OnPlaySECancel());
        }

        if(m_Ok != null)
        {
            m_Ok.onClick.AddListener(() => OnClickButtonRight());
            m_Ok.onClick.AddListener(() => OnPlaySEOK());
        }

        m_Title.text = titleText;

        if(m_Button != null)
        {
            for (int i = 0; i < m_Button.Length; ++i)
            {
                Destroy(m_Button[i].gameObject);
            }
        }

	    if(m_CheckMarkObj != null)
	    {
            for (int i = 0; i < m_CheckMarkObj.Length; ++i)
            {
                Destroy(m_CheckMarkObj[i]);
            }
        }

        m_Button = new Button[buttonName.Length];
        m_CheckMarkObj = new GameObject[buttonName.Length];
        for (int i = 0; i < buttonName.Length; ++i)
        {
            int index = i;
            GameObject contentItem = Instantiate(m_ListButtonBase);
            contentItem.SetActive(true);

            m_Button[index] = contentItem.GetComponent<Button>();
            m_CheckMarkObj[index] = contentItem.transform.Find("CheckMark").gameObject;
            // Only the entry at disableIndex gets the frame and a check mark set from m_ClickSort.
            // That mark shows only when disableIndex equals m_ClickSort.
            if (disableIndex == index)
            {
                m_Button[index].interactable = true;
                contentItem.transform.Find("SelectFrame").gameObject.SetActive(true);

                if(i == m_ClickSort)
                {
                    m_CheckMarkObj[index].SetActive(true);
                }
                else
                {
                    m_CheckMarkObj[index].SetActive(false);
                }
            }
            else
            {
                m_Button[index].interactable = true;
                contentItem.transform.Find("SelectFrame").gameObject.SetActive(false);
            }

            contentItem.transform.Find("Text").gameObject.GetComponent<Text>().text = buttonName[i];

            // A sort press only moves the single check mark and the pending index; nothing is
            // reported until OK.
            m_Button[index].onClick.AddListener(() => { OnClickCheckMark(index); m_ClickSort = index; });
            m_Button[index].onClick.AddListener(() => OnPlaySEOK());

            contentItem.transform.SetParent(m_ListParent.transform, false);
        }
    }

    void Close()
    {
        gameObject.SetActive(false);

        if (m_Cancel != null)
        {
            m_Cancel.onClick.RemoveAllListeners();
        }

        if (m_Ok != null)
        {
            m_Ok.onClick.RemoveAllListeners();
        }

        for (int i = 0; i < m_Button.Length; ++i)
        {
            m_Button[i].onClick.RemoveAllListeners();
        }
    }

    void OnClickButtonLeft()
    {
        // Restores what Open saved, discarding toggles and sort choices made since. The marks are
        // synced again on the next Open.
        m_CheckType = m_CheckTypePre;
        m_ClickSort = m_ClickSortPre;
        Close();
    }

    void OnClickButtonRight()
    {
        if (m_OnClick != null)
        {
            // Reports the pending sort index and the whole mask; with no callback it only closes.
            m_OnClick(m_ClickSort, m_CheckType);
        }
        Close();
    }

    void OnClickCheckMark(int index)
    {
        // Turns on only the mark at index. For example, index 1 of 3 leaves marks 0 and 2 off.
        for (int i = 0; i < m_CheckMarkObj.Length; ++i)
        {
            if(i == index)
            {
                m_CheckMarkObj[i].SafeSetActivate(true);
            }
            else
            {
                m_CheckMarkObj[i].SafeSetActivate(false);
            }
        }
    }

    /// <summary>
    /// type indexes area_type. For 3, bit 1 &lt;&lt; 2 is flipped and Button2's mark follows the
    /// new state.
    /// </summary>
    public void OnClickButtonCheck(int type)
    {
        bool add_flg = true;
        if ((m_CheckType & area_type[type]) != 0)
        {
            m_CheckType &= ~area_type[type];
            add_flg = false;
        }
        else
        {
            m_CheckType |= area_type[type];
        }

        // The separate all-areas mark is cleared on any area press and turned back on only by type
        // 0.
        GameObject list_check = gameObject.transform.Find("Popup/CheckButton/CheckMark").gameObject;
        list_check.SafeSetActivate(false);

        // Choosing all sets every area flag and checks every area mark; the train flags stay.
        if (type == 0)
        {
            foreach (long area in area_type) m_CheckType |= area;

            list_check.SafeSetActivate(true);

            Transform list_transform = gameObject.transform.Find("Popup/ListCheck");
            // Walks the direct children of ListCheck, each of which must have a CheckMark child.
            foreach (Transform child in list_transform)
            {
                GameObject list_check_child = child.Find("CheckMark").gameObject;
                list_check_child.SafeSetActivate(true);
                
            }
        }
        else
        {
            GameObject list_check_other = gameObject.transform.Find("Popup/ListCheck/Button" + (type - 1) + "/CheckMark").gameObject;
            list_check_other.SafeSetActivate(add_flg);
        }
    }

    /// <summary>
    /// Same toggle for the train table: type 2 flips 1 &lt;&lt; 17 and the mark on Button1 under
    /// ListCheck2.
    /// </summary>
    public void OnClickButtonCheck2(int type)
    {
        bool add_flg = true;
        if ((m_CheckType & train_type[type]) != 0)
        {
            m_CheckType &= ~train_type[type];
            add_flg = false;
        }
        else
        {
            m_CheckType |= train_type[type];
        }

        GameObject list_check_other = gameObject.transform.Find("Popup/ListCheck2/Button" + (type - 1) + "/CheckMark").gameObject;
        list_check_other.SafeSetActivate(add_flg);
    }

    GameObject m_SoundPrefabOk;
    GameObject m_SoundPrefabCancel;

    /// <summary>
    /// The sort index chosen while the popup is open, and the copy saved by Open for cancel.
    /// </summary>
    int m_ClickSort;
    int m_ClickSortPre;
    public void OnPlaySEOK()
    {
        if (m_SoundPrefabOk)
        {
            GameObject go = Instantiate(m_SoundPrefabOk) as GameObject; //音再生用のゲームオブジェクトを生成
            AudioSource source = go.GetComponent<AudioSource>();
            cSystem.AudioMgr.Play(source, 0.0f); //音を再生
        }
    }

    public void OnPlaySECancel()
    {
        if (m_SoundPrefabCancel)
        {
            GameObject go = Instantiate(m_SoundPrefabCancel) as GameObject; //音再生用のゲームオブジェクトを生成
            AudioSource source = go.GetComponent<AudioSource>();
            cSystem.AudioMgr.Play(source, 0.0f); //音を再生
        }
    }

    /// <summary>
    /// Stored by Open and called only from OK, with the sort index and the full mask.
    /// </summary>
    OnClickButton m_OnClick;
    public delegate void OnClickButton(int index,long type);
}
