using UnityEngine;

public class XDataBattleItemPro : MonoBehaviour
{
    /// <summary>
    /// Shop item entry with icon, frame and count.
    /// </summary>
    public UISprite itemIcon;
    public UISprite frameIcon;
    public UILabel num;
    //BattleItemTable :
    public int classType;//商店大类型  1:装备  2：技能   3：技能升级
    public int subClassType;//商店小类型  装备1、2、3、4、5  技能1、2、3、4(按默认排序进行小类型分配)
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        // Binds under the runtime type name.
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
	// Use this for initialization
	void Start () {
	
	}
}
