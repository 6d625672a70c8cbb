/*
 * Fills one event mission popup from a server mission record with its explanation text, point
 * reward and id, then a character-specific heart image and two tint colours chosen by the
 * character index. SetClear separately shows or hides the cleared marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class cEventMissionPopup : cMonoBehaviourEx
{
    /// <summary>
    /// テキスト
    /// </summary>
    [Header("ゲームオブジェクト")]
    [SerializeField]
    public Text ClearText;
    [SerializeField]
    public Text GetScoreText;
    [SerializeField]
    public GameObject CharaImage;
    [SerializeField]
    public GameObject IconImage;
    [SerializeField]
    public GameObject ClearImage;
    [SerializeField]
    public GameObject BgImage;

    public int MissionId;

    /// <summary>
    /// The text fields are skipped when unassigned, but CharaImage, BgImage and IconImage are used
    /// without checks. chara_idx selects a row in both colour tables, so only 0 to 2 work and other
    /// values throw IndexOutOfRangeException.
    /// </summary>
    public void SetStatus(cServerConnectManager.cEventMissions eventMission, int chara_idx)
    {
        if (ClearText != null)
        {
            ClearText.text = eventMission.mission_explain;
        }
        if (GetScoreText != null)
        {
            GetScoreText.text = eventMission.clear_point.ToString();
        }
        MissionId = eventMission.id;

        string asset_name = string.Empty;
        string bundle_name = string.Empty;
        bundle_name = "maingame/ev_hart_img";
        asset_name = "ev_hart_" + chara_idx;

        var graph = CharaImage.GetComponent<cGraphicAutoBind>();
        // Keeps the existing binder when it already points at the same bundle and asset, so
        // repeated calls for the same character do not create a new one.
        if(!graph || graph.AssetBundleName != bundle_name || graph.AssetName != asset_name)
        {
            graph = cGraphicAutoBind.Create(CharaImage, bundle_name, asset_name, null, true);
        }
        graph.OnLoadFinished = () =>
        {
            var image = CharaImage.GetComponent<UnityEngine.UI.Graphic>();
        };

        float[,] rgbs = new float[3, 3] {
            { 255f, 201f, 225f },
            { 201f, 252f, 255f },
            { 255f, 222f, 176f },
        };

        // Channels are stored as 0 to 255 and scaled to Unity's 0 to 1 range, so for chara_idx 1
        // the background becomes about (0.79, 0.99, 1.0) and fully opaque.
        var color_set = new Color((float)rgbs[chara_idx, 0] / 255,
                                   (float)rgbs[chara_idx, 1] / 255,
                                   (float)rgbs[chara_idx, 2] / 255,
                                   1.0f);
        BgImage.GetComponent<Graphic>().color = color_set;

        float[,] rgbs2 = new float[3, 3] {
            { 255f, 93f, 144f },
            { 43f, 188f, 255f },
            { 255f, 119f, 47f },
        };

        var color_set2 = new Color((float)rgbs2[chara_idx, 0] / 255,
                                    (float)rgbs2[chara_idx, 1] / 255,
                                    (float)rgbs2[chara_idx, 2] / 255,
                                    1.0f);
        IconImage.GetComponent<Graphic>().color = color_set2;
    }

    public void SetClear(bool clear_flag){
        if (clear_flag)
        {
            ClearImage.SafeSetActivate(true);
        }
        else
        {
            ClearImage.SafeSetActivate(false);
        }

    }
}
