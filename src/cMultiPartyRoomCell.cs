/*
 * Shows one room in the party room list from a Photon RoomInfo's custom properties, or, in the
 * confirmation view, from the parameters of the room being created. ShowRoomListStatus reads each
 * property through GetIntProperty or a type check. A missing or wrongly typed value therefore
 * falls back to zero or an empty array, or leaves the text as it was. The effect-item and boost
 * images share the Item image: SetItemImage runs first, and SetBoostImage then replaces its
 * texture when the room is boosted. SetRankImage clamps the rank into the sprite array.
 */
using UnityEngine;
using UnityEngine.UI;

public class cMultiPartyRoomCell : cMonoBehaviourEx
{
    [Header("ゲームオブジェクト")]
    [SerializeField]
    public Button button;
	[SerializeField]
	public cAvatarIcon		Avatar;
	[SerializeField]
	public Text 			NameText;
	[SerializeField]
	public Text 			RuleText;
	[SerializeField]
	public Text				CompetitionText;
	[SerializeField]
	public Text				StaminaText;
    [SerializeField]
    public Text             TurnText;

    [SerializeField]
    public Text             LimitedText;

    [SerializeField]
    public GameObject		PasswordKey;
	[SerializeField]
    public Text				PasswordText;


    [SerializeField]
    public Image Rank;

    [SerializeField]
    public Text TitleHonorText;


    [SerializeField]
    public RawImage Item;

    [SerializeField]
    public RawImage Effect;

    [Header("ランクリソース")]
    [SerializeField]
    private Sprite[] RankResource;

    // 部屋一覧のステータスを表示
    public void ShowRoomListStatus(RoomInfo roomInfo)
	{
		if ( NameText != null )
		{
			// A missing Owner key or a non-string value gives null, which the Text shows as empty.
			NameText.text = roomInfo.CustomProperties["Owner"] as string;
		}

        //基本ランク
        SetRankImage(GetIntProperty(roomInfo, "Rank"));

        //　エフェクトアイテム
        var effectItem = roomInfo.CustomProperties["EffectItem"] as int[] ?? new int[0];
        int effectItemId = 0;
        // Picks the first positive ID among at most four entries, e.g. {0, 5, 2} gives 5.
        for (int i = 0; i < 4 && i < effectItem.Length; i++)
        {
            if (effectItem[i] > 0)
            {
                effectItemId = effectItem[i];
                break;
            }
        }
        SetItemImage(effectItemId);


        //ブーストアイテム
        object boostEffect = roomInfo.CustomProperties["BoostEffect"];
        // Only a stored true enables the boost; a missing key or any non-bool value counts as
        // false.
        var boostFlag = boostEffect is bool && (bool)boostEffect;
        var boostItem = roomInfo.CustomProperties["BoostItem"] as int[] ?? new int[0];
        int boostItemId = 0;
        for (int i = 0; i < 4 && i < boostItem.Length; i++)
        {
            if (boostItem[i] > 0)
            {
                boostItemId = boostItem[i];
                break;
            }
        }
        SetBoostImage(boostFlag, boostItemId);

        // ミッションランク・ルールの表示
        int comp = GetIntProperty(roomInfo, "Competition");
        int rul = GetIntProperty(roomInfo, "Rule");
        // Both indices must fall inside the name tables; otherwise the text keeps whatever it
        // showed before.
        if (CompetitionText != null
            && comp >= 0 && comp < cMultiParty.COMPETITION_NAME.Length
            && rul >= 0 && rul < cMultiParty.RULE_NAME.Length)
        {
            CompetitionText.text = cMultiParty.COMPETITION_NAME[comp] + "(" + cMultiParty.RULE_NAME[rul] + ")";
        }

        // ターン数
        int turnNum = GetIntProperty(roomInfo, "TurnNum");
        if(TurnText != null)
            TurnText.text = "ターン数 "+ turnNum;

        // 制限有り
	    if ( LimitedText != null )
	    {
		    // A missing Limited value reads as 0 through GetIntProperty before being compared with
		    // the "none" value.
		    if(GetIntProperty(roomInfo, "Limited") == (int)cMultiParty.eMULTI_LIMITED.eMULTI_LIMITED_NONE)
		    {
				LimitedText.text = "制限なし";
		    }else {
				LimitedText.text = "制限あり";
		    }
	    }

	    object password = roomInfo.CustomProperties["Password"];
	    // The key icon is only hidden here, for a missing or empty password; when a password
	    // exists it is left as it is.
	    if(password == null || password.ToString().Length <= 0)
	    {
            PasswordKey.SetActive(false);
	    }

        if ( Avatar != null )
		{
            Avatar.SetAvatarID(GetIntProperty(roomInfo, "Avatar"));
		}
		

		if (TitleHonorText != null)
        {
            // A missing Honor reads as 0; when the lookup returns null the title text is left
            // unchanged.
            cServerConnectManager.cTitleHonorData titleHonor = cSystem.DatabaseMgr.GetTitleHonorData(GetIntProperty(roomInfo, "Honor"));
            if (titleHonor != null)
            {
                TitleHonorText.text = titleHonor.name;
            }
        }

    }

