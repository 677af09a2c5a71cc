/// <summary>
/// The raw bytes of a binary resource (configs, Lua), as loaded by CAssetManager.
/// </summary>
public class CBinaryObject : UnityEngine.ScriptableObject
{
    public byte[] m_data;
}
