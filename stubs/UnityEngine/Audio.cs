// Stand-in for Unity's UnityEngine.AudioSource, AudioListener and UnityEngine.Audio.AudioMixer, AudioMixerGroup,
// AudioMixerSnapshot (the engine is not here; no sound is played); only what src/ calls.
// A source counts as playing from Play until its clip's length has passed (at its pitch), or until Stop; loops play on.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        bool m_Playing, m_Paused;
        float m_Start, m_PausedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        float Now { get { return m_Paused ? m_PausedAt : Time.unscaledTime; } }
        float Length { get { return clip != null ? clip.length : 0f; } }

        public float time
        {
            get
            {
                if (!m_Playing) return 0f;
                float t = (Now - m_Start) * pitch;
                return loop && Length > 0f ? t % Length : Mathf.Min(t, Length);
            }
        }
        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Paused || clip == null) return false;
                if (loop) return true;
                if ((Now - m_Start) * pitch >= Length) m_Playing = false;
                return m_Playing;
            }
        }

        public void Play() { m_Playing = clip != null; m_Paused = false; m_Start = Time.unscaledTime; }
        public void PlayDelayed(float delay) { Play(); m_Start += delay; }
        public void Stop() { m_Playing = false; m_Paused = false; }
        public void Pause() { if (m_Playing && !m_Paused) { m_PausedAt = Time.unscaledTime; m_Paused = true; } }
        public void UnPause() { if (m_Paused) { m_Start += Time.unscaledTime - m_PausedAt; m_Paused = false; } }
    }

    public sealed class AudioListener : Behaviour { }
}

namespace UnityEngine.Audio
{
    // A mixer without its asset: exposed parameters keep the values set on them; groups and snapshots
    // are found by name (one placeholder per name). Snapshot transitions blend what is heard, and nothing is heard here.
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Values = new Dictionary<string, float>();
        readonly HashSet<string> m_Known = new HashSet<string>();
        readonly Dictionary<string, AudioMixerGroup> m_Groups = new Dictionary<string, AudioMixerGroup>();
        readonly Dictionary<string, AudioMixerSnapshot> m_Snapshots = new Dictionary<string, AudioMixerSnapshot>();

        public bool SetFloat(string name, float value) { m_Values[name] = value; m_Known.Add(name); return true; }
        public bool GetFloat(string name, out float value)
        {
            if (!m_Known.Contains(name)) { value = 0f; return false; }
            if (!m_Values.TryGetValue(name, out value)) value = 0f;
            return true;
        }
        public bool ClearFloat(string name) { m_Values.Remove(name); return m_Known.Contains(name); }

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            if (subPath == null) return new AudioMixerGroup[0];
            AudioMixerGroup g;
            if (!m_Groups.TryGetValue(subPath, out g) || !g)
                m_Groups[subPath] = g = new AudioMixerGroup { name = subPath.Substring(subPath.LastIndexOf('/') + 1) };
            return new[] { g };
        }
        public AudioMixerSnapshot FindSnapshot(string name)
        {
            if (name == null) return null;
            AudioMixerSnapshot s;
            if (!m_Snapshots.TryGetValue(name, out s) || !s)
                m_Snapshots[name] = s = new AudioMixerSnapshot { name = name };
            return s;
        }
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach) { }
    }

    public class AudioMixerGroup : Object { }

    public class AudioMixerSnapshot : Object
    {
        public void TransitionTo(float timeToReach) { }
    }
}
