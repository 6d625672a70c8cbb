/*
 * Fills a challenge mission popup from one master mission record. It sets labels for stamina,
 * level, name, turns, player count and clear text, and shows stars from the player's saved record
 * for that mission. It also fills three sub-mission rows, each resolved from a present id into a
 * name, quantity and icon. SetStatusUpdate later only switches on progress stamps, and
 * SetContentItemInfo applies the same present lookup to any icon and text pair it is given.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// チャレンジポップアップ.
/// </summary>
public class cChallengePopup : cMonoBehaviourEx
{

    [Header("ゲームオブジェクト")]

    /// <summary>
    /// スタミナ.
    /// </summary>
    [SerializeField]
    public Text StaminaText;
    /// <summary>
    /// ミッションレベル.
    /// </summary>
    [SerializeField]
    public Text LvText;
    /// <summary>
    /// ミッション名.
    /// </summary>
    [SerializeField]
    public Text ChallengeName;
    /// <summary>
    /// ミッション制限.
    /// </summary>
    [SerializeField]
    public Text TurnText;
    /// <summary>
    /// プレイヤー数テキスト.
    /// </summary>
    [SerializeField]
    public Text PlayerNum;
    /// <summary>
    /// ミッション達成条件.
    /// </summary>
    [SerializeField]
    public Text ClearText;
    /// <summary>
    /// 報酬アイテムテキスト.
    /// </summary>
    [SerializeField]
    public Text ClearItemText;
    /// <summary>
    /// 報酬アイテムアイコン.
    /// </summary>
    [SerializeField]
    public RawImage ClearItemIcon;
    /// <summary>
    /// 星.
    /// </summary>
    [SerializeField]
    public GameObject[] Stars;
    /// <summary>
    /// 追加ミッション内容.
    /// </summary>
    [SerializeField]
    public Text[] SubMissionText;
    /// <summary>
    /// 報酬アイコン.
    /// </summary>
    [SerializeField]
    public RawImage[] SubMissionIcon;
    /// <summary>
    /// 報酬アイテムテキスト.
    /// </summary>
    [SerializeField]
    public Text[] SubMissionNum;
    /// <summary>
    /// 進捗状況.
    /// </summary>
    [SerializeField]
    public Image[] AchieveStamp;


    //=================================================================================================
    //Func
    //=================================================================================================


    /// <summary>
    /// ミッションデータのセット.
    /// </summary>
    public void SetStatus(cServerConnectManager.cChallengeMissionData challengeMissionMaster)
    {
        // Returns before touching any field when the master record or the saved challenge info is
        // missing, leaving the popup as it was.
        if (challengeMissionMaster == null)
        {
            //エラー対策
            return;
        }

        if (cSystem.PrefMgr.GameData.ChallengeInfo == null)
        {
            return;
        }

        if (StaminaText != null)
        {
            StaminaText.text = challengeMissionMaster.mission_stamina.ToString();
        }

        //ミッションレベル
        if (LvText != null)
        {
            // Shows the mission id, not the level id, after the Lv prefix; for example, id 4 gives
            // "Lv4".
            LvText.text = "Lv" + challengeMissionMaster.challenge_mission_id;
        }
        // Level ids of 100000 or more hide the level label.
        if(challengeMissionMaster.challenge_mission_level_id >= 100000 )
        {
            LvText.SafeSetActivate( false );
        }

        if (ChallengeName != null)
        {
            ChallengeName.text = challengeMissionMaster.challenge_mission_title;
        }

        if (TurnText != null)
        {
            TurnText.text = challengeMissionMaster.mission_turn.ToString();
        }
        if (PlayerNum != null)
        {
            PlayerNum.text = challengeMissionMaster.npc_user_num.ToString() + "人";
        }
        if (ClearText != null)
        {
            ClearText.text = challengeMissionMaster.challenge_mission_description;
            // When the first entry of Clear_condition_value is 1, an extra line is appended under
            // the description.
            if (challengeMissionMaster.Clear_condition_value()[0] == 1)
            {
                ClearText.text += "\n条件達成で即時ミッションクリア";
            }
        }


        // Holds the first saved record that matches both the mission id and the level id; with no
        // match, no star changes.
        cServerConnectManager.cChallengeMissionSaveData clearMission = null;

        //初回報酬
        for (int i = 0; i < cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data.Length; i++)
        {
            if (cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[i].challenge_mission_id == challengeMissionMaster.challenge_mission_id &&
                cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[i].challenge_mission_level_id == challengeMissionMaster.challenge_mission_level_id)
            {
                clearMission = cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[i];
                break;
            }
        }

        if (clearMission != null)
        {
            // Stars are only switched on here, never off, and the three flags read Stars entries 0
            // to 2.
            if (clearMission.clear_condition_flag_1 == 1)
            {
                Stars[0].SafeSetActivate(true);
            }

            if (clearMission.clear_condition_flag_2 == 1)
            {
                Stars[1].SafeSetActivate(true);
            }
            if (clearMission.clear_condition_flag_3 == 1)
            {
                Stars[2].SafeSetActivate(true);
            }
        }

        //追加報酬
        SubMissionText[0].text = challengeMissionMaster.sub_clear_condition_message_1;
        SubMissionText[1].text = challengeMissionMaster.sub_clear_condition_message_2;
        SubMissionText[2].text = challengeMissionMaster.sub_clear_condition_message_3;

        // Slot i of the three sub-mission arrays shows present id i+1 from the master record,
        // looked up through p2.
        int[] p1 = { challengeMissionMaster.sub_clear_reward_present_id_1, challengeMissionMaster.sub_clear_reward_present_id_2, challengeMissionMaster.sub_clear_reward_present_id_3 };
        int[] p2 = { challengeMissionMaster.sub_clear_reward_present_id_1, challengeMissionMaster.sub_clear_reward_present_id_2, challengeMissionMaster.sub_clear_reward_present_id_3 };

        // Exactly three iterations, one per slot, so every SubMission array needs at least three
        // entries. Each iteration turns one present into text and, for most item types, an icon.
        for (int i = 0; i < 3; i++)
        {
            int id = i + 1;
            var p1_cp = cSystem.DatabaseMgr.GetPresentInfo(p2[i]);
            string itemText = string.Empty;

            // Types 1 to 3 look up item_id in the item table, 4 a train card, and 5 an avatar with
            // text only, leaving the icon untouched. Types 6 and 7 use the fixed item ids 14 and
            // 15 regardless of item_id, still taking the quantity from the present. Any other type
            // leaves the text empty.
            switch (p1_cp.item_type)
            {
                case 1:
                    var p1item = cSystem.DatabaseMgr.GetItemInfo(p1_cp.item_id);
                    itemText = p1item.item_name;

                    itemText = itemText + " x" + p1_cp.item_quantity;

                    SubMissionIcon[i].texture = Resources.Load("Texture/Item/item_" + p1item.item_icon) as Texture2D;
                    break;

                case 2:
                    var p2item = cSystem.DatabaseMgr.GetItemInfo(p1_cp.item_id);
                    itemText = p2item.item_name;
                    itemText = itemText + " x" + p1_cp.item_quantity;
                    SubMissionIcon[i].texture = Resources.Load("Texture/Item/item_" + p2item.item_icon) as Texture2D;

                    break;
                case 3:

                    var p3item = cSystem.DatabaseMgr.GetItemInfo(p1_cp.item_id);
                    itemText = p3item.item_name;

                    itemText = itemText + " x" + p1_cp.item_quantity;

                    SubMissionIcon[i].texture = Resources.Load("Texture/Item/item_" + p3item.item_icon) as Texture2D;
                    break;

                case 4:

                    var p1train = cSystem.DatabaseMgr.GetTrainInfo(p1_cp.item_id);
                    itemText = p1train.card_name_kana + p1train.card_name;
                    itemText = itemText + " x" + p1_cp.item_quantity;
                    // Card ids are zero-padded to four digits, so card 7 gives
                    // train_card_icon_0007, and the slot icon's transform is passed to
                    // cGraphicAutoBind.Create.
                    string name = "train_card_icon_" + p1train.card_id.ToString("D4");
                    cGraphicAutoBind img = cGraphicAutoBind.Create(SubMissionIcon[i].transform, "traincard/traincard_icon_list/" + name, name);

                    break;

                case 5:

                    var p1Avatar = cSystem.DatabaseMgr.GetAvatarInfo(p1_cp.item_id);
                    itemText = p1Avatar.avatar_name;
                    itemText = itemText + " x" + p1_cp.item_quantity;

                    break;
                case 6:

                    int itemIdAP = 14;
                    var gemItemData_AP = cSystem.DatabaseMgr.GetItemInfo(itemIdAP);

                    itemText = gemItemData_AP.item_name;
                    itemText = itemText + " x" + p1_cp.item_quantity;

                    SubMissionIcon[i].texture = Resources.Load("Texture/Item/item_" + gemItemData_AP.item_icon) as Texture2D;

                    break;
                case 7:

                    int itemIdKey = 15;
                    var gemItemData_Key = cSystem.DatabaseMgr.GetItemInfo(itemIdKey);

                    itemText = gemItemData_Key.item_name;
                    itemText = itemText + " x" + p1_cp.item_quantity;

                    SubMissionIcon[i].texture = Resources.Load("Texture/Item/item_" + gemItemData_Key.item_icon) as Texture2D;

                    break;

            }

            // Text takes the form "name xN" with N from the present's quantity, for example " x3";
            // slots whose type matched no case get an empty string.
            SubMissionNum[i].text = itemText;
        }
    }

    /// <summary>
    /// Reads indices 1 to 3 of Achieve_check for stamps 0 to 2, so index 0 is ignored and the array
    /// needs at least four entries. For example, {x,1,0,1} turns on stamps 0 and 2; stamps are only
    /// ever switched on.
    /// </summary>
    public void SetStatusUpdate(int[] Achieve_check)
    {
        //進捗状況を更新したら
        for (int i = 0; i < 3; i++)
        {
            if (Achieve_check[i + 1] == 1)
            {
                AchieveStamp[i].SafeSetActivate(true);
            }
        }
    }

    /// <summary>
    /// アイテムテキスト・アイコンのセット.
    /// </summary>
    /// <param name="icon_obj"></param>
    /// <param name="text_obj"></param>
    /// <param name="present_id"></param>
    public void SetContentItemInfo(RawImage icon_obj, Text text_obj, int present_id)
    {
        // Uses the same type mapping as the SetStatus loop, except that a train card (type 4)
        // disables the icon instead of binding a card image.
        var cp = cSystem.DatabaseMgr.GetPresentInfo(present_id);
        string itemText = string.Empty;

        switch (cp.item_type)
        {
            case 1:
                var item = cSystem.DatabaseMgr.GetItemInfo(cp.item_id);
                itemText = item.item_name;

                itemText = itemText + " x" + cp.item_quantity;

                icon_obj.texture = Resources.Load("Texture/Item/item_" + item.item_icon) as Texture2D;
                break;
            case 2:
                var item2 = cSystem.DatabaseMgr.GetItemInfo(cp.item_id);
                itemText = item2.item_name;

                itemText = itemText + " x" + cp.item_quantity;

                icon_obj.texture = Resources.Load("Texture/Item/item_" + item2.item_icon) as Texture2D;
                break;
            case 3:
                var item3 = cSystem.DatabaseMgr.GetItemInfo(cp.item_id);
                itemText = item3.item_name;

                itemText = itemText + " x" + cp.item_quantity;

                icon_obj.texture = Resources.Load("Texture/Item/item_" + item3.item_icon) as Texture2D;
                break;

            case 4:
                var train = cSystem.DatabaseMgr.GetTrainInfo(cp.item_id);
                itemText = train.card_name_kana + train.card_name;
                itemText = itemText + " x" + cp.item_quantity;

                icon_obj.enabled = false;
                break;

            case 5:
                var Avatar = cSystem.DatabaseMgr.GetAvatarInfo(cp.item_id);
                itemText = Avatar.avatar_name;
                itemText = itemText + " x" + cp.item_quantity;

                break;
            case 6:

                int itemIdAP = 14;
                var gemItemData_AP = cSystem.DatabaseMgr.GetItemInfo(itemIdAP);

                itemText = gemItemData_AP.item_name;
                itemText = itemText + " x" + cp.item_quantity;

                icon_obj.texture = Resources.Load("Texture/Item/item_" + gemItemData_AP.item_icon) as Texture2D;

                break;
            case 7:

                int itemIdKey = 15;
                var gemItemData_Key = cSystem.DatabaseMgr.GetItemInfo(itemIdKey);

                itemText = gemItemData_Key.item_name;
                itemText = itemText + " x" + cp.item_quantity;

                icon_obj.texture = Resources.Load("Texture/Item/item_" + gemItemData_Key.item_icon) as Texture2D;

                break;

        }

        // Types that matched no case leave the text empty.
        text_obj.text = itemText;

    }

}
