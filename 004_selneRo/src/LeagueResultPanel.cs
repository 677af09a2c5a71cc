/*
 * Shows the outcome of a league battle. The corps section holds the player's corps name, team
 * score, level progress bar and icon; the result section holds the league score, the points gained
 * in this battle, a win or lose tag and a ranking description. The static OnCheck opens the panel
 * only when the current combat report was started from the league. It then clears that flag, so
 * the panel appears once per report. Show fills the corps section from the corps system and the
 * result section from the passed scores and from values in the combat report.
 */
using UnityEngine;
using selneRo.DataManager.Corps;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts;
using selneRo.GameLogic.Others.LeagueSystem;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.CombatReporter;
using selneRo.Project.Assets.Scripts.LevelScript;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;

public class LeagueResultPanel : NGUIBasePanel
{
    /// <summary>
    /// 军团图标
    /// </summary>
    UITexture mCorpsIcon;
    /// <summary>
    /// 军团名字
    /// </summary>
    UILabel mCorpsName;
    /// <summary>
    /// 经验条
    /// </summary>
    UISprite mExpSlider;
    /// <summary>
    /// 军团积分
    /// </summary>

    UILabel mTeamScoreLb;

    /// <summary>
    /// 描述文本
    /// </summary>
    UILabel mDescLb;

    /// <summary>
    /// 联赛积分
    /// </summary>
    UILabel mLeagueScoreLb;

    /// <summary>
    /// 增加积分
    /// </summary>
    UILabel mAddScoreLb;

    /// <summary>
    /// Win and lose labels; ShowLeagueResult activates one and hides the other.
    /// </summary>
    GameObject mWinTag;

    GameObject mLoseTag;
    protected override void Initialize()
    {
        // The corps icon, name and progress bar come from XDataLeagueResultPanel; the other labels
        // and the button are found by child path.
        base.Initialize();
        InitXData();
        InitComponent();
    }

    void InitXData()
    {
        XDataLeagueResultPanel xdata = GetComponent<XDataLeagueResultPanel>();
        if (xdata != null)
        {
            this.enabled = xdata.enabled;
            mCorpsIcon = xdata.corpsIcon;
            mCorpsName = xdata.name;
            mExpSlider = xdata.expSlider;
        }
    }

    void InitComponent()
    {
        Transform trans = base.transform;
        mWinTag = UITools.GetUIGameObject(trans, "Animation/Content/Label_win");
        mLoseTag = UITools.GetUIGameObject(trans, "Animation/Content/Label_lose");

        mAddScoreLb = UITools.GetUIComponent<UILabel>(trans, "Animation/Content/video/TeamUndefinedTips");
        mLeagueScoreLb = UITools.GetUIComponent<UILabel>(trans, "Animation/Content/video/TeamUndefinedNum");

        mDescLb = UITools.GetUIComponent<UILabel>(trans, "Animation/Content/video/Desc");

        mTeamScoreLb = UITools.GetUIComponent<UILabel>(trans, "Animation/Content/video/Team_Flag/Team_Icon/Team_Desc/Team_Num");
        GameObject button = UITools.GetUIGameObject(trans, "Animation/Content/Button");
        if (button)
        {
            // Clicking the button hides the panel.
            UIEventListener.Get(button).onClick = OnClickReturn;
        }
    }

    void OnClickReturn(GameObject go)
    {
        Hide();
    }

    public static void OnCheck(int myScore, int myRank, int firstScore)
    {
        // Returns without opening when there is no current combat report or the report was not
        // opened from the league. The flag is reset after Show, so later calls do nothing for the
        // same report.
        if (TSingleton<LevelInfoManager>.GetInstance().CurrentCombatReporterData == null)
            return;

        if (TSingleton<LevelInfoManager>.GetInstance().CurrentCombatReporterData.isShowInLeague == true)//如果是从联赛打开战斗报告器，设为true。
        {
            LeagueResultPanel panel = PlayerUIManager.UIManager.Instance.GetPanel<LeagueResultPanel>(UIPrefabManager.UIDefine["LeagueResultPanel"], true);
            panel.Show(myScore, myRank, firstScore);
            TSingleton<LevelInfoManager>.GetInstance().CurrentCombatReporterData.isShowInLeague = false;
        }
    }

