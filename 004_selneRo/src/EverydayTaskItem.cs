/*
 * Drives one row of a daily task list. Awake copies widget and audio references from a sibling
 * XDataEverydayTaskItem, finds the progress slider and claim button by child path, and wires the
 * click handlers. ShowItemInfo then fills the title, score, progress and button state from an
 * EverydayTaskItemInfo and schedules layout refreshes. The jump button opens a panel, may show a
 * tip and plays a sound. The claim button records the Icon position and requests the award by ID.
 * Both click handlers rely on ID, mJumpType and activityData, so ShowItemInfo must run before
 * either is clicked.
 */
using UnityEngine;
using System.Collections;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.GameLogic;
using selneRo.DataManager.Others;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using PlayerUIManager;
using System;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.Project.UIScript;
using galvaTra.Audio;
using cybeZo;

public class EverydayTaskItem : MonoBehaviour
{
    public int ID
    {
        get;
        private set;
    }
    public EverydayTaskData activityData
    {
        get;
        private set;
    }
    private int mDefaultAudio;
    private int mJumpModeAudio;
    private int mJumpFusionAudio;
    private int mJumpStoreAudio;
    UILabel mTitleLabel;
    private UILabel mAwardScore;
    private GameObject mGotObj;
    private GameObject mGoObj;
    private GameObject objState;
    private UISlider mProgreeSlider;
    private UILabel mGoButtonLabel;
    private UILabel mStateLabel;
    private ButtonJumpType mJumpType;
    private GameObject mCanGetBtn;
    private EverydayTaskItemInfo mInfo;
    /// <summary>
    /// Stays Vector3.zero until a claim click finds an "Icon" child; beginPos only exposes it.
    /// </summary>
    private Vector3 mBeginPos = Vector3.zero;
    public Vector3 beginPos
    {
        get
        {
            return mBeginPos;
        }
    }

    /// <summary>
    /// If the XDataEverydayTaskItem is missing, every reference copied from it stays null and
    /// enabled is left unchanged, but Init still runs so the slider and claim button can still be
    /// found.
    /// </summary>
    void Awake()
    {
        var comp = GetComponent<XDataEverydayTaskItem>();
        if (null != comp)
        {
            enabled = comp.enabled;
            mTitleLabel = comp.title;
            mAwardScore = comp.lbAwardScore;

            mGotObj = comp.got;
            mGoObj = comp.go;
            mJumpModeAudio = comp.jumpModeAudio;
            mJumpFusionAudio = comp.jumpFusionAudio;
            mJumpStoreAudio = comp.jumpStoreAudio;
            mDefaultAudio = comp.defaultAudio;
            objState = comp.objState;
            mStateLabel = comp.mStateLabel;
        }

        Init();
    }
    private void Init()
    {
        InitComponent();
        InitButtonEvent();
    }

    private void InitComponent()
    {
        if (null != mGoObj)
        {
            var GoLab = mGoObj.transform.Find("Label");
            if (GoLab)
            {
                mGoButtonLabel = GoLab.GetComponent<UILabel>();
            }
        }

        // The path is relative to this row's transform, so the prefab must keep the Bg/ProgressBar
        // hierarchy.
        mProgreeSlider = UITools.GetUIComponent<UISlider>(transform, "Bg/ProgressBar");
        var button = transform.Find("Button_Done");
        if (button != null)
        {
            this.mCanGetBtn = button.gameObject;
            // Assigning onClick replaces any handler already on the listener instead of adding to
            // it.
            UIEventListener.Get(mCanGetBtn).onClick = OnClickGet;
        }
    }

    private void InitButtonEvent()
    {
        if (mGoObj)
        {
            UIEventListener.Get(mGoObj).onClick = OnClickJump;
        }
    }

