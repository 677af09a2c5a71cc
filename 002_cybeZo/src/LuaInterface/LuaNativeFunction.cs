using System;

namespace LuaInterface
{
    /// <summary>
    /// Used to pass program set information for the lua.
    /// </summary>
    public struct ReaderInfo
    {
        public string chunkData;
        public bool finished;
    };

    /// <summary>
    /// size is passed by reference so that the reader can report the length of the chunk.
    /// </summary>
    public delegate string LuaChunkReader(IntPtr luaState, ref ReaderInfo data, ref uint size);
}
