/*
 * Shows a hero's physical and spell attack and both defence values, plus an animated viewer count.
 * Outside observer mode it waits for the level's AllReady event and then binds to the main hero;
 * InitInfo can instead bind it to any actor. Once bound, attribute updates rewrite the four labels
 * from the actor's attribute dictionary, and viewer count updates play a plus or minus clip before
 * the number changes. The Info button creates or reuses a hero info panel next to this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using evvaRa.Charactor;
using galvaTra.Charactor;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using cybeZo;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;



public class BattleAttackInfo : MonoBehaviour
{
    /// <summary>
    /// Clip names inside m_animation; their lengths set how long the count coroutines wait.
    /// </summary>
    private const string addCountAnimation = "ViewerNumAnim_Plus";
    private const string subCounAnimation = "ViewerNumAnim_minus";
    UILabel attack_NumLabel = null;
    UILabel spell_NumLabel = null;
    UILabel def_NumLabel = null;
    UILabel magicDef_NumLabel = null;
    GameObject heroInfoPanel = null;
    GameObject infoButton = null;
    DynamicCharactor m_actor = null;
    UILabel currentLooKCount;
    UILabel changeLooKCount;
    Animation m_animation;
    /// <summary>
    /// Last viewer count that finished animating; differences are measured against it.
    /// </summary>
    int currentCount = 0;

    void Awake()
    {
        XDataBattleAttackInfo xData = this.GetComponent<XDataBattleAttackInfo>();
        if(xData != null)
        {
            attack_NumLabel = xData.attack_NumLabel;
            spell_NumLabel = xData.spell_NumLabel;
            def_NumLabel = xData.def_NumLabel;
            magicDef_NumLabel = xData.magicDef_NumLabel;
            heroInfoPanel = xData.heroInfoPanel;
            currentLooKCount = xData.currentLooKCount;
            changeLooKCount = xData.changeLooKCount;
            m_animation = xData.m_animation;
        }

        // In observer mode nothing binds here, which leaves InitInfo to supply the actor.
        if (TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode == false)
        {
            TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.AllReady, InitComponent);
        }
    }

    void InitComponent(object sender, System.EventArgs e)
    {
        if (attack_NumLabel != null)
            attack_NumLabel.text = "0";
        if (spell_NumLabel != null)
            spell_NumLabel.text = "0";
        if (def_NumLabel != null)
            def_NumLabel.text = "0";
        if (magicDef_NumLabel != null)
            magicDef_NumLabel.text = "0";
        // Info is looked up on every AllReady call, and its click handler is replaced rather than
        // added.
        infoButton = transform.FindChild("Info").gameObject;
        if (infoButton != null)
        {
            UIEventListener.Get(infoButton).onClick = InfoButtonClick;
        }

        // With no main hero found, the labels stay at 0 and no update listeners are added.
        m_actor = DynamicCharactorMgr.GetInstance().FindCharactor(TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID());
        if (m_actor == null)
        {
            return;
        }

        // Each key present in the dictionary refreshes its label; SetAttributeInfo ignores keys
        // for other attributes.
        foreach (KeyValuePair<int, int> kvp in m_actor.actorAttributeInfo)
        {
            SetAttributeInfo(kvp.Key);
        }
        AddListener();
    }

    /// <summary>
    /// Rebinds the panel to another actor, dropping old listeners first so a rebind does not
    /// subscribe twice. A null actor returns after that, leaving m_actor and the labels as they
    /// were but without listeners.
    /// </summary>
    public void InitInfo(DynamicCharactor _actor)
    {
        if (m_actor != null)
        {
            RemoveListener();
        }
        if (_actor == null)
        {
            return;
        }
        if (attack_NumLabel != null)
            attack_NumLabel.text = "0";
        if (spell_NumLabel != null)
            spell_NumLabel.text = "0";
        if (def_NumLabel != null)
            def_NumLabel.text = "0";
        if (magicDef_NumLabel != null)
            magicDef_NumLabel.text = "0";
        // Only the label is cleared; currentCount keeps its value for the next animation's
        // difference.
        if (currentLooKCount)
        {
            currentLooKCount.text = "0"; 
        }
        m_actor = _actor;
        if (m_actor == null)
        {
            return;
        }

        foreach (KeyValuePair<int, int> kvp in m_actor.actorAttributeInfo)
        {
            SetAttributeInfo(kvp.Key);
        }
        // RemoveListener has also dropped the AllReady subscription, so a later AllReady no longer
        // calls InitComponent.
        AddListener();
    }
    void InfoButtonClick(GameObject go)
    {
        TSingleton<LevelInfoManager>.GetInstance().SendAttribute();
        if (heroInfoPanel != null)
        {
            GameObject heroInfoObj = null;
            Transform parent = transform.parent;
            // An existing sibling named after the prefab is reused, so repeated clicks open one
            // panel instead of stacking copies.
            if (parent != null && parent.FindChild(heroInfoPanel.name) != null)
            {
                heroInfoObj = parent.FindChild(heroInfoPanel.name).gameObject;
            }
            if (heroInfoObj == null)
            {
                heroInfoObj = NGUITools.AddChild(parent.gameObject, heroInfoPanel);
            }
            if (heroInfoObj != null)
            {
                // The instance is renamed to the prefab name so the lookup above finds it on the
                // next click.
                heroInfoObj.name = heroInfoPanel.name;
                HeroInfoPanel hip = heroInfoObj.GetComponent<HeroInfoPanel>();
                if (hip != null)
                {
                    hip.Show();
                }
            }
        }
    }
    
    void NoticeActorAttributeInfo(object sender, System.EventArgs e)
    {
        // Whatever object raised the event becomes the displayed actor. A sender that is not a
        // DynamicCharactor sets m_actor to null, and nothing is updated.
        m_actor = sender as DynamicCharactor;
        if (m_actor == null)
        {
            return;
        }
        foreach (KeyValuePair<int, int> kvp in m_actor.actorAttributeInfo)
        {
            SetAttributeInfo(kvp.Key);
        }
    }

    /// <summary>
    /// Reads the value by the same key the caller took from the dictionary, so the indexer finds
    /// it; only four attribute ids map to labels.
    /// </summary>
    void SetAttributeInfo(int infoID)
    {
        switch ((CharactorDataDefine.EACTORDATA)infoID)
        {
            case CharactorDataDefine.EACTORDATA.PHYSICAL_ATTACK:
                if (attack_NumLabel != null)
                {
                    attack_NumLabel.text = m_actor.actorAttributeInfo[infoID].ToString();
                }
                break;
            case CharactorDataDefine.EACTORDATA.SPELL_ATTACK:
                if (spell_NumLabel != null)
                {
                    spell_NumLabel.text = m_actor.actorAttributeInfo[infoID].ToString();
                }
                break;
            case CharactorDataDefine.EACTORDATA.PHYSICAL_DEFENCE:
                if (def_NumLabel != null)
                {
                    def_NumLabel.text = m_actor.actorAttributeInfo[infoID].ToString();
                }
                break;
            case CharactorDataDefine.EACTORDATA.MAGIC_DEFENCE:
                if (magicDef_NumLabel != null)
                {
                    magicDef_NumLabel.text = m_actor.actorAttributeInfo[infoID].ToString();
                }
                break;
        }
    }

    void OnCurrentLookCountChange(object obj)
    {
        // Stopping the previous animation leaves currentCount at the last completed value, so the
        // new difference is measured from there.
        StopAllCoroutines();
       int count = (int)obj;

        // An equal count takes the minus path and shows a change of 0.
        if (count > currentCount)
            StartCoroutine(showAddCountAnimation(count));
        else
            StartCoroutine(showSubCountAnimation(count));
    }

    /// <summary>
    /// Waits the clip's length before updating the labels. For example, going from 3 to 5, the
    /// current label becomes 5, the change label ends at 2 and currentCount becomes 5.
    /// </summary>
    IEnumerator showAddCountAnimation(int count)
    {
        float time = m_animation[addCountAnimation].length;
        changeLooKCount.text = (currentCount - count).ToString();
        m_animation.Play(addCountAnimation);
        yield return new WaitForSeconds(time);
        currentLooKCount.text = count.ToString();
        changeLooKCount.text = ( count - currentCount).ToString();
        currentCount = count;
    }
    
    IEnumerator showSubCountAnimation(int count)
    {
        float time = m_animation[subCounAnimation].length;
        // For a drop from 5 to 3, the change label shows -2 during the clip, and then the current
        // label becomes 3.
        changeLooKCount.text = (count - currentCount).ToString();
        m_animation.Play(subCounAnimation);
        yield return new WaitForSeconds(time);
        currentLooKCount.text = count.ToString();
        currentCount = count;
    }


    void AddListener()
    {
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.UpdateLookerCount, OnCurrentLookCountChange);
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.AttributeInfo, NoticeActorAttributeInfo);
    }

    void RemoveListener()
    {
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.UpdateLookerCount, OnCurrentLookCountChange);

        // Also removes the AllReady handler; both OnDestroy and a rebind through InitInfo rely on
        // this to stop InitComponent from running later.
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.AllReady, InitComponent);
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.AttributeInfo, NoticeActorAttributeInfo);
    }

    void OnDestroy()
    {
        RemoveListener();
    }
}
