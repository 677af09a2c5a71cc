/*
 * Drives one player's battle row: a name coloured by team or camp, a country flag, a hero icon, a
 * respawn countdown with a shrinking fill, and two cooldown sliders. Awake copies widget
 * references from the XData component, clears the countdown, finds the character from the tag and
 * subscribes to its respawn-countdown and alive events and to the level FlashReverse event.
 * Respawn values set the countdown, and the UpdateCDSlider coroutine lowers it every 0.1 s and
 * updates the fill. A flash event starts a countdown that the repeating UpdateTime turns into
 * slider progress. A SkillCDListener feeds the second slider.
 */
using System;
using System.Collections;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.LevelScript.Actor;
using selneRo.Project.UIScript;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor;

public class BattlePlayerInfoItem : MonoBehaviour
{
    /// <summary>
    /// Outside observer mode, the ally colour is used when the character's team equals the player's
    /// team, and the enemy colour otherwise.
    /// </summary>
    [SerializeField]
    private Color AllyColor = new Color(40 / 255f, 91 / 255f, 110 / 255f);
    [SerializeField]
    private Color EnemyColor = new Color(244 / 255f, 102 / 255f, 16 / 255f);
    /// <summary>
    /// In observer mode the name is coloured by camp instead, A or B.
    /// </summary>
    [SerializeField]
    private Color sentinelColor = new Color(60 / 255f, 193 / 255f, 1f);
    [SerializeField]
    private Color scourgeColor = new Color(231 / 255f, 92 / 255f, 71 / 255f);
    /// <summary>
    /// The tick in seconds for both the fill coroutine and the repeating UpdateTime; each tick
    /// subtracts this from its countdown.
    /// </summary>
    private const float repeatTime = 0.1f;

    private UILabel mNameLb;
    private UISprite mIconSp;
    private UILabel mReliveCDTimeLb;
    private UISprite mReliveCDSp;
    private UISprite countryIcon;
    private UISlider flashCDSlider;
    private UISlider converyCDSlider;

    private PlayerTag mTag;
    private int mInstanceId;    
    private DynamicCharactor mCharactor;
    private CombatCharInfo mChar;

    /// <summary>
    /// mTotalTime of zero means no countdown has been captured yet; ShowReliveCD stores the first
    /// non-negative value here, and Reset sets both times back to zero.
    /// </summary>
    private float mTotalTime;       // total time to cool down
    private float mCurrentTime; // The remaining time of cool down
    private float mCDRate; //cool down rate
    /// <summary>
    /// Set by OnEnable and OnDisable; respawn updates that arrive while hidden leave the label and
    /// fill untouched.
    /// </summary>
    private bool mIsShow;


    private void Awake()
    {
        // The XData component carries the serialized widget references; they are copied into
        // fields and the component is destroyed, so this copy happens at most once.
        var go = GetComponent<XDataBattlePlayerInfoItem>();
        if (go != null)
        {
            enabled = go.enabled;
            mTag = (PlayerTag)go.tag;
            mNameLb = go.name;
            mIconSp = go.icon;
            mReliveCDTimeLb = go.reliveCDTime;
            mReliveCDSp = go.reliveCD;
            countryIcon = go.countryIcon;
            flashCDSlider = go.flashCDSlider;
            converyCDSlider = go.converyCDSlider;
            Destroy(go);
        }

        // Reset runs before InitData so the label and fill start empty; InitData relies on mTag
        // copied above.
        Reset();
        InitData();
        InitListener();
    }

