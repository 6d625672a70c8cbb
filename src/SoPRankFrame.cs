using UnityEngine;

/// <summary>
/// プラチナランクの枠画像 (a ScriptableObject holding one frame sprite per rank).
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObject/Setting/PRankFrame", fileName = "PRankFrame")]
public class SoPRankFrame : ScriptableObject
{
    [SerializeField]
    private Sprite[] m_Frames = new Sprite[0];

    /// <summary>
    /// 保持している画像を手放す: the references are dropped so the sprites can be unloaded with
    /// the unused assets.
    /// </summary>
    public void release()
    {
        m_Frames = new Sprite[0];
    }
}
