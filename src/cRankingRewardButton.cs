/*
 * Fills one row of a ranking reward list: Initialize writes the rank range, the reward text and
 * the message into whichever of the three Text fields are set, and leaves out any field that is
 * null; GetRewardName finds the reward's name in cSystem.DatabaseMgr by item type.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ランキング報酬の一行: the rank range, the reward ("name x quantity", named by present type as
/// the sonar rewards are) and the message.
/// </summary>
[AddComponentMenu("Scripts/UI/RankingRewardButton")]
public class cRankingRewardButton : MonoBehaviour
{
    [SerializeField] private Text m_Rank;
    [SerializeField] private Text m_Reward;
    [SerializeField] private Text m_Message;

    public void Initialize(int from_rank, int to_rank, int item_type, int item_id, int item_quantity, string message)
    {
        if (m_Rank != null)
        {
            // Equal bounds give a single rank: 3 and 3 give "3位", while 1 and 10 give "1位～10位".
            m_Rank.text = (from_rank == to_rank) ? from_rank + "位" : from_rank + "位～" + to_rank + "位";
        }
        if (m_Reward != null)
        {
            string name = GetRewardName(item_type, item_id);
            // A null or empty name, from an unknown type or a lookup that returns null, empties
            // the text instead of showing only the quantity.
            m_Reward.text = string.IsNullOrEmpty(name) ? string.Empty : name + " x" + item_quantity;
        }
        if (m_Message != null)
        {
            m_Message.text = message ?? string.Empty;
        }
    }

    private static string GetRewardName(int item_type, int item_id)
    {
        switch (item_type)
        {
        case 1:
        case 2:
        case 3:
            cServerConnectManager.cItemData item = cSystem.DatabaseMgr.GetItemInfo(item_id);
            return item != null ? item.item_name : null;
        case 4:
            cServerConnectManager.cTrainCardData train = cSystem.DatabaseMgr.GetTrainInfo(item_id);
            // The kana reading goes straight before the card name, with no separator.
            return train != null ? train.card_name_kana + train.card_name : null;
        case 5:
            cServerConnectManager.cAvatarData avatar = cSystem.DatabaseMgr.GetAvatarInfo(item_id);
            return avatar != null ? avatar.avatar_name : null;
        case 6:
            // Type 6 ignores item_id and takes its name from item 14.
            cServerConnectManager.cItemData ticket = cSystem.DatabaseMgr.GetItemInfo(14);
            return ticket != null ? ticket.item_name : null;
        case 7:
            cServerConnectManager.cHomeLayoutParts parts = cSystem.DatabaseMgr.GetHomeLayoutParts(item_id);
            return parts != null ? parts.name : null;
        }
        return null;
    }
}
