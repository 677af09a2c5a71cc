/*
 * Drives the countdown panel shown while an observed match is paused or about to resume. Show sets
 * up the pause countdown and DelayContinueGame switches it to a resume countdown. Update advances
 * whichever countdown matches the level's observer game state, updating a radial fill and a time
 * label refreshed once a second. Hide marks play as running and re-enables the three joysticks
 * that Show disabled.
 */
using cybeZo;

public class BattlePauseStatePanel : NGUIBasePanel
{
    /// <summary>
    /// Longest pause in seconds: 59 × 60 + 59 = 3599, shown as 59 minutes 59 seconds.
    /// </summary>
    const int PAUSE_TIME = 59 * 60 + 59;
    UISprite sptCDTime;
    UILabel lbPanelTitle;
    UILabel lbTips;
    UILabel lbCDTime;
    int delayTime;
    /// <summary>
    /// Seconds elapsed in the current countdown; both countdowns count it up from 0 and compare it
    /// with their length.
    /// </summary>
    float interValTime;
    float tempTime;//1s减1
    /// <summary>
    /// Shared play/pause flag, created only in Awake when observer mode is on. Show,
    /// DelayContinueGame and Hide write its Value and rely on that instance.
    /// </summary>
    public static TSimpleNotifier<bool> IsPlayingGame;
    /// <summary>
    /// Cleared by Show and DelayContinueGame and set again when the resume countdown hides the
    /// panel, so that hide happens once.
    /// </summary>
    bool canShowCDTime = true;
    void Awake()
    {
        XDataBattlePauseStatePanel mXDataBattlePauseStatePanel = this.GetComponent<XDataBattlePauseStatePanel>();
        if (mXDataBattlePauseStatePanel != null)
        {
            base.Awake();
            this.enabled = mXDataBattlePauseStatePanel.enabled;
            this.sptCDTime = mXDataBattlePauseStatePanel.sptCDTime;
            this.lbCDTime = mXDataBattlePauseStatePanel.lbCDTime;
            this.lbPanelTitle = mXDataBattlePauseStatePanel.lbPanelTitle;
            this.lbTips = mXDataBattlePauseStatePanel.lbtips;
        }
        if (selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager.GetInstance().m_bObserverMode)
        {
            IsPlayingGame = new TSimpleNotifier<bool>(true);
        }
    }

    void Update()
    {
        if (selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager.GetInstance().obGameState == selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.OBGameState.OB_Play)
        {
            interValTime += UnityEngine.Time.deltaTime;
            tempTime += UnityEngine.Time.deltaTime;

            // Resume countdown. Example: with delayTime 5 and 2 s elapsed, the fill is (5 − 2) / 5
            // = 0.6, and the label, refreshed when tempTime passes a second, formats 3 s scaled by
            // 1000. With delayTime 0, as Show leaves it, this branch hides the panel at once.
            if (delayTime > interValTime)
            {
                if (sptCDTime)
                {
                    sptCDTime.fillAmount = (delayTime - interValTime) / delayTime;
                }
                if (tempTime >= 1)
                {
                    tempTime = 0;

                    if (this.lbCDTime)
                    {
                        lbCDTime.text = selneRo.GameLogic.Helper.TimeHelper.TimeToString((delayTime - interValTime) * 1000, "m-s");
                    }
                }
            }
            else
            {
                if (!canShowCDTime)
                {
                    canShowCDTime = true;
                    this.Hide();
                }
            }
        }
        else if (selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager.GetInstance().obGameState == selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.OBGameState.OB_Pause)
        {
            interValTime += UnityEngine.Time.deltaTime;
            tempTime += UnityEngine.Time.deltaTime;

            // Pause countdown toward PAUSE_TIME; after 3599 s the panel forces the state back to
            // OB_Play and hides.
            if (PAUSE_TIME > interValTime)
            {
                if (sptCDTime)
                {
                    sptCDTime.fillAmount = (PAUSE_TIME - interValTime) / PAUSE_TIME;
                }

                if (tempTime >= 1)
                {
                    tempTime = 0;

                    if (this.lbCDTime)
                    {
                        this.lbCDTime.text = selneRo.GameLogic.Helper.TimeHelper.TimeToString((PAUSE_TIME - interValTime) * 1000, "m-s");
                    }
                }
            }
            else
            {
                this.StopCoroutine("ShowCDTime");
                selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager.GetInstance().obGameState = selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.OBGameState.OB_Play;
                Hide();
            }
        }
        else
        {
            // In any other state the elapsed time is reset.
            interValTime = 0;
        }
    }

    public override void Show()
    {
        base.Show();

        if (sptCDTime)
        {
            sptCDTime.fillAmount = 1;
        }

        if (this.lbCDTime)
        {
            this.lbCDTime.text = selneRo.GameLogic.Helper.TimeHelper.TimeToString(PAUSE_TIME * 1000, "m-s");
        }

        if (this.lbPanelTitle)
        {
            this.lbPanelTitle.text = "游戏暂停";
        }

        if (this.lbTips)
        {
            this.lbTips.text = "剩余暂停时间";
        }

        // Show leaves delayTime at 0 and disables the joysticks. They stay disabled through
        // DelayContinueGame until Hide.
        delayTime = 0;
        interValTime = 0;
        IsPlayingGame.Value = false;
        canShowCDTime = false;
        ButtonState(false);
        tempTime = 0;
    }

    /// <summary>
    /// 延时播放（恢复游戏）
    /// </summary>
    /// <param name="mDelayTime">秒</param>
    public void DelayContinueGame(int mDelayTime)
    {
        if (sptCDTime)
        {
            sptCDTime.fillAmount = 1;
        }

        if (lbCDTime)
        {
            lbCDTime.text = selneRo.GameLogic.Helper.TimeHelper.TimeToString(mDelayTime * 1000, "m-s"); ;
        }

        if (lbPanelTitle)
        {
            lbPanelTitle.text = "游戏继续";
        }

        if (lbTips)
        {
            lbTips.text = "继续游戏倒计时";
        }

        // Restarting the elapsed time makes Update, once the state is OB_Play, count down
        // mDelayTime seconds.
        delayTime = mDelayTime;
        interValTime = 0;
        IsPlayingGame.Value = false;
        canShowCDTime = false;
        tempTime = 0;
    }

    public override bool Hide()
    {
        IsPlayingGame.Value = true;
        ButtonState(true);
        return base.Hide();
    }

    /// <summary>
    /// 暂停和恢复中禁用一些按钮的点击.
    /// </summary>
    /// <param name="canClick"></param>
    void ButtonState(bool canClick)
    {
        // Sets the enable flag of each of joysticks "0", "1" and "2" that exists.
        if (EasyJoystickNGUI.Instance("0") != null)
        {
            EasyJoystickNGUI.Instance("0").enable = canClick;
        }

        if (EasyJoystickNGUI.Instance("1") != null)
        {
            EasyJoystickNGUI.Instance("1").enable = canClick;
        }

        if (EasyJoystickNGUI.Instance("2") != null)
        {
            EasyJoystickNGUI.Instance("2").enable = canClick;
        }
    }
}
