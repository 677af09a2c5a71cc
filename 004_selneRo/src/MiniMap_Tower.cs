/*
 * Draws one tower on the minimap, tinting its frame and icon by team and showing remaining health
 * as the icon's fill amount. Awake takes the Frame and Icon sprites from an XDataMiniMap_Tower
 * component and then destroys that component. SetActor binds the tower character once, AddListener
 * subscribes to its current and max HP changes, and UpdateHp recomputes the fill; OnDestroy
 * removes those listeners. SetTeam colours by comparison with the player's team, while SetCamp
 * hands the frame to the base class.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
/// <summary>
/// Mini map tower.
/// </summary>
public class MiniMap_Tower : BaseMiniMapObject
{
    //对应地图中显示该单位的预设件的控件引用 
    UISprite Frame;
    UISprite Icon;
    /// <summary>
    /// Guards AddListener so the HP listeners are registered at most once per component.
    /// </summary>
    bool mAddListener;
    /// <summary>
    /// Dark green frame for the player's team; EnemyFrameColor is the matching dark red.
    /// </summary>
    Color AllyFrameColor = new Color(5f/255, 118f/255, 0f);
    Color EnemyFrameColor = new Color(118f/255, 0f, 0f);
    Color mAllyIconClr = new Color(84f / 255.0f, 147f / 255.0f, 82f / 255.0f);
    Color mEnemyIconClr = new Color(147f / 255.0f, 82f / 255.0f, 82f / 255.0f);
    Color sentinelColor = Color.blue;
    Color scourgeColor = Color.red;
    private DynamicCharactor mActor;
    public DynamicCharactor actor
    {
        get
        {
            return mActor;
        }
        private set
        {
            mActor = value;
        }
    }


    void Awake()
    {
        XDataMiniMap_Tower dataMiniMapTower = gameObject.GetComponent<XDataMiniMap_Tower>();
        if (dataMiniMapTower != null)
        {
            enabled = dataMiniMapTower.enabled;
            Frame = dataMiniMapTower.Frame;
            Icon = dataMiniMapTower.Icon;
            // The XData component only carries references, so it is removed once Frame and Icon
            // are copied.
            Destroy(dataMiniMapTower);
        }
       
    }
    void OnDestroy()
    {
        if (actor != null && actor.DynamicData != null)
        {
            // Same two keys and handler as AddListener, so the data object stops calling into this
            // destroyed component.
            actor.DynamicData.RemoveDataChangeListener((int)DynamicData.EDynamicDataType_Int.CHARACTOR_TYPE_HP_CUR, UpdateHp);
            actor.DynamicData.RemoveDataChangeListener((int)DynamicData.EDynamicDataType_Int.CHARACTOR_TYPE_HP_MAX, UpdateHp);
        }
        Frame = null;
        Icon = null;
    }

    public void SetActor(DynamicCharactor actor)
    {
        if (actor == null || actor.staticData == null)
            return;
        // Only the first valid actor is kept; later calls are ignored, even with a different
        // character.
        if (this.actor == null)
        {
            this.actor = actor;
        }
    }
    public void AddListener()
    {
        if (actor != null && !mAddListener)
        {
            actor.DynamicData.AddDataChangeListener((int)DynamicData.EDynamicDataType_Int.CHARACTOR_TYPE_HP_CUR, UpdateHp);
            actor.DynamicData.AddDataChangeListener((int)DynamicData.EDynamicDataType_Int.CHARACTOR_TYPE_HP_MAX, UpdateHp);
            mAddListener = true;
        }
    }
    /// <summary>
    /// Public entry for an immediate refresh; the overload ignores its two ints and re-reads both
    /// HP values itself.
    /// </summary>
    public void UpdateHp()
    {
        UpdateHp(0, 0);
    }
    void UpdateHp(int cur, int last)
    {
        if (actor == null || actor.DynamicData == null)
            return;
        int curHp = 0;
        int maxHp = 0;
        // The fill changes only when both values can be read; otherwise the icon keeps its last
        // fill.
        if (actor.DynamicData.GetValue((int)DynamicData.EDynamicDataType_Int.CHARACTOR_TYPE_HP_CUR, out curHp)
            && actor.DynamicData.GetValue((int)DynamicData.EDynamicDataType_Int.CHARACTOR_TYPE_HP_MAX, out maxHp))
        {
            // A max of 0 or less becomes 1, avoiding division by zero. Example: 300 current of
            // 1200 max gives a fill of 0.25.
            if (maxHp <= 0) maxHp = 1;
            if (Icon != null)
                Icon.fillAmount = (1.0f * curHp) / maxHp;
        }
    }
    public void SetTeam(int teamID)
    {
        if (teamID == LevelInfoManager.GetInstance().PlayerTeamID)
        {
            if (Frame != null)
            {
                Frame.color = AllyFrameColor;
            }
            if(Icon != null)
            {
                Icon.color = mAllyIconClr;
            }
        }
        else
        {
            if (Frame != null)
            {
                Frame.color = EnemyFrameColor;
            }
            if (Icon != null)
            {
                Icon.color = mEnemyIconClr;
            }
        }
    }
    /// <summary>
    /// 设置阵营、
    /// </summary>
    /// <param name="campType"></param>
    public void SetCamp(CampType campType)
    {
        SetSpriteCamp(Frame, campType);
    }
}
