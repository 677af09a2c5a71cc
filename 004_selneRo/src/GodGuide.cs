/*
 * Shows a first-play guide in the level. On each LEVEL_START event it checks PlayerPrefs to see
 * whether guiding is still on and under the run limit. It then takes an arrow and a ground marker
 * from the object cache, places the marker at a camp-specific point and binds the arrow to the
 * main hero's transform. Update keeps the arrow under the hero and aimed at the marker until the
 * hero comes within markRadius on both axes. At that point both objects are hidden and PlayerPrefs
 * is updated so later levels skip the guide. The listener is added in Awake and removed in
 * OnDestroy, so the event is handled only while the component exists.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using galvaTra.MemCache.GameObjectCachePool;
using cybeZo;
using selneRo.GameLogic.Others;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

/// <summary>
/// 引导点类
/// </summary>
public class GodGuide : MonoBehaviour
{
    // 引导点最大次数
    public const int godGuideCount = 3;

    // 范围距离
    public const int markRadius = 2;

    // 方向定位物路径(考虑后期中英文重构)
    public const string directionPrefabPath = "Effect/Common/newplayer_arrow";

    // 位置定位物路径(考虑后期中英文重构)
    public const string positionPrefabPath = "Effect/Common/newplayer_arrow2";

    // 是否开启引导
    private bool mIsGuide;

    // 计数器(判断第一次)
    private int godCount;

    //  绑定物体
    private Transform mActorTrans;

    // 方向定位物体
    private GameObject mArrowObj;

    // 位置定位物体
    private GameObject mMarkObj;

    // 位置定位trans
    private Transform mMarkTrans;

    // 方向定位trans
    private Transform mArrowTrans;

    /// <summary>
    /// Only x and z are copied from the hero each frame; y keeps its default of 0, so the arrow
    /// sits at ground height.
    /// </summary>
    private Vector3 mArrowVec;

    /// <summary>
    /// Target set in OnCombatStart from GetMarkPosition; its y is 0, so LookAt keeps the arrow
    /// level.
    /// </summary>
    private Vector3 mMarkVec;

    void Awake()
    {
        Init();
    }

    void OnDestroy()
    {
        RemoveListener();
    }

    void Update()
    {
        if (mIsGuide && null != mArrowObj && mArrowObj.activeSelf && null != mActorTrans)
        {
            // 方向定位物
            if (null != mArrowTrans)
            {
                mArrowVec.x = mActorTrans.position.x;
                mArrowVec.z = mActorTrans.position.z;
                mArrowTrans.position = mArrowVec;
                mArrowTrans.LookAt(mMarkVec);
            }

            // The arrival test is a square, not a circle: both |dx| and |dz| must be under 2. E.g.
            // a hero at x -13, z -18 counts as arrived at a mark at (-14, 0, -19).
            if (Mathf.Abs(mArrowVec.x - mMarkVec.x) < markRadius && Mathf.Abs(mArrowVec.z - mMarkVec.z) < markRadius)
            {
                mMarkObj.SetActive(false);
                mArrowObj.SetActive(false);
                // Hiding the arrow makes the Update condition false, and the saved finish flag
                // makes IsNeedGodGuide return false on later level starts.
                SetGodGuideCount(godCount++);
                SetFinishThisGuide();
            }
        }
    }

    void Init()
    {
        InitListener();
    }

    // 初始化监听
    void InitListener()
    {
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.LEVEL_START, OnCombatStart);
    }

    // 移除监听
    void RemoveListener()
    {
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.LEVEL_START, OnCombatStart);
    }
    
    // 收到开始游戏
    void OnCombatStart(object raiser, System.EventArgs e)
    {
        // 判断是否需要引导
        if (!IsNeedGodGuide())
        {
            mIsGuide = false;
            return;
        }

        // 计数器 
        godCount = GetGodGuideCount();

        // Run count read from PlayerPrefs; at 3 or more the guide stays off even if the enable
        // flag is still set.
        if (godCount >= godGuideCount)
        {
            mIsGuide = false;
        }
        else
        {
            // 创建标志物
            if (null == mArrowObj)
            {
                mArrowObj = CreateObject(directionPrefabPath);
            }
            if (null != mArrowObj)
            {
                mArrowTrans = mArrowObj.transform;
                mArrowObj.SetActive(false);
            }
            if (null == mMarkObj)
            {
                mMarkObj = CreateObject(positionPrefabPath);
                if (mMarkObj)
                {
                    mMarkTrans = mMarkObj.transform;
                    mMarkObj.SetActive(false);
                }
            }
            
            // 设置坐标
            if (null != mMarkObj)
            {
                mMarkObj.SetActive(true);
            }
            if (null != mArrowObj)
            {
                mArrowObj.SetActive(true);
            }
            
            if (null != mMarkTrans)
            {
                mMarkVec = GetMarkPosition();
                mMarkTrans.position = mMarkVec;
            }

            if (null == mActorTrans)
            {
                // The hero is looked up only once; if it is not found, Update skips the guide.
                DynamicCharactor model = DynamicCharactorMgr.GetInstance().FindCharactor(TSingleton<LevelInfoManager>.GetInstance().GetMainHeroMasterID());
                if (null != model)
                {
                    mActorTrans = model.transform;
                }
            }

            mIsGuide = true;
        }

    }

    private bool IsNeedGodGuide()
    {
        // Defaults to 1 when the key was never written, so a fresh install shows the guide.
        int result = PlayerPrefs.GetInt(SettingDefine.IsGodGuide, 1);
        return result == 1 ? true : false;
    }

    // 设置结束引导
    private void SetFinishThisGuide()
    {
        PlayerPrefs.SetInt(SettingDefine.IsGodGuide, 0);
    }

    // 获取引导点计数器
    private int GetGodGuideCount()
    {
        return PlayerPrefs.GetInt(SettingDefine.GodGuideCount, 0);
    }

    // 设置引导点计数器
    private void SetGodGuideCount(int count)
    {
        PlayerPrefs.SetInt(SettingDefine.GodGuideCount, count);
    }

    // 获取位置模型位置
    private Vector3 GetMarkPosition()
    {
        // The marker point depends on the player's camp; any other camp value gives the origin.
        if (TSingleton<LevelInfoManager>.GetInstance().PlayerTeamCamp == CampType.CAMP_TYPE_RANGE_ONE)
        {
            return new Vector3(-14.0f, 0.0f, -19.0f);
        }
        else if (TSingleton<LevelInfoManager>.GetInstance().PlayerTeamCamp == CampType.CAMP_TYPE_RANGE_TWO)
        {
            return new Vector3(11.0f, 0.0f,17.0f );
        }
        return Vector3.zero;
    }

    /// <summary>
    /// 创建物体
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public GameObject CreateObject(string path)
    {
        // Takes an instance from the cache pool at the origin; the caller positions it.
        return (GameObject)TSingleton<GameObjectCacheMgr>.GetInstance().GetObject(path, Vector3.zero, true);
    }
}
