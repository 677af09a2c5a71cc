/*
 * Shows how many items of one configured class and subclass the given actor holds in its battle
 * tool bag, with the icon at full alpha when there are some and at half alpha when there are none.
 * Awake copies settings and widgets from XDataOBBattleEye. The first InitInfo call that finds a
 * bag looks up the Icon child, subscribes _ItemChange to every slot and runs one count. A static
 * lastIndex, shared by every instance, records the slot index of the last match found by the most
 * recent count.
 */
using System;
using UnityEngine;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag;
using galvaTra.Charactor;
using cybeZo;
public class OBBattleEye : MonoBehaviour
{
    private int joyAlign;
    private UILabel numLabel;

    private PlayerBag mPack;
    private int classType;
    private int subClassType;
    private bool haveItem = false;
    private UISprite Bg;

    private DynamicCharactor m_actor;

    void Awake()
    {
        XDataOBBattleEye xData = GetComponent<XDataOBBattleEye>();
        if (xData != null)
        {
            enabled = xData.enabled;
            joyAlign = xData.joyAlign;
            numLabel = xData.numLabel;
            classType = xData.classType;
            subClassType = xData.subClassType;
            Bg = xData.Bg;
        }
    }

    void OnDestroy()
    {
        if (mPack != null)
        {
            // Walks MaxCount slots, the same range used when the listeners were added, so each
            // added listener is removed.
            for (int i = 0; i < mPack.MaxCount; i++)
            {
                if (mPack.getSlot(i) != null)
                {
                    mPack.getSlot(i).RemoveSlotChangeListener(_ItemChange);
                }
            }
        }
    }

    /// <summary>
    /// Static, so every instance writes the same value and EyeIndex reports the scan that ran last.
    /// It starts at -1 and is not reset when a scan finds nothing.
    /// </summary>
    private static int lastIndex=-1;

    public static int EyeIndex
    {
        get
        {
            return lastIndex;
        }
    }

    public void InitInfo(DynamicCharactor actor)
    {
        if(actor == null)
        {
            return;
        }

        m_actor = actor;


        // finishInit becomes true only once a bag has been found, so later calls retry until then.
        // Calls after that only replace m_actor; the subscribed bag stays the same.
        if (!finishInit)
        {
            // _Init runs first because _ItemChange writes uiSprite alpha.
            _Init();
            InitBattleEye();
        }
    }


    private bool finishInit = false;
    private UISprite uiSprite;
    /// <summary>
    /// 初始化战斗消耗品
    /// </summary>
    private void InitBattleEye()
    {
        if(m_actor == null)
        {
            return;
        }

        // 初始化战斗消耗品数据
        mPack = TSingleton<BattlePlayerBagManager>.GetInstance().GetPlayerBag(m_actor.InstanceID, BattleBagType.BBT_OBToos);

        if (mPack != null)
        {
            for (int i=0; i<mPack.MaxCount; ++i)
            {
                if (mPack.getSlot(i) != null)
                {
                    mPack.getSlot(i).AddSlotChangeListener(_ItemChange);
                }
            }
            
            finishInit = true;
        }
        if (mPack != null)
        {
            // Counts once now so the label is correct before any slot changes; the slot index
            // argument is not used by _ItemChange.
            _ItemChange(0);
        }
    }

    /// <summary>
    /// Sums ItemCount over every slot whose item matches classType and subClassType, whatever slot
    /// changed. For example, matching items in slots 2 and 5 with counts 1 and 3 give the label "4"
    /// and set lastIndex to 5.
    /// </summary>
    private void _ItemChange(int slotIndex)
    {
        int count = 0;
        for (int i = 0; i < mPack.Count(); i++)
        { 
            PlayerBagSlot slot = mPack.getSlot(i);
            if(slot == null)
            {
                continue;
            }

            if (slot.PropItem != null && slot.ItemCount > 0 && (int)slot.PropItem.ClassType == classType && slot.PropItem.SubClass == subClassType)
            {
                count += slot.ItemCount;
                lastIndex = i;
            }
        }

        if (count > 0)
        {
            numLabel.enabled = true;
            numLabel.text = string.Empty + count;
            haveItem = true;
            uiSprite.alpha = 1.0f;
        }
        else
        {
            numLabel.enabled = false;
            numLabel.text = string.Empty;
            haveItem = false;
            uiSprite.alpha = 0.5f;
        }

    }

    private void _Init()
    {
        _InitCompoent();
    }

    private void _InitCompoent()
    {
        Transform trans = transform;
        
        // Expects a child named Icon carrying a UISprite.
        uiSprite = trans.Find("Icon").GetComponent<UISprite>();
    }
}
