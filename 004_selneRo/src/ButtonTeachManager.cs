/*
 * Tracks which menu button the player is being taught next, keeping the progress in PlayerPrefs
 * and asking the packaged UILua script which teach type a step count maps to and what condition
 * closes each type. LoginInitTeachData seeds the state at login. FinishButtonTeach then tests the
 * close condition, and when it is met SetIsPVP advances StepTimes, stores the current battle count
 * and recomputes mButtonTeach. Keys used are newPlayer, StepTimes and BattleTimes, plus Is<type>
 * and <type>Times for each teach type.
 */
using System;
using cybeZo;
using UnityEngine;
using selneRo;
using cybeZo.Unilua;
using selneRo.Project.Assets.Scripts.DataManager;
using cybeZo.UniluaManager;

public class ButtonTeachManager : TSingleton<ButtonTeachManager>, IDisposable
{
    private const string m_PathluaFile = "UILua/UILua";
    private const string m_CloseAskluaFun = "IsCanCloseBattleTeach";
    private const string m_StepluaFun = "StepBattleMode";
    private const string mSaveParam = "false";
    public ButtonTeachType mButtonTeach;

    public void LoginInitTeachData()
    {
        // A missing key is seeded with true, so a first login counts as a new player until
        // SetIsNewPlayer stores false.
        if (!PlayerPrefs.HasKey("newPlayer"))
        {
            PlayerPrefs.SetString("newPlayer", "true");
            PlayerPrefs.Save();
        }

        if(GetIsNewPlayer())
        {
            InitNewPlayerData();
        }
        else
        {
            SetButtonTeachData();
        }        
    }

    public void InitNewPlayerData()
    {
        mButtonTeach = ButtonTeachType.FirstStart;
        SetStepTimes(0);
    }

    public void SetButtonTeachData()
    {
        mButtonTeach = GetButtonTeachType();

        // Direct 5v5 and ladder steps are shown as their menu entry; SetRealButtonTeachType keeps
        // the unmapped value.
        if (mButtonTeach == ButtonTeachType.First5v5PvP ||
            mButtonTeach == ButtonTeachType.First5v5NewPvP)
        {
            mButtonTeach = ButtonTeachType.First5v5PvPMenu;
        }

        if (mButtonTeach == ButtonTeachType.First3v3TianTi ||
            mButtonTeach == ButtonTeachType.First5v5TianTi)
        {
            mButtonTeach = ButtonTeachType.FirstTianTiMenu;
        }
    }

    /// <summary>
    /// Sets the real button teach type.For Not Get Character From After PVP.
    /// </summary>
    public void SetRealButtonTeachType()
    {
        mButtonTeach = GetButtonTeachType();
    }

    public ButtonTeachType GetButtonTeachType()
    {
        int StepTimes = 10;
        // The 10 is always overwritten; a missing StepTimes key reads as 0, and a missing Lua
        // state yields type 0.
        StepTimes = GetStepTimes();

        return (ButtonTeachType)GetStepTeachType(StepTimes);
    }

    public void FinishButtonTeach(bool isInCombat)
    {
        if (mButtonTeach == ButtonTeachType.ByPass)
            return;

        int PVPDelayTime = 100;

        string newKey = mButtonTeach.ToString();
        // The Lua close condition is read as follows: a negative value defers to the next step's
        // condition, and 0 or 100 closes at once. Above 100 it requires value minus 100 recorded
        // PvP rounds, and 1 to 99 requires one new battle since the last advance.
        int value = GetCloseCondition((int)mButtonTeach);

        //当值小于0，则是判断下一个Step筛选出来的值
        if (value < 0)
        {
            string newNextKey = GetButtonTeachType().ToString();
            int NextValue = GetCloseCondition((int)GetButtonTeachType());

            if (NextValue > PVPDelayTime && GetPVPTimes(newNextKey) >= NextValue - PVPDelayTime)
            {
                SetIsPVP(newNextKey);
            }

            return;
        }

        if (value == 0 || value == PVPDelayTime)
        {
            SetIsPVP(newKey);
        }
        else if (value > PVPDelayTime)
        {
            //有大于PVPDelayTime说明还需要等PVP执行PVP Value - PVPDelayTime 次数后才能执行下阶段教学
            //所以要加一判断
            if (GetPVPTimes(newKey) >= value - PVPDelayTime)
            {
                SetIsPVP(newKey);
            }
            else if (isInCombat)
            {
                // Records the battles since the last advance plus one. With BattleTimes 5 and
                // charBattleTimes 6 this stores 2, while a value of 103 needs 3.
                SetPVPTimes(newKey, UserData.GetInstance().charBattleTimes - GetBattleTimes() + 1);
            }
        }
        else
        {
            // Example: with BattleTimes saved as 5 at the last advance and charBattleTimes 6, the
            // check is 5 >= 5, so the step closes.
            if (UserData.GetInstance().charBattleTimes - 1 >= GetBattleTimes())
            {
                SetIsPVP(newKey);
            }
        }
    }

