namespace ick {
/// <summary>
/// 空の配列 (shared, for "nothing" results; never written to).
/// </summary>
public static class Ary0 {
    public static readonly int[] Int = new int[0];
}// class Ary0
}// namespace
