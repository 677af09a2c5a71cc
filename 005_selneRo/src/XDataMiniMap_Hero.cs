/*
 * Mini-map object holding icon, rim and direction-rim sprites plus five GameObjects for the sign,
 * effects and skill direction, and registers its class name on Awake.
 */
using UnityEngine;

// 这里是地图上的英雄
public class XDataMiniMap_Hero : XDataBaseMiniMapObject {

    public UISprite Icon;//英雄头像
    public UISprite Rim;//英雄边框
    public UISprite dirRim;
    public GameObject objSign;
    public GameObject objTransEffect;
    public GameObject objBackEffect;
    public GameObject objSkillDirection;
    public GameObject objTransTargetEffect;
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
