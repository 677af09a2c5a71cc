/*
 * Drives an AI object's minimap marker. Awake takes three sprite references and the enabled flag
 * from an XDataMiniMap_AIObj component, then destroys that component. SetType chooses which sprite
 * shows: a camp-coloured icon in observer mode, otherwise the plain sprite. SetObjActive keeps the
 * marker active only while the actor is in the Normal state and the cached Pathfinder wall check
 * is false; that cached result is cleared whenever MoveDistance drops below 2.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.AIObject;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

public class MiniMap_AIObj : BaseMiniMapObject
{
    #region 字段

    private UISprite mSprite;

    private UISprite mBlueIcon;

    private UISprite mRedIcon;

    private bool bInMiniMap = false;

    #endregion

    #region Mono

    protected override void Awake()
    {
        base.Awake();
        XDataMiniMap_AIObj con = GetComponent<XDataMiniMap_AIObj>();
        if (con != null)
        {
            this.enabled = con.enabled;
            this.mSprite = con.sprite;
            this.mBlueIcon = con.blueIcon;
            this.mRedIcon = con.redIcon;
            // The data component is removed once its references are copied into the fields, so
            // later code reads only the fields.
            Destroy(con);
        }
    }

    #endregion

    #region 成员方法

    public void SetType(CampType type)
    {
        // All three sprites are hidden first, so at most one is visible when the call returns.
        if (mSprite)
        {
            mSprite.cachedGameObject.SetActive(false);
        }
        if (mBlueIcon)
        {
            mBlueIcon.cachedGameObject.SetActive(false);
        }
        if (mRedIcon)
        {
            mRedIcon.cachedGameObject.SetActive(false);
        }
        // In observer mode a camp other than StarKing or NightMoon leaves every sprite hidden.
        if(LevelInfoManager.GetInstance().m_bObserverMode)
        {
            if(type == CampType.StarKing)
            {
                if(mBlueIcon)
                {
                    mBlueIcon.cachedGameObject.SetActive(true);
                }
            }
            else if(type == CampType.NightMoon)
            {
                if(mRedIcon)
                {
                    mRedIcon.cachedGameObject.SetActive(true);
                }
            }
        }
        else
        {
            if(mSprite)
            {
                mSprite.cachedGameObject.SetActive(true);
            }
        }
    }

    public void SetObjActive(AICharactor aiActor, Transform aiRoleTrans)
    {
        // A MoveDistance below 2 clears the cached flag, so the wall check runs again on this
        // call.
        if (aiActor.MoveDistance < 2)
        {
            bInMiniMap = false;
        }
        // Once the check returns true it is not repeated until the reset above. For example,
        // MoveDistance 5 with the flag already true keeps the marker hidden without asking
        // Pathfinder.
        if (!bInMiniMap)
        {
            bInMiniMap = Pathfinder.Instance.CheckPositionInWall(aiRoleTrans.position);//求出AI对象的坐标点是否在寻路表格里
        }
        this.gameObject.SetActive(aiActor.State == EAIObjectState.Normal && !bInMiniMap);
    }

    #endregion 成员方法
}
