/*
 * Extracts a marked table from a CSV grid and maps its rows into dictionaries, jagged arrays or
 * objects. The CSV is parsed with every row padded by empty strings, then FindRoot locates the
 * first ● cell; columns right of it whose root-row cell is written in square brackets, and rows
 * from the root row down that carry ● in the root column, are the cells kept. The root row
 * supplies the column names, so the first output row is the header. The object loaders pair each
 * Meta's column name with a public field name and let its converter delegate store the parsed
 * value by reflection, setting the static cur to that Meta before each call.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using ick.type;

namespace ick {
public class FmtCsv {
    public delegate Boolean StoV(Object dst, FieldInfo fi, String src);
    /// <summary>
    /// Describes one column-to-field mapping; opt carries extra arguments a converter can read
    /// through cur.
    /// </summary>
    public struct Meta {
        public String clmn; // 解析したい場所の項目名
        public String vname; // 値が入る配列名  
        public StoV s2v; // 項目から値に変換するデリゲート
        public Object[] opt;

        public Meta(String clmn, String vname, StoV s2v, params Object[] opt) {
            this.clmn = clmn     ; // 解析したい場所の項目名
            this.vname = vname   ; // 値が入る配列名  
            this.s2v = s2v       ; // 項目から値に変換するデリゲート
            this.opt = opt;
        }
    }
    public static FmtCsv.Meta cur; // テーブル解析中の現在情報

    /// <summary>
    /// 表の中から最初のkeyの位置を探す
    /// </summary>
    static Boolean FindRoot(ref XYs32 dst, string[,] src, string key) {
        // Stays at (-1,-1) when no cell matches; the scan goes row by row, left to right, so the
        // topmost, then leftmost, match wins.
        dst = new XYs32(-1, -1);
        for(int y=0; y<src.GetLength(0); y++) {
            for(int x=0; x<src.GetLength(1); x++) {
                if(key == src[y, x]) {
                    dst = new XYs32(x, y);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// ルートから東に有効な〔欄〕を調べる
    /// </summary>
    static int[] EnumEnableCullum(string[,] src, ref XYs32 org) {
        var lst = new List<int>();

        // 進行方向は、横
        int y = org.y;
        for(int x = org.x+1; x < src.GetLength(1); x++) {
            // A header counts only if the whole cell is wrapped in brackets: [id] is taken, while
            // note or [a]b is not.
            var rgx = new Regex(@"^\[.*\]$");
            if(rgx.IsMatch(src[y, x])) lst.Add(x);
        }
        return lst.ToArray();
    }

    /// <summary>
    /// ルートから南に生きてる●〔行〕を調べる
    /// </summary>
    static int[] EnumEnableRecord(string[,] src, ref XYs32 org) {
        var lst = new List<int>();

        // 進行方向は、縦
        for(int y = org.y; y < src.GetLength(0); y++) {
            // The loop starts at the root row itself, which holds ●, so the header row is always
            // the first record.
            if ("●" == src[y, org.x]) lst.Add(y);
        }
        return lst.ToArray();
    }

    /// <summary>
    /// CSVから、テーブルなどを読み込む形式に整形する
    /// </summary>
    static public Boolean LoadFromStr(out string[][] dst, string txt) {
        dst = null;
        String[,] lpData;
        Csv.Parse(out lpData, txt, 2); // 2: 一番長い行に合わせ、不足分は空文字で埋める
        if(null == lpData) return false;

        return ParseTable(out dst, lpData);
    }

    static public Boolean Load(out string[][] dst, string pathCsv) {
        dst = null;
        String src;
        if(false == Text.In(out src, pathCsv)) return false;
        return FmtCsv.LoadFromStr(out dst, src);
    }

    static public Boolean LoadFromStr(out Dictionary<string,string>[] dst, string txt) {
        dst = null;
        String[,] lpData;
        Csv.Parse(out lpData, txt, 2);
        if(null == lpData) return false;

        return ParseHash(out dst, lpData);
    }

    static public Boolean Load(out Dictionary<string, string>[] dst, string pathCsv) {
        dst = null;
        String src;
        if (false == Text.In(out src, pathCsv)) return false;
        return FmtCsv.LoadFromStr(out dst, src);
    }



    //
    //  解析した文字列配列をパースして、多次配列にする。
    //
    static public Boolean ParseTable(out string[][] dst, string[,] src) {
        // Example: for rows ●,[id],note,[name] then ●,1,x,foo then ,2,y,bar then ●,3,z,baz the
        // result is [id],[name] then 1,foo then 3,baz; the note column and the unmarked row are
        // left out.
        dst = null;

        // 最初の●を見つける。基準点。
        XYs32 org = new XYs32();
        if (false == FindRoot(ref org, src, "●")) return false;

        // ルートから東方向の有効データ数を求める
        int[] esCul = EnumEnableCullum(src, ref org);

        // ルートから南方向の有効データ数を求める
        int[] esRcd = EnumEnableRecord(src, ref org);

        // テーブルの多次配列を作る
        dst = JagAry.New<string>(esRcd.Length, esCul.Length);

        // 南方向へ CSVから必要領域だけコピーする
        int rCnt = 0;
        foreach(int i in esRcd ) {
            string[] lc = dst[rCnt++];

            // 東方向へ値をを進める
            for (int j = 0; j < esCul.Length; j++) {
                lc[j] = src[i, esCul[j]];
            }
        }
        return true;
    }


    //
    // 解析した配列をパースして、行ごとにハッシュ形式にする。
    //  key   : 欄名
    //  value : 欄の値
    //
    static public Boolean ParseHash(out Dictionary<string,string>[] dst, string[,] src) {
        dst = null;

        // 最初の●を見つける。基準点。
        XYs32 org = new XYs32();
        if(false == FindRoot(ref org, src, "●")) return false;

        // ルートから東方向の有効データ数を求める
        int[] esCul = EnumEnableCullum(src, ref org);

        // ルートから南方向の有効データ数を求める
        int[] esRcd = EnumEnableRecord(src, ref org);

        // ハッシュの配列を作る
        dst = Ary.New<Dictionary<string, string>>(esRcd.Length);

        // 南方向へ CSVからハッシュにする
        int rCnt = 0;
        foreach (int i in esRcd) {
            Dictionary<string, string> hsh = dst[rCnt++];

            // 東方向へ値をを進める
            for (int j = 0; j < esCul.Length; j++) {
                // Header text, brackets included, becomes the key; two columns with the same
                // header leave only the rightmost value.
                int cid = esCul[j];

                // 欄名がKey, 値がValue
                hsh[src[org.y, cid]] = src[i, cid];
            }
        }

        return true;
    }

    public static Boolean StoSTR(Object dst, FieldInfo fi, String src) {
        fi.SetValue(dst, src);
        return true;
    }

    public static Boolean StoSTRs(Object dst, FieldInfo fi, String src) {
        // CR and LF each split on their own, so a\r\nb gives a, an empty string and b.
        String[] a = src.Split(new string[] { "\r", "\n" }, StringSplitOptions.None);
        fi.SetValue(dst, a);
        return true;
    }


    public static Boolean StoS16(Object dst, FieldInfo fi, String src) {
        short i;
        // Unparsable text returns false and leaves the field unchanged; StoU32, StoS64 and StoU64
        // use Parse and throw instead.
        if(false==Int16.TryParse(src, out i)) return false;
        fi.SetValue(dst, i);
        return true;
    }
    public static Boolean StoS32(Object dst, FieldInfo fi, String src) {
        Int32 i;
        if(false == Int32.TryParse(src, out i)) return false;
        fi.SetValue(dst, i);
        return true;
    }
    public static Boolean StoU32(Object dst, FieldInfo fi, String src) {
        fi.SetValue(dst, UInt32.Parse(src) );
        return true;
    }
    public static Boolean StoF32(Object dst, FieldInfo fi, String src) {
        float f;
        if(false == Single.TryParse(src, out f)) return false;
        fi.SetValue(dst, Single.Parse(src));
        return true;
    }
    public static Boolean StoS64(Object dst, FieldInfo fi, String src) {
        fi.SetValue(dst, Int64.Parse(src)); 
        return true ;
    }
    public static Boolean StoU64(Object dst, FieldInfo fi, String src) {
        fi.SetValue(dst, UInt64.Parse(src)); 
        return true ;
    }

    static public T[] Load<T>( FmtCsv.Meta[] mts, String pathCsv ) {
        String txt;
        if(false == Text.In(out txt, pathCsv)) return null;
        return LoadFromTxt<T>(mts, txt);
    }

    static public T[] LoadFromTxt<T>(FmtCsv.Meta[] mts, string txt) {
        Dictionary<String,String>[] hshAry;
        // The root row counts as a record, so a found table has at least one row and the length
        // below is never negative.
        if (false == FmtCsv.LoadFromStr(out hshAry, txt)) return null;

        // 先頭行はヘッダーなので、その分を除いた数にする。
        T[] ary = new T[hshAry.Length - 1];

        int idx = 0;

        Type ty = typeof(T);

        // ヘッダー行[0]は無視し、２行目から読み始める。
        for (int i = 1; i < hshAry.Length; i++) {
            Dictionary<String, String> hsh = hshAry[i]; // 行ごとに値が入ったハッシュを取得する。

            // For a struct T the element is boxed here, SetValue changes the boxed copy, and the
            // cast below writes that copy back into the array.
            object it = ary[idx];

            // メタ配列で欄とクラス構造の対応付けをして、値を流し込む。  
            for(int j = 0; j < mts.Length; j++) {
                FieldInfo fi = ty.GetField(mts[j].vname);
                // cur is set before each converter call so the converter can read the current
                // Meta, including its opt values.
                FmtCsv.cur = mts[j];
                mts[j].s2v(it, fi, hsh[mts[j].clmn]);
            }
            ary[idx++] = (T)it;
        }

        return ary;
    }

    static public T[] AsClassFromTxt<T>(FmtCsv.Meta[] mts, String txt) where T : new() {
        Dictionary<string, string>[] hshAry;
        if (false == FmtCsv.LoadFromStr(out hshAry, txt)) return null;

        // 先頭行はヘッダーなので、その分を除いた数にする。
        T[] ary = new T[hshAry.Length - 1];

        int idx = 0;

        Type ty = typeof(T);

        // ヘッダー行[0]は無視し、２行目から読み始める。
        for (int i = 1; i < hshAry.Length; i++) {
            Dictionary<String, String> hsh = hshAry[i]; // 行ごとに値が入ったハッシュを取得する。

            // Each row gets a new instance, so a class T is filled in place through the reference
            // held in it.
            ary[idx] = new T();

            object it = ary[idx];

            // メタ配列で欄とクラス構造の対応付けをして、値を流し込む。  
            for(int j = 0; j < mts.Length; j++) {
                FieldInfo fi = ty.GetField(mts[j].vname);
                // A missing column is logged, but the dictionary lookup below still throws
                // KeyNotFoundException for it.
                if (!hsh.ContainsKey(mts[j].clmn)) {
                    UnityEngine.Debug.LogError("[ERROR] not found : " + mts[j].clmn);
                }
                FmtCsv.cur = mts[j];
                mts[j].s2v(it, fi, hsh[mts[j].clmn]);
            }
            ary[idx++] = (T)it;
        }

        return ary;
    }


    static public T[] AsClass<T>( FmtCsv.Meta[] mts, String pathCsv) where T : new() {
        String txt;
        if (false == Text.In(out txt, pathCsv)) return null;
        return AsClassFromTxt<T>(mts, txt);
    }
}// class FmtCsv
}// namespace 
