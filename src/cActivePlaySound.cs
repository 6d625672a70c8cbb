/*
 * Plays a sound through the shared audio manager every time its GameObject is enabled. When
 * m_UseData is set, or the sound name is already registered, Play starts the sound at once and
 * applies pitch, loop and volume to the returned m_SoundId. Otherwise Play asks the asset bundle
 * manager to load the bundle, and Notify finishes the job when that manager reports
 * GetAssetBundle. Notify also destroys the GameObject on ReleaseSound when IsFinishedDestroy is
 * set.
 */
using UnityEngine;
using Library.Common;

/// <summary>
/// アクティブ再生音
/// </summary>
[DisallowMultipleComponent]
[AddComponentMenu("Scripts/Behaviour/Common/ActivePlaySound")]
public sealed class cActivePlaySound : cUiSound {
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
        // The new value is also pushed to the audio manager for m_SoundId, so it affects the sound
        // started last, not only later plays.
        set {
            m_Loop = value;

            // ループ設定
            cSystem.AudioMgr.SetLoop(m_SoundId, m_Loop);
        }
    }

    /// <summary>
    /// Only stores the flag; nothing reaches the audio manager until the next Play or load
    /// completion applies it.
    /// </summary>
    public bool IsRegisterLoop {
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
	/// Play runs on every enable, so disabling and re-enabling the object starts the sound again.
	/// </summary>
	public void OnEnable() {
		Play();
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
            // When the database has no entry for m_AssetBundleName, nothing is loaded, nothing
            // plays and no play event is raised.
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
                // Every message in the batch is checked, and only GetAssetBundle entries are acted
                // on; each one that carries a usable AudioSource starts another playback.
                for (int i = 0; i < subject.SubjectData.Count(); i++) {
                    // 取得の場合は、返却情報から取得したものをセットする
                    Library.Common.cnxDefine.eSendType lCommand = subject.SubjectData[i].Command;
                    switch (lCommand) {
                        case Library.Common.cnxDefine.eSendType.GetAssetBundle:
                            object lReturn = subject.SubjectData[i].Argument[0];
                            // Argument[0] holds the loaded object; anything that is not a
                            // GameObject with an AudioSource is ignored.
                            if (lReturn != null && lReturn is GameObject) {
                                GameObject lObj = lReturn as GameObject;
                                if (lObj.GetComponent<AudioSource>() != null) {
                                    AudioSource lAudioSource = lObj.GetComponent<AudioSource>();
                                    // Sources whose name starts with "bgm" are neither registered
                                    // nor played here, so a loaded source named "bgm01" leads to
                                    // no sound and no play event.
                                    if (!lAudioSource.name.StartsWith("bgm")) {
                                        // Registering first lets the following name-based Play
                                        // find the sound, the same route Play takes for sounds
                                        // that are already registered.
                                        cSystem.AudioMgr.RegisterDirect(lAudioSource);

                                        // 再生
                                        m_SoundId = m_UseData ? cSystem.AudioMgr.Play(this, cSystem.PrefabFty.Create<AudioSource>(m_SoundData), m_Delay) : cSystem.AudioMgr.Play(this, m_SoundName, m_Delay);

                                        // ピッチ設定
                                        cSystem.AudioMgr.SetPitch(m_SoundId, m_Pitch);
                                        // ループ設定
                                        cSystem.AudioMgr.SetLoop(m_SoundId, m_Loop);
                                        // ボリューム設定
                                        cSystem.AudioMgr.SetVolume(m_SoundId, m_Volume);

                                        // 再生コール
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
                        // A ReleaseSound message from the audio manager destroys the whole
                        // GameObject, but only if IsFinishedDestroy was set beforehand.
                        case Library.Common.cnxDefine.eSendType.ReleaseSound:
                            if (IsFinishedDestroy) {
                                Destroy(this.gameObject);
                            }
                            break;
                    }
                }
            }
        }

        // The base handler runs after the checks above on every call, and its result is what
        // Notify returns.
        return base.Notify(subject);
    }
}
