/*
 * Drives one player slot of a ban-and-pick screen. On Start the item reads its team and slot from
 * its parent's name and builds its own state manager. It then subscribes to the shared model's
 * global phase changes and to three swap-result UI events, and OnDisable removes these
 * subscriptions again. Phase changes become item states held by BanPlayerItemStateMgr, whose state
 * objects toggle the item's highlight, ban and select markers through a back-reference. When the
 * phase reaches FinishSelect with swapping enabled, the item offers a hero-swap button; clicks and
 * replies raise swap events through the shared swapHeroParam, and incoming notifications show or
 * hide prompts, refresh the head icon and re-enable the button later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using selneRo;
using selneRo.GameLogic.GameHallLogic.SelectHero;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.GameLogic.Helper;
using selneRo.GameLogic.UILogic;
using EUILogicEvent = selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// The public object fields are read and toggled directly by the state classes below through
    /// their mContext reference. They are either wired in the inspector or replaced in Awake.
    /// </summary>
    public class BanPlayerItem : MonoBehaviour
    {
        public UILabel lbPlayerName;
        public UITexture texHeadIcon;
        public UITexture texHeadFrame;
        public GameObject objEffectRoot;
        public GameObject objOperatorHighlight;
        public GameObject objBlueFrame;
        public GameObject objRedFrame;
        public GameObject objInBan;
        public GameObject objInSelect;

        public UISprite countryIcon;

        /// <summary>
        /// Private and filled only from XDataBanPlayerItem in Awake; the voice mic callback in
        /// InitEvent hands it back when asked for this slot's player.
        /// </summary>
        UISprite mMicStatusIcon;

        public GameObject objCorpsIcon;

        public GameObject objBanBuleEffect;
        public GameObject objBanRedEffect;
        public GameObject objSelBuleEffect;
        public GameObject objSelRedEffect;

        public GameObject objSwapHeroTips;
        public GameObject objRefuseSwapTips;
        /// <summary>
        /// teamType and slotPosition are overwritten in Start from the parent's name and together
        /// form the key for looking up this slot's player in the model.
        /// </summary>
        public TeamType teamType;
        public int slotPosition;
        /// <summary>
        /// Shared by every item: the first item to wake with a head texture stores its initial
        /// texture here, and later items find it already set and leave it alone.
        /// </summary>
        public static Texture DefaultIcon;

        GameObject objSwapButton;
        /// <summary>
        /// Set at the end of Start. Unity calls OnEnable before Start the first time, so this flag
        /// keeps that first enable from subscribing a second time alongside Start.
        /// </summary>
        bool mStart;
        private BanPlayerItemStateMgr mStateMgr;
        /// <summary>
        /// This slot's player. It is filled by DelayInit and SwapButtonState and stays null until
        /// one of them runs.
        /// </summary>
        private BanPlayerInfo playerInfo;
        /// <summary>
        /// The local player's own info. It is set only in SwapButtonState, and
        /// NotifyApplySwapHeroResult reads it when building the waiting prompt.
        /// </summary>
        private BanPlayerInfo selfPlayerInfo;
        /// <summary>
        /// The requester whose swap request this item is currently prompting about; the agree and
        /// refuse callbacks read its char id.
        /// </summary>
        private BanPlayerInfo applyPlayerInfo;
        private float applySwapTime;
        /// <summary>
        /// One instance is reused for every swap event this item raises. dealCharID is primed by
        /// SwapButtonState and NotifyApplySwapHeroResult, and swapType is rewritten before each
        /// send.
        /// </summary>
        private stSwapHeroInfoParam swapHeroParam = new stSwapHeroInfoParam();

        /// <summary>
        /// Set by SwapButtonClick and cleared by DelplayFreshButtonState two seconds after a swap
        /// result.
        /// </summary>
        private bool swapAlreadyApply;

        private SwapHeroTipsPanel mSwapHeroTips;
        private RefuseSwapTips mRefuseSwap;

        public GameObject objChatMessageItem;

        private ChatMessageItem mChatMessageItem;

        void Awake()
        {
            // When an XDataBanPlayerItem is attached, its values replace every listed reference,
            // including the enabled flag. objSwapButton is not among them and is looked up by path
            // in InitComponent.
            XDataBanPlayerItem d = gameObject.GetComponent<XDataBanPlayerItem>();
            if (d != null)
            {
                enabled = d.enabled;
                lbPlayerName = d.lbPlayerName;
                texHeadIcon = d.texHeadIcon;
                texHeadFrame = d.texHeadFrame;
                objEffectRoot = d.objEffectRoot;
                objOperatorHighlight = d.objOperatorHighlight;
                objBlueFrame = d.objBlueFrame;
                objRedFrame = d.objRedFrame;
                objInBan = d.objInBan;
                objInSelect = d.objInSelect;
                countryIcon = d.countryIcon;
                objCorpsIcon = d.objCorpsIcon;
                objBanBuleEffect = d.objBanBuleEffect;
                objBanRedEffect = d.objBanRedEffect;
                objSelBuleEffect = d.objSelBuleEffect;
                objSelRedEffect = d.objSelRedEffect;
                objRefuseSwapTips = d.objRefuseSwapTips;
                objSwapHeroTips = d.objSwapHeroTips;
                objChatMessageItem = d.objChatMessageItem;
                mMicStatusIcon = d.micStatusIcon;
            }
            if (null == DefaultIcon && texHeadIcon != null)
            {
                DefaultIcon = texHeadIcon.mainTexture;
            }
        }

        void Start()
        {
            // Without a parent, the inspector values of teamType and slotPosition stay in effect.
            // Renaming the parent slot objects changes which player this item shows.
            Transform tParent = transform.parent;
            if (tParent != null)
            {
                teamType = SelectHeroHelper.GetUIPlayerItemTeamType(tParent.name);
                slotPosition = SelectHeroHelper.GetUIPlayerItemPosition(tParent.name);
            }

            // Only the frame matching the team is shown. All four effects start hidden, and only
            // the state classes turn them on later.
            if(objBlueFrame)
                objBlueFrame.SetActive(GameLogic.GameHallLogic.SelectHero.TeamType.Blue == teamType);
            if(objRedFrame)
                objRedFrame.SetActive(GameLogic.GameHallLogic.SelectHero.TeamType.Red == teamType);
            if(objBanBuleEffect)
                objBanBuleEffect.SetActive(false);
            if(objBanRedEffect)
                objBanRedEffect.SetActive(false);
            if(objSelBuleEffect)
                objSelBuleEffect.SetActive(false);
            if(objSelRedEffect)
                objSelRedEffect.SetActive(false);

            // The manager must exist before InitEvent subscribes, because OnBanGlobalStateChanged
            // calls it.
            mStateMgr = new BanPlayerItemStateMgr(this);
            InitEvent();
            InitComponent();
            mStart = true;
        }

        void OnEnable()
        {
            if (mStart)
            {
                InitEvent();
                InitComponent();
            }
        }

        /// <summary>
        /// Every subscription made here is undone in RemoveEvent, which OnDisable calls, so each
        /// enable and disable cycle subscribes exactly once.
        /// </summary>
        void InitEvent()
        {
            
               
           GameLogic.GameHallLogic.SelectHero.BanSelHeroModel banTeamsInfo = GameLogic.GameHallLogic.SelectHero.BanSelHeroModel.GetInstance();
           banTeamsInfo.GetStateMgr().AddGlobalStateListener(OnBanGlobalStateChanged);
           Debug.Log("UserData.GetInstance().SwapHeroEnable  + InitEvent");

            UILogicManager.GetInstance().AddEventListener(EUILogicEvent.NOTIFY_SWAP_HERO_RESULT, NotifySwapHeroResult);
            UILogicManager.GetInstance().AddEventListener(EUILogicEvent.NOTIFY_APPLY_SWAP_HERO_RESULT, NotifyApplySwapHeroResult);
            UILogicManager.GetInstance().AddEventListener(EUILogicEvent.NOTIFY_DEAL_SWAP_HERO_RESULT, NotifyDealSwapHeroResult);
           
            
            // The mic callback is registered only when voice is initialised, voice is switched on,
            // and playerInfo is known. On the first Start, playerInfo is still null because
            // DelayInit fills it a frame later, so registration happens only on later enables.
            if ((Voice.VoiceMgr.HasInited) && (UserData.GetInstance().YuYinOpen))
            {
                if (playerInfo != null)
                {
                    // The key is this player's char id as a string; appending string.Empty leaves
                    // it unchanged. The callback returns this item's mic icon only for a matching
                    // id and returns null for every other id.
                    Voice.VoiceMgr.GetInstance().RegisterMicEvent(playerInfo.PlayerCharID.ToString() + string.Empty, (string userid) =>
                    {
                        Debug.Log("VoiceMgr.OnItemMicEventCallback() userid" + userid);
                        if (userid != null && playerInfo != null && userid.Equals(playerInfo.PlayerCharID.ToString() + string.Empty))
                        {
                            return mMicStatusIcon;
                        }
                        return null;
                    });
                }
            }
        }

        void RemoveEvent()
        {

            GameLogic.GameHallLogic.SelectHero.BanSelHeroModel banTeamsInfo = GameLogic.GameHallLogic.SelectHero.BanSelHeroModel.GetInstance();
            banTeamsInfo.GetStateMgr().RemoveGlobalStateListener(OnBanGlobalStateChanged);

            UILogicManager.GetInstance().RemoveEventListener(EUILogicEvent.NOTIFY_SWAP_HERO_RESULT, NotifySwapHeroResult);
            UILogicManager.GetInstance().RemoveEventListener(EUILogicEvent.NOTIFY_APPLY_SWAP_HERO_RESULT, NotifyApplySwapHeroResult);
            UILogicManager.GetInstance().RemoveEventListener(EUILogicEvent.NOTIFY_DEAL_SWAP_HERO_RESULT, NotifyDealSwapHeroResult);
        }

        /// <summary>
        /// Maps the model's global phase to an item state. ChangeState ignores a request for the
        /// current state, so repeated notifications of the same phase do nothing.
        /// </summary>
        void OnBanGlobalStateChanged(BanGlobalState curState, BanGlobalState lastState)
        {
            // Selecting is outside the else-if chain below, so it only resets the item to None.
            // Phases not named here leave the item state unchanged.
            if (curState == BanGlobalState.Selecting)
            {
                mStateMgr.ChangeState(BPI_StateType.None);
            }

            if (curState == BanGlobalState.SelectingBan)
            {
                mStateMgr.ChangeState(BPI_StateType.BanState);
            }
            else if (curState == BanGlobalState.SelectingHero)
            {
                mStateMgr.ChangeState(BPI_StateType.SelectState);
            }
            else if (curState == BanGlobalState.FinishSelect)
            {
                mStateMgr.ChangeState(BPI_StateType.Finish);

                // The swap button is evaluated only once selection has finished and swapping is
                // enabled; the chat bubble is hidden at that point either way.
                if (UserData.GetInstance().SwapHeroEnable)
                {
                    SwapButtonState();
                }
                if (objChatMessageItem)
                {
                    objChatMessageItem.SetActive(false);
                }


            }
        }

        void OnDisable()
        {
            RemoveEvent();
        }

        /// <summary>
        /// Everything here, including DelayInit, depends on the child at "ScaleRoot/swap". Without
        /// that child, playerInfo stays null until SwapButtonState fills it.
        /// </summary>
        void InitComponent()
        {
            Transform swapTransform = transform.FindChild("ScaleRoot/swap");
            if (swapTransform != null)
            {
                objSwapButton = swapTransform.gameObject;
                if (objSwapButton)
                {
                    // Assigning onClick replaces the previous handler, so re-running this method
                    // on each enable does not stack click handlers.
                    UIEventListener.Get(objSwapButton).onClick = SwapButtonClick;
                }
                    

                if(objSwapButton)
                    objSwapButton.SetActive(false);

                // A tip object whose component is not cached yet is switched on and then off just
                // below, so both tip objects always end up inactive.
                if (mSwapHeroTips == null && objSwapHeroTips)
                    objSwapHeroTips.SetActive(true);

                if (mRefuseSwap == null && objRefuseSwapTips)
                    objRefuseSwapTips.SetActive(true);

                if (objSwapHeroTips)
                    objSwapHeroTips.SetActive(false);

                if (objRefuseSwapTips)
                    objRefuseSwapTips.SetActive(false);
                // The coroutine is started by name; each call starts a fresh instance that runs at
                // the end of the frame.
                StartCoroutine("DelayInit");
            }
        }

        /// <summary>
        /// Waits until the end of the frame, then caches the tip and chat components and reads this
        /// slot's player from the model. It passes that player to the chat item.
        /// </summary>
        IEnumerator DelayInit()
        {
            yield return new WaitForEndOfFrame();
            if (objSwapHeroTips)
                mSwapHeroTips = objSwapHeroTips.GetComponent<SwapHeroTipsPanel>();
            if (objRefuseSwapTips)
                mRefuseSwap = objRefuseSwapTips.GetComponent<RefuseSwapTips>();
            if(objChatMessageItem)
                mChatMessageItem = objChatMessageItem.GetComponent<ChatMessageItem>();

            playerInfo = GetContextPlayerInfo();

            if (mChatMessageItem)
            {
                mChatMessageItem.SetPlayerInfo(playerInfo);
            }
        }



        /// <summary>
        /// Sends a swap request to whoever SwapButtonState last stored as dealCharID. It clears the
        /// selected-hero id beforehand and dims the button so the request cannot be sent twice.
        /// </summary>
        void SwapButtonClick(GameObject go)
        {
            BanPlayerSelectInfo.mPlayerSelectHeroId = 0;
            swapHeroParam.swapType = (int)ENUM_SwapType.SwapRequest;
            UILogicManager.GetInstance().RaiseUIEvent(EUILogicEvent.EVENT_OnSWAP, swapHeroParam);
            swapAlreadyApply = true;

           
            SwapButtonShowState(false);
        }

        /// <summary>
        /// Passed as the second callback of the waiting prompt in NotifyApplySwapHeroResult. It
        /// sends SwapCancel reusing the dealCharID stored for the pending request.
        /// </summary>
        void CancelButtonClick()
        {
            if (mSwapHeroTips)
            {
                mSwapHeroTips.Hide();
            }
                
            swapHeroParam.swapType = (int)ENUM_SwapType.SwapCancel;
            UILogicManager.GetInstance().RaiseUIEvent(EUILogicEvent.EVENT_OnSWAP, swapHeroParam);
        }

        /// <summary>
        /// swapType is written before the null check. Without a pending requester nothing is raised
        /// and the prompt stays open. On success, the selected-hero id becomes the requester's
        /// hero.
        /// </summary>
        void AgreeSwapCallBack()
        {
            swapHeroParam.swapType = (int)ENUM_SwapType.SwapAgreen;
            if(applyPlayerInfo == null)
                return;

            swapHeroParam.applyCharID = applyPlayerInfo.PlayerCharID;
            UILogicManager.GetInstance().RaiseUIEvent(EUILogicEvent.EVENT_ResultOnSWAP, swapHeroParam);

            BanPlayerSelectInfo.mPlayerSelectHeroId = applyPlayerInfo.SelectHeroID;

            if (mSwapHeroTips)
            {
                mSwapHeroTips.Hide();
            }
                
        }

        /// <summary>
        /// Mirrors AgreeSwapCallBack with SwapRefuse, but leaves the selected-hero id untouched.
        /// </summary>
        void RefuseSwapCallBack()
        {
            swapHeroParam.swapType = (int)ENUM_SwapType.SwapRefuse;
            if(applyPlayerInfo == null)
                return;
            swapHeroParam.applyCharID = applyPlayerInfo.PlayerCharID;
            UILogicManager.GetInstance().RaiseUIEvent(EUILogicEvent.EVENT_ResultOnSWAP, swapHeroParam);
            if (mSwapHeroTips)
            {
                mSwapHeroTips.Hide();
            }
        }

        /// <summary>
        /// Looks up the player occupying this item's team and slot in the shared model, or gets
        /// whatever the model returns when the slot is empty.
        /// </summary>
        BanPlayerInfo GetContextPlayerInfo()
        {
            return GameLogic.GameHallLogic.SelectHero.BanSelHeroModel.GetInstance().GetSelectInfo().GetPlayerInfo(teamType, slotPosition);
        }

        /// <summary>
        /// Each early return leaves the button in its current state, which is hidden from
        /// InitComponent. The button can only appear for a teammate other than the local player,
        /// and only when the local player's info is known. For example, a Red item viewed by a Blue
        /// player returns at the team check.
        /// </summary>
        void SwapButtonState()
        {
            playerInfo = GetContextPlayerInfo();
            selfPlayerInfo = GameLogic.GameHallLogic.SelectHero.BanSelHeroModel.GetInstance().GetSelectInfo().GetSelfInfo();
            if (playerInfo == null)
                return;

            if (playerInfo.PlayerCharID == UserData.GetInstance().charId)
                return;

            if (selfPlayerInfo == null)
                return;

            if (playerInfo.PlayerCharID == selfPlayerInfo.PlayerCharID)
                return;

            if(playerInfo.teamType != selfPlayerInfo.teamType)
                return;
            // HaveSameHero decides visibility, and a special match forces the button on regardless
            // of the result.
            bool canSwap = GameLogic.GameHallLogic.SelectHero.BanSelHeroModel.GetInstance().GetSelectInfo()
                .HaveSameHero(playerInfo.PlayerCharID, selfPlayerInfo.SelectHeroID, playerInfo.SelectHeroID);

            Debug.Log("UserData.GetInstance().SwapHeroEnable  + haveSamehero    " + canSwap);

            if (SpecialMatchHelper.SpcialMatch)
            {
                canSwap = true;
            }

            if (objSwapButton)
                objSwapButton.SetActive(canSwap);

            // Primes the shared parameter so that a later click requests a swap with this slot's
            // player.
            swapHeroParam.dealCharID = playerInfo.PlayerCharID;
            swapHeroParam.swapType = (int)ENUM_SwapType.SwapRequest;
           
        }

        /// <summary>
        /// Raised for every item, so each item filters by its own player. The Request, Agree and
        /// Refuse branches act on parties of the swap. Any other type hides the prompt for the two
        /// parties and re-enables buttons after a delay.
        /// </summary>
        void NotifySwapHeroResult(object param)
        {
            stSwapHeroInfoParam data = (stSwapHeroInfoParam)param;

            BanPlayerInfo applyInfo = GameLogic.GameHallLogic.SelectHero.BanSelHeroModel.GetInstance().GetSelectInfo().GetPlayerInfo(data.applyCharID);
            BanPlayerInfo dealInfo = GameLogic.GameHallLogic.SelectHero.BanSelHeroModel.GetInstance().GetSelectInfo().GetPlayerInfo(data.dealCharID);

            if (ENUM_SwapType.SwapRequest == (ENUM_SwapType)data.swapType)
            {
                if (playerInfo == null)
                    return;

                // Either party's item dims its button while the request is pending.
                if (playerInfo.PlayerCharID == data.dealCharID
                    || playerInfo.PlayerCharID == data.applyCharID)
                {
                    SwapButtonShowState(false);
                }

                // Only the item of the local player, when that player is the one asked, shows the
                // agree-or-refuse prompt and remembers the requester for the callbacks.
                if (data.dealCharID == playerInfo.PlayerCharID
                    && playerInfo.PlayerCharID == UserData.GetInstance().charId)
                {
                    if(mRefuseSwap)
                        mRefuseSwap.Hide();

                    if (mSwapHeroTips)
                    {
                        mSwapHeroTips.Show(applyInfo.SelectHeroID, dealInfo.SelectHeroID, 10,
                            AgreeSwapCallBack, RefuseSwapCallBack);

                    }

                    applyPlayerInfo = applyInfo;
                }
                    

            }
            else if (ENUM_SwapType.SwapAgreen == (ENUM_SwapType)data.swapType)
            {
                // After an agreed swap, every item reloads its head icon, the two parties close
                // their prompt, and buttons are re-evaluated two seconds later.
                StartCoroutine("DelplayFreshIcon");

                if (data.applyCharID == UserData.GetInstance().charId ||
                    data.dealCharID == UserData.GetInstance().charId)
                {
                    if (mSwapHeroTips)
                    {
                        mSwapHeroTips.Hide();
                    }

                }
                
                StartCoroutine("DelplayFreshButtonState");

            }
            else if (ENUM_SwapType.SwapRefuse == (ENUM_SwapType)data.swapType)
            {
                // On the local player's own item when that player is the deal side, the prompt is
                // closed and the refuse tips are shown. The tips use UI strings 901 and 902, and
                // 902 is formatted with the requester's character name. Every other item just
                // refreshes its button later.
                if (playerInfo != null && data.dealCharID == playerInfo.PlayerCharID 
                    && data.dealCharID == UserData.GetInstance().charId)
                {
                    if (mSwapHeroTips)
                    {
                        mSwapHeroTips.Hide();
                    }
                        
                    CombatCharInfo combatCharInfo = CombatDataRemoteManager.GetInstance().GetCombatChar(data.applyCharID);

                    string title = UIStringHelper.GetUIStringInfo(901); 
                    string content = string.Format(UIStringHelper.GetUIStringInfo(902), combatCharInfo.charName);


                    if (mRefuseSwap)
                        mRefuseSwap.Show(title, content);
                }
                else
                {
                    StartCoroutine("DelplayFreshButtonState");
                }
            }
            else
            {
                if (data.applyCharID == UserData.GetInstance().charId ||
                    data.dealCharID == UserData.GetInstance().charId)
                {
                    if (mSwapHeroTips)
                    {
                        mSwapHeroTips.Hide();
                    }

                }
                StartCoroutine("DelplayFreshButtonState");
                
            }

        }

        /// <summary>
        /// Every item schedules a button refresh. An agreed swap additionally reloads the head
        /// icon.
        /// </summary>
        void NotifyDealSwapHeroResult(object param)
        {
            stSwapHeroInfoParam data = (stSwapHeroInfoParam)param;



            StartCoroutine("DelplayFreshButtonState");

            if (ENUM_SwapType.SwapAgreen == (ENUM_SwapType)data.swapType)
            {
                StartCoroutine("DelplayFreshIcon");
                
            }
        }

        /// <summary>
        /// Result for the requesting side. A Request dims every item's button. On the local
        /// player's own item, it shows a waiting prompt with the player's own hero and the target's
        /// hero, with no agree callback and CancelButtonClick as the second one.
        /// </summary>
        void NotifyApplySwapHeroResult(object param)
        {
            stSwapHeroInfoParam applyResult = (stSwapHeroInfoParam)param;

            if (ENUM_SwapType.SwapRequest == (ENUM_SwapType)applyResult.swapType)
            {
                SwapButtonShowState(false);
                if (playerInfo != null && playerInfo.PlayerCharID == UserData.GetInstance().charId)
                {
                    if(mRefuseSwap)
                        mRefuseSwap.Hide();

                    BanPlayerInfo dealInfo = GameLogic.GameHallLogic.SelectHero.BanSelHeroModel.GetInstance().GetSelectInfo().GetPlayerInfo(applyResult.dealCharID);
                    swapHeroParam.dealCharID = dealInfo.PlayerCharID;

                    if (mSwapHeroTips)
                    {
                        mSwapHeroTips.Show(selfPlayerInfo.SelectHeroID, dealInfo.SelectHeroID, 10, null,
                      CancelButtonClick);

                    }
                }
                
            }
            else if (ENUM_SwapType.SwapCancel == (ENUM_SwapType)applyResult.swapType)
            {
                // After a cancel, every item re-enables its button except the item of the player
                // who had been asked.
                if (playerInfo != null && playerInfo.PlayerCharID != applyResult.dealCharID)
                {
                    SwapButtonShowState(true);
                }
                  
            }
        }

        /// <summary>
        /// Waits until the end of the frame, then loads the current hero's head texture. The loader
        /// calls back later, so the callback checks that the texture widget still exists.
        /// </summary>
        IEnumerator DelplayFreshIcon()
        {
            yield return new WaitForEndOfFrame();
            if (playerInfo == null)
                yield break;

            int tmpHeroID = playerInfo.SelectHeroID;
            HeroPictureManager.Instance.GetHeroHeadTexture2(tmpHeroID, (Texture2D tex) =>
            {
                if (this.texHeadIcon != null)
                {
                    this.texHeadIcon.mainTexture = tex;
                }
            });
        }

        /// <summary>
        /// Two seconds after a swap result, it re-evaluates the button and clears the applied flag.
        /// Starting it several times runs several independent instances.
        /// </summary>
        IEnumerator DelplayFreshButtonState()
        {

            yield return new WaitForSeconds(2.0f);

            SwapButtonShowState(true);

            swapAlreadyApply = false;
        }

        /// <summary>
        /// Works in two steps. First, when active and both players are known, it recomputes
        /// visibility the same way as SwapButtonState. Then, if the button is shown, it makes the
        /// button clickable with full alpha or dims it to half alpha with its collider off.
        /// </summary>
        void SwapButtonShowState(bool active)
        {
            if(objSwapButton == null)
                return;

            if (playerInfo != null && selfPlayerInfo != null)
            {
                if (active)
                {
                    bool canSwap = GameLogic.GameHallLogic.SelectHero.BanSelHeroModel.GetInstance().GetSelectInfo()
                       .HaveSameHero(playerInfo.PlayerCharID, selfPlayerInfo.SelectHeroID, playerInfo.SelectHeroID);

                    // The special-match override here also checks teams, because this path lacks
                    // the early team check of SwapButtonState.
                    if (SpecialMatchHelper.SpcialMatch && playerInfo.teamType == selfPlayerInfo.teamType)
                    {
                        canSwap = true;
                    }

                    objSwapButton.SetActive(canSwap);
                }
            }

            if(!objSwapButton.activeSelf)
                return;
            BoxCollider boxCollider = objSwapButton.GetComponent<BoxCollider>();
            UISprite btnSprite = objSwapButton.GetComponent<UISprite>();

            // A player already listed in BanSelHeroPanel.applySwapHeroID forces the dimmed look.
            // For example, with active true, canSwap true and this player in the list, the button
            // stays visible with its collider off and alpha 0.5.
            for(int i = 0 ; active && i < BanSelHeroPanel.applySwapHeroID.Count ; ++i)
            {
                if (BanSelHeroPanel.applySwapHeroID[i] == playerInfo.PlayerCharID)
                {
                    active = false;
                    break;
                }
            }

            if (active)
            {
                if(boxCollider)
                    boxCollider.enabled = true;
                if(btnSprite)
                    btnSprite.alpha = 1.0f; 

            }
            else
            {
                if (boxCollider)
                    boxCollider.enabled = false;
                if (btnSprite)
                    btnSprite.alpha = 0.5f;
            }
        }
    }

    /// <summary>
    /// Owns one state object per item state type, each created on first use, cached, and handed the
    /// owning item as context.
    /// </summary>
    class BanPlayerItemStateMgr
    {
        BanPlayerItemBaseState mCurrentState;
        protected BanPlayerItem mContext;


        /// <summary>
        /// Starts at None and is updated after every successful transition.
        /// </summary>
        cybeZo.TSimpleNotifier<BPI_StateType> mCurrentStateNotifier = new cybeZo.TSimpleNotifier<BPI_StateType>(BPI_StateType.None);
        Dictionary<BPI_StateType, BanPlayerItemBaseState> mAllStates = new Dictionary<BPI_StateType, BanPlayerItemBaseState>();
        public BanPlayerItemStateMgr(BanPlayerItem context)
        {
            mContext = context;
        }

        public BPI_StateType CurrentState
        {
            get { return mCurrentState != null ? mCurrentState.StateType : BPI_StateType.None; }
        }

        public cybeZo.TSimpleNotifier<BPI_StateType> CurrentStateNotifier
        {
            get { return mCurrentStateNotifier; }
        }

        public void Dispose()
        {

        }

        /// <summary>
        /// Returns false when already in the requested state or when the type is unknown.
        /// CurrentState reports None before any state is set, so a first ChangeState(None) returns
        /// false and never runs BPI_NoneState.OnEnter.
        /// </summary>
        public bool ChangeState(BPI_StateType nextStateType)
        {
            if (CurrentState == nextStateType)
                return false;

            BanPlayerItemBaseState nextState = _GetState(nextStateType);
            if (nextState == null)
                return false;

            // The old state exits first, told the next type. The new state enters while
            // CurrentState still reports the old type, and only then are the current state and the
            // notifier updated.
            if (mCurrentState != null)
            {
                mCurrentState.OnExit(nextState.StateType);
            }

            nextState.OnEnter(CurrentState);

            mCurrentState = nextState;
            CurrentStateNotifier.Value = nextState.StateType;
            return true;
        }

        /// <summary>
        /// Types without a case return null and are not cached, so ChangeState rejects them.
        /// </summary>
        BanPlayerItemBaseState _GetState(BPI_StateType stateType)
        {
            if (mAllStates.ContainsKey(stateType))
                return mAllStates[stateType];

            BanPlayerItemBaseState state = null;
            switch (stateType)
            {
                case BPI_StateType.None:
                    {
                        state = new BPI_NoneState();
                    }
                    break;

                case BPI_StateType.BanState:
                    {
                        state = new BPI_BanState();
                    }
                    break;

                case BPI_StateType.SelectState:
                    {
                        state = new BPI_SelectState();
                    }
                    break;

                case BPI_StateType.Finish:
                    {
                        state = new BPI_FinishState();
                    }
                    break;
            }

            if (state != null)
            {
                state.SetContext(mContext);
                mAllStates.Add(stateType, state);
            }

            return state;
        }
    }

    /// <summary>
    /// Base for the item states. Its helpers toggle objects on the owning item and do nothing when
    /// the context or the object is missing.
    /// </summary>
    internal abstract class BanPlayerItemBaseState
    {
        public abstract BPI_StateType StateType { get; }
        public void SetContext(BanPlayerItem context)
        {
            mContext = context;
        }

        public abstract void OnEnter(BPI_StateType lastState);

        public abstract void OnExit(BPI_StateType nextState);

        protected BanPlayerInfo GetContextPlayerInfo()
        {
            if(mContext != null)
                return GameLogic.GameHallLogic.SelectHero.BanSelHeroModel.GetInstance().GetSelectInfo().GetPlayerInfo(mContext.teamType, mContext.slotPosition);

            return null;
        }


        protected void ShowHighlight(bool show)
        {
            if (mContext != null && mContext.objOperatorHighlight)
            {
                mContext.objOperatorHighlight.SetActive(show);
            }
        }

        /// <summary>
        /// The ban marker is always toggled. The team-coloured effect is toggled only in SinglePlay
        /// mode and only when both effect objects exist; a team other than Blue or Red changes
        /// neither effect.
        /// </summary>
        protected void _ShowInBan(bool show)
        {

            if (mContext != null && mContext.objInBan)
            {
                mContext.objInBan.SetActive(show);
            }

                
            if (cybeZo.TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.SinglePlay)
            {
                if (mContext == null || mContext.objBanBuleEffect == null || mContext.objBanRedEffect == null)
                {
                    return;
                }

                if (mContext.teamType == GameLogic.GameHallLogic.SelectHero.TeamType.Blue)
                {
                    mContext.objBanBuleEffect.SetActive(show);
                }
                else if (mContext.teamType == GameLogic.GameHallLogic.SelectHero.TeamType.Red)
                {

                    mContext.objBanRedEffect.SetActive(show);
                }
            }
            
        }

        /// <summary>
        /// The select marker follows the same rules as _ShowInBan, applied to the select effects.
        /// </summary>
        protected void _ShowInSelect(bool show)
        {
            if (mContext != null && mContext.objInSelect)
            {
                mContext.objInSelect.SetActive(show);
            }

            if (cybeZo.TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.SinglePlay)
            {
                if (mContext == null || mContext.objSelBuleEffect == null || mContext.objSelRedEffect == null)
                    return;
                if (mContext.teamType == GameLogic.GameHallLogic.SelectHero.TeamType.Blue)
                {
                    mContext.objSelBuleEffect.SetActive(show);
                }
                else if (mContext.teamType == GameLogic.GameHallLogic.SelectHero.TeamType.Red)
                {
                    mContext.objSelRedEffect.SetActive(show);
                }
            }
        }

        /// <summary>
        /// Tints the head icon grey while gray is true and restores white otherwise.
        /// </summary>
        protected void ShowItemGray(bool gray)
        {
            if (mContext != null && mContext.texHeadIcon)
                mContext.texHeadIcon.color = !gray ? Color.white : Color.gray;
        }

        /// <summary>
        /// Assigned by BanPlayerItemStateMgr through SetContext right after each state is created.
        /// </summary>
        protected BanPlayerItem mContext;
    }

    /// <summary>
    /// Clears the highlight and both markers with their team effects on entry. Leaving this state
    /// changes nothing.
    /// </summary>
    class BPI_NoneState : BanPlayerItemBaseState
    {
        public override BPI_StateType StateType { get { return BPI_StateType.None; } }
        public override void OnEnter(BPI_StateType lastState)
        {
            ShowHighlight( false);
            _ShowInBan(false);
            _ShowInSelect(false);
        }

        public override void OnExit(BPI_StateType nextState)
        {

        }
    }
}
