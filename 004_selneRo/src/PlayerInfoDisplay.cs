/*
 * Keeps the player's name, icon, head frame and rank score labels in sync with UserData. Awake
 * copies widget references from XDataPlayerInfoDisplay, finds the God and Honor subtrees by name,
 * subscribes to user-data, icon, head-frame, rank-type and frame-effect events, and refreshes once
 * right away. The rank-type event switches which score block is visible and retitles it. OnDestroy
 * removes the same five listeners, so the singletons stop calling into a destroyed object.
 */
using UnityEngine;
using System;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.RemoteScript;
using selneRo.Project.UIScript;
using selneRo.GameLogic.UILogic;
using cybeZo;

public class PlayerInfoDisplay : MonoBehaviour
{
    public UILabel lbPlayerName;
    public UITexture texPlayerIcon;
    public UITexture texHeadFrame;
    public GameObject objFrameEffect;

    /// <summary>
    /// Starts at HONOR to match the ChangedRankInfo call in InitComponent, so a first HONOR
    /// notification changes nothing.
    /// </summary>
    private PlayerRankTypeDefine mCurrentRankType = PlayerRankTypeDefine.HONOR;

    private GameObject mGodObj;
    private GameObject mHonorObj;
    private UILabel mGodScoreLabel;
    private UILabel mHonorScoreLabel;
    private UILabel mScoreTitleLabel;

    void Awake()
    {
        XDataPlayerInfoDisplay data = GetComponent<XDataPlayerInfoDisplay>();
        if(data != null)
        {
            this.enabled = data.enabled;
            this.lbPlayerName = data.lbPlayerName;
            this.texPlayerIcon = data.texPlayerIcon;
            this.texHeadFrame = data.texHeadFrame;
            this.objFrameEffect = data.objFrameEffect;
        }
        // Init runs even without the data component, using whatever the public fields already
        // hold.
        Init();
    }

    void Init()
    {
        InitComponent();
        InitEvent();
        // Fills the labels from the current UserData values at once instead of waiting for the
        // first update event.
        _UpdateUserInfo(null, null);
    }

    void InitComponent()
    {
        /// Component
        Transform tran = transform;
        Transform child = tran.Find("God");
        if (child != null)
        {
            mGodObj = child.gameObject;
            // The God subtree must contain a child named God_Integral carrying a UILabel.
            mGodScoreLabel = child.Find("God_Integral").GetComponent<UILabel>();
        }

        child = tran.Find("Honor");
        if (child != null)
        {
            mHonorObj = child.gameObject;
            mHonorScoreLabel = child.Find("Integral").GetComponent<UILabel>();
        }

        child = tran.Find("Integral_Label");
        if (child != null)
        {
            mScoreTitleLabel = child.GetComponent<UILabel>();
        }

        // Requires that both God and Honor were found, because ChangedRankInfo calls SetActive on
        // them without checking.
        ChangedRankInfo(PlayerRankTypeDefine.HONOR);
    }

