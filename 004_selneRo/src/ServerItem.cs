/*
 * Fills one server row in the server-selection list and reacts to clicks on it. UpdateItemInfo
 * takes a server entry, looks up the enclosing SelectServerPanel until one is found, writes the
 * name and state text, requests the icon, and applies the login-server tag, a random background
 * and the initial selected state. The panel's loginSrvID drives both the tag and the first
 * selection. A click reports the row to the panel, which calls UpdateState on the new and previous
 * rows, and then switches background music by icon group and server name.
 */
using UnityEngine;
using selneRo.GameLogic.UILogic;
using selneRo.DataManager.UIString;
using selneRo.RemoteScript.DataMgr;
using selneRo.DataManager;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.UIDataManager;
using galvaTra.Audio;
using cybeZo;


public class ServerItem : MonoBehaviour 
{
    /// <summary>
    /// Holds the last entry passed to UpdateItemInfo that had a non-empty name. The panel reads
    /// serverID and icon from it, so it stays unset until a valid entry arrives.
    /// </summary>
    public RemoteDataMgr.ServerListInfo CurrentServerData { get; private set; }

    private UILabel ServerName;
    private UITexture ServerIcon;
    private UILabel ServerState;
    private int ServerIconID;

    /// <summary>
    /// Label colors chosen per server state in UpdateItemInfo: good for states 1 and 2, maintenance
    /// for 0, explosive for 3 and recommend for 4.
    /// </summary>
    Color clrGood = new Color(0.15294118f,0.7490196f,0.0f);
    Color clrMaintenance = new Color(109.0f / 255.0f, 109.0f / 255.0f, 109.0f / 255.0f);
    Color clrExplosive = new Color(0.88235295f,0.0f,0.0f);
    Color clrRecommend = new Color(0.0f, 1.0f,0.0f);

    //标记item
    GameObject mTags;
    GameObject mSelected;
    UILabel mTagTitle;
    UITexture mBgTex;

    SelectServerPanel mPanel;

    /// <summary>
    /// Set by SetInitState so the initial selection against the login server is applied only once
    /// per row, even if UpdateItemInfo runs again.
    /// </summary>
    bool mIsInitFinished = false;

    void Awake()
    {
        // References come from the XDataServerItem component on the same object. Without it every
        // UI field stays null, and the null checks below skip their work.
        XDataServerItem xdata = GetComponent<XDataServerItem>();
        if (xdata != null)
        {
            enabled = xdata.enabled;
            this.ServerName = xdata.ServerName;
            this.ServerIcon = xdata.ServerIcon;
            this.ServerState = xdata.ServerState;
            this.mTags = xdata.tags;
            this.mSelected = xdata.selected;
            this.mTagTitle = xdata.tagTitle;
            this.mBgTex = xdata.background;
        }
    }

    /// <summary>
    /// 显示item的信息
    /// </summary>
    /// <param name="data"></param>
    public void UpdateItemInfo(RemoteDataMgr.ServerListInfo data)
    {
        // An entry with an empty name is ignored entirely, so CurrentServerData and the displayed
        // fields keep whatever an earlier entry set.
        if (data.serverName == string.Empty) return;
        if (mPanel == null)
        {
            // Looked up lazily and cached once found. While no SelectServerPanel is a parent,
            // tagging, the initial selection and clicks do nothing.
            mPanel = NGUITools.FindInParents<SelectServerPanel>(transform);
        }
        this.CurrentServerData = data;

        if (null != ServerName)
        {
            ServerName.text = data.serverName;
        }

        UIStringData uiStrData = null;
        if (null != ServerState)
        {
            // Each known state sets a color and looks up a string table entry by ID. An unknown
            // state keeps the label's previous color and text, and a missing string entry keeps
            // the previous text.
            switch (data.state)
            {
                case 0://server.state
                    this.ServerState.color = this.clrMaintenance;
                    TSingleton<UIStringDataManager>.GetInstance().GetData(36, ref uiStrData);  // 关服
                    if (null != uiStrData)
                    {
                        this.ServerState.text = uiStrData.Content; 
                    }   
                    break;
                case 1:
                    this.ServerState.color = this.clrGood;
                    TSingleton<UIStringDataManager>.GetInstance().GetData(326, ref uiStrData);  // 新服
                    if (null != uiStrData)
                    {
                        this.ServerState.text = uiStrData.Content;
                    }  
                    break;
                case 2:
                    this.ServerState.color = this.clrGood;
                    TSingleton<UIStringDataManager>.GetInstance().GetData(34, ref uiStrData);  // 良好
                    if (null != uiStrData)
                    {
                        this.ServerState.text = uiStrData.Content;
                    }  
                    break;
                case 3:
                    this.ServerState.color = this.clrExplosive;
                    TSingleton<UIStringDataManager>.GetInstance().GetData(33, ref uiStrData);  // 爆满
                    if (null != uiStrData)
                    {
                        this.ServerState.text = uiStrData.Content;
                    }  
                    break;
                case 4:
                    this.ServerState.color = this.clrRecommend;
                    TSingleton<UIStringDataManager>.GetInstance().GetData(35, ref uiStrData);  // 推荐
                    if (null != uiStrData)
                    {
                        this.ServerState.text = uiStrData.Content; 
                    }
                    break;
                default:
                    break;
            }
        }

        // The texture arrives through a callback, so it may be applied after this method returns;
        // a null texture keeps the current icon.
        HeroPictureManager.Instance.GetHeroSkinHead(data.icon, (tex) =>
        {
            if (tex)
            {
                ServerIcon.mainTexture = tex;
            }
        });
        // The tag and the initial selection both read mPanel.loginSrvID, so the panel must set it
        // before rows are filled.
        SetTag(this.CurrentServerData.serverID);
        SetBackground();

        // Stored for GetServerAudioId, which runs later on click.
        this.ServerIconID = data.icon;
        SetInitState();
    }

