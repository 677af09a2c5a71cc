/*
 * Lua thread status codes, yield plus four error kinds, numbered 1 to 5.
 */
using System;

namespace LuaInterface
{
    /// <summary>
    /// Thread status
    /// </summary>
    [Flags]
    public enum LuaThreadStatus
    {
        LUA_YIELD = 1,
        LUA_ERRRUN = 2,
        LUA_ERRSYNTAX = 3,
        LUA_ERRMEM = 4,
        LUA_ERRERR = 5,
    }
}
