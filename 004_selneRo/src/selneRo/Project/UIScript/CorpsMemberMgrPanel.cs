/*
 * Shows one member of the player's own corps in a popup and lets the viewer promote, demote or
 * kick that member. Show takes a character ID and server ID, looks the member up in CorpsSystem's
 * myCorpsInfo, and fills the name, icon, frame, honor, status and country widgets. It then dims or
 * enables the up and down buttons from the member's status and the viewer's own rank. Each button
 * opens a confirmation dialog whose OK callback sends a request through CorpsSystem, and the panel
 * hides itself when the modify or kick result event arrives. Hiding plays an exit animation in a
 * coroutine before the base hide, and Escape acts as the return button while ThirdPtfMgr reports
 * back-key support for this instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using selneRo;
using cybeZo;
using selneRo.DataManager.HonorData;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.RemoteScript;
using selneRo.Project;
using selneRo.Project.Helper;

namespace selneRo.Project.UIScript
{
    public class CorpsMemberMgrPanel:NGUIBasePanel
    {
        /// <summary>
        /// Widgets copied from XDataCorpsMemberMgrPanel in Awake; each stays null when that
        /// component is missing, so every use below checks it first.
        /// </summary>
        private UITexture mIconTex;
        private UITexture mHeadFrameTex;
        private UILabel mNameLabel;
        private UILabel mStatusLabel;
        private UISprite countryIcon;
        private Transform mHonorTrans;
        /// <summary>
        /// Found by child path in InitComponent; ShowButtonState sets the up and down widgets'
        /// alpha to 1 or disableAlpha.
        /// </summary>
        private UIWidget mUpWgt;
        private UIWidget mDownWgt;
		private UIWidget mKickWgt;
        private UILabel mUpgradeLabel;

        private HonorInfoManager mHonorMgr;
        /// <summary>
        /// Member and corps currently shown, set by InitShow; they keep their previous values when
        /// a later lookup finds nothing.
        /// </summary>
        private CorpsMemberInfo mMemberInfo;
        private CorpsInfo mCorpsInfo;
        
        private UIButtonAnimation buttonUpAnimation;
        private UIButtonAnimation buttonDownAnimation;
        private UIButtonAnimation buttonOutAnimation;
        /// <summary>
        /// Alpha given to the up and down buttons when the viewer's rank does not allow the action;
        /// their UIButtonAnimation is disabled at the same time.
        /// </summary>
        public readonly float disableAlpha = 0.3f;
        /// <summary>
        /// Legacy Animation on the "Animation" child; when it is null, Hide runs base.Hide at once
        /// without an exit clip.
        /// </summary>
        private Animation mAnimation;
		
		/// <summary>
		/// Clip names looked up on mAnimation; PlayHideAnimation reads the exit clip's length to
		/// know how long to wait.
		/// </summary>
		private string mEnterAnim = "PromptAnimation";
		private string mExitAnim = "PromptBackAnimation";

        /// <summary>
        /// Target of the promote, demote and kick requests. charID is set only when InitShow finds
        /// the member, while serverID is always taken from Show.
        /// </summary>
        public int charID { get; private set; }
        public int serverID { get; private set; }

        protected override void Awake()
        {
            // Serialized references are copied before base.Awake runs, so they are in place for
            // the base class setup.
            XDataCorpsMemberMgrPanel mData = GetComponent<XDataCorpsMemberMgrPanel>();
            if (mData != null)
            {
                this.enabled = mData.enabled;
                this.mIconTex = mData.icon;
                this.mHeadFrameTex = mData.headFrame;
                this.mNameLabel = mData.name;
                this.mStatusLabel = mData.status;
                this.countryIcon = mData.countryIcon;
            }
            base.Awake();
        }

        public void Show(int charId, int serverId)
        {
            base.Show();
            // Registers this instance for back-key handling; Hide undoes it with ResetKeyCheck,
            // and Update polls IsSupportKeyBack to route Escape here.
            ThirdPtfMgr.Instance.SetCheckKeyBack(base.GetInstanceID(), gameObject.name);
            // The stored serverID, not the member record's own serverID, is what the promote,
            // demote and kick requests send.
            this.serverID = serverId;
            InitShow(charId);
        }

        public override bool Hide()
        {
            ThirdPtfMgr.Instance.ResetKeyCheck(base.GetInstanceID(), gameObject.name);

			// base.Hide runs now only when there is no Animation or the panel is inactive; otherwise
			// the coroutine hides the panel after the exit animation, and a second Hide during it
			// leaves that to the coroutine.
			if(mAnimation == null || !gameObject.activeInHierarchy)
			{
				base.Hide();
			}
			
			// StartCoroutine needs an active object, so the coroutine starts only while active,
			// and not again while the exit clip is already playing.
			if(gameObject.activeInHierarchy && (mAnimation == null || !mAnimation.IsPlaying(mExitAnim))) 
			{ 
            	StartCoroutine("PlayHideAnimation");
			}
			return true;
        }

		/// <summary>
		/// Stops any running clip, plays the exit clip, waits for its length, then calls base.Hide.
		/// With mAnimation null there is no yield, so base.Hide runs during StartCoroutine itself.
		/// </summary>
		IEnumerator PlayHideAnimation()
		{
			if(mAnimation != null) 
			{ 
				if(mAnimation.isPlaying) 
				{ 
					mAnimation.Stop();  
				} 
				 
				// Stop above clears isPlaying, so this branch plays the exit clip from its start.
				if(!mAnimation.isPlaying)
				{  				
					UIAnimationHelper.Instance.PlayAnimation(mAnimation, mExitAnim, true);

					// For example, a 0.5 second clip delays base.Hide by 0.5 seconds of scaled
					// game time.
					float lenth = mAnimation[mExitAnim].length;
					
					yield return new WaitForSeconds(lenth);
				}
			} 
			base.Hide();
		}
		
        /// <summary>
        /// InitComponent binds child widgets and click handlers; InitListener subscribes to the
        /// corps result events that RemoveListener drops in OnDestroy.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            InitComponent();
            InitListener();
        }

        protected override void OnDestroy()
        {
            RemoveListener();
            base.OnDestroy();
        }
		
		private void Update()
        {
            // Escape is acted on when the key is released, and only while ThirdPtfMgr reports this
            // instance as able to take the back key.
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(base.GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
            {
                OnClickReturn(null);
            }
        }

        private void InitComponent()
        {
            Transform mTrans = this.transform;
			
            Transform tmpTrans;

			// Each child is found by a fixed path under this transform; a missing child leaves its
			// fields null and its button without a click handler.
			tmpTrans = mTrans.Find ("Animation/Content/TopRight/Button_Return");
			
			if(tmpTrans)
			{ 
				UIEventListener.Get(tmpTrans.gameObject).onClick = OnClickReturn;
			}
			
            tmpTrans = mTrans.Find("Animation/Content/Button_Up");

            if (tmpTrans)
            {
                mUpWgt = tmpTrans.GetComponent<UIWidget>();
                buttonUpAnimation = tmpTrans.GetComponent<UIButtonAnimation>();
                UIEventListener.Get(tmpTrans.gameObject).onClick = OnClickUp;
                // Button_Up is expected to have a Label_Up child; ShowButtonState switches its
                // text between two UI strings.
                mUpgradeLabel = tmpTrans.Find("Label_Up").GetComponent<UILabel>();
            }

            tmpTrans = mTrans.Find("Animation/Content/Button_Down");

            if (tmpTrans)
            {
                mDownWgt = tmpTrans.GetComponent<UIWidget>();
                buttonDownAnimation = tmpTrans.GetComponent<UIButtonAnimation>();
                UIEventListener.Get(tmpTrans.gameObject).onClick = OnClickDown;
            }

			tmpTrans = mTrans.Find("Animation/Content/Button_Out");
			
			if (tmpTrans)
			{
				mKickWgt = tmpTrans.GetComponent<UIWidget>();
				buttonOutAnimation = tmpTrans.GetComponent<UIButtonAnimation>();
				UIEventListener.Get(tmpTrans.gameObject).onClick = OnClickKick;
			}

			tmpTrans = mTrans.Find ("Animation");

			if (tmpTrans) 
			{
				// Uses the legacy Component.animation shortcut on the Animation child; this is the
				// player Hide and PlayHideAnimation use.
				mAnimation = tmpTrans.animation;
			}

          	// HonorInfoManager is taken from this transform later, on first use in SetHonorInfo.
          	tmpTrans = mTrans.Find("Animation/Content/HonorIcon");
			
					if (tmpTrans)
            {
              mHonorTrans = tmpTrans;
            }
        }

        private void InitListener()
        {
            // Both results close the panel. The listeners stay registered until OnDestroy, so they
            // also fire while the panel is hidden.
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EVENT_NOTIFY_CORPS_MODIFY_STATUS_RESULT, OnNotifyModifyResult);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EVENT_NOTIFY_CORPS_KICK_STATUS_RESULT, OnNotifyKickResult);
        }

        private void RemoveListener()
        {
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EVENT_NOTIFY_CORPS_MODIFY_STATUS_RESULT, OnNotifyModifyResult);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EVENT_NOTIFY_CORPS_KICK_STATUS_RESULT, OnNotifyKickResult);
        }

        private void InitShow(int charId)
        {
            // Only members of the player's own corps can be shown; if the corps or the member is
            // not found, the widgets keep whatever they showed before.
            CorpsInfo corpsInfo = TSingleton<CorpsSystem>.GetInstance().myCorpsInfo;
            if (corpsInfo != null)
            {
                mCorpsInfo = corpsInfo;
                CorpsMemberInfo memberInfo = mCorpsInfo.GetMemberInfo(charId);
                if (memberInfo != null)
                {
                    mMemberInfo = memberInfo;
                    this.charID = charId;
                    // Passes the member record's fields, including its own serverID, to the
                    // display method.
                    ShowMemberInfo(mMemberInfo.charID, mMemberInfo.serverID, mMemberInfo.name, mMemberInfo.icon, mMemberInfo.headFrameID,
                        mMemberInfo.honor, memberInfo.country, mMemberInfo.status);
                    ShowButtonState();
                }
            }
        }

        private void ShowMemberInfo(int charId, int serverId, string name, int iconId, int frameId, int honor, int countryID, CorpsDefine.MemberStatus status)
        {
            if (mNameLabel)
            {
                mNameLabel.text = name;
            }
            
            // Icon IDs of 0 or less leave the previous texture. A cached summoner icon is used at
            // once; otherwise the file for that server is requested and the callback reads the
            // cache again, e.g. iconId 12 requests "12.jpg" and then looks up key "12".
            if (mIconTex && iconId > 0)
            {
                Texture2D tex = PlayerUIManager.UIManager.Instance.GetSummonerIcon(serverId, iconId.ToString());

                if (tex != null)
                {
                    mIconTex.mainTexture = tex;
                }
                else
                {
                    TSingleton<SummonerIconMgr>.GetInstance().requestGetSummonerIcon(serverId, iconId + ".jpg", (object a) =>
                        {
                            // The callback can run after the panel is destroyed, and Unity's
                            // destroyed-object check makes this test false in that case.
                            if (mIconTex)
                            {
                                Texture2D iconTex = PlayerUIManager.UIManager.Instance.GetSummonerIcon(serverId, iconId.ToString());
                                if (iconTex)
                                {
                                    mIconTex.mainTexture = iconTex;
                                }
                            }
                        });
                }
            }
            if (mHeadFrameTex)
            {
                mHeadFrameTex.mainTexture = TextureResMgr.Instance.GetShapeFrameTex(frameId);
            }
            // The honor value is mapped to a level record; when none matches, the honor widget
            // keeps its old state.
            PlayerHonorData playerData = TSingleton<PlayerHonorDataManager>.GetInstance().GetLevelDataByHonorValue(honor);
            if (playerData != null)
            {
                SetHonorInfo(playerData);
            }
            if (mStatusLabel)
            {
                mStatusLabel.text = EnumHelper.CorpsMemberStatusToString(status);
            }
            CountryFlag.SetCountryFlag(countryIcon, countryID);
        }

        /// <summary>
        /// A co-captain target gets both buttons enabled and label string 4138. For any other
        /// target, a captain viewer gets Up enabled only while cocaptainNum is below
        /// maxCocaptainNum (e.g. 2 of 2 dims it) and Down dimmed. A co-captain viewer gets both
        /// dimmed, and any other viewer leaves them as they were; label string 4130 is used in all
        /// of these cases.
        /// </summary>
        private void ShowButtonState()
        {
            // This branch does not look at the viewer's rank; the click handlers still require the
            // viewer to be CAPTAIN before acting.
            if (mMemberInfo.status == CorpsDefine.MemberStatus.COCAPTAIN)
            {
                if (mUpgradeLabel)
                {
                    mUpgradeLabel.text = UIStringHelper.GetUIStringInfo(4138);
                }

                if (mUpWgt)
                {
                    mUpWgt.alpha = 1f;

                    if (buttonUpAnimation)
                    {
                        buttonUpAnimation.enabled = true;
                    }
                }

                if (mDownWgt)
                {
                    mDownWgt.alpha = 1f;

                    if (buttonDownAnimation)
                    {
                        buttonDownAnimation.enabled = true;
                    }
                }
            }
            else
            {
                if (TSingleton<CorpsSystem>.GetInstance().myStatus == CorpsDefine.MemberStatus.CAPTAIN)
                {
                    if (mCorpsInfo.cocaptainNum >= mCorpsInfo.maxCocaptainNum)
                    {
                        if (mUpWgt)
                        {
                            mUpWgt.alpha = disableAlpha;
                        }
                        if (buttonUpAnimation)
                        {
                            buttonUpAnimation.enabled = false;
                        }
                    }
                    else
                    {
                        if (mUpWgt)
                        {
                            mUpWgt.alpha = 1f;
                        }
                        if (buttonUpAnimation)
                        {
                            buttonUpAnimation.enabled = true;
                        }
                    }

                    if (mDownWgt)
                    {
                        mDownWgt.alpha = disableAlpha;
                    }
                    if (buttonDownAnimation)
                    {
                        buttonDownAnimation.enabled = false;
                    }
                }
                else if (TSingleton<CorpsSystem>.GetInstance().myStatus == CorpsDefine.MemberStatus.COCAPTAIN)
                {
                    if (mUpWgt)
                    {
                        mUpWgt.alpha = disableAlpha;
                    }
                    if (buttonUpAnimation)
                    {
                        buttonUpAnimation.enabled = false;
                    }
                    if (mDownWgt)
                    {
                        mDownWgt.alpha = disableAlpha;
                    }
                    if (buttonDownAnimation)
                    {
                        buttonDownAnimation.enabled = false;
                    }
                }

                if (mUpgradeLabel)
                {
                    mUpgradeLabel.text = UIStringHelper.GetUIStringInfo(4130);
                }
            }
        }

        /// <summary>
        /// mHonorMgr is fetched from mHonorTrans on first use and then reused for every later
        /// member shown.
        /// </summary>
        private void SetHonorInfo(PlayerHonorData honorData)
        {
            if (honorData == null)
            {
                Debug.LogError("The HonorData is null!");
                return;
            }
            if (mHonorMgr == null)
            {
                mHonorMgr = mHonorTrans.GetComponent<HonorInfoManager>();
            }
            if (mHonorMgr != null)
            {
                mHonorMgr.UpdateHonorInfo(honorData);
            }
        }

        private void OnClickReturn(GameObject go)
        {
            this.Hide();
        }

        /// <summary>
        /// Only a captain viewer gets a dialog here. For a co-captain target it confirms with
        /// string 4133 formatted with the member's name. For other targets it shows message 4161
        /// and stops when co-captain slots are full (e.g. cocaptainNum 3 of maxCocaptainNum 3), or
        /// else confirms with 4132. Either confirmation leads to OnClickUpOK.
        /// </summary>
        private void OnClickUp(GameObject go)
        {
            if (mMemberInfo != null && TSingleton<CorpsSystem>.GetInstance().myStatus == CorpsDefine.MemberStatus.CAPTAIN)
            {
                if (mMemberInfo.status == CorpsDefine.MemberStatus.COCAPTAIN)
                {
                    string message = string.Format(UIStringHelper.GetUIStringInfo(4133), mMemberInfo.name);
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"]).ShowMessage(
                        message, OnClickUpOK, null);
                }
                else if (mCorpsInfo != null)
                {
                    if (mCorpsInfo.cocaptainNum >= mCorpsInfo.maxCocaptainNum)
                    {
                        PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"]).ShowMessage(
                            UIStringHelper.GetUIStringInfo(4161));
                        return;
                    }
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"]).ShowMessage(
                        UIStringHelper.GetUIStringInfo(4132), OnClickUpOK, null);
                }
            }
        }

        private void OnClickUpOK()
        {
            // Sends the charID and serverID properties; the result event that follows hides the
            // panel.
            TSingleton<CorpsSystem>.GetInstance().RequestModifyMemberStatus(
                charID, serverID, CorpsDefine.StatusModifyType.PROMOTED);
        }

        /// <summary>
        /// Only a captain can demote, and a target whose status is already MEMBER is ignored
        /// without a dialog.
        /// </summary>
        private void OnClickDown(GameObject go)
        {
            if (mMemberInfo != null && TSingleton<CorpsSystem>.GetInstance().myStatus == CorpsDefine.MemberStatus.CAPTAIN)
            {
                if (mMemberInfo.status == CorpsDefine.MemberStatus.MEMBER)
                {
                    return;
                }
                PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"]).ShowMessage(
                    UIStringHelper.GetUIStringInfo(4135), OnClickDownOK, null);
            }
        }

        private void OnClickDownOK()
        {
            TSingleton<CorpsSystem>.GetInstance().RequestModifyMemberStatus(
                charID, serverID, CorpsDefine.StatusModifyType.DEMOTED);
        }

        /// <summary>
        /// Unlike Up and Down, kick does no rank or status check here; OK on the confirmation goes
        /// straight to RequestKickMember.
        /// </summary>
        private void OnClickKick(GameObject go)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"]).ShowMessage(
                UIStringHelper.GetUIStringInfo(4134), OnClickKickOK, null);
        }

        private void OnClickKickOK()
        {
            TSingleton<CorpsSystem>.GetInstance().RequestKickMember(charID, serverID);
        }

        /// <summary>
        /// The parameter is not read, so any modify or kick result closes the panel.
        /// </summary>
        private void OnNotifyModifyResult(object param)
        {
            this.Hide();
        }

        private void OnNotifyKickResult(object param)
        {
            this.Hide();
        }
    }
}
