/*
 * Shows a fixed list of buttons as a selection popup. Open activates the popup and marks the
 * button at selectedIndex, either by disabling it or by tinting it, and shows its frame child. It
 * also wires every list button and the cancel button to close the popup and play a sound. Close
 * deactivates the object and removes all runtime listeners, so a later Open does not stack them.
 * The two sound prefabs are loaded in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class cSelectPopup : cActor
{
    [SerializeField]
    Button m_Cancel;
    [SerializeField]
    GameObject[] m_ListButton;
    public GameObject[] pListButton
    {
        get { return m_ListButton; }
    }

    [SerializeField]
    Color SelectedColor = new Color32(255, 255, 255, 255);
    [SerializeField]
    Color UnSelectColor = new Color32(200, 200, 200, 255);

    [SerializeField]
    string FrameName = "SelectFrame";

    protected override void Start()
    {
        base.Start();

        // If a path does not resolve, Resources.Load gives null, and the play methods then skip
        // the sound.
        m_SoundPrefabOk = Resources.Load("Prefab/Audio/SE/se1") as GameObject;
        m_SoundPrefabCancel = Resources.Load("Prefab/Audio/SE/se2") as GameObject;
    }

    /// <summary>
    /// With interactable true, the selected button is disabled and the others enabled. With false,
    /// the colors mark it instead and interactability is left as it was. An index outside the list
    /// marks no button.
    /// </summary>
    public void Open(int selectedIndex, bool interactable = false, OnClickButton onClick = null)
    {
        gameObject.SetActive(true);
        if (m_Cancel != null)
        {
            m_Cancel.onClick.AddListener(() => OnClickButtonLeft());
            m_Cancel.onClick.AddListener(() => OnPlaySECancel());
        }

        for (int i = 0; i < m_ListButton.Length; i++)
        {
            // Each entry needs a Button on itself or a child. When colors are used, that Button's
            // object also needs an Image.
            Button content = m_ListButton[i].GetComponentInChildren<Button>();

            if (selectedIndex == i)
            {
                if (interactable == true)
                {
                    content.interactable = false;
                }
                else
                {
                    content.GetComponent<Image>().color = SelectedColor;
                }

                // An empty FrameName skips the frame step, and a missing child of that name is
                // ignored.
                if (!string.IsNullOrEmpty(FrameName))
                {
                    var select_frame = m_ListButton[i].transform.Find(FrameName);
                    if (select_frame != null)
                    {
                        select_frame.gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                if (interactable == true)
                {
                    content.interactable = true;
                }
                else
                {
                    content.GetComponent<Image>().color = UnSelectColor;
                }

                if (!string.IsNullOrEmpty(FrameName))
                {
                    var select_frame = m_ListButton[i].transform.Find(FrameName);
                    if (select_frame != null)
                    {
                        select_frame.gameObject.SetActive(false);
                    }
                }
            }

            // Copied into a local so each lambda keeps its own index rather than the shared loop
            // variable.
            int index = i;
            // Listeners run in the order added, so the callback fires before Close and before the
            // OK sound.
            content.onClick.AddListener(() => { if (onClick != null) onClick(index); Close(); });
            content.onClick.AddListener(() => OnPlaySEOK());
        }
    }

    void Close()
    {
        gameObject.SetActive(false);

        if (m_Cancel != null)
        {
            m_Cancel.onClick.RemoveAllListeners();
        }

        for (int i = 0; i < m_ListButton.Length; i++)
        {
            Button content = m_ListButton[i].GetComponentInChildren<Button>();
            // Clears what Open added to each button, so the callbacks from this Open cannot fire
            // after the popup is reopened.
            content.onClick.RemoveAllListeners();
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
            // Each press spawns a fresh copy of the prefab and hands its AudioSource to
            // cSystem.AudioMgr.Play with 0.0f.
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
