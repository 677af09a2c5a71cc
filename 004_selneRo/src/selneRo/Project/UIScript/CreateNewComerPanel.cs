/*
 * Drives the character-creation screen. On Show it finds the country widgets, hooks the buttons
 * and the NewComerSystem and UILogicManager events, requests a batch of random names unless
 * RANDOMNAME is set, and draws the current country. The random-name button walks NewComerSystem's
 * NameList and asks for more names when it runs low. The confirm button checks the name's byte
 * length and sends a create request, and the result comes back through the eCreateFail or
 * eCreateSuccess events. The country is picked in SelectNationalityPanel and reported back through
 * CreateMaster_SelectCountry_Return, which redraws it from UserData.charCountry.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.UILogic;
using selneRo.DataManager.Nationality;
using selneRo.GameLogic.UILogic.GameHallLogic;
using selneRo.Project.Assets.Scripts.CreatMasterScript;
using selneRo.GameLogic.Others;
using System.Text;


namespace selneRo.Project.UIScript
{
    public class CreateNewComerPanel : NGUIBasePanel
    {
        private GameObject ensureButton;
        private GameObject randomNameButton;
        private UILabel tip;
        private UIInput inputName;

        private GameObject _objChanageCountry;
        private GameObject _objChanageCountryRoot;
        private int countryID;
        /// <summary>
        /// Starts at 1 but is overwritten with the current language id on every create request.
        /// </summary>
        private int languageType = 1;

        /// <summary>
        /// Index into NewComerSystem's NameList of the next name the random button will offer.
        /// </summary>
        private int currentNameIndex;
        
        UISprite _lbCountryIcon;
        UILabel _lbCountryName;
        
        protected override void Awake()
        {
            XDataCreateNewComerPanel dataComponent = base.GetComponent<XDataCreateNewComerPanel>();
            if(dataComponent != null)
            {
                base.enabled = dataComponent.enabled;
                this.ensureButton = dataComponent.ensureButton;
                this.randomNameButton = dataComponent.randomNameButton;
                this.tip = dataComponent.tip;
                inputName = dataComponent.nameInput;
            }
        }

        public override void Show()
        {
            base.Show();
            initUI();
            addListener();
            Debug.Log("请求随机名称列表时间：" + Time.time);
            
            // Marks role creation as in progress on the third-party manager, then reports the
            // create-role-begin event.
            ThirdPtfMgr.Instance.bCreateRole = true;

            ThirdPtfMgr.Instance.EventNotifyCustom("create-role-begin", 1);

            // With RANDOMNAME set, initUI hides the random button, so no name list is requested.
            if (!UserData.GetInstance().RANDOMNAME)
            {
                NewComerSystem.GetInstance().ReqNewComerNameList();
            }
            
            SetCountry();
        }
        void initUI()
        {
            if(UserData.GetInstance().RANDOMNAME)
            {
                randomNameButton.SetActive(false);
            }
            else
            {
                randomNameButton.SetActive(true);
            }
            // The change-country button's parent holds the whole country block, including the flag
            // sprite and the country label looked up below.
            Transform tran = transform.FindChild("Move/Country/Button_Change");
            if(null != tran)
            {
                _objChanageCountry = tran.gameObject;
            }
            if(null != tran)
            {
                _objChanageCountryRoot = tran.parent.gameObject;
            }
            
            _lbCountryIcon = _objChanageCountryRoot.transform.FindChildComponentByName<UISprite>("CountryIcon");
            _lbCountryName = _objChanageCountryRoot.transform.FindChildComponentByName<UILabel>("Label_Country");
        }

        public override bool Hide()
        {
            return base.Hide();
        }

        protected override void OnDestroy ()
        {
            base.OnDestroy ();
            removeListener();
        }

        void addListener()
        {
            UIEventListener.Get(ensureButton).onClick = createNewComer;
            UIEventListener.Get(randomNameButton).onClick = randomName;
            NewComerSystem.GetInstance().AddEventListener(NewComerSystem.NewComerTeachEventType.eCreateFail, createFaile);
            NewComerSystem.GetInstance().AddEventListener(NewComerSystem.NewComerTeachEventType.eCreateSuccess, createSuccess);
            NewComerSystem.GetInstance().AddEventListener(NewComerSystem.NewComerTeachEventType.eRandomName, initRandomName);
            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.HeroInfo_ChangeCountry, OnNotifyTeachLoadGetUserInfo);
            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.CreateMaster_SelectCountry_Return, _NotifyChangeCountryIDResult);  
            if(null != _objChanageCountry)
            {
                UIHelper.Register(_objChanageCountry).onClick = ChanageCountryClick;
            }
        }

        /// <summary>
        /// Called only from OnDestroy, so the event listeners stay registered while the panel is
        /// hidden.
        /// </summary>
        void removeListener()
        {
            NewComerSystem.GetInstance().RemoveEventListener(NewComerSystem.NewComerTeachEventType.eCreateFail, createFaile);
            NewComerSystem.GetInstance().RemoveEventListener(NewComerSystem.NewComerTeachEventType.eCreateSuccess, createSuccess);
            NewComerSystem.GetInstance().RemoveEventListener(NewComerSystem.NewComerTeachEventType.eRandomName, initRandomName);
            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.HeroInfo_ChangeCountry, OnNotifyTeachLoadGetUserInfo);
            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.CreateMaster_SelectCountry_Return, _NotifyChangeCountryIDResult);   
        }

        void OnNotifyTeachLoadGetUserInfo(object obj)
        {
        }
        
        void randomName(GameObject go)
        {
            // The index wraps to 0 once it has passed the end of the list; this happens before the
            // empty check.
            if(currentNameIndex >= NewComerSystem.GetInstance().NameList.Count)
            {
                currentNameIndex = 0;
            }
            if(NewComerSystem.GetInstance().NameList.Count <= 0)
            {
                return;
            }
            inputName.value = NewComerSystem.GetInstance().NameList[currentNameIndex];

            currentNameIndex++;

            // Requests more names when fewer than five unused ones remain. With 10 names, taking
            // index 5 moves the index to 6, and 6 + 5 > 10, so a new list is requested.
            if(currentNameIndex + 5 > NewComerSystem.GetInstance().NameList.Count)
            {
                NewComerSystem.GetInstance().ReqNewComerNameList();
            }
        }

        void createNewComer(GameObject go)
        {
            if(checkNameIsLegal())
            {
                // Language and country are read at click time rather than at Show, so a country
                // chosen in the selection panel is the one sent.
                languageType = LanguageManager.GetInstance().GetCurLanguageId();
                countryID = UserData.GetInstance().charCountry;
                
                stCreatePlayerParam param = default(stCreatePlayerParam);
                param.name = inputName.value;
                param.iconIndex = CreateManager.iconIndex;
                param.networkType = (byte)Device.GetNetworkState();
                param.device = Device.GetDeviceType();
                param.countryID = countryID;
                param.languageType = (byte)languageType;
                Debug.Log("创建角色时间：" + Time.time);
                // Clears any earlier error before the request goes out and the result event
                // arrives.
                tip.text = string.Empty;
                NewComerSystem.GetInstance().ReqCreateNewComer(param);
            }
            else
            {
                // NGUI colour markup shows the message in red; the text is UI string 3474.
                tip.text = "[ff0000]" + UIStringHelper.GetUIStringInfo(3474);
            }
        }
        
        void createFaile(object obj)
        {
            tip.text = "[ff0000]" + UIStringHelper.GetUIStringInfo(3475);
            inputName.value = (string)obj;
        }

        void initRandomName(object obj)
        {
            Debug.Log("收到随机名称列表时间：" + Time.time);
            // Fills the input with the next name as soon as a list arrives.
            randomName(randomNameButton);
        }

        bool checkNameIsLegal()
        {
            // The limit counts UTF-8 bytes, not characters. 18 ASCII letters pass, but 3-byte CJK
            // characters allow only 6, since 7 of them take 21 bytes. An empty name passes.
            return Encoding.UTF8.GetByteCount(inputName.value) <= 18;
        }

        void createSuccess(object obj)
        {
            // Only a null payload applies the new-player settings and reports create-role-end; any
            // other payload just hides the panel.
            if(null == obj)
            {
                SystemSettingManager.GetInstance().NewPlayerSetting();
                ThirdPtfMgr.Instance.EventNotifyCustom("create-role-end", 1);
            }
            Debug.Log("创建角色成功时间：" + Time.time);
            Hide();
        }
        
        
        void ChanageCountryClick(GameObject go)
        {
            // The static state is set before the selection panel is fetched and shown; the chosen
            // country comes back through the CreateMaster_SelectCountry_Return event, which is
            // handled below.
            SelectNationalityPanel.countryState = LoginCountryState.CreateMaster;
            PlayerUIManager.UIManager.Instance.GetPanel<SelectNationalityPanel>(UIPrefabManager.UIDefine["SelectCountryPanel"], true).Show();
        }
        void _NotifyChangeCountryIDResult(object param)//国家变更结果返回
        {
            SetCountry();
        }
        
        void SetCountry()
        {
            // Runs only when no country is set yet and the COUNTRY flag is on. The device's
            // country code is mapped to an id, or id 1 is used when the device reports no code.
            if(UserData.GetInstance().charCountry == 0 && UserData.GetInstance().COUNTRY)
            {
                string countryCode = Device.getCountry();
                if(!string.IsNullOrEmpty(countryCode))
                {
                    UserData.GetInstance().charCountry = CountryKeyMananger.GetInstance().GetDataByCountryKey(countryCode);
                }
                else
                {
                    UserData.GetInstance().charCountry = 1;
                }
            }
            
            int countryId = UserData.GetInstance().charCountry;
            if(null != _objChanageCountryRoot)
            {
                // The whole country block is visible only while the COUNTRY flag is set.
                _objChanageCountryRoot.SetActive(UserData.GetInstance().COUNTRY);
            }
            if(_lbCountryIcon)
            {
                CountryFlag.SetCountryFlag(_lbCountryIcon, countryId);
            }
            
            if(_lbCountryName)
            {
                var info = NationalityManager.GetInstance().GetDataListByID(countryId);
                if(null == info)
                {
                    // An unknown positive id falls back to the entry for id 1; an id of 0 or less
                    // leaves info null.
                    if(countryId > 0)
                    {
                        info = NationalityManager.GetInstance().GetDataListByID(1);
                    }
                }
                if(null != info)
                {
                    string value = "C_China";
                    value = info.countryName;
                    // Keeps the second underscore-separated part, e.g. "C_China" becomes "China"
                    // and the label reads ":  China"; a name with no underscore is shown whole.
                    string[] values = value.Split(new char[]{'_'});
                    if(values.Length > 1)
                    {
                        value = values[1];
                    }
                   
                    _lbCountryName.text = ":  "+ value;
                }
                if(null == info)
                {
                    // When no entry is found, the label shows only the colon.
                    _lbCountryName.text = ":";
                }
            }
        }
    }
}
