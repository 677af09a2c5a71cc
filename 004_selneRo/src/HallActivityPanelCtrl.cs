/*
 * Shows a chain of hall pop-up panels one after another, in the order of the PanelOrder values.
 * Each check method either shows a panel and hooks its hide event, or clears mPanel and moves
 * straight on. A hidden panel advances the chain, but only while the game state is the hall. The
 * game state listener resumes the chain when the hall is entered again, and ends it when the hall
 * is reached from character creation. The owner must call OnStart to begin and OnDestroy to
 * unsubscribe from the state notifier.
 */
using UnityEngine;
using UnityEngine.Events;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.UILogic.GameHallLogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;
using cybeZo;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.Others.CorpsSystem;
using System.Collections.Generic;

public class HallActivityPanelCtrl
{
    /// <summary>
    /// The numeric order of these values is the show order, because MoveNext steps by adding one,
    /// so Finished must stay last.
    /// </summary>
    public enum PanelOrder
    {
        None,
        ActivityBubble,
        AfreecaChocolate,
        PrsellActivity,
        TexturesActivity,
        Finished,
    }
    private PanelOrder mCurrentPanel = PanelOrder.None;
    /// <summary>
    /// The starting value of 3 is replaced in Init by the Lua parameter, which falls back to 0. The
    /// count is decreased by one each time the textures panel is shown.
    /// </summary>
    private int mTexturesActivityCount = 3;
    /// <summary>
    /// The panel whose hide event is awaited; it is set to null when a check shows nothing.
    /// </summary>
    private NGUIBasePanel mPanel = null;

    #region Life-Cycle

    /// <summary>
    /// Subscribes to game state changes at construction; the subscription stays until OnDestroy is
    /// called, because this is a plain class with no Unity lifecycle.
    /// </summary>
    public HallActivityPanelCtrl()
    {
        Init();
    }

    private void Init()
    {
        mTexturesActivityCount = TSingleton<UILuaManager>.GetInstance().GetParam(UILuaManager.Param_TexturesActivityShowCount, 0);
        AddListener();
    }

    private void AddListener()
    {
        TSingleton<GameStateManager>.GetInstance().CurrentStateNotifier.AddListener(OnGameStateChanged);
    }

    private void RemoveListener()
    {
        TSingleton<GameStateManager>.GetInstance().CurrentStateNotifier.RemoveListener(OnGameStateChanged);
    }

    public void OnDestroy()
    {
        RemoveListener();
    }

    #endregion

    public void OnStart()
    {
        CheckNext();
    }
    
    /// <summary>
    /// Steps one value forward and stops at Finished: None (0) becomes ActivityBubble (1),
    /// TexturesActivity (4) becomes Finished (5), and Finished stays Finished.
    /// </summary>
    private PanelOrder MoveNext(PanelOrder cur)
    {
        if ((int)cur < (int)PanelOrder.Finished)
        {
            return (PanelOrder)((int)cur + 1);
        }
        return PanelOrder.Finished;
    }

    private void CheckNext()
    {
        mCurrentPanel = MoveNext(mCurrentPanel);
        CheckState(mCurrentPanel);            
    }

    /// <summary>
    /// Only the textures panel can be shown again, and only while its count is above zero and the
    /// panel stored in mPanel is currently hidden. It returns true when it shows the panel so that
    /// the caller does not move on.
    /// </summary>
    private bool CheckShowCount(PanelOrder panel)
    {
        switch (panel)
        {
            case PanelOrder.TexturesActivity:
                if (mTexturesActivityCount > 0 && mPanel != null && !mPanel.IsShow)
                {
                    mPanel.Show();
                    --mTexturesActivityCount;
                    AddPanelHideCallback(mPanel);
                    return true;
                }
                break;
        }
        return false;
    }

    /// <summary>
    /// Unhooks first, so a panel that is hidden again later does not advance the chain a second
    /// time.
    /// </summary>
    private void OnPanelHide()
    {
        if (mPanel != null)
        {
            mPanel.On_Hide -= OnPanelHide;
        }
       
         //必须是进入MainHallState 状态后 ， 才调取下个提示
         if (TSingleton<GameStateManager>.GetInstance().CurrentStateNotifier.Value == GameState.State_Hall)
             CheckNext();
    }

    /// <summary>
    /// None and Finished match no case, so once the chain reaches Finished, nothing more is shown.
    /// </summary>
    private void CheckState(PanelOrder panel)
    {
        switch (panel)
        {
            case PanelOrder.ActivityBubble:
                OnCheckActivityBubble();
                break;
            case PanelOrder.AfreecaChocolate:
                OnCheckAfreecaChocolate();
                break;
            case PanelOrder.PrsellActivity:
                OnCheckPresellActivity();
                break;
            case PanelOrder.TexturesActivity:
                OnCheckTexturesActivity();
                break;
        }
    }
    /// <summary>
    /// Only entering the hall matters. A return from character creation ends the chain. Otherwise,
    /// a chain that is still running and whose last panel is hidden either shows the textures panel
    /// again or moves to the next panel.
    /// </summary>
    private void OnGameStateChanged(GameState cur, GameState last)
    {
        if (cur == GameState.State_Hall)
        {
            if (last == GameState.State_CreateActor)
            {
                mCurrentPanel = PanelOrder.Finished;
            }

            if (mCurrentPanel != PanelOrder.Finished && mPanel != null && !mPanel.IsShow && !CheckShowCount(mCurrentPanel))
            {
                CheckNext();
            }
        }
    }