    private static int GetIntProperty(RoomInfo roomInfo, string key)
    {
        object value = roomInfo.CustomProperties[key];
        // Absent keys and non-int values both yield 0, which the callers above treat as no item,
        // rank 0 or index 0.
        return value is int ? (int)value : 0;
    }

    public void SetRankImage(int rank)
    {
        //リソースがぶっ壊れない値に直す
        rank = Mathf.Clamp(rank, 0, RankResource.Length - 1);

        Rank.sprite = RankResource[rank];
    }

    public void SetItemImage(int itemnum)
    {
        if(itemnum <=0 )
        {
            Item.enabled = false;
            return;
        }
        Item.enabled = true;
       Item.texture = Resources.Load("Texture/UI/Graphics/Event/item_ef" + itemnum.ToString("D2")) as Texture2D;
    }

    public void SetBoostImage(bool boost, int itemnum)
    {
        // When not boosted, Item keeps what SetItemImage set. When boosted, Item is shown even if
        // no effect item was set, e.g. ID 4 loads item_boost04.
        Effect.enabled = boost;
        if (boost)
        {
            Item.enabled = true;
            Item.texture = Resources.Load("Texture/UI/Graphics/Event/item_boost" + itemnum.ToString("D2")) as Texture2D;
        }
    }


    // 部屋作成時の部屋作成確認用
    // 先に入室した人にパスワードを見せないように部屋データやchの情報を見せない対策
    public void SetRoomConfirm(cMultiParty.cRoomParam roomParam)
    {
        int levelid, id;
        // With an event master present, both IDs come from it; otherwise the mission ID is the
        // competition index plus one, e.g. competition 0 asks for mission 1.
        if (VELDANIA.MstEvent != null)
        {
            levelid = VELDANIA.MstEvent.challenge_mission_level_id;
            id = VELDANIA.MstEvent.challenge_mission_id;
        }
        else
        {
            levelid = VELDANIA.MstMission.challenge_mission_level_id;
            id = roomParam.m_nCompetition + 1;
        }

        // チャレンジミッション情報を取得 ミッションの名前を表示
        cServerConnectManager.cChallengeMissionData challengeData = cSystem.DatabaseMgr.GetChallengeInfo(levelid, id);

        if (RuleText != null)
        {
            RuleText.text = cMultiParty.RULE_NAME[roomParam.m_nRule];
        }

        if (CompetitionText != null)
        {
            CompetitionText.text = challengeData.challenge_mission_title;
        }

        if (StaminaText != null)
        {
            StaminaText.text = challengeData.mission_stamina.ToString();
        }

        if (TurnText != null)
        {
            TurnText.text = roomParam._numTurn.ToString();
        }

        // 制限有り
        if (LimitedText != null)
        {
            if (roomParam.m_nLimited == (int)cMultiParty.eMULTI_LIMITED.eMULTI_LIMITED_NONE)
            {
                LimitedText.text = "制限なし";
            }
            else
            {
                LimitedText.text = "制限あり";
            }
        }

        if (PasswordText != null)
		{
            PasswordText.text = roomParam.m_sPassword;
		}

	}

    // 余分情報リセット
    public void ResetText(string stamina)
    {
        // Clears the rule and puts back the given stamina text, replacing what SetRoomConfirm
        // wrote to these two fields.
        RuleText.text = string.Empty;
        StaminaText.text = stamina;
    }


}