    /// <summary>
    /// On null input the method returns after logging, so the row keeps whatever it showed before.
    /// If info.data is null, ID and activityData still update, but the labels, buttons, slider and
    /// jump type keep their old values.
    /// </summary>
    public void ShowItemInfo(EverydayTaskItemInfo info)
    {
        if (info == null)
        {
            Debug.LogError("The limited charge info is null!");
            return;
        }
       
        mInfo = info;
        ID = info.ID;
        this.activityData = info.data;
        if (info.data != null)
        {
            if (mTitleLabel)
            {
                // Literal two-character "\n" sequences in the description become real line breaks
                // before the localized lookup.
                mTitleLabel.text = selneRo.GameLogic.UILogic.UIStringHelper.GetLanguageString( info.data.description.Replace("\\n", "\n"));
            }
            SetItemAwards(info.data.awardScore);
            SetButtonState(info.isGotAward, info.finishNum, info.data.conditionCount);
            if (mProgreeSlider != null)
            {
                // For example, finishNum 3 and conditionCount 5 give 0.6. A conditionCount of 0
                // yields 0 instead of dividing by zero.
                mProgreeSlider.value = info.data.conditionCount == 0 ? 0 : info.finishNum * 1f / info.data.conditionCount;
            }
            mJumpType = info.data.buttonJumpType;

        }
        // Coroutines cannot start on an inactive object, so a hidden row gets no refresh here.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(FreshItemUI());
        }
    }

    IEnumerator FreshItemUI()
    {
        // Refreshes once after this frame has rendered, then again one second later.
        yield return new WaitForEndOfFrame();
        UIHelper.FreshUI(this.transform);
        yield return new WaitForSeconds(1f);
        UIHelper.FreshUI(this.transform);
    }
    /// <summary>
    /// Hides all four state objects first, then shows exactly one state. A claimed award shows
    /// mGotObj. Progress at or above the target shows the claim button, so 0 of 0 counts as
    /// claimable. Otherwise the go button and objState show, with text such as "2/5".
    /// </summary>
    private void SetButtonState(bool bGotAward, int finishNum, int conditionNum)
    {
        if (mGoObj)
        {
            mGoObj.SetActive(false);
        }
        if (mGotObj)
        {
            mGotObj.SetActive(false);
        }
        if (mCanGetBtn)
            mCanGetBtn.SetActive(false);
        if (objState)
        {
            objState.SetActive(false);
        }
        if (bGotAward)
        {
            if (mGotObj)
            {
                mGotObj.SetActive(true);
            }
        }
        else
        {
            if (finishNum >= conditionNum)
            {
                if (mCanGetBtn)
                    mCanGetBtn.SetActive(true);
            }
            else
            {
                if (mGoObj)
                {
                    mGoObj.SetActive(true);
                }
                if (objState)
                {
                    objState.SetActive(true);
                }
                if (mStateLabel)
                {
                    mStateLabel.text = string.Format("{0}/{1}", finishNum, conditionNum);
                    mStateLabel.cachedGameObject.SetActive(true);
                }
            }
           
        }
        
    }

    private void SetItemAwards(int score)
    {
        // A score of 20 is shown as "+20".
        mAwardScore.text = "+" + score;
    }

    /// <summary>
    /// The panel jump happens before the sound plays. Only Activity_Mode also tries to show a tip.
    /// </summary>
    void OnClickJump(GameObject go)
    {
        EverydayTaskPanel.QuickJumpPanel(mJumpType);

        //本按钮的背景音乐
        int backGroundSoundID = 0;
        switch (mJumpType)
        {
            case ButtonJumpType.Activity_Mode:
                backGroundSoundID = mJumpModeAudio;
                ShowMessage();
                break;
            case ButtonJumpType.Activity_Fusion:
                backGroundSoundID = mJumpFusionAudio;
                break;
            case ButtonJumpType.MarketHeroBuyPanel:
            case ButtonJumpType.MarketSpiritBuyPanel:
                backGroundSoundID = mJumpStoreAudio;
                break;
            default:
                backGroundSoundID = mDefaultAudio;
                break;
        }
        TSingleton<AudioController>.GetInstance().PlayAudio(backGroundSoundID);
    }
    private void ShowMessage()
    {
        // Uses activityData from the last ShowItemInfo call; activity types other than BATTLE and
        // Share show nothing.
        switch ((ActivityType)activityData.activityType)
        {
            case ActivityType.BATTLE:
                ShowBattleMessage();
                break;
            case ActivityType.Share:
                ShowShareMessage();
                break;
        }
    }
    private void ShowBattleMessage()
    {
        // The tip shows only while the stored value is below 1; PlayerPrefs.GetFloat returns 0 for
        // a missing key, so a first visit shows it.
        if (PlayerPrefs.GetFloat(SettingDefine.prefsBattleTips) >= 1)
        {
            return;
        }

        string message = UIHelper.getString(616);
        UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(message, SettingDefine.prefsBattleTips, 1, MessageTipType.Long);
    }

    private void ShowShareMessage()
    {
        // The share tip shows while the stored count is below 3.
        if (PlayerPrefs.GetFloat(SettingDefine.prefsShareTime) >= 3)
        {
            return;
        }

        string message = UIHelper.getString(615);
        UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(message, SettingDefine.prefsShareTime, 4, MessageTipType.Long);
    }

    void OnClickGet(GameObject go)
    {
        // The Icon position is stored before the request goes out, so beginPos is already set when
        // the award arrives. If no Icon child exists, the earlier value remains.
        var trans = transform.Find("Icon");
        if (trans != null)
        {
            mBeginPos = trans.position;
        }
        TSingleton<PackageSystem>.GetInstance().everydayTaskMgr.RequestGetEverydayTaskAward(ID);
    }
}