    private void OnCheckActivityBubble()
    {
        bool hasActive = false;
        if (TSingleton<NewComerSystem>.GetInstance().TeachIsEnd)
        {
            if (ActiveProfilePanel.HasActivity() && TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.ActiveProfileWarn) > 0.0f)
            {
                ActiveProfilePanel warningPanel = PlayerUIManager.UIManager.Instance.GetPanel<ActiveProfilePanel>(UIPrefabManager.UIDefine["ActiveProfilePanel"],true);
                if (warningPanel != null)
                {
                    warningPanel.Show(true);
                    AddPanelHideCallback(warningPanel);
                    hasActive = true;
                }
            }
        }
        // When nothing was shown, the hide handler is called by hand with a null panel, so the
        // chain moves on at once if the state is the hall.
        if(!hasActive)
        {
            mPanel = null;
            OnPanelHide();
        }
    }

    private void OnCheckAfreecaChocolate()
    {
        bool hasTips = false;
        if (TSingleton<AfreecaMgr>.GetInstance().enabled && TSingleton<AfreecaMgr>.GetInstance().isNewAccount)
        {

            // Fills the format text of UI string 970 with the number 10, the same amount that the
            // confirm callback sends.
            string noteText = string.Format(UIStringHelper.GetUIStringInfo(970), 10);
            MessagePresentPanel panel = PlayerUIManager.UIManager.Instance.GetPanel<MessagePresentPanel>(UIPrefabManager.UIDefine["MessagePresentPanel"],true);
            if (panel != null)
            {
                panel.Show(UIStringHelper.GetUIStringInfo(982), MessagePresentPanel.PresentType.Chocolate, noteText, delegate()
                {
                    ThirdPtfMgr.Instance.AfreecaTv_reqgitf("ins", "10");
                });
                AddPanelHideCallback(panel);
                hasTips = true;
            }
            
        }
        if (!hasTips)
        {
            mPanel = null;
            OnPanelHide();
        }
    }

    private void OnCheckPresellActivity()
    {
        bool hasTips = false;
        if (TempPresellActivityPanel.hasTempPresellActivity
         && TSingleton<ButtonTeachManager>.GetInstance().mButtonTeach == ButtonTeachType.None)
        {
            // The panel appears only when there is a presell activity, no button teaching is in
            // progress, and the panel's own static check agrees.
            if (TempPresellActivityPanel.IsShow())
            {
                TempPresellActivityPanel panel = PlayerUIManager.UIManager.Instance.GetPanel<TempPresellActivityPanel>(UIPrefabManager.UIDefine["TempPresellPanel"],true);
                if (panel != null)
                {
                    panel.Show();
                    AddPanelHideCallback(panel);
                    hasTips = true;
                }
            }
        }
        if (!hasTips)
        {
            mPanel = null;
            OnPanelHide();
        }
    }
    private void OnCheckTexturesActivity()
    {
        bool hasTips = false;
        if (TSingleton<NewComerSystem>.GetInstance().TeachIsEnd)
        {
            int id = 1004;
            // The activity must exist in the dictionary and have a non-empty item list; otherwise
            // the chain moves on without showing anything.
            if (TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.activityDic.ContainsKey(id))
            {
                OperatorActivityInfo info = TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.activityDic[id];
                if (info != null)
                {
                    List<OperatorActivityItemInfo> items = info.activityItemList;
                    if (items != null && items.Count > 0)
                    {
                        TexturesActivityPanel.ActivityInfo[] infos = new TexturesActivityPanel.ActivityInfo[items.Count];
                        // Sorts the activity's own item list in place by data.sort in ascending
                        // order, so the panel entries follow that order.
                        items.Sort((OperatorActivityItemInfo infoA, OperatorActivityItemInfo infoB) => infoA.data.sort.CompareTo(infoB.data.sort));

                        for (int i = 0, j = items.Count; i < j; i++)
                        {
                            infos[i] = new TexturesActivityPanel.ActivityInfo();
                            infos[i].textureURL = UIStringHelper.GetLanguageString(items[i].data.description);
                            // For example, an item whose ID is 7 gets the texture name "7.jpg".
                            infos[i].textureName = items[i].ID + ".jpg";
                            infos[i].buttonJump = (int)items[i].data.buttonJumpType;
                        }

                        TexturesActivityPanel panel = PlayerUIManager.UIManager.Instance.GetPanel<TexturesActivityPanel>(UIPrefabManager.UIDefine["TexturesActivityPanel"],true);
                        if (panel != null)
                        {
                            panel.Show(infos);
                            // The count goes down on every show here, whether or not it was still
                            // above zero.
                            --mTexturesActivityCount;                            
                            AddPanelHideCallback(panel);
                            hasTips = true;
                        }                        
                    }
                }
            }
        }
        if (!hasTips)
        {
            mPanel = null;
            OnPanelHide();
        }
    }

    /// <summary>
    /// Stores the panel as the one being awaited and hooks its hide event; OnPanelHide removes this
    /// hook.
    /// </summary>
    private void AddPanelHideCallback(NGUIBasePanel panel)
    {
        mPanel = panel;
        mPanel.On_Hide += OnPanelHide;
    }
}
