/*
 * Runs the observer main screen: a set of menu buttons whose GameObject names are four-digit
 * ObMatchType values, a return button that switches the game to the lobby state, and an
 * ObMatchPanel created on demand under mPanelRoot. A menu click parses the button name and calls
 * ChangeState, which runs OnExit for the old type and OnEnter for the new one. OM_LOCAL, OM_ONLINE
 * and OM_COMPETITION all use the one cached ObMatchPanel. Show registers back-key checking and
 * selects the menu given by UIJumpStateManager.obInitPanel, waiting until end of frame the first
 * time. Hide switches to OM_NONE.
 */
using UnityEngine;
using System.Collections;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript.Observer;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.OB;
using selneRo.GameLogic.UILogic;
using cybeZo;

namespace selneRo.Project.UIScript
{
    public class ObMainPanel : NGUIBasePanel
    {
        /// <summary>
        /// Cache of created panels, keyed by the full type name of each panel component.
        /// </summary>
        private Dictionary<string, NGUIBasePanel> mObPanelDic = new Dictionary<string, NGUIBasePanel>();
        public readonly string obMatchPanel = "UIPrefab/MainInterface/Observer/ObMatchPanel";

        public ObMatchType currentType { get; private set; }

        private Transform mPanelRoot;

        private GameObject[] mMenus;

        /// <summary>
        /// Set by DelayInit; later Shows select the menu at once instead of waiting.
        /// </summary>
        bool mInitFinished = false;

        protected override void Awake()
        {
            var mXData = GetComponent<XDataObMainPanel>();
            if (mXData != null)
            {
                enabled = mXData.enabled;
                mPanelRoot = mXData.panelRoot;
                mMenus = mXData.menus;
            }
            base.Awake();
        }

        /// <summary>
        /// Escape acts like the return button only while ThirdPtfMgr reports key-back support for
        /// this instance, which Show registers and Hide resets.
        /// </summary>
        void Update()
        {
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
            {
                OnClickReturn(null);
            }
        }
        public override void Show()
        {
            base.Show();

            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
            InitWhenShow();
        }
        void InitWhenShow()
        {
            ObMatchType type = TSingleton<UIJumpStateManager>.GetInstance().obInitPanel;
            if (!mInitFinished)
            {
                // The coroutine is started by its string name, so DelayInit must keep that name.
                // The first Show defers menu selection until end of frame.
                StartCoroutine("DelayInit", type);
            }
            else
            {
                DefaultSelectMenu(type);
            }
        }
        /// <summary>
        /// The enum value is formatted to four digits to find the button; for example, value 2
        /// looks for "0002". The click path runs ChangeState and the button is highlighted. With no
        /// matching button nothing changes.
        /// </summary>
        private void DefaultSelectMenu(ObMatchType type)
        {
            int index = (int)type;
            var menu = FindMenuByName(index.ToString("D4"));
            if (menu != null)
            {
                OnClickMenu(menu);
                AlphaHighLight alpha = menu.GetComponent<AlphaHighLight>();
                if (alpha != null)
                {
                    alpha.IsSelected = true;
                }
            }
        }
        /// <summary>
        /// Highlights the button and sets currentType directly, without running OnExit or OnEnter,
        /// so the shown panel is left as it is.
        /// </summary>
        public void SetSelectedMenu(ObMatchType type)
        {
            int index = (int)type;
            var menu = FindMenuByName(index.ToString("D4"));
            if (menu != null)
            {
                AlphaHighLight alpha = menu.GetComponent<AlphaHighLight>();
                if (alpha != null)
                {
                    alpha.IsSelected = true;
                }
            }
            currentType = type;
        }

        public override bool Hide()
        {
            ResetWhenHide();

            ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), gameObject.name);