    /// <summary>
    /// 启动结果界面
    /// </summary>
    public void Show(int myScore, int myRank, int firstScore)
    {
        base.Show();
        ShowMyCorpsInfo();
        ShowLeagueResult(myScore, myRank, firstScore);
    }

    public override bool Hide()
    {
        return base.Hide();
    }

    /// <summary>
    /// 显示结果
    /// </summary>
    private void ShowLeagueResult(int myScore, int myRank, int firstScore)
    {
        //积分框显示积分
        if (mLeagueScoreLb)
        {
            mLeagueScoreLb.text = myScore.ToString();
        }

        //描述字显示第一名与第二名积分相同 还是 拿了第一名
        CombatReporterData crData = TSingleton<LevelInfoManager>.GetInstance().CurrentCombatReporterData;
        if (crData == null)
        {
            return;
        }

        // Field 1007 of the combat report is cast to the battle result.
        Combat_Result result = (Combat_Result)crData.GetValue(1007);

        //true与false添加的顺序有关
        UITools.SetActive(mWinTag, result == Combat_Result.WIN_COMBAT);
        UITools.SetActive(mLoseTag, !(result == Combat_Result.WIN_COMBAT));

        //描述文本，显示胜利还是失败，根据获取的积分
        int copsScoreAdd = crData.GetValue(1015);//积分
        if (mAddScoreLb)
        {
            // A zero or negative gain gets one outline colour and a positive gain another.
            if (copsScoreAdd <= 0)
            {
                mAddScoreLb.effectColor = new Color32(0xfd, 0x36, 0x22, 0xff);
            }
            else
            {
                mAddScoreLb.effectColor = new Color32(0x1, 0x41, 0xa1, 0xff);
            }
            mAddScoreLb.text = string.Format("（本局获得{0}积分）", copsScoreAdd);
        }

        //获得名次描述文字
        if (mDescLb)
        {
            // The checks run in order, so rank 1 takes priority over a tie. For example, rank 3
            // with myScore equal to firstScore shows the tie text. Otherwise the battle result
            // decides the text.
            if (myRank == 1)
            {
                mDescLb.text = "第一名";
            }
            else if (myScore == firstScore)
            {
                mDescLb.text = "与第一名积分相同";
            }
            else if (result == Combat_Result.WIN_COMBAT)
            {
                mDescLb.text = "胜利";
            }
            else
            {
                mDescLb.text = "失败";
            }
        }
    }

    /// <summary>
    /// 显示军团信息
    /// </summary>
    private void ShowMyCorpsInfo()
    {
        CorpsInfo myCorps = TSingleton<CorpsSystem>.GetInstance().myCorpsInfo;
        if (myCorps == null)
        {
            return;
        }

        if (mCorpsName)
        {
            mCorpsName.text = myCorps.name;
        }
        if (mTeamScoreLb)
        {
            mTeamScoreLb.text = myCorps.teamScore.ToString();
        }

        if (mExpSlider)
        {
            // 团队等级数据
      CorpsData copsLevel = TSingleton<CorpsDataManager>.GetInstance().GetCorpsDataByValue(myCorps.teamScore);
            if (copsLevel != null)
            {
                // Progress is the team score's position within its level band. A score of 150 in a
                // band from 100 to 300 gives 50 of 200, or 0.25. A zero or negative band width
                // leaves the bar unchanged.
                int curLower = myCorps.teamScore - copsLevel.minLimitation;
                int max = copsLevel.maxLimitation - copsLevel.minLimitation;
                if (max > 0)
                {
                    mExpSlider.fillAmount = curLower * 1.0f / max;
                }
            }
        }

		//加载图片
        if (mCorpsIcon)
        {
            // Requests the icon file iconID.jpg for the corps' server, then sets the texture in
            // the callback, passing 100 and 100. An iconID of 0 or less clears the texture.
            if (myCorps.iconID > 0)
            {
				TSingleton<HttpTextureManager>.GetInstance().GetHttpTexture(HttpTextureManager.HttpDownLoadType.CORPS_ICON, myCorps.serverID, myCorps.iconID + ".jpg", (object obj) =>
				{
					mCorpsIcon.mainTexture = TSingleton<HttpTextureManager>.GetInstance().GetTexture(HttpTextureManager.HttpDownLoadType.CORPS_ICON, myCorps.serverID, myCorps.iconID + ".jpg", 100, 100);
				}, string.Empty);
            }
            else
            {
                mCorpsIcon.mainTexture = null;
            }
        }
    }
}
