/*
 * Tracks which actor is active for the player's team and for the enemy team, and rebroadcasts
 * their changes through public delegates. Init subscribes to ActiveActorChanged. Each change on
 * the player's side moves the target-change and level listeners from the previous hero onto the
 * new one, while a change on the enemy side is only recorded and announced. Dispose detaches
 * everything and clears the delegates and references, but the lazily created static instance
 * remains, so Init must run again before events flow.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using System;
using evvaRa.Charactor;
using cybeZo;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using galvaTra.Charactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

public class BvEventProcess : IDisposable
{
	public delegate void OnHeroActivated(DynamicCharactor hero);
	public delegate void OnHeroLevelChange(int curValue, int lastValue);
	public delegate void OnHeroTargetChange(DynamicCharactor cur, DynamicCharactor last);

	public OnHeroActivated onPlayerHeroActive;
	public OnHeroLevelChange onPlayerHeroLevelChange;
	public OnHeroTargetChange onPlayerHeroTargetChange;
	public OnHeroActivated onEnemyHeroActive;

	private static BvEventProcess instance;
	private DynamicCharactor curHero;
    private DynamicCharactor curEnemyHero;

    public BvEventProcess() 
	{
	}

	public static BvEventProcess Instance
	{
		// Created on first access and never replaced; Dispose does not reset it.
		get { if(instance == null)instance = new BvEventProcess(); return instance; }
	}

	public DynamicCharactor CurActiveHero
	{
		get { return curHero; }
	}
    public DynamicCharactor CurEnemyActiveHero
    {
        get { return curEnemyHero; }
    }

	public void Init() 
	{
        // Until this runs, curHero stays null and none of the delegates fire.
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.ActiveActorChanged, OnActiveActor);
	}

	public void Dispose() 
	{
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.ActiveActorChanged, OnActiveActor);
		// Listeners are removed only from the current hero; earlier heroes were already detached
		// when they were replaced in OnActiveActor.
		if(curHero != null && curHero.DynamicData != null) 
		{
			curHero.RemovetargetChangeListener(OnPlayerHeroTargetChange);
			curHero.DynamicData.RemoveDataChangeListener((int)SkillDataType.CurrentLevel, OnPlayerHeroLevelChange);
		}
		
		onPlayerHeroActive = null;
		onPlayerHeroLevelChange = null;
		onPlayerHeroTargetChange = null;
		onEnemyHeroActive = null;
		curHero = null;
        curEnemyHero = null;
	}

	//激活玩家英雄
	private void OnActiveActor(object raiser, System.EventArgs e)
	{
        ActiveActorChangeArgs arg = e as ActiveActorChangeArgs;
        if (arg == null)
            return;

        if (arg.TeamID == TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID)
        {
            DynamicCharactor curInfo = DynamicCharactorMgr.GetInstance().FindCharactor(arg.ActorInstID);
            // Accepted only when the actor exists, its ShowRoleType is EACTORROLETYPE_MONSTER, and
            // it differs from the current hero, so a repeated event for the same actor neither
            // reattaches listeners nor fires onPlayerHeroActive again.
            if (curInfo != null && curInfo.staticData.ShowRoleType == CharactorDataDefine.EACTORROLETYPE.EACTORROLETYPE_MONSTER && curHero != curInfo)
            {
                // The old hero's listeners are removed first, so only one hero feeds the delegates
                // at a time.
                if (curHero != null)
                {
                    curHero.RemovetargetChangeListener(OnPlayerHeroTargetChange);
                    if (curHero.DynamicData != null)
                    {
                        curHero.DynamicData.RemoveDataChangeListener((int)SkillDataType.CurrentLevel, OnPlayerHeroLevelChange);
                    }
                }
                curHero = curInfo;
                curHero.AddTargetChangeListener(OnPlayerHeroTargetChange);
                curHero.DynamicData.AddDataChangeListener((int)SkillDataType.CurrentLevel, OnPlayerHeroLevelChange);
                if (onPlayerHeroActive != null)
                {
                    onPlayerHeroActive(curInfo);
                }
            }
        }
        else if (arg.TeamID == TSingleton<LevelInfoManager>.GetInstance().EnmyTeamID) 
        {
            DynamicCharactor curInfo = DynamicCharactorMgr.GetInstance().FindCharactor(arg.ActorInstID);
            if (curInfo != null && curInfo.staticData.ShowRoleType == CharactorDataDefine.EACTORROLETYPE.EACTORROLETYPE_MONSTER)
            {
                curEnemyHero = curInfo;
                if (onEnemyHeroActive != null)
                {
                    onEnemyHeroActive(curEnemyHero);
                }
            }
        }
    }

	private void OnPlayerHeroTargetChange(DynamicCharactor cur, DynamicCharactor last)
	{
		// Drops notifications where the target did not change.
		if(cur != last) 
		{
			if(onPlayerHeroTargetChange != null)onPlayerHeroTargetChange(cur, last);
		}
	}

	private void OnPlayerHeroLevelChange(int curValue, int lastValue)
	{
		// Level changes are forwarded as they arrive, with no equality filter.
		if(onPlayerHeroLevelChange != null)onPlayerHeroLevelChange(curValue, lastValue);
	}
}
