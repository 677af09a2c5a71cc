/*
 * Shows one hero's status on an NGUI panel: portrait, name, level, HP bar and text, a mana or
 * energy bar, an experience bar, a low-HP flash and a revive countdown. Awake can replace the
 * inspector settings with those from an XDataHeroBloodBar on the same object, and Start then sets
 * up the slider and atlas and subscribes to EasyTouch swipes. BeginBindingHero fills the widgets
 * once from the hero's dynamic attributes and then registers change listeners, so later updates
 * arrive through the OnHero handlers. Each handler reads the attribute values again instead of
 * trusting its arguments. CancelBind undoes the listeners, and OnDestroy also drops the swipe
 * subscriptions.
 */
using System.Collections;
using UnityEngine.Events;
using evvaRa.Charactor;
using evvaRa.Charactor.ConcreteCharactor;
using galvaTra.Charactor;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Actor;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.Utility;
using selneRo.Project.UIScript;
using UnityEngine;

/// <summary>
/// Any widget reference may be left empty; most steps check for null before use, but bloodBar,
/// heroLevel, deadSlider and bloodTweenAlpha are used without a check on some paths, so those must
/// be assigned when the matching features are used.
/// </summary>
public class HeroBloodBar : MonoBehaviour
{
    /// <summary>
    /// 血条
    /// </summary>
    public UISprite bloodBar;

    /// <summary>
    /// 头像图标
    /// </summary>
    public UISprite heroIcon;

    /// <summary>
    /// 佣兵名字
    /// </summary>
    public UILabel heroName;

    /// <summary>
    /// 英雄等级
    /// </summary>
    public UILabel heroLevel;

    /// <summary>
    /// 血量文本
    /// </summary>
    public UILabel bloodText;

    /// <summary>
    /// 经验条
    /// </summary>
    public UISprite expBar;

    /// <summary>
    /// 蓝条或者能量条
    /// </summary>
    public UISprite mpXpBar;

    /// <summary>
    /// 倒计时控件
    /// </summary>
    public SliderControl deadSlider;

    /// <summary>
    /// 血条闪烁控制
    /// </summary>
    public TweenAlpha bloodTweenAlpha;

    /// <summary>
    /// 是否显示复活倒计时
    /// </summary>
    public bool showReliveCD;

    /// <summary>
    /// 是否显示血条闪烁
    /// </summary>
    public bool showBloodFlash;

    /// <summary>
    /// 是否显示半身头像
    /// </summary>
    public bool showHalfHead;

    /// <summary>
    /// 低血量闪烁特效
    /// </summary>
    public GameObject bloodFlash; 

    /// <summary>
    /// 绑定的英雄
    /// </summary>
    private DynamicCharactor curBindHero;

    /// <summary>
    /// 死亡倒计时
    /// </summary>
    private float deadCdTime;

    /// <summary>
    /// 是否正在显示倒计时，用于控制不会在死亡过程中，又显示倒计时
    /// </summary>
    private bool isShowingReliveCD;

    /// <summary>
    /// 是否允许显示倒计时（如果血量小于0，并不会一下子重置倒计时，因为现在血量变化改成了制定时间间隔变化）
    /// </summary>
    private bool allowShowCD = true;

    /// <summary>
    /// Slides the panel in or out when the player swipes down or up outside the two joysticks; see
    /// On_SwipeEnd.
    /// </summary>
    public TweenPosition tweenPosition;

    /// <summary>
    /// Set when a swipe starts on a finger that is not a joystick finger, so On_SwipeEnd only
    /// reacts to swipes that began that way.
    /// </summary>
    private bool bSwipe = false;

    /// <summary>
    /// Fraction of max HP at or below which the low-HP flash starts; with max HP 500 the flash
    /// starts once HP is 100 or less.
    /// </summary>
    private float hpLastRate = 0.2f;

