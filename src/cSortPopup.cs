/*
 * Holds a small record of sort keys whose constructor zeroes all four values through Reset. Also
 * holds a popup that builds its buttons at run time. Open destroys the buttons from the previous
 * Open and clones m_ListButtonBase once per name. It labels each clone, disables and frames the
 * one at disableIndex, and attaches them under m_ListParent. Pressing a list button reports its
 * index and closes; cancel only closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class cSortData
{
    public cSortData()
    {
        Reset();
    }

    public int UserCardID { get; set; }

    public int Id { get; set; }

    public int Type { get; set; }

    public int StartStationID { get; set; }

    public void Reset()
    {
        UserCardID = 0;
        Id = 0;
        Type = 0;
        StartStationID = 0;
    }
}

public class cSortPopup : cActor
{
    [SerializeField]
    Button m_Cancel;
    [SerializeField]
    Text m_Title;
    [SerializeField]
    GameObject m_ListButtonBase;
    [SerializeField]
    GameObject m_ListParent;
    Button[] m_Button;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        m_SoundPrefabOk = Resources.Load("Prefab/Audio/SE/se1") as GameObject;
        m_SoundPrefabCancel = Resources.Load("Prefab/Audio/SE/se2") as GameObject;
    }

    /// <summary>
    /// onClick is invoked without a null check, so list presses need a callback. The template needs
    /// children named SelectFrame and Text.
    /// </summary>
    public void Open(int disableIndex, string titleText, OnClickButton onClick, string[] buttonName)
    {
        gameObject.SetActive(true);
        if (m_Cancel != null)
        {
            m_Cancel.onClick.AddListener(() => OnClickButtonLeft());
            m_Cancel.onClick.AddListener(() => OnPlaySECancel());
        }
        m_Title.text = titleText;

        // Null only before the first Open. Destroy is deferred to the end of the frame, so old
        // entries briefly remain under m_ListParent.
        if (m_Button != null)
        {
            for (int i = 0; i < m_Button.Length; ++i)
            {
                Destroy(m_Button[i].gameObject);
            }
        }

        m_Button = new Button[buttonName.Length];
        for (int i = 0; i < buttonName.Length; ++i)
        {
            int index = i;
            // Created without a parent and attached at the end with worldPositionStays false, so
            // it takes its layout locally under m_ListParent.
            GameObject contentItem = Instantiate(m_ListButtonBase);
            contentItem.SetActive(true);

            m_Button[index] = contentItem.GetComponent<Button>();
            if (disableIndex == index)
            {
                m_Button[index].interactable = false;
                contentItem.transform.Find("SelectFrame").gameObject.SetActive(true);
            }
            else
            {
                m_Button[index].interactable = true;
                contentItem.transform.Find("SelectFrame").gameObject.SetActive(false);
            }
                
            contentItem.transform.Find("Text").gameObject.GetComponent<Text>().text = buttonName[i];

            // index is a per-iteration copy, so the third button reports 2 rather than the final
            // loop value.
            m_Button[index].onClick.AddListener(() => { onClick(index); Close(); });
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

        // Reached only through listeners that Open adds, so m_Button has been built by then.
        for (int i = 0; i < m_Button.Length; ++i)
        {
            m_Button[i].onClick.RemoveAllListeners();
        }
    }

    void OnClickButtonLeft()
    {
        Close();
    }

    GameObject m_SoundPrefabOk;
    GameObject m_SoundPrefabCancel;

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

    public delegate void OnClickButton(int index);
}
