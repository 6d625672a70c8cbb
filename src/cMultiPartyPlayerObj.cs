/*
 * Fills one player slot of the party UI (avatar, masked name, rank text, frame sprite, effect-item
 * image and boost particle) from a Photon player's custom properties or, for the local player,
 * from saved profile data. SetMatchingType is the entry point. It first copies whatever the player
 * object supplies, then hides the frame, empty frame, stamp button and rank text, and re-enables
 * only those the slot type calls for. SetEffectItem and SetBoostEffect share the EffectItem image,
 * and SetBoostEffect reads its enabled flag, so the effect item must be set before the boost.
 */
using UnityEngine;

//メインメニューでのマルチパーティー
//プレイヤーUI表示データセット
public class cMultiPartyPlayerObj : cMonoBehaviourEx
{
 
    [Header("ゲームオブジェクト")]
    [SerializeField]
	public cAvatarIcon		Avatar;
    [SerializeField]
	public UnityEngine.UI.Text Name;
    [SerializeField]
    public UnityEngine.UI.RawImage EffectItem;
    [SerializeField]
    public GameObject Particle;

    [SerializeField]
    private UnityEngine.UI.Text m_RankText;
    [SerializeField]
    private GameObject m_StampButton;

    [SerializeField]
    private GameObject m_PlayerFrame;
    [SerializeField]
    private GameObject m_EmptyFrame;

    [Header("リソース")]
    [SerializeField]
    private Sprite[] FrameResource;



    /// <summary>
    /// Slot kinds: the local player ("Mine"), another player ("Other") or an empty seat ("Space"),
    /// in solo, host or guest matching.
    /// </summary>
    public enum eMatchingType
    {
        Solo_Mine = 0,
        Solo_Other,
        SoloSpace,
        MultiHost_Mine,
        MultiHost_Other,
        MultiGuest_Mine,
        MultiGuest_Other,
        MultiSpace,
    }



