using System;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Sound = cAudioManager.eSoundType;

/// <summary>The music and sounds: cAudioManager, the music the scenes ask for and the FSMs' sound actions.</summary>
public class AudioTests : System.IDisposable
{
    // The music in play is the game's own static state: each test starts as a new install and leaves none behind.
    public AudioTests() { cSystem.now_bgm_type = cSystem.eBgmType.None; }
    public void Dispose() { cSystem.now_bgm_type = cSystem.eBgmType.None; }

    // A sound prefab as a scene file holds it: an AudioSource with its clip, in a group of the game's mixer.
    static AudioSource Source(string name, string group)
    {
        var source = new GameObject(name).AddComponent<AudioSource>();
        source.clip = new AudioClip();
        source.loop = true;
        source.outputAudioMixerGroup = Resources.Load<AudioMixer>("Audio/Master").FindMatchingGroups(group)[0];
        return source;
    }

    // The game booted, with the player's volumes applied from the saved data (as the System does once it has loaded).
    static void Boot(GameServer server)
    {
        Game.Boot(server);
        Assert.True(GameSystem.Await(() => cSystem.PrefMgr.IsLoadedSaveData, 5));
    }

    // The title's Start (its version text, a scene-file field, given) plays bgm1 from Resources, which gets an id in the
    // first music slot, and moves its FSM on.
    [Fact]
    public void TitleStartPlaysItsMusicAndSendsTransition()
    {
        using (var server = new GameServer())
        {
            Boot(server);
            SceneManager.LoadScene("Title");
            var scene = Object.FindObjectOfType<cSceneTitle>();
            Game.Set(scene, "m_version", new GameObject("version").AddComponent<Text>());
            PlayMakerFSM fsm = Game.Fsm(scene, "TRANSITION");
            Frames.Run(1);                          // its Start

            Assert.NotEqual(cAudioManager.ID_NONE, ((int[])Game.Get(cSystem.AudioMgr, "m_BgmID"))[0]);  // the first music's slot
            Assert.Equal("TRANSITION", fsm.ActiveStateName);
        }
    }

    // The BGM volume sets the mixer's "BGM" level (0..1 onto -80..0 dB) and the music's; the next music cross-fades in
    // over its fade time while the one before fades out.
    [Fact]
    public void MusicCrossFadesAtTheBgmVolume()
    {
        using (var server = new GameServer())
        {
            Boot(server);
            cAudioManager audio = cSystem.AudioMgr;
            audio.SetVolume(Sound.BGM, 0.5f);
            float db;
            Assert.True(Resources.Load<AudioMixer>("Audio/Master").GetFloat("BGM", out db));
            Assert.Equal(-40f, db);

            AudioSource first = Source("bgm_a", "BGM"), second = Source("bgm_b", "BGM");
            audio.PlayBGM(first);
            Assert.Equal(0.5f, first.volume);
            audio.PlayBGM(second, 1f);
            Frames.Run(15);
            Assert.Equal(0.25f, first.volume, 2);
            Assert.Equal(0.25f, second.volume, 2);
            Frames.Run(20);
            Assert.Equal(0f, first.volume, 3);
            Assert.Equal(0.5f, second.volume, 3);
            Assert.True(second.isPlaying);
        }
    }

    // The home music: the init bundle is asked for and its "bgm2" comes back to the caller; asked again, nothing more.
    [Fact]
    public void ChangeSoundLoadsTheMusicFromItsBundleOnce()
    {
        using (var server = new GameServer())
        {
            Boot(server);
            GameSystem.Bundle(server, "scene/s_l_init");
            string path = GameSystem.ResourcePath("scene/s_l_init");
            GameSystem.KnowBundles(server, "scene/s_l_init");
            var caller = GameSystem.NewObserver();
            Func<cSubjectData.cData, bool> loaded = d => d.Command == Library.Common.cnxDefine.eSendType.GetAssetBundle;

            cSystem.ChangeSound(caller, cSystem.eBgmType.Home);
            Assert.True(GameSystem.Await(() => caller.Seen.Any(loaded)));
            Assert.Equal("bgm2", ((GameObject)caller.Seen.First(loaded).Argument[0]).name);
            cSystem.ChangeSound(caller, cSystem.eBgmType.Home);     // the music in play already
            Frames.Run(5);
            Assert.Equal(1, server.Requests.Count(r => r.Path.StartsWith(path)));
            Assert.Single(caller.Seen.Where(loaded));
        }
    }