    void Start()
    {
        // Shows the countdown as a plain whole-number string without a trailing decimal.
        if(deadSlider != null)
        {
            deadSlider.Format = "{0}";
            deadSlider.ShowFloatInTheEnd = false;
        }

		if(heroIcon)
		{
			// The portrait sprite names set later are looked up in this shared battle atlas, so
			// the atlas must be in place before any icon is shown.
			heroIcon.atlas = DynamicAtlas.GetInstance().GetAtlas(UIPrefabManager.UIDefine["BattleDynamicAtlas"]);
		}

        // These handlers are added in Start and removed in OnDestroy.
        EasyTouch.On_SwipeStart += On_SwipeStart;
        EasyTouch.On_Swipe += On_Swipe;
        EasyTouch.On_SwipeEnd += On_SwipeEnd;
    }

    /// <summary>
    /// 初始化英雄信息
    /// </summary>
    public void InitializeHeroInfo(DynamicCharactor role, bool isGameBeginning)
    {
        // Without static data there is no role ID to look up, so the panel is left as it is.
        if (role == null || role.staticData == null)
            return;
        int roleId = role.staticData.RoleID;
        var charactorData = DynamicCharactorDataMgr.GetInstance().GetData(roleId);

        if (charactorData != null)
        {
            if (heroIcon)
                heroIcon.enabled = true;

            if (heroIcon)
				heroIcon.spriteName = showHalfHead ? charactorData.Icon + "_2" : charactorData.Icon;

            if (heroName != null)
                heroName.text = charactorData.Name;

            // Consume types other than Mp and Xp leave the bar's sprite unchanged here;
            // BeginBindingHero clears it for those.
            if (charactorData.ConsumeType == CharactorDataDefine.EACTORCONSUMTYPE.Mp)
            {
                if (mpXpBar)
                    mpXpBar.spriteName = "Mp";
            }
            else if (charactorData.ConsumeType == CharactorDataDefine.EACTORCONSUMTYPE.Xp)
            {
                if (mpXpBar)
                    mpXpBar.spriteName = "Xp";
            }	
        }

        // At game start the HP text shows full health taken from level 1 data, not from live
        // attributes; if that lookup fails the method stops after logging a warning.
        if (isGameBeginning)
        {
            DynamicCharactor.DynamicCharactorCombatData combatData = null;
            if(!ActorLevelDataManager.GetInstance().GetDataByWeaponID(role, 1, out combatData))
            {
                UnityEngine.Debug.LogWarning("Can not get actor level data. ");    
                return;
            }

            if(bloodText != null)
            {
                bloodText.text = string.Format("HP:{0}/{1}", combatData.HPLimit, combatData.HPLimit);
            }
        }
    }


