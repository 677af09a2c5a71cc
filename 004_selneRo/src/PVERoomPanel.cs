/*
 * Sets up a 1v1 training room against a computer opponent. Show finds the buttons and both player
 * slots once, then refills the room on every show. Each show sets the map mode to online 1v1
 * training, writes the player's name and avatar into the ally slot, and fills the enemy slot with
 * a ready computer. If the ally slot is already marked ready, the game starts and the panel hides.
 * Otherwise the start button does this after checking the map mode, and the return button goes
 * back to the main state.
 */
using UnityEngine;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using cybeZo;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.GameLogic.UILogic;
using static selneRo.GameLogic.UILogic.UILogicEventDefine;
using selneRo.RemoteScript;
public class PVERoomPanel : NGUIBasePanel
{
    /// <summary>
    /// 界面是否初始化
    /// </summary>
    bool bInit = false;
    /// <summary>
    /// Ally_1 and Enemy_1 are found by _InitComponent. Show runs _Init before _InitWhenShow, so
    /// they are set before any method here reads them.
    /// </summary>
    Transform Ally_1 = null;
    Transform Enemy_1 = null;

    protected override void Awake()
    {
        base.Awake();

    }

    public override void Show()
    {
        base.Show();

        if (!bInit)
        {
            _Init();
        }
        // Runs on every show, not just the first one.
        _InitWhenShow();
    }

    public override bool Hide()
    {
        return base.Hide();
    }

    /// <summary>
    /// 初始化函数
    /// </summary>
    void _Init()
    {
        _InitComponent();
        bInit = true;
    }

    /// <summary>
    /// 查找并又时间
    /// </summary>
    void _InitComponent()
    {
        Transform tResTrans = transform;

        GameObject startBtn = tResTrans.Find("StartGameButton").gameObject;
        if (startBtn != null)
        {
            UIEventListener.Get(startBtn).onClick = _OnClickStart;
        }

        GameObject returnBtn = tResTrans.Find("TopRight/Button_Return").gameObject;
        if (returnBtn != null)
        {
            UIEventListener.Get(returnBtn).onClick = _OnClickReturn;
        }

        Ally_1 = tResTrans.Find("1v1/Ally_1");
        Enemy_1 = tResTrans.Find("1v1/Enemy_1");
    }

    void _InitWhenShow()
    {
        // Setting the mode here makes the check in _OnClickStart pass, unless something changes
        // the mode while the panel is open.
        CombatDataRemoteManager.GetInstance().MapMode = selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.COMBAT_MAP_ONLINE_TRAINING_1V1;

        _SetAllyInfo();
        _AddComputer();
    }



    void _OnClickStart(GameObject go)
    {
        if (CombatDataRemoteManager.GetInstance().MapMode == selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.COMBAT_MAP_ONLINE_TRAINING_1V1)
        {
            CombatDataRemoteManager.GetInstance().PlayerNumberMode = selneRo.Project.Assets.Scripts.DataManager.Combat.CombatPlayerNumberMode.COMBAT_PLAYER_1V1;
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(EUILogicEvent.StartGameNoSelectGoods, null);
            Hide();
        }
        else
        {
            // Any other map mode shows a message box instead of starting.
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(323), MessageTipType.Default);
        }
    }

    void _OnClickReturn(GameObject go)
    {
        GameStateManager.GetInstance().ChangeState(selneRo.Project.Assets.Scripts.GameStates.GameState.GS_MAIN);
        Hide();
    }

    void _SetAllyInfo()
    {
        // A child named "name" is required under Ally_1. FindChild returning null here would
        // throw.
        Ally_1.FindChild("name").GetComponent<UILabel>().text = string.Format("{0}", cybeZo.TSingleton<UserData>.GetInstance().charName);

        int serverId = cybeZo.TSingleton<UserData>.GetInstance().serverId;
        // A locally cached icon is used when available. Otherwise a download is requested, and
        // _OnHttpDownloadComplete retries the same lookup.
        Texture2D t2D = PlayerUIManager.UIManager.Instance.GetSummonerIcon(serverId, UserData.GetInstance().charHead.ToString());

        if (null != t2D)
        {
            Ally_1.FindChild("avatar").GetComponent<UITexture>().mainTexture = t2D;
        }
        else
        {
            TSingleton<SummonerIconMgr>.GetInstance().requestGetSummonerIcon(serverId, UserData.GetInstance().charHead + ".jpg", _OnHttpDownloadComplete);
        }
    }

    void _AddComputer()
    {
        Enemy_1.FindChild("name").GetComponent<UILabel>().text = UIHelper.getString(347);
        // The computer slot is always shown as ready and never as waiting.
        Enemy_1.FindChild("state/ready").gameObject.SetActive(true);
        Enemy_1.FindChild("state/waitting").gameObject.SetActive(false);

        // The server id comes from the top 8 bits of charId. For example, charId 0x0300001A gives
        // 3.
        int serverId = UserData.GetInstance().charId >> 24;
        Texture2D t2D = PlayerUIManager.UIManager.Instance.GetSummonerIcon(serverId, "1");
        if (null != t2D)
        {
            Enemy_1.FindChild("avatar").GetComponent<UITexture>().mainTexture = t2D;
        }
        else
        {
            TSingleton<SummonerIconMgr>.GetInstance().requestGetSummonerIcon(serverId, UserData.GetInstance().charHead + ".jpg", _OnHttpDownloadComplete);
        }

        CombatDataRemoteManager.GetInstance().MapMode = selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.COMBAT_MAP_ONLINE_TRAINING_1V1;
        // When the ally slot is already shown as ready, this starts the game immediately, just as
        // the start button would, and hides the room.
        if (Ally_1.FindChild("state/ready").gameObject.activeSelf)
        {
            CombatDataRemoteManager.GetInstance().PlayerNumberMode = selneRo.Project.Assets.Scripts.DataManager.Combat.CombatPlayerNumberMode.COMBAT_PLAYER_1V1;
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(EUILogicEvent.StartGameNoSelectGoods, null);
            Hide();
        }
    }

    /// <summary>
    /// Ignores its parameter and repeats the cache lookup. It sets the texture only if the icon is
    /// now available.
    /// </summary>
    void _OnHttpDownloadComplete(object param)
    {
        int serverId = UserData.GetInstance().serverId;
        Texture2D t2D = PlayerUIManager.UIManager.Instance.GetSummonerIcon(serverId, UserData.GetInstance().charHead.ToString());

        if (null != t2D)
        {
            Ally_1.FindChild("avatar").GetComponent<UITexture>().mainTexture = t2D;
        }
    }
}
