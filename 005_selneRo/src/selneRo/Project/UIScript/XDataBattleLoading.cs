/*
 * Holds the inspector references for a battle loading panel: per-slot label, texture, sprite and
 * object arrays for the player's team and the enemy team, arrays of ban hero icons, a color for
 * the player's own name, an enter Animation with one clip name for each mode, and the loading
 * animation and tip objects. Awake registers the runtime class name with CodeUpdateManager, and no
 * other member has logic.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// 场景loading面板相关数据
    /// </summary>
    public class XDataBattleLoading : XDataNGUIBasePanel
    {
        /// <summary>
        /// Sets the default length of every per-team array to 5; arrays serialized in the inspector
        /// replace these defaults, so their lengths can differ.
        /// </summary>
        private const int TeamPlayersMaxNum = 5;
        public GameObject MessageObj;
        #region 公共数据区域
        /// <summary>
        /// 玩家所在队伍阵营的英雄UI
        /// </summary>
        public GameObject[] objPlayerTeamInfo = new GameObject[TeamPlayersMaxNum];
        public UILabel[] lbPlayerTeamHeroName = new UILabel[TeamPlayersMaxNum];
        public UITexture[] texPlayerTeamHeroPic = new UITexture[TeamPlayersMaxNum];


        public UILabel[] lbPlayerTeamCharName = new UILabel[TeamPlayersMaxNum];
        public UITexture[] texPlayerTeamCharIcon = new UITexture[TeamPlayersMaxNum];

        public UITexture[] texPlayerTeamHeadFrame = new UITexture[TeamPlayersMaxNum];
        public GameObject[] objPlayerTeamFrameEffect = new GameObject[TeamPlayersMaxNum];
        public UISprite[] playerTeamProgress = new UISprite[TeamPlayersMaxNum];
        /// <summary>
        /// A single flag object rather than a per-slot array, even though it sits among the
        /// player-team arrays.
        /// </summary>
        public UnityEngine.GameObject banPickFlag;
        public UISprite[] playerTeamCountryIconSprite = new UISprite[TeamPlayersMaxNum];

        /// <summary>
        /// 对挣者敌方队伍阵营的英雄UI
        /// </summary>
        public GameObject[] objEnemyTeamInfo = new GameObject[TeamPlayersMaxNum];
        public UILabel[] lbEnemyTeamHeroName = new UILabel[TeamPlayersMaxNum];
        public UITexture[] texEnemyTeamHeroPic = new UITexture[TeamPlayersMaxNum];
        public UILabel[] lbEnemyTeamCharName = new UILabel[TeamPlayersMaxNum];
        public UITexture[] texEnemyTeamCharIcon = new UITexture[TeamPlayersMaxNum];
        public UITexture[] texEnemyTeamHeadFrame = new UITexture[TeamPlayersMaxNum];
        public GameObject[] objEnemyTeamFrameEffect = new GameObject[TeamPlayersMaxNum];
        public UISprite[] enemyTeamProgress = new UISprite[TeamPlayersMaxNum];
        /// <summary>
        /// Corps icon arrays for both sides are grouped with the enemy fields, and each is still 5
        /// long by default.
        /// </summary>
        public UITexture[] texPlayerCorpsIcon = new UITexture[TeamPlayersMaxNum];
        public UITexture[] texEnemyCorpsIcon = new UITexture[TeamPlayersMaxNum];
        public UILabel[] playerTeamProgressText = new UILabel[TeamPlayersMaxNum];
        public UILabel[] enemyTeamProgressText = new UILabel[TeamPlayersMaxNum];
        public UISprite[] enemyTeamCountryIconSprite = new UISprite[TeamPlayersMaxNum];

        #endregion

        /// <summary>
        /// These fields have no initializer, so their size comes only from the inspector.
        /// </summary>
        public UITexture[] ourBanHeroIcon;
        public UITexture[] EnemyBanHeroIcon;


        /// <summary>
        /// Without an inspector value this is Color's default, with all four channels 0.
        /// </summary>
        public UnityEngine.Color selfNameColor;

        public UnityEngine.Animation enterAnim;
        /// <summary>
        /// Default clip names for the 1v1, 2v2, 3v3 and 5v5 modes; inspector values replace them
        /// when set.
        /// </summary>
        public string str_1v1_enterAnim = "HeroLoading1v1Animation";
        public string str_2v2_enterAnim = "HeroLoading2v2Animation";
        public string str_3v3_enterAnim = "HeroLoading3v3Animation";
        public string str_5v5_enterAnim = "HeroLoading5v5Animation";

        public GameObject loadingAnimation;

        public GameObject tip;
        /// <summary>
        /// 监听广播
        /// </summary>
        private void Awake()
        {
            CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
        }
    }
}
