/*
 * Matches with a shared static Match, so M must run before STR or the numeric readers, which
 * expand a group reference such as ${name} against the last match. A failed conversion returns the
 * given fallback, sets the error flag and raises the count until Reset; the flag reflects only the
 * latest conversion.
 */
using System;
using System.Text.RegularExpressions;

using UnityEngine;

namespace ick {
public static class RGX {
    
        

    public static Match m = null;
    public static Boolean M(String src, String pat) {
        m = Regex.Match(src, pat);
        return m.Success;
    }
    private static int err_cnt ;
    private static Boolean err_flg;
    public static int ERRCNT() { return err_cnt; }
    public static Boolean ERR() { return err_flg; }
    public static void Reset() {err_cnt = 0; err_flg = false;}

    public static String STR(String key) { return m.Result(key); }
    public static float F32(String key, float err = 0.0f) {
        float r;
        err_flg = ! float.TryParse(STR(key), out r  );
        if(err_flg) {r = err; err_cnt++;}
        return r;
    }
    public static float RT(String key, float err = 0.0f) {
        // Reads a percentage: 25 becomes 0.25, and a failed read with err 50 gives 0.5.
        float r = F32(key, err) / 100.0f;
        return r;
    }

    public static int S32(String key, int err = 0) {
        int r;
        err_flg = ! int.TryParse(STR(key), out r  );
        if(err_flg) {r = err; err_cnt++;}
        return r;
    }
    public static uint U32(String key, uint err = 0) {
        uint r;
        err_flg = ! uint.TryParse(STR(key), out r  );
        if(err_flg) {r = err; err_cnt++;}
        return r;
    }
}
}// namespace
