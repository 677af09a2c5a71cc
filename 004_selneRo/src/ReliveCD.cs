/*
 * Shows the main hero's revive countdown in three parts: whole seconds in one label, a tenths
 * digit in another, and a radial sprite fill. Awake copies the widget references from an
 * XDataReliveCDTimeDisplay on the same object and subscribes to the level's battle start and end
 * events. On the first battle start it finds the main hero and listens to its ReliveCD and Alive
 * values. Accepted countdown values drive two coroutines, and every property setter redraws the
 * labels. Subscribers to OnReliveCD receive each accepted value, and OnHeroAlive fires when the
 * hero revives.
 */
using UnityEngine;
using System.Collections;

using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.GameLogic.Helper;
using System;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using cybeZo;

public class ReliveCD : MonoBehaviour
{
    private UILabel mCDTimeLabel;
    private UILabel mMillisecondLabel;
    private UISprite mReliveCDSprite;

    private DynamicCharactor mActor;

    private bool mIsStart;
    private bool mIsBattleEnd;
    private int mMillisecond = 9;
    private int mMaxReliveTime;
    private int mCurReliveTime;

    public delegate void ReliveCDHandler(int time);
    public event ReliveCDHandler OnReliveCD;

    public delegate void HeroReliveHandler();
    public event HeroReliveHandler OnHeroAlive;

    void Awake()
    {
        // Copies the enabled flag and the widget references. If the component is absent, the
        // widgets stay null and UpdateDisplay skips them.
        XDataReliveCD _comD = gameObject.GetComponent<XDataReliveCD>();
        if (_comD != null)
        {
            enabled = _comD.enabled;
            mCDTimeLabel = _comD.Label_CDTime;
            mMillisecondLabel = _comD.Label_Millisecond;
            mReliveCDSprite = _comD.ReliveCD;
        }
        
        Init();
    }

    void OnDestroy()
    {
        RemoveListener();
    }


    /// <summary>
    /// Restarts the tenths-digit countdown, but only while this object is active.
    /// </summary>
    public void ShowMillisecond()
    {
        if (gameObject.activeSelf)
        {
            StartCoroutine(ShowMilliSecond());
        }
    }

    #region 初始化

    private void Init()
    {
        InitListener();
    }

    private void InitListener()
    {
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.BATTLE_END, OnBattleEnd);
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.BATTLE_START, OnCombatStart);
    }

    /// <summary>
    /// 反初始化委托
    /// </summary>
    private void RemoveListener()
    {
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.BATTLE_END, OnBattleEnd);
        if (mActor != null)
        {
            mActor.ReliveCD.RemoveListener(ShowReliveCDTime);
            mActor.Alive.RemoveListener(HeroAlive);
        }
    }

    #endregion

    private int MaxReliveTime
    {
        get
        {
            return mMaxReliveTime;
        }
        set
        {
            mMaxReliveTime = value;
            UpdateDisplay();
        }
    }
    private int CurReliveTime
    {
        get { return mCurReliveTime; }
        set
        {
            mCurReliveTime = value;
            UpdateDisplay();
        }
    }
    private int Millisecond
    {
        get
        {
            return mMillisecond;
        }
        set
        {
            mMillisecond = value;
            UpdateDisplay();
        }
    }

    private void OnCombatStart(object raiser, EventArgs e)
    {
        // Unsubscribes itself first, so only the first battle start binds the hero and no
        // duplicate listeners are added.
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.BATTLE_START, OnCombatStart);
        int iMainHeroId = TSingleton<LevelInfoManager>.GetInstance().GetMainHeroMasterID();
        mActor = DynamicCharactorMgr.GetInstance().FindCharactor(iMainHeroId);
        if (mActor != null)
        {
            mActor.ReliveCD.AddListener(ShowReliveCDTime);
            mActor.Alive.AddListener(HeroAlive);
        }
    }

    /// <summary>
    /// Receives the new and previous countdown values. Values are ignored while the hero is
    /// reliving, after battle end, or when negative. The first positive value seen while not
    /// started records the maximum for the fill ratio and starts both coroutines. Each accepted
    /// value then resets the tenths digit to 9. A zero that arrives before the countdown starts
    /// only reaches OnReliveCD.
    /// </summary>
    private void ShowReliveCDTime(int iCur, int iLast)
    {
        if (!_CheckDeadState())
        {
            return; 
        }
        if (!mIsBattleEnd && iCur >= 0)
        {
            if (iCur > 0 && !mIsStart)
            {
                MaxReliveTime = iCur;
                CurReliveTime = iCur;

                // Coroutines start only when the object is active in the hierarchy. mIsStart is
                // set either way, so a hidden widget does not start them later for this death.
                if (gameObject.activeInHierarchy)
                {
                    StartCoroutine(ShowMilliSecond());
                    StartCoroutine(ShowReliveCD(MaxReliveTime));
                }

                mIsStart = true;
            }

            if (mIsStart)
            {
                CurReliveTime = iCur;
                Millisecond = 9;
            }
            if (OnReliveCD != null)
            {
                OnReliveCD(iCur);
            }
        }
    }

    /// <summary>
    /// Returns true when no valid hero is bound, so updates still pass before binding.
    /// </summary>
    private bool _CheckDeadState()
    {
        if (!CharactorHelper.IsValid(mActor))
        {
            return true;
        }
        return !mActor.IsReliving;
    }
    /// <summary>
    /// Clearing mIsStart lets the next death record a fresh maximum and makes the fill coroutine
    /// exit on its next step.
    /// </summary>
    private void HeroAlive(bool bCur, bool bLast)
    {
        if (bCur)
        {
            mIsStart = false;
            if (OnHeroAlive != null)
            {
                OnHeroAlive();
            }
        }
    }

    private void UpdateDisplay()
    {
        if (mCDTimeLabel != null)
        {
            mCDTimeLabel.text = string.Format("{0}", CurReliveTime);
        }

        if (mMillisecondLabel != null)
        {
            mMillisecondLabel.text = string.Format(".{0}", Millisecond);
        }
    }

    /// <summary>
    /// Lowers the tenths digit every 0.1 s and clamps it at 0. It stops once seconds and tenths are
    /// both 0.
    /// </summary>
    IEnumerator ShowMilliSecond()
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

    /// <summary>
    /// With max 10 and current 7, the cap is (7+1)/10 = 0.8. _f is clamped down to the cap;
    /// otherwise it drops by deltaTime/value each step. The loop exits when the hero revives, or
    /// when seconds reach 0 and the fill is empty.
    /// </summary>
    IEnumerator ShowReliveCD(float value)
    {
        float _f = 1;

        while (CurReliveTime >= 0)
        {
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
            if (mReliveCDSprite != null)
            {
                mReliveCDSprite.fillAmount = _f;
            }
            if (CurReliveTime > 0 && _f == 0)
            {
                _f = CurReliveTime;
            }
            if (!mIsStart || (CurReliveTime == 0 && _f <= 0))
            {
                break;
            }
        }
    }

    /// <summary>
    /// 战斗结束方法
    /// </summary>
    private void OnBattleEnd(object raiser, EventArgs e)
    {
        // Only blocks further countdown handling; running coroutines and the shown values are left
        // as they are.
        mIsBattleEnd = true;
    }


}