    // The sound actions as an FSM runs them: a looping sound plays (its id kept in a variable) at the action's volume and
    // stops by that id; the options FSM's slider value sets the SE volume and saves it; mute takes it to 0 and back.
    [Fact]
    public void SoundActionsPlayStopSetAndMuteInTheirFsm()
    {
        using (var server = new GameServer())
        {
            Boot(server);
            PlayMakerFSM options = new GameObject("Options").AddComponent<PlayMakerFSM>();
            options.FsmVariables.GetFsmFloat("SeVolume").Value = 0.25f;
            PlayMakerFSM fsm = new GameObject("Sounds").AddComponent<PlayMakerFSM>();
            FsmInt id = fsm.FsmVariables.GetFsmInt("SoundId");
            fsm.Fsm.AddState("Play", new DORRELOR_PlaySound { playType = DORRELOR_PlaySound.eSoundType.Resources,
                gameObject = new FsmGameObject { Value = Source("se_engine", "SE").gameObject }, assetBundleName = "", assetName = "",
                volume = 0.5f, pitch = 1f, delay = 0f, loop = true, finishedDestroySelf = false, storeResult = id }).AddTransition("STOP", "Stop");
            fsm.Fsm.AddState("Stop", new DORRELOR_StopSound { soundID = id }).AddTransition("VOLUME", "Volume");
            fsm.Fsm.AddState("Volume", new DORRELOR_ChangeVolume { gameObject = new FsmGameObject { Value = options.gameObject }, fsmName = "",
                volume = "SeVolume", soundType = Sound.SE }).AddTransition("MUTE", "Mute");
            fsm.Fsm.AddState("Mute", new DORRELOR_MuteVolume { soundType = Sound.SE, mute = true }).AddTransition("UNMUTE", "Unmute");
            fsm.Fsm.AddState("Unmute", new DORRELOR_MuteVolume { soundType = Sound.SE, mute = false });
            cAudioManager audio = cSystem.AudioMgr;

            Frames.Run(2);
            Assert.NotEqual(cAudioManager.ID_NONE, id.Value);
            Assert.True(audio.IsPlaying(id.Value));
            Assert.Equal(0.5f, audio.GetVolume(id.Value));
            fsm.SendEvent("STOP");
            Assert.False(audio.IsPlaying(id.Value));

            fsm.SendEvent("VOLUME");
            Assert.Equal(0.25f, cSystem.PrefMgr.SaveData.VolumeSE);
            Assert.Equal(0.25f, audio.GetVolume(Sound.SE));
            fsm.SendEvent("MUTE");
            Assert.Equal(0f, audio.GetVolume(Sound.SE));
            fsm.SendEvent("UNMUTE");
            Assert.Equal(0.25f, audio.GetVolume(Sound.SE));
        }
    }

    // A paused sound is kept and plays on when resumed.
    [Fact]
    public void PausedSoundPlaysOnWhenResumed()
    {
        using (var server = new GameServer())
        {
            Boot(server);
            cAudioManager audio = cSystem.AudioMgr;
            int id = audio.Play(Source("se_engine", "SE"));
            audio.Pause(id);
            Frames.Run(3);
            audio.Resume(id);
            Assert.True(audio.IsPlaying(id));
        }
    }

    // With every sound slot taken, music asked for without a fade is refused (no id) and nothing throws.
    [Fact]
    public void MusicAtTheSoundLimitGetsNoId()
    {
        using (var server = new GameServer())
        {
            Boot(server);
            cAudioManager audio = cSystem.AudioMgr;
            for (int i = 0; i < 40 && audio.Play(Source("se_" + i, "SE")) != cAudioManager.ID_NONE; i++) { }
            Assert.Equal(cAudioManager.ID_NONE, audio.PlayBGM(Source("bgm_a", "BGM")));
        }
    }
}
