/*
 * Fills one kill-notice row: the team background, the killer and victim icons and up to four
 * assist icons, all drawn from a shared dynamic atlas by way of BattleNoticeMgr. Scene references
 * are read from the XData component in Awake, and Init must be called before the row shows
 * anything.
 */
using UnityEngine;
using System.Collections.Generic;
using selneRo.GameLogic.Others.BattleNoticeSystem;
using selneRo.Project.UIScript;

public class PcBattleKillItem : MonoBehaviour
{
    /// <summary>
    /// Sprites for the killer and the victim; either may be unset, in which case its icon is
    /// skipped.
    /// </summary>
    private UISprite m_killHero;
    private UISprite m_deadItem;

    private List<UISprite> m_helpHero;

    private GameObject m_blueTeamBackground;
    private GameObject m_redTeamBackground;

    private UIAtlas mDynamicAtlas;
    private void Awake()
    {
        XDataPcBattleKillItem xd = GetComponent<XDataPcBattleKillItem>();
        if (xd != null)
        {
            enabled = xd.enabled;
            m_killHero = xd.killHero;
            m_deadItem = xd.deadItem;
            m_helpHero = xd.helpHero;
            m_blueTeamBackground = xd.team1;
            m_redTeamBackground = xd.team2;
        }
    }

    /// <summary>
    /// Public entry point; all the work is done in initInfo.
    /// </summary>
    public void Init(int killHeroId, List<int> helpHeros, int deadHeroId, int attackTeamId)
    {
        initInfo(killHeroId, helpHeros, deadHeroId, attackTeamId);
    }

    public void SetActive(bool isActive)
    {
        this.gameObject.SetActive(isActive);
    }

    public void SetPosition(Vector3 position)
    {
        // The position is relative to the parent, not in world space.
        this.transform.localPosition = position;
    }

    /// <summary>
    /// 初始化对象的数据信息
    /// </summary>
    private void initInfo(int killHeroId, List<int> helpHeros, int deadHeroId, int attackTeamId)
    {
        // Team 1 shows the blue background; any other team id shows the red one.
        m_blueTeamBackground.SetActive(attackTeamId == 1);
        m_redTeamBackground.SetActive(attackTeamId != 1);

        // The atlas is fetched once and reused on later Init calls; while it cannot be found, only
        // the backgrounds change.
        if (mDynamicAtlas == null)
        {
            mDynamicAtlas = cybeZo.TSingleton<DynamicAtlas>.GetInstance().GetAtlas(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["BattleDynamicAtlas"]);
        }

        if (mDynamicAtlas != null)
        {
            if (m_killHero)
            {
                m_killHero.atlas = mDynamicAtlas;
                // Id 43001 is looked up as 430; all other ids are passed through unchanged.
                if (killHeroId == 43001)
                {
                    m_killHero.spriteName = cybeZo.TSingleton<BattleNoticeMgr>.GetInstance().GetHeroIconByInstanceID(430);
                }
                else
                {
                    m_killHero.spriteName = cybeZo.TSingleton<BattleNoticeMgr>.GetInstance().GetHeroIconByInstanceID(killHeroId);
                }
            }
            if (m_deadItem)
            {
                m_deadItem.atlas = mDynamicAtlas;
                if (deadHeroId == 43001)
                {
                    m_deadItem.spriteName = cybeZo.TSingleton<BattleNoticeMgr>.GetInstance().GetHeroIconByInstanceID(430);
                }
                else
                {
                    m_deadItem.spriteName = cybeZo.TSingleton<BattleNoticeMgr>.GetInstance().GetHeroIconByInstanceID(deadHeroId);
                }
            }

            // Exactly four assist slots are handled, so m_helpHero needs at least four entries;
            // assists past the fourth are not shown, and a null list hides every slot. E.g. two
            // assists fill slots 0 and 1 and hide 2 and 3.
            for (int i = 0; i < 4; ++i)
            {
                if (helpHeros != null)
                {
                    if (i < helpHeros.Count)
                    {
                        m_helpHero[i].gameObject.SetActive(true);
                        m_helpHero[i].atlas = mDynamicAtlas;
                        //设置头像
                        m_helpHero[i].spriteName = cybeZo.TSingleton<BattleNoticeMgr>.GetInstance().GetHeroIconByInstanceID(helpHeros[i]);
                        // The icon set just above is replaced here, using the same 43001 rule as
                        // for the killer and the victim.
                        if (helpHeros[i] == 43001)
                        {
                            m_helpHero[i].spriteName = cybeZo.TSingleton<BattleNoticeMgr>.GetInstance().GetHeroIconByInstanceID(430);
                        }
                        else
                        {
                            m_helpHero[i].spriteName = cybeZo.TSingleton<BattleNoticeMgr>.GetInstance().GetHeroIconByInstanceID(helpHeros[i]);
                        }
                    }
                    else
                    {
                        m_helpHero[i].gameObject.SetActive(false);
                    }
                }
                else
                {
                    m_helpHero[i].gameObject.SetActive(false);
                }
            }
        }
    }

    private void Update()
    {
    }
}
