/*
 * Two panels for editing the player profile. ChangeHeadPanel lists the owned head frames in a drag
 * panel when shown and routes the back key and the return button to closing itself. It asks
 * ShapeFrameSystem to save the frame setting whenever it hides or the application quits.
 * ChangeNamePanel fills an input with the current name and checks a submitted name for change,
 * emptiness and byte length, then reads a cost from a Lua script. When the server result event
 * arrives, it parses the result into a code and a name, then updates UserData or shows an error.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;
    using System;
    using Assets.Scripts.UIDataManager;
    using Assets.Scripts.DataManager;
using PlayerUIManager;
using selneRo.GameLogic;
    using Assets.Scripts.Prop.GameProp;
    using Assets.Scripts.DataManager.CharactorData;
    using GameLogic.UILogic;
    using GameLogic.UILogic.GameHallLogic;

    public class ChangeHeadPanel : NGUIBasePanel
    {
        public Transform headFrameItemRoot;     
        public UIGrid pageContentTable;                     //表格

        private DragPanelManager mHeadFrameDragPanel;       //掉帧拖拽
        

        public override void Show()
        {
            // Registering with ThirdPtfMgr under this instance ID is what lets Update react to
            // Escape; Hide removes the registration.
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
            base.Show();

            UpdateFrameListByType(PropSubClass_Decoration.HeadFrame);
        }

        public override bool Hide()
        {
            ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), gameObject.name);
            // A save is requested on every hide, including closes triggered through the back key.
            selneRo.GameLogic.Others.ShapeFrameSystem.ShapeFrameSystem.GetInstance().RequestSaveFrameSetting();
            return base.Hide();
        }

        protected override void Awake()
        {
            XDataChangeHeadPanel data = GetComponent<XDataChangeHeadPanel>();
            if (data != null)
            {
                enabled = data.enabled;
                headFrameItemRoot = data.headFrameItemRoot;
                pageContentTable = data.pageContentTable;
            }
            // The XData fields are copied before base.Awake and InitComponent, so the drag panel
            // is built from the copied headFrameItemRoot.
            base.Awake();
            InitComponent();
            InitButtonEvent();
        }

        private void Update()
        {
            // Escape is handled on key release, and only while this instance is registered.
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(this.GetInstanceID()))
            {
                if (Input.GetKeyUp(KeyCode.Escape))
                {
                    OnClickReturn(null);
                }
            }
        }

        /// <summary>
        /// 初始化关键组件
        /// </summary>
        private void InitComponent()
        {
            mHeadFrameDragPanel = new DragPanelManager(headFrameItemRoot);  //头像框
        }

        ///初始化按钮事件
        private void InitButtonEvent()
        {
            //返回
            Transform t = _cachedTransform.Find("Animaion/Btn_Return/Btn_Return");
            // The return button's click handler is replaced with =, while the modify handler is
            // added with += and removed again in OnDestroy.
            UIHelper.Register(t.gameObject).onClick = OnClickReturn;

            //头像框修改按钮
            t = _cachedTransform.Find("Animaion/Move/ChangeName");
            UIHelper.Register(t.gameObject).onClick += OnClickModify;
        }

        protected override void OnDestroy()
        {
            Transform t = _cachedTransform.Find("Animaion/Move/ChangeName");
            UIHelper.Register(t.gameObject).onClick -= OnClickModify;
            base.OnDestroy();
        }

        private void OnClickReturn(GameObject go)
        {
            Debug.Log("OnClickReturn");

           // During the newcomer tutorial, closing this panel completes the step that waits on the
           // menu bar head.
           if(!NewComerSystem.GetInstance().TeachIsEnd && (NewComerSystem.GetInstance().CurWaittingEventType == NewComerSystem.NewComerTeachEventType.MENU_BAR_HEAD))
           {
               NewComerSystem.GetInstance().CurStepIsFinsh = true;
           }

           this.Hide();
 
            
        }


        /// <summary>
        /// 修改名字按钮回调
        /// </summary>
        /// <param name="go"></param>
        private void OnClickModify(GameObject go)
        {
                GameCenter.Report_head();
                this.Hide();    
        }


        /// <summary>
        /// 根据档次刷新道具列表
        /// </summary>
        /// <param name="frameType"></param>
        private void UpdateFrameListByType(PropSubClass_Decoration frameType)
        {
            int[] frameList = UserData.GetInstance().ShapeFrameData.GetFrameListByType(frameType);
                //头像框。
            if (mHeadFrameDragPanel != null)	
            {
                // The item type string matches ShapeFrameItem.GetItemType; frameList holds the
                // frame IDs for frameType.
                mHeadFrameDragPanel.UpdateItems("ShapeFrameItem", frameList);
                mHeadFrameDragPanel.ResetPanelPosition();
            }
     
            if (pageContentTable)
            {
                // Repositioning the grid after the items change lays them out again.
                pageContentTable.Reposition();
            }

        }

        private void OnApplicationQuit()
        {
            selneRo.GameLogic.Others.ShapeFrameSystem.ShapeFrameSystem.GetInstance().RequestSaveFrameSetting();
        }


        void _SelectPhotoResult(string strData)
        {
            // Looks for a CreateMasterPanel on the "Animaion" child and, if one is found, forwards
            // the call with a null argument.
            CreateMasterPanel masterPanel = _cachedTransform.Find("Animaion").GetComponent<CreateMasterPanel>();
            if (null != masterPanel)
            {
                masterPanel._SelectPhotoResult(null);
            }
        }
    }

    public class ChangeNamePanel : NGUIBasePanel
    {
        /// <summary>
        /// Upper bound checked against UIHelper.GetStringByteCount, not against the character
        /// count.
        /// </summary>
        private const int MaxPlayerNameByteCount = 14;
        private const string m_PathluaFile = "ChangeName/ChangeName";
        private const string m_luaFun = "ChangeNameCost";

        private UILabel m_lbInputName;
        private UIInput m_input;

        #region ngui
        protected override void Awake()
        {
            XDataChangeNamePanel data = GetComponent<XDataChangeNamePanel>();
            if (data != null)
            {
                enabled = data.enabled;
            }
            base.Awake();
            init();
        }

        private void init()
        {
            Transform transInputPage = this.transform;
            m_input = transInputPage.Find("InputPage/Input").GetComponent<UIInput>();
            m_lbInputName = transInputPage.Find("InputPage/Input/Label").GetComponent<UILabel>();
            if (m_input)
            {
                m_input.keyboardType = UIInput.KeyboardType.Default;

                EventDelegate ed = new EventDelegate();
                // The submit handler is bound by method name, so renaming _OnSubmitInput breaks
                // submission without a compile error.
                ed.Set(this, "_OnSubmitInput");
                m_input.onSubmit.Add(ed);
            }

            // Paired with RemoveEventListener in OnDestroy.
            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NOTIFY_EVENT_CHANGENAMERESULT, this.onNotifyChangeNameResult);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.NOTIFY_EVENT_CHANGENAMERESULT, this.onNotifyChangeNameResult);
        }
        public override void Show()
        {
            base.Show();

            // Selects the input and prefills both the label and the value with the current name.
            if (m_lbInputName != null)
            {
                m_input.isSelected = true;
                m_lbInputName.text = UserData.GetInstance().charName;
                m_input.value = UserData.GetInstance().charName;
            }
        }

        private void _OnSubmitInput()
        {
            Debug.Log("_OnSubmitInput:" + m_lbInputName.text);
            // The checks run in order: an unchanged name does nothing silently, then empty and
            // over-length names show a message. Each failing check stops the submission.
            if (m_lbInputName.text == UserData.GetInstance().charName)
            {
                return;
            }

            if (string.IsNullOrEmpty(m_lbInputName.text))
            {

                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"]).ShowMessage(UIHelper.getString(278));
                return;
            }

            if (UIHelper.GetStringByteCount(m_lbInputName.text) > MaxPlayerNameByteCount)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"]).ShowMessage(UIHelper.getString(279));
                return;
            }
            //下一步
            {
                // getChangeNameCost fills coinNum and diamondNum for level 2.
                int level = 2;
                int coinNum = 0;
                int diamondNum = 0;
                getChangeNameCost(level, out coinNum, out diamondNum);
            }
        }
        #endregion

        private void reqChangeName()
        {
            // Sends the label text as the new name with the change-name request event.
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EVENT_UI_REQCHANGENAME, m_lbInputName.text);
        }

        private void onNotifyChangeNameResult(System.Object param)
        {
            // The result is a string "code,name": for "0,NewName" the code is 0 and the name is
            // everything after the first comma, so any later commas stay in the name.
            string retData = (string)param;
            Debug.Log("onNotifyChangeNameResult recv:" + retData);

            int charlen = retData.Length;
            int dim1 = retData.IndexOf(',');
            string retCode = retData.Substring(0, dim1);
            int i_retCode = Convert.ToInt32(retCode);

            // Code 0 means success: the name is stored, USER_DATA_UPDATECHARINFO lets listeners
            // refresh, and a message is shown.
            if (i_retCode == 0)
            {
                int startPos = dim1 + 1;
                string changeName = retData.Substring(startPos, charlen - startPos);

                UserData data = UserData.GetInstance();
                data.charName = changeName;
                data.RaiseEvent("USER_DATA_UPDATECHARINFO", null);

                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"]).ShowMessage(UIHelper.getString(280));
            }
            else
            {
                Assets.Scripts.DataManager.Error.ErrorData errData;
                //errorcode
                if (Assets.Scripts.DataManager.Error.ErrorManager.GetInstance().GetData(i_retCode, out errData))
                {
                    string errorString = UIHelper.getString(281) + errData.ErrorDesc;
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"]).ShowMessage(errorString);
                }
            }
        }

        private void getChangeNameCost(int level, out int coinNum, out int diamondNum)
        {
            // Both outputs start at 0, which is what callers get when the script is missing or the
            // calls throw.
            coinNum = 0;
            diamondNum = 0;

            cybeZo.Unilua.selneRoLuaMgr state = cybeZo.UniluaManager.UniluaManager.GetInstance().GetStateFromPackage(m_PathluaFile);
            if (state == null)
            {
                Debug.LogError("not found luafile:" + m_PathluaFile);
                return;
            }

            try
            {
                // Pushes the global named by m_luaFun and then the level, reads stack indices 1
                // and 2 as the coin and diamond counts, and pops two entries.
                state.GetGlobal(m_luaFun);
                state.PushInteger(level);
                coinNum = state.ToInteger(1);
                diamondNum = state.ToInteger(2);
                state.Pop(2);
            }
            catch (System.Exception ex)
            {
                Debug.LogError(string.Format("Invoke lua {0} function {1} failed {2}", m_PathluaFile, m_luaFun, ex));
            }
        }
    }
}
