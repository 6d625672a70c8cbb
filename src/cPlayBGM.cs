/*
 * Starts background music through the audio manager's BGM call, from a prefab-built AudioSource
 * when m_UseData is set or by name otherwise, then applies pitch and volume.
 */
using UnityEngine;
using Library.Common;

/// <summary>
/// BGM再生音
/// </summary>
[DisallowMultipleComponent]
[AddComponentMenu("Scripts/Behaviour/Common/PlayBGM")]
public sealed class cPlayBGM : cUiSound {
    [SerializeField, Range(0f, 10f)]
    private float m_FadeTime = 0.5f;

    public float FadeTime {
        get {
            return m_FadeTime;
        }
        set {
            // Only the lower bound is enforced here: -1 becomes 0, but 20 stays 20 despite the
            // Inspector range.
            m_FadeTime = Mathf.Max(0f, value);
        }
    }

    /// <summary>
    /// Loop is forced on regardless of any setting, and 0f is passed as the third PlayBGM argument.
    /// </summary>
    public override void Play() {
        // ループは常にON
        m_SoundId = m_UseData ? cSystem.AudioMgr.PlayBGM(cSystem.PrefabFty.Create<AudioSource>(m_SoundData), m_Delay, 0f) : cSystem.AudioMgr.PlayBGM(m_SoundName, m_Delay, 0f);

        // ピッチ設定
        cSystem.AudioMgr.SetPitch(m_SoundId, m_Pitch);
        // ループ設定
        cSystem.AudioMgr.SetLoop(m_SoundId, true);
        // ボリューム設定
        cSystem.AudioMgr.SetVolume(m_SoundId, m_Volume);

        // 再生イベントコール
        CallPlayEvent();
    }
}
