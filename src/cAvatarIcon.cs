/// <summary>
/// アバター画像を扱うクラス
/// </summary>

using UnityEngine;
using UnityEngine.UI;

public class cAvatarIcon : cMonoBehaviourEx
{
    /// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
        // Caches the RawImage on this object and its starting texture; SetAvatarID relies on both,
        // and m_BaseTexture stays null when there is no RawImage.
        m_IconImage = this.GetComponent<RawImage>();
		if( m_IconImage != null )
		{
            m_BaseTexture = m_IconImage.texture;
		}
    }

    private Texture m_BaseTexture = null;
    /// <summary>
    /// Shared by SetAvatarID and SetAvatarID2; it starts at 0, so a first request for id 0 returns
    /// at once without loading anything.
    /// </summary>
    private int m_AvatarID;

    /// <summary>
    /// アイコンを変更
    /// </summary>
    public void SetAvatarID( int id, bool size_change = true )
    {
        if ( m_AvatarID == id ) return;

        //前読みを解除
        if( m_IconImage != null )
        {
            // Restores the texture captured in Awake so the previous avatar does not stay shown
            // while the new file is bound.
            m_IconImage.texture = m_BaseTexture;
        }
        m_AvatarID = id;

        cServerConnectManager.cAvatarData avatarData = cSystem.DatabaseMgr.GetAvatarInfo( m_AvatarID );

        string folderName = "avatar/avatar_all_02";
        string fileName = null;

        if ( avatarData != null )
        {
            fileName = avatarData.avatar_filename + ".png";
        }

        // folderName is fixed, so binding is skipped only when the database has no entry for the
        // id, which leaves the base texture in place.
        if ( folderName != null && fileName != null )
        {
            var auto = cGraphicAutoBind.Create( this, folderName, fileName, null );
            auto.OnLoadFinished = () =>
            {
                if ( m_IconImage != null && size_change )
                {
                    m_IconImage.SetNativeSize();
                }
            };
        }
    }

    private RawImage m_IconImage = null;

    private Image m_IconImage2 = null;
    /// <summary>
    /// アイコンを変更
    /// </summary>
    public void SetAvatarID2( int id )
    {
        if ( m_AvatarID == id )
        {
            return;
        }

        if ( m_IconImage2 == null )
        {
            m_IconImage2 = gameObject.GetComponent<Image>();
            if ( m_IconImage2 == null )
            {
                return;
            }
        }

        m_AvatarID = id;

        cServerConnectManager.cAvatarData avatarData = cSystem.DatabaseMgr.GetAvatarInfo( m_AvatarID );

        // The entry's avater_id is zero-padded to three digits, so 7 loads avatar_007 from
        // Resources; the sprite is applied and resized only if it was found.
        Sprite sprite = Resources.Load<Sprite>( "Texture/UI/Graphics/Common/AvatorIcon/all/avatar_"+ avatarData.avater_id.ToString("000") );
        if ( sprite != null )
        {
            m_IconImage2.sprite = sprite;
            m_IconImage2.SetNativeSize();
        }
    }
}
