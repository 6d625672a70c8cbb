/*
 * Reads or writes a whole text file in the named encoding, or Encoding.Default when none is given,
 * reporting any exception as a false result rather than throwing.
 */
using System;
using System.IO;
using System.Text;

namespace ick {
public static class Text {
    static public Boolean Out(String pathDst, String src, String nmEnc = null) {
        Boolean r = true;
        try {
            var enc = nmEnc == null ? Encoding.Default : Encoding.GetEncoding(nmEnc);
            // Passing false for append overwrites any existing file.
            using(var sw = new StreamWriter(pathDst, false, enc) ) {
                sw.Write(src);
                sw.Flush();
            }
        } catch {
            r = false;
        }
        return r;
    }
    static public Boolean In(out String dst, String pathSrc, String nmEnc = null) {
        try {
            var enc = nmEnc == null ? Encoding.Default : Encoding.GetEncoding(nmEnc);
            using(var sr = new StreamReader(pathSrc, enc) ) {
                dst = sr.ReadToEnd();
            }
        } catch {
            dst = null;
        }
        // On failure dst is null, so the result is false; the string overload returns that null.
        return dst != null;
    }
    static public string In(string pathSrc, string nmEnc = null) {
        string r;
        In(out r, pathSrc, nmEnc);
        return r;
    }
}// class Text
}// namespace
