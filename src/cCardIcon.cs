/*
 * Shows one owned train card as an icon. SetCardData stores the card and writes its rank into two
 * level texts. It then searches the saved decks for the card's user id to mark which deck holds
 * it, binds the icon image and the new-card badge from database lookups, and refreshes the lock
 * badge from the favorite flag. Start clears DeckID only when no card data was set before it ran,
 * and moves the button to the last sibling.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// カードアイコンクラス
/// </summary>
public class cCardIcon : cMonoBehaviourEx
{
    public cDecks.eDeckId DeckID { get; private set; }

    [SerializeField]
    private GameObject m_CardIcon;
    
    [SerializeField]
    private GameObject m_CardFrame;
    
    [SerializeField]
    private GameObject[] m_Start;

    [SerializeField]
    private GameObject m_DeckIn;

    [SerializeField]
    private GameObject m_Special;

    [SerializeField]
    private GameObject m_Lock;

    [SerializeField]
    private GameObject m_Star;

    private cServerConnectManager.cReceiveGetCard.cTrainCardGetData m_CardData;
    
    /// <summary>
    /// 開始
    /// </summary>
    protected virtual void Start()
    {
        if (this.m_CardData == null)
        {
            // If SetCardData ran before Start, the deck id it found is kept; only icons that never
            // received data are reset to none.
            this.DeckID = cDecks.eDeckId.IdNone;
        }
        
        // 今のカードのフレーム
        // リストの左側に配置されているカードのフレームが表示されてしまうのを修正
        cAnimatedButton button = this.transform.GetComponent<cAnimatedButton>();
        if (button != null)
        {
            button.SetLastSibling();
        }
    }

    public void SetCardData(cServerConnectManager.cReceiveGetCard.cTrainCardGetData cardData, bool isDeckInEnable=true)
    {
        this.m_CardData = cardData;

        // cardData must not be null, since its fields are read at once. sCard may be null: the
        // level texts and the deck search still run, and only the image and badge steps check it.
        cServerConnectManager.cTrainCardData sCard = cSystem.DatabaseMgr.GetTrainInfo(this.m_CardData.train_card_id);

        m_Star.GetComponentInChild<Text>("TextLv").text = "Lv" + this.m_CardData.rank.ToString();
        m_Star.GetComponentInChild<Text>("TextLv2").text = "Lv" + this.m_CardData.rank.ToString();

        if (isDeckInEnable)
        {
            var deckId = cDecks.eDeckId.IdNone;
            // Deck slot i is cast to eDeckId as i + 1, so a card in the first saved deck gets Id1.
            // The first match wins and both loops stop; a card in no deck leaves IdNone.
            for (int i = 0; i < cSystem.PrefMgr.UserData.Deck.DeckSaveData.Length; i++)
            {
                for (int j = 0; j < cSystem.PrefMgr.UserData.Deck.DeckSaveData[i].train_card_ids.Length; j++)
                {
                    if (cSystem.PrefMgr.UserData.Deck.DeckSaveData[i].train_card_ids[j] == this.m_CardData.user_train_card_id)
                    {
                        deckId = (cDecks.eDeckId)(i + 1);
                        break;
                    }
                }
                // The inner break only leaves the inner loop, so this check is what ends the outer
                // one after a match.
                if (deckId != cDecks.eDeckId.IdNone)
                {
                    break;
                }
            }
            // When isDeckInEnable is false, the previous DeckID and its badge stay as they were.
            this.SetDeckId(deckId);
        }

        if (sCard != null)
        {
            // 画像を取得
            string fileName = "train_card_icon_" + sCard.card_id.ToString("D4");
            cGraphicAutoBind.Create(m_CardIcon, "traincard/traincard_icon_list/" + fileName, fileName);
        }
        if (m_Special != null && sCard != null)
        {
            // 新作カードの表示非表示
            var sEvent = cSystem.DatabaseMgr.EventSpecialCards(sCard.card_id);
            m_Special.SetActive(sEvent != null);
        }

        this.UpdateLock();
    }

    public void SetDeckId(cDecks.eDeckId deckId)
    {
        this.DeckID = deckId;
        if (this.DeckID == cDecks.eDeckId.IdNone)
        {
            this.m_DeckIn.SetActive(false);
        }
        else
        {
            this.m_DeckIn.SetActive(true);
            string image_path = "Texture/UI/Graphics/Common/IconButton/Text/Garage/";
            // Ids other than Id1 to Id3 leave image_path as the bare folder path.
            switch (this.DeckID)
            {
            case cDecks.eDeckId.Id1:
                image_path += "deck_num_01";
                break;
            case cDecks.eDeckId.Id2:
                image_path += "deck_num_02";
                break;
            case cDecks.eDeckId.Id3:
                image_path += "deck_num_03";
                break;
            }
            // The badge must have a child named Image, whose sprite is replaced on each call.
            var sprite = this.m_DeckIn.transform.Find("Image").gameObject.GetComponent<Image>();
            sprite.sprite = Resources.Load<Sprite>(image_path);
        }
    }

    public cDecks.eDeckId GetDeckId()
    {
        return this.DeckID;
    }

    /// <summary>
    /// ロック状態の更新
    /// </summary>
    public void UpdateLock()
    {
        // A favorite_flag of 1 shows the lock; any other value hides it. The lock is not touched
        // before card data exists.
        if (m_Lock != null && m_CardData != null)
        {
            m_Lock.SetActive(m_CardData.favorite_flag == 1);
        }
    }
}
