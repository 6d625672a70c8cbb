namespace Switch
{
    /// <summary>
    /// NGワードチェック. On the console the NG-word list is the system's; off it there is no list,
    /// so no word is found and the text comes back as it is (null as empty).
    /// </summary>
    public static class NGC
    {
        /// <summary>チェックの種類.</summary>
        public enum ePatternFlags
        {
            NONE        = 0,
            USER_NAME   = 1,
        }

        /// <summary>
        /// NGワードを伏字にした文字列を返す.
        /// </summary>
        public static string MaskProfanityWordsInText(this string text, ePatternFlags flags = ePatternFlags.USER_NAME,
                                                      bool mask_whole_text = false, bool keep_length = false)
        {
            return text ?? string.Empty;
        }
    }
}
