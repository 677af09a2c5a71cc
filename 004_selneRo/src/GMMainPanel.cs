/*
 * A debug panel with a command page and a log page that slides in and out with a tween. Awake
 * copies scene references from XDataGMMainPanel. Initialize starts on CMD and wires up the menu
 * and close buttons, and Show replays the current state and plays the tween in reverse. SetState
 * runs OnExit for the current page and then OnEnter for the new one, each of which toggles that
 * page's GameObject. Destroying the panel also destroys the GMManager singleton.
 */
using UnityEngine;
using cybeZo;
using selneRo.GameLogic.GM;

public class GMMainPanel : NGUIBasePanel
{
    public enum PanelType
    {
        None,
        CMD,
        Log,
    }

    private GameObject[] mMenus;
    private GameObject mCloseBtn;
    private GameObject mCmdPanel;
    private GameObject mLogPanel;
    private GameObject mPos;
    private bool mIsHide = false;

    private TweenPosition mTweenPos;

    public PanelType currentPanelType { get; private set; }

    protected override void Awake()
    {
        XDataGMMainPanel xData = GetComponent<XDataGMMainPanel>();

        if (xData != null)
        {
            this.enabled = xData.enabled;
            this.mMenus = xData.menus;
            this.mCmdPanel = xData.cmdPanel;
            this.mLogPanel = xData.logPanel;
            this.mCloseBtn = xData.closeBtn;
            this.mPos = xData.pos;
        }
        base.Awake();
    }

    protected override void Initialize()
    {
        base.Initialize();

        // Because CMD is set here, the SetState(CMD) call in InitShow returns at once and leaves
        // each page's active state as the prefab had it.
        currentPanelType = PanelType.CMD;

        InitComponent();
        AddListener();
    }

    private void InitComponent()
    {
        if (mPos)
        {
            mTweenPos = mPos.GetComponent<TweenPosition>();
        }

        if (mMenus != null)
        {
            for(int i = 0, count = mMenus.Length; i < count; i++)
            {
                if (mMenus[i] != null)
                {
                    UIEventListener.Get(mMenus[i]).onClick = OnClickMenuItem;
                }
            }
        }

        if (mCloseBtn)
        {
            UIEventListener.Get(mCloseBtn).onClick = OnClickClose;
        }
    }

    private void AddListener()
    {

    }

    public override void Show()
    {
        base.Show();

        InitShow();
    }

    public override bool Hide()
    {
        return base.Hide();
    }

    protected override void OnDestroy()
    {
        // The manager's lifetime ends with the panel; GMButton calls GMManager.GetInstance again
        // before the next Show.
        TSingleton<GMManager>.Destory();
        base.OnDestroy();
    }

    private void InitShow()
    {
        SetState(currentPanelType);

        if (mTweenPos != null)
        {
            mTweenPos.PlayReverse();
        }
    }

    private void OnClickMenuItem(GameObject go)
    {
        int type = 0;

        // Menu items are named by enum value, so a button named "2" selects Log. A name that does
        // not parse as an integer is ignored.
        if (int.TryParse(go.name, out type))
        {
            PanelType panelType = (PanelType)type;
            SetState(panelType);
        }
    }

    private void OnClickClose(GameObject go)
    {
        // mIsHide starts false and Show does not reset it. The first click plays the tween forward
        // and the second plays it in reverse, the direction InitShow uses.
        mIsHide = !mIsHide;

        if (mTweenPos)
        {
            mTweenPos.Play(mIsHide);
        }
    }

    public void SetState(PanelType page)
    {
        // Selecting the current page again exits and re-enters nothing.
        if (currentPanelType == page)
        {
            return;
        }
        PanelType curType = page;
        OnExit(currentPanelType);
        OnEnter(curType);
        currentPanelType = curType;
    }

    private void OnEnter(PanelType state)
    {
        PanelType type = state;
        switch (type)
        {
            case PanelType.None:
                break;

            case PanelType.CMD:
                {
                    UITools.SetActive(mCmdPanel, true);
                    break;
                }

            case PanelType.Log:
                {
                    UITools.SetActive(mLogPanel, true);
                    break;
                }
        }
    }

    private void OnExit(PanelType state)
    {
        PanelType type = state;
        switch (type)
        {
            case PanelType.None:
                break;

            case PanelType.CMD:
                {
                    UITools.SetActive(mCmdPanel, false);
                    break;
                }

            case PanelType.Log:
                {
                    UITools.SetActive(mLogPanel, false);
                    break;
                }
        }
    }
}
