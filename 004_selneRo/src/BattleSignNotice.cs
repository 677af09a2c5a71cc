/*
 * Shows short sign messages, each carrying a term-word id and a character id, received through the
 * EVENT_BP_CHAT_MESSAGE UI logic event. The event handler only queues messages. Update dequeues
 * one when both sign animations have stopped, and ShowSignNotice fills one of two identical slots,
 * the main sign or its clone, with the character's portrait, head frame, country flag and
 * localized phrase. When a message arrives while a sign is up, it takes the other slot and the old
 * slot plays an exit clip, so the two slots alternate. After showSignTime seconds the visible slot
 * plays backward and is hidden.
 */
using UnityEngine;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Helper;
using selneRo.Project.UIScript;
using galvaTra.Audio;
using cybeZo;

public class BattleSignNotice : MonoBehaviour
{
    /// <summary>
    /// Seconds a sign stays up before Update plays it backward. It is compared against addTime,
    /// which accumulates Time.deltaTime.
    /// </summary>
    private const int showSignTime = 2;

    GameObject mSignObj;
    UISprite mIcon;
    UITexture mHeadFrame;
    UISprite mCountryIcon;
    UILabel mSignContent;

    GameObject mSignCloneObj;
    UISprite mIconClone;
    UITexture mHeadFrameClone;
    UISprite mCountryIconClone;
    UILabel mSignContentClone;

    /// <summary>
    /// isShowSign is true while a sign is on screen and its timer is running. isShowCloneSign tells
    /// which slot holds that sign: true for the clone, false for the main sign.
    /// </summary>
    private bool isShowCloneSign;
    private bool isShowSign;
    private float addTime;
    private UIAtlas mDynamicAtlas;
    /// <summary>
    /// animationStr is the show clip: it plays forward to enter and backward to leave.
    /// animationOutStr plays on the slot being replaced when a new sign takes the other slot.
    /// </summary>
    string animationStr = "BattleOrderAnimation";
    string animationOutStr = "BattleOrder2Animation";
    private Animation mAnimation;
    private Animation mAnimationClone;
    /// <summary>
    /// Messages wait here from the event handler until Update can show them. mHasNotice stays true
    /// until Update finds the queue empty.
    /// </summary>
    private System.Collections.Generic.Queue<ChatMessageParam> mNoticeList = new System.Collections.Generic.Queue<ChatMessageParam>();
    private bool mHasNotice = false;

    #region MonoBehaviour Function
    /// <summary>
    /// Copies widget references and the enabled flag from XDataBattleSignNotice; if that component
    /// is missing, the references stay null. Init then caches the Animation components, hides both
    /// slots and subscribes to the chat event.
    /// </summary>
    private void Awake()
    {
        var mXData = GetComponent<XDataBattleSignNotice>();
        if (null != mXData)
        {
            enabled = mXData.enabled;
            mSignObj = mXData.mSignObj;
            mIcon = mXData.mIcon;
            mHeadFrame = mXData.mHeadFrame;
            mCountryIcon = mXData.mCountryIcon;
            mSignContent = mXData.mSignContent;
            mSignCloneObj = mXData.mSignCloneObj;
            mIconClone = mXData.mIconClone;
            mHeadFrameClone = mXData.mHeadFrameClone;
            mCountryIconClone = mXData.mCountryIconClone;
            mSignContentClone = mXData.mSignContentClone;
        }
        Init();
    }

    /// <summary>
    /// A queued message is shown only while both Animation components exist and neither is playing,
    /// so the queue never cuts into a clip in progress. At most one message is taken per frame.
    /// </summary>
    void Update()
    {
        if (mHasNotice &&
            mAnimation != null && !mAnimation.isPlaying &&
            mAnimationClone != null && !mAnimationClone.isPlaying)
        {
            if (mNoticeList.Count > 0)
            {
                ChatMessageParam mChatMessageParam = mNoticeList.Dequeue();
                ShowSignNotice(mChatMessageParam);
            }
            else
            {
                mHasNotice = false;
            }
        }

        // At about 0.016 s per frame, addTime reaches 2 after roughly 125 frames. The active slot
        // then plays its show clip backward and is deactivated after the length of the main sign's
        // show clip.
        if (isShowSign)
        {
            addTime += Time.deltaTime;
            if (addTime >= showSignTime)
            {
                addTime = 0.0f;
                if (isShowCloneSign)
                {
                    UIHelper.PlayAnimationBackward(mAnimationClone,animationStr);
                    StartCoroutine(DelayHide(mAnimation[animationStr].length, mSignCloneObj));
                }
                else
                {
                    UIHelper.PlayAnimationBackward(mAnimation, animationStr);
                    StartCoroutine(DelayHide(mAnimation[animationStr].length, mSignObj));
                }
                isShowSign = false;
            }
        }
    }
    #endregion

    #region Public Function

    private void Init()
    {
        InitComponent();
        InitData();
        InitListener();
    }

