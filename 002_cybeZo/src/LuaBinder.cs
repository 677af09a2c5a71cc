/*
 * Exposes a static string list and a Bind method whose body does nothing with its arguments.
 */
using System.Collections.Generic;
using UnityEngine;

public static class LuaBinder
{
    public static List<string> wrapList = new List<string>();

    public static void Bind(System.IntPtr L, string type = null)
    {
    }
}
