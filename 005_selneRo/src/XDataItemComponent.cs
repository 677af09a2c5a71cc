using UnityEngine;

public class XDataItemComponent : MonoBehaviour {
    /// <summary>
    /// Head starts at 1, so the values run from Head = 1 to Other = 7 and 0 is not a named value.
    /// </summary>
    public enum ItemType
    {
        // 头
        Head = 1,
        // 身体
        Body,
        // 腿（鞋）
        Shoes,
        // 护手
        Wrist,
        // 背包
        Back,
        // 武器
        Weapon,
        // 其他
        Other
    }
    
    /// <summary>
    /// A default or unset field holds 0, which matches none of the named ItemType values.
    /// </summary>
    public XDataItemComponent.ItemType type;

    void Awake()
    {
        // Binds under the class name when the object wakes.
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }

    // Use this for initialization
    void Start()
    {

    }
}