    /// <summary>
    /// Show only hides both slots and empties the queue; it displays nothing by itself.
    /// </summary>
    public void Show()
    {
        InitData();
    }

    public bool Hide()
    {
        return true;
    }
    #endregion

    #region Monobehaviour Function

    /// <summary>
    /// Clears pending messages and unsubscribes, so the UILogicManager singleton no longer calls
    /// into this destroyed object.
    /// </summary>
    void OnDestroy()
    {
        mNoticeList.Clear();
        RemoveListener();
    }
    #endregion
    #region Private Function

    /// <summary>
    /// Each Animation is read from its own slot object. A missing slot leaves the matching
    /// Animation null.
    /// </summary>
    void InitComponent()
    {
        if (mSignObj)
        {
            mAnimation = mSignObj.GetComponent<Animation>();
        }
        if (mSignCloneObj)
        {
            mAnimationClone = mSignCloneObj.GetComponent<Animation>();
        }

    }

    void InitData()
    {
        if (mSignObj)
        {
            mSignObj.SetActive(false);
        }

        if (mSignCloneObj)
        {
            mSignCloneObj.SetActive(false);
        }
        mNoticeList.Clear();
    }

    void InitListener()
    {
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EVENT_BP_CHAT_MESSAGE, NotifyBPChatMessageResult);
    }

    void RemoveListener()
    {
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EVENT_BP_CHAT_MESSAGE, NotifyBPChatMessageResult);
    }

    /// <summary>
    /// The payload is cast to ChatMessageParam, so an event carrying another payload type throws
    /// here. Messages are only queued; displaying them is left to Update.
    /// </summary>
    void NotifyBPChatMessageResult(object param)
    {
        ChatMessageParam chatMessageParam = (ChatMessageParam)param;
        mHasNotice = true;
        mNoticeList.Enqueue(chatMessageParam);
    }

    /// <summary>
    /// Sound 6068 is stopped and restarted, so each sign plays it from the start. There are three
    /// cases. If nothing is showing, the main slot takes the message. If the clone is showing, the
    /// main slot takes it and the clone plays the exit clip. If the main sign is showing, the clone
    /// takes it and the main plays the exit clip. The two replacing cases reset addTime. Each case
    /// schedules a refresh of the new slot.
    /// </summary>
    void ShowSignNotice(ChatMessageParam messageParam)
    {
        TSingleton<AudioController>.GetInstance().StopAudioSound(6068);
        TSingleton<AudioController>.GetInstance().PlayAudio(6068);
        if (isShowSign)
        {
            if (isShowCloneSign)
            {
                addTime = 0f;
                isShowSign = true;
                isShowCloneSign = false;
                if (mSignObj)
                {
                    mSignObj.SetActive(true);
                }

                SetSignIcon((TermWordType)messageParam.messageID, mSignContent);
                SetActorInfo(messageParam.charID);
                if (mAnimation)
                {
                    UIHelper.PlayAnimationForward(mAnimation, animationStr);
                }

                if (mAnimationClone != null && mSignCloneObj != null)
                {
                    // A clip still running on the outgoing slot is stopped before its exit clip
                    // starts.
                    if (mAnimationClone.isPlaying)
                    {
                        mAnimationClone.Stop();
                    }
                    UIHelper.PlayAnimationForward(mAnimationClone, animationOutStr);
                }

                // The refresh runs UIHelper.FreshUI on the new slot halfway through its show clip.
                // For example, with a 0.5 s clip it runs after 0.25 s.
                StartCoroutine(DelayFreshUI(mAnimation[animationStr].length * 0.5f, mSignObj));
            }
            else
            {
                addTime = 0;
                isShowCloneSign = true;
                isShowSign = true;

                if (mSignCloneObj)
                {
                    mSignCloneObj.SetActive(true);
                }

                SetSignIcon((TermWordType)messageParam.messageID, mSignContentClone);
                SetActorCloneInfo(messageParam.charID);
                if (mAnimationClone)
                {
                    UIHelper.PlayAnimationForward(mAnimationClone, animationStr);
                }

                if (mAnimation != null && mSignObj != null)
                {
                    if (mAnimation.isPlaying)
                    {
                        mAnimation.Stop();
                    }
                    UIHelper.PlayAnimationForward(mAnimation, animationOutStr);
                }

                StartCoroutine(DelayFreshUI(mAnimationClone[animationStr].length * 0.5f, mSignCloneObj));
            }
        }
        else
        {
            if (mSignObj)
            {
                mSignObj.SetActive(true);
            }

            isShowCloneSign = false;
            isShowSign = true;
            SetSignIcon((TermWordType)messageParam.messageID, mSignContent);
            SetActorInfo(messageParam.charID);
            if (mAnimation)
            {
                if (mAnimation.isPlaying)
                {
                    mAnimation.Stop();
                }
                UIHelper.PlayAnimationForward(mAnimation, animationStr);
                StartCoroutine(DelayFreshUI(mAnimation[animationStr].length * 0.5f, mSignObj));
            }
        }
    }

    void SetActorCloneInfo(int charID)
    {
        SetIcon(mIconClone, charID);
        SetCharHeadFrame(mHeadFrameClone, charID);
        SetCharCountryFlag(mCountryIconClone, charID);
    }

    void SetActorInfo(int charID)
    {
        SetIcon(mIcon, charID);
        SetCharHeadFrame(mHeadFrame, charID);
        SetCharCountryFlag(mCountryIcon, charID);
    }

    /// <summary>
    /// Maps the term-word type to a localized string id. An unlisted type sets the label to an
    /// empty string.
    /// </summary>
    void SetSignIcon(TermWordType type, UILabel msgContent)
    {
        string content = string.Empty;
        switch (type)
        {
            case TermWordType.FIND_ME:
                content = UIHelper.getString(4525);
                break;
            case TermWordType.GANK_REQUEST:
                content = UIHelper.getString(4526);
                break;
            case TermWordType.HELP_ME:
                content = UIHelper.getString(4529);
                break;
            case TermWordType.ON_MY_WAY:
                content = UIHelper.getString(4527);
                break;
            case TermWordType.UNDER_ATTACK:
                content = UIHelper.getString(4528);
                break;
            default:
                break;
        }

        SetContent(msgContent, content);
    }

    /// <summary>
    /// The local player's country comes from UserData. Any other character's country comes from its
    /// combat record, and falls back to 0 when no record is found. The flag is set even in that
    /// fallback.
    /// </summary>
    void SetCharCountryFlag(UISprite countryIcon, int charID)
    {
        if (countryIcon)
        {
            int countryId = 0;
            countryIcon.atlas = TSingleton<DynamicAtlas>.GetInstance().GetAtlas(@"CountryDynamicAtlas");

            if (charID == TSingleton<UserData>.GetInstance().charId)
            {
                countryId = TSingleton<UserData>.GetInstance().charCountry;
            }
            else
            { 
                CombatCharInfo combatChar = TSingleton<CombatDataRemoteManager>.GetInstance().GetCombatChar(charID);
                if (combatChar != null)
                {
                    countryId = combatChar.CountryID;
                }
            }
            CountryFlag.SetCountryFlag(countryIcon, countryId);
        }
    }


    /// <summary>
    /// The battle atlas is looked up once and cached in mDynamicAtlas. The sprite changes only when
    /// the atlas, the sprite and the combat record all exist; it then shows the head picture for
    /// the hero's heroSkin_id.
    /// </summary>
    void SetIcon(UISprite sp, int charID)
    {
        CombatCharInfo combatChar = TSingleton<CombatDataRemoteManager>.GetInstance().GetCombatChar(charID);

        if (null == mDynamicAtlas)
        {
            mDynamicAtlas = TSingleton<DynamicAtlas>.GetInstance().GetAtlas(UIPrefabManager.UIDefine["BattleDynamicAtlas"]);
        }

        if (null != mDynamicAtlas && sp && combatChar != null)
        {
            sp.atlas = mDynamicAtlas;
            sp.spriteName = HeroPictureManager.GetSkinHeadName(combatChar.combatHero.heroSkin_id);
        }
    }

    /// <summary>
    /// Uses the same split as the country flag: the local player's frame comes from UserData's
    /// UsingHeadFrame, and other players' frames come from their combat record. The value is 0 when
    /// no record exists.
    /// </summary>
    void SetCharHeadFrame(UITexture tex, int charID)
    {
        if (tex)
        {
            int headFrame = 0;

            if (charID == TSingleton<UserData>.GetInstance().charId)
            {
                headFrame = TSingleton<UserData>.GetInstance().ShapeFrameData.UsingHeadFrame.Value;
            }
            else
            { 
                CombatCharInfo combatChar = TSingleton<CombatDataRemoteManager>.GetInstance().GetCombatChar(charID);
                if (combatChar != null)
                {
                    headFrame = combatChar.HeadFrame;
                }
            }
            tex.mainTexture = TextureResMgr.Instance.GetShapeFrameTex(headFrame);
        }
    }

    void SetContent(UILabel lb, string content)
    {
        if (lb)
        {
            lb.text = content;
        }
    }
    #endregion

    #region Coroutines

    /// <summary>
    /// Hides the given slot after the delay. The check skips an object that was destroyed while
    /// waiting.
    /// </summary>
    System.Collections.IEnumerator DelayHide(float time, GameObject obj)
    {
        yield return new WaitForSeconds(time);
        if (obj)
        {
            obj.SetActive(false);
        }
    }

    /// <summary>
    /// Waits, then refreshes the given slot's transform through UIHelper.FreshUI, unless the object
    /// was destroyed in the meantime.
    /// </summary>
    private System.Collections.IEnumerator DelayFreshUI(float time, GameObject obj)
    {
        yield return new WaitForSeconds(time);

        if (obj)
        {
            UIHelper.FreshUI(obj.transform);
        }
    }
    #endregion
}
