/*
 * Drives a hero portrait widget: health bar, mana or rage bar, icon and revive countdown. InitInfo
 * swaps the watched character, unsubscribing from the previous one and subscribing to the
 * character found by the given actor's OwnerID. From then on, data-change callbacks recompute the
 * bar fills and alive-state callbacks toggle the countdown. Widget references are copied from an
 * XDataHeroData component in Awake, so InitInfo must run after Awake for the icon and bars to
 * update. OnDestroy unsubscribes so the character stops calling into this component.
 */
using UnityEngine;
using UnityEngine.Events;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.UIDataManager;
using evvaRa.Charactor;
using galvaTra.Charactor;
using static evvaRa.Charactor.CharactorDataDefine;

/// <summary>
/// 血条显示组件
/// </summary>
public class HeroData : MonoBehaviour
{
    private UISprite HPSprite;
    private UISprite MpSprite;
    private UILabel CDTime;
    private UITexture heroIcon;
    private GameObject objCDBg;
    /// <summary>
    /// Character whose data is shown; RemovetListener clears it after unsubscribing.
    /// </summary>
    DynamicCharactor m_actor = null;

    void Awake()
    {
        var data = this.GetComponent<XDataHeroData>();
        if (data != null)
        {
            heroIcon = data.heroIcon;
            HPSprite = data.HPSprite;
            MpSprite = data.MpSprite;
            CDTime = data.CDTime;
            objCDBg = data.objCDBg;
        }
    }

    /// <summary>
    /// Shows the character registered under actor.OwnerID, not actor itself. A null actor leaves
    /// the panel detached after the old listeners are removed.
    /// </summary>
    public void InitInfo(DynamicCharactor actor)
    {
        if (m_actor != null)
        {
            RemovetListener();
        }

        if (actor != null)
        {
            m_actor = DynamicCharactorMgr.GetInstance().FindCharactor(actor.OwnerID);
            InitCommpoment();
        }
    }

    private void InitCommpoment()
    {
        if (m_actor != null)
        {
            AddListener();
            if (heroIcon != null)
            {
                // The texture arrives through a callback; the check inside covers the widget being
                // destroyed before then, since destroyed Unity objects compare equal to null.
                HeroPictureManager.Instance.GetHeroHeadTexture2(
                    m_actor.staticData.RoleID, delegate(Texture2D tex)
                    {

                        if (heroIcon != null)
                        {
                            heroIcon.mainTexture = tex;
                        }
                    });
            }
            if (objCDBg != null)
            {
                objCDBg.SetActive(false);
            }

            if (CDTime != null)
            {
                CDTime.text = string.Empty;
            }

            //根据角色技能类型初始化蓝的颜色
            if (MpSprite != null)
            {
                // Rage bars start empty and energy bars start full; ACT_NONE only empties the bar
                // and keeps its current color.
                if (m_actor.staticData.ConsumeType == EACTORCONSUMTYPE.ACT_RAGE)
                {
                    MpSprite.color = new Color(254f / 255f, 541f / 255f, 40f / 255f);
                    MpSprite.fillAmount = 0;
                }
                else if (m_actor.staticData.ConsumeType == EACTORCONSUMTYPE.ACT_ENERGY)
                {
                    MpSprite.color = new Color(37f / 255f, 216f / 255f, 254f / 255f);
                    MpSprite.fillAmount = 1;
                }
                else if (m_actor.staticData.ConsumeType == EACTORCONSUMTYPE.ACT_NONE)
                {
                    MpSprite.fillAmount = 0;
                }
            }
        }
    }

