/// <summary>
/// アバターリストに表示するボタンクラス
/// </summary>

using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class cAvatarListButton : MonoBehaviour
{
    [SerializeField]
    private cAvatarIcon m_Icon = null;

    [SerializeField]
    private GameObject m_New = null;

    [SerializeField]
    private GameObject m_Select = null;

    [SerializeField]
    private GameObject m_Select2 = null;

    [SerializeField]
    private Image m_BaseImage;
    [SerializeField]
    private RawImage m_AvatarImage;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// アイコンを変更
    /// </summary>
    public void SetAvatarID( int id, bool size_change = true )
    {
        // Delegates to the child cAvatarIcon, so its same-id early return and base-texture reset
        // apply here too.
        m_Icon.SetAvatarID( id, size_change );
    }

    /// <summary>
    /// 初入手フラグを表示切替
    /// </summary>
    public void EnableNewDisp( bool enable )
    {
        m_New.SetActive( enable );
    }

    /// <summary>
    /// 装着フラグを表示切替
    /// </summary>
    public void EnableSelectDisp( bool enable )
    {
        // While the avatar is shown as equipped, the Button is disabled so it cannot be pressed
        // again; clearing the flag re-enables it.
        GetComponent<Button>().enabled = !enable;
        m_Select.SetActive( enable );

        // Unity's object truth test sends an unassigned or destroyed m_Select2 to the tint branch,
        // which greys both images when selected and restores white otherwise.
        if ( m_Select2 )
        {
            m_Select2.SafeSetActivate( enable );
        }
        else
        {
            if ( !enable )
            {
                m_BaseImage.color = Color.white;
                m_AvatarImage.color = Color.white;
            }
            else
            {
                m_BaseImage.color = Color.gray;
                m_AvatarImage.color = Color.gray;
            }
        }

    }
}
