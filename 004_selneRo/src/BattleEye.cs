/*
 * Shows how many items of one bag class and subclass the active hero carries in its battle bag,
 * and opens the skill joystick in Eye mode when pressed. Awake copies settings from an
 * XDataBattleEye component, caches the "Eye" sprite and the start position, and subscribes to
 * EasyTouch touch events and to battle start. On battle start the handler unsubscribes itself,
 * fetches the bag, listens to each slot and runs an initial recount through _ItemChange. During a
 * joystick drag the touch handlers hide the button and then restore it at its start position.
 */
using System;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameLogic;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag;
using selneRo.Project.Assets.Scripts.LevelScript;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.UIScript;
using cybeZo;
using PlayerUIManager;

public class BattleEye : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances: the index of the last matching slot from any instance's most recent
    /// recount that found a match; it starts at -1 and is not reset when nothing matches.
    /// </summary>
    public static int EyeIndex
    {
        get
        {
            return lastIndex;
        }
    }
    private static int lastIndex = -1;
    private static Transform _CameraCacheTransform;
    int joyAlign;
    UILabel numLabel;
    /// <summary>
    /// Cast to PropClassType in _ItemChange and compared together with subClassType against each
    /// slot's item.
    /// </summary>
    private int classType;//背包道具状态(天珠、武器、护符)
    private int subClassType;
    private PlayerBag mPack;
    private DynamicCharactor mActor;
    /// <summary>
    /// Gates OnPress; set by each recount.
    /// </summary>
    private bool haveItem = false;
    private UISprite Bg;
    void Awake()
    {
        //数据复制处理
        XDataBattleEye Data = this.GetComponent<XDataBattleEye>();
        if (Data != null)
        {
            this.enabled = Data.enabled;
            this.joyAlign = Data.joyAlign;
            this.numLabel = Data.numLabel;
            this.classType = Data.classType;
            this.subClassType = Data.subClassType;
            this.Bg = Data.Bg;
        }
        _Init();
    }

    void OnDestroy()
    {
        if (null != mPack)
        {
            //取消监听该背包中的物品变化消息
            for (int i = 0; i < mPack.MaxCount; i++)
            {
                if (null != mPack.getSlot(i))
                    mPack.getSlot(i).RemoveSlotChangeListener(_ItemChange);
            }
        }

        _RemoveListener();
        // Removing the battle-start listener here covers the case where the battle never started,
        // because the handler otherwise removes itself.
        TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().m_BattleStarted.RemoveListener(_OnBattleStartStateChanged);
    }

    void _OnBattleStartStateChanged(bool cur, bool last)
    {
        if (cur)
        {
            // One-shot: later battle-start changes are ignored.
            TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().m_BattleStarted.RemoveListener(_OnBattleStartStateChanged);

            if (null == BvEventProcess.Instance.CurActiveHero)
            {
                return;
            }

            //设置背包
            mPack = TSingleton<BattlePlayerBagManager>.GetInstance().GetPlayerBag(BvEventProcess.Instance.CurActiveHero.OwnerID, BattleBagType.BagType_ZhanDouBaoGuo);
            if (null != mPack)
            {
                //获得该背包中的物品变化消息
                for (int i = 0; i < mPack.MaxCount; i++)
                {
                    if (null != mPack.getSlot(i))
                        mPack.getSlot(i).AddSlotChangeListener(_ItemChange);
                }
            }
            // The slot index argument is not used; every call recounts the whole bag.
            _ItemChange(0);
        }
    }

    /// <summary>
    /// Sums ItemCount over matching slots. For example, slots 2 and 5 holding 3 and 1 show "4", set
    /// lastIndex to 5 and give full alpha. No match gives alpha 0.5, an empty label and a hidden
    /// background. numLabel, uiSprite and Bg must be set before the first call.
    /// </summary>
    void _ItemChange(int slotIndex)
    {
        int iTempCount=0;
        // A missing bag at battle start counts as no matching item.
        for (int i = 0; null != mPack && i < mPack.Count(); i++)
        {
            PlayerBagSlot pSlot = mPack.getSlot(i);
            if (null == pSlot)
                continue;
            if (pSlot.PropItem != null && pSlot.ItemCount > 0 && pSlot.PropItem.ClassType == (selneRo.Project.Assets.Scripts.Prop.GameProp.PropClassType)classType && pSlot.PropItem.SubClass == subClassType)
            {
                iTempCount += pSlot.ItemCount;
                lastIndex = i;
            }
        }
        if (iTempCount> 0)
        {
            numLabel.enabled = true;
            numLabel.text = string.Empty + iTempCount;
            haveItem = true;
            uiSprite.alpha = 1f;
            Bg.enabled = true;
        }
        else
        {
            numLabel.enabled = false;
            numLabel.text = string.Empty;
            haveItem = false;
            uiSprite.alpha = 0.5f;
            Bg.enabled = false;
        }
    }

    #region 控制游戏源于NGUI
    private UISprite uiTouchSprite;
    private UISprite uiSprite;
    Vector3 vecEyeInitPositon;

    void _Init()
    {
        _InitCompoent();
        _InitListener();
    }

    void _InitCompoent()
    {
        Transform ctrlTransform = this.transform;
        vecEyeInitPositon = ctrlTransform.localPosition;
        uiSprite = ctrlTransform.Find("Eye").GetComponent<UISprite>();
    }

    void _InitListener()
    {
        EasyTouch.On_TouchDown += new EasyTouch.TouchDownHandler(On_TouchDown);
        EasyTouch.On_TouchUp += new EasyTouch.TouchUpHandler(On_TouchUp);
        TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().m_BattleStarted.AddListener(_OnBattleStartStateChanged);
    }

    void _RemoveListener()
    {
        EasyTouch.On_TouchDown -= new EasyTouch.TouchDownHandler(On_TouchDown);
        EasyTouch.On_TouchUp -= new EasyTouch.TouchUpHandler(On_TouchUp);
    }

    /// <summary>
    /// 点击事件
    /// </summary>
    /// <param name="bPress"></param>
    void OnPress(bool bPress)
    {
        // Reacts only to press-down, with items held and a living hero, and only while the skill
        // joystick is not already enabled.
        if (bPress && haveItem && null != BvEventProcess.Instance.CurActiveHero && BvEventProcess.Instance.CurActiveHero.Alive.Value)
        {
            if (!EasyJoystickNGUI.Instance(JoystickListener.JoyStickIndex.Skill).enabled)
            {
                JoystickListener.CurrentJoyStickType = JoystickListener.JoyStickType.Eye;
                _ShowJoyDial();
            }
            return;
        }
    }

    /// <summary>
    /// Requires a BoxCollider on this object, since its size scaled by lossyScale is passed as the
    /// second argument to SetCenterPosition.
    /// </summary>
    void _ShowJoyDial()
    {
        //技能摇杆相关
        SkillButtonPressEffect.Instance.ShowMaxDis(8);
        SkillButtonPressEffect.Instance.ChangeEyePostion(0);
        SkillButtonPressEffect.Instance.ShowEffect(SkillPressEffect.PRESS_MOVE);
        SkillButtonPressEffect.Instance.SetColor(true);
        //更新主角技能中心位置
        if (null != SkillButtonPressEffect.Instance.m_skillSelEffect && SkillButtonPressEffect.Instance.m_skillSelEffect.activeSelf)
        {
            BvEventProcess.Instance.CurActiveHero.Skilltransform.rotation = SkillButtonPressEffect.Instance.m_skillSelEffect.transform.rotation;
            BvEventProcess.Instance.CurActiveHero.Skilltransform.position = SkillButtonPressEffect.Instance.m_skillSelEffect.transform.GetChild(0).position;
        }
        EasyJoystickNGUI.Instance(JoystickListener.JoyStickIndex.Skill).enabled = true;
        EasyJoystickNGUI.Instance(JoystickListener.JoyStickIndex.Skill).isActivated = true;

        Vector3 center = Vector3.Scale((this.transform.collider as BoxCollider).size, transform.lossyScale);
        UIAtlas atlas = TSingleton<DynamicAtlas>.GetInstance().GetAtlas(UIPrefabManager.UIDefine["BattleDynamicAtlas"]);
        EasyJoystickNGUI.Instance(JoystickListener.JoyStickIndex.Skill).SetCenterPosition(transform.position, center, (int)UIManager.HideWndAlign.HA_ALIGN_NULL, EasyJoystickNGUI.SkillButtonAlignType.Eye, atlas);

        //更新技能摇杆ICON
        if (uiTouchSprite == null)
        {
            uiTouchSprite = EasyJoystickNGUI.Instance(JoystickListener.JoyStickIndex.Skill).touchTransform.GetComponent<UISprite>();
        }
        if (uiTouchSprite != null)
        {
            uiTouchSprite.spriteName = "Eye";
        }
    }

    void On_TouchDown(Gesture gesture)
    {
        // Hides the button once the skill joystick's finger touches down in Eye mode.
        if (EasyJoystickNGUI.Instance(JoystickListener.JoyStickIndex.Skill).joystickIndex == gesture.fingerIndex && JoystickListener.CurrentJoyStickType == JoystickListener.JoyStickType.Eye)
        {
            gameObject.SetActive(false);
        }
    }

    void On_TouchUp(Gesture gesture)
    {
        // Any finger not owned by the normal or auto joystick releasing in Eye mode brings the
        // button back at its cached start position.
        if (EasyJoystickNGUI.Instance(JoystickListener.JoyStickIndex.Normal).joystickIndex != gesture.fingerIndex
            && EasyJoystickNGUI.Instance(JoystickListener.JoyStickIndex.Auto).joystickIndex != gesture.fingerIndex
            && JoystickListener.CurrentJoyStickType == JoystickListener.JoyStickType.Eye)
        {
            this.transform.localPosition = vecEyeInitPositon;
            gameObject.SetActive(true);
        }
    }
    #endregion
}
