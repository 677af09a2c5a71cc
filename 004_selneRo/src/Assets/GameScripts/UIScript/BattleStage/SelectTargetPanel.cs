/*
 * Draws a target line from the player's active hero toward each enemy hero and lets the player
 * pick a target by clicking that enemy's button. Start builds up to five TargeterCell slots from
 * the configured objects and subscribes to hero-activation, battle-start, spawn, death and damage
 * events. OnDestroy removes the same subscriptions. When the battle starts, enemy heroes from the
 * enemy team roster are bound to cells in order, and Update begins refreshing each cell's
 * visibility from range and state checks. Clicks, damage and target changes then lock or unlock
 * the lines, and HeroTargeter holds the target last picked through this panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using cybeZo;
using evvaRa.Charactor;
using galvaTra.Charactor;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using galvaTra.FX;
using selneRo.Project.Assets.Scripts.GameLogic.Helper;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

namespace Assets.GameScripts.UIScript.BattleStage
{
    public class SelectTargetPanel : MonoBehaviour
    {
        /// <summary>
        /// Gate for Update: it becomes true once the battle starts or DelayHideTarget finishes, and
        /// false when the battle-started state turns false.
        /// </summary>
        private bool Enable;

	    /// <summary>
	    /// Per-slot scene objects. Each one's name is parsed as an instance id on click, and its
	    /// children supply the cell's line, tail, icon and click animation.
	    /// </summary>
	    public GameObject[] Targetlineobj = new GameObject[5];

        /// <summary>
        /// One cell per slot, filled by SetParam. A slot stays null when its source object is null,
        /// so every loop skips null entries.
        /// </summary>
        public TargeterCell[] CellLine = new TargeterCell[5];
	    /// <summary>
	    /// Target last accepted through a click. It is cleared when the lines are unlocked by a
	    /// range change or by a target change made elsewhere.
	    /// </summary>
	    private DynamicCharactor HeroTargeter;
        /// <summary>
        /// Player hero currently active. Each cell gets it as Master, and its target changes feed
        /// _ChangeTargeter.
        /// </summary>
        private DynamicCharactor MasterHero;


        //==//用于判断是否是高亮显示选择对象
        public static SelectTargetPanel Instance;
        /// <summary>
        /// Instance id of the target whose line StartSetTargetPanelPos showed, so
        /// EndSetTargetPanelPos can hide that same cell; 0 means none.
        /// </summary>
        private int  TargetSelectID = 0;

        void Awake()
        {
            // When the optional config component is present, it overrides the component's enabled
            // flag and the slot objects set in the inspector.
            XDataSelectTargetPanel xdata = GetComponent<XDataSelectTargetPanel>();
            if (xdata != null)
            {
                enabled = xdata.enabled;
                Targetlineobj = xdata.Targetlineobj;
            }
        }

        void Start()
        {
            // Static access point, cleared again in OnDestroy.
            Instance = this;
            // Slot i is built from object i, and cells beyond the object count stay null.
            for (int i = 0; i < Targetlineobj.Length; i++)
            {
                SetParam(i, i);
            }
            BvEventProcess.Instance.onPlayerHeroActive += OnActiveHero;
            TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.AddListener(_OnBattleStartStateChanged);

            //--== 注册事件回调
            TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.SPAWN_ACTOR,_OnSpawnActor);
            TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.DEAD, _OnActorDead);
        }
        private void OnDestroy()
        {
            Instance = null;
            BvEventProcess.Instance.onPlayerHeroActive -= OnActiveHero;
            TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.RemoveListener(_OnBattleStartStateChanged);

            TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.SPAWN_ACTOR, _OnSpawnActor);
            TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.DEAD, _OnActorDead);
        }
	    /// <summary>
	    /// Builds cell i from slot object j using its Line, PointBg, HeroData/Icon and
	    /// HeroData/Click children and the HeroData component. Each cell is wired to OnClickSelect
	    /// and reports range changes to _TargetInSelectRange.
	    /// </summary>
	    void SetParam(int i, int j)
	    {
	        if (Targetlineobj[j] == null)
	            return;
	        CellLine[i] = new TargeterCell();
	        CellLine[i].HeroObj = Targetlineobj[j];
	        CellLine[i].LineObj = Targetlineobj[j].transform.FindChild("Line").gameObject;
	        CellLine[i].LineTail = Targetlineobj[j].transform.FindChild("PointBg").gameObject;
	        CellLine[i].TargetLine = CellLine[i].LineObj.GetComponent<TargetLine>();
	        CellLine[i].ButtonObj = Targetlineobj[j].gameObject;
	        CellLine[i].Icon = CellLine[i].ButtonObj.transform
	            .FindChild("HeroData").transform.FindChild("Icon").gameObject.GetComponent<UISprite>();
	        CellLine[i].ClickAnim =
	            CellLine[i].ButtonObj.transform.FindChild("HeroData").gameObject.transform.FindChild("Click")
	                .gameObject;
            CellLine[i].heroData = CellLine[i].ButtonObj.transform.FindChild("HeroData").GetComponent<HeroData>();
	        UIEventListener.Get(CellLine[i].ButtonObj).onClick = OnClickSelect;
            CellLine[i].InSelectRange.AddListener(_TargetInSelectRange);

	        // Cells start hidden and not in the disappeared state until a target is bound.
	        CellLine[i].SetActiveObj(false);
	        CellLine[i].SetDisappear(false);
	    }
        //点击选择敌方单位
        void OnClickSelect(GameObject go)
	    {
	        // The button object's name holds the target's instance id. int.Parse throws if the
	        // name isn't numeric.
	        var instid = int.Parse(go.name);
	        var dy = DynamicCharactorMgr.GetInstance().FindCharactor(instid);
	        if (dy == null) return;
	        // Only an accepted selection changes state. When both the direct attempt and the child
	        // attempt are refused, the click does nothing.
	        if (_SelectTargeter(dy))
	        {
	            // The selection effect plays only when the pick differs from the previous one, so
	            // clicking the same target again stays silent.
	            if (dy != HeroTargeter)
	            {
	                _PlaySelectTargetEffect(10026, dy);                
	            }
	            HeroTargeter = dy;
	            for (int i = 0; i < CellLine.Length; i++)
	            {
	                if (CellLine[i] == null)
	                    continue;
	                // Every other cell currently showing a line for a different target has its
	                // line hidden and locked, which leaves only the chosen one visible.
	                if (CellLine[i].Targeter != null
                        && CellLine[i].Targeter.InstanceID != instid && CellLine[i].ShowState)
                    {
                        CellLine[i].ShowLine(false, false);
	                    CellLine[i].LockLineState(true);
	                }
	                // Matches the clicked button by name so that its cell runs its click response.
	                if (CellLine[i].HeroObj.name.Equals(go.name))
	                {
                        CellLine[i].OnClick();

	                }
	            }
	        }
	    }

        void Update()
        {
            // Runs only after the battle has started.
            if(!Enable || CellLine==null)
                return;
            for (int i = 0; i < CellLine.Length; i++)
            {
                // A null slot is skipped before the cell updates.
                if (CellLine[i] == null)
                    continue;
                CellLine[i].Update();
                bool bShow = true;
                // A cell with State false still gets its own Update, but its line display is left
                // as it is.
                if (!CellLine[i].State)
                    continue;
                // A line is shown unless the active hero is dead, the target has a nonzero
                // visibility mask or its disappear flag set, or the target is out of range. A dead
                // target, or no active hero, falls to the else branch and shows the line.
                if (CellLine[i].Targeter.Alive.Value && BvEventProcess.Instance.CurActiveHero != null)
                {
                    if (!BvEventProcess.Instance.CurActiveHero.Alive.Value
                        || CellLine[i].Targeter.VisibleMask != 0
                        || CellLine[i].Targeter.DissappearFlag.Value)
                    {
                            bShow = false;
                    }
                    else
                    {
                        // Compares squared lengths to avoid a square root. A range of 5 gives 25,
                        // so a target 4 units away (16) shows, while one exactly 5 units away (25)
                        // is hidden because the test is >=.
                        float distance = BvEventProcess.Instance.CurActiveHero.staticData.SelectTargetRange
                                         * BvEventProcess.Instance.CurActiveHero.staticData.SelectTargetRange;
                        if ((CellLine[i].Targeter.transform.position 
                            - BvEventProcess.Instance.CurActiveHero.transform.position)
                            .sqrMagnitude >= distance)
                            bShow = false;
                    }
                }
                else
                {
                    bShow = true;
                }

                // The same result drives both line flags and the cell's in-range state, which can
                // raise _TargetInSelectRange.
                CellLine[i].ShowLine(bShow, bShow);
                CellLine[i].TargetInRange(bShow);
            }
        }

        /// <summary>
        /// Asks SelectTargetHelper.ChangeTarget to make dy the active hero's target. When dy is
        /// inactive or refused, it retries with the child actor recorded on the cell bound to dy.
        /// Returns false when neither is accepted or no cell matches.
        /// </summary>
        bool _SelectTargeter(DynamicCharactor dy)
        {
            if (dy == null) return false;
            if (dy.gameObject.activeSelf && SelectTargetHelper.ChangeTarget(BvEventProcess.Instance.CurActiveHero, dy))
            {
                return true;
            }
            for (int i = 0; i < CellLine.Length; i++)
            {
                if (CellLine[i] != null && CellLine[i].Targeter != null &&
                    CellLine[i].Targeter.InstanceID == dy.InstanceID)
                {
                    return SelectTargetHelper.ChangeTarget(BvEventProcess.Instance.CurActiveHero,
                        CellLine[i].TargeterChild);
                }
            }
            return false;
        }

        void OnActiveHero(DynamicCharactor hero)
        {
            // Activating the same hero again changes nothing.
            if (MasterHero == hero)
                return;
            MasterHero = hero;
            // Removing before adding keeps this listener registered at most once on this hero.
            MasterHero.RemovetargetChangeListener(_ChangeTargeter);
            MasterHero.AddTargetChangeListener(_ChangeTargeter);
            for (int i = 0; i < CellLine.Length; i++)
            {
                if (CellLine[i] == null)
                    continue;
                CellLine[i].Master = MasterHero;
            }
            // The same remove-then-add pattern keeps _Damage subscribed once, however many heroes
            // are activated.
            TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.DAMAGE, _Damage);
            TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.DAMAGE, _Damage);
        }

        /// <summary>
        /// 当角色出生时。要确保先出生
        /// </summary>
        void _OnSpawnActor(object raiser, System.EventArgs e)
        {
            // Only hero-role actors owned by a bound enemy target matter. The cell is found by
            // matching its Targeter against the actor's OwnerID.
            var actor = raiser as DynamicCharactor;
            if (!CharactorHelper.IsValid(actor))
                return;
            var indx = _IsEmenyActor(actor);
            if(indx < 0)
                return;
            // An actor that is its own owner is the bound target itself rather than a spawned
            // child, so it is left alone.
            if(actor.InstanceID==actor.OwnerID)
                return;

            // Redirects the cell's line to the spawned actor and records that actor as the cell's
            // child, which _SelectTargeter can fall back on.
            CellLine[indx].SetTranform(actor.transform);
            CellLine[indx].SetTargeterChild(actor);
        }

        /// <summary>
        /// 当角色死亡后。
        /// </summary>
        void _OnActorDead(object sender, System.EventArgs e)
        {
            // Mirror of _OnSpawnActor. When a spawned child dies, the line points back to its
            // owner and the child is cleared, provided the owner can still be found and is valid.
            var dead = sender as DynamicCharactor;
            if (!CharactorHelper.IsValid(dead)) return;
            int indx = _IsEmenyActor(dead);
            if(indx < 0)
                return;
            if (dead.InstanceID == dead.OwnerID)
                return;
            var actor = DynamicCharactorMgr.GetInstance().FindCharactor(dead.OwnerID);
            if (!CharactorHelper.IsValid(actor)) return;

            CellLine[indx].SetTranform(actor.transform);
            CellLine[indx].SetTargeterChild(null);
        }

        /// <summary>
        /// Returns the index of the cell whose bound Targeter is the actor's owner. It returns -1
        /// for invalid or non-hero actors, an empty cell array, or no match.
        /// </summary>
        int _IsEmenyActor(DynamicCharactor actor)
        {
            if (!CharactorHelper.IsValid(actor)) return -1;
            if (actor.staticData.RoleType != CharactorDataDefine.EACTORROLETYPE.EROLETYPE_HERO) return -1;
            if (CellLine == null || CellLine.Length < 1) return -1;
            for(int i=0;i<CellLine.Length;i++)
            {
                if (CellLine[i] == null || !CharactorHelper.IsValid(CellLine[i].Targeter))
                    continue;
                if (CellLine[i].Targeter.InstanceID==actor.OwnerID)
                    return i;
            }
            return -1;
        }
        /// <summary>
        /// Called by any cell's InSelectRange. When the new value is true, every line is unlocked
        /// and the clicked target is forgotten. The previous value is not used.
        /// </summary>
        void _TargetInSelectRange(bool cur, bool last)
        {
            if (cur)
            {
                if (CellLine == null) return;
                for (int i = 0; i < CellLine.Length; i++)
                {
                    if (CellLine[i] == null)
                        continue;
                    CellLine[i].LockLineState(false);
                }
                HeroTargeter = null;
            }
        }
        /// <summary>
        /// Target-change callback from MasterHero. A change to the target already held in
        /// HeroTargeter is ignored. Any other change, including one to null, unlocks all lines and
        /// clears HeroTargeter.
        /// </summary>
        void _ChangeTargeter(DynamicCharactor cur, DynamicCharactor last)
        {
            if (cur != null && HeroTargeter == cur && CellLine != null) return;
            for (int i = 0; i < CellLine.Length; i++)
            {
                if (CellLine[i] == null)
                    continue;
                CellLine[i].LockLineState(false);
            }
            HeroTargeter = null;
        }
        /// <summary>
        /// Hides and locks every line when the master hero deals direct damage to its current
        /// enemy. All of these must hold: attacker and defender are heroes, the damage is not
        /// periodic buff damage, the attacker is MasterHero, and the defender is its CurrentEnemy.
        /// The lines unlock again through _TargetInSelectRange or _ChangeTargeter.
        /// </summary>
        void _Damage(object sender, System.EventArgs param)
        {
            var attacker = sender as DynamicCharactor;
            if (attacker == null) return;

            var info = param as DamageInfo;
            if (info == null) return;
            if (info.eSourceType == EDamageSourceType.EDST_BUFF_PERIOD)
                return;

            if (MasterHero == null)
                return;
            if(info.eAttackerType!=EActorType.ACTORTYPE_HERO|| info.eDefencerType!=EActorType.ACTORTYPE_HERO)
                return;
            if (info.iAttackID != MasterHero.InstanceID)
                return;

            if (MasterHero.CurrentEnemy == null)
                return;
            if (MasterHero.CurrentEnemy.InstanceID != info.iDefencerID)
                return;
            for (int i = 0; i < CellLine.Length; i++)
            {
                if (CellLine[i] == null)
                    continue;
                CellLine[i].ShowLine(false, false);
                CellLine[i].LockLineState(true);
            }
        }
        /// <summary>
        /// Coroutine that waits t seconds, hides every line with the third ShowLine flag set, and
        /// then enables Update; this is the same end state as battle start.
        /// </summary>
        IEnumerator DelayHideTarget(float t)
        {
            yield return new WaitForSeconds(t);
            if (CellLine != null)
            {
                for (int i = 0; i < CellLine.Length; i++)
                {
                    if (CellLine[i] == null)
                        continue;
                    CellLine[i].ShowLine(false, false, true);
                }
            }
            Enable = true;
        }

        /// <summary>
        /// Plays the given effect attached to the actor, using a pooled FXParam filled with the
        /// actor's transform, instance id, audio source and the current quality setting. Invalid
        /// actors are ignored.
        /// </summary>
        void _PlaySelectTargetEffect(int effectid,DynamicCharactor actor)
        {
            if (!CharactorHelper.IsValid(actor))
                return;
            FXParam fXParam = TPoolClass<FXParam>.AutoCreate();
            fXParam.targetTrans = actor.transform;
            fXParam.iPlayerInstID = actor.InstanceID;
            fXParam.audioSource = actor.audio;
            fXParam.iQuality = (int)TSingleton<QualityManager>.GetInstance().QualitySetter;
            fXParam.onAttachToParent = actor.GetAttachSfxHandler();

            float outTotalTime = 0f;
            // outTotalTime receives the effect's total time from the controller.
            FXActor fx = TSingleton<FXController>.GetInstance().PlayEffect(effectid, fXParam, ref outTotalTime);
        }
        /// <summary>
        /// True only if the enemy team's roster has an entry whose combat hero has this hero_id.
        /// Missing team info yields false.
        /// </summary>
        bool _IsHero(int roleid)
        {
            CombatTeamInfo info = null;
            if (TSingleton<CombatDataRemoteManager>.GetInstance().GetTeamInfo(TSingleton<LevelInfoManager>.GetInstance().EnmyTeamID, out info) && info != null)
            {
                for (int i = 0; i < info.teamCharList.Count; i++)
                {
                    if (info.teamCharList[i] == null || info.teamCharList[i].combatHero == null)
                        continue;
                    if (info.teamCharList[i].combatHero.hero_id == roleid)
                        return true;
                }
            }
            return false;
        }

        //开始设置目标选择值
        public void StartSetTargetPanelPos(Vector3 pos, int targetintanceid)
	    {
	        // Only the first cell bound to the given target is shown and moved to pos. With no
	        // match nothing changes, including TargetSelectID.
	        for (int i = 0; i < CellLine.Length; i++)
	        {
	            if (CellLine[i] == null || CellLine[i].Targeter == null)
	                continue;
	            if (CellLine[i].Targeter.InstanceID == targetintanceid)
                {
	                CellLine[i].ShowLine(true, true);
	                CellLine[i].Postion = pos;
	                TargetSelectID = targetintanceid;
	                return;
	            }

	        }
	    }

        //停止设置目标选择值
	    public void EndSetTargetPanelPos()
	    {
            // Hides the cell that StartSetTargetPanelPos last showed and resets the id to 0. If
            // that target is no longer bound to any cell, the id stays set.
            for (int i = 0; i < CellLine.Length; i++)
            {
                if (CellLine[i] == null || CellLine[i].Targeter == null)
                    continue;
                if (CellLine[i].Targeter.InstanceID == TargetSelectID)
                {
                    CellLine[i].ShowLine(false, false);
                    TargetSelectID = 0;
                    return;
                }

            }
            
	    }

        /// <summary>
        /// On battle start, binds enemy heroes to cells and enables Update. A false value disables
        /// Update instead.
        /// </summary>
        void _OnBattleStartStateChanged(bool cur, bool last)
        {
            if (cur)
            {
                List<DynamicCharactor> lst = new List<DynamicCharactor>();
                // Keeps valid actors outside the player's team whose role is hero and whose RoleID
                // appears in the enemy team roster.
                DynamicCharactorMgr.GetInstance().GetActorByFilterFun(charactor =>
                {
                    if (!CharactorHelper.IsValid(charactor))
                    {
                        return false;
                    }
                    if (charactor.TeamID == TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID)
                    {
                        return false;
                    }
                    if (charactor.staticData.RoleType != CharactorDataDefine.EACTORROLETYPE.EROLETYPE_HERO)
                    {
                        return false;
                    }
                    if (!_IsHero(charactor.staticData.RoleID))
                    {
                        return false;
                    }
                    return true;
                }, lst);
                // Actors are paired with cells by position, so actor i goes to cell i and actors
                // beyond the cell count are dropped. An actor whose cell is null or has no
                // TargetLine is skipped rather than moved to another cell.
                for (int i = 0; i < lst.Count; i++)
                {
                    if (i >= CellLine.Length)
                    {
                        continue;
                    }
                    if (CellLine[i] != null && null != CellLine[i].TargetLine)
                    {
                        CellLine[i].ShowLine(true, false);
                        CellLine[i].SetTranform(lst[i].transform);
                        CellLine[i].SetTargeter(lst[i]);
                    }
                }
                // After binding, every line is hidden with the third flag set, and Update then
                // decides visibility each frame.
                if (CellLine != null)
                {
                    for (int i = 0; i < CellLine.Length; i++)
                    {
                        if (CellLine[i] == null)
                            continue;
                        CellLine[i].ShowLine(false, false, true);
                    }
                }
                Enable = true;
                return;
            }
            Enable = false;
        }
    }
}
