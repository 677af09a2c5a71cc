/*
 * Lets the player pick a country from a grid of items, filtered by an alphabet index bar, and then
 * confirms the choice. DynamicScrollView loads and recycles the items. Lists are switched through
 * ShowListInfo, and LateUpdate then keeps calling DynamicLoad. Clicking an index letter, or
 * dragging over one while pressed, swaps in that letter's list, and letters with no data are
 * hidden. The return button hides the panel and builds a confirmation that includes the change
 * cost from a Lua function. Confirming either raises a modify-nationality event in game or stores
 * the country and starts character creation. Newcomer-tutorial listeners temporarily move the grid
 * under a tutorial object and later move it back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using selneRo.DataManager.Nationality;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.UILogic.GameHallLogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;
using cybeZo;
using cybeZo.Unilua;
using cybeZo.UniluaManager;

namespace selneRo.Project.UIScript
{
    public class SelectNationalityPanel : NGUIBasePanel
    {
        /// <summary>
        /// Name of the index child that shows every country. It is compared with the clicked
        /// object's name and also used to find "Bottom/LabelRoot/ALL" for the initial selection.
        /// </summary>
        private const string ALL_KEY = "ALL";
        /// <summary>
        /// Lua package name and global function name that _GetChangeCountryCost uses to look up the
        /// cost of a change.
        /// </summary>
        private const string m_PathluaFile = "ServerAndClient";
        private const string m_luaFun = "CostToChangeFlag";
       
        private UIScrollView mScrollView;         
        private UIGrid mGrid;                     
        private Transform mAlphaRoot;             
        private GameObject mReturnBtn;            
        private Transform mItemRoot;
        private GameObject alphaTips;            
        private UILabel lbAlphaTips;             

        private DynamicScrollView<NationalityData> mDynamicSV;
        /// <summary>
        /// Becomes true after the first list is handed to the scroll view; from then on LateUpdate
        /// calls DynamicLoad every frame.
        /// </summary>
        private bool mIsLateUpate = false;                
        private bool mIsInit = false;                     
        /// <summary>
        /// Together with isAll, decides whether an index click needs a reload: a letter reloads
        /// only when the full list is showing or the letter differs from curKey.
        /// </summary>
        private char curKey = ' ';                        
        private bool isAll = false;                       
        /// <summary>
        /// Cleared whenever a new list is loaded, so OnInitLoad runs DefaultSelectedItem once for
        /// that list.
        /// </summary>
        private bool mIsDefaultSelected = false;
        /// <summary>
        /// Starts at -1 and is set by UpdateItemState. A confirmation appears only when it is above
        /// 0 and differs from the character's current country.
        /// </summary>
        private int selectCountryID = -1;
        private bool bLoginFinished = false;              
        private bool mIsDrag=false;                       

        public readonly string itemPath = "UIPrefab/MainInterface/Country/CountryItem";
        private ChanageCountryCost costType = ChanageCountryCost.normal;
        /// <summary>
        /// Static, so callers set it before showing the panel. The &gt;= CharInfoData checks depend
        /// on enum order: values from CharInfoData upward take the in-game path, and lower values
        /// take the character-creation path.
        /// </summary>
        public static LoginCountryState countryState = LoginCountryState.None;
        /// <summary>
        /// The letters checked in DisableUnuseAlpha; each one must match the name of a child of
        /// mAlphaRoot.
        /// </summary>
        private string countryKey = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";        // Alpha

        protected override void Awake()
        {
            // References come from the XDataSelectNationalityPanel component. Without it they stay
            // null, and the later methods check for null before using them.
            XDataSelectNationalityPanel xData = GetComponent<XDataSelectNationalityPanel>();
            if (xData != null)
            {
                enabled = xData.enabled;
                mScrollView = xData.scrollView;
                mGrid = xData.grid;
                mAlphaRoot = xData.alphaRoot;
                mReturnBtn = xData.returnBtn;
                alphaTips = xData.alphaTips;
            }

            // 注册新手引导的事件
            addNewTeachEvent();

            base.Awake();
        }

        public override void Show()
        {
            base.Show();

            //返回键绑定
            ThirdPtfMgr.Instance.SetCheckKeyBack(this.GetInstanceID(), this.gameObject.name);

            // mIsInit is set back to false right after InitShow, so every Show resets the list to
            // all countries and scrolls back to the top.
            if (!mIsInit)
            {
                InitShow();
                mIsInit = false;
            }
        }

        public override bool Hide()
        {
            //返回键的支持
            ThirdPtfMgr.Instance.ResetKeyCheckOnly(this.GetInstanceID(), this.gameObject.name);

            return base.Hide();
        }

        void LateUpdate()
        {
            if (mIsLateUpate && mDynamicSV != null)
            {
                mDynamicSV.DynamicLoad();
            }
        }

        void Update()
        {
            //处理返回键
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(this.GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
            {
                OnClickReturn(null);
            }
        }

        protected override void Initialize()
        {
            // InitData reads mScrollView and mGrid, which Awake filled, and creates mDynamicSV
            // before any list is shown.
            base.Initialize();

            InitComponent();
            InitData();
            InitListener();
        }

        /// <summary>
        /// Detaches the tutorial listeners and scroll-view callbacks so the singletons keep no
        /// handlers for a destroyed panel.
        /// </summary>
        protected override void OnDestroy()
        {
            RemoveListener();
            base.OnDestroy();
        }


        private void InitComponent()
        {
            // root starts as the panel transform and is replaced by the tip's Label child when
            // alphaTips exists; lbAlphaTips is then taken from whichever transform root ends up
            // being.
            Transform root = transform;

            //alpha选择
            if (mAlphaRoot != null)
            {
                // Each index child gets three handlers: press tracks dragging, drag-over filters
                // while pressed, and click filters directly.
                for (int i = 0, max = mAlphaRoot.childCount; i < max; i++)
                {
                    Transform nat = mAlphaRoot.GetChild(i);
                    UIEventListener.Get(nat.gameObject).onClick = OnClickAlpha;
                    UIEventListener.Get(nat.gameObject).onDragOver = OnDragOverAlpha;
                    UIEventListener.Get(nat.gameObject).onPress = OnPressAlpha;
                }
            }

            if (mReturnBtn != null)
            {
                UIEventListener.Get(mReturnBtn).onClick = OnClickReturn;
            }

            if (mGrid != null)
            {
                mItemRoot = mGrid.transform;
            }

            //id
            if (alphaTips)
            {
                alphaTips.SetActive(false);
                root = alphaTips.transform.FindChild("Label");
            }
            if (root) { lbAlphaTips = root.GetComponent<UILabel>(); }
        }

        private void InitData()
        {
            // 刷新Item                       
            GameObject itemObj = (GameObject)FS.LoadUI(itemPath, typeof(GameObject));
            
            mDynamicSV = new DynamicScrollView<NationalityData>();
            if (itemObj != null && mDynamicSV != null && mScrollView != null)
            {
                mDynamicSV.Init(itemObj, mScrollView, null);

                // 列数
                mDynamicSV.rankNum = mGrid == null ? 4 : mGrid.maxPerLine;
            }

            if (mDynamicSV != null)
            {
                // The callbacks are subscribed even when Init was skipped, and RemoveListener
                // unsubscribes them in the same way.
                mDynamicSV.OnInitLoadItem += OnInitLoad;
                mDynamicSV.OnRecycleItem += OnRecycle;
            }
        }

        private void InitListener()
        {
        }

        private void RemoveListener()
        {
            //移除新手引导的事件
            removeNewTeachEvent();

            if (mDynamicSV != null)
            {
                mDynamicSV.OnInitLoadItem -= OnInitLoad;
                mDynamicSV.OnRecycleItem -= OnRecycle;
            }
        }

        private void InitShow()
        {
            // Shows the full list and clears the default-selection flag, so the first load selects
            // item "0000". The coroutine then highlights the ALL key, and unused letters are
            // hidden before the view is laid out again.
            ShowListInfo(NationalityManager.GetInstance().allDataList);
            isAll = true;
            mIsDefaultSelected = false;
            StartCoroutine("DelayInitData");
            DisableUnuseAlpha();
            if (mDynamicSV != null)
            {
                mDynamicSV.Reposition();
                mDynamicSV.ResetPosition();
            }
        }

        // 延迟初始化信息，因为注册Item需要时间逻辑,所以使用协成
        private IEnumerator DelayInitData()
        {
            // 延迟
            yield return new WaitForSeconds(0.05f);

            // 获取ALL_KEY,通过SendMessage来选择
            Transform allKeyTrans = transform.FindChild("Bottom/LabelRoot/" + ALL_KEY);
            if (allKeyTrans != null)
            {
                allKeyTrans.SendMessage("_SetSelected", true, SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>
        /// A letter whose GetDataListByAlpha result is null has its index child hidden, and the
        /// alphabet grid is then laid out again to close the gap.
        /// </summary>
        private void DisableUnuseAlpha()
        {
            char[] keyTemp = countryKey.ToCharArray();
            Transform alphaTemp=null;
            UIGrid grid=null;
            for (int i = 0; i < keyTemp.Length; i++)
            {
                if (NationalityManager.GetInstance().GetDataListByAlpha(keyTemp[i]) == null)
                {
                    if(mAlphaRoot) 
                    { 
                        alphaTemp = mAlphaRoot.FindChild(keyTemp[i].ToString()); 
                    }
                    if (alphaTemp) 
                    { 
                        alphaTemp.gameObject.SetActive(false); 
                    }
                }
            }

            if(mAlphaRoot)
            {
                grid = mAlphaRoot.GetComponent<UIGrid>();
            }
            if (grid)
            {
                grid.Reposition();
            }
        }

        //alpha键选择
        private void OnClickAlpha(GameObject go)
        {
            if (alphaTips) { alphaTips.SetActive(false); }

            string name = go.name;
            // Only the first character is used as the letter; for "ALL" this is 'A', but the
            // Equals check below runs first. For example, while all countries are showing,
            // clicking "B" loads B's list; clicking "B" again does nothing, because isAll is false
            // and curKey is already 'B'.
            char key = name[0];

            //根据string的不同，切换数据list
            if (name.Equals(ALL_KEY))
            {
                if (isAll) { return; }

                ShowListInfo(NationalityManager.GetInstance().allDataList);
                isAll = true;

                if (mDynamicSV != null)
                {
                    mDynamicSV.Reposition();
                    mDynamicSV.ResetPosition();
                }
            }
            else if (isAll || curKey != key)
            {
                curKey = key;
                mIsDefaultSelected = false;
                ShowListInfo(NationalityManager.GetInstance().GetDataListByAlpha(curKey));
                isAll = false;

                if (mDynamicSV != null)
                {
                    mDynamicSV.Reposition();
                    mDynamicSV.ResetPosition();
                }
            } 
        }
        //alpha进入或者退出
        private void OnDragOverAlpha(GameObject go)
        {
            // Runs only between a press and its release on the index bar. It highlights the key
            // under the finger and shows the letter in the floating tip.
            if(!mIsDrag){ return; }

            if (alphaTips) { alphaTips.SetActive(mIsDrag); }

            string name = go.name;
            char key = name[0];

            go.SendMessage("_SetSelected", true, SendMessageOptions.DontRequireReceiver);

            //根据string的不同，切换数据list
            if (name.Equals(ALL_KEY))
            {
                if (isAll) { return; }

                ShowListInfo(NationalityManager.GetInstance().allDataList);
                isAll = true;
                
                if (lbAlphaTips) { lbAlphaTips.text = ALL_KEY.ToString(); }
                if (mDynamicSV != null)
                {
                    mDynamicSV.Reposition();
                    mDynamicSV.ResetPosition();
                }
            }
            else if (isAll || curKey != key)
            {
                curKey = key;
                if (lbAlphaTips) { lbAlphaTips.text = curKey.ToString(); }
                mIsDefaultSelected = false;
                ShowListInfo(NationalityManager.GetInstance().GetDataListByAlpha(curKey));
                isAll = false;
 
                if (mDynamicSV != null)
                {
                    mDynamicSV.Reposition();
                    mDynamicSV.ResetPosition();
                }
            } 
        }

        private void OnPressAlpha(GameObject go, bool isPress)
        {
            // mIsDrag follows the press state, which gates OnDragOverAlpha. The tip is hidden on
            // both press and release, and only drag-over shows it.
            mIsDrag = isPress;
            Debug.Log("OnDragPressAlpha="+isPress);
            //长按此方法会启用，抬起消失
            if(alphaTips){ alphaTips.SetActive(false); }
        }

        //在选择ALPHA以后显示某一个Alpha下记录的dataList
        private void ShowListInfo(List<NationalityData> list)
        {
            // A null list is logged and the current items stay unchanged; GetDataListByAlpha gives
            // null for letters that have no countries.
            if (list == null)
            {
                Debug.LogError("The list is null!");
                return;
            }
            if (mDynamicSV != null)
            {
                mDynamicSV.InitData(list, OnInitItem);
                mIsLateUpate = true;
            }            
        }

        //DynamicScroll基本标准的Item代理
        private void OnInitItem(DynamicScrollItem item, NationalityData data)
        {
            if (item != null && data != null)
            {
                // Items are named by their data index with four digits, for example 3 becomes
                // "0003"; DefaultSelectedItem looks for "0000".
                item.name = item.dataIndex.ToString("D4");
                NationalityItem ni = item.GetComponent<NationalityItem>();
                if (ni != null)
                {
                    //初始化数据
                    ni.ShowItemInfo(data);
                }
            }          
        }

        //修改国家
        public void UpdateItemState(int selectedID)
        {
            if (mItemRoot != null)
            {
                for (int i = 0, max = mItemRoot.childCount; i < max; i++)
                {
                    Transform child = mItemRoot.GetChild(i);
                    selectCountryID = selectedID;
                    child.SendMessage("SetState",selectedID, SendMessageOptions.DontRequireReceiver);
                }
            }
        } 

        //默认选择的Item
        private void DefaultSelectedItem()
        {
            if (mItemRoot != null)
            {
                for (int i = 0, max = mItemRoot.childCount; i < max; i++)
                {
                    Transform child = mItemRoot.GetChild(i);
                    if (child.gameObject.activeSelf && child.name == 0.ToString("D4"))
                    {
                        child.SendMessage("SetActive", true, SendMessageOptions.DontRequireReceiver);
                        break;
                    }
                }
            }
        }
        
        //返回按键
        private void OnClickReturn(GameObject go)
        {
            // The panel hides first; SetCountryMessage then opens the follow-up panel and the
            // confirmation.
            Hide();
            SetCountryMessage();
        }

        //选中国家提示框
        private void SetCountryMessage()
        {
            string strTips = UIStringHelper.GetUIStringInfo(771);               
            MessageTipType tipType = MessageTipType.Default;

            if (countryState >= LoginCountryState.CharInfoData)
            {
                if (countryState == LoginCountryState.CharInfoData)
                {
                    CharInfoDataPanel cidp = PlayerUIManager.UIManager.Instance.GetPanel<CharInfoDataPanel>(UIPrefabManager.UIDefine["CharInfoDataPrefab"], true);
                    cidp.Show();
                }
                else if (countryState == LoginCountryState.MenuPanel)
                {
                    MenuPanel menuPanel = PlayerUIManager.UIManager.Instance.GetPanel<MenuPanel>(UIPrefabManager.UIDefine["MenuPrefab"], true);
                    menuPanel.Show();
                }

                tipType = MessageTipType.Long;
                int changeTimes = UserData.GetInstance().countryChangeTimes;
                if (changeTimes >= 1)
                {
                    int curType = (int)costType;
                    int curChangeTime = changeTimes;
                    int cost = _GetChangeCountryCost(curType, curChangeTime);
                    strTips = _GetChangeCountryCostMessage(curChangeTime, "#zs", cost);
                }
                if (changeTimes <= 0)
                {
                    strTips = UIStringHelper.GetUIStringInfo(778);
                }
            }

            if (selectCountryID > 0 && selectCountryID != UserData.GetInstance().charCountry)
            {
                string flagName = "000_AOAicon";
                NationalityData nd = NationalityManager.GetInstance().GetDataListByID(selectCountryID);
                if (nd != null)
                {
                    flagName = nd.flagName;

                    // A flag name whose prefix before '_' is "000" is rebuilt from that prefix
                    // plus CountrySpriteName.Male on China servers, or plus AOA elsewhere.
                    string[] countryFlag = flagName.Split('_');
                    if (countryFlag.Length > 0 && countryFlag[0].Equals("000"))
                    {
                        if (ServerInfoManager.GetInstance().IsChina)
                        {
                            flagName = countryFlag[0] + CountrySpriteName.Male;
                        }
                        else
                        {
                            flagName = countryFlag[0] + CountrySpriteName.AOA;
                        }
                    }

                    string fullName = "C_China";
                    fullName = nd.countryName;
                    // The display name is the part after the first '_', so "C_China" becomes
                    // "China"; a name with no '_' is used as it is.
                    string[] countryArr = fullName.Split('_');                 // C_China
                    if (countryArr.Length > 1)
                    {
                        fullName = countryArr[1];
                    }
                    MessageCheckPanel mcp = PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true);
                    // Confirming calls _RequestChangeName, and declining calls console.
                    mcp.ShowIconMessage(strTips, fullName, flagName, _RequestChangeName, console, tipType);
                }
            }
            else
            {
                //如果选国家时并没有更换国家，新手引导还在运行时发送的事件
                if(!NewComerSystem.GetInstance().TeachIsEnd && NewComerSystem.GetInstance().CurWaittingEventType == NewComerSystem.NewComerTeachEventType.ClickSelectStateButton)
                {
                    NewComerSystem.GetInstance().CurStepIsFinsh = true;
                }
            }
        }

        /// <summary>
        /// Runs when the confirmation is declined, so the tutorial step waiting on the
        /// select-country button still finishes.
        /// </summary>
        private void console() 
        {
             //如果弹出提示之后选择放弃，新手引导还在运行时发送的事件
                if(!NewComerSystem.GetInstance().TeachIsEnd && NewComerSystem.GetInstance().CurWaittingEventType == NewComerSystem.NewComerTeachEventType.ClickSelectStateButton)
                {
                    NewComerSystem.GetInstance().CurStepIsFinsh = true;
                }
        }

        //改换国家需要价格
        private string _GetChangeCountryCostMessage(int changeTime, string specialTag, int cost)
        {
            // String 779 is formatted with the "#zs" tag as {0} and the cost as {1}.
            string result = UIStringHelper.GetUIStringInfo(779);
            return string.Format(result, specialTag, cost);
        }

        /// <summary>
        /// Returns 300 when the Lua package cannot be found. When the Lua calls throw, the error is
        /// logged and the result stays at 300.
        /// </summary>
        private int _GetChangeCountryCost(int type, int num)
        {
            int cost = 300;
            selneRoLuaMgr lua = UniluaManager.GetInstance().GetStateFromPackage(m_PathluaFile);
            if (lua == null)
            {
                Debug.LogError("not found luafile:" + m_PathluaFile);
                return 300;
            }
            try
            {
                lua.GetGlobal(m_luaFun);
                lua.PushInteger(type);
                lua.PushInteger(num);
                cost = lua.ToInteger(1);
                lua.Pop(1);
            }
            catch (System.Exception e)
            {
                Debug.LogError(string.Format("Invoke lua {0} function {1} failed {2}", m_PathluaFile, m_luaFun, e));
            }
            return cost;
        }

        //修改国家申请
        private void _RequestChangeName()
        {
            // costType is sent as a byte. In game, a modify-nationality event carries the request.
            // Otherwise the id is written into UserData before character creation starts, so
            // creation uses it.
            stCountryInfoParam countryInfo = default(stCountryInfoParam);
            countryInfo.countryID = selectCountryID;
            countryInfo.costType = (byte)costType;
            // 游戏内
            if (countryState >= LoginCountryState.CharInfoData)
            {
                UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UILogic_Event_ModifyNationality, countryInfo);                
            }
            else
            {
                UserData.GetInstance().charCountry = selectCountryID;
                UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UILogic_Event_Net_CreateChar_Begin, null);
            }
            //如果选择国家结束，新手引导还在运行时发送的事件
            if(!NewComerSystem.GetInstance().TeachIsEnd && NewComerSystem.GetInstance().CurWaittingEventType == NewComerSystem.NewComerTeachEventType.ClickSelectStateButton)
            {
                NewComerSystem.GetInstance().CurStepIsFinsh = true;
            }
        }
        #region DyanmicScrollView的支持接口
        //某个Item显示之前，用户可以初始化
        private void OnInitLoad()
        {
            // Runs on each initial load but selects the default item only once per list.
            if (!mIsDefaultSelected)
            {
                DefaultSelectedItem();
                mIsDefaultSelected = true;
            }                
        }

        //某个Item回收时的响应，用户可以在这调用回收时自己的操作
        private void OnRecycle(DynamicScrollItem item)
        {
            if (item != null)
            {                
                // Reset clears a recycled item before it is reused for other data.
                NationalityItem ni = item.GetComponent<NationalityItem>();
                if (ni != null)
                {
                    ni.Reset();
                }
            }
        }
        #endregion

        #region 新手引导功能
        private void addNewTeachEvent()
        {
            // 注册引用旗帜按钮的物体
            NewComerSystem.GetInstance().AddEventListener(NewComerSystem.NewComerTeachEventType.ClickSelectState, this.getButton);
            // 注册点击“选择国家”按钮时候接下来的时间
            NewComerSystem.GetInstance().AddEventListener(NewComerSystem.NewComerTeachEventType.ClickSelectStateButton, this.clickButton);         
        }
        
        private void removeNewTeachEvent()
        {
            // 移除注册引用旗帜按钮的物体
            NewComerSystem.GetInstance().RemoveEventListener(NewComerSystem.NewComerTeachEventType.ClickSelectState, this.getButton);
            // 移除注册点击“选择国家”按钮时候接下来的时间
            NewComerSystem.GetInstance().RemoveEventListener(NewComerSystem.NewComerTeachEventType.ClickSelectStateButton, this.clickButton);                 
        }

        /// <summary>
        /// Saves the grid's parent on the tutorial panel, moves the grid under the given object and
        /// makes it the target. clickButton relies on that saved parent, so this must run first.
        /// </summary>
        private void getButton(object obj)
        {

            NewComerTeachPanel panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
            // 获取点击国籍时候的物体
            panel.TargetButtonSourceParent = this.mGrid.transform.parent;
            this.mGrid.transform.parent = (obj as GameObject).transform;
            panel.TargetButton = this.mGrid.gameObject;
        }

        /// <summary>
        /// Moves the object back under the saved parent and switches it off and on again, then
        /// clears both references on the tutorial panel.
        /// </summary>
        private void clickButton(object obj)
        {
            NewComerTeachPanel panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
            // 恢复修改目标物体
            (obj as GameObject).transform.parent = panel.TargetButtonSourceParent;
            (obj as GameObject).SetActive(false);
            (obj as GameObject).SetActive(true);
            panel.TargetButton = null;
            panel.TargetButtonSourceParent = null;
        }
        #endregion
    }
}
