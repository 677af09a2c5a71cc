/*
 * Drives the on-screen guidance for an advanced battle tutorial. On Awake it takes its scene
 * object references from a sibling data component, registers itself as the static Instance, builds
 * a BattleTeachAdvanceOp and subscribes to joystick-move and notice-message events. Each public
 * step method shows a tips string fetched by numeric ID, may mirror it in the guide, switches
 * skill and attack buttons and plays finger animations. Steps complete through FinishStep, either
 * directly or after a delay guarded by a version counter, and Update forces completion when its
 * timer runs too long.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using Object1 = System.Object;
using cybeZo;
using selneRo;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.GameLogic.UILogic;
using UIManager = PlayerUIManager.UIManager;

public class BattleTeachAdvanceTipsManager : BattleTeachManager
{
    //----Tips界面需要的----
    // 移动--上
    GameObject objMoveUpAnima;
    // 移动--下
    GameObject objMoveDownAnima;
    // 使用技能二
    GameObject objMoveSkill2Anima;
    // 取消技能二
    GameObject objCancelSkill2Anima;
    // 使用技能三
    GameObject objMoveSkill3Anima;
    // 文字
    GameObject objTipsGuide;
    // 箭头
    GameObject objArrow;

    Camera mNGUICamera  = null;
    Camera mMainCamera = null;
    BattleTeachGuide mBattleTeachGuide;

    // 重置最大时间
    float addTime;
    // 延时完成的批次
    int finishStepVersion;

    //----Tips界面需要的----
    // 技能二
    string skill2Anima = "FingerMoveSkillAnim";
    // 技能取消
    string skillCancelAnima = "FingerStopAnimation"; 
    // 技能三
    string skill3Anima = "FingerMoveSkill2Anim";
    // 下
    string moveDownAnimaStr = "FingerDownAnim";  
    // 上
    string moveUpAnimaStr = "FingerTopAnim";     
    // 实例化
    public static BattleTeachAdvanceTipsManager Instance
    {
        get;
        private set;
    }
    void Awake()
    {
        // When the data component is missing, all these references stay null, so several later
        // methods check them before use.
        XDataBattleTeachAdvanceTipsManager dataTipsManager = gameObject.GetComponent<XDataBattleTeachAdvanceTipsManager>();
        if (dataTipsManager != null)
        {
            objMoveUpAnima = dataTipsManager.objMoveUpAnima;
            objMoveDownAnima = dataTipsManager.objMoveDownAnima;
            objMoveSkill2Anima = dataTipsManager.objMoveSkill2Anima;
            objCancelSkill2Anima = dataTipsManager.objCancelSkill2Anima;
            objMoveSkill3Anima = dataTipsManager.objMoveSkill3Anima;
            objTipsGuide = dataTipsManager.objTipsGuide;
            objArrow = dataTipsManager.objArrow;
            objSkipButton = dataTipsManager.objSkipButton;
        }
        // Only the first instance to wake becomes Instance. A later one still runs Init but cannot
        // be reached through the property.
        if(Instance == null)
        {
            Instance = this;
        }
        Init();
    }
    void Init()
    {
        // The op object is created before InitListener, so the handlers registered there, which
        // call into mBattleTeachSys, find it set. InitBattleInfo runs last, after components and
        // listeners are in place.
        mBattleTeachSys = new BattleTeachAdvanceOp();
        InitComponent();
        InitListener();
        mBattleTeachSys.InitBattleInfo();
    }

    //开始执行
    void Start()
    {
        // Runs the base class's Start first, then caches the guide component and passes the tips
        // guide to SetButtonState with false until a step shows text in it.
        base.Start();
        if (objTipsGuide)
         {
             mBattleTeachGuide = objTipsGuide.GetComponent<BattleTeachGuide>();
             SetButtonState(objTipsGuide.transform, false);
         }
    }
    // 初始化组件
    void InitComponent()
    {
        base.InitComponent();
        // The skip button starts hidden and is only shown again by StartTeach.
        if (objSkipButton)
        {
            objSkipButton.SetActive(false);
        }
        // Paths are looked up under this transform; FindChild returns null if a path does not
        // exist.
        skill2Trans = transform.FindChild("Skill/SkillRoot2");
        skill3Trans = transform.FindChild("Skill/SkillRoot3");
        normalAttackTrans = transform.FindChild("Skill/NormalAttack");
    }

    // 初始化事件
    void InitListener()
    {
        LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.NOTICE_JOYSTICK_MOVE, _OnNotifyJoystickMove);
        LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.NOTICE_MSG_UPDATE, OnNoticeMessage);
    }
    // 结束时取消监听
    void RemoveListener()
    {
        LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.NOTICE_JOYSTICK_MOVE, _OnNotifyJoystickMove);
        LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.NOTICE_MSG_UPDATE, OnNoticeMessage);
    }

    void Update()
    {
        base.Update();
        // Timer for forced completion. For example, with maxShowTime 10, once more than 15 seconds
        // have gone by since the last reset, AutoSetFinishStep is called and the timer goes back
        // to 0.
        addTime += Time.deltaTime;
        if (addTime > maxShowTime + 5)
        {
            addTime = 0f;
            mBattleTeachSys.AutoSetFinishStep();
        }
    }

    // 提前返回大厅
    public void ReturnHall()
    {
        // Calls the float overload with 1 second, then starts the op's return coroutine with a 0.2
        // second delay.
        ReturnHall(1f);
        StartCoroutine(mBattleTeachSys._ReturnHall(0.2f));
    }

    // 结束
    void OnDestroy()
    {
        // Removing the listeners here stops the event manager from calling handlers on a destroyed
        // component.
        base.OnDestroy();
        RemoveListener();
    }

    // 当前步骤
    void BattleTeachStep(BattleTeachAdvanceOp.TeachStep mStep)
    {
        // Resets the timer that Update uses to force a step to finish.
        addTime = 0f;
    }

    // 摇杆移动时隐藏技能提示
    void _OnNotifyJoystickMove(object sender, EventArgs param)
    {
        // Any joystick movement hides the three skill finger animations and the two skill planes,
        // which are looked up by name and skipped if not found.
        SetButtonState(objMoveSkill2Anima.transform, false);
        SetButtonState(objCancelSkill2Anima.transform, false);
        SetButtonState(objMoveSkill3Anima.transform, false);
        GameObject objSkill = GameObject.Find("skillplane_teach");
        if (objSkill)
        {
            objSkill.SetActive(false);
        }
        GameObject objSkill2 = GameObject.Find("skillplane_cb1");
        if (objSkill2)
        {
            objSkill2.SetActive(false);
        }
        // In the Defend step, moving the joystick is itself the action that completes the step.
        if (mBattleTeachSys.GetCurrentStep() == (int)BattleTeachAdvanceOp.TeachStep.Defend)
        {
            mBattleTeachSys.SetFinishStep();
        }
        BattleTeachAdvanceOp.bLeaveButton = false;
    }

    void OnNoticeMessage(object sender, object param)
    {
        // The as-cast gives null for any other argument type. Only notice ID 10029 is handled, and
        // it starts DelayInit after 1 second.
        NoticeMsgArgs msg = param as NoticeMsgArgs;
        if (msg.Id == 10029)
        {
            StartCoroutine(DelayInit(1f, true));
        }
    }

    // 欢迎界面
    public void WelcomeTips(int audioID)
    {
        string str = UIStringHelper.GetUIStringInfo(3473);
        string str2 = UIStringHelper.GetUIStringInfo(3396);
        // The panel gets a fifth of the audio length (10 s of audio gives 2), but the Welcome step
        // itself finishes after maxShowTime.
        float time = GetAudioLength(audioID);
        UIManager.Instance.GetPanel<BattleTeachWelcomePanel>(teachWelcomePrefabPath, true).Show(str, str2, time*0.2f);
        StartCoroutine(DelayFinishStep(maxShowTime, BattleTeachAdvanceOp.TeachStep.Welcome));
        StartCoroutine(mBattleTeachSys._ClearUnusedHero(1.5f));
    }

    // 规则介绍界面
    public void IntroBg(int audioID)
    {
        // Turns off all skill and attack buttons while the rules are shown.
        RestColliderState(false);
        string str = UIStringHelper.GetUIStringInfo(3397);
        float time = GetAudioLength(audioID);
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath, true).Show(str, 0f, false);
        // This step finishes when its audio ends.
        StartCoroutine(DelayFinishStep(time, BattleTeachAdvanceOp.TeachStep.IntroBg));
        // The cameras are cached here for ArrowPosition in SwitchSoldierTwice, so IntroBg must run
        // before that step or null cameras are passed.
        mNGUICamera = GameObject.Find("UI Root (2D)/Camera").GetComponent<Camera>();
        mMainCamera = GameObject.Find("camera_main").GetComponent<Camera>();
    }

    // 开始教学
    public void StartTeach(int audioID)
    {
        if (objSkipButton)
        {
            objSkipButton.SetActive(true);
        }
        string str = UIStringHelper.GetUIStringInfo(3398);
        float time = GetAudioLength(audioID);
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath, true).Show(str, 0f, false);
        SetButtonState(normalAttackTrans, true);
        str = UIStringHelper.GetUIStringInfo(3398);
        if (mBattleTeachGuide)
        {
            mBattleTeachGuide.Show(str);
        }
        playAnimation(objMoveDownAnima, moveDownAnimaStr);
    }

    // 第一次切兵
    public void SwitchSoldierOnce()
    {
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath, true).Hide();
        string str = UIStringHelper.GetUIStringInfo(3399);
        if (mBattleTeachGuide)
        {
            mBattleTeachGuide.Show(str);
        }
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath, true).Show(str, 0f, false);
    }

    // 第二次切兵
    public void SwitchSoldierTwice()
    {
        string str = UIStringHelper.GetUIStringInfo(3400);
        if (mBattleTeachGuide)
        {
            mBattleTeachGuide.Show(str);
        }
        // Projects the soldier's world position into UI space for the arrow. Joystick "0" is
        // turned off so the player cannot move during this step.
        Vector3 arrowPos = ArrowPosition(mBattleTeachSys.GetSoliderPosition(), mMainCamera, mNGUICamera);
        EasyJoystickNGUI.Instance("0").enabled = false;
        if (objArrow)
        {
            objArrow.SetActive(true);
            objArrow.transform.localPosition = arrowPos;
        }
        if (objMoveUpAnima)
        {
            SetButtonState(objMoveUpAnima.transform, false);
        }
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath, true).Show(str, 0f, false);
    }

    // 第三次切兵
    public void SwitchSoldierThird()
    {
        string str = UIStringHelper.GetUIStringInfo(3401);
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath, true).Show(str, 0f, false);
    }

    // 直接切换武将
    public void SwitchHeroOnce()
    {
        string str = UIStringHelper.GetUIStringInfo(3402);
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath, true).Show(str, 0f, false);

        str = UIStringHelper.GetUIStringInfo(3398);
        if (mBattleTeachGuide)
        {
            mBattleTeachGuide.Show(str);
        }

        // Switching hero plays the move-up hint and hides the arrow shown in SwitchSoldierTwice.
        playAnimation(objMoveUpAnima, moveUpAnimaStr);
        if (objArrow)
        {
            objArrow.SetActive(false);
        }
    }

    // 开始使用技能二
    public void StartUseSkill2()
    {
        // Clears unused heroes after 0.5 seconds, then turns off every button and turns skill 2
        // back on alone, so it is the only active control.
        StartCoroutine(mBattleTeachSys._ClearUnusedHero(0.5f));
        string str = UIStringHelper.GetUIStringInfo(3403);
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath, true).Show(str, 0f, false);
        RestColliderState(false);
        SetButtonState(skill2Trans, true);
        playAnimation(objMoveSkill2Anima, skill2Anima);

        str = UIStringHelper.GetUIStringInfo(3398);
        if (mBattleTeachGuide)
        {
            mBattleTeachGuide.Show(str);
        }
        if (objMoveUpAnima)
        {
            SetButtonState(objMoveUpAnima.transform, false);
        }
    }

    // 第一次使用技能二
    public void UseSkill2Once()
    {
        string str = UIStringHelper.GetUIStringInfo(3404);
        if (mBattleTeachGuide)
        {
            mBattleTeachGuide.Show(str);
        }
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath, true).Show(str, 0f, false);
    }

    // 第二次使用技能二
    public void UseSkill2Twice()
    {
        string str = UIStringHelper.GetUIStringInfo(3404);
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath, true).Show(str, 0f, false);
    }

    // 第三次使用技能二
    public void UseSkill2Third()
    {
        string str = UIStringHelper.GetUIStringInfo(3404);
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath, true).Show(str, 0f, false);
    }

    // 取消技能
    public void CancelSkill()
    {
        string str = UIStringHelper.GetUIStringInfo(3405);
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath, true).Show(str, 0f, false);
        // Plays the finger animation that shows how to cancel skill 2.
        playAnimation(objCancelSkill2Anima, skillCancelAnima);
        str = UIStringHelper.GetUIStringInfo(3405);
        if (mBattleTeachGuide)
        {
            mBattleTeachGuide.Show(str);
        }
    }

    // 使用技能三击杀武将
    public void UseSkil3KillHero()
    {
        // Same pattern as skill 2: all buttons off, then only skill 3 on.
        RestColliderState(false);
        SetButtonState(skill3Trans, true);
        string str = UIStringHelper.GetUIStringInfo(3407);
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath, true).Show(str, 0f, false);

        str = UIStringHelper.GetUIStringInfo(3407);
        if (mBattleTeachGuide)
        {
            mBattleTeachGuide.Show(str);
        }
    }

	// 结束教学流程
	public void FinishTeach(float delayTime = 2f)
	{
		// The tips panel is hidden at once, and the end panel appears after delayTime (2 seconds
		// by default).
		UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath, true).Hide();
		StartCoroutine(DelayShowEndPanel(delayTime));
	}

	// 延时
	IEnumerator DelayShowEndPanel(float time)
	{
		yield return new WaitForSeconds(time);
		EndPanel();
	}

    // 停止执行
    public void StopCoroutine()
    {
        StopCoroutine("DelayFinishStep");
        // Raising the version makes every pending DelayFinishStep see a mismatch when it wakes and
        // skip FinishStep.
        finishStepVersion++;
    }

    // 设置按钮状态
    void RestColliderState(bool bState)
    {
        // Applies bState to the four buttons, but always turns the move-up animation off, whatever
        // bState is.
        SetButtonState(skill1Trans, bState);
        SetButtonState(skill2Trans, bState);
        SetButtonState(skill3Trans, bState);
        SetButtonState(normalAttackTrans, bState);
        if (objMoveUpAnima)
        {
            SetButtonState(objMoveUpAnima.transform, false);
        }
    }

    // 延时完成
    IEnumerator DelayFinishStep(float delayTime, BattleTeachAdvanceOp.TeachStep step)
    {
        // Example: the version is captured as 3; if StopCoroutine raises it to 4 during the wait,
        // then 3 != 4 on waking and the step is not finished.
        int version = finishStepVersion;
        yield return new WaitForSeconds(delayTime);
        if (version == finishStepVersion)
        {
            FinishStep(step);
        }
    }

    /// <summary>
    /// Public entry for a delayed finish; it is cancelled in the same way by StopCoroutine.
    /// </summary>
    public void FinishStep(float delayTime, BattleTeachAdvanceOp.TeachStep step)
    {
        StartCoroutine(DelayFinishStep(delayTime, step));
    }

    public void FinishStep(BattleTeachAdvanceOp.TeachStep step)
    {
        // Completes only when the step is still current, so a late delay cannot finish a later
        // step. The Welcome panel is hidden even if the step does not match.
        if ((int)step == mBattleTeachSys.GetCurrentStep())
        {
            FinishStep();
        }
        if (step == BattleTeachAdvanceOp.TeachStep.Welcome)
        {
            UIManager.Instance.GetPanel<BattleTeachWelcomePanel>(teachWelcomePrefabPath, true).Hide();
        }
    }

    public void FinishStep()
    {
        // Completion itself is handled by the op object.
        mBattleTeachSys.SetFinishStep();
    }

    // 当前步骤Step
    public int CurrTeachStep()
    {
        // Returns the step as an int, so callers compare it with a cast TeachStep value.
        return mBattleTeachSys.GetCurrentStep();
    }
}
