using System.Collections.Generic;

/// <summary>
/// Hands out number strings from a cache, so labels that redraw every frame don't allocate a new
/// string for a value they showed before.
/// </summary>
public class SimpleString
{
    private Dictionary<int, string> m_numerics = new Dictionary<int, string>();
    private Dictionary<int, string> m_floats = new Dictionary<int, string>();

    /// <summary>
    /// The whole number as text, e.g. -13 as "-13".
    /// </summary>
    public string GetNumeric(int value)
    {
        string str;
        if (!m_numerics.TryGetValue(value, out str))
        {
            str = value.ToString();
            m_numerics.Add(value, str);
        }
        return str;
    }

    /// <summary>
    /// The value with one decimal, e.g. 0.42 as "0.4".
    /// </summary>
    public string GetFloat(float value)
    {
        string str = value.ToString("0.0");
        int key = (int)System.Math.Round(value * 10f);
        string cached;
        if (m_floats.TryGetValue(key, out cached) && cached == str)
        {
            return cached;
        }
        m_floats[key] = str;
        return str;
    }
}
