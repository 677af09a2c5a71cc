/*
 * Sets the sprite of a minimap base marker. Awake copies the enabled flag from XDataMiniMap_Base,
 * destroys that component and caches the UISprite on the same object. SetTeam and SetCamp then
 * change only that sprite's name, and both do nothing when no UISprite was found.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;

public class MiniMap_Base : MonoBehaviour
{
    #region 字段

    private UISprite baseSprite;

    #endregion

    #region 成员

    private void Awake()
    {
        XDataMiniMap_Base con = GetComponent<XDataMiniMap_Base>();
        if (con != null)
        {
            this.enabled = con.enabled;
            Destroy(con);
        }
        InitCommponent();
    }

    private void InitCommponent()
    {
        baseSprite = GetComponent<UISprite>();
    }

    #endregion 成员

    #region 成员方法

    public void SetTeam(int teamID)
    {
        if (baseSprite == null)
        {
            return;
        }

        // The player's own team ID gets "Button_1" and every other ID gets "Button_2".
        if (teamID == LevelInfoManager.GetInstance().PlayerTeamID)
        {
            baseSprite.spriteName = "Button_1";
        }
        else
        {
            baseSprite.spriteName = "Button_2";
        }
    }

    public void SetCamp(CampType campType)
    {
        if (baseSprite == null)
        {
            return;
        }

        // Both named camps clear the sprite name; any other camp value leaves it unchanged.
        if (campType == CampType.NightMoon)
        {
            baseSprite.spriteName = string.Empty;
        }
        else if (campType == CampType.StarKing)
        {
            baseSprite.spriteName = string.Empty;
        }
    }

    #endregion 成员方法
}
