/*
 * Regex helpers where the caller keeps the Match, so separate matches can be read side by side,
 * while the error flag and count stay static and shared by every caller. Conversions fall back to
 * the err value on failure, set the flag and raise the count until Reset.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace ick {
public static class Rgx {
    private static int err_cnt = 0;
    private static Boolean err_flg;

    public static Boolean M(String src, String pat) {
        Match m = Regex.Match(src, pat);
        return m.Success;
    }
    /// <summary>
    /// This overload hands back the Match for later reads through STR, F32, RT or S32.
    /// </summary>
    public static Boolean M(out Match m, String src, String pat) {
        m = Regex.Match(src, pat);
        return m.Success;
    }

    public static int ERRCNT() { return err_cnt; }
    public static Boolean ERR() { return err_flg; }
    public static void Reset() {err_cnt = 0; err_flg = false;}

    public static String STR(Match m, String key) { return m.Result(key); }
    public static float F32(Match m, String key, float err = 0.0f) {
        float r;
        err_flg = ! float.TryParse(STR(m, key), out r  );
        if(err_flg) {r = err; err_cnt++;}
        return r;
    }
    public static float RT(Match m, String key, float err = 0.0f) {
        // Divides by 100, so a captured 40 yields 0.4.
        float r = F32(m, key, err) / 100.0f;
        return r;
    }

    public static int S32(Match m, String key, int err = 0) {
        int r;
        err_flg = ! int.TryParse(STR(m, key), out r  );
        if(err_flg) {r = err; err_cnt++;}
        return r;
    }

    public static String Replace(String src, String pat, String rep) {
        String r = System.Text.RegularExpressions.Regex.Replace(src, pat, rep);
        return r;
    }
    public static String Replace(RegexOptions opt, String src, String pat, String rep) {
        String r = System.Text.RegularExpressions.Regex.Replace(src, pat, rep, opt);
        return r;
    }
}// class

}// namespace
