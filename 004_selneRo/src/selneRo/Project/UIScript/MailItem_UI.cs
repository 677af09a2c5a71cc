/*
 * Shows one mail row. UpdateMailItem takes a MailInfo and marks it Reward when it has attachments
 * or Normal otherwise, then sets the button look, the text fields, the attachment slots and the
 * leading icon from that choice. Awake first copies references from an XDataMailItem_UI on the
 * same object, then _Init finds child widgets, loads the award prefab and starts DelayInit. After
 * the frame ends, DelayInit binds the WrapLabel and sets mIsInitFinished, and until then
 * UpdateMailItem leaves the wrap text to DelayInit. A click claims attachments for Reward mail or
 * deletes Normal mail, and wrap state changes ask the parent MailMessage to lay rows out again.
 */
#define NGUI

using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using cybeZo;
using evvaRa.Charactor.ConcreteCharactor;
using selneRo.Project.Assets.GameScripts.UIScript.Helper;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Helper;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.GameHallLogic.Chip;

namespace selneRo.Project.UIScript
{
	public class MailItem_UI : MonoBehaviour
	{
		/// <summary>
		/// Read from UIPrefabManager.UIDefine when the instance is created; _Init passes it to
		/// FS.LoadUI to get mMailAwardItemPrefab.
		/// </summary>
		public readonly string MailAwardItemPath = UIPrefabManager.UIDefine["MailAwardItem"];
		
		public UILabel MsgContent;
		
		public UILabel ReceiveTime;
		
		public GameObject Button;
		
		public GameObject Accessory;
		
		private GameObject mWrapObj;
		
		private GameObject mDoubleCardObj;
		
		private GameObject mRedBtnBgObj;
		
		private GameObject mBlueBtnBgObj;
		
		private WrapLabel mWrap;
		
		private MailMessage mMailMsg;
		
		public GameObject mMailAwardItemPrefab;
		
		/// <summary>
		/// Three attachment slots that _Init looks up as Accessory children "Reward1Pos" to
		/// "Reward3Pos"; a slot stays null when Accessory is null or the child is not found.
		/// </summary>
		private Transform[] _rewardPos = new Transform[3];
		
		/// <summary>
		/// Channels are written as 0–255 values divided by 255 because Unity's Color takes floats
		/// from 0 to 1.
		/// </summary>
		private Color _colorReward = new Color(255.0f / 255.0f, 77.0f / 255.0f, 49.0f / 255.0f);
		
		private Color _colorNormal = new Color(23.0f / 255.0f, 23.0f / 255.0f, 23.0f / 255.0f);
		
		private Color _colorContentNormal = Color.white;
		
		private Color _colorContentReward = Color.white;
		
		/// <summary>
		/// Button captions for reward and normal mail, fetched once when the instance's fields
		/// initialize.
		/// </summary>
		private string _strReward = UIHelper.getString(65);
		
		private string _strNormal = UIHelper.getString(62);
		
		/// <summary>
		/// Set only at the end of DelayInit; UpdateMailItem checks it to decide whether to feed
		/// mWrap directly or to start DelayInit.
		/// </summary>
		private bool mIsInitFinished = false;
		
		/// <summary>
		/// InstanceID of the shown mail; UpdateMsgItemShow matches against it and ignores any value
		/// of zero or less.
		/// </summary>
		private int _instanceID;
		
		private bool _bInit = false;
		
		/// <summary>
		/// The mail last given to UpdateMailItem, read through mailInfo by DelayInit and
		/// _SetMsgType and directly by _SetMailIcon and the click handler.
		/// </summary>
		private MailInfo m_curMailInfo;
		
		/// <summary>
		/// Stays Reward until UpdateMsgItemShow or a later UpdateMailItem sets Normal, and the
		/// click handler branches on it.
		/// </summary>
		private CharInfoMessageType m_curMsgType;
		
		public enum CharInfoMessageType
		{
			Normal,
			Reward
		}

		private IList<MailItem> m_listMailItem;
		
		private UITexture texIcon;
		
		private UITexture texFrame;
		
		private GameObject objIcon;
		
		private GameObject objDefaultIcon;
		
		private GameObject objTalentIcon;
		
		private UITexture texTalentIcon;
		
		private UILabel _lbTitle;
		
		public MailInfo mailInfo
		{
			get
			{
				return m_curMailInfo;
			}
		}
		
