/*
 * Shows one corps member as a row in the league sign-up list: name, summoner icon, head frame, a
 * ticket status for the current match, and dimmed base info for banned members. Awake takes the
 * icon, frame and name references from a sibling XData component and finds the other widgets by
 * child path. After that, the panel calls ShowInfo each time a scroll item is bound to a member.
 * Passing null clears only the name, icon and frame.
 */
using UnityEngine;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.RemoteScript;
/// <summary>
/// 联赛报名界面子项脚本;
/// </summary>
public class LeagueSignUpItem : MonoBehaviour
{
    private UITexture mIconTex;
    private UITexture mFrameTex;
    private UILabel mNameLb;
    private UILabel mStateLb;
    private UIWidget mTicketWgt;
    private UIWidget mBaseInfoWgt;
    /// <summary>
    /// Member currently bound to this row; the async icon callback compares against it so a late
    /// load is dropped if the row now shows someone else.
    /// </summary>
    private CorpsMemberInfo mInfo;
    public LeagueSignUpItem()
    { }

    void Awake()
    {
        Init();
    }

    /// <summary>
    /// 初始化物体变量;
    /// </summary>
    private void Init()
    {
        InitXData();
        InitComponent();
    }

    private void InitXData()
    {
        // If the XData component is absent, icon, frame and name stay null and ShowInfo skips
        // them.
        XDataLeagueSignUpItem xData = GetComponent<XDataLeagueSignUpItem>();

        if (xData != null)
        {
            enabled = xData.enabled;
            mIconTex = xData.icon;
            mFrameTex = xData.frame;
            mNameLb = xData.name;
        }
    }

    /// <summary>
    /// 初始化UI组件变量;
    /// </summary>
    private void InitComponent()
    {
        // Each widget is looked up by a fixed child path; a missing child leaves its field null
        // and its update is skipped in ShowInfo.
        Transform t = transform;
        var statusLb = t.Find("Status/Label");

        if (statusLb != null)
        {
            mStateLb = statusLb.GetComponent<UILabel>();
        }

        var ticket = t.Find("Status/Sprite");

        if (ticket != null)
        {
            mTicketWgt = ticket.GetComponent<UIWidget>();
        }

        var baseInfo = t.Find("BaseInfo");

        if (baseInfo != null)
        {
            mBaseInfoWgt = baseInfo.GetComponent<UIWidget>();
        }
    }

    /// <summary>
    /// 显示信息;
    /// </summary>
    public void ShowInfo(int matchId, CorpsMemberInfo info)
    {
        mInfo = info;
        if (mInfo == null)
        {
            ResetUI();
            return;
        }

        if (mNameLb)
        {
            mNameLb.text = info.name;
        }

        if (mIconTex)
        {
            // A cached icon is used at once; otherwise an async load is started and the texture is
            // applied when it completes.
            Texture2D iconText = PlayerUIManager.UIManager.Instance.GetSummonerIcon(info.serverID, info.icon.ToString());
            if (iconText != null)
            {
                mIconTex.mainTexture = iconText;
            }
            else
            {
                SummonerIconMgr.GetInstance().GetCharIcon(info.serverID, info.icon, (obj) =>
                {
                    // The item may be destroyed or recycled before the load completes, so the
                    // texture and the shown member are checked again inside the callback.
                    if (mIconTex && mInfo == info)
                    {
                        // The callback's argument is not used; the texture is fetched again from
                        // the manager with the same server ID and icon.
                        mIconTex.mainTexture = SummonerIconMgr.GetInstance().GetCharIcon(info.serverID, info.icon);
                    }
                });
            }
        }

        if (mFrameTex)
        {
            mFrameTex.mainTexture = TextureResMgr.Instance.GetShapeFrameTex(info.headFrameID);
        }

        // One ticket check for this match drives both the ticket sprite opacity and the status
        // label.
        bool hasTicket = mInfo.HasTicket(matchId);

        if (mTicketWgt)
        {
            mTicketWgt.alpha = hasTicket ? 1 : 0.3f;
        }

        if (mStateLb)
        {
            mStateLb.text = hasTicket ? string.Format("[986330]{0}[-]", UIStringHelper.GetUIStringInfo(104))
                : string.Format("[8d0300]{0}[-]", UIStringHelper.GetUIStringInfo(3506));
        }

        if (mBaseInfoWgt)
        {
            // Members whose state is Ban are drawn at 0.3 opacity, all others at full opacity.
            mBaseInfoWgt.alpha = mInfo.state == CorpsDefine.MemberState.Ban ? 0.3f : 1;
        }
    }

    /// <summary>
    /// Only name, icon and frame are cleared, so the ticket widget, status label and base info
    /// alpha keep the values from the previous member.
    /// </summary>
    private void ResetUI()
    {
        if (mNameLb)
        {
            mNameLb.text = string.Empty;
        }

        if (mIconTex)
        {
            mIconTex.mainTexture = null;
        }

        if (mFrameTex)
        {
            mFrameTex.mainTexture = null;
        }
    }
}
