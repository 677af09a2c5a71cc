/*
 * Keeps up to five target-line cells that point at enemy heroes in a battle and lets the player
 * redirect the active hero's target by hovering a cell's button. Start builds each cell from its
 * configured object and subscribes to hero activation and battle start. When the battle starts,
 * cells are bound in order to enemy main characters on the enemy team roster. A hover changes the
 * active hero's target and hides and locks the other lines. HeroTargeter, MasterHero and
 * TargetSelectID are shared by the handlers: target changes and select-range events unlock the
 * lines, and hero-on-hero damage to the current enemy locks them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using selneRo.GameLogic;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.Helper;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using evvaRa.Charactor;
using selneRo.Project.Assets.Scripts.Utility;
using galvaTra.Charactor;
using galvaTra.FX;
using cybeZo;
namespace Assets.GameScripts.UIScript.BattleStage
{
    public class SkillSelectTargetPanel : MonoBehaviour
    {
        public static SkillSelectTargetPanel Instance;
        /// <summary>
        /// Instance ID of the cell whose line StartSetTargetPanelPos showed, so
        /// EndSetTargetPanelPos can hide the same one; 0 when none is recorded.
        /// </summary>
        private int TargetSelectID = 0;

        public GameObject[] Targetlineobj = new GameObject[5];
        public TargeterCell[] CellLine = new TargeterCell[5];
        /// <summary>
        /// Set true when cells are bound at battle start (or after DelayHideTarget), false when the
        /// battle state turns off.
        /// </summary>
        private bool Enable = false;

        /// <summary>
        /// Last character this panel chose as the target; compared in OnClickSelect to avoid
        /// replaying the effect and in _ChangeTargeter to ignore changes the panel itself made.
        /// </summary>
        private DynamicCharactor HeroTargeter;
        private DynamicCharactor MasterHero;


        void Awake()
        {
            // Awake runs before Start, so any Targetlineobj copied here is the array SetParam
            // later reads.
            XDataSkillSelectTargetPanel xData = GetComponent<XDataSkillSelectTargetPanel>();

            if (xData != null)
            {
                enabled = xData.enabled;
                Targetlineobj = xData.Targetlineobj;
            }
        }

        // Use this for initialization
        void Start()
        {
            Instance = this;
            // Cell i is built from object i; slots whose object is null stay null, which is why
            // every loop below skips null cells.
            for (int i = 0; i < Targetlineobj.Length; i++)
            {
                SetParam(i, i);
            }
            BvEventProcess.Instance.onPlayerHeroActive += OnActiveHero;
            // These subscriptions are undone in Destroy; both must stay paired or handlers keep
            // firing on a destroyed panel.
            TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.AddListener(_OnBattleStartStateChanged);
        }


        void OnDestroy()
        {
            Destroy();
        }

        void Destroy()
        {
            Instance = null;
            BvEventProcess.Instance.onPlayerHeroActive -= OnActiveHero;
            TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.RemoveListener(_OnBattleStartStateChanged);
        }
        public void StartSetTargetPanelPos(Vector3 pos,int targetintanceid)
        {
            // Only the first cell whose targeter has the given instance ID is shown and moved;
            // with no match nothing changes, including TargetSelectID.
            for (int i = 0; i < CellLine.Length; i++)
            {
                if (CellLine[i] == null || CellLine[i].Targeter == null) continue;
                if (CellLine[i].Targeter.InstanceID == targetintanceid)
                {
                    CellLine[i].ShowLine(true, true, false);
                    CellLine[i].Postion = pos;
                    TargetSelectID = targetintanceid;
                    break;
                }
            
            }
        }
        public void EndSetTargetPanelPos( )
        {
            // Hides the cell recorded by StartSetTargetPanelPos and clears the record, so a second
            // call without a new start does nothing unless a targeter has instance ID 0.
            for (int i = 0; i < CellLine.Length; i++)
            {
                if (CellLine[i] == null || CellLine[i].Targeter == null) continue;
                if (CellLine[i].Targeter.InstanceID == TargetSelectID)
                {
                    CellLine[i].ShowLine(false, false, false);
                    TargetSelectID = 0;
                    break;
                }
                
            }
        }
        void _OnBattleStartStateChanged(bool cur, bool last)
        {
            if (cur)
            {
                List<DynamicCharactor> actors = new List<DynamicCharactor>();
                DynamicCharactorMgr.GetInstance().GetActorByFilterFun(delegate(DynamicCharactor charactor)
                {
                    // Keeps a character only if it is valid, not on the player's team, a main
                    // character, and its role ID is on the enemy team roster checked by _IsHero.
                    if (!CharactorHelper.IsValid(charactor))
                    {
                        return false;
                    }

                    if (charactor.TeamID == TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID)
                    {
                        return false;
                    }

                    if (charactor.staticData.RoleType != CharactorDataDefine.EACTORROLETYPE.MainCharactor)
                    {
                        return false;
                    }

                    if (!_IsHero(charactor.staticData.RoleID))
                    {
                        return false;
                    }

                    return true;

                }, actors);
                // Actors are bound to cells in list order; for example three matching enemies fill
                // cells 0 to 2 and cells 3 and 4 keep no targeter, while a sixth actor is skipped.
                for (int i = 0; i < actors.Count; i++)
                {
                    if (i >= CellLine.Length) continue;
                    if (CellLine[i] != null && null != CellLine[i].TargetLine)
                    {
                        CellLine[i].ShowLine(true, false, false);
                        CellLine[i].SetTranform(actors[i].transform);
                        CellLine[i].SetTargeter(actors[i]);
                    }
                }
                // The third ShowLine argument of true is what the later hide passes use after
                // setup; unset slots are skipped.
                if (CellLine != null)
                {
                    for (int i = 0; i < CellLine.Length; i++)
                    {
                        if (CellLine[i] == null) continue;
                        CellLine[i].ShowLine(false, false, true);
                    }
                }
                Enable = true;
            }
            else
            {
                Enable = false;
            }
        }
        void SetParam(int i, int j)
        {
            if (Targetlineobj[j] != null)
            {
                CellLine[i] = new TargeterCell();
                CellLine[i].HeroObj = Targetlineobj[j];
                CellLine[i].LineObj = Targetlineobj[j].transform.FindChild("Line").gameObject;
                CellLine[i].LineTail = Targetlineobj[j].transform.FindChild("PointBg").gameObject;
                CellLine[i].TargetLine = CellLine[i].LineObj.GetComponent<TargetLine>();
                CellLine[i].ButtonObj = Targetlineobj[j].gameObject;
                CellLine[i].Icon = (CellLine[i].ButtonObj.transform.FindChild("HeroData").transform.FindChild("Icon").gameObject).GetComponent<UISprite>();
                CellLine[i].ClickAnim = (CellLine[i].ButtonObj.transform.FindChild("HeroData").gameObject.transform.FindChild("Click").gameObject);
                CellLine[i].heroData = CellLine[i].ButtonObj.transform.FindChild("HeroData").GetComponent<HeroData>();
                // The button's hover event drives selection; OnClickSelect later parses this
                // object's name as an instance ID.
                UIEventListener.Get(CellLine[i].ButtonObj).onHover = OnClickSelect;
                // When a cell reports entering select range, all lines are unlocked through
                // _TargetInSelectRange.
                CellLine[i].InSelectRange.AddListener(_TargetInSelectRange);
                CellLine[i].SetActiveObj(false);
                CellLine[i].SetDisappear(false);
            }
        }
        void OnClickSelect(GameObject go, bool state)
        {
            // The button object's name must be the instance ID in digits, otherwise int.Parse
            // throws a FormatException.
            int instanceID = int.Parse(go.name);
            DynamicCharactor dynamicCharactor = DynamicCharactorMgr.GetInstance().FindCharactor(instanceID);
            if (dynamicCharactor == null) return;

            // Acts whatever the hover state is; nothing changes unless the active hero's target
            // actually switched.
            if (_SelectTargeter(dynamicCharactor))
            {
                // The effect plays only when the choice differs from the previous one, so hovering
                // the same hero again stays silent.
                if (dynamicCharactor != HeroTargeter)
                {
                    _PlaySelectTargetEffect(10026, dynamicCharactor);
                }

                HeroTargeter = dynamicCharactor;
                // Other cells whose lines are showing are hidden and locked, and the hovered cell,
                // matched by object name, gets its click handling.
                for (int i = 0; i < CellLine.Length; i++)
                {
                    if (CellLine[i] == null) continue;
                    if (CellLine[i].Targeter != null && CellLine[i].Targeter.InstanceID != instanceID)
                    {
                        if (CellLine[i].ShowState == true)
                        {
                            CellLine[i].ShowLine(false, false, false);
                            CellLine[i].LockLineState(true);
                        }
                    }
                    if (CellLine[i].HeroObj.name.Equals(go.name))
                    {
                        CellLine[i].OnClick();
                    }
                }
            }
        }

        void Update()
        {
        }

        bool _SelectTargeter(DynamicCharactor dy)
        {
            if (dy == null) return false;
            // Tries the hero itself first; if its object is inactive or the change is refused,
            // falls back to the spawned actor recorded for that hero's cell.
            if (dy.gameObject.activeSelf && SelectTargetHelper.ChangeTarget(BvEventProcess.Instance.CurActiveHero, dy))
            {
                return true;
            }

            for (int i = 0; i < CellLine.Length; i++)
            {
                if (CellLine[i] == null || CellLine[i].Targeter == null) continue;
                if (CellLine[i].Targeter.InstanceID == dy.InstanceID)
                {
                    return SelectTargetHelper.ChangeTarget(BvEventProcess.Instance.CurActiveHero,
                        CellLine[i].TargeterChild);
                }
            }

            return false;
        }


        void OnActiveHero(DynamicCharactor hero)
        {
            // Re-activating the same hero does nothing; a new hero rebinds every cell and the
            // listeners.
            if (MasterHero == hero) return;
            else
            {
                MasterHero = hero;
                // Removing before adding keeps one registration of each handler even if the same
                // hero is activated again later.
                MasterHero.RemovetargetChangeListener(_ChangeTargeter);
                MasterHero.AddTargetChangeListener(_ChangeTargeter);
                for (int i = 0; i < CellLine.Length; i++)
                {
                    if (CellLine[i] == null) continue;
                    CellLine[i].Master = MasterHero;

                }
                TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.ACTORDAMAGE, _Damage);
                TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.ACTORDAMAGE, _Damage);
            }
        }

        void _OnSpawnActor(object raiser,EventArgs e)
        {
            DynamicCharactor dy = raiser as DynamicCharactor;
            if (!CharactorHelper.IsValid(dy)) return;
            int idx = _IsEmenyActor(dy);
            if (idx < 0) return;
            // An actor that is its own owner is the hero itself, not a spawned actor, so the cell
            // keeps tracking the hero.
            if (dy.InstanceID == dy.OwnerID) return;

         
            // The cell follows the spawned actor's transform and records it as the child that
            // _SelectTargeter can fall back to.
            CellLine[idx].SetTranform(dy.transform);
            CellLine[idx].SetTargeterChild(dy);
        }

        void _OnActorDead(object sender, EventArgs e)
        {
            DynamicCharactor dy = sender as DynamicCharactor;
            if(!CharactorHelper.IsValid(dy)) return;
            int idx = _IsEmenyActor(dy);
            if (idx < 0) return;
            if (dy.InstanceID == dy.OwnerID) return;

            // When the spawned actor dies the cell goes back to its owner's transform and drops
            // the child.
            DynamicCharactor dyOwner = DynamicCharactorMgr.GetInstance().FindCharactor(dy.OwnerID);
            if(!CharactorHelper.IsValid(dyOwner)) return;
            CellLine[idx].SetTranform(dyOwner.transform);
            CellLine[idx].SetTargeterChild(null);
        }

        /// <summary>
        /// Returns the index of the cell whose targeter owns the given main-character actor, or -1
        /// when none does.
        /// </summary>
        int _IsEmenyActor(DynamicCharactor actor)
        {
            if (!CharactorHelper.IsValid(actor)) return -1;
            if (actor.staticData.RoleType != CharactorDataDefine.EACTORROLETYPE.MainCharactor) return -1;
            if (null == CellLine || CellLine.Length < 1) return -1;
            for (int i = 0; i < CellLine.Length; i++)
            {
                if (CellLine[i] == null || !CharactorHelper.IsValid(CellLine[i].Targeter)) continue;
                if (CellLine[i].Targeter.InstanceID == actor.OwnerID) return i;
            }

            return -1;
        }


        void _TargetInSelectRange(bool cur, bool last)
        {
            // Only a change to true unlocks lines; clearing HeroTargeter makes the next hover
            // replay the select effect.
            if (cur == true)
            {
                if (null == CellLine) return;
                for (int i = 0; i < CellLine.Length; i++)
                {
                    if (CellLine[i] == null) continue;
                    CellLine[i].LockLineState(false);
                }
                HeroTargeter = null;
            }
        }

        void _ChangeTargeter(DynamicCharactor cur, DynamicCharactor last)
        {
            // Returns early when the new target is the one this panel just chose; any other
            // change, including a null target, unlocks all lines.
            if (cur != null && HeroTargeter == cur && null != CellLine) return;

            for (int i = 0; i < CellLine.Length; i++)
            {
                if (CellLine[i] == null) continue;
                CellLine[i].LockLineState(false);
            }

            HeroTargeter = null;
        }

        void _Damage(object sender, EventArgs param)
        {
            DynamicCharactor attacker = sender as DynamicCharactor;
            if (attacker == null) return;
            DamageInfo damageInfo = param as DamageInfo;
            if (damageInfo == null) return;
            // Lines are locked only when the active hero deals non-cure damage, hero to hero, to
            // its current enemy.
            if (damageInfo.eSourceType == EDamageSourceType.EDST_Skill_Cure) return;
            if (MasterHero == null) return;
            if (damageInfo.eAttackerType != EActorType.ACTORTYPE_HERO || damageInfo.eDefencerType != EActorType.ACTORTYPE_HERO) return;
            if (damageInfo.iAttackID != MasterHero.InstanceID) return;
            if (MasterHero.CurrentEnemy == null) return;
            if (MasterHero.CurrentEnemy.InstanceID != damageInfo.iDefencerID) return;

            for (int i = 0; i < CellLine.Length; i++)
            {
                if (CellLine[i] == null) continue;
                CellLine[i].ShowLine(false, false, false);
                CellLine[i].LockLineState(true);
            }
        }

        /// <summary>
        /// Coroutine that waits t seconds and then runs the same hide pass used after binding at
        /// battle start.
        /// </summary>
        IEnumerator DelayHideTarget(float t)
        {
            yield return new WaitForSeconds(t);
            if (null != CellLine)
            {
                for (int i = 0; i < CellLine.Length; i++)
                {
                    if (CellLine[i] == null) continue;
                    CellLine[i].ShowLine(false, false, true);
                }
            }
            Enable = true;
        }

        void _PlaySelectTargetEffect(int effectid, DynamicCharactor actor)
        {
            if (!CharactorHelper.IsValid(actor)) return;
            // The FX parameters come from a pool and are filled from the actor before playing the
            // effect at its transform.
            FXParam fxparam = TPoolClass<FXParam>.AutoCreate();

            fxparam.targetTrans = actor.transform;
            fxparam.iPlayerInstID = actor.InstanceID;
            fxparam.audioSource = actor.audio;
            fxparam.iQuality = (int)TSingleton<QualityManager>.GetInstance().QualitySetter;
            fxparam.onAttachToParent = actor.GetAttachSfxHandler();

            float duraion = 0.0f;
            FXActor fxActor = TSingleton<FXController>.GetInstance().PlayEffect(effectid, fxparam, ref duraion);
        }

        bool _IsHero(int roleid)
        {
            CombatTeamInfo tInfo;
            // True only if the enemy team info is found and some roster entry's hero_id equals
            // roleid; a failed lookup or no match gives false.
            if (TSingleton<CombatDataRemoteManager>.GetInstance().GetTeamInfo(TSingleton<LevelInfoManager>.GetInstance().EnmyTeamID, out tInfo)
                && tInfo != null)
            {
                for (int i = 0; i < tInfo.teamCharList.Count; i++)
                {
                    if (tInfo.teamCharList[i] == null
                        || tInfo.teamCharList[i].combatHero == null)
                    {
                        continue;
                    }
                    if (tInfo.teamCharList[i].combatHero.hero_id == roleid)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
