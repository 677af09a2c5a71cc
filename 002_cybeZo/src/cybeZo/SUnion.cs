using System.Runtime.InteropServices;

namespace cybeZo
{
    /// <summary>
    /// One 4-byte value seen as bool, int, uint or float: all fields share the same bytes.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct SUnion
    {
        [FieldOffset(0)]
        public bool _bool;
        [FieldOffset(0)]
        public int _int;
        [FieldOffset(0)]
        public uint _uint;
        [FieldOffset(0)]
        public float _float;
    }
}
