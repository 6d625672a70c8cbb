/*
 * Singleton that holds the current cScene, the next scene name, a history of previous scene names
 * and a measured frame rate. Awake finds the starting scene by probing for a GameObject named
 * "Scene" plus each cSceneNameEnum label's file name. LoadScene goes through the "Transition"
 * scene using a cLoad component, while LoadLevel loads a scene directly with SceneManager.
 * LoadPrevLevel pops the history.
 */
using Library.Common;
using Library.DesignPattern;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// シーン切り替えを管理するクラス
/// </summary>
[AddComponentMenu("Scripts/Manager/SceneController")]
public class cSceneController : cSingleton<cSceneController>
{
    /// <summary>
    /// Created lazily by LoadScene; until then Progress reports 1.
    /// </summary>
    private cLoad m_Load = null;
    private float m_Time;
    private int m_Count;
    /// <summary>
    /// Index 0 is the most recent previous scene; entries are added with Insert(0) and removed only
    /// by LoadPrevLevel.
    /// </summary>
    private List<string> m_PrevSceneNameList = new List<string>();

    /// <summary>
    /// 現在シーン
    /// </summary>
    public cScene Scene
    {
        get;
        set;
    }
    /// <summary>
    /// 基本フレームレート　※FPSを切り替えても処理に使いたい時はこいつを見てください
    /// </summary>
    public int BaseFps
    {
        get;
        private set;
    }
    /// <summary>
    /// 現在のフレームレート
    /// </summary>
    public int Fps
    {
        get;
        private set;
    }
    /// <summary>
    /// 前シーンの名前
    /// </summary>
    public string PrevSceneName
    {
        get
        {
            return m_PrevSceneNameList != null && m_PrevSceneNameList.Count > 0 ? m_PrevSceneNameList[0] : null;
        }
    }
    /// <summary>
    /// 次シーンの名前
    /// </summary>
    public string NextSceneName
    {
        get;
        set;
    }
    /// <summary>
    /// シーン遷移の読み込み状態
    /// </summary>
    public float Progress
    {
        get
        {
            return m_Load != null ? m_Load.Progress : 1;
        }
    }

    /// <summary>
    /// ホワイトアウトフラグ
    /// </summary>
    public bool WhiteTransitionFlag
    {
        get;
        set;
    }

    private void Awake()
    {
        NextSceneName = "Logo";

        if (Scene == null)
        {
            // Casts each index 0..n-1 to the enum, which relies on cSceneNameEnum values being
            // contiguous from zero.
            int size = Enum.GetNames(typeof(cSceneNameEnum)).Length;

            for (int i = 0; i < size; i++)
            {
                string name = LabeledEnumAttribute.GetLabel((cSceneNameEnum)i);
                // Path.GetFileNameWithoutExtension strips directories and extension, so a label
                // like "Scenes/Title.unity" becomes "Title" and the object searched is
                // "SceneTitle".
                name = Path.GetFileNameWithoutExtension(name);
                
                string sceneName = "Scene" + name;
                
                GameObject obj = GameObject.Find(sceneName);
                if (obj == null) { continue; }
                
                Scene = obj.GetComponent<cScene>();
                NextSceneName = name;
                // The starting scene is pushed onto the history, so PrevSceneName initially names
                // the scene already running.
                m_PrevSceneNameList.Insert(0, NextSceneName);

                break;
            }
        }

        if (Scene == null)
        {
            Debug.LogWarning("cSceneController.Start => 初期シーンがnullです。");
        }
    }

    protected virtual void Start()
    {
        //フレームレートを設定
        SetFrameRate(cnxDefine.DEFAULT_FPS);

        //vsyncを切る
        QualitySettings.vSyncCount = 0;
    }

    protected virtual void Update()
    {
        //計算して今は60FPSを維持できているかを調べる
        m_Count++;
        // Counts frames until accumulated time reaches one second; subtracting 1 keeps the
        // remainder. Example: 60 frames summing to 1.02 s gives Fps 60 and m_Time 0.02.
        if ((m_Time += Time.deltaTime) >= 1.0f)
        {
            Fps = m_Count;
            m_Time -= 1.0f;
            m_Count = 0;
        }
    }

    public void LoadScene(string name, bool is_auto_transition = true, bool is_register_prev_scene = true, bool same_scene = false)
    {
        iTween.Stop();

        string tmpName = name;

        // Loads through "Transition" when the target differs from NextSceneName and the current
        // scene is not a cSceneTransition, or when same_scene forces it. Otherwise the target
        // itself is loaded. History is pushed only on the Transition route.
        if ((NextSceneName != name && !(Scene is cSceneTransition)) || same_scene)
        {
            tmpName = "Transition";
            if (is_register_prev_scene)
            {
                m_PrevSceneNameList.Insert(0, NextSceneName);
            }
        }

        NextSceneName = name;
        
        cSystem.ResetManager();

        m_Load = GetComponent<cLoad>();
        
        if (!m_Load)
        {
            m_Load = gameObject.AddComponent<cLoad>();
        }
        
        m_Load.SetLoadConfiguration(tmpName, cLoad.eLoadType.BackGround, is_auto_transition);
    }

    /// <summary>
    /// 遷移開始
    /// </summary>
    public void Transition()
    {
        if(m_Load)
        {
            m_Load.Transition();
        }
    }

    /// <summary>
    /// Pushes history unless told not to, resets the map-loading flags, then replaces all loaded
    /// scenes with name.
    /// </summary>
    public void LoadLevel(string name, bool is_register_prev_scene = true)
    {
        if (is_register_prev_scene)
        {
            m_PrevSceneNameList.Insert(0, NextSceneName);
        }

        NextSceneName = name;

        //--------------------
        //読み込み前に情報をリセットしてください

        //マップの読み込み完了の情報を初期化
        cSystem.EditMapCameraMgr.m_finish_loading_map = true;
        cSystem.EditMapCameraMgr.m_finish_loading_map_delcount = 0;
        
        //シーンを読み込み
        SceneManager.LoadScene(name, LoadSceneMode.Single);
    }

    /// <summary>
    /// 一つ前のレベルに戻る
    /// </summary>
    public void LoadPrevLevel()
    {
        if (string.IsNullOrEmpty(PrevSceneName)) { return; }

        LoadLevel(PrevSceneName, false);

        // PrevSceneName is read before LoadLevel, and LoadLevel with false does not push, so this
        // removes exactly the entry just loaded.
        m_PrevSceneNameList.RemoveAt(0);
    }

    /// <summary>
    /// フレームレート設定
    /// 引数を-1にすることで、PCのディスプレイのリフレッシュレートと同じくらいにフレームレートが指定される。
    /// </summary>
    /// <param name="rate">フレームレート</param>
    public void SetFrameRate(int rate)
    {
        // The rate is applied as-is to BaseFps, Fps and Application.targetFrameRate.
        int result = rate;

        BaseFps = result;

        Fps = result;
        Application.targetFrameRate = result;

        Debug.Log("[INFO] FPS : " + Fps);
    }

    /// <summary>
    /// シーン取得
    /// </summary>
    /// <typeparam name="Type"></typeparam>
    /// <returns></returns>
    public Type GetScene<Type>() where Type : cScene
    {
        // Returns null when no scene is set or the current scene is not of the requested type.
        if (Scene is Type)
        {
            return Scene as Type;
        }

        return null;
    }
}