    /// <summary>
    /// 设置标记 “服务器”
    /// </summary>
    /// <param name="srvId"></param>
    void SetTag(int srvId)
    {
        // The tag object is shown only on the row whose server ID equals the panel's login server
        // ID, and without a panel it stays hidden. The title text is set on every row regardless.
        bool isShowTag = false;
        if (mPanel && mPanel.loginSrvID == srvId)
        {
            isShowTag = true;
        }

        NGUITools.SetActive(mTags, isShowTag);
        if (mTagTitle)
        {
            mTagTitle.text = UIStringHelper.GetUIStringInfo(773);
        }
    }

    void SetBackground()
    {
        // Picks a random background index in the 1 to 3 range and falls back to image 1 if that
        // asset fails to load. A null result leaves the texture empty.
        int index = NGUITools.RandomRange(1, 3);
        Object asset = FS.Load("res/Image/ServerBg/" + index, typeof(Texture2D));
        if (asset == null)
        {
            asset = FS.Load("res/Image/ServerBg/1", typeof(Texture2D));
        }
        if (mBgTex)
        {
            mBgTex.mainTexture = asset as Texture2D;
        }
    }

    // 获取serveraudio的id
    int GetServerAudioId(int serverIconId)
    {
        // Icons are grouped by hundreds through integer division, e.g. icon 30512 gives group 305.
        // Within a group only the listed server names map to their audio ID, and everything else
        // returns 1123. The name is read from the label, so a match needs UpdateItemInfo to have
        // set the text first. SelectServerPanel.OnClickSrv holds the same table keyed on the
        // entry's name, so keep the two in step.
        int type = serverIconId / 100;
        switch (type)
        {
            case 305:
                if (ServerName.text == "未来战场")
                {
                    return 7001;
                }
                if (ServerName.text == "世界大战")
                {
                    return 7007;
                }
                break;
            case 210:
                if (ServerName.text == "不败要塞")
                {
                    return 7002;
                }
                break;
            case 211:
                if (ServerName.text == "帝国之锋")
                {
                    return 7003;
                }
                break;
            case 214:
                if (ServerName.text == "永恒哨塔")
                {
                    return 7004;
                }
                break;
            case 212:
                if (ServerName.text == "凯旋之门")
                {
                    return 7005;
                }
                break;
            case 301:
                if (ServerName.text == "至尊王座")
                {
                    return 7006;
                }
                break;
            default:
                return 1123;
        }
        return 1123;
    }

    void OnClick()
    {
        // Clicks are ignored until a parent panel has been found. The panel is told first, then
        // the current music is stopped and the server's track started.
        if (mPanel)
        {            
            mPanel.OnSelectedServer(this);

            int musicId = GetServerAudioId(this.ServerIconID);
            TSingleton<AudioController>.GetInstance().StopAudioSound();
            TSingleton<AudioController>.GetInstance().PlayAudio(musicId);
        }
    }

    public void UpdateState(int srvId)
    {
        // The panel calls this on both the new and the previous selection, so each row lights its
        // marker only when its own ID equals the selected ID.
        NGUITools.SetActive(mSelected, srvId == CurrentServerData.serverID);
    }

    void SetInitState()
    {
        // Runs once per row. It marks the row if it is the login server and, in that case,
        // registers it with the panel as the current selection, so the panel's header and
        // mSelectSrvItem start from this row.
        if (mPanel != null && !mIsInitFinished)
        {
            UITools.SetActive(mSelected, mPanel.loginSrvID == CurrentServerData.serverID);
            if(mPanel.loginSrvID == CurrentServerData.serverID)
            {
                mPanel.OnSelectedServer(this);
            }
            mIsInitFinished = true;
        }
    }

    void OnLoadLocalIcon(Texture2D tex)
    {
        // Same null-texture guard as the icon callback in UpdateItemInfo.
        if (tex)
        {
            ServerIcon.mainTexture = tex;
        }
    }
}
