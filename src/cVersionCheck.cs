using UnityEngine;

/// <summary>
/// バージョン比較. Versions are dot-separated numbers ("1.1.8"); a missing part counts as 0.
/// </summary>
public static class cVersionCheck
{
    /// <summary>アプリのバージョン (Application.version).</summary>
    public static string GetAppShortVersion()
    {
        return Application.version;
    }

    /// <summary>
    /// 比較用に各要素へ分ける: only the digits of each part are kept, so every element parses as
    /// an int ("1.2b.3" gives "1", "2", "3"; an empty part gives "0"). Null gives no element.
    /// </summary>
    public static string[] ConvertCompareInteger(string version)
    {
        if (string.IsNullOrEmpty(version)) { return new string[0]; }
        string[] parts = version.Split('.');
        for (int i = 0; i < parts.Length; ++i)
        {
            System.Text.StringBuilder digits = new System.Text.StringBuilder();
            foreach (char c in parts[i])
            {
                if (c >= '0' && c <= '9') { digits.Append(c); }
            }
            parts[i] = digits.Length > 0 ? digits.ToString() : "0";
        }
        return parts;
    }

    /// <summary>
    /// version と target を比べる: above 0 when version is newer, 0 when equal, below 0 when older.
    /// </summary>
    public static int CheckVersionTarget(string target, string version)
    {
        string[] t = ConvertCompareInteger(target);
        string[] v = ConvertCompareInteger(version);
        int len = Mathf.Max(t.Length, v.Length);
        for (int i = 0; i < len; ++i)
        {
            long tv = i < t.Length ? long.Parse(t[i]) : 0;
            long vv = i < v.Length ? long.Parse(v[i]) : 0;
            if (vv != tv) { return vv > tv ? 1 : -1; }
        }
        return 0;
    }

    /// <summary>アプリのバージョンを target と比べる (CheckVersionTarget の向き).</summary>
    public static int CheckVersion(string target)
    {
        string app = string.IsNullOrEmpty(cSystem.ApplicationVersion) ? GetAppShortVersion() : cSystem.ApplicationVersion;
        return CheckVersionTarget(target, app);
    }
}
