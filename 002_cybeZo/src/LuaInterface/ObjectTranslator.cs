using System;

namespace LuaInterface
{
    internal delegate object ExtractValue(IntPtr luaState, int stackPos);

    internal struct MethodArgs
    {
        // Position of the params argument (-1 if none)
        public int index;
        // Copy the arguments to the correct type to an object array
        public ExtractValue extractValue;
        /// <summary>
        /// When this is set, paramsArrayType describes the params argument found at index.
        /// </summary>
        public bool isParamsArray;
        public Type paramsArrayType;
    }
}
