/*
 * Parses CSV text into rows of fields and reshapes them into ArrayLists of ArrayLists, jagged
 * string arrays or rectangular string arrays. Every path goes through CsvToArrayList2; the Boolean
 * Parse overload catches its exception on a broken quote and reports false with a null result, and
 * the Load overloads read the file with Text.In first. The lvOpt level decides padding: 0 keeps
 * each row's own length, 1 sizes rows to the longest row, 2 also fills the extra cells with empty
 * strings.
 */
using System;
using System.Collections;

namespace ick {
public class Csv {
    public Csv() {}
    
    static public Boolean Parse(out ArrayList dst, String src) {
        dst = null;
        try { dst = CsvToArrayList2(src); }
        catch { dst = null; }
        return dst != null;
    }

    static public Boolean Load(out ArrayList dst, String pathCsv) {
        dst = null;
        String src;
        if(false == Text.In(out src, pathCsv)) return false;
        return Csv.Parse(out dst, src);
    }
    static public ArrayList Parse(String src) {
        ArrayList dst;
        Csv.Parse(out dst, src);
        return dst;
    }

    static public ArrayList Load(String pathCsv) {
        ArrayList dst;
        Csv.Load(out dst, pathCsv);
        return dst;
    }

    public static bool Load(out string[][] dst, string pathCsv, int lvOpt = 0) {
        dst = null;
        string txt;
        if(false == Text.In(out txt, pathCsv)) return false;
        return Csv.Parse(out dst, txt, lvOpt);
    }

    public static bool Parse(out string[][] dst, string src, int lvOpt = 0) {
        dst = null;

        ArrayList alAlSrc = Csv.Parse(src); // ArrayList<ArrayList<String>>
        if(null == alAlSrc) return false;

        int mx = MaxCullum(alAlSrc);

        // ArrayList<ArrayList<String>> to String[a][b]
        dst = new String[alAlSrc.Count][];

        for(int rCnt = 0; rCnt < alAlSrc.Count; rCnt++) {
            var alAl = (ArrayList)alAlSrc[rCnt];

            // 一番長い行を基準に、調整
            int cm = 1 <= lvOpt ? mx : alAl.Count;

            // Example: rows of 3 and 1 fields give widths 3 and 3 at level 1 or above but 3 and 1
            // at level 0; the cells a short row lacks stay null unless level 2 fills them.
            dst[rCnt] = new String[cm];
            for(int j = 0; j < alAl.Count; j++) {
                dst[rCnt][j] = (String)alAl[j];
            }
            // 一番長い行を基準に、足りない分は空文字で埋める
            if(2 <= lvOpt) for(int j = alAl.Count; j < cm; j++) {
                dst[rCnt][j] = String.Empty;
            }
        }
        return true;
    }

    static public Boolean Load(out String[,] dst, String pathCsv, int lvOpt = 1) {
        dst = null;
        String src;
        if(false == Text.In(out src, pathCsv)) return false;
        return Csv.Parse(out dst, src, lvOpt);
    }

    static public Boolean Parse(out String[,] dst, String txt, int lvOpt = 1) {
        // A rectangular array is always as wide as the longest row, so level 0 is raised to 1; at
        // level 1 the cells a short row lacks remain null.
        lvOpt = Math.Max(lvOpt, 1);

        dst = null;
        ArrayList dataList = Csv.Parse(txt);
        if(null == dataList) return false;

        int y = dataList.Count;

        // 一番長い行を基準にする場合、基準値を求める。
        int mx = MaxCullum(dataList);

        dst = new String[y, mx];

        for(int r = 0; r < y; r++) {
            ArrayList arAz = (ArrayList)dataList[r];

            for(int j = 0; j < arAz.Count; j++) {
                dst[r, j] = (String)arAz[j];
            }
            // 一番長い行を基準にした場合、不足文は空文字で埋めておく
            if(2 <= lvOpt) for(int j = arAz.Count; j < mx; j++ ) {
                dst[r, j] = String.Empty;
            }
        }
        return true;
    }

    /// <summary>
    /// ArrayList<ArrayList<String>>から最長列数を返す
    /// </summary>
    public static int MaxCullum(ArrayList src) {
        int r = 0;
        foreach(ArrayList item in src) {
            r = Math.Max(r, item.Count );
        }
        return r;
    }

    /// <summary>
    ///  CSV形式のテキストを解析して元テキスト配置そのままの配列を返す。
    /// </summary>
    private static ArrayList CsvToArrayList2(String csvTxt) {
        // Only CR and LF are trimmed from both ends of the whole text, so a trailing newline adds
        // no empty row; empty text still yields one row holding one empty string.
        String txt = String.Copy(csvTxt);
        txt = txt.Trim('\r', '\n');

        var arAlResult = new ArrayList();
        var arLine = new ArrayList();
        int lnTxt = txt.Length;

        for(int i = 0; ;) {
            // コンマ又は改行までのデータを取得する
            // 無視する文字があるなら、先に消しておく事。
            while (i < lnTxt && (txt[i] == ' ' || txt[i] == '\t')) ++i;

            int j = 0;
            String dat = String.Empty;
            
            if (i < lnTxt && txt[i] == '"') {
                j = i;
                // Doubled quotes are an escape: a quote followed by another is stepped over, and
                // the search stops at the first quote not followed by one. Example: the field
                // "b""c" ends at its last quote and becomes b"c. A missing closing quote throws,
                // which Parse turns into false.
                while (true) {
                    j = txt.IndexOf('"', j + 1);
                    if (j < 0) throw new ApplicationException("\"が不正");
                    if (j + 1 == lnTxt || txt[j + 1] != '"') break; // "は""をエスケープするので""でない1つの"が来るまでループ
                    j++; // エスケープ用のダブルクオートでの終了は無視。
                }

                dat = txt.Substring(i, j - i + 1);          // csvファイル上での1項目。""文字列除去前。
                dat = dat.Substring(1, dat.Length-2).Replace("\"\"", "\""); // ""文字列除去後の1項目。
                // Any text between the closing quote and the next comma or newline is skipped.
                j++;
                while(j < lnTxt && (txt[j] != ',' && txt[j] != '\n')) ++j;
            } else {
                j = i;
                while (j < lnTxt && (txt[j] != ',' && txt[j] != '\n')) ++j;
                dat = txt.Substring(i, j - i);
                // TrimEnd also drops a CR left before the LF, so CRLF line endings give clean last
                // fields.
                dat = dat.TrimEnd();
            }

            // 読んだ項目を、現在行の単語配列に追加する。
            arLine.Add(dat);

            // コンマで終るか、行末であれば行をArrayListに確定する。
            if (j >= lnTxt || txt[j] == '\n') {
                // A newline or the end of text closes the row; a trailing comma therefore adds an
                // empty last field, so a, gives a and an empty string.
                arLine.TrimToSize();
                arAlResult.Add(arLine);

                // メモリを必要な文だけ確保して、単語配列を初期化する。
                arLine = new ArrayList(arLine.Count);
                if (j >= lnTxt) break; // 最後まで読んだら終.
            }
            i = j + 1;
        }

        arAlResult.TrimToSize();
        return arAlResult;
    }
}// class Csv
}// namespace 