    private void AddListener()
    {
        if (m_actor != null && m_actor.DynamicData != null)
        {
            // Current HP and max HP both feed updateBlood, so a change to either one recomputes
            // the fill.
            m_actor.DynamicData.AddDataChangeListener(TableCharactorDynamicDataDefines.DYNAMIC_CHARACTOR_HP, updateBlood);
            m_actor.DynamicData.AddDataChangeListener(TableCharactorDynamicDataDefines.STATIC_CHARACTOR_HP_MAX, updateBlood);
            // Which second bar is watched depends on ConsumeType, and other types subscribe
            // nothing for it. RemovetListener uses the same switch, so ConsumeType must not change
            // between the two calls.
            switch (m_actor.staticData.ConsumeType)
            {
                case EACTORCONSUMTYPE.ACT_RAGE:
                    {
                        m_actor.DynamicData.AddDataChangeListener(TableCharactorDynamicDataDefines.DYNAMIC_CHARACTOR_XP, updateXP);
                        m_actor.DynamicData.AddDataChangeListener(TableCharactorDynamicDataDefines.STATIC_CHARACTOR_XP_MAX, updateXP);
                    }
                    break;
                case EACTORCONSUMTYPE.ACT_ENERGY:
                    {
                        m_actor.DynamicData.AddDataChangeListener(TableCharactorDynamicDataDefines.DYNAMIC_CHARACTOR_MAGIC, updateMagic);
                        m_actor.DynamicData.AddDataChangeListener(TableCharactorDynamicDataDefines.STATIC_CHARACTOR_MAGIC_MAX, updateMagic);
                    }
                    break;
            }

            m_actor.ReliveCD.AddListener(_ShowMyReliveCD);
            m_actor.Alive.AddListener(_OnMyHeroAliveState);
        }
    }

    private void RemovetListener()
    {
        if (m_actor != null && m_actor.DynamicData != null)
        {
            m_actor.DynamicData.RemoveDataChangeListener(TableCharactorDynamicDataDefines.DYNAMIC_CHARACTOR_HP, updateBlood);
            m_actor.DynamicData.RemoveDataChangeListener(TableCharactorDynamicDataDefines.STATIC_CHARACTOR_HP_MAX, updateBlood);
            switch (m_actor.staticData.ConsumeType)
            {
                case EACTORCONSUMTYPE.ACT_RAGE:
                    {
                         m_actor.DynamicData.RemoveDataChangeListener(TableCharactorDynamicDataDefines.DYNAMIC_CHARACTOR_XP, updateXP);
                         m_actor.DynamicData.RemoveDataChangeListener(TableCharactorDynamicDataDefines.STATIC_CHARACTOR_XP_MAX, updateXP);
                    }
                    break;
                case
                    EACTORCONSUMTYPE.ACT_ENERGY:
                    {
                         m_actor.DynamicData.RemoveDataChangeListener(TableCharactorDynamicDataDefines.DYNAMIC_CHARACTOR_MAGIC, updateMagic);
                         m_actor.DynamicData.RemoveDataChangeListener(TableCharactorDynamicDataDefines.STATIC_CHARACTOR_MAGIC_MAX, updateMagic);
                    }
                    break;
            }

            m_actor.ReliveCD.RemoveListener(_ShowMyReliveCD);
            m_actor.Alive.RemoveListener(_OnMyHeroAliveState);

            m_actor = null;
        }
    }

    /// <summary>
    /// The arguments are ignored because this handler serves both HP and max HP, so both values are
    /// reread. E.g. HP 350 of 700 gives a fill of 0.5; a max of 0 or less is treated as 1.
    /// </summary>
    private void updateBlood(int cur, int last)
    {
        if ( null == m_actor || null == m_actor.DynamicData )
        {
            return;
        }

        int iCur = 0;
        if( ! m_actor.DynamicData.GetValue(TableCharactorDynamicDataDefines.DYNAMIC_CHARACTOR_HP , out iCur ) )
        {
            return;
        }

        int iMax = 0;
        if ( ! m_actor.DynamicData.GetValue(TableCharactorDynamicDataDefines.STATIC_CHARACTOR_HP_MAX, out iMax) )
        {
            return;
        }

        if ( iMax <= 0 )
        {
            iMax = 1;
        }

        if (null != HPSprite)
        {
            HPSprite.fillAmount = 1f*iCur/iMax;
        }
    }

