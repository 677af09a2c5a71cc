/*
 * Holds editor-assigned references for the battle end panel, grouped by region: win and lose
 * flags, ObBattle result objects, top-row buttons, talent stones and labels, left-side hero, team
 * and honor progress widgets, right-side scores, player bars and action buttons, and five audio
 * ids. Awake binds its runtime type name and GameObject to CodeUpdateManager. The class sits
 * inside a region named SoundEffectHelper, which does not affect compilation. No logic runs here,
 * so each reference is null and each id is 0 until scene data assigns them.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
	#region SoundEffectHelper

	public class XDataBattleEndPanel : XDataNGUIBasePanel 
    {
        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);   
        }


        #region Win and Lose
        
        // Victory texture on the screen.
        public GameObject VictoryFlag = null;
        // Failure texture on the screen.
        public GameObject FailureFlag = null;
        
        #endregion

        #region ObBattle

        /// <summary>
        /// The root and the two colored victory flags are separate references, so they can be shown
        /// or hidden independently.
        /// </summary>
        public GameObject ObBattleResultRoot = null;

        public GameObject ObBattleRedVictoryFlag = null;

        public GameObject ObBattleBlueVictoryFlag = null;
        
        #endregion

        #region Top

        public GameObject RecordButton = null;

        public GameObject GradeRoot = null;

        public GameObject[] talentStoneItems = null;

        /// <summary>
        /// goldTypeFlag and goldTypeValue are separate arrays; nothing here checks that their
        /// lengths match.
        /// </summary>
        public UIWidget[] goldTypeFlag;
        public UISprite[] goldTypeValue;

        // Text which display the battle time.
        public UILabel time = null;
      
        //warn text
        public UILabel warn = null;

        public UILabel LadderType = null;
      
        // 5v5
        public GameObject TeamRoot = null;

        // Sharing effect object.
        public GameObject ShareEffectTag = null;

        #endregion

        #region Left

        /// <summary>
        /// Despite the plural name, this is a single UITexture, unlike the arrays on the ladder end
        /// panel.
        /// </summary>
        public UITexture heroTextures = null;

        public UILabel rewardGold = null;

        public UILabel heroExp = null;
        public UISprite heroExpFlag = null;
        public UISprite heroSkillSprit = null;
        public UITexture heroSkillHightLv = null;

        public UITexture teamIcon = null;

        public UISprite teamExpFlag;
        public UISprite teamLv;
        public UILabel teamExp = null;

        public UILabel honorExp;

        public UISprite honorExpFlag;

        public UISprite honorLvDesc;

        public UITexture honorFlag;

        public UITexture laderFlag;
        public UITexture leagueFlag;

        /// <summary>
        /// A single label paired with an array of flag sprites.
        /// </summary>
        public UILabel jinjisai;
        public UISprite[] jinjisaiFlag;

        #endregion
    
        #region Right

        // double award
        public GameObject DoubleCardButton = null;
        public GameObject nextButton = null;

        // Dispaly the Red score.
        public UILabel redScore = null;

        // Display the Blue score.
        public UILabel blueScore = null;

        // Player bar.
        public GameObject[] playerItems = null;

        public GameObject wechatShareBtn = null;

        public GameObject facebookShareBtn = null;

        public GameObject reportButton = null;

        public GameObject addFriendButton = null;

        public GameObject backButton = null;

        #endregion
    
        #region Sound Effect Data

        /// <summary>
        /// These audio ids have no initializer, so each defaults to 0.
        /// </summary>
        public int winAudioID;
        public int loseAudioID;
        public int winScoreAudioID;
        public int loseScoreAudioID;
        public int talentStoneAudioID;
        
        #endregion
    }
	#endregion


}//end of file
