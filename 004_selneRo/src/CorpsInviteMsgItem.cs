/// <summary>
/// Module:军团邀请消息列表
/// Title:  军团邀请消息
/// Description:The script is used to deal with the corps invite message
/// </summary>
using UnityEngine;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.GameLogic.UILogic;
using PlayerUIManager;

public class CorpsInviteMsgItem : MonoBehaviour
{
    private UITexture mInviterIconTex;      //邀请者头像框
    private UITexture mInviteFrameTex;      //邀请者边框
    private UILabel mInviterNameLb;         //邀请者名称

    private UITexture mCorpsIconTex;        //军团头像
    private UILabel mCorpsNameLb;           //军团名称
    private UILabel mCorpsIDLb;             //军团id
    /// <summary>
    /// Set by ShowItemInfo and read by both button handlers, so a click before the first
    /// ShowItemInfo sends 0.
    /// </summary>
    public int corpsID { get; private set; }
    private GameObject mAgreeBtn;
    private GameObject mRefuseBtn;

    void Awake()
    {
        
        XDataCorpsInviteMsgItem view = GetComponent<XDataCorpsInviteMsgItem>();
        if (view != null)
        {
            enabled = view.enabled;
            mAgreeBtn = view.agreeBtn;
            mRefuseBtn = view.refuseBtn;

            mInviterIconTex = view.inviterIcon;
            mInviteFrameTex = view.inviteFrame;
            mInviterNameLb = view.inviterName;

            mCorpsIconTex = view.corpsIcon;
            mCorpsNameLb = view.corpsName;
            mCorpsIDLb = view.corpsID;
        }

        Init();
    }

    void Init()
    {
        // Unity's bool test on an object is false for null or destroyed objects, so a missing
        // button is skipped; assigning onClick with = replaces any handler already on that
        // listener.
        if (mAgreeBtn)
        {
            UIEventListener.Get(mAgreeBtn).onClick = OnClickAgree;
        }

        if (mRefuseBtn)
        {
            UIEventListener.Get(mRefuseBtn).onClick = OnClickRefuse;
        }
    }

    public void ShowItemInfo(CorpsInviteInfo info)
    {
        // Stored first, so the buttons act on this invite even when some labels or the icon are
        // absent.
        corpsID = info.corpsID;

        if(mInviterNameLb)
        {
            mInviterNameLb.text = info.inviterName;
        }

        if(mCorpsIconTex)
        {
            // The request is keyed by server id and a file name built from the icon id, e.g. icon
            // 15 gives "15.jpg"; the callback then fetches that texture at 100 by 100.
            cybeZo.TSingleton<HttpTextureManager>.GetInstance().GetHttpTexture(HttpTextureManager.HttpDownLoadType.CorpsIcon,
                   info.corpsServerID, info.corpsIconID + ".jpg", 
                   delegate(object param)
                   {
                       Texture2D tex = cybeZo.TSingleton<HttpTextureManager>.GetInstance().GetTexture(HttpTextureManager.HttpDownLoadType.CorpsIcon,
                                                                              info.corpsServerID, info.corpsIconID + ".jpg",
                                                                              100, 100);
                       if(tex)
                       {
                           // The old texture goes to UIManager.DestroyTexture2D before the new one
                           // is set, because items are refilled on each redraw.
                           UIManager.Instance.DestroyTexture2D(mCorpsIconTex.mainTexture);
                           mCorpsIconTex.mainTexture = tex;
                       }
                   },
                   string.Empty);
        }

        if(mCorpsNameLb)
        {
            mCorpsNameLb.text = info.corpsName;
        }

        if(mCorpsIDLb)
        {
            mCorpsIDLb.text = info.corpsID.ToString();
        }
    }

    void OnClickAgree(GameObject go)
    {
        // Agree and refuse differ only in the request type sent with the stored corps id.
        cybeZo.TSingleton<CorpsSystem>.GetInstance().inviteMgr.DealInvite(corpsID, CorpsDefine.DealRequstType.Agree);
    }
    
    void OnClickRefuse(GameObject go)
    {
        cybeZo.TSingleton<CorpsSystem>.GetInstance().inviteMgr.DealInvite(corpsID, CorpsDefine.DealRequstType.Refuse);
    }
}
