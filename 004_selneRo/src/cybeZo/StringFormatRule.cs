namespace cybeZo
{
    /// <summary>
    /// Rules the names players type must follow.
    /// </summary>
    public static class StringFormatRule
    {
        /// <summary>
        /// Whether text holds count or more of one character in a row ("aaa" for 3); with
        /// ignoreCase 'A' and 'a' count alike, with ignoreWhiteSpace spaces neither count nor break
        /// a run.
        /// </summary>
        public static bool HasSeriateSameChar(string text, int count, bool ignoreCase, bool ignoreWhiteSpace)
        {
            if (string.IsNullOrEmpty(text) || count <= 1)
            {
                return !string.IsNullOrEmpty(text) && count <= 1;
            }
            int run = 0;
            char last = '\0';
            foreach (char ch in text)
            {
                if (ignoreWhiteSpace && char.IsWhiteSpace(ch))
                {
                    continue;
                }
                char c = ignoreCase ? char.ToLowerInvariant(ch) : ch;
                run = (run > 0 && c == last) ? run + 1 : 1;
                last = c;
                if (run >= count)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
