/// <summary>
/// Checks on names players type in (corps names): whether a text repeats one character too often in a row.
/// </summary>
public static class StringFormatRule
{
    /// <summary>
    /// True when some character stands count times or more in a row; letters may be compared without
    /// case, and white space may be skipped over.
    /// </summary>
    public static bool HasSeriateSameChar(string text, int count, bool bIgnoreCase, bool bIgnoreWhiteSpace)
    {
        if (string.IsNullOrEmpty(text) || count <= 1)
        {
            return !string.IsNullOrEmpty(text) && count <= 1;
        }
        int run = 0;
        char last = '\0';
        foreach (char raw in text)
        {
            if (bIgnoreWhiteSpace && char.IsWhiteSpace(raw))
            {
                continue;
            }
            char c = bIgnoreCase ? char.ToLowerInvariant(raw) : raw;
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