    #region  Save Data
    public void Dispose()
    {
    }

    public bool GetIsNewPlayer()
    {
        // Any value other than the literal false, including a missing key, counts as a new player.
        bool result = PlayerPrefs.GetString("newPlayer").Equals(mSaveParam);

        return !result;
    }

    public void SetIsNewPlayer()
    {
        PlayerPrefs.SetString("newPlayer", mSaveParam);

        // Moves StepTimes from the 0 set by InitNewPlayerData to 1.
        SetStepTimes(1);

        PlayerPrefs.Save();
    }

    private bool GetIsPVP(string str)
    {
        bool result = PlayerPrefs.GetString("Is" + str).Equals(mSaveParam);

        return !result;
    }

    private void SetIsPVP(string str)
    {
        // StepTimes is bumped before SetButtonTeachData so that the recomputed mButtonTeach reads
        // the new step. BattleTimes becomes the baseline for the next 1 to 99 close check.
        PlayerPrefs.SetString("Is" + str, mSaveParam);

        SetStepTimes(GetStepTimes() + 1);

        SetBattleTimes(UserData.GetInstance().charBattleTimes);

        SetButtonTeachData();

        PlayerPrefs.Save();
    }

    private int GetPVPTimes(string str)
    {
        int mFirst5v5PVPTimes = PlayerPrefs.GetInt(str + "Times");

        return mFirst5v5PVPTimes;
    }

    private void SetPVPTimes(string str, int mFirst5v5PVPTimes)
    {
        PlayerPrefs.SetInt(str + "Times", mFirst5v5PVPTimes);

        PlayerPrefs.Save();
    }

    private int GetStepTimes()
    {
        int mStepTimes = PlayerPrefs.GetInt("StepTimes");

        return mStepTimes;
    }

    private void SetStepTimes(int mStepTimes)
    {
        PlayerPrefs.SetInt("StepTimes", mStepTimes);

        PlayerPrefs.Save();
    }

    private int GetBattleTimes()
    {
        int mBattleTimes = PlayerPrefs.GetInt("BattleTimes");

        return mBattleTimes;
    }

    private void SetBattleTimes(int mBattleTimes)
    {
        PlayerPrefs.SetInt("BattleTimes", mBattleTimes);

        PlayerPrefs.Save();
    }

    private int GetCloseCondition(int MapModeType)
    {
        int returnValue = 0;
        // lua载入改为从package读取
        selneRoLuaMgr luamanager = UniluaManager.GetInstance().GetStateFromPackage(m_PathluaFile);
        if (luamanager == null)
        {
            Debug.LogError("not found luafile:UILua/UILua");
            return 0;
        }

        try
        {
            // Looks up the global, pushes the mode number, reads the integer at stack index 1 and
            // pops one slot; a missing state or any exception yields 0.
            luamanager.GetGlobal(m_CloseAskluaFun);
            {
                luamanager.PushInteger(MapModeType);
                returnValue = luamanager.ToInteger(1);
                luamanager.Pop(1);
            }
        }
        catch(Exception e)
        {
            Debug.LogError(string.Format("Invoke lua {0} function {1} failed {2}", m_PathluaFile, m_CloseAskluaFun, e));
        }
        return returnValue;
    }

    //获取该流程需要的消息标志
    private int GetStepTeachType(int stepIndex)
    {
        int returnValue = 0;
        // lua载入改为从package读取
        selneRoLuaMgr luamanager = UniluaManager.GetInstance().GetStateFromPackage(m_PathluaFile);
        if (luamanager == null)
        {
            Debug.LogError("not found luafile:UILua/UILua");
            return 0;
        }

        try
        {
            // Same stack sequence as GetCloseCondition, with the step count as the argument.
            luamanager.GetGlobal(m_StepluaFun);
            {
                luamanager.PushInteger(stepIndex);
                returnValue = luamanager.ToInteger(1);
                luamanager.Pop(1);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("Invoke lua {0} function {1} failed {2}", m_PathluaFile, m_StepluaFun, e));
        }
        return returnValue;
    }
    
    #endregion

}