    /// <summary>
    /// Same rereading approach as updateBlood, applied to rage (XP) and its maximum, and drawn on
    /// the second bar.
    /// </summary>
    private void updateXP(int cur, int last)
    {
        if (null == m_actor || null == m_actor.DynamicData || null == MpSprite )
        {
            return;
        }

        int iCur = 0;
        if (!m_actor.DynamicData.GetValue(TableCharactorDynamicDataDefines.DYNAMIC_CHARACTOR_XP, out iCur))
        {
            return;
        }

        int iMax = 0;
        if (!m_actor.DynamicData.GetValue(TableCharactorDynamicDataDefines.STATIC_CHARACTOR_XP_MAX, out iMax))
        {
            return;
        }

        if (iMax <= 0)
        {
            iMax = 1;
        }

        if (null != MpSprite)
        {
            MpSprite.fillAmount = 1f * iCur / iMax;
        }
     }

    /// <summary>
    /// Same rereading approach as updateBlood, applied to magic and its maximum, for energy-type
    /// characters.
    /// </summary>
    private void updateMagic(int cur, int last)
    {
        if (null == m_actor || null == m_actor.DynamicData || null == MpSprite)
        {
            return;
        }

        int iCur = 0;
        if (!m_actor.DynamicData.GetValue(TableCharactorDynamicDataDefines.DYNAMIC_CHARACTOR_MAGIC, out iCur))
        {
            return;
        }

        int iMax = 0;
        if (!m_actor.DynamicData.GetValue(TableCharactorDynamicDataDefines.STATIC_CHARACTOR_MAGIC_MAX, out iMax))
        {
            return;
        }

        if (iMax <= 0)
        {
            iMax = 1;
        }

        if (null != MpSprite)
        {
            MpSprite.fillAmount = 1f * iCur / iMax;
        }
    }

    private void _ShowMyReliveCD(int cur, int last)
    {
        // The countdown shows only while the alive callback has marked the hero dead, and negative
        // values are ignored. The label is activated here; on revival only its text is cleared.
        if (cur >= 0 && bShowMyHeroReliveCD )
        {
            if (CDTime != null)
            { 
                CDTime.gameObject.SetActive(true);
                CDTime.text = cur.ToString();   
            }
        }
    }

    /// <summary>
    /// False until the first alive-state change, so countdown ticks before that are not shown.
    /// </summary>
    bool bShowMyHeroReliveCD = false;
    private void _OnMyHeroAliveState(bool cur, bool last)
    {
        bShowMyHeroReliveCD = !cur;

        // On revival the countdown is cleared and the second bar is reset to its starting fill by
        // ConsumeType; HP is left for the next HP callback to refill.
        if (cur)
        {
            if (CDTime != null)
            {
                CDTime.text = string.Empty;
            }

            if (objCDBg != null)
            {
                objCDBg.SetActive(false);
            }

            if (null != MpSprite)
            {
                if (m_actor.staticData.ConsumeType == EACTORCONSUMTYPE.ACT_RAGE)
                {
                    MpSprite.fillAmount = 0;
                }
                else if (m_actor.staticData.ConsumeType == EACTORCONSUMTYPE.ACT_ENERGY)
                {
                    MpSprite.fillAmount = 1;
                }
                else if (m_actor.staticData.ConsumeType == EACTORCONSUMTYPE.ACT_NONE)
                {
                    MpSprite.fillAmount = 0;
                }
            }

        }
        else
        {
            // On death the background is shown and both bars drop to 0.
            if (null != objCDBg)
            {
                objCDBg.SetActive(true);
            }

            if (null != HPSprite)
            {
                HPSprite.fillAmount = 0;
            }

            if (null != MpSprite)
            {
                MpSprite.fillAmount = 0;
            }
        }
    }

    void OnDestroy()
    {
        // Unsubscribes in case the component is destroyed while a character is still attached.
        RemovetListener();
        m_actor = null;
    }
}