		/// <summary>
		/// When XDataMailItem_UI is present, its references and enabled flag overwrite this
		/// component's, and this has to happen before _Init, which hooks Button and searches under
		/// Accessory.
		/// </summary>
		private void Awake()
		{
			XDataMailItem_UI data_script = this.GetComponent<XDataMailItem_UI>();
			if (data_script != null)
			{
				this.enabled = data_script.enabled;
				this.MsgContent = data_script.MsgContent;
				this.ReceiveTime = data_script.ReceiveTime;
				this.Button = data_script.Button;
				this.Accessory = data_script.Accessory;
				this.mWrapObj = data_script.wrap;
				this.mDoubleCardObj = data_script.doubleCard;
				this.mRedBtnBgObj = data_script.redBtnBg;
				this.mBlueBtnBgObj = data_script.blueBtnBg;
			}
			if (!this._bInit)
			{
				this._Init();
			}
		}
		
		/// <summary>
		/// Removes the handler DelayInit added so the WrapLabel no longer calls into this destroyed
		/// component.
		/// </summary>
		private void OnDestroy()
		{
			if (mWrap != null)
			{
				mWrap.onStateChanged -= OnWrapStateChanged;
			}
		}
		
		/// <summary>
		/// The steps run in a fixed order: clear old textures, pick the type, then button, text,
		/// slots and icon. For example, a mail with two attachments becomes Reward, fills slots 1
		/// and 2, and takes its icon from attachment 0. A null info clears the textures and leaves
		/// the rest of the row unchanged.
		/// </summary>
		public void UpdateMailItem(MailInfo info)
		{
			this._Reset();
			if (info == null) {
				return;
			}
			if (mMailMsg == null) {
				this.mMailMsg = NGUITools.FindInParents<MailMessage>(transform);
			}
			this._instanceID = info.InstanceID;
			if (info.Accessories.Count > 0)
			{
				m_curMsgType = CharInfoMessageType.Reward;
			}
			else
			{
				m_curMsgType = CharInfoMessageType.Normal;
			}
			// Must be assigned before _SetMsgType and _SetMailIcon, which read the mail's Type and
			// Accessories from this field.
			this.m_curMailInfo = info;
			this._SetMsgType(this.m_curMsgType);
			this._SetCommonInfo(info);
			this._ShowMsgInfo(info, m_curMsgType);
			this._SetMailIcon(m_curMsgType);
			// Before DelayInit finishes, mWrap may still be unbound, so the coroutine is started
			// and reads mailInfo itself. Unity cannot start coroutines on an inactive object, so
			// an inactive row gets no wrap text here.
			if (mIsInitFinished)
			{
				if (mWrap != null)
				{
					mWrap.InitData(info.Message);
				}
			}
			else
			{
				if (gameObject.activeInHierarchy)
				{
					StartCoroutine("DelayInit");
				}
			}
		}
		
		/// <summary>
		/// Switches this row from Reward to Normal once the mail with instance iInstance is
		/// handled: red background, normal caption, attachment panel hidden. Calls for another
		/// mail, or for a row already Normal, change nothing.
		/// </summary>
		private void UpdateMsgItemShow(int iInstance)
		{
			if (iInstance <= 0 || this._instanceID <= 0)
			{
				return;
			}
			if (iInstance == this._instanceID && this.m_curMsgType == CharInfoMessageType.Reward)
			{
				this.m_curMsgType = CharInfoMessageType.Normal;
				if (Button != null)
				{
					UITools.SetActive(mBlueBtnBgObj, false);
					UITools.SetActive(mRedBtnBgObj, true);
					Button.transform.Find("Title").GetComponent<UILabel>().text = this._strNormal;
				}
				if (Accessory != null && Accessory.activeSelf == true)
				{
					Accessory.SetActive(false);
				}
			}
		}
		
