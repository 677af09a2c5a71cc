using UnityEngine;
using selneRo;
using selneRo.Project.UIScript;
///<summary>
///for script generate ingore
///</summary>
public class XDataBaseAward : MonoBehaviour
{
    /// <summary>
    /// Shared size and type for every award view; set in the inspector.
    /// </summary>
    public AwardItemSize size;
    public AwardItemType type;
    
    /// <summary>
    /// Empty and virtual so subclasses can override; the base registers nothing with the update
    /// manager.
    /// </summary>
    virtual protected void Awake()
    {
    }
}
