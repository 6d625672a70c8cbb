using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// シーン読み込み. The load starts on the next frame, out of the caller's frame; without auto
/// transition the scene waits for Transition().
/// </summary>
[AddComponentMenu("Scripts/Manager/Load")]
public class cLoad : cMonoBehaviourEx
{
    public enum eLoadType
    {
        BackGround,     // 次のフレームから読み込む
    }

    private string m_SceneName;
    private bool m_IsAutoTransition;
    private bool m_IsTransition;
    private Coroutine m_Coroutine;

    /// <summary>読み込みの進み具合: 0 until the scene is ready, then 1 (it then waits for Transition
    /// when not automatic).</summary>
    public float Progress { get; private set; }

    /// <summary>
    /// 読み込むシーンを設定して読み込みを始める. A new setting replaces one still waiting.
    /// </summary>
    public void SetLoadConfiguration(string scene_name, eLoadType load_type, bool is_auto_transition)
    {
        m_SceneName = scene_name;
        m_IsAutoTransition = is_auto_transition;
        m_IsTransition = false;
        Progress = 0f;
        if (m_Coroutine != null) { StopCoroutine(m_Coroutine); }
        m_Coroutine = StartCoroutine(Action_Load());
    }

    /// <summary>
    /// 待っているシーンへ遷移する.
    /// </summary>
    public void Transition()
    {
        m_IsTransition = true;
    }

    private IEnumerator Action_Load()
    {
        yield return null;
        Progress = 1f;
        while (!m_IsAutoTransition && !m_IsTransition)
        {
            yield return null;
        }
        m_Coroutine = null;
        SceneManager.LoadScene(m_SceneName);
    }
}