		/// <summary>
		/// Looks up children by fixed paths. "Title", "Icon/Icon", "Icon/Frame", "Icon" and
		/// "DefaultIcon" must exist, because the result of Find is used without a check.
		/// "TalentStone" is optional.
		/// </summary>
		private void _Init()
		{
			Transform parent = this.transform;
			if (this.Button != null)
			{
				// Assigning with = replaces any handler already set on this listener.
				UIEventListener.Get(this.Button).onClick = this._OnClickButton;
			}
			int i = 0;
			for (i = 0; i < this._rewardPos.Length; i++)
			{
				if (this.Accessory != null)
				{
					this._rewardPos[i] = this.Accessory.transform.Find("Reward" + (i + 1) + "Pos");
				}
			}
			_lbTitle = parent.Find("Title").GetComponent<UILabel>();
			this.texIcon = parent.Find("Icon/Icon").GetComponent<UITexture>();
			this.texFrame = parent.Find("Icon/Frame").GetComponent<UITexture>();
			this.objIcon = parent.Find("Icon").gameObject;
			this.objDefaultIcon = parent.Find("DefaultIcon").gameObject;
			Transform trfTalentIcon = parent.Find("TalentStone");
			if (trfTalentIcon != null)
			{
				this.objTalentIcon = trfTalentIcon.gameObject;
				this.texTalentIcon = trfTalentIcon.Find("Icon").GetComponent<UITexture>();
			}
			// The as cast leaves the prefab null when the loaded asset is not a GameObject, and
			// _ShowMsgInfo then creates no award items.
			this.mMailAwardItemPrefab = FS.LoadUI(MailAwardItemPath, typeof(GameObject)) as GameObject;
			_bInit = true;
			this.StartCoroutine("DelayInit");
		}
		
		/// <summary>
		/// Waits until the end of the frame, then gets the WrapLabel, gives it the current message
		/// and subscribes to its state changes. Both happen only if mailInfo is non-null at that
		/// moment. The finished flag is set either way.
		/// </summary>
		private IEnumerator DelayInit()
		{
			yield return new WaitForEndOfFrame();
			if (this.mWrapObj != null)
			{
				mWrap = mWrapObj.GetComponent<WrapLabel>();
			}
			if (mWrap != null)
			{
				if (this.mailInfo != null)
				{
					mWrap.InitData(this.mailInfo.Message);
					mWrap.onStateChanged += OnWrapStateChanged;
				}
			}
			mIsInitFinished = true;
		}
		
