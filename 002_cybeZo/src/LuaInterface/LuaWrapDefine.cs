/*
 * Lua bridge declarations: a cdecl function pointer over a Lua state, a managed callback, a file
 * reader returning bytes, and an accessor for a generated type's table.
 */
using System;
using System.Runtime.InteropServices;

namespace LuaInterface
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int LuaCSFunction(System.IntPtr luaState);

    public delegate int LuaFunctionCallback(System.IntPtr luaState);

    public delegate byte[] ReadLuaFile(string name);

    internal struct LuaClassType
    {
        public Type klass;
        public Type[][] returnTypes;
    }


    public interface ILuaGeneratedType
    {
        LuaTable __luaInterface_getLuaTable();
    }
}
