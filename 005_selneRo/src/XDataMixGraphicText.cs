/*
 * Holds an NGUI atlas reference; Awake passes its type name and object to CodeUpdateManager's
 * bind.
 */
using UnityEngine;
/// <summary>
/// 混合字体占位控制器 武将卡牌选择界面 2015年1月10日
/// </summary>
public class XDataMixGraphicText : MonoBehaviour 
{
    public UIAtlas atlas;

	void Awake() 
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
	}
}
