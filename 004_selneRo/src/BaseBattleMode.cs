/*
 * Base component for one battle-mode entry in a mode panel. On Awake it copies its background
 * texture, lock object and team mode from a sibling XDataBaseBattleMode component, if there is
 * one, and exposes them to subclasses such as GodMode. It finds the enclosing ModePanel on first
 * request and caches it. It also asks the Lua-side UI manager how many battles unlock a given map
 * and team mode combination.
 */
using UnityEngine;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;
using galvaTra.Audio;
using cybeZo;

public class BaseBattleMode : MonoBehaviour
{
    UITexture mBackgroundTex;
    public UITexture backgroundTex
    {
        get
        {
            return mBackgroundTex;
        }
        set
        {
            mBackgroundTex = value;
        }
    }

    GameObject mLockObj;

    public GameObject lockObject { get { return mLockObj; } }

    CombatTeamMode mTeamMode;

    public CombatTeamMode teamMode { get { return mTeamMode; } }

    ModePanel mModePanel;

    protected virtual void Awake()
    {
        // Without the data component these fields stay null and the team mode keeps its enum
        // default, so subclasses must null-check backgroundTex and lockObject.
        XDataBaseBattleMode data = GetComponent<XDataBaseBattleMode>();
        if(data != null)
        {
            this.enabled = data.enabled;
            this.mBackgroundTex = data.background;
            this.mLockObj = data.lockObj;
            this.mTeamMode = data.teamMode;
        }
    }

    protected virtual void OnDestroy()
    {
    }

    public ModePanel GetModePanel()
    {
        if (mModePanel == null)
        {
            // Searches up the parent chain; once a panel is found it is cached and later calls
            // skip the search.
            mModePanel = NGUITools.FindInParents<ModePanel>(gameObject);
        }

        if (mModePanel != null)
            return mModePanel;

        return null;
    }

    public int GetRelieveNeedBattleTime(CombatMapMode mapMode, CombatTeamMode teamMode, int battleTime)
    {
        return TSingleton<UILuaManager>.GetInstance().BattleTimesForUnLockMode((int)mapMode,
            (int)teamMode, battleTime);
    }
}
