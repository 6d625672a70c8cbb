/*
 * Binds the rows of a title list to ListData. Each row shown is recorded with the index it
 * displays, filled with its title's name from the database, and wired to a button that stores that
 * entry's master and user IDs as the selection. ReUpdate rebinds all recorded rows after ListData
 * changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 称号リストの制御: one row per ListData entry, showing the title name; pressing a row's button
/// selects that entry.
/// </summary>
[AddComponentMenu("Scripts/Behaviour/Object/ItemController/ItemController TitleHonorList")]
public class cItemControllerTitleHonorList : cItemControllerLimited
{
    /// <summary>
    /// Maps each row object to the index it last showed, so ReUpdate can redraw rows itself.
    /// Entries for destroyed rows remain but are skipped.
    /// </summary>
    private readonly Dictionary<GameObject, int> m_ItemIndex = new Dictionary<GameObject, int>();

    /// <summary>表示する称号 (受信した title_data).</summary>
    public cServerConnectManager.cTitleHonorListData[] ListData { get; set; }

    /// <summary>選択中の称号マスタID (master_title_id).</summary>
    public int SelectedTitleHonorID { get; private set; }

    /// <summary>選択中のユーザー称号ID (id).</summary>
    public int SelectedUserTitleHonorID { get; private set; }

    /// <summary>
    /// ListData を表示し直す: the limit becomes the entry count and every row is bound again.
    /// </summary>
    public void ReUpdate()
    {
        // The limit is at least 1. Null or empty ListData gives 1, and that row is then hidden
        // because index 0 is out of range.
        LimitCount = Mathf.Max(1, ListData != null ? ListData.Length : 0);
        if (IsSetup) { OnPostSetupItems(); }
        // Iterating a copy lets OnUpdateItem write into m_ItemIndex while the loop runs.
        foreach (KeyValuePair<GameObject, int> pair in new List<KeyValuePair<GameObject, int>>(m_ItemIndex))
        {
            // Unity's bool conversion is false for destroyed rows, so those are skipped.
            if (pair.Key) { OnUpdateItem(pair.Value, pair.Key); }
        }
    }

    public override void OnUpdateItem(int itemCount, GameObject obj)
    {
        m_ItemIndex[obj] = itemCount;
        // Any index outside ListData hides the row and leaves its old text and button as they
        // were.
        bool has_data = ListData != null && itemCount >= 0 && itemCount < ListData.Length;
        obj.SafeSetActivate(has_data);
        if (!has_data) { return; }

        cServerConnectManager.cTitleHonorListData data = ListData[itemCount];
        cServerConnectManager.cTitleHonorData master = cSystem.DatabaseMgr.GetTitleHonorData(data.master_title_id);
        Text label = obj.GetComponentInChildren<Text>();
        if (label != null)
        {
            // A missing master entry shows an empty name instead of throwing.
            label.text = (master != null) ? master.name : string.Empty;
        }
        Button button = obj.GetComponentInChildren<Button>();
        if (button != null)
        {
            // Clearing first keeps a reused row from also selecting the entry it showed before.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => Select(data));
        }
    }

    private void Select(cServerConnectManager.cTitleHonorListData data)
    {
        SelectedTitleHonorID = data.master_title_id;
        SelectedUserTitleHonorID = data.id;
    }
}
