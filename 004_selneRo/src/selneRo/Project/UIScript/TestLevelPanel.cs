/*
 * Runs a debug panel that reads two numeric IDs from input boxes and spawns a hero for team 1.
 * Start calls Init, which binds the OK and Cancel buttons. When OK is clicked, the two IDs are
 * passed to the hero level-up notification and then to CreateHero for team 1, and the boxes are
 * cleared. CreateHero checks whether the team already has an active hero that can still be found.
 * If so, it tears down the running character, AI and buff managers first, then adds the new role,
 * makes it the active hero, raises level events, records its camp position and raises three of its
 * stats.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Camera;
using galvaTra.Charactor;
using selneRo.Project.Assets.Scripts.GameLogic.Helper;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;
using selneRo.Project.Assets.Scripts.LevelScript;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using cybeZo;

using selneRo.Project.Assets.Scripts.AIObject;
using selneRo.Generic.Assets.Scripts.GameLogic.Buff.Action;
using selneRo.GameLogic.Store.StoreHeroLevelMgr;

namespace selneRo.Project.UIScript
{
    public class TestLevelPanel : NGUIBasePanel
    {
        /// <summary>
        /// Raw text from the two input boxes at the last OK click. Only the emptiness of this text
        /// is checked; the numeric IDs are parsed into locals.
        /// </summary>
        string hero_1 = string.Empty;
        string hero_2 = string.Empty;

        public TestLevelPanel() 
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
        /// Called from Start. It wires Btn1 to OnClickOK and Btn2 to OnClickCancel.
        /// </summary>
        public override void Init()
        {
            UIHelper.Register(GetObj("Btn1")).onClick = OnClickOK;
            UIHelper.Register(GetObj("Btn2")).onClick = OnClickCancel;

        }

        private void OnClickOK(GameObject go)
        {
            hero_1 = GetObj("Input_1").GetComponent<UIInput>().value;
            hero_2 = GetObj("Input_2").GetComponent<UIInput>().value;
		
            int iHeroID_1 = 0;
            int iHeroID_2 = 0;
            // TryParse leaves 0 on failure, so text such as "abc" becomes ID 0. The check below
            // only rejects blank text, so such input still goes on with ID 0.
            int.TryParse(hero_1,out iHeroID_1);
            int.TryParse(hero_2,out iHeroID_2);

            if(hero_1 == string.Empty || hero_2 == string.Empty)
            {
                Debug.LogError("Input Error");
                return;
            }

            // Both IDs go to the level-up notification, but only the first is spawned, and always
            // on team 1.
            StoreHeroLevelInfoManager.GetInstance().GMNotifyHeroLevelUp(iHeroID_1, iHeroID_2);
            CreateHero(iHeroID_1, 1);

            // The boxes are cleared only on this success path. The early return above leaves the
            // typed text in place for correction.
            GetObj("Input_1").GetComponent<UIInput>().value = string.Empty;
            GetObj("Input_2").GetComponent<UIInput>().value = string.Empty;
        }

        private void OnClickCancel(GameObject go)
        {

        }

        /// <summary>
        /// Fills hero slot 0 only when it still holds 0. It stops early if no object is tagged
        /// GameController or if switching to level 1 fails. Both combat modes attach
        /// CameraStrategyPVE to this panel's own object; only the game strategy added to the
        /// controller differs.
        /// </summary>
        private void _InitLevel(int ID)
        {
            if (UserData.GetInstance().selectedheroList[0] == 0)
            {
                UserData.GetInstance().selectedheroList[0] = ID;
            }
            GameObject GameController =
                GameObject.FindGameObjectWithTag("GameController");
            if (null == GameController)
            {
                return;
            }

            if (!LevelInfoManager.GetInstance().ChangeCurrentLevel(1, GameController))
            {
                return;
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

        private void CreateHero(int ID, int TeamID)
        {
			int DynID = ID;
            // 0 means the team has no active hero, and in that case the teardown below is skipped.
            int currentInstID = LevelInfoManager.GetInstance().GetTeamActiveHeroID(TeamID);

            if (0 != currentInstID)
            {
                DynamicCharactor oldCharactor 
                    = DynamicCharactorMgr.GetInstance().FindCharactor(currentInstID);
                // The teardown runs only when the old active hero is still registered. It resets
                // the level to 0 and disposes the character, AI and buff managers as a whole
                // before the new role is added.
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

            var dynamicCharactorData = DynamicCharactorDataMgr.GetInstance().GetData(DynID);
            // An ID with no character data is swapped for 211 when spawning. The typed ID is still
            // the one written into selectedheroList below.
            if (null == dynamicCharactorData)
            {
                Debug.Log("The Hero ID Error , " + DynID);
                DynID = 211;
            }
			
			int iModelID = 0;
			int iDestPointID = 0;
            // Team 1 uses model 1 at spawn point 3. Any other team uses model 2 at spawn point 4;
            // for example, TeamID 2 gives model 2 and point 4.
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


            if(TeamID == 1)
            {
                UserData.GetInstance().selectedheroList[0] = ID;
            }

            
			
			DynamicCharactor tmpCharactor = CharactorHelper.AddRole(DynID,iDestPointID, iModelID, TeamID, 0);
            if (null == tmpCharactor)
            {
                Debug.LogError(string.Format("excute add player action failed, {0} {1}",
                 this.GetType().Name, 0));
            }

            //激活当前英雄
            LevelInfoManager.GetInstance().SetTeamActiveHeroID(tmpCharactor.TeamID, tmpCharactor.InstanceID);

            // PlayerChangeHero is raised only when an active hero was replaced, and LastInstID is
            // always sent as 0.
            if (0 != currentInstID)
            {
                ActiveActorChangeArgs args = new ActiveActorChangeArgs();
                args.TeamID = tmpCharactor.TeamID;
                args.ActorInstID = tmpCharactor.InstanceID;
                args.LastInstID = 0;

                LevelEventManager.GetInstance().RaiseEvent(LevelEventDefine.PlayerChangeHero,
                     null, args);
            }

            // PvpPlayerCreated is raised only when the new role belongs to the team
            // LevelInfoManager reports as the player's.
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
            // The team's camp location is taken from the position of the spawn point the hero was
            // placed on.
            if (LevelInfoManager.GetInstance().GetTeamStatics(tmpCharactor.TeamID, out tmpStatics))
            {
                tmpStatics.m_campLoc = tmpSpawnPoint.transform.position;
            }

            //增固定值
            tmpCharactor.DynamicData.ModifyCurrentValue((int)eCharactorProp.CP_HP_VALUE_MAXIMUM, Add_10000);
            tmpCharactor.DynamicData.ModifyCurrentValue((int)eCharactorProp.CP_ATTRACK_VALUE, Add_10000);
            tmpCharactor.DynamicData.ModifyCurrentValue((int)eCharactorProp.CP_DEFENCE_VALUE, Add_10000);
        }

        /// <summary>
        /// Modifier for ModifyCurrentValue: it adds 10000 to the value it receives, so 500 becomes
        /// 10500.
        /// </summary>
        int Add_10000(int iCurrent) { return iCurrent + 10000; }
    }

  
}
