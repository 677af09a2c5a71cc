/*
 * Shows another character's head icon, health bar and four combat stat labels, and keeps the
 * health bar current while the panel is open. Awake copies widget references from the
 * XDataBattleOtherInfo component on the same object. Show stores the actor and runs Init, which
 * fills every widget once and then subscribes updateBlood to changes of health and of max health.
 * Hide and OnDestroy remove those two listeners and clear the actor, so updateBlood returns early
 * if it is called after that.
 */
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;
using cybeZo;

using UnityEngine;
public class BattleOtherInfo : NGUIBasePanel
{
    /// <summary>
    /// Filled sprite whose fillAmount is health divided by max health, from 0 to 1 when health
    /// stays within max health.
    /// </summary>
    public UISprite HpSprite;
    public UILabel HpNumLabel;
    public UISprite headIcon;

    private UILabel attack_NumLabel;              //攻击力 左第一个
    private UILabel spell_NumLabel;            //魔法力 左第二个
    private UILabel def_NumLabel;            //防御力 右第一个
    private UILabel magicDef_NumLabel;            //魔防力 右第二个

    /// <summary>
    /// Character whose data is on display; set by Show and cleared by RemoveListener.
    /// </summary>
    private DynamicCharactor m_actor;

    void Awake()
    {
        XDataBattleOtherInfo xData = GetComponent<XDataBattleOtherInfo>();
        if (xData != null)
        {
            // Takes the enabled state from the data component, so a component disabled there
            // starts disabled here.
            enabled = xData.enabled;

            HpSprite = xData.HpSprite;
            HpNumLabel = xData.HpNumLabel;
            headIcon = xData.headIcon;

            attack_NumLabel = xData.attack_NumLabel;
            spell_NumLabel = xData.spell_NumLabel;
            def_NumLabel = xData.def_NumLabel;
            magicDef_NumLabel = xData.magicDef_NumLabel;
        }
    }

    private void Init()
    {
        InitData();
        InitListener();
    }

    /// <summary>
    /// Reads every displayed value from the actor's dynamic data. A failed read of health, max
    /// health, physical attack, physical defence or spell defence returns at once, so the widgets
    /// after it keep their earlier text. A failed spell attack read shows 0 instead.
    /// </summary>
    private void InitData()
    {
        if(m_actor == null)
        {
            return;
        }

        DynamicCharactor.DynamicCharactorData mainData = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(m_actor.staticData.RoleID);

        if (mainData != null && headIcon)
        {
            // The atlas is assigned only when the sprite has none yet; a spriteName is only found
            // within an atlas.
            if (headIcon.atlas == null)
            {
                headIcon.atlas = TSingleton<selneRo.Project.UIScript.DynamicAtlas>.GetInstance().GetAtlas(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["BattleDynamicAtlas"]);
            }

            headIcon.spriteName =mainData.Icon;
        }

        if (HpSprite != null)
        {
            int health;
            if (!m_actor.DynamicData.GetValue((int)DynamicCharactorData.DataMemberType.eHealth, out health))
                return;
            int maxHealth;
            if (!m_actor.DynamicData.GetValue((int)DynamicCharactorData.DataMemberType.eMaxHealth, out maxHealth))
                return;
            // A max health of 0 or less is treated as 1, so the division cannot be by zero: health
            // 0 with max 0 shows "0/1" and an empty bar, while 250 of 1000 gives 0.25.
            if (maxHealth <= 0)
                maxHealth = 1;
            if (HpNumLabel)
            {
                HpNumLabel.text = string.Format("{0}/{1}", health, maxHealth);
            }
            HpSprite.fillAmount = 1.0f * health / maxHealth;
        }


        if (attack_NumLabel)
        {
            int attack = 0;
            if (!m_actor.DynamicData.GetValue((int)DynamicCharactorData.DataMemberType.ePhysicalAttack, out attack))
                return;

            attack_NumLabel.text = attack.ToString();
        }


        if (spell_NumLabel)
        {
            int spell = 0;
            if (!m_actor.DynamicData.GetValue((int)DynamicCharactorData.DataMemberType.eSpellAttack, out spell))
                spell = 0;

            spell_NumLabel.text = spell.ToString();
        }


        if (def_NumLabel)
        {
            int def = 0;
            if (!m_actor.DynamicData.GetValue((int)DynamicCharactorData.DataMemberType.ePhysicalDefence, out def))
              return;

            def_NumLabel.text = def.ToString();
        }


        if (magicDef_NumLabel)
        {
            int magicDef = 0;
            if (!m_actor.DynamicData.GetValue((int)DynamicCharactorData.DataMemberType.eSpellDefence, out magicDef))
              return;

          magicDef_NumLabel.text = magicDef.ToString();
        }
    }

    private void InitListener()
    {
        // Both listeners go to updateBlood, because a change to either value alters the same
        // ratio.
        if (m_actor != null && m_actor.staticData != null)
        {
            m_actor.DynamicData.AddDataChangeListener((int)DynamicCharactorData.DataMemberType.eHealth, updateBlood);
            m_actor.DynamicData.AddDataChangeListener((int)DynamicCharactorData.DataMemberType.eMaxHealth, updateBlood);
        }

    }

    private void RemoveListener()
    {

        if (m_actor != null && m_actor.staticData != null)
        {
            m_actor.DynamicData.RemoveDataChangeListener((int)DynamicCharactorData.DataMemberType.eHealth, updateBlood);
            m_actor.DynamicData.RemoveDataChangeListener((int)DynamicCharactorData.DataMemberType.eMaxHealth, updateBlood);
        }
        // Cleared after the listeners are removed, because the removal needs the actor reference.
        m_actor = null;
    }

    void OnDestroy()
    {
        RemoveListener();

        base.OnDestroy();
    }

    public override bool Hide()
    {
        // Listeners are removed before base.Hide, while m_actor still refers to the shown actor.
        RemoveListener();
        return base.Hide();
    }

    public void Show(DynamicCharactor actor)
    {
        base.Show();

        // The actor is set after base.Show and before Init, because InitData and InitListener both
        // read m_actor.
        m_actor = actor;
        Init();
    }


    /// <summary>
    /// The cur and last arguments are ignored: the handler serves both health and max health, so it
    /// rereads both values and applies the same rule that raises a max of 0 or less to 1, as
    /// InitData does.
    /// </summary>
    private void updateBlood(int cur, int last)
    {
        if(m_actor == null || m_actor.DynamicData == null)
        {
            return;
        }

        int health;
        if (!m_actor.DynamicData.GetValue((int)DynamicCharactorData.DataMemberType.eHealth, out health))
            return;
        int maxHealth;
        if (!m_actor.DynamicData.GetValue((int)DynamicCharactorData.DataMemberType.eMaxHealth, out maxHealth))
            return;
        if (maxHealth <= 0)
            maxHealth = 1;
        HpSprite.fillAmount = 1.0f * health / maxHealth;
        if (HpNumLabel)
        {
            HpNumLabel.text = string.Format("{0}/{1}", health, maxHealth);
        }
    }

}
