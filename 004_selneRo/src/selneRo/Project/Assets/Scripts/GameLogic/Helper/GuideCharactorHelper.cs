using UnityEngine;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;

namespace selneRo.Project.Assets.Scripts.GameLogic.Helper
{
    /// <summary>
    /// The state of the controls guide played in the guide scene (under "camera_root"): which
    /// level, wave, demonstration and step run now. The panels end it before leaving the scene.
    /// </summary>
    public static class GuideCharactorHelper
    {
        private const string m_guideRootName = "camera_root";

        public static int CurLevel;
        public static int CurWave;
        public static int CurIndex;
        public static GuidePlayerStep CurStep = GuidePlayerStep.PlayerAction_None;

        /// <summary>A guide step can start only while the guide scene is loaded.</summary>
        public static bool CheckCanGuideStart()
        {
            return GameObject.Find(m_guideRootName) != null;
        }

        /// <summary>Starts step over at (level, wave, index).</summary>
        public static void ResetGuideStep(int level, int wave, int index, GuidePlayerStep step)
        {
            CurLevel = level;
            CurWave = wave;
            CurIndex = index;
            CurStep = step;
        }

        /// <summary>
        /// Creates the guide's local hero at the spawn point, named for the scene, and makes it its
        /// team's active hero (the player's when the team is the player's).
        /// </summary>
        public static DynamicCharactor CreateHero(int heroID, int spawnPoint, int teamID, int ownerID, string name)
        {
            DynamicCharactor hero = CharactorHelper.AddRole(heroID, spawnPoint, spawnPoint, teamID, ownerID);
            if (hero == null)
            {
                Debug.LogError("guide hero " + heroID + " could not be created");
                return null;
            }
            if (hero.gameObject != null)
            {
                hero.gameObject.name = name;
            }
            LevelInfoManager.GetInstance().SetTeamActiveHeroID(hero.TeamID, hero.InstanceID);
            ActiveActorChangeArgs args = new ActiveActorChangeArgs();
            args.TeamID = hero.TeamID;
            args.ActorInstID = hero.InstanceID;
            LevelEventManager.GetInstance().RaiseEvent(LevelEventDefine.PlayerChangeHero, null, args);
            if (hero.TeamID == LevelInfoManager.GetInstance().PlayerTeamID)
            {
                LevelEventManager.GetInstance().RaiseEvent(LevelEventDefine.PvpPlayerCreated, hero);
            }
            return hero;
        }

        /// <summary>Ends the guide: no step runs any more.</summary>
        public static void GuideEndSet()
        {
            CurLevel = 0;
            CurWave = 0;
            CurIndex = 0;
            CurStep = GuidePlayerStep.PlayerAction_None;
        }
    }
}