    /// <summary>
    /// 绑定英雄信息
    /// </summary>
    /// <param name="hero"></param>
    public void BeginBindingHero(DynamicCharactor hero)
    {
        // A null hero just empties the panel and leaves it unbound.
        if (hero == null)
        {
            ClearBindInfo();
            return;
        }

        // Removing the previous hero's listeners first keeps a rebind from stacking handlers on
        // two heroes at once.
        ClearBindInfo();

        //显示英雄信息
        InitializeHeroInfo(hero, false);

        //关闭倒计时
        if (deadSlider)
        {
            NGUITools.SetActive(deadSlider.gameObject, false);
        }
        // Resetting both flags lets a fresh death of the new hero start a countdown.
        isShowingReliveCD = false;
        allowShowCD = true;
        //血条和蓝条数值刷新
        int curHp, maxHp;

        // If any of the three reads fails the method returns before curBindHero is set and before
        // any listener is added, so the panel stays without live updates.
        if (!hero.DynamicData.GetValue(
                (int)CharactorAttributeDefine.ECharactorAttribute.HPCur,
                out curHp))
        {
            return;
        }

        if (
            !hero.DynamicData.GetValue(
                (int)CharactorAttributeDefine.ECharactorAttribute.HPLimitFinal,
                out maxHp))
        {
            return;
        }

        int level;
        if (
            !hero.DynamicData.GetValue(
                (int)CharactorAttributeDefine.ECharactorAttribute.LevelCur,
                out level))
        {
            return;
        }


        // A zero or negative max HP skips the update, leaving the bar at 0 from ClearBindInfo;
        // e.g. 30 of 120 HP gives a fill of 0.25.
        if (maxHp > 0)
        {
            bloodBar.fillAmount = curHp / (float)maxHp;
            if (bloodText != null)
            {
                bloodText.text = string.Format("HP:{0}/{1}", curHp, maxHp);
            }
        }

        //能量条是否显示
        bool isShowXpMp = true;
        switch (hero.staticData.ConsumeType)
        {
            //蓝条
            case CharactorDataDefine.EACTORCONSUMTYPE.Mp:
                {
                    if (mpXpBar)
                        mpXpBar.spriteName = "Mp";
                }
                break;
            //能量条
            case CharactorDataDefine.EACTORCONSUMTYPE.Xp:
                {
                    if (mpXpBar)
                        mpXpBar.spriteName = "Xp";
                }
                break;
            // Heroes with no consume type get an empty, sprite-less bar and no Mp or Xp listeners.
            default:
                {
                    if (mpXpBar)
                        mpXpBar.fillAmount = 0.0f;
                    if (mpXpBar)
                        mpXpBar.spriteName = string.Empty;
                    isShowXpMp = false;
                }
                break;
        }

        //等级
        if (heroLevel)
        {
            heroLevel.text = level.ToString();
        }

        //绑定数值变化的消息
        curBindHero = hero;
        curBindHero.DynamicData.AddDataChangeListener(
            (int)CharactorAttributeDefine.ECharactorAttribute.HPCur,
            OnHeroHPUpdate);
        curBindHero.DynamicData.AddDataChangeListener(
            (int)CharactorAttributeDefine.ECharactorAttribute.HPLimitFinal,
            OnHeroHPUpdate);

        // Both the Mp and Xp handlers are registered whatever the type, and both write to the same
        // bar, so whichever attribute changes last sets its fill.
        if (isShowXpMp)
        {
            curBindHero.DynamicData.AddDataChangeListener(
                (int)CharactorAttributeDefine.ECharactorAttribute.MpCur,
                OnHeroMpUpdate);
            curBindHero.DynamicData.AddDataChangeListener(
                (int)CharactorAttributeDefine.ECharactorAttribute.MpStoreFinal,
                OnHeroMpUpdate);
            curBindHero.DynamicData.AddDataChangeListener(
                (int)CharactorAttributeDefine.ECharactorAttribute.XpCur,
                OnHeroXPUpdate);
            curBindHero.DynamicData.AddDataChangeListener(
                (int)CharactorAttributeDefine.ECharactorAttribute.XpLimitFinal,
                OnHeroXPUpdate);

            // The handlers ignore their arguments and read the attributes themselves, so zeros are
            // passed only to trigger the first fill.
            if (hero.staticData.ConsumeType == CharactorDataDefine.EACTORCONSUMTYPE.Mp)
                OnHeroMpUpdate(0, 0);
            else
                OnHeroXPUpdate(0, 0);
        }

        // Level and experience listeners are added for every hero, whatever the consume type.
        curBindHero.DynamicData.AddDataChangeListener(
            (int)CharactorAttributeDefine.ECharactorAttribute.LevelCur,
            OnHeroLevelChange);

        curBindHero.DynamicData.AddDataChangeListener(
            (int)CharactorAttributeDefine.ECharactorAttribute.EXPCur,
            OnUpdateHeroExp);

        //绑定控件
        if (showReliveCD)
        {
            curBindHero.ReliveCD.AddListener(OnHeroReliveCD);
            curBindHero.Alive.AddListener(OnHeroAliveState);
        }
    }

    /// <summary>
    /// 清除绑定的信息
    /// </summary>
    void ClearBindInfo()
    {
        // Removes listeners but keeps curBindHero set, so the null checks in the handlers do not
        // stop them after a clear.
        CancelBind();

        if (heroIcon != null)
            heroIcon.enabled = false;

        if (heroName != null)
            heroName.text = string.Empty;

        if (heroLevel != null)
            heroLevel.text = string.Empty;

        if (bloodBar != null)
            bloodBar.fillAmount = 0.0f;

        if (mpXpBar != null)
            mpXpBar.fillAmount = 0.0f;
    }

