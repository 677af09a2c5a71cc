/*
 * Runs the NGUI panel where the player creates a character (name, head icon, country) or, once a
 * character exists, changes its head icon. Awake copies scene references and hooks the tutorial
 * events, then _init wires the buttons, fills and selects the icon list, shows the country and
 * subscribes to UI logic events. A create click checks the name and raises a create request; when
 * the success result arrives, a custom photo chosen earlier is uploaded. Picking a photo goes
 * through the native picker, which calls _SelectPhotoResult back by name. That callback loads the
 * texture and sets a flag so that Update selects the custom item. CreateManager.iconIndex is the
 * shared record of the chosen icon, read by both create and modify.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Char;
using selneRo.Project.Assets.Scripts.CreatMasterScript;
using selneRo.RemoteScript;
using selneRo.GameLogic.Others;
using PlayerUIManager;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.UILogic.GameHallLogic;
using selneRo.Project.UIScript;
using AbMgr;
using selneRo.DataManager.Nationality;

//NGUI
namespace selneRo.Project.UIScript
{
    /// <summary>
    /// One panel serves two modes: first-time creation when UserData.charId is 0, and head-icon
    /// change otherwise. The mode is kept in _isRegister.
    /// </summary>
    public class CreateMasterPanel : NGUIBasePanel
    {
        /// <summary>
        /// Icon id that marks a photo-based custom head. Stored heads above 10000 are treated as
        /// custom in this class, and this id passes that test.
        /// </summary>
        private const int _customIconId = 10001;
        /// <summary>
        /// Sent as iconIndex in the create request when the custom icon is chosen. The picture
        /// itself is uploaded only after creation succeeds.
        /// </summary>
        private const int UpdateIconPositon = 2;
        /// <summary>
        /// Compared against UIHelper.GetStringByteCount, so the limit counts bytes, not characters.
        /// </summary>
        private const int MaxPlayerNameByteCount = 14;

		/// <summary>
		/// Preload task taken from the resource manager in Awake. When it is set, Hide and
		/// OnDestroy both stop it.
		/// </summary>
		AbMgr.AbResLoadTask m_pTask = null;

		#region NGUI绘制控件变量
		public Transform itemRoot;
		public UIInput nameInput;
		public GameObject warnObj;
		/// <summary>
		/// Refreshed from UserData.charCountry on each create click, just before it is put into the
		/// request.
		/// </summary>
		int countryID = 0;
		private UISprite _lbCountryIcon = null;
		private UILabel _lbCountryName = null;
		#endregion

		#region 其它变量
        /// <summary>
        /// Set when creation is requested with the custom icon. _OnNotifyCreatPlayerResult reads it
        /// to upload the photo once the character exists.
        /// </summary>
        private bool _bNeedUploadIcon = false;//标记是否需要上传头像
        /// <summary>
        /// Overwritten with the current language id on every create click, then cast to byte in the
        /// request.
        /// </summary>
        int languageType = 1;
		#endregion
		#region 逻辑脚本变量
		#endregion
		#region 内部数据变量
        /// <summary>
        /// True when no character exists yet. When false, the photo callback goes to the parent
        /// panel and a successful icon change shows a confirmation box.
        /// </summary>
        private bool _isRegister = false;

        /// <summary>
        /// Head icon id of the highlighted item. -1 matches no item, so the first click always
        /// passes the re-click check in OnClickItem.
        /// </summary>
        private int curSelectedHeadIconID = -1;
		#endregion
		#region UI元素
        GameObject _objBtnEnsure = null; 
        GameObject _objBtnModify = null;
        GameObject _objItemUploadLit = null;
        GameObject _objItemUploadBig = null;
        GameObject _objItemCustom = null;
        GameObject _objChanageCountry = null;
        GameObject _objChanageCountryRoot = null;

        /// <summary>
        /// Set by the photo callback so that the custom item is selected in the next Update, not
        /// inside the native callback.
        /// </summary>
        bool _needSelCustom = false;

		#endregion

		#region 内部常量
        /// <summary>
        /// Photo path used on platforms other than iOS and Android. Nothing in this class assigns
        /// it, so there it stays empty.
        /// </summary>
        private string _imgPathEditor = string.Empty;
        /// <summary>
        /// True from sending a custom icon upload until its result arrives. OnClickModify ignores
        /// clicks while it is set.
        /// </summary>
        private bool _isUploadHeadIconIng = false;//自定义头像时检测
        /// <summary>
        /// Set on each photo result and cleared after one upload request, so one picked photo
        /// produces at most one upload through OnClickModify.
        /// </summary>
        private bool _canUploadCustomIcon = false;

		#endregion

        protected override void Awake()
        {
            // When the companion XDataCreateMasterPanel exists, scene references and the enabled
            // state come from it. Otherwise the serialized fields keep their own values.
            XDataCreateMasterPanel uiData = this.GetComponent<XDataCreateMasterPanel>();
            if (uiData != null)
            {
                this.enabled = uiData.enabled;
                itemRoot = uiData.itemRoot;
                nameInput = uiData.nameInput;
                warnObj = uiData.warnObj;
                _lbCountryIcon = uiData._lbCountryIcon;
                _lbCountryName = uiData._lbCountryName;
            }


            base.Awake();
            // These tutorial hooks are removed again in OnDestroy through removeNewTeachEvent.
            addNewTeachEvent();							//新手高亮引导
			_init();

			// Only in asset-bundle builds outside the tutorial load path: the shared battle helper
			// task is filled with common preload data and started while the player fills in the
			// form.
			if (FS.IS_AB && !FS.IS_TEACHLOAD){
				//预加载 
				m_pTask = AbMgr.AbResMgr.Instance().m_BattleHelperTask;
				PrecacheHelper.setPreLoadDataCommon(m_pTask);
				m_pTask.beginPreLoad();
				//预加载的在这上面
			}

            // send login tlog
            if (PlayerPrefs.GetInt("GameLogin", 0) == 0)
            {
                // Runs only when the "GameLogin" pref is 0 or missing. It reports the start of
                // role creation. If the manager singleton is enabled and flags a new account, it
                // also shows a gift panel whose callback requests the gift.
                ThirdPtfMgr.Instance.EventNotifyCustom("create-role-begin", 1);
                if (TSingleton<GameLogic.Others.CorpsSystem.AfreecaMgr>.GetInstance().enabled && TSingleton<GameLogic.Others.CorpsSystem.AfreecaMgr>.GetInstance().isNewAccount)
                {
                    string promt = string.Format(
                        GameLogic.UILogic.UIStringHelper.GetUIStringInfo(970),
                        GameLogic.UILogic.UIStringHelper.GetUIStringInfo(971)
                        );

                    // show fansing gift panel when role create successfully
                    MessagePresentPanel messagePanel = UIManager.Instance.GetPanel<MessagePresentPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["MessagePresentPanel"], true);
                    messagePanel.Show(GameLogic.UILogic.UIStringHelper.GetUIStringInfo(982),
                                      MessagePresentPanel.PresentType.Chocolate,
                                      promt,
                                      () =>
                                      {
                                          ThirdPtfMgr.Instance.AfreecaTv_reqgitf("ins", "10");
                                      }
                                     );
                }
            }

            // The key is deleted every time, so the report above fires at most once each time the
            // key is stored as 0.
            PlayerPrefs.DeleteKey("GameLogin");
            
        }

		//位置不能随意移动
        void _init()
        {
            // In change mode the photo callback target is the class of the NGUIBasePanel on the
            // parent transform. In creation mode it is this panel's own class.
            _isRegister = TSingleton<UserData>.GetInstance().charId == 0;
            NGUIBasePanel pTmp = null;
            if (!_isRegister)
            {
                pTmp = this.transform.parent.GetComponent<NGUIBasePanel>();//父节点的脚本
            }
            else
            {
                pTmp = this.GetComponent<NGUIBasePanel>();
            }
            // The runtime type name and "_SelectPhotoResult" are passed to SysServer.SetRetMsg on
            // iOS and Android only. Together they name the receiver of the native photo picker's
            // reply.
            string _className = pTmp.GetType().ToString();
            Debug.Log(string.Concat("asdfasf: ", _className));
            //设置回调
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
               Application.platform == RuntimePlatform.Android)
            {
                SysServer.SetRetMsg(_className, "_SelectPhotoResult");
            }
            UIHelper.CheckComponent(itemRoot);
            // These children must exist in the prefab. Transform.Find returns null for a missing
            // path, and reading .gameObject from it throws.
            _objBtnModify = _cachedTransform.Find("Move/ChangeName").gameObject;
            _objItemUploadBig = _cachedTransform.Find("Move/CharIconList/UpdateHeadButton").gameObject;
            _objItemUploadLit = _cachedTransform.Find("Move/CharIconList/Root/CreateMasterIconItemUpload").gameObject;
            _objItemCustom = _cachedTransform.Find("Move/CharIconList/Root/CreateMasterIconItemCustom").gameObject;
            // The country change button is optional. When it exists, its parent is kept as the
            // root that SetCountry shows or hides.
            Transform tf = this.transform.FindChild("Move/Country/Button_Change");
            if (tf != null)
            {
                _objChanageCountry = tf.gameObject;
            }
            if (tf != null)
            {
                _objChanageCountryRoot = tf.parent.gameObject;
            }
            Transform tmpRoot = this.transform.Find("Move/CreateButton");
            if (tmpRoot != null)
            {
                UIHelper.Register(tmpRoot.gameObject).onClick = this.OnClickCreate;
            }
            
            tmpRoot = this.transform.Find("Move/ChangeName");
			// The rename handler is added with += and taken off with -= in OnDestroy. The other
			// buttons replace their onClick with =.
			UIHelper.Register(tmpRoot.gameObject).onClick += OnClickModify;
			UIHelper.Register(_objItemUploadBig.gameObject).onClick = this.OnClickUpload;
			UIHelper.Register(_objItemUploadLit.gameObject).onClick = this.OnClickUpload;
            if (_objChanageCountry)
            {
                UIHelper.Register(_objChanageCountry).onClick = this.ChanageCountryClick;
            }

            // Order matters. InitMasterIcon names the items by index and fills them before
            // InitSelectedItem searches them by HeadIconID, and SetCountry then fills the country
            // labels.
            InitMasterIcon();
            InitSelectedItem();
            SetCountry();
            //监听
			TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.OnNotifyCreatePlayerResult, this._OnNotifyCreatPlayerResult);
			TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.OnSummonerIconUpdateResult, this._OnUpdateSummonerIconResult);
			TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.OnQuitGameSuccss, this._NotifyChangeCountryIDResult);//切换国家后界面重新创建
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NewTeachLoad_GetUserInfo_Finish, OnNotifyTeachLoadGetUserInfo);
        }

		/// <summary>
		/// Stops the preload task, unhooks the rename handler and tutorial events, and removes the
		/// four logic listeners added in _init.
		/// </summary>
		protected override void OnDestroy(){
			if (m_pTask != null){
				AbMgr.AbResMgr.Instance().StopTask(m_pTask);
			}
            Transform tmpRoot = _cachedTransform.Find("Move/ChangeName");
            UIHelper.Register(tmpRoot.gameObject).onClick -= OnClickModify;

            removeNewTeachEvent();

			base.OnDestroy();
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.OnNotifyCreatePlayerResult, this._OnNotifyCreatPlayerResult);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.OnSummonerIconUpdateResult, this._OnUpdateSummonerIconResult);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.OnQuitGameSuccss, this._NotifyChangeCountryIDResult);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.NewTeachLoad_GetUserInfo_Finish, OnNotifyTeachLoadGetUserInfo);
		}

        void Update()
        {
            // Performs the custom-icon selection deferred by _SelectPhotoResult, then clears the
            // flag so it runs once per picked photo.
            if (_needSelCustom)
            {
                _SelIcon(_customIconId);
                _needSelCustom = false;
            }
        }
        //初始化5个头像按钮
        void InitMasterIcon()
        {
            // First pass: each active child is renamed to a running index and hooked to
            // OnClickItem, except the small upload item. The custom item is hooked even when
            // inactive. Example: children A (active), Custom (inactive), B (active) become "0",
            // unchanged, "1".
            int index = 0;
            foreach (Transform item in itemRoot)
            {
                if (item.gameObject.activeSelf)
                {
                    item.name = index.ToString();
                    if (item != _objItemUploadLit.transform)
                    {
                        UIHelper.Register(item.gameObject).onClick += OnClickItem;
                    }
                    index++;
                }
                if (item == _objItemCustom.transform)
                {
                    UIHelper.Register(item.gameObject).onClick += OnClickItem;
                }
            }//end for

            // Second pass: each ChatIconDic entry is sent through UpdateItemInfo to the child
            // named by its position. It stops at the first index with no child of that name.
            Transform tmpRoot = null;
            index = 0;
            foreach (var data in TSingleton<CharManager>.GetInstance().ChatIconDic.Values)
            {
                tmpRoot = itemRoot.Find(index.ToString());
                if (null == tmpRoot)
                {
                    break;
                }
                tmpRoot.SendMessage("UpdateItemInfo", data, SendMessageOptions.DontRequireReceiver);
                index++;
            }//end for
            // Numbered children beyond the icon count are hidden, stopping at the first missing
            // name. Example: with items "0" to "4" and 3 icons, "3" and "4" are hidden.
            for (int i = index; i < itemRoot.childCount; i++)
            {
                tmpRoot = itemRoot.Find(i.ToString());
                if (null == tmpRoot)
                {
                    break;
                }
                tmpRoot.gameObject.SetActive(false);
            }//end for
        }

		void OnClickItem(GameObject sender)
		{
            // Senders without CreateMasterItem and re-clicks on the current icon do nothing.
            // Otherwise every item receives OnItemSelected with the sender, and the id is stored
            // in CreateManager.iconIndex for create and modify.
            CreateMasterItem hIconItem = sender.GetComponent<CreateMasterItem>();
			if (null == hIconItem)
				return;

			if (curSelectedHeadIconID == hIconItem.HeadIconID)
				return;

            curSelectedHeadIconID = hIconItem.HeadIconID;
            if (itemRoot != null)
			    itemRoot.BroadcastMessage("OnItemSelected", sender, SendMessageOptions.DontRequireReceiver);
			CreateManager.iconIndex = curSelectedHeadIconID;
		}

        void InitSelectedItem()
        {
            // A stored head above 10000 is a custom photo. Its texture is requested from
            // SummonerIconMgr and shown in the custom item from the callback, while the custom id
            // is selected at once. Otherwise the item with the stored id is selected, and nothing
            // is highlighted if none matches.
            int curServerId = TSingleton<UserData>.GetInstance().serverId;
            int charHead = TSingleton<UserData>.GetInstance().charHead;
			if (charHead > 10000)
			{
				TSingleton<SummonerIconMgr>.GetInstance().GetCharIcon(curServerId, TSingleton<UserData>.GetInstance().charHead, (obj) => {
                    _OnCustomHeadIconUpdated(charHead, TSingleton<SummonerIconMgr>.GetInstance().GetCharIcon(curServerId, charHead));
                } );
				CreateManager.iconIndex = _customIconId;
                _SelIcon(_customIconId);
			}else
			{
            	_SelIcon( TSingleton<UserData>.GetInstance().charHead);
			}
            
        }

        void OnClickCreate(GameObject go)
        {
            // Scaling x and y to zero hides any earlier warning before the name is checked.
            warnObj.transform.localScale = new Vector3(0f, 0f, 1f);
            if (null == nameInput)
                return;

            // An invalid name stops here; CheckPlayerName has already shown the reason.
            if (!CheckPlayerName(nameInput.value))
			    return;

            languageType = TSingleton<LanguageManager>.GetInstance().GetCurLanguageId();
			countryID = TSingleton<UserData>.GetInstance().charCountry;

			stCreatePlayerParam param = new stCreatePlayerParam();
			param.name = nameInput.value;
			// A custom choice sends UpdateIconPositon and sets _bNeedUploadIcon. The photo follows
			// only after the create result reports success.
			if (CreateManager.iconIndex != _customIconId)
			{
				param.iconIndex = CreateManager.iconIndex;
			}else
			{
                _bNeedUploadIcon = true;
				param.iconIndex = CreateMasterPanel.UpdateIconPositon;
			}
			param.networkType = (byte)Device.GetNetworkState();
			param.device = Device.GetDeviceType();
			param.countryID = countryID;
			param.languageType = (byte)languageType;


            // The request leaves as a UI logic event. The answer returns through the
            // OnNotifyCreatePlayerResult listener.
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.OnSendCreatePlayer, param);
        }

        private bool CheckPlayerName(string inputName)
        {
            // Null or empty names show message 380, and names over 14 bytes show 279; both return
            // false. A name of exactly 14 bytes passes.
            if (string.IsNullOrEmpty(inputName))
            {
                ShowMessage(UIHelper.getString(380));
                return false;
            }
            if (UIHelper.GetStringByteCount(inputName) > MaxPlayerNameByteCount)
            {
                ShowMessage(UIHelper.getString(279));
                return false;
            }
            return true;
        }

        void ChanageCountryClick(GameObject go)
        {
            // The state value tells the nationality panel it was opened from here. The new country
            // comes back through the quit-game event, which calls SetCountry again.
            SelectNationalityPanel.countryState = LoginCountryState.CreateMaster;
            UIManager.Instance.GetPanel<SelectNationalityPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["SelectCountryPanel"], true).Show();
        }

        void _NotifyChangeCountryIDResult(object param)
        {
            SetCountry();
        }

        void SetCountry()
        {
            // With country selection on and no country stored, the device country key is mapped
            // through CountryKeyMananger. An empty key falls back to country 1.
            if (TSingleton<UserData>.GetInstance().charCountry == 0 && TSingleton<UserData>.GetInstance().COUNTRY)
            {
                string _countryKey = Device.getCountry ();
				if (!string.IsNullOrEmpty(_countryKey)) {
					TSingleton<UserData>.GetInstance().charCountry = TSingleton<CountryKeyMananger>.GetInstance ().GetDataByCountryKey (_countryKey);
				} else {
					TSingleton<UserData>.GetInstance().charCountry = 1;
				}
            }

            int charCountry = TSingleton<UserData>.GetInstance().charCountry;

            if (_objChanageCountryRoot != null)
            {
                // The change-country root is visible only when UserData.COUNTRY is true.
                _objChanageCountryRoot.SetActive(TSingleton<UserData>.GetInstance().COUNTRY);
            }
            if (_lbCountryIcon)
            {
                CountryFlag.SetCountryFlag(_lbCountryIcon, charCountry);
            }
            if (_lbCountryName)
            {
                // An unknown positive id falls back to entry 1. The label shows the second
                // underscore-separated part of countryName, so "A_B" becomes ":  B"; a name
                // without an underscore is shown whole. With no data at all, the label is ":".
                NationalityData data = TSingleton<NationalityManager>.GetInstance().GetDataListByID(charCountry);
				if(data == null && charCountry > 0)
				{
					data = TSingleton<NationalityManager>.GetInstance().GetDataListByID(1);
				}
                if (data != null)
                {
                    string curCountryName = "C_China";
                    curCountryName = data.countryName;
                    string[] str = curCountryName.Split('_');
                    if (str.Length > 1)
                    {
                        curCountryName = str[1];
                    }
                    _lbCountryName.text = ":  " + curCountryName;
                }
                if (data == null)
                {
                    _lbCountryName.text = ":";
                }
            }
        }

        /// <summary>
        /// The warning is driven by its animation clip. A non-empty text plays forward from 0. An
        /// empty text plays backward from the end, but only while the warning is scaled open.
        /// </summary>
        public void ShowMessage(string msg)
        {
            if (warnObj != null)
            {
                UILabel objLabel = warnObj.GetComponentInChildren<UILabel>();
                if (objLabel != null)
                {
                    objLabel.text = msg;
                }
                if (msg == string.Empty)
                {
                    if (warnObj.transform.localScale.x > 0f && warnObj.animation != null)
                    {
                        warnObj.animation[warnObj.animation.clip.name].speed = -1;
                        warnObj.animation[warnObj.animation.clip.name].time = warnObj.animation[warnObj.animation.clip.name].length;
                        warnObj.animation.Play();
                    }
                }
                else
                {
                    if (warnObj.animation != null)
                    {
                        warnObj.animation[warnObj.animation.clip.name].speed = 1;
                        warnObj.animation[warnObj.animation.clip.name].time = 0;
                        warnObj.animation.Play();
                    }
                }
            }
        }


        public override void Show()
        {
            base.Show();
        }


        /// <summary>
        /// Returns true at once; the real base.Hide runs only after the back animation ends. The
        /// preload task is stopped and the warning retracted first.
        /// </summary>
        public override bool Hide()
        {
			if (m_pTask != null){
				AbMgr.AbResMgr.Instance().StopTask(m_pTask);
			}
            animation.Play("CreateMasterBackAnimation");
            // Started by name so the coroutine receives the clip length as its wait time.
            StartCoroutine("WaitQuitCreateMaster", animation["CreateMasterBackAnimation"].length);
            ShowMessage(string.Empty);
            return true;
        }

        IEnumerator WaitQuitCreateMaster(float fTime)
        {
            yield return new WaitForSeconds(fTime);
            base.Hide();
        }


        /// <summary>
        /// Opens the native picker with 1 on iOS and 0 on Android. On other platforms t stays -1
        /// and only a log line results. The picked photo arrives later in _SelectPhotoResult.
        /// </summary>
        void OnClickUpload(UnityEngine.GameObject go)
        {
            Debug.Log("OnClickUpload");
            int t = -1;
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                t = SysServer.OpenSelPhotoView(1);
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                t = SysServer.OpenSelPhotoView(0);
            }
            if (t != 0)
            {
                Debug.Log("photo error");
            }
        }

        void OnClickModify(UnityEngine.GameObject go)
        {
            // Icon change for an existing character. It is ignored during an upload and when the
            // chosen index already equals the stored head. A custom choice uploads only once per
            // picked photo; a built-in choice sends its id with an empty path.
            if (IsUpLoadHeadIconIng)
                return;
            Debug.Log("OnClickModify");
            warnObj.transform.localScale = new Vector3(0f, 0f, 1f);
            if (CreateManager.iconIndex != TSingleton<UserData>.GetInstance().charHead)
            {
                ReqUpdateSummonerSend.SummonerSendData data = new ReqUpdateSummonerSend.SummonerSendData();
                if (CreateManager.iconIndex == _customIconId)
                {
                    if (_canUploadCustomIcon)
                    {
                        _RequestCustomUpdateSummonerIcon();
                        _canUploadCustomIcon = false;
                    }
                }
                else
                {
                    Debug.Log("CreateManager.iconIndex:" + CreateManager.iconIndex);
                    data.strPath = string.Empty;
                    data.iconId = CreateManager.iconIndex;
                    TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.OnSummonerIconUpdateRequest, data);
                }
            }
        }

        /// <summary>
        /// Searches the direct children of itemRoot for the given HeadIconID. The first match is
        /// broadcast as selected and stored in both CreateManager.iconIndex and
        /// curSelectedHeadIconID. No match leaves the selection unchanged.
        /// </summary>
        void _SelIcon(int iconId)
        {
            Debug.Log("_SelIcon iconId:" + iconId);
            for (int i = 0; i < itemRoot.childCount; i++)
            {
                CreateMasterItem hIconItem = itemRoot.GetChild(i).GetComponent<CreateMasterItem>();
                if (hIconItem != null)
                {
                    if (hIconItem.HeadIconID == iconId)
                    {
                        Debug.Log("OnItemSelected");
                        if (itemRoot != null)
                            itemRoot.BroadcastMessage("OnItemSelected", hIconItem.gameObject, SendMessageOptions.DontRequireReceiver);
                        CreateManager.iconIndex = hIconItem.HeadIconID;
                        curSelectedHeadIconID = hIconItem.HeadIconID;
                        break;
                    }
                }
            }// end for
        }

        //选照片后回调
        public void _SelectPhotoResult(string strData)
        {
            // Called by name from the native side; strData is not read, and the path comes from
            // SysServer.GetPhotoImgPath. An empty path ends here, and a missing file shows message
            // 383.
            Debug.Log("_SelectPhotoResult");
            _canUploadCustomIcon = true;
            string imgPath = SysServer.GetPhotoImgPath();
            Debug.Log("imagePath:" + imgPath);
            if (imgPath != string.Empty)
            {
                if (!File.Exists(imgPath))
                {
                    UIManager.Instance.GetPanel<MessageOKPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(383), MessageTipType.Default);
                    return;
                }
                byte[] imageBytes = File.ReadAllBytes(imgPath);
                Debug.Log("imageBytes" + imageBytes.Length);
                CreateManager.iconIndex = _customIconId;
                // The 85 by 85 size is only a starting size; LoadImage replaces it with the
                // dimensions of the decoded file.
                Texture2D image = new Texture2D(85, 85);
                image.LoadImage(imageBytes);

                if (image != null)
                {
                    _OnCustomHeadIconUpdated(_customIconId, image);
                    _needSelCustom = true;
                }
            }
        }
        /// <summary>
        /// Swaps the big upload button for the small one plus the custom item, puts the texture
        /// into the custom item, then broadcasts the icon id, not a GameObject, as the selection.
        /// </summary>
        void _OnCustomHeadIconUpdated(int headIconID, Texture2D headIcon)
        {
            _objItemUploadBig.SetActive(false);
            _objItemUploadLit.SetActive(true);
            _objItemCustom.SetActive(true);
            CreateMasterItem hIconItem = _objItemCustom.GetComponent<CreateMasterItem>();
            if (hIconItem != null)
            {
                hIconItem.UpdateItemInfo(headIconID, headIcon);
            }
            itemRoot.BroadcastMessage("OnItemSelected", headIconID, SendMessageOptions.DontRequireReceiver);
        }
        //发起更换头像请求
        void _RequestCustomUpdateSummonerIcon()
        {
            // On devices the path is read again from SysServer, so the last picked photo is sent.
            // The request goes out only if that file exists; otherwise message 383 is shown and
            // the upload flag stays clear.
            string path = string.Empty;
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.Android)
            {
                path = SysServer.GetPhotoImgPath();
            }
            else
            {
                path = _imgPathEditor;
            }           
            ReqUpdateSummonerSend.SummonerSendData data = new ReqUpdateSummonerSend.SummonerSendData();
			data.strPath = path;
			data.iconId = _customIconId;
            if (File.Exists(path))
            {
                _isUploadHeadIconIng = true;
                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.OnSummonerIconUpdateRequest, data);
            }
            else
            {
                UIManager.Instance.GetPanel<MessageOKPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(383), MessageTipType.Default);
            }
        }
        /// <summary>
        /// A null param means success, and any other value is ignored. On success the custom photo
        /// is uploaded if one was chosen, new-player settings are applied and the platform is told
        /// that creation ended.
        /// </summary>
        void _OnNotifyCreatPlayerResult(object param)
        {
			if (object.Equals(null, param))
            {
                Debug.Log("CreatePlayer success!");
                if (_bNeedUploadIcon)
                {
                    _RequestCustomUpdateSummonerIcon();
                }
                TSingleton<SystemSettingManager>.GetInstance().NewPlayerSetting();
                ThirdPtfMgr.Instance.bCreateRole = true;

                // send event after create role
                ThirdPtfMgr.Instance.EventNotifyCustom("create-role-end", 1);
            }
        }
        /// <summary>
        /// The tutorial user-info event closes this panel through the animated Hide.
        /// </summary>
        void OnNotifyTeachLoadGetUserInfo(object param)
        {
            Hide();
        }
        // 选择头像/上传头像后回调
        void _OnUpdateSummonerIconResult(object param)
        {
            // param is unboxed as int. 0 means failure and shows message 383. Otherwise the id
            // becomes charHead; a built-in id (10000 or less) restores the big upload button and
            // hides the custom items, and in change mode message 382 is shown.
            int iconId = (int)param;
            Debug.Log("_OnUpdateSummonerIconResult iconId:" + iconId);
            _isUploadHeadIconIng = false;
            if (iconId != 0)
            {
				TSingleton<UserData>.GetInstance().setCharHead(iconId);
                if (iconId > 10000)
                {
                    Debug.Log("_OnUpdateSummonerIconResult charHead:" + TSingleton<UserData>.GetInstance().charHead);
                    string _imgName = iconId.ToString() + ".jpg";
                    Debug.Log("_OnUpdateSummonerIconResult:" + _imgName);

                    int serid = TSingleton<UserData>.GetInstance().serverId;
                }
                else
                {
                    _objItemUploadBig.SetActive(true);
                    _objItemUploadLit.SetActive(false);
                    _objItemCustom.SetActive(false);
                }
                if (!_isRegister)
                {
                    UIManager.Instance.GetPanel<MessageOKPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(382), MessageTipType.Default);
                }
            }
            else
            {
                UIManager.Instance.GetPanel<MessageOKPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(383), MessageTipType.Default);
            }
        }

        /// <summary>
        /// Read by OnClickModify to block clicks while a custom upload is in progress.
        /// </summary>
        public bool IsUpLoadHeadIconIng 
        {
            get { return _isUploadHeadIconIng; }
        }
		
		#region 新手高亮引导
		/// <summary>
		/// Four tutorial steps map to three handlers; CreateMaster_Upload and CreateMaster_Save
		/// share clickUploadHeadIconButton. removeNewTeachEvent mirrors this list.
		/// </summary>
		private void addNewTeachEvent(){
			TSingleton<NewComerSystem>.GetInstance ().AddEventListener (NewComerSystem.NewComerTeachEventType.CreateMaster_Select_CustomIcon, getSelectHeadIconButton);
			TSingleton<NewComerSystem>.GetInstance ().AddEventListener (NewComerSystem.NewComerTeachEventType.CreateMaster_Upload, clickUploadHeadIconButton);
			TSingleton<NewComerSystem>.GetInstance ().AddEventListener (NewComerSystem.NewComerTeachEventType.CreateMaster_SelUploadPic, getUploadHeadIconButton);
			TSingleton<NewComerSystem>.GetInstance ().AddEventListener (NewComerSystem.NewComerTeachEventType.CreateMaster_Save, clickUploadHeadIconButton);
		}

		private void removeNewTeachEvent(){
			TSingleton<NewComerSystem>.GetInstance ().RemoveEventListener (NewComerSystem.NewComerTeachEventType.CreateMaster_Select_CustomIcon, getSelectHeadIconButton);
			TSingleton<NewComerSystem>.GetInstance ().RemoveEventListener (NewComerSystem.NewComerTeachEventType.CreateMaster_Upload, clickUploadHeadIconButton);
			TSingleton<NewComerSystem>.GetInstance ().RemoveEventListener (NewComerSystem.NewComerTeachEventType.CreateMaster_SelUploadPic, getUploadHeadIconButton);
			TSingleton<NewComerSystem>.GetInstance ().RemoveEventListener (NewComerSystem.NewComerTeachEventType.CreateMaster_Save, clickUploadHeadIconButton);
		}

		/// <summary>
		/// 点击系统头像后
		/// </summary>
		private void clickUploadHeadIconButton(object obj){
			// Moves the highlighted button back under the parent saved by a get handler, turns it
			// off and on, clears the tutorial target and marks the step finished. It relies on a
			// get handler having run first to fill TargetButtonSourceParent.
			NewComerTeachPanel _teachPanel = UIManager.Instance.GetPanelWithType<NewComerTeachPanel> ();
			((GameObject)obj).transform.parent = _teachPanel.TargetButtonSourceParent;
			((GameObject)obj).SetActive (false);
			((GameObject)obj).SetActive (true);
			_teachPanel.TargetButton = null;
			_teachPanel.TargetButtonSourceParent = null;
			TSingleton<NewComerSystem>.GetInstance ().CurStepIsFinsh = true;
		}

		private void getUploadHeadIconButton(object obj){
			// Reparents the big upload button under the tutorial object so it can be highlighted.
			// Its old parent is saved for clickUploadHeadIconButton to restore.
			Transform _target = _objItemUploadBig.transform;
			NewComerTeachPanel _teachPanel = UIManager.Instance.GetPanelWithType<NewComerTeachPanel> ();
			_teachPanel.TargetButtonSourceParent = _target.parent;
			_target.parent = ((GameObject)obj).transform;
			_teachPanel.TargetButton = _target.gameObject;
		}

		private void getSelectHeadIconButton(object obj){
			// Works like getUploadHeadIconButton, but moves the whole icon list root instead of a
			// single button.
			Transform _target = itemRoot;
			NewComerTeachPanel _teachPanel = UIManager.Instance.GetPanelWithType<NewComerTeachPanel> ();
			_teachPanel.TargetButtonSourceParent = _target.parent;
			_target.parent = ((GameObject)obj).transform;
			_teachPanel.TargetButton = _target.gameObject;
		}

		#endregion
    }
}
