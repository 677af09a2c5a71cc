/*
 * Plays a warning animation with sounds when a battle notice carries one of two god boss IDs.
 * Awake reads three audio IDs from XDataGodBossNoticePanel, finds the "Animation" child, hides it,
 * and subscribes to BATTLE_SHOW_NOTICE. The born ID plays mBornAnim with the birth and show
 * sounds. The dead ID plays mDeadAnim with the hide sound. In both cases a FinishAnimation
 * coroutine hides the child once the clip's length has passed, and other notice IDs are ignored.
 */
using UnityEngine;
using System.Collections;
using selneRo.Project.Helper;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.Others;
using BattleNoticeSystem = selneRo.GameLogic.Others.BattleNoticeSystem;
using galvaTra.Audio;

public class GodBossNoticePanel : MonoBehaviour
{
    private GameObject mObj;
    private Animation mAnimation;
    /// <summary>
    /// These audio IDs are passed to AudioController and stay 0 when the data component is missing.
    /// </summary>
    private int mShowAudio;
    private int mHideAudio;
    private int mGodBossBornAudio;
    private string mBornAnim = "BattleNoticeWarnAnim";
    private string mDeadAnim = "BattleNoticeWarnAnim2";

    #region Public

    void Awake()
    {
       XDataGodBossNoticePanel data = this.GetComponent<XDataGodBossNoticePanel>();
        if (data != null)
        {
            this.enabled = data.enabled;
            mGodBossBornAudio = data.godBossBirthAudio;
            mShowAudio = data.showAudio;
            mHideAudio = data.hideAudio;
        }
       // Init runs even without the data component, so the listener is registered either way.
       Init();
    }

    void OnDestroy()
    {
        RemoveListener();
    }

    #endregion

    #region Private

    private void Init()
    {
        InitComponent();
        InitListener();

        if (mObj)
        {
            mObj.SetActive(false);
        }
    }

    private void InitComponent()
    {
        Transform aniTrans = transform;
        Transform objTrans = aniTrans.Find("Animation");
        if (objTrans != null)
        {
            mObj = objTrans.gameObject;
            mAnimation = objTrans.animation;
        }
    }
    
    private void InitListener()
    {
        UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.BATTLE_SHOW_NOTICE, OnNotifyBattleNotice);
    }

    private void RemoveListener()
    {
        UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.BATTLE_SHOW_NOTICE, OnNotifyBattleNotice);
    }

    /// <summary>
    /// 显示战场公告
    /// </summary>
    /// <param name="param"></param>
    private void OnNotifyBattleNotice(object param)
    {
        // The payload must be a BattleNoticeContent; any other type makes the cast throw.
        BattleNoticeSystem.BattleNoticeContent message = (BattleNoticeSystem.BattleNoticeContent)param;
        if (message.defineID == BattleNoticeSystem.BattleNoticeDefine.DefineID.GodBossBorn)
        {
            if (mObj)
            {
                mObj.SetActive(true);
            }
            if (mAnimation != null)
            {
                UIAnimationHelper.Instance.PlayAnimation(mAnimation, mBornAnim, true);
                // Indexing the Animation by name requires a clip called mBornAnim on the child.
                float time = mAnimation.animation[mBornAnim].length;
                if (gameObject.activeInHierarchy)
                {

                    // Stopping by name cancels a hide still pending from an earlier notice. For
                    // example, a dead notice arriving one second after a born notice gets its own
                    // full clip length.
                    StopCoroutine("FinishAnimation");
                    StartCoroutine("FinishAnimation", time);
                }
            }
            galvaTra.Audio.AudioController.GetInstance().PlayAudio(mGodBossBornAudio);
            galvaTra.Audio.AudioController.GetInstance().PlayAudio(mShowAudio);
        }
        else if (message.defineID == BattleNoticeSystem.BattleNoticeDefine.DefineID.GodBossDead)
        {
            if (mObj)
            {
                mObj.SetActive(true);
            }
            if (mAnimation != null)
            {
               
                UIAnimationHelper.Instance.PlayAnimation(mAnimation, mDeadAnim, true);
                float time = mAnimation.animation[mDeadAnim].length;
                // When the panel is inactive in the hierarchy no hide is scheduled, so the child
                // stays enabled until a later notice schedules one.
                if (gameObject.activeInHierarchy)
                {
                    
                    StopCoroutine("FinishAnimation");
                    StartCoroutine("FinishAnimation", time);
                }
            }
            galvaTra.Audio.AudioController.GetInstance().PlayAudio(mHideAudio);
        }
    }

    /// <summary>
    /// 动画结束
    /// </summary>
    /// <param name="length"></param>
    /// <returns></returns>
    private IEnumerator FinishAnimation(float length)
    {
        // WaitForSeconds uses scaled game time, so a changed timeScale stretches or shortens the
        // wait.
        yield return new WaitForSeconds(length);
        if (mObj)
        {
            mObj.SetActive(false);
        }
    }
    #endregion
}