    /// <summary>
    /// Passing a player fills the slot from room data even for "Mine" types; the switch below then
    /// overwrites avatar and name from local profile data, but only for Solo_Mine and
    /// MultiHost_Mine.
    /// </summary>
    public void SetMatchingType(eMatchingType type, PhotonPlayer player = null)
    {
        if (player != null)
        {
            if(Avatar != null)
                Avatar.SetAvatarID((int)player.CustomProperties["Avatar"]);
            if (Name != null)
                Name.text = Switch.NGC.MaskProfanityWordsInText(player.NickName);

            if (EffectItem != null)
                SetEffectItem((int)player.CustomProperties["EffectItem"]);

            // A player from a server before 1.1.8 sets no BoostItem and no BaseRank: no boost, and the rank text stays.
            if (Particle != null)
                SetBoostEffect(player.CustomProperties.ContainsKey("BoostItem") ? (int)player.CustomProperties["BoostItem"] : 0);

            if (player.CustomProperties.ContainsKey("BaseRank"))
                SetRankText((int)player.CustomProperties["BaseRank"]);
        }
        else
        {
            // With no player, only Solo_Mine gets content here: the locally selected effect item
            // when its ID is positive, and the saved rank.
            if (type == eMatchingType.Solo_Mine)
            {
                // ソロでプレイするときには、エフェクトを付ける事ができる
                if (VELDANIA.EffectItemId > 0 && EffectItem != null)
                    SetEffectItem(VELDANIA.EffectItemId);
                SetRankText(cSystem.PrefMgr.UserData.Basic.Rank);
            }
            // Cleared so a slot without a player shows no leftover name; Solo_Mine refills it in
            // the switch below.
            if (Name != null)
                Name.text = string.Empty;
        }

        // Everything is hidden first so a reused slot never keeps objects shown for its previous
        // type.
        m_PlayerFrame.SafeSetActivate(false);
        m_EmptyFrame.SafeSetActivate(false);
        m_StampButton.SafeSetActivate(false);
        m_RankText.SafeSetActivate(false);
        switch (type)
        {
            case eMatchingType.Solo_Mine:
            case eMatchingType.MultiHost_Mine:
                if (Avatar != null)
                    Avatar.SetAvatarID(cSystem.PrefMgr.UserData.Basic.AvatarFace);
                if (Name != null)
                    Name.text = Switch.NGC.MaskProfanityWordsInText(cSystem.PrefMgr.UserData.Basic.Name);
                // スタンプ
                m_StampButton.SafeSetActivate(true);
                //ランク表示
                m_RankText.SafeSetActivate(true);
                // プレイヤーフレーム
                m_PlayerFrame.SafeSetActivate(true);
                // Index 1 is the frame for the local player's own slot; slots of other players use
                // index 0.
                m_PlayerFrame.GetComponent<UnityEngine.UI.Image>().sprite = FrameResource[1];
                break;
            case eMatchingType.MultiGuest_Mine:
                // スタンプ
                m_StampButton.SafeSetActivate(true);
                //ランク表示
                m_RankText.SafeSetActivate(true);
                // プレイヤーフレーム
                m_PlayerFrame.SafeSetActivate(true);
                m_PlayerFrame.GetComponent<UnityEngine.UI.Image>().sprite = FrameResource[1];
                break;
            case eMatchingType.Solo_Other:
                //ランク表示
                m_RankText.SafeSetActivate(true);
                // プレイヤーフレーム
                m_PlayerFrame.SafeSetActivate(true);
                m_PlayerFrame.GetComponent<UnityEngine.UI.Image>().sprite = FrameResource[0];
                break;
            case eMatchingType.MultiHost_Other:
            case eMatchingType.MultiGuest_Other:
                //ランク表示
                m_RankText.SafeSetActivate(true);
                // プレイヤーフレーム
                m_PlayerFrame.SafeSetActivate(true);
                m_PlayerFrame.GetComponent<UnityEngine.UI.Image>().sprite = FrameResource[0];
                break;
            // Empty seats also hide the effect image and particle, which an earlier call on this
            // slot may have turned on.
            case eMatchingType.SoloSpace:
            case eMatchingType.MultiSpace:
                if (EffectItem != null)
                    EffectItem.enabled = false;
                if (Particle != null)
                    Particle.SetActive(false);
                m_EmptyFrame.SafeSetActivate(true);
                break;
        }
    }


    // 基本ランク表示のセット
    public void SetRankText(int rank)
    {
        // Unity's bool conversion of a component is false when it is unassigned or destroyed; e.g.
        // rank 12 shows "ランク：12".
        if (m_RankText)
        {
            m_RankText.text = "ランク：" + rank;
        }
    }

    // エフェクトアイテムをセット
    public void SetEffectItem(int effect_item_id)
    {
        // IDs of zero or below mean no item, so the image is hidden and no texture is loaded.
        if (effect_item_id <= 0)
        {
            this.EffectItem.enabled = false;
            return;
        }

        // The ID is padded to two digits, e.g. 3 loads "Texture/UI/Graphics/Event/item_ef03"; a
        // missing resource leaves a null texture.
        this.EffectItem.texture = Resources.Load("Texture/UI/Graphics/Event/item_ef" + effect_item_id.ToString("D2")) as Texture2D;
        this.EffectItem.enabled = true;
    }

    // ブーストアイテムのセットをセット
    public void SetBoostEffect(int boost_item_id)
    {
        bool boost_flag = false;
        bool use_effect_flag = false;

        // エフェクトを持っているなら、レアの形で表示する
        if (this.EffectItem.enabled)
            use_effect_flag = true;

        //存在チェックをして、持っているならせり上がってくるエフェクト
        if (boost_item_id > 0)
        {
            boost_flag = true;
            use_effect_flag = true;

            // A boost replaces the effect-item texture, e.g. ID 2 loads item_boost02; with ID 0 an
            // already shown effect item keeps its own texture and only the particle is turned off.
            this.EffectItem.texture = Resources.Load("Texture/UI/Graphics/Event/item_boost" + boost_item_id.ToString("D2")) as Texture2D;
        }

        this.Particle.SetActive(boost_flag);
        this.EffectItem.enabled = use_effect_flag;

    }
}
