/*
 * Plays a sound through the shared audio manager when Play is called; unlike an auto-playing
 * variant, nothing here starts it on enable. Sounds that are registered, or built from
 * m_SoundData, start at once with pitch, loop and volume applied to m_SoundId. Otherwise a bundle
 * load is requested, and Notify registers the loaded AudioSource and plays it when the asset
 * bundle manager reports back. A ReleaseSound message can destroy the GameObject when
 * IsFinishedDestroy is set.
 */
using UnityEngine;
using Library.Common;

/// <summary>
/// 再生音
/// </summary>
[DisallowMultipleComponent]
[AddComponentMenu("Scripts/Behaviour/Common/PlaySound")]
public sealed class cPlaySound : cUiSound {
    /// <summary>
    /// ループ
    /// </summary>
    [SerializeField]
    private bool m_Loop = false;

    /// <summary>
    /// ループ設定
    /// </summary>
    public bool IsLoop {
        get {
            return m_Loop;
        }
        // Besides storing the flag, this changes looping on the sound identified by m_SoundId,
        // i.e. the last one started.
        set {
            m_Loop = value;

            // ループ設定
            cSystem.AudioMgr.SetLoop(m_SoundId, m_Loop);
        }
    }

    /// <summary>
    /// ループ
    /// </summary>
    public bool IsRegisterLoop {
        // Stores the flag only; it is applied by the next Play or load completion, not to a sound
        // already playing.
        set {
            m_Loop = value;
        }
    }

    /// <summary>
    /// 再生終了時削除フラグ
    /// </summary>
    public bool IsFinishedDestroy {
        private get;
        set;
    }

    /// <summary>
    /// 再生
    /// </summary>
    public override void Play() {
        // 既に登録されているかの確認
        if (m_UseData || (!m_UseData && cSystem.AudioMgr.IsRegister(m_SoundName))) {
            // 登録あり

            // 登録済み音は再生だけ（ロードの必要なし）
            m_SoundId = m_UseData ? cSystem.AudioMgr.Play(this, cSystem.PrefabFty.Create<AudioSource>(m_SoundData), m_Delay) : cSystem.AudioMgr.Play(this, m_SoundName, m_Delay);

            // ピッチ設定
            cSystem.AudioMgr.SetPitch(m_SoundId, m_Pitch);
            // ループ設定
            cSystem.AudioMgr.SetLoop(m_SoundId, m_Loop);
            // ボリューム設定
            cSystem.AudioMgr.SetVolume(m_SoundId, m_Volume);

            // 再生イベントコール
            CallPlayEvent();
        } else {
            // 登録なし

            // AssetBundle情報を取得する
            cDatabaseManager.cAssetBundleDataInfo lAssetBundleData = cSystem.DatabaseMgr.GetAssetBundleInfo(m_AssetBundleName);
            // A missing database entry ends Play silently, with no load request and no play event.
            if (lAssetBundleData != null) {
                cAssetBundleManager.tagRequestConfig lConfig = cAssetBundleManager.tagRequestConfig.Create(lAssetBundleData.Hash, lAssetBundleData.CRC);
                lConfig.Interrupt = cAssetBundleManager.eInterruptMode.NextConnect;
                // AssetBundleを読み込む
                cSystem.AssetBundleMgr.RequestLoad<GameObject>(this, m_AssetBundleName, m_SoundName, lConfig);
            }
        }
    }

    // 処理
    public override bool Notify(cMonoBehaviourEx subject) {
        // nullかメッセージが設定されていない時は処理しない
        if (subject && subject.SubjectData != null) {
            // 監視情報
            if (subject is cAssetBundleManager) {
                // Every message in the batch is scanned; only GetAssetBundle entries matter, and
                // each valid AudioSource among them triggers its own playback.
                for (int i = 0; i < subject.SubjectData.Count(); i++) {
                    // 取得の場合は、返却情報から取得したものをセットする
                    Library.Common.cnxDefine.eSendType lCommand = subject.SubjectData[i].Command;
                    switch (lCommand) {
                        case Library.Common.cnxDefine.eSendType.GetAssetBundle:
                            object lReturn = subject.SubjectData[i].Argument[0];
                            // The loaded object is read from Argument[0]; non-GameObjects and
                            // objects without an AudioSource are skipped.
                            if (lReturn != null && lReturn is GameObject) {
                                GameObject lObj = lReturn as GameObject;
                                if (lObj.GetComponent<AudioSource>() != null) {
                                    AudioSource lAudioSource = lObj.GetComponent<AudioSource>();
                                    // Names beginning with "bgm" are left unregistered and
                                    // unplayed, so such a load ends without sound or play event.
                                    if (!lAudioSource.name.StartsWith("bgm")) {
                                        // Registration comes before Play so that playing by
                                        // m_SoundName succeeds the same way as for already
                                        // registered sounds.
                                        cSystem.AudioMgr.RegisterDirect(lAudioSource);

                                        // 再生
                                        m_SoundId = m_UseData ? cSystem.AudioMgr.Play(this, cSystem.PrefabFty.Create<AudioSource>(m_SoundData), m_Delay) : cSystem.AudioMgr.Play(this, m_SoundName, m_Delay);

                                        // ピッチ設定
                                        cSystem.AudioMgr.SetPitch(m_SoundId, m_Pitch);
                                        // ループ設定
                                        cSystem.AudioMgr.SetLoop(m_SoundId, m_Loop);
                                        // ボリューム設定
                                        cSystem.AudioMgr.SetVolume(m_SoundId, m_Volume);

                                        // 再生イベントコール
                                        CallPlayEvent();
                                    }
                                }
                            }
                            break;
                    }
                }
            } else if (subject is cAudioManager) {
                for (int lLoop = 0; lLoop < subject.SubjectData.Count(); lLoop++) {
                    // 取得の場合は、返却情報から取得したものをセットする
                    Library.Common.cnxDefine.eSendType lCommand = subject.SubjectData[lLoop].Command;
                    switch (lCommand) {
                        // On ReleaseSound from the audio manager, the GameObject is destroyed only
                        // if IsFinishedDestroy is true.
                        case Library.Common.cnxDefine.eSendType.ReleaseSound:
                            if (IsFinishedDestroy) {
                                Destroy(this.gameObject);
                            }
                            break;
                    }
                }
            }
        }

        // The base Notify always runs last, and its result is returned unchanged.
        return base.Notify(subject);
    }
}
