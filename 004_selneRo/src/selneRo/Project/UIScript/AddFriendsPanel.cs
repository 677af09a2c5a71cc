/*
 * Runs the add-friend screen as a small state machine over three sub-panels, plus a None state
 * that hands control back to a parent through StateChanged. The first sub-panel shows the player's
 * own account text and a QR code; the second takes a typed account number; the third is a card for
 * the player that was found. Show builds the component references and event listeners once, then
 * enters SearchType. A typed number is checked by _IsFitInputFormat and raised as a search event,
 * and the search notification fills the card from the first result and switches to AddPanel. A QR
 * scan is decoded back into a character and server pair and raised as a sweep-add event. The
 * listeners are removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using selneRo.DataManager.HonorData;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Char;
using selneRo.Project.Assets.Scripts.DataManager.Error;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.UIScript;
using selneRo.RemoteScript;
using cybeZo;
using selneRo.GameLogic.UILogic;
using Object = UnityEngine.Object;

namespace selneRo.Project.UIScript
{
    public class AddFriendsPanel:NGUIBasePanel
    {
        public enum PanelUIState
        {
            None,
            SearchType,
            InputAccount,
            AddPanel
        };

        /// <summary>
        /// Signature of StateChanged, which fires only on entering None, after NextState has been
        /// set to MyFriends.
        /// </summary>
        public delegate void FriendsStateHandler();

        private bool _bInit = false;

        private UITexture TextureCode;
        // None until the first Show enters SearchType (_InitComponent hides every sub-panel).
        private PanelUIState CurrentUIState = PanelUIState.None;
        private GameObject _objSearchTypePanel = null;
        private GameObject _objInputAccountPanel = null;
        private GameObject _objAddPanel = null;
        private UILabel _CharId;
        private UITexture _texIcon;
        private UILabel _lbCharName;
        private UILabel _lbCharHonor;
        private UITexture _texHeadFrame;
        private GameObject _objInfo = null;
        private UISprite _CountryIcon = null;
        private UILabel _lbInputName;
        private UIInput _input;
        /// <summary>
        /// Holds the first search result; the Add button and the icon download callback both read
        /// it.
        /// </summary>
        private FriendData _curFriendData = null;
        private Animation _anim;

        protected override void Awake()
        {
            XDataAddFriendsPanel XD = GetComponent<XDataAddFriendsPanel>();
            if (XD != null)
            {
                enabled = XD.enabled;
            }

            base.Awake();
        }

        public override void Show()
        {
            base.Show();

            // Component lookups and listeners are set up once per instance; later Show calls only
            // reset the state and the account text.
            if (false == _bInit)
            {
                _Init();
            }
            _InitWhenShow();
        }

        private void _InitWhenShow()
        {
            // Has no effect if the state is already SearchType, because SetState ignores a
            // repeated state; the first Show enters it from None.
            SetState(PanelUIState.SearchType);

            if (_CharId != null)
            {
                // The account text is the character ID followed directly by whatever
                // ServerIDString returns for this server.
                _CharId.text = string.Format("{0}{1}", UserData.GetInstance().charId, UIStringHelper.ServerIDString(UserData.GetInstance().serverId));
            }
        }

        public override bool Hide()
        {
            return base.Hide();
        }

        protected override void OnDestroy()
        {
            _Remove();
            base.OnDestroy();
        }

        private void _Init()
        {
            _InitComponent();
            _InitListener();
            _bInit = true;
        }

        public event FriendsStateHandler StateChanged;
        /// <summary>
        /// Set just before StateChanged is raised, so handlers can read where to go next.
        /// </summary>
        public FriendsUIState NextState { get; private set; }

        private void _InitTextureCode()
        {       
            if (TextureCode != null)
            {
                string strCode = QRCoder.GetGameFlag();
                
                // The QR payload is the game flag followed by "charId,serverId", the same layout
                // that _DecodeQRCoderImgResult parses back.
                strCode += UserData.GetInstance().charId.ToString() + "," + UserData.GetInstance().serverId.ToString();
                
                string strImgPath = QRCoder.CreateQRImage(strCode, TextureCode.width);
               
                // CreateQRImage returns a file path; an empty string means no image, and the
                // texture is left unchanged.
                if (strImgPath != string.Empty)
                {
                    Texture2D codeTexture = new Texture2D(TextureCode.width, TextureCode.width);

                    byte[] imgBytes = System.IO.File.ReadAllBytes(strImgPath);

                    // LoadImage replaces the pixels and resizes the texture to the decoded image,
                    // so the square size above is only a starting size.
                    codeTexture.LoadImage(imgBytes);

                    if (codeTexture != null)
                    {
                        TextureCode.mainTexture = codeTexture;
                    }
                }
            }
        }
        
        private void _InitComponent()
        {

            Transform trans = transform;

            _objSearchTypePanel = trans.Find("SearchTypePanel").gameObject;
            if (_objSearchTypePanel != null)
            {
                Transform transSearchTypePanel = _objSearchTypePanel.transform;
                TextureCode = transSearchTypePanel.Find("Texture_Code").GetComponent<UITexture>();

                GameObject btnSweep = transSearchTypePanel.Find("Button_Sweep").gameObject;
                if (btnSweep != null)
                {
                    UIEventListener.Get(btnSweep).onClick = _OnClickSweep;
                }

                GameObject btnInputAccount = transSearchTypePanel.Find("Button_InputAccount").gameObject;
                Debug.Log("btnInputAccount =" + (btnInputAccount == null));
                if (btnInputAccount != null)
                {
                    UIEventListener.Get(btnInputAccount).onClick = _OnClickInputAccount;
                }

                _CharId = transSearchTypePanel.Find("Label_Account").GetComponent<UILabel>();
                _InitTextureCode();
                // Each sub-panel is hidden once it is wired, so only SetState decides what is
                // visible from then on.
                _objSearchTypePanel.SetActive(false);
            }

            _objInputAccountPanel = trans.Find("InputAccountPanel").gameObject;
            if (_objInputAccountPanel != null)
            {
                Transform transInputAccountPanel = _objInputAccountPanel.transform;
                _input = transInputAccountPanel.Find("Input").GetComponent<UIInput>();
                _lbInputName = transInputAccountPanel.Find("Input/Label_Name").GetComponent<UILabel>();
                if (_lbInputName != null)
                {
                    _lbInputName.text = string.Empty;
                }
                if (_input)
                {
                    // The number pad matches the digits-only rule in _IsFitInputFormat.
                    _input.keyboardType = UIInput.KeyboardType.NumberPad;
                    EventDelegate ed = new EventDelegate();
                    // The submit handler is bound by method name, so the string must keep matching
                    // _OnSubmitInput if that method is renamed.
                    ed.Set(this, "_OnSubmitInput");
                    _input.onSubmit.Add(ed);             
                }
                _objInputAccountPanel.SetActive(false);
            }

            _objAddPanel = trans.Find("AddPanel").gameObject;
            if (_objAddPanel != null)
            {
                Transform transAddPanel = _objAddPanel.transform;
                _texIcon = transAddPanel.Find("Texture_Icon").GetComponent<UITexture>();
                _lbCharName = transAddPanel.Find("Label_Name").GetComponent<UILabel>();
                _lbCharHonor = transAddPanel.Find("Label_Honor").GetComponent<UILabel>();
                _texHeadFrame = transAddPanel.Find("HeadFrame").GetComponent<UITexture>();

                Transform transCountryIcon=transAddPanel.FindChild("CountryIcon");
                if(transCountryIcon!=null)
                {
                    _CountryIcon = transCountryIcon.GetComponent<UISprite>();
                }
                
                GameObject btnAdd = transAddPanel.Find("AddButton").gameObject;
                GameObject btnCancel = transAddPanel.Find("CancelButton").gameObject;
                UIEventListener.Get(btnAdd).onClick = _OnClickAddButton;
                UIEventListener.Get(btnCancel).onClick = _OnClickCancelButton;
                _objAddPanel.SetActive(false);
            }

            _objInfo = trans.Find("Label_Info").gameObject;
        }

        private void _InitListener()
        {
            // Each listener added here must be removed in _Remove with the same delegate, or the
            // singleton keeps calling this destroyed panel.
            TSingleton<global::selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().AddEventListener(global::selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.RefreshSearchList, _OnNotifySearchListUpdated);
            TSingleton<global::selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().AddEventListener(global::selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.AddFriendResult, _OnNotifyAddFriendResult);
            TSingleton<global::selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().AddEventListener(global::selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.SweepAddResult, _OnNotifySweepAddFriendResult);
        }

        private void _Remove()
        {
            TSingleton<global::selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RemoveEventListener(global::selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.RefreshSearchList, _OnNotifySearchListUpdated);
            TSingleton<global::selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RemoveEventListener(global::selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.AddFriendResult, _OnNotifyAddFriendResult);
            TSingleton<global::selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RemoveEventListener(global::selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.SweepAddResult, _OnNotifySweepAddFriendResult);
        }

        public void SetState(PanelUIState type)
        {
            // A repeated state is ignored, so _OnExit and _OnEnter do not run again and the
            // sub-panel is not toggled.
            if (CurrentUIState == type)
            {
                return;
            }

            PanelUIState newType = type;
            // The old state is exited before the new one is entered, and CurrentUIState changes
            // only afterwards, so a StateChanged handler still sees the old state.
            _OnExit(CurrentUIState);
            _OnEnter(newType);
            CurrentUIState = newType;
        }

        /// <summary>
        /// Steps back one level: AddPanel goes to InputAccount, InputAccount to SearchType, and
        /// SearchType to None. In None it does nothing.
        /// </summary>
        public void OnReturn()
        {
            switch (CurrentUIState)
            {
                case PanelUIState.SearchType:
                    {
                        SetState(PanelUIState.None);
                        break;
                    }
                case PanelUIState.InputAccount:
                    {
                        SetState(PanelUIState.SearchType);
                        break;
                    }
                case PanelUIState.AddPanel:
                    {
                        SetState(PanelUIState.InputAccount);
                        break;
                    }
            }
        }

        private void _OnEnter(PanelUIState state)
        {
            PanelUIState type = state;
            switch (type)
            {
                case PanelUIState.None:
                    {
                        // With no subscriber, entering None only hides the previous sub-panel, and
                        // NextState is not updated.
                        if (StateChanged != null)
                        {
                            NextState = FriendsUIState.MyFriends;
                            if (StateChanged != null)
                            {
                                StateChanged();
                            }
                        }
                        break;
                    }
                case PanelUIState.SearchType:
                    {
                        if (_objSearchTypePanel != null)
                        {
                            _objSearchTypePanel.SetActive(true);
                        }
                        break;
                    }
                case PanelUIState.InputAccount:
                    {
                        if (_objInputAccountPanel != null)
                        {
                            _objInputAccountPanel.SetActive(true);      
                        }
                        break;
                    }
                case PanelUIState.AddPanel:
                    {
                        if (_objAddPanel != null)
                        {
                            _objAddPanel.SetActive(true);
                        }
                        break;
                    }
            }
        }

        private void _OnExit(PanelUIState state)
        {
            PanelUIState type = state;
            // None has no case, because there is no sub-panel to hide.
            switch (type)
            {

                case PanelUIState.SearchType:
                    {
                        if (_objSearchTypePanel != null)
                        {
                            _objSearchTypePanel.SetActive(false);
                        }
                        break;
                    }

                case PanelUIState.InputAccount:
                    {
                        if (_objInputAccountPanel != null)
                        {
                            _objInputAccountPanel.SetActive(false);
                        }
                        break;
                    }

                case PanelUIState.AddPanel:
                    {
                        if (_objAddPanel != null)
                        {
                            _objAddPanel.SetActive(false);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Accepts only strings longer than 3 characters made of ASCII digits whose last three
        /// digits give 1 to 999. For example, "12345001" passes (001 → 1), while "1234000" (000 →
        /// 0), "123" (too short), "12a4567" and the empty string all fail.
        /// </summary>
        static public bool _IsFitInputFormat(string strInput)
        {
            bool bFit = false;
            int count = strInput.Length;
            int i = 0;
            for (; i < count; ++i)
            {
                if (strInput[i] > '9' || strInput[i] < '0')
                {
                    bFit = false;
                    break;
                }
            }
            // i reaches count only if the loop finished without finding a non-digit; otherwise
            // bFit stays false.
            if (i >= count && count > 3)
            {
                int versionValue = 0;
                int.TryParse(strInput.Substring(count - 3, 3), out versionValue);
                if (versionValue > 0 && versionValue < 1000)
                {
                    bFit = true;
                }
                else
                {
                    bFit = false;
                }
            }
            return bFit;
        }

        /// <summary>
        /// Returns an empty string when the input fits. Otherwise it returns message 295 for empty
        /// input or any non-digit, and message 296 for all-digit input that is too short or ends in
        /// 000.
        /// </summary>
        static public string _InputFormatEorrorTips(string strInput)
        {
            string strRet=string.Empty;
            if(!_IsFitInputFormat(strInput))     
            {
                int count = strInput.Length;
                if (count > 0)
                {
                    for(int i = 0; i < count; ++i)
                    {
                        // The break lets 295 win over an earlier 296. For example, "1a" first sets
                        // 296 on '1', then 295 on 'a'; "12" ends with 296.
                        if(strInput[i] > '9' || strInput[i] < '0')
                        {
                            strRet= UIHelper.getString(295);
                            break;
                        }
                        else
                        {
                            strRet= UIHelper.getString(296);
                        }
                    }
                }
                else
                {
                    strRet = UIHelper.getString(295);
                }
                
            }

            return strRet;
        }
        
        
        private void _OnNotifySearchListUpdated(object param)
        {
            //when not active return
            if (!(this.gameObject.activeInHierarchy)) return;

            // A non-null param is an error text, shown with an OK button that goes back to
            // SearchType; null means FriendSystem.SearchList is ready.
            if (param != null)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true)
                   .ShowMessage(param.ToString(), _RepeatInputName, MessageTipType.Default);
            }
            else
            {
                _UpdateSearchResultList();
                // The card is filled before AddPanel is entered, so it shows the new result when
                // it appears.
                SetState(PanelUIState.AddPanel);
            }
        }

        private void _RepeatInputName()
        {
            // Goes back to SearchType, not InputAccount.
            SetState(PanelUIState.SearchType);
        }
        
        private void _OnClickSweep(GameObject go)
        {
            Debug.Log("sweep");
            // Registers by name where the scan result should go before opening the scanner; if
            // OpenQRCoder returns false, message 297 is shown instead.
            QRCoder.SetRetMsg("AddFriendsPanel", "_DecodeQRCoderImgResult");
            if (false == QRCoder.OpenQRCoder())
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true)
                    .ShowMessage(UIHelper.getString(297), MessageTipType.Default);
            }
        }

        private void _OnClickInputAccount(GameObject go)
        {
            SetState(PanelUIState.InputAccount);

            if (_lbInputName != null)
            {
                // The label and input are cleared each time this state is entered, and focus is
                // put on the input.
                _lbInputName.text = string.Empty;
                _input.value = string.Empty;
                _input.isSelected = true;
            }
        }

        private void _OnSubmitInput()
        {
            if (_input != null)
            {
                Debug.Log("_OnSubmitInput:" + _input.value);
                if (_IsFitInputFormat(_input.value))
                {
                    // The search result comes back later through RefreshSearchList to
                    // _OnNotifySearchListUpdated.
                    TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UI_SearchFriends, _input.value);
                }
                else
                {
                    string strTips = _InputFormatEorrorTips(_input.value);
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true)
                       .ShowMessage(strTips, _RepeatInputName, MessageTipType.Default);
                }
            }
        }

        private void _UpdateSearchResultList()
        {
            List<FriendData> searchData = FriendSystem.Instance.SearchList;
            // A null or empty result list leaves the card and _curFriendData as they were.
            if (searchData == null)
            {
                return;
            }
            if (searchData.Count <= 0)
            {
                return;
            }
            
            // Only the first search result is shown and can be added.
            _curFriendData = searchData[0];

            int countryId = _curFriendData.CountryID;
            if (_CountryIcon)
            {
                CountryFlag.SetCountryFlag(_CountryIcon, countryId);
            }

            if (_texIcon != null)
            {
                CharData chardata = null;
                TSingleton<CharManager>.GetInstance().ChatIconDic.TryGetValue(_curFriendData.CharIcon, out chardata);
                Debug.Log("UserData.GetInstance().charHead:" + _curFriendData.CharIcon);              
                int iServerId = _curFriendData.BelongServerID;
                // Uses the cached icon if there is one; otherwise it requests a download, and
                // _OnHttpDownloadComplete reads the cache again.
                Texture2D icontex = PlayerUIManager.UIManager.Instance.GetSummonerIcon(iServerId, _curFriendData.CharIcon.ToString());
                if (null != icontex)
                {
                    _texIcon.mainTexture = icontex;
                }
                else
                {
                    TSingleton<SummonerIconMgr>.GetInstance().requestGetSummonerIcon(iServerId, _curFriendData.CharIcon.ToString() + ".jpg", _OnHttpDownloadComplete);
                }
            }

            if (_lbCharName != null)
            {
                _lbCharName.text = string.Format("{0}", _curFriendData.FriendName);
            }

            if (_lbCharHonor != null)
            {
                PlayerHonorData levelData = TSingleton<PlayerHonorDataManager>.GetInstance().GetLevelDataByHonorValue(_curFriendData.HonorValue);
                // If no honour level matches, the method returns here, so the head frame below is
                // not updated.
                if (levelData == null)
                {
                    return;
                }
                string strTitle = levelData.Title;
                _lbCharHonor.text = string.Format("{0}", strTitle);
            }

            if (_texHeadFrame)
            {
                _texHeadFrame.mainTexture = TextureResMgr.Instance.GetShapeFrameTex(_curFriendData.HeadFrame);
            }
        }

        private void _OnClickAddButton(GameObject go)
        {
            // The request uses the card's character and server; the panel goes back to
            // InputAccount at once, and the outcome arrives through AddFriendResult.
            _AddFriends(_curFriendData.CharID, _curFriendData.BelongServerID);
            SetState(PanelUIState.InputAccount);          
        }

        private void _AddFriends(int charId, int serverId)
        {
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UI_ReqAddFriends,
                new FriendSystem.PlayerID(charId, serverId));
        }

        private void _OnClickCancelButton(GameObject go)
        {
            SetState(PanelUIState.InputAccount);
        }

        private void _OnNotifyAddFriendResult(object param)
        {
            //when not active return
            if (!(this.gameObject.activeInHierarchy)) return;

            // param is unboxed as an int. 0 shows success message 298; other codes show the
            // ErrorManager description, or nothing if the code is unknown.
            int errNo = (int)param;
            if (errNo == 0)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true)
                            .ShowMessage(UIHelper.getString(298), MessageTipType.Default);
            }
            else
            {
                ErrorData errData = null;
                TSingleton<ErrorManager>.GetInstance().GetData(errNo, out errData);
                if(errData!=null)
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true)
                             .ShowMessage(errData.ErrorDesc, MessageTipType.Default);
                }
            }
        }

        /// <summary>
        /// Only success (0) shows a message (299); other codes are ignored. Unlike the other
        /// handlers, this one also runs while the panel is inactive.
        /// </summary>
        private void _OnNotifySweepAddFriendResult(object param)
        {
            int errNo = (int)param;
            if (errNo == 0)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true)
                            .ShowMessage(UIHelper.getString(299), MessageTipType.Default);
            }
        }

        /// <summary>
        /// Looks for the game flag anywhere in the scanned text and splits what follows on commas
        /// into character ID and server ID. For example, flag + "1234,7" gives charId 1234 and
        /// serverId 7. Text without the flag logs message 300 and stops.
        /// </summary>
        private void _DecodeQRCoderImgResult(string strCode)
        {
            string strFlag=QRCoder.GetGameFlag();
            int ipos=strCode.IndexOf(strFlag);
            if (ipos == -1)
            {
                Debug.Log(UIHelper.getString(300));
                return;
            }
            string strCodeInfo = strCode.Substring(ipos + strFlag.Length);

            string[] codeParts = strCodeInfo.Split(',');
            int charId = Convert.ToInt32(codeParts[0]);

            SweepAddFriendSend.AddFriendData sweepAddFriendData = new SweepAddFriendSend.AddFriendData();
            // The server ID is narrowed to short to fit the AddFriendData field.
            sweepAddFriendData.serverId = (short)Convert.ToInt32(codeParts[1]);
            sweepAddFriendData.sumId = charId;

            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UI_SweepAdd, sweepAddFriendData);
        }

        private void _OnHttpDownloadComplete(object param)
        {
            if(_texIcon!=null)
            {
                // Reads _curFriendData when the download finishes, so if a newer search has
                // replaced it, the newer player's icon is looked up.
                int iServerId = _curFriendData.BelongServerID;
                Texture2D icontex = PlayerUIManager.UIManager.Instance.GetSummonerIcon(iServerId, _curFriendData.CharIcon.ToString());
                if (null != icontex)
                {
                    _texIcon.mainTexture = icontex;
                }
            }
        }
    }
}