            return base.Hide();
        }

        /// <summary>
        /// Running OnExit through ChangeState(OM_NONE) hides the panel. It also means the next
        /// Show's selection of the same type is not skipped by ChangeState's equality check.
        /// </summary>
        void ResetWhenHide()
        {
            ChangeState(ObMatchType.OM_NONE);
        }

        /// <summary>
        /// Wires the return button and the menu buttons after base initialization.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            InitComponent();
            InitMenuEvent();
        }

        IEnumerator DelayInit(ObMatchType type)
        {
            yield return new WaitForEndOfFrame();
            mInitFinished = true;
            DefaultSelectMenu(type);
        }

        void InitComponent()
        {
            Transform t = this.transform;

            //return
            var returnBtn = GetObj("TopRight/ReturnBtn");
            if (returnBtn)
            {
                UIEventListener.Get(returnBtn).onClick = OnClickReturn;
            }
        }

        void InitMenuEvent()
        {
            if (mMenus != null)
            {
                for (int i = 0, imax = mMenus.Length; i < imax; i++)
                {
                    GameObject go = mMenus[i];
                    if (go)
                    {
                        UIEventListener.Get(go).onClick = OnClickMenu;
                    }
                }
            }
        }

        /// <summary>
        /// Button names that do not parse as integers are ignored; "0002" parses to 2 and becomes
        /// that ObMatchType.
        /// </summary>
        void OnClickMenu(GameObject go)
        {
            int state = 0;
            if (int.TryParse(go.name, out state))
            {
                ChangeState((ObMatchType)state);
            }
        }
        void OnClickReturn(GameObject go)
        {
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Lobby);
        }
        /// <summary>
        /// Exact name comparison, so "2" would not match a button named "0002". Returns null when
        /// there is no menu array or no match.
        /// </summary>
        public GameObject FindMenuByName(string name)
        {
            if (mMenus != null)
            {
                for (int i = 0, imax = mMenus.Length; i < imax; i++)
                {
                    GameObject go = mMenus[i];
                    if (go.name == name)
                    {
                        return go;
                    }
                }
            }
            return null;
        }
        #region State

        /// <summary>
        /// Selecting the current type does nothing, so repeated clicks do not hide and re-show the
        /// panel. Otherwise the old type is exited before the new one is entered. For example,
        /// switching from local to online hides the shared ObMatchPanel and then shows it again
        /// with OM_ONLINE.
        /// </summary>
        public void ChangeState(ObMatchType state)
        {
            if (currentType == state)
            {
                return;
            }

            ObMatchType prevState = state;
            OnExit(currentType);
            OnEnter(prevState);
            currentType = prevState;
        }

        void OnEnter(ObMatchType state)
        {
            switch (state)
            {
                case ObMatchType.OM_NONE:
                    break;
                case ObMatchType.OM_LOCAL:
                    {
                        var panel = GetObPanel<ObMatchPanel>(obMatchPanel);
                        panel.Show(state);
                    }
                    break;
                case ObMatchType.OM_ONLINE:
                    {
                        var panel = GetObPanel<ObMatchPanel>(obMatchPanel);
                        panel.Show(state);
                    }
                    break;
                case ObMatchType.OM_COMPETITION:
                    {
                        var panel = GetObPanel<ObMatchPanel>(obMatchPanel);
                        panel.Show(state);
                    }
                    break;

                default:
                    break;
            }
        }

        void OnExit(ObMatchType state)
        {
            switch (state)
            {
                case ObMatchType.OM_NONE:
                    break;
                case ObMatchType.OM_LOCAL:
                    {                 
                        var panel = GetObPanel<ObMatchPanel>(obMatchPanel);
                        panel.Hide();
                    }
                    break;
                case ObMatchType.OM_ONLINE:
                    {
                        var panel = GetObPanel<ObMatchPanel>(obMatchPanel);
                        panel.Hide();
                    }
                    break;
                case ObMatchType.OM_COMPETITION:
                    {
                        var panel = GetObPanel<ObMatchPanel>(obMatchPanel);
                        panel.Hide();
                    }
                    break;
                default:
                    break;
            }
        }

        #endregion
        #region GetObPanel
        /// <summary>
        /// Lookup uses typeof(T). On a miss the prefab is loaded, instantiated under mPanelRoot and
        /// cached under its component's runtime type name. Returns null when mPanelRoot is not set
        /// or the prefab does not load.
        /// </summary>
        public T GetObPanel<T>(string panel) where T : NGUIBasePanel
        {
            if (mObPanelDic.ContainsKey(typeof(T).ToString()))
            {
                return mObPanelDic[typeof(T).ToString()] as T;
            }

            if (mPanelRoot)
            {
                GameObject panelObject = (GameObject)FS.LoadUI(panel, typeof(GameObject));
                if (panelObject != null)
                {
                    Transform tempTransform = UnityEngine.Object.Instantiate(panelObject.transform) as Transform;
                    Vector3 originalPos = tempTransform.localPosition;
                    Vector3 originalScale = tempTransform.localScale;

                    // Setting parent keeps the world transform, so the prefab's local position and
                    // scale are written back afterwards.
                    tempTransform.parent = mPanelRoot.transform;
                    tempTransform.localPosition = originalPos;
                    tempTransform.localScale = originalScale;

                    NGUIBasePanel tempPanel = tempTransform.GetComponent<NGUIBasePanel>();
                    string name = tempPanel.GetType().ToString();
                    tempTransform.name = name;

                    mObPanelDic.Add(name, tempPanel);


                    return tempPanel as T;

                }
            }
            return null;
        }
        #endregion
    }
}
