/*
 * Base for minimap markers, with helpers that colour a UISprite by team or camp and set a local
 * position. Each helper does nothing when given a null sprite or transform.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;


public class BaseMiniMapObject : MonoBehaviour
{
    protected virtual void Awake()
    {

    }

    /// <summary>
    /// Only the exact player team ID counts as an ally and gets green; every other team ID gets
    /// red.
    /// </summary>
    public void SetSpriteTeam(UISprite frame, int teamId)
    {
        if (teamId == LevelInfoManager.GetInstance().PlayerTeamID)
        {
            this.SetSpriteColor(frame, AllyColor);
        }
        else
        {
            this.SetSpriteColor(frame, EnemyColor);
        }
    }

    /// <summary>
    /// Camp types other than SENTINEL and SCOURGE leave the sprite's colour unchanged.
    /// </summary>
    public void SetSpriteCamp(UISprite frame, CampType type)
    {
        if (type == CampType.SENTINEL)
        {
            this.SetSpriteColor(frame, this.sentinelColor);
        }
        else if (type == CampType.SCOURGE)
        {
            this.SetSpriteColor(frame, this.scourgeColor);
        }
    }

    public void SetSpriteColor(UISprite sprite, Color clr)
    {
        if (sprite != null)
        {
            sprite.color = clr;
        }
    }

    public void SetLocalPosition(Transform t, Vector3 p)
    {
        if (t != null)
        {
            t.localPosition = p;
        }
    }

    #region text_parm
    Color   AllyColor  = Color.green; //新增友方标记的颜色
    Color   EnemyColor = Color.red;          //新增敌方标记的颜色
	Color sentinelColor = new Color(60.0f / 255.0f, 193.0f / 255.0f, 1.0f, 1.0f);	//60,193,255 天		
	Color scourgeColor = new Color(231.0f / 255.0f, 92.0f / 255.0f, 71.0f / 255.0f, 1.0f);	//231,92,71  地
    #endregion
}
