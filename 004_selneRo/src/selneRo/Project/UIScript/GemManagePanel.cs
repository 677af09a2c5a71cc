/*
 * Runs a gem management screen that switches between a check view and an equip view through a
 * small state machine. Awake binds the two child panels from the XDataGemManagePanel component,
 * wires the return button and subscribes to the check panel's equip callback. Each Show stores the
 * panel type and starts a coroutine that sets the return button's visibility and then enters the
 * check state. SetState runs the exit step for the old state before the enter step for the new
 * one, so the previous child view is hidden before the next opens. Leaving the equip view may
 * first ask whether to keep unsaved inscription page changes.
 */
using System.Collections;
using UnityEngine;
using selneRo.GameLogic.Others.InscriptionSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using cybeZo;

namespace selneRo.Project.UIScript
{
    public class GemManagePanel : NGUIBasePanel
    {
        // 宝石界面类型
        public GemPanelType panelType { get; private set; }
        // 宝石页
        private GemCheckPanel checkPanel;

        private GemEquipPanel equipPanel;

        /// <summary>
        /// Set when the check panel reports an equip click; read when opening the equip view and
        /// when confirming or cancelling page changes.
        /// </summary>
        public int CurrentGemPageID { get; private set; }
        private GameObject mReturnBtn;

        /// <summary>
        /// Becomes true at the end of Awake; if Show runs earlier, _InitWhenShow waits one end of
        /// frame first.
        /// </summary>
        private bool bInit = false;
        public enum PanelUIState
        {
            None = 0,       // 无
            Check = 1,      // 查看
            Equip = 2,      // 镶嵌
        }
        /// <summary>
        /// Starts at None and is changed only in SetState, after the exit and enter steps have run.
        /// </summary>
        private PanelUIState CurrentState = PanelUIState.None;

        protected override void Awake()
        {
            var data = GetComponent<XDataGemManagePanel>();
            if (data != null)
            {
                enabled = data.enabled;

                {
                    // Reuses an existing component or adds one. When the data component is
                    // missing, both child fields stay null and the null checks below skip them.
                    checkPanel = data.checkPanel.gameObject.GetComponent<global::GemCheckPanel>();
                    if (checkPanel == null)
                    {
                        checkPanel = data.checkPanel.gameObject.AddComponent<global::GemCheckPanel>();
                    }
                }

                {
                    equipPanel = data.equipPanel.gameObject.GetComponent<GemEquipPanel>();
                    if (equipPanel == null)
                    {
                        equipPanel = data.equipPanel.gameObject.AddComponent<GemEquipPanel>();
                    }
                }
            }
            // Runs whether or not the data component exists, and before the base Awake.
            _Init();

            base.Awake();
        }

        public override void Show()
        {
            base.Show();
            // The Default type makes _InitWhenShow hide the return button.
            panelType = GemPanelType.Default;

            StartCoroutine("_InitWhenShow");
        }

        public void Show(GemPanelType type)
        {
            base.Show();
            panelType = type;
 
            StartCoroutine("_InitWhenShow");
        }

        public override bool Hide()
        {
            // Resetting to None hides whichever child view is open, so the next Show re-enters
            // Check instead of returning early in SetState.
            SetState(PanelUIState.None);
            return base.Hide();
        }

        protected override void OnDestroy()
        {
            // Undoes the subscription made in _InitListener.
            _RemoveListener();

            base.OnDestroy();
        }

        // 初始化
        private void _Init()
        {
            _InitComponent();
            _InitListener();

            bInit = true;
        }

        private void _InitComponent()
        {
            Transform t_AnchorTopRight = transform;
            mReturnBtn = UITools.GetUIGameObject(t_AnchorTopRight, "Anchor_TopRight/Button_Return");
            if (mReturnBtn)
            {
                // Assigning onClick replaces any handler already set on this button.
                UIEventListener.Get(mReturnBtn).onClick = OnClickReturn;
            }
        }

        private void _InitListener()
        {
            if (checkPanel != null)
            {
                checkPanel.AddOnClickEquipCallback(_OnNotifyEnterEquip);
            }
        }

        private void _RemoveListener()
        {
            if (checkPanel != null)
            {
                checkPanel.RemoveOnClickEquipCallback(_OnNotifyEnterEquip);
            }
        }

