/*
 * Resolves localization keys to text for the current Language and pushes the result to
 * cLocalizeItem observers. InitDefineData loads Japanese and English strings per key once.
 * Localize looks a key up, caches the result with the asking item and notifies that item. Reflesh
 * later drops each cached entry and runs Localize again for every stored observer, so the items
 * pick up a changed Language.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CielaSpike;
using Library.Common;
using Library.DesignPattern;

/// <summary>
/// ローカライズマネージャークラス.
/// </summary>
[AddComponentMenu("Scripts/Manager/LocalizeManager")]
public class cLocalizeManager : cSingleton<cLocalizeManager>
{
    /// <summary>
    /// One cache entry per key: the text last resolved for it and every item that asked for it,
    /// which Action_ReLocalize notifies again.
    /// </summary>
    public sealed class cLocalizeCacheInfo
    {
        /// <summary>
        /// Gets or sets the localized data.
        /// </summary>
        public string LocalizedData { get; set; }

        /// <summary>
        /// Gets or sets the observers.
        /// </summary>
        public List<cLocalizeItem> Observers { get; set; }
    }

    private sealed class cLocalizeDataInfo
    {
        /// <summary>
        /// Gets the japanese.
        /// </summary>
        public string Japanese { get; private set; }

        /// <summary>
        /// Gets the english.
        /// </summary>
        public string English { get; private set; }
    }

    /// <summary>
    /// Gets or sets the language.
    /// </summary>
    public UnityEngine.SystemLanguage Language { private get; set; }

    /// <summary>
    /// 定義データが初期化済みか
    /// </summary>
    private bool m_IsDefineInit;

    /// <summary>
    /// 英語のフッター
    /// </summary>
    private readonly string ENGLISH_FOOTER = "_en";

    /// <summary>
    /// 定義データ.
    /// </summary>
    Dictionary<string, Hashtable> m_DefineData = new Dictionary<string, Hashtable>();

    /// <summary>
    /// 一度取得したデータをキャッシュ.
    /// </summary>
    Dictionary<string, cLocalizeCacheInfo> m_LocalizedCache = new Dictionary<string, cLocalizeCacheInfo>();

    /// <summary>
    /// 再読み込み処理のスレッドハンドル.
    /// </summary>
    private int m_ThreadHandle = -1;

    /// <summary>
    /// ローカライズの定義データを初期化する.
    /// </summary>
    public void InitDefineData(cExcelData_Localize data)
    {
        // Without a thread manager the table stays empty, so each Text lookup falls back to the
        // key itself.
        if (cSystem.ThreadMgr == null)
            return;

        this.Action_ConvertDefineData(data);
    }

    /// <summary>
    /// Localizeの定義情報を取得する.
    /// </summary>
    public void Localize(cLocalizeItem obs, string property)
    {
        // ローカライズされた文字
        string localized = property;

        // キャッシュ済みの場合はキャッシュしている情報を流用する
        if (!m_LocalizedCache.ContainsKey(property))
        {
            // 指定されたプロパティが強制プロパティのとき.
            if (obs is cLocalizeItemGraphicBinder)
            {
                // 日本語以外の場合
                if (this.Language != UnityEngine.SystemLanguage.Japanese)
                {
                    // 専用の文字コードに変更する.
                    System.Text.StringBuilder sb = new System.Text.StringBuilder(localized);
                    // Image keys are never looked up in the table; for every language other than
                    // Japanese the suffix is appended, so "title" becomes "title_en" for English
                    // and French alike.
                    sb.Append(this.ENGLISH_FOOTER);

                    localized = sb.ToString();
                }

                // オブザーバ登録
                this.RegisterObserver(obs, property, localized);
            }
            // 指定されたプロパティが「Text」のとき
            else if (obs is cLocalizeItemText)
            {
                // 定義ファイルが存在してかつキーと言語コードが指定されている場合
                if (m_DefineData != null && m_DefineData.ContainsKey(property) && m_DefineData[property].ContainsKey(Language) == true)
                {
                    // ローカライズされた文字を取得
                    localized = m_DefineData[property][Language].ToString();

                    // オブザーバ登録
                    RegisterObserver(obs, property, localized);
                }
            }
        }
        else
        {
            // A cached entry is reused even if Language has changed since; only Reflesh clears it.
            localized = m_LocalizedCache[property].LocalizedData;
        }

        // 通知
        m_pSubjectData.Clear();
        // One Success entry carries the text and obs.Notify reads it. A key missing from the table
        // still notifies, with the key itself as the text, and nothing is cached.
        m_pSubjectData.Add(cnxDefine.eSendType.Success, new object[] { localized });
        obs.Notify(this);
    }

    /// <summary>
    /// Returns the table text without caching it, the cached text if present, or an empty string
    /// when the key is in neither.
    /// </summary>
    public string Localize(string property)
    {
        if (!m_LocalizedCache.ContainsKey(property))
        {
            // 定義ファイルが存在してかつキーと言語コードが指定されている場合
            if (m_DefineData != null && m_DefineData.ContainsKey(property) && m_DefineData[property].ContainsKey(Language))
            {
                // ローカライズされた文字を取得
                return m_DefineData[property][Language].ToString();
            }
        }
        // キャッシュデータが存在する場合.
        else if (m_LocalizedCache.ContainsKey(property))
        {
            return m_LocalizedCache[property].LocalizedData;
        }

        return string.Empty;
    }

    /// <summary>
    /// 再描画.
    /// </summary>
    public void Reflesh()
    {
        if (cSystem.ThreadMgr == null)
            return;

        // Stops the pass started by the previous call, by its stored handle, before starting a new
        // one.
        cSystem.ThreadMgr.Stop(this.m_ThreadHandle);
        this.m_ThreadHandle = cSystem.ThreadMgr.Play(this.Action_ReLocalize());
    }

    /// <summary>
    /// キャッシュにオブザーバーとローカライズされた文字を登録します
    /// </summary>
    private void RegisterObserver(cLocalizeItem obs, string property, string localized)
    {
        // The entry is created on first use; later calls overwrite the text and add the observer
        // only if it isn't listed, so a pass notifies each item once per key.
        if (m_LocalizedCache.ContainsKey(property) == false)
        {
            m_LocalizedCache.Add(property, new cLocalizeCacheInfo() { Observers = new List<cLocalizeItem>() });
        }

        m_LocalizedCache[property].LocalizedData = localized;

        if (!m_LocalizedCache[property].Observers.Contains(obs))
        {
            m_LocalizedCache[property].Observers.Add(obs); //　オブザーバー格納
        }
    }


    /// <summary>
    /// 定義ファイルからデータ登録する
    /// </summary>
    private void Action_ConvertDefineData(cExcelData_Localize data)
    {
        if (data != null)
        {
            // 未初期化の場合
            if (!m_IsDefineInit)
            {
                // 各言語の情報を定義ファイルから格納している
                foreach (cExcelData_Localize.Param sdLocalizeData in data.param)
                {
                    Hashtable language = new Hashtable();
                    language.Add(UnityEngine.SystemLanguage.Japanese, sdLocalizeData.jp);
                    language.Add(UnityEngine.SystemLanguage.English, sdLocalizeData.us);

                    // A property repeated in the data makes Dictionary.Add throw.
                    m_DefineData.Add(sdLocalizeData.property, language);
                }
            }
        }

        // Set even when data is null or the table is already filled, so only the first call can
        // load rows.
        m_IsDefineInit = true;
    }

    private IEnumerator Action_ReLocalize()
    {
        // The cache is copied on the Unity main thread so the loop below can remove entries while
        // walking the copy.
        yield return Ninja.JumpToUnity;
        List<KeyValuePair<string, cLocalizeCacheInfo>> infos = new List<KeyValuePair<string, cLocalizeCacheInfo>>();
        if (m_LocalizedCache != null)
        {
            infos.AddRange(m_LocalizedCache);
        }
        yield return Ninja.JumpBack;

        foreach (KeyValuePair<string, cLocalizeCacheInfo> info in infos)
        {
            // Removing the entry first sends Localize down the uncached path, which resolves
            // against the current Language and registers the observer in a new entry.
            yield return Ninja.JumpToUnity;
            m_LocalizedCache.Remove(info.Key);
            foreach (var obs in info.Value.Observers)
            {
                this.Localize(obs, info.Key);
            }
            yield return Ninja.JumpBack;
        }
    }
}