    void InitEvent()
    {
        TSingleton<UserData>.GetInstance().AddEventListener("USER_DATA_UPDATECHARINFO", _UpdateUserInfo);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EVENT_SUMMONER_ICON_UPDATE, _OnUpdateSummonerIconResult);
        // This listener receives the new and the previous frame ids; see _OnUsingHeadFrameChanged.
        TSingleton<UserData>.GetInstance().ShapeFrameData.UsingHeadFrame.AddListener(_OnUsingHeadFrameChanged);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EVENT_NOTIFY_USER_DATA_RANK_TYPE, OnNotifyUserRankType);
        Singleton<EventRouter>.GetInstance().AddListener<bool>("HideFrameEffect", HideFrameEffect);
    }

    void RemoveEvent()
    {
        TSingleton<UserData>.GetInstance().ShapeFrameData.UsingHeadFrame.RemoveListener(_OnUsingHeadFrameChanged);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EVENT_SUMMONER_ICON_UPDATE, _OnUpdateSummonerIconResult);
        TSingleton<UserData>.GetInstance().RemoveEventListener("USER_DATA_UPDATECHARINFO", _UpdateUserInfo);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EVENT_NOTIFY_USER_DATA_RANK_TYPE, OnNotifyUserRankType);
        // Mirrors InitEvent one for one: every registration made there needs its removal here.
        Singleton<EventRouter>.GetInstance().RemoveListener<bool>("HideFrameEffect", HideFrameEffect);
    }

    void OnDestroy()
    {
        RemoveEvent();
    }

    void _UpdateUserInfo(object sender, EventArgs param)
    {
        if(lbPlayerName)
        {
            // A format with one placeholder turns the name into text, so a null name gives an
            // empty label.
            lbPlayerName.text = string.Format("{0}", TSingleton<UserData>.GetInstance().charName);
        }

        if (mHonorScoreLabel)
        {
            int score = TSingleton<UserData>.GetInstance().charHonorValue;
            mHonorScoreLabel.text = score.ToString();
        }

        if (mGodScoreLabel)
        {
            mGodScoreLabel.text = TSingleton<UserData>.GetInstance().charLadder5v5Value.ToString();
        }

        if (this.texPlayerIcon)
        {
            int svrId = TSingleton<UserData>.GetInstance().serverId;
            int charHead = TSingleton<UserData>.GetInstance().charHead;

            // Requests the icon with a callback; the callback looks the icon up again with the
            // captured ids and assigns it only if the texture component still exists when the load
            // completes.
            TSingleton<SummonerIconMgr>.GetInstance().GetCharIcon(svrId, TSingleton<UserData>.GetInstance().charHead,
                (obj) =>
                {
                    if(texPlayerIcon)   
                    {
                        texPlayerIcon.mainTexture = TSingleton<SummonerIconMgr>.GetInstance().GetCharIcon(svrId, charHead);
                    }
                });
        }
    }

    void _OnUpdateSummonerIconResult(object param)
    {
        // Icon updates reuse the full refresh, so the name and scores are rewritten too.
        _UpdateUserInfo(null, null);
    }

    void _OnUsingHeadFrameChanged(int cur, int last)
    {
        // cur is the new frame id; ShapeFrameDisplay draws the frame texture and places its effect
        // under objFrameEffect.
        ShapeFrameDisplay.ShowFrameInfo(new ShapeFrameDisplay.Param() { texHeadFrame = texHeadFrame, objEffectRoot = objFrameEffect }, cur);

        if(objFrameEffect.transform.childCount > 0)
        {
            // Switches off NGUISortingLayer on the first effect child once the effect has been
            // created.
            var nguiSorting = objFrameEffect.transform.GetChild(0).GetComponent<NGUISortingLayer>();
            if(nguiSorting != null)
            {
                nguiSorting.enabled = false;
            }
        }
    }

    void OnNotifyUserRankType(object param)
    {
        // The event parameter must be a boxed PlayerRankTypeDefine; any other type throws on this
        // cast.
        PlayerRankTypeDefine data = (PlayerRankTypeDefine)param;

        // Repeated notifications of the current type are ignored.
        if (mCurrentRankType != data)
        {
            ChangedRankInfo(data);
            mCurrentRankType = data;
        }
    }

    void ChangedRankInfo(PlayerRankTypeDefine type)
    {
        // HONOR shows the honor block titled with string 1070; GOD and ARENA both show the god
        // block titled 1069; any other value leaves the display as it was.
        if (type == PlayerRankTypeDefine.HONOR)
        {
            mGodObj.SetActive(false);
            mHonorObj.SetActive(true);

            if (mScoreTitleLabel)
            {
                mScoreTitleLabel.text = UIStringHelper.GetUIStringInfo(1070);
            }
        }
        else if (type == PlayerRankTypeDefine.GOD)
        {
            mGodObj.SetActive(true);
            mHonorObj.SetActive(false);

            if (mScoreTitleLabel)
            {
                mScoreTitleLabel.text = UIStringHelper.GetUIStringInfo(1069);
            }
        }
        else if (type == PlayerRankTypeDefine.ARENA)
        {
            mGodObj.SetActive(true);
            mHonorObj.SetActive(false);

            if (mScoreTitleLabel)
            {
                mScoreTitleLabel.text = UIStringHelper.GetUIStringInfo(1069);
            }
        }
    }

    void HideFrameEffect(bool b)
    {
        if(objFrameEffect)
        {
            // true hides the effect and false shows it.
            objFrameEffect.SetActive(!b);
        }
    }
}