        private void OnClickReturn(GameObject go)
        {
            // For example, in the equip view with TempEquipInscriptionArray set, a dialog opens;
            // both confirm and cancel apply their choice to the current page and then call Return.
            if (IsShowSaveSetting())
            {
                var messageTip = PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true);

                messageTip.ShowMessage(UIHelper.getString(317), () =>
                {
                    InscriptionSystem.GetInstance().ConfirmInscriptionPageModify(CurrentGemPageID, true);
                    Return();

                }, () =>
                {
                    InscriptionSystem.GetInstance().CancelInscriptionPageModify(CurrentGemPageID, true);
                    Return();

                }, MessageTipType.Default);
            }
            else
            {
                Return();
            }
        }

        private void Return()
        {
            // From the equip view this steps back to the check view; from any other state it
            // leaves for the city game state.
            if (IsEquipGem())
            {
                OnReturn();
            }
            else
            {
                GameStateManager.GetInstance().ChangeState(GameState.CITY);
            }
        }

        private bool IsShowSaveSetting()
        {
            if (InscriptionSystem.GetInstance().TempEquipInscriptionArray != null)
            {
                return IsEquipGem();
            }

            return false;
        }

        private IEnumerator _InitWhenShow()
        {
            // Waits at most once, only when Awake has not yet finished initialising.
            if(!bInit)
                yield return new WaitForEndOfFrame();

            // Only the League type shows the return button.
            if (panelType == GemPanelType.League)
            {
                UITools.SetActive(mReturnBtn, true);
            }
            else
            {
                UITools.SetActive(mReturnBtn, false);
            }

            SetState(PanelUIState.Check);
        }

        // 进入镶嵌界面
        private void _OnNotifyEnterEquip(int pageId)
        {
            // Stored before the state change because _OnEnter passes CurrentGemPageID to the equip
            // panel.
            CurrentGemPageID = pageId;
            SetState(PanelUIState.Equip);
        }

        /// <summary>
        /// 是否是镶嵌宝石界面
        /// </summary>
        public bool IsEquipGem()
        {
            return CurrentState == PanelUIState.Equip;
        }

        /// <summary>
        /// 返回功能
        /// </summary>
        public void OnReturn()
        {
            // From Check it goes to None, hiding both child views; None has no case, so nothing
            // happens.
            switch (CurrentState)
            {
                case PanelUIState.Check:            // 查看
                    // 退出查看界面
                    SetState(PanelUIState.None);
                    break;
                case PanelUIState.Equip:            // 镶嵌
                    // 退出镶嵌界面
                    SetState(PanelUIState.Check);
                    break;
            }
        }

        /// <summary>
        /// 设置UI状态
        /// </summary>
        public void SetState(PanelUIState type)
        {
            // Skipping an unchanged state keeps the open view from being hidden and shown again.
            if (CurrentState == type)
            {
                return;
            }

            var nextState = type;

            // Exit uses the old state before CurrentState is overwritten; entering Equip reads
            // CurrentGemPageID, not CurrentState.
            _OnExit(CurrentState);
            _OnEnter(nextState);

            CurrentState = nextState;
        }

        private void _OnEnter(PanelUIState state)
        {
            var currentState = state;
            switch (currentState)
            {
                // None shows no child view.
                case PanelUIState.None:
                    break;
                case PanelUIState.Check:
                    {
                        // 打开查看界面
                        if (checkPanel != null)
                        {
                            checkPanel.Show();
                        }
                        break;
                    }

                case PanelUIState.Equip:
                    {
                        if (equipPanel != null)
                        {
                            equipPanel.Show(CurrentGemPageID);
                        }

                        break;
                    }
            }
        }
        /// <summary>
        /// None has no case here, since nothing is open in that state.
        /// </summary>
        private void _OnExit(PanelUIState state)
        {
            var currentState = state;
            switch (currentState)
            {
                case PanelUIState.Check:
                    {
                        // 关闭查看界面
                        if (checkPanel != null)
                        {
                            checkPanel.Hide();
                        }
                    }
                    break;
                case PanelUIState.Equip:
                    {
                        if (equipPanel != null)
                        {
                            equipPanel.Hide();
                        }
                    }
                    break;
            }
        }
    }
}