    private void OnDestroy()
    {
        // Listeners and the skill listener are created only when a character was found, so removal
        // is tied to the same check.
        if(mCharactor != null)
        {
            mCharactor.ReliveCD.RemoveListener(ShowReliveCD);
            mCharactor.Alive.RemoveListener(OnNotifyAliveState);
            LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.FlashReverse,SetCoolDown);
            mCachedSkillCDListener.Dispose();
        }
    }

    private void OnEnable()
    {
        mIsShow = true;
        // If mCurrentTime is still positive, the fill loop continues from it; at zero the
        // coroutine ends at once.
        StartCoroutine("UpdateCDSlider");
    }

    private void OnDisable()
    {
        mIsShow = false;
    }

    //Init event listener
    private void InitListener()
    {
        LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.FlashReverse, SetCoolDown);
    }

    //Init ui
    private void InitData()
    {
        // In WEB map mode, a character with RoleID 211 or 224 and an id above 6 has its id
        // replaced by the tag value plus one before the final lookup below.
        mInstanceId = LevelInfoManager.GetInstance().GetPlayerInstanceIDByTag(mTag);

        if (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.WEB)
        {
            mCharactor = DynamicCharactorMgr.GetInstance().FindCharactor(mInstanceId);
            if (mCharactor != null && mCharactor.staticData != null)
            {
                if (mCharactor.staticData.RoleID == 211 || mCharactor.staticData.RoleID == 224)
                {
                    if (mInstanceId > 6)
                    {
                        mInstanceId = (int)mTag + 1;
                    }
                }
            }
        }

        mCharactor = DynamicCharactorMgr.GetInstance().FindCharactor(mInstanceId);
        if (mCharactor != null)
        {
            mCharactor.ReliveCD.AddListener(ShowReliveCD);
            mCharactor.Alive.AddListener(OnNotifyAliveState);

			// The skill at index 4 drives the second slider through transSkill.
			mtransSkillModel = mCharactor.GetSkillModelByIndex(4);
        }

        // mChar supplies the name, country and icon; when it is null those widgets keep their
        // prefab state.
        mChar = CombatDataRemoteManager.GetInstance().GetCombatCharByHeroInstanceID(mInstanceId);
        if (mChar != null)
        {
            if (mNameLb)
            {
                mNameLb.text = mChar.charName;
            }

            SetNameLabelColor();

            int countryId = mChar.CountryID;
            // 主英雄国战显示个人国家
            if (mInstanceId == LevelInfoManager.GetInstance().GetMainHeroMasterID())
            {
                countryId = UserData.GetInstance().charCountry;
            }
            // countryIcon is used without a null check, so the prefab must assign it.
            countryIcon.atlas = DynamicAtlas.GetInstance().GetAtlas("CountryDynamicAtlas");
            CountryFlag.SetCountryFlag(countryIcon, countryId);

            if (mIconSp)
            {
                if (mIconSp.atlas == null)
                {
                    // An atlas is set only when the sprite has none, so an atlas assigned in the
                    // prefab is kept.
                    mIconSp.atlas = DynamicAtlas.GetInstance().GetAtlas(UIPrefabManager.UIDefine["BattleDynamicAtlas"]);
                }
                mIconSp.spriteName = BattleInfoHelper.GetHeroIconByCombatCharInfo(mChar);
            }
        }

        transSkill();

        if (flashCDSlider)
        {
            flashCDSlider.value = 0;
        }
        if (converyCDSlider)
        {
            converyCDSlider.value = 0;
        }
        // Ticks the flash countdown every 0.1 s for as long as the component lives.
        InvokeRepeating("UpdateTime", 0f, repeatTime);
    }

    /// <summary>
    /// iCur is the remaining respawn time, and negative values are ignored. For example, a first
    /// call of 10 makes the total 10, and the fill then runs 1.0, 0.99, 0.98 until a later call
    /// such as 9 resyncs it.
    /// </summary>
    private void ShowReliveCD(int iCur, int iLast)
    {
        if (iCur < 0)
            return;

        if (mTotalTime == 0)
            mTotalTime = iCur;

        if (mIsShow)
        {
            UpdateReliveCD(iCur);
        }
    }

    /// <summary>
    /// When mCurrentTime is zero, this starts the fill coroutine. Otherwise it only overwrites the
    /// value the running loop counts down, so server updates correct any drift.
    /// </summary>
    private void UpdateReliveCD(int time)
    {
        if (mReliveCDTimeLb)
        {
            mReliveCDTimeLb.text = time.ToString();
        }
        if (mTotalTime > 0)
        {
            if (mCurrentTime == 0)
            {
                mCurrentTime = time;
                StartCoroutine("UpdateCDSlider");
            }
            else
            {
                mCurrentTime = time;
            }
        }
    }

    private IEnumerator UpdateCDSlider()
    {
        if (mReliveCDSp == null)
            yield break;

        while (mCurrentTime > 0)
        {
            // mTotalTime is positive whenever the loop runs, because mCurrentTime is set only when
            // mTotalTime is above zero.
            mCDRate = mCurrentTime / mTotalTime;
            mReliveCDSp.fillAmount = mCDRate;
            yield return new WaitForSeconds(repeatTime);
            mCurrentTime -= repeatTime;
        }
    }

    /// <summary>
    /// Revival stops the fill and clears the display. Zeroing the total lets the first countdown
    /// value after the next death become the new total.
    /// </summary>
    private void OnNotifyAliveState(bool bCur, bool bLast)
    {
        if (bCur)
        {
            StopCoroutine("UpdateCDSlider");
            Reset();
        }
    }

    //Reset ui cool time display
    private void Reset()
    {
        if (mReliveCDTimeLb)
        {
            mReliveCDTimeLb.text = string.Empty;
        }
        if (mReliveCDSp)
        {
            mReliveCDSp.fillAmount = 0;
        }
        mTotalTime = 0;
        mCurrentTime = 0;
    }

    private void SetNameLabelColor()
    {
        if (mNameLb != null && mCharactor != null)
        {
            if (LevelInfoManager.GetInstance().m_bObserverMode)
            {
                // A camp other than A or B leaves the current colour unchanged.
                CampType hostIndex = LevelInfoManager.GetInstance().GetTeamCamp(mCharactor.TeamID);
                if (hostIndex == CampType.CampType_A)
                {
                    mNameLb.color = sentinelColor;
                }
                else if (hostIndex == CampType.CampType_B)
                {
                    mNameLb.color = scourgeColor;
                }
            }
            else
            {
                if (mCharactor.TeamID == LevelInfoManager.GetInstance().PlayerTeamID)
                {
                    mNameLb.color = AllyColor;
                }
                else
                {
                    mNameLb.color = EnemyColor;
                }
            }
        }
    }

    #region FlashStatus

    private bool usedFlash = false;
    private float flashCDtime = 0;
    /// <summary>
    /// Holds the reciprocal of the full cooldown, so the slider is the remaining time multiplied by
    /// it. For example, FlashCD 60 gives 1/60, and 54 s remaining shows 0.9.
    /// </summary>
    private float flashCDMaxTime_1 = 0;
    void UpdateTime()
    {
        if (usedFlash)
        {
            flashCDtime -= repeatTime;
            if (flashCDSlider != null)
            {
                flashCDSlider.value = flashCDtime * flashCDMaxTime_1;
            }

            // At or below zero the countdown stops ticking until the next flash event.
            if (flashCDtime <= 0)
            {
                usedFlash = false;
            }
        }
    }
    #endregion


    #region TransStatus

    SkillCDListener mCachedSkillCDListener;
	HeroSkillModel mtransSkillModel;

    private void transSkill()
    {
        if (mCharactor != null)
        {
            // The listener reports this character's skill cooldown changes to
            // OnTransSkillCDTimeChange and is disposed in OnDestroy.
            mCachedSkillCDListener = new SkillCDListener(mCharactor, mtransSkillModel, OnTransSkillCDTimeChange);
        }
    }

    private void OnTransSkillCDTimeChange(float curCDTime, float totalCDTime)
    {
        if (converyCDSlider == null)
        {
            return;
        }
        // Shows the cooldown as a fraction; for example, 3 of 12 seconds gives 0.25.
        converyCDSlider.value = curCDTime / totalCDTime;
    }

    #endregion

    /// <summary>
    /// FlashReverse is raised for every character. Only events whose intanceid matches this row's
    /// character start the countdown, and a call without arguments does nothing.
    /// </summary>
    private void SetCoolDown(object sender = null, System.EventArgs param = null)
    {
        FlashRevArgs args = param as FlashRevArgs;

        if (args != null && mCharactor != null && args.intanceid == mCharactor.InstanceID)
        {
            //Flash
            usedFlash = true;
            // The two 5v5 modes use their own flash cooldown; all other modes use FlashCD.
            if (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.GVE_5v5 || CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.GVG_5v5)
            {
                flashCDtime = LevelInfoManager.GetInstance().Flash5V5CD;
            }
            else
            {
                flashCDtime = LevelInfoManager.GetInstance().FlashCD;
            }

            flashCDMaxTime_1 = 1 / flashCDtime;
        }
    }
}