		/// <summary>
		/// Normal hides the attachment panel. Reward shows it, clears each slot, and puts a fresh
		/// award item in slot j for attachment j. For example, two attachments fill slots 0 and 1
		/// and leave slot 2 empty.
		/// </summary>
		private void _ShowMsgInfo(MailInfo info, CharInfoMessageType type)
		{
			if (info == null)
			{
				return;
			}
			if (type == CharInfoMessageType.Normal)
			{
				if (this.Accessory != null && this.Accessory.activeSelf == true)
				{
					this.Accessory.SetActive(false);
				}
			}
			else
			{
				if (type == CharInfoMessageType.Reward)
				{
					if (this.Accessory != null)
					{
						if (this.Accessory.activeSelf == false)
						{
							this.Accessory.SetActive(true);
						}
						if (Accessory.activeSelf == true)
						{
							this.m_listMailItem = info.Accessories;
							for (int i = 0; i < _rewardPos.Length; i++)
							{
								// DestroyImmediate removes the child at once, so the childCount ==
								// 0 check below already sees the slot as empty; Destroy would wait
								// until the end of the frame.
								if (_rewardPos[i].childCount > 0)
								{
									UnityEngine.Object.DestroyImmediate(_rewardPos[i].GetChild(0).gameObject);
								}
							}
							// A mail with more attachments than there are slots returns here,
							// after the slots are cleared, so its slots stay empty.
							if (this.m_listMailItem.Count > _rewardPos.Length)
							{
								return;
							}
							for (int j = 0; j < m_listMailItem.Count; j++)
							{
								if (_rewardPos[j] != null && this.mMailAwardItemPrefab != null)
								{
									GameObject go = null;
									if (_rewardPos[j].childCount == 0)
									{
										go = NGUITools.AddChild(_rewardPos[j].gameObject, mMailAwardItemPrefab);
									}
									else
									{
										if (_rewardPos[j].childCount > 0)
										{
											UnityEngine.Object.DestroyImmediate(_rewardPos[j].GetChild(0).gameObject);
											go = NGUITools.AddChild(_rewardPos[j].gameObject, mMailAwardItemPrefab);
										}
									}
									if (go != null)
									{
										MailAwardItem script = go.GetComponent<MailAwardItem>();
										if (script != null)
										{
											script.ShowAwardInfo(m_listMailItem[j]);
										}
									}
								}
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Trade-system mail of the Normal type gets the blue background and caption string 69, and
		/// its content colour is left as it was. Other Normal mail gets red and _strNormal, and
		/// Reward gets blue and _strReward.
		/// </summary>
		private void _SetMsgType(CharInfoMessageType type)
		{
			if (type == CharInfoMessageType.Normal)
			{
				if (mailInfo != null && mailInfo.Type == MailType.MT_TradeSys)
				{
					UITools.SetActive(mBlueBtnBgObj, true);
					UITools.SetActive(mRedBtnBgObj, false);
					if (this.Button != null)
					{
						this.Button.transform.Find("Title").GetComponent<UILabel>().text = UIStringHelper.GetUIStringInfo(69);
					}
				}
				else
				{
					UITools.SetActive(mBlueBtnBgObj, false);
					UITools.SetActive(mRedBtnBgObj, true);
					if (this.Button != null)
					{
						this.Button.transform.Find("Title").GetComponent<UILabel>().text = this._strNormal;
					}
					if (this.MsgContent != null)
					{
						this.MsgContent.color = this._colorContentNormal;
					}
				}
			}
			else
			{
				if (type == CharInfoMessageType.Reward)
				{
					UITools.SetActive(mBlueBtnBgObj, true);
					UITools.SetActive(mRedBtnBgObj, false);
					if (this.Button != null)
					{
						this.Button.transform.Find("Title").GetComponent<UILabel>().text = this._strReward;
					}
					if (this.MsgContent != null)
					{
						this.MsgContent.color = this._colorContentReward;
					}
				}
			}
		}
		
		/// <summary>
		/// Normal shows only the default icon. Reward hides it and picks one holder by the type of
		/// attachment 0: talent or chip uses TalentStone, double card uses mDoubleCardObj, and
		/// anything else uses Icon. _SetMailTexture then fills the textures.
		/// </summary>
		private void _SetMailIcon(CharInfoMessageType type)
		{
			if (type == CharInfoMessageType.Normal)
			{
				if (this.objDefaultIcon != null)
				{
					this.objDefaultIcon.SetActive(true);
				}
				if (this.objIcon != null)
				{
					this.objIcon.SetActive(false);
				}
				if (this.objTalentIcon != null)
				{
					this.objTalentIcon.SetActive(false);
				}
				UITools.SetActive(mDoubleCardObj, false);
			}
			else
			{
				if (type == CharInfoMessageType.Reward)
				{
					if (this.objDefaultIcon != null)
					{
						this.objDefaultIcon.SetActive(false);
					}
					if (m_curMailInfo.Accessories.Count > 0)
					{
						MailItem mailItem = m_curMailInfo.Accessories[0];
						if (mailItem != null)
						{
							if (mailItem.type == MailItemType.MIT_Talent || ChipSystem.IsChip(mailItem.type))
							{
								if (this.objIcon != null)
								{
									this.objIcon.SetActive(false);
								}
								if (this.objTalentIcon != null)
								{
									this.objTalentIcon.SetActive(true);
								}
								UITools.SetActive(mDoubleCardObj, false);
							}
							else
							{
								if (mailItem.type == MailItemType.MIT_DoubleCard)
								{
									if (this.objIcon != null)
									{
										this.objIcon.SetActive(false);
									}
									if (this.objTalentIcon != null)
									{
										this.objTalentIcon.SetActive(false);
									}
									UITools.SetActive(mDoubleCardObj, true);
								}
								else
								{
									if (this.objIcon != null)
									{
										this.objIcon.SetActive(true);
									}
									if (this.objTalentIcon != null)
									{
										this.objTalentIcon.SetActive(false);
									}
									UITools.SetActive(mDoubleCardObj, false);
								}
							}
							this._SetMailTexture(mailItem);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Sizes the icon and then sets a texture by attachment type. Hero and talent heads come
		/// through a GetHeroHeadTexture2 callback, which checks the widget is still there before
		/// assigning. Types not listed here keep the null texture that _Reset left.
		/// </summary>
		private void _SetMailTexture(MailItem mailItem)
		{
			SetTextureFormat(mailItem.type);
			if (mailItem.type == MailItemType.MIT_Gold || mailItem.type == MailItemType.MIT_Diamond || mailItem.type == MailItemType.MIT_Title || mailItem.type == MailItemType.MIT_IconFrame || mailItem.type == MailItemType.MIT_OfficePosition || mailItem.type == MailItemType.MIT_NineShieldPos)
			{
				if (this.texIcon != null)
				{
					this.texIcon.mainTexture = RewardPictureManager.Instance.GetRewardPicture(mailItem.id);
				}
			}
			else
			{
				if (mailItem.type == MailItemType.MIT_Prop)
				{
					BattleProp pp = TSingleton<BattlePropManager>.GetInstance().GetData(mailItem.id);
					if (pp != null)
					{
						if (this.texIcon != null)
						{
							this.texIcon.mainTexture = InscriptionImageManager.Instance.GetInscriptionTexture(pp.Icon);
						}
						if (this.texFrame != null)
						{
							this.texFrame.mainTexture = InscriptionImageManager.Instance.GetInscriptionFrameTexture(pp.Icon, pp.SpellLevel);
						}
					}
				}
				else
				{
					if (mailItem.type == MailItemType.MIT_DynamicCharactor)
					{
						HeroPictureManager.Instance.GetHeroHeadTexture2(mailItem.id, delegate(Texture2D tex)
						{
							if (this.texIcon != null && tex != null)
							{
								this.texIcon.mainTexture = tex;
							}
						});
					}
					else
					{
						if (mailItem.type == MailItemType.MIT_HeroSkin)
						{
							BaseAward.SetHeroSkinHead(texIcon, mailItem.id);
						}
						else
						{
							if (mailItem.type == MailItemType.MIT_Talent)
							{
								// For talent, the head shown is that of the prop's UserHero, not
								// the attachment id itself.
								BattleProp pp = TSingleton<BattlePropManager>.GetInstance().GetData(mailItem.id);
								if(pp!=null)
								{
									int user_Hero = pp.UserHero;
									HeroPictureManager.Instance.GetHeroHeadTexture2(user_Hero, delegate(Texture2D tex)
									{
										if (this.texTalentIcon != null && tex != null)
										{
											this.texTalentIcon.mainTexture = tex;
										}
									});
								}
							}
							else
							{
								if (mailItem.type == MailItemType.MIT_BaodiCard || mailItem.type == MailItemType.MIT_MapTiltle ||
								    mailItem.type == MailItemType.MIT_MapShake || mailItem.type == MailItemType.MIT_MapFrame)
								{
									if (this.texTalentIcon != null)
									{
										this.texTalentIcon.mainTexture = TextureResMgr.Instance.GetTexture(TextureResType.OTHER_I, EnumHelper.ChipIconName(mailItem.type));
									}
								}
								else
								{
									if(mailItem.type == MailItemType.MIT_UserFrame)
									{
										BaseAward.SetUserFrame(this.texIcon, mailItem.id);
									}
								}
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// The icon is resized on every call, 120×120 for Prop_HeroSkin and 80×80 otherwise, so a
		/// reused row does not keep the previous size.
		/// </summary>
		private void SetTextureFormat(PropClassType type)
		{
			if (type == PropClassType.Prop_HeroSkin)
			{
				if (this.texIcon != null)
				{
					this.texIcon.width = 120;
					this.texIcon.height = 120;
				}
			}
			else
			{
				if (this.texIcon != null)
				{
					this.texIcon.width = 80;
					this.texIcon.height = 80;
				}
			}
		}
		
		/// <summary>
		/// At most one branch runs, because the type does not change inside this method. Reward
		/// sends a request for the attachments. Normal first switches to the trade state for trade
		/// mail, then asks for the mail to be deleted.
		/// </summary>
		private void _OnClickButton(GameObject go)
		{
			if (m_curMailInfo != null)
			{
				if (this.m_curMsgType == CharInfoMessageType.Reward)
				{
					TSingleton<MailSystem>.GetInstance().RequestGetMailAccessories(m_curMailInfo.InstanceID);
				}
				if (m_curMsgType == CharInfoMessageType.Normal)
				{
					if (m_curMailInfo.Type == MailType.MT_TradeSys)
					{
						TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Game_Trade);
					}
					TSingleton<MailSystem>.GetInstance().RequestDeletMail(m_curMailInfo.InstanceID);
				}
			}
		}
		
		/// <summary>
		/// string.Format with "{0}" writes an empty string when Title, Message or the formatted
		/// time is null, so a null is never assigned to the label.
		/// </summary>
		private void _SetCommonInfo(MailInfo info)
		{
			if (info == null)
			{
				return;
			}
			if (this._lbTitle != null)
			{
				this._lbTitle.text = string.Format("{0}", info.Title);
			}
			if (this.MsgContent != null)
			{
				this.MsgContent.text = string.Format("{0}", info.Message);
			}
			if (this.ReceiveTime != null)
			{
				string strTime = UIDateTimeHelper.Instance.GetTimeLog(info.ReceiveTime);
				this.ReceiveTime.text = string.Format("{0}", strTime);
			}
		}
		
		/// <summary>
		/// Fills a reward widget under transReward by type. Gold, Diamond, Title and IconFrame
		/// write the count to "Num". Prop writes the name and "x" plus the count, and also sets the
		/// frame and icon. DynamicCharactor writes only the name, and Talent writes the name and
		/// count. An id with no data, or any other type, changes nothing.
		/// </summary>
		private void _SetRewardInfo(MailItem item, Transform transReward)
		{
			if (item == null || transReward == null)
			{
				return;
			}
			if (item.type == MailItemType.MIT_Gold)
			{
				UILabel lblNum = transReward.FindChild("Num").GetComponent<UILabel>();
				lblNum.text = string.Format("{0}", item.count);
				lblNum.MarkAsChanged();
			}
			else
			{
				if (item.type == MailItemType.MIT_Diamond)
				{
					UILabel lblNum = transReward.FindChild("Num").GetComponent<UILabel>();
					lblNum.text = string.Format("{0}", item.count);
					lblNum.MarkAsChanged();
				}
				else
				{
					if (item.type == MailItemType.MIT_Prop)
					{
						BattleProp pp = TSingleton<BattlePropManager>.GetInstance().GetData(item.id);
						if (pp != null)
						{
							UILabel lblName = transReward.FindChild("Name").GetComponent<UILabel>();
							lblName.text = string.Format("{0} x{1}", pp.Name, item.count);
							UITexture texFrame = transReward.Find("Icon/Frame").GetComponent<UITexture>();
							texFrame.mainTexture = InscriptionImageManager.Instance.GetInscriptionFrameTexture(pp.Icon, pp.SpellLevel);
							UITexture texIcon = transReward.Find("Icon/Icon").GetComponent<UITexture>();
							texIcon.mainTexture = InscriptionImageManager.Instance.GetInscriptionTexture(pp.Icon);
						}
					}
					else
					{
						if (item.type == MailItemType.MIT_DynamicCharactor)
						{
							evvaRa.Charactor.ConcreteCharactor.DynamicCharactor.DynamicCharactorData pp = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(item.id);
							if (pp != null)
							{
								UILabel lblName = transReward.Find("Name").GetComponent<UILabel>();
								lblName.text = string.Format("{0}", pp.Name);
								lblName.MarkAsChanged();
							}
						}
						else
						{
							if (item.type == MailItemType.MIT_Talent)
							{
								BattleProp pp = TSingleton<BattlePropManager>.GetInstance().GetData(item.id);
								if (pp != null)
								{
									UILabel lblName = transReward.FindChild("Name").GetComponent<UILabel>();
									lblName.text = string.Format("{0} x{1}", pp.Name, item.count);
								}
							}
							else
							{
								if (item.type == MailItemType.MIT_Title)
								{
									UILabel lblNum = transReward.FindChild("Num").GetComponent<UILabel>();
									lblNum.text = string.Format("{0}", item.count);
									lblNum.MarkAsChanged();
								}
								else
								{
									if (item.type == MailItemType.MIT_IconFrame)
									{
										UILabel lblNum = transReward.FindChild("Num").GetComponent<UILabel>();
										lblNum.text = string.Format("{0}", item.count);
										lblNum.MarkAsChanged();
									}
								}
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Clears the icon and frame so a reused row does not show the last mail's image while the
		/// new one loads, or when the new type sets none.
		/// </summary>
		private void _Reset()
		{
			if (this.texIcon != null)
			{
				this.texIcon.mainTexture = null;
			}
			if (this.texFrame != null)
			{
				this.texFrame.mainTexture = null;
			}
			if (this.texTalentIcon != null)
			{
			}
		}
		
		/// <summary>
		/// Every state change asks MailMessage to lay rows out again. When this label opens to
		/// Whole, the parent is also asked to clip the other mails.
		/// </summary>
		private void OnWrapStateChanged(WrapLabel.WrapState state)
		{
			if (mMailMsg != null)
			{
				mMailMsg.Reposition();
			}
			if (state == WrapLabel.WrapState.Whole)
			{
				if (mMailMsg != null)
				{
					mMailMsg.ClipOtherMail(this);
				}
			}
		}
		
		/// <summary>
		/// Folds this row's text back to Clip; before DelayInit has bound mWrap, it does nothing.
		/// </summary>
		public void ClipLabel()
		{
			if (mWrap != null)
			{
				mWrap.SwitchState(WrapLabel.WrapState.Clip);
			}
		}
	}
}
