using System;

/// <summary>
/// One loaded resource: its path, the type asked for and the loaded object (null when nothing
/// was found).
/// </summary>
public class CAsset
{
    public string m_path;
    public Type m_type;
    public UnityEngine.Object m_content;
}
