/*
 * Drives a camp marker's icon. Awake takes the icon sprite and the enabled flag from
 * XDataMiniMap_Camp, then destroys that component. SetInfo keeps the first actor that has static
 * data, SetTeam picks the icon sprite by comparing team IDs, and SetCamp tints the icon through
 * the base SetSpriteCamp. OnDestroy clears the references.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;

public class MiniMap_Camp : BaseMiniMapObject
{
    #region 字段

    private UISprite Frame;  // 大小框
    private UISprite Icon;   // 小图标


    /// <summary>
    /// The channels are 0–255 values scaled to 0–1: 140/255 ≈ 0.55, 184/255 ≈ 0.72, blue 0.
    /// </summary>
    private Color AllyColor = new Color(140f / 255f, 184f / 255f, 0, 1f);
    private Color EnemyColor = Color.red;

    private Color sentinelColor = Color.blue;
    private Color scourgeColor = Color.red;

    private DynamicCharactor mActor;// 防御塔Actor

    #endregion

    #region 属性

    /// <summary>
    /// Readable from outside; only SetInfo assigns it.
    /// </summary>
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

    #endregion

    #region Mono

    private void Awake()
    {
        base.Awake();
        XDataMiniMap_Camp data = GetComponent<XDataMiniMap_Camp>();
        if (data != null)
        {
            this.enabled = data.enabled;
            this.Icon = data.Icon;
            Destroy(data);
        }
    }

    #endregion

    #region 成员方法

    public void SetInfo(DynamicCharactor actor)
    {
        if (actor == null || actor.staticData == null)
        {
            return;
        }

        // The first accepted actor is kept and later calls leave it unchanged.
        if (this.actor == null)
        {
            this.actor = actor;
        }
    }

    public void SetTeam(int teamID)
    {
        // The own team gets "Barracks2" and every other team "Barracks1"; without an icon, nothing
        // changes.
        if (teamID == LevelInfoManager.GetInstance().PlayerTeamID)
        {
            if (Icon != null)
            {
                Icon.spriteName = "Barracks2";
            }
        }
        else
        {
            if (Icon != null)
            {
                Icon.spriteName = "Barracks1";
            }
        }
    }

    /// <summary>
    /// The camp's colour goes on the icon, the one sprite the marker's data gives.
    /// </summary>
    public void SetCamp(CampType campType)
    {
        SetSpriteCamp(Icon, campType);
    }

    #endregion 成员方法

    private void OnDestroy()
    {
        // References are dropped when the marker is destroyed.
        Frame = null;
        Icon = null;
        mActor = null;
    }
}
