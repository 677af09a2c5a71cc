/*
 * Runs a test panel that reads hero IDs, weapon suffixes and skin IDs for two teams, preloads
 * their assets, then spawns the heroes and starts the scene. An OK click parses every box into
 * fields, sets the general map mode and starts the _PreLoadData coroutine. In asset-bundle mode,
 * that coroutine queues hero, weapon and common data and waits frame by frame for the load to
 * finish; it then calls StartCreateHero. StartCreateHero re-reads the hero boxes, reloads level
 * data, creates one or two heroes (plus soldiers in one scene), re-initialises the skill buttons,
 * raises NewLevelBuild, hides the panel and begins the scene. The parsed ID fields are shared
 * state that the preload, hero creation and skin setup all read later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Camera;
using galvaTra.Charactor;
using selneRo.Project.Assets.Scripts.GameLogic.Helper;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;
using selneRo.Project.Assets.Scripts.LevelScript;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using cybeZo;


using AbMgr;
using selneRo.Project.Assets.Scripts.DataManager.Actor;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.AIObject;
using selneRo.Generic.Assets.Scripts.GameLogic.Buff.Action;
using galvaTra.FX;
using galvaTra.MemCache.GameObjectCachePool;
using selneRo.DataManager.WeaponData;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;

namespace selneRo.Project.UIScript
{
    public class TestSkillPanel : NGUIBasePanel
    {
        string hero_1 = string.Empty;
        string hero_2 = string.Empty;
        string weapon_1 = string.Empty;
        string weapon_2 = string.Empty;
        string model_1 = string.Empty;
        string model_2 = string.Empty;

        /// <summary>
        /// These fields are parsed from the boxes in OnClickOK. They are read after the coroutine
        /// finishes by setPreLoadData, CreateHero and initWeapon. Only heroid1 and heroid2 are
        /// parsed again in StartCreateHero.
        /// </summary>
        int heroid1;
        int heroid2;
        int weapon1;
        int weapon2;
        int model1;
        int model2;

        private List<CombatTeamInfo> mTeamList = new List<CombatTeamInfo>();


        public TestSkillPanel() 
        {

        }

        protected override void Awake ()
        { 
			base.Awake ();
		}

        // Use this for initialization
        void Start()
        {
            Init();
        }

        /// <summary>
        /// In the CharactorEditor scene, the second hero, weapon and model boxes are hidden, so
        /// only team 1 is set up. The AI collider display flag is switched on each time this runs.
        /// </summary>
        public override void Init()
        {
            UIHelper.Register(GetObj("Btn1")).onClick = OnClickOK;
            UIHelper.Register(GetObj("Btn2")).onClick = OnClickCancel;
            if (Application.loadedLevelName == "CharactorEditor")
            {
                GetObj("Input_2").SetActive(false);
                GetObj("Input_4").SetActive(false);
                GetObj("Input_6").SetActive(false);
            }
            LevelInfoManager.GetInstance().bShowAIobjectCollider = true;
        }

        /// <summary>
        /// Each Show adds ClickCallBack to the effect controller, and Hide removes it again.
        /// Without that removal, repeated shows would stack the handler and it would run once per
        /// stacked copy.
        /// </summary>
        public override void Show()
        {
            base.Show();
            GetObj("Down/Effect").GetComponent<SettingEffectController>().clickCallBack += ClickCallBack;
        }

        /// <summary>
        /// Runs after preloading finishes; both hero boxes must be non-empty (only the first in the
        /// character editor), and the second is cleared again after each start.
        /// </summary>
        private void StartCreateHero()
        {
            hero_1 = GetObj("Input_1").GetComponent<UIInput>().value;
            hero_2 = GetObj("Input_2").GetComponent<UIInput>().value;
            int[] skillIds = new int[3];
            int.TryParse(hero_1, out heroid1);
            int.TryParse(hero_2, out heroid2);
            if (hero_1 != string.Empty && (hero_2 != string.Empty || Application.loadedLevelName == "CharactorEditor"))
            {
                // Existing hero level data is removed before loading. heroid2 is still loaded in
                // the editor scene, where it is 0 if its hidden box parsed to nothing.
                ActorLevelDataManager.GetInstance().RemoveHeroData();
                ActorLevelDataManager.GetInstance().LoadHerolLevel(heroid1, false);
                ActorLevelDataManager.GetInstance().LoadHerolLevel(heroid2, false);

                // Both heroes share a single zeroed skillIds array.
                CreateHero(heroid1, 1, skillIds, weapon1);
                if (Application.loadedLevelName != "CharactorEditor")
                {
                    CreateHero(heroid2, 2, skillIds, weapon2);
                }
                // Soldiers are created only in the ResourcesTest scene, at spawn points 3 to 7.
                // Points 3 and 4 are also where the two heroes are placed.
                if (Application.loadedLevelName == "ResourcesTest")
                {
                    CreateSodiler(3);
                    CreateSodiler(4);
                    CreateSodiler(5);
                    CreateSodiler(6);
                    CreateSodiler(7);
                }

                GetObj("Input_1").GetComponent<UIInput>().value = string.Empty;
                GetObj("Input_2").GetComponent<UIInput>().value = string.Empty;

                GameObject uiRoot = GameObject.Find("UI Root (2D)");
                if (uiRoot != null) 
                {
                    // GetComponentsInChildren without the includeInactive flag returns only active
                    // components, so skill buttons on inactive objects are not re-initialised
                    // here.
                    SkillButtonController[] skillbuttons = uiRoot.GetComponentsInChildren<SkillButtonController>();
                    foreach (SkillButtonController sb in skillbuttons)
                    {
                        sb.InitSkill();
                    }

                    BvSkillLevelUp[] skillbuttons1 = uiRoot.GetComponentsInChildren<BvSkillLevelUp>();
                    foreach (BvSkillLevelUp sb in skillbuttons1)
                    {
                        sb.InitSkill();
                    }

                    SkillButtonOperate[] skillbuttons2 = uiRoot.GetComponentsInChildren<SkillButtonOperate>();
                    foreach (SkillButtonOperate sb in skillbuttons2)
                    {
                        sb.InitSkill();
                    }
                }


                // NewLevelBuild is raised once the heroes exist; after that, the panel hides and
                // the scene manager begins.
                LevelEventManager.GetInstance().RaiseEvent(LevelEventDefine.NewLevelBuild, null);
                Hide();

                SceneMgr.GetInstance().BeginStart();
            }
            else
            {
                Debug.LogError("input error!");
            }
        }

        public override bool Hide()
        {
            GetObj("Down/Effect").GetComponent<SettingEffectController>().clickCallBack -= ClickCallBack;
            return base.Hide();
        }
        void ClickCallBack(SetterEnum se)
        {
            // The selected SetterEnum value is cast directly to EffectQuality, so the two enums
            // must share underlying values. Both the model and the setter are set to that value.
            QualityManager.GetInstance().QualityModel = (EffectQuality)se;
            QualityManager.GetInstance().QualitySetter = (EffectQuality)se;
        }


        void setPreLoadData(AbResLoadTask pTask)
        {
            // Both heroes and both weapons are queued, even when the second box is empty and its
            // ID is 0, and then the common data is queued.
            PrecacheHelper.setPreLoadDataHero(pTask, heroid1);
            PrecacheHelper.setPreLoadDataHero(pTask, heroid2);
            PrecacheHelper.preloadHeroWeapon(pTask, weapon1);
            PrecacheHelper.preloadHeroWeapon(pTask, weapon2);

            PrecacheHelper.setPreLoadDataCommon(pTask);
        }
        IEnumerator _PreLoadData()
        {
            // When FS.IS_AB is false, the loading step is skipped and hero creation runs in the
            // same frame as the call.
            if (FS.IS_AB)
            {
                AbResLoadTask pTask = AbResMgr.Instance().m_BattlePreLoadTask;
                setPreLoadData(pTask);

                float timeStart = Time.time;

                pTask.beginPreLoad();
                // This polls once per frame until the main preload reports finished. The elapsed
                // time is then logged in seconds from Time.time.
                while (!pTask._mainFinished)
                {
                    yield return null;
                }

                Debug.Log("pve load all ab use time:" + (Time.time - timeStart));
            }


            StartCreateHero();
        }

        void CreateSodiler(int spawnPoint)
        {
            DynamicCharactor item = null;
            // Each soldier is added on team 2, using the spawn point number as both its spawn
            // point and its model ID; for example, 5 gives point 5 with model 5. It is then given
            // the ability to attack.
            item = CharactorHelper.AddRole(31001, spawnPoint, spawnPoint, 2);
            item.SetState((int)eCharactorState.CS_CANNOTATTACK , false);
        }

        private void OnClickOK(GameObject go)
        {
            hero_1 = GetObj("Input_1").GetComponent<UIInput>().value;
            hero_2 = GetObj("Input_2").GetComponent<UIInput>().value;
            weapon_1 = GetObj("Input_3").GetComponent<UIInput>().value;
            weapon_2 = GetObj("Input_4").GetComponent<UIInput>().value;
            model_1 = GetObj("Input_5").GetComponent<UIInput>().value;
            model_2 = GetObj("Input_6").GetComponent<UIInput>().value;

            // The weapon ID is the box text with "7" in front: input "101" gives "7101", which
            // parses to 7101. An empty box gives "7", which parses to 7, and non-numeric text
            // fails to parse and leaves 0.
            weapon_1 = "7" + weapon_1;
            weapon_2 = "7" + weapon_2;

            heroid1 = 0;
            heroid2 = 0;
            int[] skillIds = new int[3];
            int.TryParse(hero_1, out heroid1);
            int.TryParse(hero_2, out heroid2);

            int.TryParse(weapon_1, out weapon1);
            int.TryParse(weapon_2, out weapon2);

            int.TryParse(model_1, out model1);
            int.TryParse(model_2, out model2);

            // Only blank text is rejected, and the second hero box is only required outside
            // CharactorEditor. The weapon and model boxes are never checked.
            if (hero_1 == string.Empty || (hero_2 == string.Empty && Application.loadedLevelName != "CharactorEditor"))
            {
                Debug.LogError("Input Error");
                return;
            }

            // Hero creation does not happen here. It runs when the preload coroutine completes.
            CombatDataRemoteManager.GetInstance().MapMode = CombatMapMode.GeneralMap;
            StartCoroutine(_PreLoadData());
        }

        private void OnClickCancel(GameObject go)
        {

        }

        /// <summary>
        /// Fills hero slot 0, and its skin with model1, only when the slot still holds 0. It
        /// returns early without a GameController-tagged object or if switching to level 1 fails.
        /// Both modes attach CameraStrategyPVE to this panel's object.
        /// </summary>
        private void _InitLevel(int ID)
        {
            if (UserData.GetInstance().selectedheroList[0] == 0)
            {
                UserData.GetInstance().selectedheroList[0] = ID;
                UserData.GetInstance().selectedheroListskin[0] = model1;
            }
			GameObject GameController = 
				GameObject.FindGameObjectWithTag("GameController");
            if( null == GameController )
            {
                return ;
            }

            if(!LevelInfoManager.GetInstance().ChangeCurrentLevel(1,GameController) )
            {
                return ;
            }

            if (CombatDataRemoteManager.GetInstance().comBatModel == CombatModel.PVE)
            {
                GameController.AddComponent<GameStrategyPVE>();
                this.gameObject.AddComponent<CameraStrategyPVE>();
            }
            else
            {
                GameController.AddComponent<GameStrategyPVP>();
                this.gameObject.AddComponent<CameraStrategyPVE>();
            }
            CombatStrategy.GetInstance().InitStrategy();
        }
        /// <summary>
        /// The weapon record can carry two model slots, each with a cached model name and the name
        /// of a dummy transform on the character. A slot is attached only when its name is
        /// non-empty and both the cached object and the dummy are found. The object is then
        /// parented to the dummy with zero offset and unit scale, so it sits exactly on that point.
        /// </summary>
        void initWeapon(DynamicCharactor charactor,int weaponId)
        {
            var data = WeaponeDataManager.GetInstance().GetDataByID(weaponId);

            if (null != data)
            {
                if (data.Model1 != string.Empty)
                {
                    GameObject objModel1 = GameObjectCacheMgr.GetInstance().GetObject(data.Model1, Vector3.zero, true) as GameObject;
                    Transform objModel1Target = charactor.findUserTransform(data.Dummy1);
                    if (objModel1Target != null && objModel1 != null)
                    {
                        objModel1.transform.parent = objModel1Target;
                        objModel1.transform.localPosition = Vector3.zero;
                        // This rotation is set relative to the attachment point.
                        objModel1.transform.localRotation = Quaternion.identity;
                        objModel1.transform.localScale = Vector3.one;
                    }
                }
                if (data.Model2 != string.Empty)
                {
                    GameObject objModel2 = GameObjectCacheMgr.GetInstance().GetObject(data.Model2, Vector3.zero, true) as GameObject;
                    Transform objModel2Target = charactor.findUserTransform(data.Dummy2);
                    if (objModel2Target != null && objModel2 != null)
                    {
                        objModel2.transform.parent = objModel2Target;
                        objModel2.transform.localPosition = Vector3.zero;
                        objModel2.transform.localRotation = Quaternion.identity;
                        objModel2.transform.localScale = Vector3.one;
                    }
                }
            }
        }
        /// <summary>
        /// weaponId -1 means no weapon is attached. The callers in this panel always pass a parsed
        /// weapon field.
        /// </summary>
        private void CreateHero(int ID, int TeamID,int[] skillid,int weaponId = -1)
        {
			int DynID = ID;
            int currentInstID = LevelInfoManager.GetInstance().GetTeamActiveHeroID(TeamID);

            // When the team's current active hero is still registered, the level is reset to 0 and
            // the character, AI and buff managers are disposed before the new role is added.
            if (0 != currentInstID)
            {
                DynamicCharactor oldCharactor 
                    = DynamicCharactorMgr.GetInstance().FindCharactor(currentInstID);
                if (null != oldCharactor)
                {
                    //关闭协途
                    StopAllCoroutines();

                    CharactorHelper.RestActorCreator();

                    LevelInfoManager.GetInstance().ChangeCurrentLevel(0);

                    DynamicCharactorMgr.GetInstance().Dispose();
                    AICharactorManger.GetInstance().Dispose();
                    CharactorBuffActionMgr.GetInstance().Dispose();
                }
            }

            // A hero ID with no character data is spawned as 211. The typed ID is still stored in
            // the selected hero slot.
            var dynamicCharactorData = DynamicCharactorDataMgr.GetInstance().GetData(DynID);
            if (null == dynamicCharactorData)
            {
                Debug.Log("The Hero ID Error , " + DynID);
                DynID = 211;
            }
			
			int iModelID = 0;
			int iDestPointID = 0;
            // Team 1 uses model 1 at point 3; otherwise model 2 at point 4.
            if(TeamID == 1)
            {
				iModelID = 1;
				iDestPointID = 3;
            }
            else
            {
                iModelID = 2;
                iDestPointID = 4;
            }


            // The skin choices are written into UserData before AddRole is called: model1 for team
            // 1, model2 for team 2.
            if(TeamID == 1)
            {
                UserData.GetInstance().selectedheroList[0] = ID;
                UserData.GetInstance().selectedheroListskin[0] = model1;
            }
            else if (TeamID == 2)
            {
                UserData.GetInstance().selectedEnemyListSkin[0] = model2;
            }
			
			DynamicCharactor tmpCharactor = CharactorHelper.AddRole(DynID,iDestPointID, iModelID, TeamID);
            if (null == tmpCharactor)
            {
                Debug.LogError(string.Format("excute add player action failed, {0} {1}",
                 this.GetType().Name, 0));
            }
            else
            {
                if (weaponId != -1)
                {
                    initWeapon(tmpCharactor, weaponId);
                }
            }

            //激活当前英雄
            LevelInfoManager.GetInstance().SetTeamActiveHeroID(tmpCharactor.TeamID, tmpCharactor.InstanceID);

            // PlayerChangeHero is raised only when an active hero was replaced, with LastInstID
            // sent as 0.
            if (0 != currentInstID)
            {
                ActiveActorChangeArgs args = new ActiveActorChangeArgs();
                args.TeamID = tmpCharactor.TeamID;
                args.ActorInstID = tmpCharactor.InstanceID;
                args.LastInstID = 0;

                LevelEventManager.GetInstance().RaiseEvent(LevelEventDefine.PlayerChangeHero,
                     null, args);
            }

            if (tmpCharactor.TeamID == LevelInfoManager.GetInstance().PlayerTeamID)
            {
                LevelEventManager.GetInstance().RaiseEvent(LevelEventDefine.PvpPlayerCreated, tmpCharactor);
            }

            TeamStatics tmpStatics = null;

            GameObject tmpSpawnPoint = null;
            if (!LevelInfoManager.GetInstance().GetSpawnObject(iDestPointID, ref tmpSpawnPoint))
            {
                Debug.LogError("Get dest point falied " + iDestPointID);
            }
            // The team's camp location is set to the position of the spawn point the hero was
            // placed on.
            if (LevelInfoManager.GetInstance().GetTeamStatics(tmpCharactor.TeamID, out tmpStatics))
            {
                tmpStatics.m_campLoc = tmpSpawnPoint.transform.position;
            }

            // The modifier ignores the current value and returns 10000.
            tmpCharactor.DynamicData.ModifyCurrentValue((int)eCharactorProp.CP_MoneyGold, (int AddMoney) =>
                {
                    return 10000;
                }
            );  

            // Every hero created here has CS_HIDE_HEAD set.
            tmpCharactor.SetState((int)eCharactorState.CS_HIDE_HEAD, true);

            // In ResourcesTest, the team 2 hero has the attack, move and control restriction
            // states cleared.
            if (Application.loadedLevelName == "ResourcesTest" && tmpCharactor.TeamID == 2)
            {
                tmpCharactor.SetState((int)eCharactorState.CS_CANNOTATTACK, false);
                tmpCharactor.SetState((int)eCharactorState.CS_CANNOT_MOVE, false);
                tmpCharactor.SetState((int)eCharactorState.CS_CANNOT_CONTROL, false);
            }
        }
    }
}
