/*
 * Shows the hero-kill, soldier-kill, death and assist counts of one player's hero in four labels.
 * Start subscribes to the level's battle-started event. Each time that event fires, the instance
 * ID for playerTag is looked up and a HeroScoreListener is built for it, with one callback per
 * score type that writes the new value into its label. Only one listener is held at a time, and
 * OnDestroy clears it and unsubscribes.
 */
using UnityEngine;

using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// 主将战斗的KDA统计显示
    /// </summary>
    public class HeroScoreDisplay : MonoBehaviour
    {
        public PlayerTag playerTag;

        public UILabel lbKillHeroNum;
        public UILabel lbKillSoldierNum;
        public UILabel lbDeadTimes;
        public UILabel lbAssistNum;

        /// <summary>
        /// Null until _SetHero first succeeds, and again after _ClearListener.
        /// </summary>
        private HeroScoreListener _curHeroListener;

        void Awake()
        {
            XDataHeroScoreDisplay extraData = this.GetComponent<XDataHeroScoreDisplay>();
            if (extraData != null)
            {
                this.enabled = extraData.enabled;

                // The extra data holds the tag as another type, so it is cast to PlayerTag.
                playerTag = (PlayerTag)extraData.playerTag;
                lbKillHeroNum = extraData.lbKillHeroNum;
                lbKillSoldierNum = extraData.lbKillSoldierNum;
                lbDeadTimes = extraData.lbDeadTimes;
                lbAssistNum = extraData.lbAssistsTimes;
            }

            //检查编辑器内设置
            UIHelper.CheckComponent(lbKillHeroNum);
            UIHelper.CheckComponent(lbKillSoldierNum);
            UIHelper.CheckComponent(lbKillSoldierNum);
        }

        // Use this for initialization
        void Start()
        {
            cybeZo.TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.AddListener(_OnBattleStartStateChanged);
        }

        /// <summary>
        /// Runs on every change of the battle-started state, in either direction, so the hero is
        /// looked up and the listener rebuilt each time; cur and last are not read.
        /// </summary>
        private void _OnBattleStartStateChanged(bool cur, bool last)
        {
            int playerID = cybeZo.TSingleton<LevelInfoManager>.GetInstance().GetPlayerInstanceIDByTag(playerTag);
            _SetHero(playerID);
        }

        void OnDestroy()
        {
            _ClearListener();

            cybeZo.TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.RemoveListener(_OnBattleStartStateChanged);
        }

        void _OnCombatStart(object raiser, System.EventArgs e)
        {

        }

        private bool _SetHero(int heroInstanceId)
        {
            // If Create returns null, the old listener and the label texts stay as they were and
            // false is returned.
            HeroScoreListener newListener = HeroScoreListener.Create(heroInstanceId);
            if(newListener == null)
            {
                return false;
            }

            // The old listener is cleared only after the new one is known to exist, so a failed
            // Create leaves the display untouched.
            this._ClearListener();
            this._curHeroListener = newListener;

            this._curHeroListener.InitScore(ScoreType.KillHeroNum, delegate(int score)
            {
                // Each callback checks its own label, so any label can be left unassigned without
                // affecting the other scores.
                if (lbKillHeroNum != null)
                {
                    lbKillHeroNum.text = score.ToString();
                }
            });

            this._curHeroListener.InitScore(ScoreType.KillSoldierNum, delegate(int score)
            {
                if (lbKillSoldierNum != null)
                {
                    lbKillSoldierNum.text = score.ToString();
                }
            });

            this._curHeroListener.InitScore(ScoreType.DeadNum, delegate(int score)
            {
                if (lbDeadTimes != null)
                {
                    lbDeadTimes.text = score.ToString();
                }
            });

            this._curHeroListener.InitScore(ScoreType.AsstNum, delegate(int score)
            {
                if (lbAssistNum != null)
                {
                    lbAssistNum.text = score.ToString();
                }
            });

            return true;
        }

        /// <summary>
        /// Does nothing when no listener is held, so OnDestroy can call it even if the battle never
        /// started.
        /// </summary>
        private void _ClearListener()
        {
            if(this._curHeroListener != null)
            {
                this._curHeroListener.ClearAll();
                this._curHeroListener = null;
            }
        }
	}
}