    /// <summary>
    /// 英雄血量变化
    /// </summary>
    void OnHeroHPUpdate(int curValue, int lastValue)
    {
        // Guards against calls before any hero has been bound.
        if (curBindHero == null)
            return;

        int curHp, maxHp;

        if (!curBindHero.DynamicData.GetValue(
                (int)CharactorAttributeDefine.ECharactorAttribute.HPCur,
                out curHp))
        {
            return;
        }

        if (
            !curBindHero.DynamicData.GetValue(
                (int)CharactorAttributeDefine.ECharactorAttribute.HPLimitFinal,
                out maxHp))
        {
            return;
        }


        if (maxHp > 0)
        {
            bloodBar.fillAmount = curHp / (float)maxHp;
            if (bloodText != null)
            {
                bloodText.text = string.Format("HP:{0}/{1}", curHp, maxHp);
            }
        }


        if (showBloodFlash)
        {
            // Uses the bloodTweenAlpha enabled state as the record of whether the alert is on, so
            // Show and Hide run once per crossing of the threshold rather than on every HP change.
            if (curHp <= maxHp * hpLastRate)
            {
                if (!bloodTweenAlpha.enabled)
                {
                    if (bloodTweenAlpha != null)
                        bloodTweenAlpha.enabled = true;

                    if (bloodFlash != null)
                        NGUITools.SetActive(bloodFlash, true);

                    HPAlertPanel.Instance.Show();
                }
            }
            else
            {
                if (bloodTweenAlpha.enabled)
                {
                    if (bloodTweenAlpha != null)
                    {
                        // Restores full opacity before stopping the tween so the bar does not
                        // freeze half-faded.
                        bloodTweenAlpha.value = 1.0f;
                        bloodTweenAlpha.enabled = false;
                    }

                    if (bloodFlash != null)
                        NGUITools.SetActive(bloodFlash, false);

                    HPAlertPanel.Instance.Hide();
                }
            }
        }
    }

    void OnHeroMpUpdate(int curValue, int lastValue)
    {
        if (curBindHero == null)
            return;

        int curMp, maxMp;
        if (!curBindHero.DynamicData.GetValue(
                (int)CharactorAttributeDefine.ECharactorAttribute.MpCur,
                out curMp))
        {
            return;
        }

        if (
            !curBindHero.DynamicData.GetValue(
                (int)CharactorAttributeDefine.ECharactorAttribute.MpStoreFinal,
                out maxMp))
        {
            return;
        }

        // A max of zero or less leaves the bar unchanged, which also avoids dividing by zero.
        if (maxMp > 0 && mpXpBar)
        {
            mpXpBar.fillAmount = curMp / (float)maxMp;
        }
    }

    void OnHeroXPUpdate(int curValue, int lastValue)
    {
        if (curBindHero == null)
            return;

        int curXp, maxXp;
        if (!curBindHero.DynamicData.GetValue(
                (int)CharactorAttributeDefine.ECharactorAttribute.XpCur,
                out curXp))
        {
            return;
        }

        if (
            !curBindHero.DynamicData.GetValue(
                (int)CharactorAttributeDefine.ECharactorAttribute.XpLimitFinal,
                out maxXp))
        {
            return;
        }

        // Same rule as the Mp bar: a non-positive limit leaves the fill unchanged.
        if (maxXp > 0 && mpXpBar)
        {
            mpXpBar.fillAmount = curXp / (float)maxXp;
        }
    }


    /// <summary>
    /// 英雄等级变化
    /// </summary>
    void OnHeroLevelChange(int curValue, int lastValue)
    {
        // Uses the new value passed in by the listener instead of reading the attribute again.
        heroLevel.text = curValue.ToString();
    }

