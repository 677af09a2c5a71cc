/*
 * Shows a teaching card with a title, body text and one visual picked by TeachTextureMode: the map
 * for Introduce, or one of three video objects for the other modes. Show sets the texts, hides
 * both dismiss controls, reveals one of them after delayTime and sets the teaching game's pause
 * flag after a short delay. A click on either control hides the card, which clears the pause,
 * re-enables the active hero and then advances the current tutorial. References come from a
 * XDataBattleTeachTexturePanel component in Awake.
 */
using System.Collections;
using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;
using selneRo.GameLogic.BattleTeachSystem;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

public class BattleTeachTexturePanel : NGUIBasePanel
{
    UILabel lbTitle;
    UILabel lbContent;

    GameObject objClickTips;
    GameObject objButton;

    UITexture showTextture;
    GameObject objMap;
    public GameObject objUniqueSkillVideo;
    public GameObject objTowerVideo;
    public GameObject objTussockVideo;
    //视频播放器
    MediaPlayerCtrl mediaCtrl;
    string showSkillVideo;
    string towerWarnVideo;
    string glassWarnVideo;

    void Awake()
    {
        XDataBattleTeachTexturePanel mDataComp = GetComponent<XDataBattleTeachTexturePanel>();
        if( mDataComp != null )
        {
            lbTitle = mDataComp.lbTitle;
            lbContent = mDataComp.lbContent;

            objClickTips = mDataComp.objClickTips;
            objMap = mDataComp.objMap;
            objUniqueSkillVideo = mDataComp.objUniqueSkillVideo;
            objTowerVideo = mDataComp.objTowerVideo;
            objTussockVideo = mDataComp.objTussockVideo;

            objButton = mDataComp.objButton;

            mediaCtrl= mDataComp.mediaCtrl;

            showSkillVideo = mDataComp.showSkillVideo;
            towerWarnVideo = mDataComp.towerWarnVideo;
            glassWarnVideo = mDataComp.glassWarnVideo;
        }        


        Init();
    }

    void Init()
    {
        if (objClickTips) UIEventListener.Get(objClickTips).onClick = this.AnyClick;
        if (objButton) UIEventListener.Get(objButton).onClick = this.AnyClick;
        // All videos start hidden; Show later turns on at most one of the map and the three
        // videos, matching its mode.
        SetTextureState(objUniqueSkillVideo, false);
        SetTextureState(objTowerVideo, false);
        SetTextureState(objTussockVideo, false);
    }

    /// <summary>
    /// 显示
    /// </summary>
    /// <param name="mTitleStr">标题</param>
    /// <param name="mContentStr">内容</param>
    /// <param name="delayTime">显示按钮/图片时间</param>
    public void Show(string mTitleStr, string mContentStr, float delayTime,TeachTextureMode mode = TeachTextureMode.Introduce ,string texturePath = "")
    {
        base.Show();
        // The pause is applied 0.1 seconds later through DelaySetPauseState, while Hide clears
        // PauseTeachGame immediately.
        StartCoroutine(DelaySetPauseState());
        if( lbTitle ) lbTitle.text = mTitleStr;
        if( lbContent ) lbContent.text = mContentStr;

        if (objClickTips) objClickTips.gameObject.SetActive(false);
        if (objButton) objButton.gameObject.SetActive(false);

        if (gameObject.activeSelf)
        {
            // Introduce passes false and any other mode passes true; the activeSelf test avoids
            // starting a coroutine on an inactive object.
            StartCoroutine(DelayShowClickTips(delayTime, mode == TeachTextureMode.Introduce ? false : true));
        }
        SetTextureState(objMap, mode == TeachTextureMode.Introduce ? true:false);
        SetTextureState(objUniqueSkillVideo, mode == TeachTextureMode.ShowSkill ? true : false);
        SetTextureState(objTowerVideo, mode == TeachTextureMode.TowerWarn ? true : false);
        SetTextureState(objTussockVideo, mode == TeachTextureMode.GlassWarn ? true : false);
    }

    void SetTextureState(GameObject go,bool bMode)
    {
        if (go)
        {
            go.SetActive(bMode);
        }
    }

    IEnumerator DelaySetPauseState()
    {
        yield return new WaitForSeconds(0.1f);
        TSingleton<LevelInfoManager>.GetInstance().PauseTeachGame = true;
    }

    public override bool Hide()
    {
        // The pause is cleared and the current hero restored before base.Hide; with no active
        // hero, only the pause is cleared.
        TSingleton<LevelInfoManager>.GetInstance().PauseTeachGame = false;

        if( BvEventProcess.Instance.CurActiveHero != null )
        {
            TSingleton<BattleTeachSys>.GetInstance()._SetCharactorState( BvEventProcess.Instance.CurActiveHero, true );
        }

        return base.Hide();
    }

    IEnumerator DelayShowClickTips(float delayTime, bool bState)
    {
        yield return new WaitForSeconds(delayTime);

        // With bState false (Introduce), objClickTips is hidden and objButton shown; with true it
        // is the other way round.
        SetTextureState(objClickTips, bState);
        SetTextureState(objButton, !bState);
    }

    void AnyClick(GameObject go)
    {
        // Hide runs first, so the game is unpaused before the tutorial moves to its next step.
        Hide();

        switch(TSingleton<BattleTeachSys>.GetInstance().CurBattleTeachState.Value)
        {
            case BattleTeachSys.BattleTeachType.BaseCombat:
                {
                    BattleTeachBaseTipsManager.Instance.FinishStep();
                }
                break;
            case BattleTeachSys.BattleTeachType.NormalCombat:
                {
                    // During the glass or enemy-tower warning, a click only resets the special
                    // step to None and does not finish a normal-tutorial step.
                    if( BattleTeachNormalOp.SpecialStep == BattleTeachNormalOp.TeachStep.GlassWarn ||
                        BattleTeachNormalOp.SpecialStep == BattleTeachNormalOp.TeachStep.EnemyTowerWarn )
                    {
                        BattleTeachNormalOp.SpecialStep = BattleTeachNormalOp.TeachStep.None;
                    }
                    else
                    {
                        BattleTeachNormalTipsManager.Instance.FinishStep();
                    }
                }
                break;
            case BattleTeachSys.BattleTeachType.AdvanceCombat:
                {
                    BattleTeachAdvanceTipsManager.Instance.FinishStep();
                }
                break;
        }
    }
}
