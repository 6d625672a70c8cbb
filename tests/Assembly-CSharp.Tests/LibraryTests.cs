/*
 * Checks the game's small utility libraries one at a time: each test builds its input by hand and
 * asserts outputs traced from it. Tests that use Unity objects (the pool, the child lookup, the
 * number label) call Frames.Reset before making GameObjects and Frames.Run to advance frames, so
 * Start and count-ups happen inside the test. Rows and NewNumberLabel are shared helpers: one
 * flattens parsed CSV into a single string, the other builds a cNumber with its Text. Results that
 * depend on the clock or on random draws are checked against ranges.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using ick;
using Text = UnityEngine.UI.Text;
using Library.Common;
using Library.DesignPattern;
using PseudoRandom;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The small libraries the jobs rest on: CSV, bit sets, time, labels, random numbers, pooling, timers, number labels.</summary>
public class LibraryTests
{
    /// <summary>
    /// Flattens the parsed rows for comparison, with cells joined by "|" and rows by "¶", so the
    /// rows [a,b] and [d] become "a|b¶d".
    /// </summary>
    static string Rows(ArrayList rows)
    {
        return string.Join("¶", rows.Cast<ArrayList>().Select(r => string.Join("|", r.Cast<string>())));
    }

    [Theory]
    [InlineData("a,b,c", "a|b|c")]
    [InlineData("\"a,b\",c", "a,b|c")]                          // a separator inside quotes
    [InlineData("\"say \"\"hi\"\"\",x", "say \"hi\"|x")]        // doubled quotes
    [InlineData("a,,c,", "a||c|")]                              // empty fields, the last one too
    [InlineData("  a , b\t,c\r\nd\r\n", "a|b|c¶d")]             // blanks around cells, CRLF rows, a last newline
    [InlineData("\"l1\nl2\",c\nd", "l1\nl2|c¶d")]               // a newline inside quotes
    [InlineData("\"ab\"x,c", "ab|c")]                           // text after the closing quote is dropped
    [InlineData("a\n\nb", "a¶¶b")]                              // an empty line is a row of one empty cell
    [InlineData("\"open,c", null)]                              // a quote never closed fails
    public void CsvSplitsQuotedAndEmptyFields(string csv, string expected)
    {
        ArrayList rows;
        // Parse reports success as its return value, so a null expected means it must return
        // false; the rows are compared only after a successful parse.
        Assert.Equal(expected != null, Csv.Parse(out rows, csv));
        if (expected != null) Assert.Equal(expected, Rows(rows));
    }

    /// <summary>
    /// Public fields that the Meta entries below name as the targets of the id and name columns.
    /// </summary>
    public sealed class Record { public int id; public string name; }

    [Fact]
    public void FmtCsvReadsTheRecordsMarkedUnderTheRoot()
    {
        // The root ● need not be at the corner; "memo" is no [column]; the unmarked row is skipped; short rows are padded.
        const string csv = "title,,\n,●,[id],[name],memo\n,●,1,Ann,x\n,,2,Bob\n,●,3\n";
        string[][] table;
        Assert.True(FmtCsv.LoadFromStr(out table, csv));
        // Only bracketed header cells become columns, so memo is cut from the header and the x
        // from Ann's row; the Bob row has no ● and is absent; the last row has only an id, so it
        // is padded to "3|".
        Assert.Equal(new[] { "[id]|[name]", "1|Ann", "3|" }, table.Select(r => string.Join("|", r)));

        // Each Meta maps a header cell to a Record field and a converter, StoS32 for the int and
        // StoSTR for the string, so the padded row gives id 3 with an empty name.
        var meta = new[] { new FmtCsv.Meta("[id]", "id", FmtCsv.StoS32), new FmtCsv.Meta("[name]", "name", FmtCsv.StoSTR) };
        Assert.Equal(new[] { "1:Ann", "3:" }, FmtCsv.AsClassFromTxt<Record>(meta, csv).Select(r => r.id + ":" + r.name));
    }

    [Fact]
    public void BitSetsAddressEachBitAcrossWordsAndBytes()
    {
        var set = new BITSET(64);
        foreach (int i in new[] { 0, 31, 32, 63 }) set.On(i);
        // Bit i is stored in word i/32 at position i%32, so bits 0 and 31 give 0x80000001 in word
        // 0, and bits 32 and 63 give the same value in word 1.
        Assert.Equal(new uint[] { 0x80000001, 0x80000001 }, set.vs);
        set.Off(31);
        Assert.True(set.IsOn(32) && set.IsOff(31) && set.IsOff(33));
        // The word count is rounded up: 0 bits still get one word, 32 get one and 33 get two.
        Assert.Equal(new[] { 1, 1, 2 }, new[] { new BITSET(0).vs.Length, new BITSET(32).vs.Length, new BITSET(33).vs.Length });

        var bytes = new byte[2];
        BITIDX.On(bytes, 10);
        // In a byte array, bit 10 is byte 1, position 2, which has the value 4.
        Assert.Equal(new byte[] { 0, 4 }, bytes);
        // An index past the array reads as off rather than failing.
        Assert.True(BITIDX.IsOn(bytes, 10) && BITIDX.IsOff(bytes, 9) && !BITIDX.IsOn(bytes, 100) && BITIDX.IsOff(bytes, 100));
        BITIDX.Off(bytes, 10);
        Assert.Equal(0, bytes[1]);

        uint used = 0;    // as the game marks a used train type and tests a room's limits
        BITIDX.OnDir(ref used, 2);
        // IsOn with a plain value tests its bits directly: 5 is binary 101, so bit 0 is on and bit
        // 1 is off.
        Assert.True(BITIDX.IsOn(used, 2) && BITIDX.IsOff(used, 1) && BITIDX.IsOn(5, 0) && !BITIDX.IsOn(5, 1));

        // NTZ counts trailing zeros over 64 bits: 0 has no set bit and gives 64, 12 is binary 1100
        // and gives 2, and long.MinValue has only its top bit set and gives 63.
        Assert.Equal(new[] { 64, 0, 2, 63 }, new[] { BIT.NTZ(0), BIT.NTZ(1), BIT.NTZ(12), BIT.NTZ(long.MinValue) });
        // 0xF0F00001 has 4 + 4 + 1 bits set.
        Assert.Equal(9, BIT.POPCNT(0xF0F00001));
    }

    [Fact]
    public void UnixTimeUtilityReadsServerTimesAndCountsFromTheEpoch()
    {
        var utc = new DateTime(2024, 1, 5, 13, 7, 9, DateTimeKind.Utc);
        Assert.Equal(1704460029d, cUnixTimeUtility.CompareTimeEpoch(utc).TotalSeconds);
        // The server's times (start_at, end_at, now) are read as written, with no zone shift.
        Assert.Equal(new DateTime(2024, 1, 5, 13, 7, 9), cUnixTimeUtility.ConvertToDateTime("2024-01-05 13:07:09"));
        Assert.Equal("2024/01/05 13:07:09", cUnixTimeUtility.GetString(new DateTime(2024, 1, 5, 13, 7, 9, DateTimeKind.Local)));
        // A TimeSpan becomes a DateTime counted from year 1, so 90 seconds reads as 00:01:30.
        Assert.Equal(new DateTime(1, 1, 1, 0, 1, 30), cUnixTimeUtility.ConvertToDateTime(TimeSpan.FromSeconds(90)));
        Assert.Equal(utc.AddSeconds(90), cUnixTimeUtility.AddDateTime(utc, 90));
        // Results that depend on the clock get slack: five seconds either way, and 59 to 65
        // seconds for a time one minute ago.
        Assert.InRange(cUnixTimeUtility.GetUnixTimeStamp().TotalSeconds - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), -5d, 5d);
        Assert.InRange(cUnixTimeUtility.CompareTimeNow(DateTime.Now.AddMinutes(-1)).TotalSeconds, 59d, 65d);
    }

    [Fact]
    public void GetLabelGivesTheLabelElseTheMemberName()
    {
        // Three ways in are covered: the boxed Enum overload, the generic overload and the
        // extension method.
        Assert.Equal("SCALE_TV", LabeledEnumAttribute.GetLabel((Enum)cPopup.ePopType.ScaleTV));
        Assert.Equal("MOMENT", LabeledEnumAttribute.GetLabel<cPopup.ePopType>(cPopup.ePopType.Moment));
        Assert.Equal("Toggle", cnxDefine.eDirection.Toggle.GetLabel());
        Assert.Equal("7", LabeledEnumAttribute.GetLabel((cPopup.ePopType)7));
    }

    [Fact]
    public void MersenneTwisterGivesTheReferenceSequence()
    {
        // MT19937-64 reference values (as std::mt19937_64 gives them): default seed 5489, the 1st and 10000th; seed 42.
        var mt = new MersenneTwister();
        Assert.Equal(14514284786278117030UL, mt.GetRand_int64());
        // The first draw has already been made, so this loop makes draws 2 to 9999 and the next
        // call gives the 10000th.
        for (int i = 2; i < 10000; i++) mt.GetRand_int64();
        Assert.Equal(9981545732273789042UL, mt.GetRand_int64());
        // Reseeding restarts the sequence from the new seed.
        mt.SetSeed(42);
        Assert.Equal(new[] { 13930160852258120406UL, 11788048577503494824UL }, new[] { mt.GetRand_int64(), mt.GetRand_int64() });

        var counts = new int[6];
        // 600 draws over 6 outcomes average 100 each; the 60 to 140 band allows for chance.
        for (int i = 0; i < 600; i++) counts[mt.GetRand_N(6)]++;
        Assert.All(counts, n => Assert.InRange(n, 60, 140));
        // A bound of zero gives 0 instead of failing.
        Assert.Equal(0, mt.GetRand_N(0));
        for (int i = 0; i < 100; i++) Assert.InRange(mt.GetRand_real2(), 0d, 0.9999999999d);
    }

    public sealed class ObjectPool : cFlyweight<GameObject, string, ObjectPool>
    {
        public int Made;
        /// <summary>
        /// Made counts each real creation; returning null for "missing" shows that GetValue passes
        /// a failed creation through as null.
        /// </summary>
        protected override GameObject Creator(string key) { if (key == "missing") return null; Made++; return new GameObject(key); }
        protected override void Deletor(ref GameObject obj) { UnityEngine.Object.DestroyImmediate(obj); obj = null; }
        protected override bool Checker(ref GameObject a, ref GameObject b) { return a == b; }
        protected override bool EqualKey(string a, string b) { return a == b; }
        public override void Dispose(ref GameObject obj) { Release(ref obj, false); }
        public override void ForceDispose(ref GameObject obj) { Release(ref obj, true); }
    }

    [Fact]
    public void FlyweightSharesOneObjectPerKeyUntilItsLastUserLetsGo()
    {
        Frames.Reset();
        ObjectPool pool = ObjectPool.Instance;
        // kept is a reference the pool does not track, so the object's fate can still be checked
        // after a and b are cleared; a destroyed Unity object converts to false.
        GameObject a = pool.GetValue("cam"), b = pool.GetValue("cam"), kept = a;
        Assert.Same(a, b);
        Assert.Null(pool.GetValue("missing"));
        pool.Dispose(ref a);
        Assert.Null(a);                                 // the caller's reference is cleared
        Assert.True(kept);                              // b still uses it
        pool.Dispose(ref b);
        Assert.False(kept);                             // the last user let go: deleted
        GameObject c = pool.GetValue("cam"), d = pool.GetValue("cam");
        // Two creations so far: the first "cam", and this one after that object was deleted.
        Assert.Equal(2, pool.Made);                     // made afresh
        pool.ForceDispose(ref c);
        Assert.False(d);                                // forced: deleted whatever its count
        GameObject e = pool.GetValue("cam");
        pool.DisposeAll();
        Assert.False(e);
        // The third creation is e, which DisposeAll deleted along with anything else left in the
        // pool.
        Assert.Equal(3, pool.Made);
    }

    [Fact]
    public void TimerCountsDownAndSignalsTheEndOnce()
    {
        var t = new Timer();
        // A Timer that has never been set counts as completed.
        Assert.True(t.HasCompleted());
        t.Set(1f);
        Assert.False(t.Update(0.4f));
        Assert.Equal(0.4f, t.GetPercentageComplete(), 3);
        Assert.Equal(0.6f, t.GetTime(), 3);
        // Update returns true only on the call that crosses the end: 0.4 + 0.7 = 1.1 passes 1, and
        // the percentage then clamps to 1 and the remaining time to 0.
        Assert.True(t.Update(0.7f));
        Assert.Equal(new[] { 1f, 0f }, new[] { t.GetPercentageComplete(), t.GetTime() });
        // A later Update returns false, so the end is signalled once.
        Assert.False(t.Update(0.1f));
        t.Reset();
        Assert.True(t.HasCompleted());
        Assert.Equal(1f, t.GetPercentageComplete());
    }

    [Fact]
    public void UtilityReadsRouteColoursAndFindsNamedChildren()
    {
        // Colours are compared as Color32 so the bytes match exactly; 0x80 is 128, 0x7F is 127,
        // and six digits give alpha 255.
        Assert.Equal(new Color32(255, 0, 0, 128), (Color32)cUtility.HexToColor("FF000080"));
        Assert.Equal(new Color32(0, 255, 16, 255), (Color32)cUtility.HexToColor("#00FF10"));
        Assert.Equal(new Color32(1, 2, 3, 127), (Color32)cUtility.HexToColor("0x0102037F"));

        Frames.Reset();
        var root = new GameObject("Scene").transform;
        var panel = new GameObject("Panel").transform;
        panel.SetParent(root);
        var card = new GameObject("Icon_TrainCard2").transform;
        card.SetParent(panel);
        // GetChild searches below the direct children: the card is a grandchild of root. A name
        // that is not found gives null.
        Assert.Same(card, cUtility.GetChild(root, "Icon_TrainCard2"));      // as the scenes find their card icons
        Assert.Null(cUtility.GetChild(root, "Icon_TrainCard9"));

        int[] data = { 1, 2, 3 };
        // FixedArray resizes the array in place through ref: growing pads with zeros and shrinking
        // cuts the tail.
        cUtility.FixedArray(ref data, 5);
        Assert.Equal(new[] { 1, 2, 3, 0, 0 }, data);
        cUtility.FixedArray(ref data, 2);
        Assert.Equal(new[] { 1, 2 }, data);
    }

    static cNumber NewNumberLabel(out Text label)
    {
        var go = new GameObject("Number");
        label = go.AddComponent<Text>();
        // The cNumber sits on the same GameObject as its Text and writes its value there.
        var number = go.AddComponent<cNumber>();
        // Unity serializes the label's header and footer as empty strings; the scene would hold them.
        foreach (string field in new[] { "Header", "Footer" })
            Game.Set(number, field, "");
        return number;
    }

    [Theory]
    [InlineData(1994, "MCMXCIV")]
    [InlineData(3999, "MMMCMXCIX")]
    [InlineData(4000, "")]          // past the 1 to 3999 the numerals cover
    [InlineData(0, "")]
    public void NumberLabelWritesRomanNumeralsFrom1To3999(int value, string text)
    {
        Frames.Reset();
        Text label;
        cNumber number = NewNumberLabel(out label);
        number.UseRomanNumeral = true;
        // With a time of 0 the value is set at once; one frame lets the label write its text.
        number.SetValue(value, 0, 0f);
        Frames.Run(1);
        Assert.Equal(text, label.text);
    }

    [Fact]
    public void NumberLabelCountsUpOverItsTimeBetweenPlainHeaderAndFooter()
    {
        Frames.Reset();
        Text label;
        cNumber number = NewNumberLabel(out label);
        // __IsComma groups the thousands with commas.
        number.__IsComma = true;
        number.__Header = "<color=#ff0>x</color>";     // rich-text tags are stripped
        number.__Footer = "<size=20>枚</size>";
        Frames.Run(1);                                 // the label has started, as in a running scene
        int completed = 0;
        number.__CompleteCallback = () => completed++;
        number.SetValue(1234567, 0, 1f);               // one second, linear
        // 15 frames at 30 a second is half the second, so a linear count should be near 617283;
        // the assert allows a wide band.
        Frames.Run(15);
        // Trim removes the plain header and footer characters, and AllowThousands accepts the
        // commas.
        Assert.InRange(long.Parse(label.text.Trim('x', '枚'), NumberStyles.AllowThousands, CultureInfo.InvariantCulture), 300000L, 900000L);
        // 30 more frames pass the one-second mark, so the final text is exact and the callback has
        // run once.
        Frames.Run(30);
        Assert.Equal("x1,234,567枚", label.text);
        Assert.Equal(1234567, number.Data);
        Assert.Equal(1, completed);
    }
}