    /// <summary>
    /// 角色的经验变化
    /// </summary>
    void OnUpdateHeroExp(int curValue, int lastValue)
    {
        // The experience needed depends on the current level, so the level is read first.
        int level = 0;
        if (!curBindHero.DynamicData.GetValue(
                (int)CharactorAttributeDefine.ECharactorAttribute.LevelCur,
                out level))
        {
            UnityEngine.Debug.LogError("Can not get hero level. ");
            return;
        }

        DynamicCharactor.DynamicCharactorCombatData combatData = null;
        // The bar shows progress toward this level's EXP value; with EXP 200 and a current value
        // of 50 the fill is 0.25.
        if (!ActorLevelDataManager.GetInstance().GetDataByWeaponID(curBindHero, level, out combatData))
        {
            UnityEngine.Debug.LogError(string.Format("find actor {1} {0} level data failed", curBindHero.staticData.RoleID, curBindHero.InstanceID));
            return;
        }

        if (combatData.EXP > 0 && expBar != null)
        {
            expBar.fillAmount = curValue / (float)combatData.EXP;
        }
    }

    /// <summary>
    /// 英雄复活倒计时变化
    /// </summary>
    void OnHeroReliveCD(int cur, int last)
    {
        // While a countdown runs, further ReliveCD changes are ignored.
        if (isShowingReliveCD)
            return;

        // allowShowCD makes a death start only one countdown; it is set back to true only on
        // revival or a new binding, so later ticks of the same CD value start nothing.
        if (cur > 0 && allowShowCD)
        {
            deadCdTime = cur;
            StartCoroutine(ShowHeroDeadTimer());
            allowShowCD = false;
        }
    }

    /// <summary>
    /// 显示英雄复活倒计时
    /// </summary>
    IEnumerator ShowHeroDeadTimer()
    {
        // The countdown runs locally from the value received when it started, not from later
        // ReliveCD updates.
        NGUITools.SetActive(deadSlider.gameObject, true);
        isShowingReliveCD = true;
        deadSlider.MaxPower = deadCdTime;
        while (deadCdTime > 0)
        {
            // Time.deltaTime is subtracted each frame; on the frame it reaches zero or below, the
            // slider is not updated with a negative value and the loop ends.
            deadCdTime -= Time.deltaTime;
            if (deadCdTime > 0)
            {
                deadSlider.Power = deadCdTime;
            }
            // Yielding 0 resumes the coroutine on the next frame.
            yield return 0;
        }

        // Hiding the slider and clearing the flag lets the next death start a new countdown.
        NGUITools.SetActive(deadSlider.gameObject, false);
        isShowingReliveCD = false;
    }

    void OnHeroAliveState(bool cur, bool last)
    {
        // On revival the slider is hidden and both flags reset so the next death can show a
        // countdown again.
        if (cur)
        {
            NGUITools.SetActive(deadSlider.gameObject, false);
            isShowingReliveCD = false;
            allowShowCD = true;
        }
        else
        {
            // On death the low-HP alert is turned off, since it is only meant for a living hero in
            // danger.
            if (showBloodFlash && bloodTweenAlpha.enabled)
            {
                if (bloodTweenAlpha != null)
                {
                    bloodTweenAlpha.value = 1.0f;
                    bloodTweenAlpha.enabled = false;
                }

                if (bloodFlash != null)
                    NGUITools.SetActive(bloodFlash, false);

                HPAlertPanel.Instance.Hide();
            }
        }
    }

