/*
 * Builds the video hall's menu bar and shows one child video panel at a time. Awake copies scene
 * references from the XData component, then shows or hides the menu buttons according to offline
 * mode and the UserData close flags, and wires up the click, back and recording-error handlers.
 * Show picks the first usable button. Every selection, by click or by Show, goes through
 * switchMenuButton, which swaps the on/off flag images and hides the previous child panel before
 * showing the new one. m_LastMenuType is the only record of which panel is open, and Hide and
 * later switches rely on it. The back button, and Escape when the platform allows it, leave the
 * hall for the account scene when offline and the main scene when online.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.OB;
using cybeZo;
using selneRo.Project.Assets.Scripts.RemoteScript;
using eRecordError = selneRo.Project.Assets.Scripts.OB.OBRecordSystem.eRecordError;

/// <summary>
/// The button, on-flag and off-flag lists are parallel: the same index selects a button and its two
/// flag objects, and that index is also cast to VideoHallMenuType.
/// </summary>
public class VideoHallMenuPanel: NGUIBasePanel
{
    //VideoHallMenu按钮上的标记
    List<GameObject> obj_videoHallMenuButton;
    List<GameObject> obj_videoHallMenuButtonOnFlag;
    List<GameObject> obj_videoHallMenuButtonOffFlag;

    List<GameObject> obj_videoHallChildPanel;
    UIGrid grid_videoHallMenuButtonRoot;
    GameObject obj_videoHallChildPanelRoot;
    GameObject obj_backButton;
    public GameObject obj_background;

    /// <summary>
    /// Holds the open menu type. None means nothing is open yet, so no previous panel or button
    /// gets reset.
    /// </summary>
    VideoHallMenuType m_LastMenuType = VideoHallMenuType.None;
    Dictionary<string, NGUIBasePanel> m_videoHallChildPanel = new Dictionary<string, NGUIBasePanel>();

    protected override void Awake()
    {
        XDataVideoHallMenuPanel data = this.transform.GetComponent<XDataVideoHallMenuPanel>();
        if (data != null)
        {
            obj_videoHallMenuButton = new List<GameObject>();
            obj_videoHallMenuButtonOnFlag = new List<GameObject>();
            obj_videoHallMenuButtonOffFlag = new List<GameObject>();
            obj_videoHallChildPanel = new List<GameObject>();
            obj_videoHallMenuButton = data.obj_VideoHallMenuButton;
            obj_videoHallMenuButtonOnFlag = data.obj_VideoHallMenuButtonOnFlag;
            obj_videoHallMenuButtonOffFlag = data.obj_VideoHallMenuButtonOffFlag;
            obj_videoHallChildPanel = data.obj_VideoHallChildPanel;
            grid_videoHallMenuButtonRoot = data.grid_VideoHallMenuButtonRoot;
            obj_videoHallChildPanelRoot = data.obj_VideoHallChildPanelRoot;
            obj_backButton = data.obj_BackButton;
            obj_background = data.obj_background;
            
        }
        // Runs even when the XData component is missing, and then the list fields are still null.
        init();

    }

    private void init()
    {
        initComponent();
        initEventListener();
    }

    

    private void initComponent()
    {
        initVideoHallButton();
    }

    private void initVideoHallButton()
    {
        // Offline, only indices 2 and 4 stay visible with their off flags showing. Every other
        // button and both of its flags are hidden.
        if (TSingleton<RemoteManager>.GetInstance().OffLine)
        {
            for (int i = 0; i < obj_videoHallMenuButton.Count; i++)
            {
                if(i == 2 || i == 4)
                {
                    obj_videoHallMenuButton[i].SetActive(true);
                    obj_videoHallMenuButtonOnFlag[i].SetActive(false);
                    obj_videoHallMenuButtonOffFlag[i].SetActive(true);
                }
                else
                {
                    obj_videoHallMenuButton[i].SetActive(false);
                    obj_videoHallMenuButtonOnFlag[i].SetActive(false);
                    obj_videoHallMenuButtonOffFlag[i].SetActive(false);
                }
                
            }
        }
        else
        {
            for (int i = 0; i < obj_videoHallMenuButton.Count; i++)
            {
                obj_videoHallMenuButton[i].SetActive(true);
                obj_videoHallMenuButtonOnFlag[i].SetActive(false);
                obj_videoHallMenuButtonOffFlag[i].SetActive(true);
            }
        }

        // The close flags are checked after the offline pass, so they can hide a button that the
        // offline rule had left visible. Each flag is tied to a fixed index from 0 to 4.
        if (TSingleton<UserData>.GetInstance().WebVideoColse)
        {
            obj_videoHallMenuButton[4].SetActive(false);
        }

        if (TSingleton<UserData>.GetInstance().GoldVideoColse)
        {
            obj_videoHallMenuButton[0].SetActive(false);
        }
        if (TSingleton<UserData>.GetInstance().HightVideoClose)
        {
            obj_videoHallMenuButton[1].SetActive(false);
        }

        if (TSingleton<UserData>.GetInstance().LocalVideoClose)
        {
            obj_videoHallMenuButton[2].SetActive(false);
        }

        if (TSingleton<UserData>.GetInstance().SearchVideoClose)
        {
            obj_videoHallMenuButton[3].SetActive(false);
        }
        

        // Asks the grid to lay out again so that hidden buttons leave no gaps.
        grid_videoHallMenuButtonRoot.repositionNow = true;
    }

    private void initEventListener()
    {
        if (obj_videoHallMenuButton != null)
        {
            foreach (GameObject obj in obj_videoHallMenuButton)
            {
                // Assigning onClick replaces any earlier handler instead of adding to it.
                UIEventListener.Get(obj).onClick = onClickVideoHallMenuButton;
            }
        }
        UIEventListener.Get(obj_backButton).onClick = onClickBackButton;
        // Registered here and removed in OnDestroy, so the two calls must stay paired.
        TSingleton<OBRecordSystem>.GetInstance().AddEventListener(eRecordEvent.ER_Error, showError);
    }

    private void removeEventListenr()
    {
        foreach (GameObject obj in obj_videoHallMenuButtonOnFlag)
        {
            if (UIEventListener.Get(obj).onClick != null)
            {
                UIEventListener.Get(obj).onClick -= onClickVideoHallMenuButton;
            }
        }
    }

    protected override void OnDestroy()
    {
        TSingleton<OBRecordSystem>.GetInstance().RemoveEventListener(eRecordEvent.ER_Error, showError);
        removeEventListenr();
        m_videoHallChildPanel.Clear();
        base.OnDestroy();
    }

    private void onClickVideoHallMenuButton(GameObject go)
    {
        // If no button name matches, the index equals the button count, and that value is cast to
        // VideoHallMenuType as it stands.
        int index = getButtonIndexByObj(go);
        VideoHallMenuType type = (VideoHallMenuType)index;
        if (type == m_LastMenuType)
        {
            return;//同一个index，不换childPanel
        }
        switchMenuButton(type);
    }

    private void switchMenuButton(VideoHallMenuType type)
    {
        // The previous button is reset before the new one is set. When both are the same type, as
        // when Show selects it again, the selection still ends up on.
        if (m_LastMenuType != VideoHallMenuType.None)
        {
            setMenuButtonActive((int)m_LastMenuType, false);
        }
        if (type != VideoHallMenuType.None)
        {
            setMenuButtonActive((int)type, true);
            // switchMenuPanel must run before m_LastMenuType is updated, because it uses the old
            // value to hide the previous panel.
            switchMenuPanel(type);
            m_LastMenuType = type;
        }
    }

    private void setMenuButtonActive(int index, bool isSelect)
    {
        // for onFlag
        obj_videoHallMenuButtonOnFlag[index].gameObject.SetActive(isSelect);

        // for offFlag
        obj_videoHallMenuButtonOffFlag[index].gameObject.SetActive(!isSelect);
    }

    
    //获取按钮索引
    private int getButtonIndexByObj(GameObject button)
    {
        // Buttons are matched by GameObject name. If two buttons shared a name, the earlier index
        // would win.
        int index = 0;
        foreach (GameObject obj in obj_videoHallMenuButton)
        {
            if (obj.name == button.name)
            {
                return index;
            }
            index++;
        }
        return index;
    }

    //获取第一个可用的按钮索引
    private int getFirstActiveButton()
    {
        // Offline always starts on index 2, one of the two buttons the offline rule leaves
        // visible.
        if (TSingleton<RemoteManager>.GetInstance().OffLine)
        {
            return 2;
        }

        // Returns the first button with activeSelf set, or the button count if none is active.
        int index = 0;
        foreach (GameObject obj in obj_videoHallMenuButton)
        {
            if (obj.activeSelf)
            {
                return index;
            }
            index++;
        }
        return index;
    }

    private void onClickBackButton(GameObject go)
    {
        if (TSingleton<RemoteManager>.GetInstance().OffLine)
        {
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.StateThirdPtfAccountMgrScene);
        }
        else
        {
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.StateMainScene);
        }
    }

    //根据当前菜单类型切换Panel
    private void switchMenuPanel(VideoHallMenuType nextType)
    {
        // The background is hidden only while HotMatch is shown.
        obj_background.SetActive(nextType != VideoHallMenuType.HotMatch);
        //hide last panel
        if (m_LastMenuType != VideoHallMenuType.None)
        {
            hideChildPanel(m_LastMenuType);
        }

        //show now panel
        if (nextType != VideoHallMenuType.None)
        {
            showChildPanel(nextType);
        }
    }

    //显示childPanel
    private void showChildPanel(VideoHallMenuType type)
    {
        // Each child panel is fetched through UIManager by its prefab key and then shown. A type
        // with no case shows nothing.
        switch (type)
        {
            case VideoHallMenuType.HotMatch:
                PlayerUIManager.UIManager.Instance.GetPanel<VideoLeaguePanel>(UIPrefabManager.UIDefine["VideoLeaguePanel"], true).Show();
                break;
            case VideoHallMenuType.HightLevelVideo:
                PlayerUIManager.UIManager.Instance.GetPanel<HightLevelVideoPanel>(UIPrefabManager.UIDefine["HightLevelVideoListPanel"], true).Show();
                break;
            case VideoHallMenuType.LocalVideo:
                PlayerUIManager.UIManager.Instance.GetPanel<LocalVideoPanel>(UIPrefabManager.UIDefine["LocalVideoListPanel"], true).Show();
                break;
            case VideoHallMenuType.InteractionVideo:
                PlayerUIManager.UIManager.Instance.GetPanel<VideoInterActionPanel>(UIPrefabManager.UIDefine["InterActiveVideoPanel"], true).Show();
                break;
            case VideoHallMenuType.SearchVideo:
                PlayerUIManager.UIManager.Instance.GetPanel<VideoSearchPanel>(UIPrefabManager.UIDefine["VideoSearchPanel"], true).Show();
                break;
        }
    }

    //隐藏childPanel
    private void hideChildPanel(VideoHallMenuType type)
    {
        switch (type)
        {
            case VideoHallMenuType.HotMatch:
                PlayerUIManager.UIManager.Instance.GetPanel<VideoLeaguePanel>(UIPrefabManager.UIDefine["VideoLeaguePanel"], true).Hide();
                break;
            case VideoHallMenuType.HightLevelVideo:
                PlayerUIManager.UIManager.Instance.GetPanel<HightLevelVideoPanel>(UIPrefabManager.UIDefine["HightLevelVideoListPanel"], true).Hide();
                break;
            case VideoHallMenuType.LocalVideo:
                PlayerUIManager.UIManager.Instance.GetPanel<LocalVideoPanel>(UIPrefabManager.UIDefine["LocalVideoListPanel"], true).Hide();
                break;
            case VideoHallMenuType.InteractionVideo:
                PlayerUIManager.UIManager.Instance.GetPanel<VideoInterActionPanel>(UIPrefabManager.UIDefine["InterActiveVideoPanel"], true).Hide();
                break;
            case VideoHallMenuType.SearchVideo:
                PlayerUIManager.UIManager.Instance.GetPanel<VideoSearchPanel>(UIPrefabManager.UIDefine["VideoSearchPanel"], true).Hide();
                break;
            case VideoHallMenuType.None:
                break;
        }
    }

    private void showError(object sender, EventArgs e)
    {
        // Maps each recording error to a string-table entry in a MessageOKPanel. The two not-exist
        // errors share one message, and other error values show nothing.
        switch (TSingleton<OBRecordSystem>.GetInstance().RecordError)
        {
            case eRecordError.ER_DirIsNotExist:
            case eRecordError.ER_VideoIsNotExist:
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(6001), MessageTipType.Default);
                break;
            case eRecordError.ER_SdCardNoPermiss:
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(6002), MessageTipType.Default);
                break;
            case eRecordError.ER_Login:
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(6003), MessageTipType.Default);
                break;
            case eRecordError.ER_NotInit:
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(6004), MessageTipType.Default);
                break;
            case eRecordError.ER_Start:
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(6005), MessageTipType.Default);
                break;
        }
    }
    public override void Show()
    {
        gameObject.SetActive(true);
        // The recording system is initialized before a child panel is shown, so the opening panel
        // sees it ready.
        TSingleton<OBRecordSystem>.GetInstance().Init();
        switchMenuButton((VideoHallMenuType)getFirstActiveButton());
        //设置安卓返回键
        ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), this.gameObject.name);
    }

    public override bool Hide()
    {
        // m_LastMenuType is left as it is, so the next Show resets that button and hides that
        // panel before selecting again.
        hideChildPanel(m_LastMenuType);
        gameObject.SetActive(false);
        //设置安卓返回键
        ThirdPtfMgr.Instance.ResetKeyCheckOnly(GetInstanceID(), this.gameObject.name);
        return true;
    }

    public void Update()
    {
        //设置安卓返回键
        if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
        {
            // Passes null because onClickBackButton does not read its argument.
            onClickBackButton(null);
        }
    }
}
