/*
 * Shows the main hero's revive countdown as a seconds label, a tenths label, an optional
 * minute-second clock label and a radial fill. It also shows a diamond button with the price of
 * buying an instant revive. Awake may copy the widget references from an XDataReliveCDTimeDisplay,
 * and Start hides the panel once and subscribes to battle start and end. After the first battle
 * start, the main hero's ReliveCD and Alive values are observed. Countdown updates show the panel,
 * start the animations and re-price the revive, while revival or battle end hide it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using selneRo;
using selneRo.GameLogic;
using selneRo.GameLogic.Others.ChargeSystem;
using selneRo.GameLogic.Helper;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager.CombatReporter;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.Helper;

using evvaRa.Charactor;

using galvaTra;
using galvaTra.Charactor;


using cybeZo;

public class ReliveCDTimeDisplay : MonoBehaviour
{
    public UILabel Label_CDTime;
    public UILabel Label_Millisecond;

    public UISprite ReliveCD;

    public UISprite DiamondIcon;
    public UILabel DiamondNum;
    public UILabel DiamondDesc;

    /// <summary>
    /// Optional clock label. When it is absent, _InitComponent places the panel at StartPosition.
    /// </summary>
    private UILabel lbReliveCDClock = null;
    
    // 选择英雄后UI界面的默认位置 
    private Vector3 StartPosition = new Vector3(19f, 84f, 0f);
    // 默认时间 
    private int _millisecond = 9;
    private DynamicCharactor m_CurActor;
    private Boolean _bInit = false;
    private Boolean _bStart = false;
    private int _iMaxReliveTime;
    private int _iCurReliveTime;
    private Boolean _bBattleEnd = false;

    void Awake()
    {
        XDataReliveCDTimeDisplay _comD = gameObject.GetComponent<XDataReliveCDTimeDisplay>();
        if (_comD != null)
        {
            enabled = _comD.enabled;
            Label_CDTime = _comD.Label_CDTime;
            Label_Millisecond = _comD.Label_Millisecond;
            ReliveCD = _comD.ReliveCD;
            DiamondIcon = _comD.DiamondIcon;
            DiamondNum = _comD.DiamondNum;
            DiamondDesc = _comD.DiamondDesc;
            lbReliveCDClock = _comD.lbReliveCDClock;
        }
    }

    void Start()
    {
        // _bInit keeps setup from running more than once.
        if (!_bInit)
        {
            _Init();
        }
    }

    #region 私有方法

    private void _Init()
    {
        _InitComponent();
        _InitListener();
        _bInit = true;
    }

    // 初始化属性控件 
    private void _InitComponent()
    {
        if (lbReliveCDClock == null)
        {
            transform.localPosition = StartPosition;
        }
        // Starts hidden; the first accepted countdown update shows it.
        gameObject.SetActive(false);

        if (DiamondIcon != null)
        {
            // Clicking the diamond asks the charge system to buy a revive; no result is handled
            // here.
            UIEventListener.Get(DiamondIcon.gameObject).onClick = OnClickRelive;
        }
    }

    // 注册监听属性改变的监听函数 
    private void _InitListener()
    {
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.BATTLE_END, _OnBattleEnd);
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.BATTLE_START, _OnCombatStart);
    }

    void OnDestroy()
    {
        _RemoveListener();
    }

    /// <summary>
    /// 反初始化委托
    /// </summary>
    private void _RemoveListener()
    {
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.BATTLE_END, _OnBattleEnd);
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.BATTLE_START, _OnCombatStart);
        if (m_CurActor != null)
        {
            m_CurActor.ReliveCD.RemoveListener(_ShowReliveCDTime);
            m_CurActor.Alive.RemoveListener(_HeroAlive);
        }
    }
    #endregion

    #region 属性
    
    private int MaxReliveTime
    {
        get
        {
            return _iMaxReliveTime;
        }
        set
        {
            _iMaxReliveTime = value;
            _UpdateDisplay();
        }
    }
    private int CurReliveTime
    {
        get { return _iCurReliveTime; }
        set
        {
            _iCurReliveTime = value;
            _UpdateDisplay();
        }
    }
    private int Millisecond
    {
        get
        {
            return _millisecond;
        }
        set
        {
            _millisecond = value;
            _UpdateDisplay();
        }
    }

    #endregion

    #region 事件处理
    /// <summary>
    /// Hides the panel and blocks further countdown handling. Deactivating the object also stops
    /// its running coroutines.
    /// </summary>
    private void _OnBattleEnd(object sender, EventArgs param)
    {
        _bBattleEnd = true;

        if ((gameObject != null) && gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 战斗开始方法
    /// </summary>
    private void _OnCombatStart(object raiser, EventArgs e)
    {
        // Unsubscribes itself, so the hero is bound only at the first battle start.
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.BATTLE_START, _OnCombatStart);
        int iMainHeroId = TSingleton<LevelInfoManager>.GetInstance().GetMainHeroMasterID();
        m_CurActor = DynamicCharactorMgr.GetInstance().FindCharactor(iMainHeroId);
        if (m_CurActor != null)
        {
            m_CurActor.ReliveCD.AddListener(_ShowReliveCDTime);
            m_CurActor.Alive.AddListener(_HeroAlive);
        }
    }

    /// <summary>
    /// Ignored while the hero is reliving or after battle end. Otherwise the panel is activated
    /// before any coroutine starts, because Unity cannot start coroutines on an inactive object.
    /// Negative values change nothing else. The first positive value seen while not started records
    /// the maximum and starts the tenths and fill animations. Each value after that updates the
    /// seconds, resets the tenths to 9 and recomputes the revive price.
    /// </summary>
    private void _ShowReliveCDTime(int iCur, int iLast)
    {
        if (!_CheckDeadState())
        {
            return; 
        }
        if (!_bBattleEnd)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            if (iCur >= 0)
            {
                if (iCur > 0 && !_bStart)
                {
                    MaxReliveTime = iCur;
                    CurReliveTime = iCur;

                    StartCoroutine(_ShowMilliSecond());
                    StartCoroutine(_ShowReliveCD(MaxReliveTime));
                    _bStart = true;
                }
                if (_bStart)
                {
                    CurReliveTime = iCur;
                    Millisecond = 9;
                    if (DiamondIcon != null)
                    {
                        // The price depends on the remaining seconds. When charCredit is below it,
                        // the number, icon and text are all grayed; for example, a cost of 20 with
                        // 15 credit grays all three.
                        int _iCost = TSingleton<CombatReporterDataManager>.GetInstance().Battle_Relive_Consume(CurReliveTime);
                        DiamondNum.text = string.Empty + _iCost;

                        if (TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().charCredit >= _iCost)
                        {
                            DiamondNum.mGray = false;
                            DiamondIcon.mGray = false;
                            DiamondDesc.mGray = false;
                        }
                        else
                        {
                            DiamondNum.mGray = true;
                            DiamondIcon.mGray = true;
                            DiamondDesc.mGray = true;
                        }
                    }
                }
            }
        }
    }

    private bool _CheckDeadState()
    {
        if (!CharactorHelper.IsValid(m_CurActor))
        {
            return true;
        }
        return !m_CurActor.IsReliving;
    }

    /// <summary>
    /// Hiding the object stops the animations, and Reset moves it to the local origin. Clearing
    /// _bStart lets the next death record a new maximum.
    /// </summary>
    private void _HeroAlive(bool bCur, bool bLast)
    {
        if (bCur)
        {
            gameObject.SetActive(false);
            Reset();
            _bStart = false;
        }
    }

    #endregion

    #region Private Function

    private void _UpdateDisplay()
    {
        if (lbReliveCDClock != null)
        {
            // Converts seconds to milliseconds for TimeHelper; for example, 75 s is passed as
            // 75000 with format m-s.
            lbReliveCDClock.text = TimeHelper.TimeToString(CurReliveTime * 1000, "m-s");
        }
        if (Label_CDTime != null)
        {
            Label_CDTime.text = string.Format("{0}", CurReliveTime);
        }
        if (Label_Millisecond != null)
        {
            Label_Millisecond.text = string.Format(".{0}", Millisecond);
        }
    }

    /// <summary>
    /// Counts the tenths digit down every 0.1 s and clamps it at 0. It ends when seconds and tenths
    /// are both 0.
    /// </summary>
    IEnumerator _ShowMilliSecond()
    {
        while (CurReliveTime >= 0)
        {
            yield return new WaitForSeconds(0.1f);
            Millisecond -= 1;

            if (Millisecond < 0)
            {
                Millisecond = 0;
            }

            if (CurReliveTime == 0 && Millisecond == 0)
            {
                break;
            }
        }
    }

    IEnumerator _ShowReliveCD(float value)
    {
        float _f = 1;

        while (CurReliveTime >= 0)
        {
            // Caps the fill at the fraction for the next whole second. With max 8 and current 3,
            // the cap is 4/8 = 0.5. Below the cap, the fill shrinks by deltaTime/value each step.
            float _checkValue = (CurReliveTime + 1) * 1f / MaxReliveTime;
            if (_f > _checkValue)
            {
                _f = _checkValue;
            }
            else
            {
                _f -= Time.deltaTime / value;
            }
            yield return new WaitForSeconds(Time.deltaTime);
            if (ReliveCD != null)
            {
                ReliveCD.fillAmount = _f;
            }
            if (CurReliveTime > 0 && _f == 0)
            {
                _f = CurReliveTime;
            }
        }
    }

    // 复活按钮点击事件 
    private void OnClickRelive(GameObject go)
    {
        TSingleton<ChargeSystem>.GetInstance().RequestBuyRelive();
    }

    // 重置 
    private void Reset()
    {
        // Moves the panel to the local origin, replacing the StartPosition placement made at
        // setup.
        transform.localPosition = Vector3.zero;
    }

    #endregion
}