    /// <summary>
    /// 取消绑定
    /// </summary>
    void CancelBind()
    {
        // Every listener BeginBindingHero may add is removed here, even those that were never
        // added for heroes without a consume type.
        if (curBindHero != null && curBindHero.DynamicData != null)
        {
            curBindHero.DynamicData.RemoveDataChangeListener(
                (int)CharactorAttributeDefine.ECharactorAttribute.HPCur,
                OnHeroHPUpdate);
            curBindHero.DynamicData.RemoveDataChangeListener(
                (int)CharactorAttributeDefine.ECharactorAttribute.HPLimitFinal,
                OnHeroHPUpdate);
            curBindHero.DynamicData.RemoveDataChangeListener(
                (int)CharactorAttributeDefine.ECharactorAttribute.MpCur,
                OnHeroMpUpdate);
            curBindHero.DynamicData.RemoveDataChangeListener(
                (int)CharactorAttributeDefine.ECharactorAttribute.MpStoreFinal,
                OnHeroMpUpdate);
            curBindHero.DynamicData.RemoveDataChangeListener(
                (int)CharactorAttributeDefine.ECharactorAttribute.XpCur,
                OnHeroXPUpdate);
            curBindHero.DynamicData.RemoveDataChangeListener(
                (int)CharactorAttributeDefine.ECharactorAttribute.XpLimitFinal,
                OnHeroXPUpdate);
            curBindHero.DynamicData.RemoveDataChangeListener(
                (int)CharactorAttributeDefine.ECharactorAttribute.LevelCur,
                OnHeroLevelChange);

            curBindHero.DynamicData.RemoveDataChangeListener(
                (int)CharactorAttributeDefine.ECharactorAttribute.EXPCur,
                OnUpdateHeroExp);

            if (showReliveCD)
            {
                curBindHero.ReliveCD.RemoveListener(OnHeroReliveCD);
                curBindHero.Alive.RemoveListener(OnHeroAliveState);
            }
        }
    }

    /// <summary>
    /// Without removing these handlers, the static EasyTouch events would keep calling this
    /// component after it is destroyed.
    /// </summary>
    void OnDestroy()
    {
        CancelBind();
        EasyTouch.On_SwipeStart -= On_SwipeStart;
        EasyTouch.On_Swipe -= On_Swipe;
        EasyTouch.On_SwipeEnd -= On_SwipeEnd;
    }

    void On_SwipeStart(Gesture gesture)
    {
        // Swipes made by the fingers driving joysticks "0" and "1" are ignored, so moving a stick
        // does not slide the panel.
        if(gesture.fingerIndex != EasyJoystickNGUI.Instance("0").joystickIndex
            && gesture.fingerIndex != EasyJoystickNGUI.Instance("1").joystickIndex)
        {
            bSwipe = true;
        }
    }

    /// <summary>
    /// Left empty; only the start and end of a swipe matter here.
    /// </summary>
    void On_Swipe(Gesture gesture)
    {

    }

    void On_SwipeEnd(Gesture gesture)
    {
        if (bSwipe)
        {
            // An upward swipe plays the position tween in reverse and a downward swipe plays it
            // forward.
            if (gesture.swipe == EasyTouch.SwipeType.Up && tweenPosition != null)
            {
                tweenPosition.Play(false);
            }

            if (gesture.swipe == EasyTouch.SwipeType.Down && tweenPosition != null)
            {
                tweenPosition.Play(true);
            }

            // Cleared after each qualifying swipe so the next swipe has to pass the joystick check
            // again.
            bSwipe = false;
        }
    }

    /// <summary>
    /// Awake runs before Start, so the copied settings are in place when Start sets up the slider
    /// and icon.
    /// </summary>
    void Awake()
    {
        XDataHeroBloodBar data = gameObject.GetComponent<XDataHeroBloodBar>();

        if(data != null)
        {
            // Values from the data component replace the inspector values, including whether this
            // component is enabled.
            this.enabled = data.enabled;
            bloodBar = data.bloodBar;
            heroIcon = data.heroIcon;
            heroName = data.heroName;
            heroLevel = data.heroLevel;
            bloodText = data.bloodText;
            expBar = data.expBar;
            mpXpBar = data.mpXpBar;
            if(data.deadSlider != null)
            {
                // The data component supplies only the slider's object, so the SliderControl on
                // that object is reused if present or added if not.
                deadSlider = data.deadSlider.gameObject.GetComponent<SliderControl>();
                if(deadSlider == null)
                {
                    deadSlider = data.deadSlider.gameObject.AddComponent<SliderControl>();
                }
            }
            bloodTweenAlpha = data.bloodTweenAlpha;
            bloodFlash = data.bloodFlash;
            showReliveCD = data.showReliveCD;
            showBloodFlash = data.showBloodFlash;
            showHalfHead = data.showHalfHead;
            tweenPosition = data.tweenPosition;
        }
    }
}
