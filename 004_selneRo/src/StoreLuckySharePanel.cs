/*
 * Shows the reward from a store lucky draw next to the player's name, icon, head frame, flag,
 * server and id. It captures that view through a dedicated camera and saves it as a JPG under a
 * fixed subfolder of Application.persistentDataPath. Show stores the parameters and lets SetState
 * pick the hero or non-hero card. The card's ShowItemInfo calls back into OnLoadFinished. Outside
 * China that callback runs OnShare automatically; in China the image is produced only by the Save
 * and Share buttons. Hide clears the load flags and the path so the next Show starts fresh.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.RemoteScript.DataMgr;
using selneRo.RemoteScript;
using PlayerUIManager;
using System;

public class StoreLuckySharePanel : NGUIBasePanel
{
    //struct
    public struct ShareParam
    {
        public int storeID;
        public int luckyID;
        public int itemID;
        public int itemCount;
        public int limitTime;
    }

    private string mPath = string.Empty;
    /// <summary>
    /// Evaluated when the panel is created; InitFileInfo creates the directory on first use.
    /// </summary>
    private string dir = string.Format("{0}/WeChat", Application.persistentDataPath);
    private Camera mShareCamera = null;
    private GameObject mHeroTag = null;
    private GameObject mOtherTag = null;

    private GameObject mCancelBtn = null;
    private GameObject mSaveBtn = null;
    private GameObject mShareBtn = null;

    private UILabel mNameLb = null;
    private UITexture mIconTex = null;
    private UITexture mHeadFrameTex = null;
    private UILabel mServerNameLb = null;
    private UISprite mCountryFlagSp = null;
    /// <summary>
    /// Both flags are reset in Hide, and mLoadFinished is set to true once the card reports that it
    /// has loaded.
    /// </summary>
    private bool mCachedTexture = false;
    private bool mLoadFinished = false;
    /// <summary>
    /// Holds the latest capture; CachedTexture replaces it on every save or share.
    /// </summary>
    private Texture2D mTexture2D;
    private StoreLuckyShareItem mShareItem;
    private UITexture mHeroSkinTex = null;
    private GameObject mHeroItemRoot = null;
    private GameObject mOtherItemRoot = null;
    private Camera mNGUICamera = null;

    private UILabel mCharIDLb;
    private UILabel mDescLb;

    /// <summary>
    /// Assigned only in Show, before SetState, because SetState, the card and the file name all
    /// read it.
    /// </summary>
    public ShareParam shareParam
    {
        get;
        private set;
    }

    protected override void Awake()
    {
        XDataStoreLuckySharePanel xdata = GetComponent<XDataStoreLuckySharePanel>();
        if (xdata != null)
        {
            this.enabled = xdata.enabled;
            mShareCamera = xdata.shareCamera;
            mHeroTag = xdata.heroTag;
            mOtherTag = xdata.otherTag;
            mCancelBtn = xdata.cancelBtn;
            mSaveBtn = xdata.saveBtn;
            mShareBtn = xdata.shareBtn;
            mNameLb = xdata.name;
            mIconTex = xdata.icon;
            mHeadFrameTex = xdata.headFrame;
            mServerNameLb = xdata.serverName;
            mCountryFlagSp = xdata.countryFlag;
        }
        base.Awake();
    }

    /// <summary>
    /// Wires the buttons and looks up the id and description labels by child path; either label may
    /// be null, and ShowUserInfo checks for that.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
        InitBtnEvent();

        GameObject root = GameObject.Find("UI Root (2D)/Camera");
        if (root != null)
        {
            mNGUICamera = root.camera;
        }

        mCharIDLb = UITools.GetUIComponent<UILabel>(transform, "ContentPanel/Bg/ID");
        mDescLb = UITools.GetUIComponent<UILabel>(transform, "ContentPanel/Down/Label");
    }

    private void InitBtnEvent()
    {
        if (mCancelBtn)
        {
            UIEventListener.Get(mCancelBtn).onClick = OnClickCancel;
        }
        if (mSaveBtn)
        {
            UIEventListener.Get(mSaveBtn).onClick = OnClickSave;
        }
        if (mShareBtn)
        {
            UIEventListener.Get(mShareBtn).onClick = OnClickShare;
        }
    }

    public void Show(ShareParam param)
    {
        base.Show();
        shareParam = param;
        SetState();
        ShowUserInfo();
    }

    /// <summary>
    /// The path is recomputed by InitFileInfo before every write, so clearing it here only affects
    /// state between Show calls.
    /// </summary>
    public override bool Hide()
    {
        mLoadFinished = false;
        mCachedTexture = false;
        mPath = string.Empty;
        return base.Hide();
    }

    /// <summary>
    /// An unknown itemID changes neither tag and never reaches OnLoadFinished, so no automatic
    /// share happens.
    /// </summary>
    private void SetState()
    {
        BattleProp vdata = TSingleton<BattlePropManager>.GetInstance().GetData(shareParam.itemID);
        if (vdata != null)
        {
            if (vdata.ClassType == PropClassType.Hero || vdata.ClassType == PropClassType.HeroSkin)
            {
                UITools.SetActive(mHeroTag, true);
                UITools.SetActive(mOtherTag, false);

                if (mHeroTag != null)
                {
                    mShareItem = mHeroTag.GetComponent<StoreLuckyShareItem>();
                    if (mShareItem != null)
                    {
                        mShareItem.ShowItemInfo(shareParam, OnLoadFinished);
                    }
                    else
                    {
                        // If the card has no StoreLuckyShareItem yet, the tag is activated and the
                        // lookup is retried at the end of the frame; this needs the panel itself
                        // to be active.
                        if (this.gameObject.activeSelf)
                            StartCoroutine("DelaySetShareItem", mHeroTag);
                    }
                }
            }
            else
            {
                UITools.SetActive(mHeroTag, false);
                UITools.SetActive(mOtherTag, true);

                if (mOtherTag != null)
                {
                    mShareItem = mOtherTag.GetComponent<StoreLuckyShareItem>();
                    if (mShareItem != null)
                    {
                        mShareItem.ShowItemInfo(shareParam, OnLoadFinished);
                    }
                    else
                    {
                        if (this.gameObject.activeSelf)
                            StartCoroutine("DelaySetShareItem", mOtherTag);
                    }
                }
            }
        }
    }

    IEnumerator DelaySetShareItem(GameObject go)
    {
        go.SetActive(true);
        yield return new WaitForEndOfFrame();
        // If the component is still missing, the card stays empty and OnLoadFinished is never
        // called.
        mShareItem = go.GetComponent<StoreLuckyShareItem>();
        if (mShareItem != null)
        {
            mShareItem.ShowItemInfo(shareParam, OnLoadFinished);
        }
    }

    /// <summary>
    /// 加载完毕
    /// </summary>
    private void OnLoadFinished()
    {
        mLoadFinished = true;
        // Checks activeInHierarchy because the coroutine needs the whole hierarchy to be active.
        if (this.gameObject.activeInHierarchy)
            StartCoroutine("WaitLoadFinished");
    }

    IEnumerator WaitLoadFinished()
    {

        yield return new WaitForEndOfFrame();
        // Outside China the share starts without a button press, after one more frame so the
        // card's texture has rendered.
        if (!TSingleton<ServerInfoManager>.GetInstance().IsChina)
        {
            yield return StartCoroutine(OnShare());
        }
    }

    /// <summary>
    /// 显示个人信息
    /// </summary>
    private void ShowUserInfo()
    {
        if (mNameLb)
        {
            mNameLb.text = TSingleton<UserData>.GetInstance().charName;
        }

        if (mIconTex)
        {
            int serverID_ = TSingleton<UserData>.GetInstance().serverId;
            int charHead = TSingleton<UserData>.GetInstance().charHead;

            // The callback ignores its argument and queries the icon again, using the server id
            // and head captured when the request was made.
            TSingleton<SummonerIconMgr>.GetInstance().GetCharIcon(serverID_, TSingleton<UserData>.GetInstance().charHead, delegate(object obj)
            {
                mIconTex.mainTexture = TSingleton<SummonerIconMgr>.GetInstance().GetCharIcon(serverID_, charHead);
            });
        }

        if (mCountryFlagSp)
        {
            CountryFlag.SetCountryFlag(mCountryFlagSp, TSingleton<UserData>.GetInstance().charCountry);
        }

        if (mHeadFrameTex)
        {
            mHeadFrameTex.mainTexture = TextureResMgr.Instance.GetShapeFrameTex(TSingleton<UserData>.GetInstance().charHead);
        }

        if (mServerNameLb)
        {
            // The server name comes from the currently selected server id, not from
            // UserData.serverId.
            int serverID = TSingleton<RemoteDataMgr>.GetInstance().GetSelectServerID;
            RemoteDataMgr.ServerListInfo svr = TSingleton<RemoteDataMgr>.GetInstance().GetServerInfoByID(serverID);
            mServerNameLb.text = svr.serverName;
        }

        // This uses the same charId-plus-ServerIDString format as the account id that OnShare
        // sends.
        string ID = string.Format("{0}{1}", TSingleton<UserData>.GetInstance().charId, UIStringHelper.ServerIDString(TSingleton<UserData>.GetInstance().serverId));
        if (mCharIDLb != null)
        {
            mCharIDLb.text = ID;
        }

        if (mDescLb != null)
        {
            mDescLb.text = string.Format(UIStringHelper.GetUIStringInfo(ProtoTable.UIStringInfoTable.EIndex.ShareDesc), ID);
        }
    }

    private void OnClickCancel(GameObject go)
    {
        Hide();
    }

    private void OnClickSave(GameObject go)
    {

        // Each save captures again and uses a new time-stamped file name, then shows the success
        // message after SaveTexture2D returns.
        CachedTexture();
        InitFileInfo();
        UITools.SaveTexture2D(mPath, mTexture2D);
        PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).
            ShowMessage(UIStringHelper.GetUIStringInfo(ProtoTable.UIStringInfoTable.EIndex.SaveSucceed), MessageTipType.Default);
    }
        

    private void OnClickShare(GameObject go)
    {

        if (this.gameObject.activeSelf)
            StartCoroutine(OnShare());
    }

    IEnumerator OnShare()
    {
        // Waiting for the end of the frame makes the capture read a fully rendered view; every
        // share also writes a new local file.
        yield return new WaitForEndOfFrame();
        CachedTexture();
        InitFileInfo();
        UITools.SaveTexture2D(mPath, mTexture2D);
        ShareParam param = shareParam;
        string name = param.itemID.ToString();
        Debug.Log("name =" + name);
        Debug.Log("path =" + mPath);
        // With "ch" the local file path is handed over directly. Otherwise the JPG is uploaded and
        // the response text is passed on with the name "award".
        if (ThirdPtfMgr.Instance.GetSdkLanguage() == "ch")
        {
            ThirdPtfMgr.Instance.SendImgToWx(name, string.Empty, mPath);
        }
        else if (mTexture2D != null)
        {
            byte[] bytes = mTexture2D.EncodeToJPG();
            WWWForm wf = new WWWForm();
            // The name is 32 hex characters plus ".jpg", so uploads do not collide.
            string fileName = Guid.NewGuid().ToString().Replace("-", string.Empty) + ".jpg";
            wf.AddField("name", fileName);
            wf.AddBinaryData("post", bytes);
            WWW www = new WWW("http://share.example/fb_share/postfile.php", wf);
            yield return www;
            string accountid_ = string.Empty;
            if (TSingleton<UserData>.GetInstance() != null)
            {
                accountid_ = string.Format("{0}{1}", TSingleton<UserData>.GetInstance().charId, UIStringHelper.ServerIDString(TSingleton<UserData>.GetInstance().serverId));
            }
            ThirdPtfMgr.Instance.SendImgToWx("award", accountid_, www.text);

        }
    }

    private void CachedTexture()
    {
        // In China the capture rect is 1136x640; elsewhere it is 1280x672, the same as
        // FBSharePanel.
        if (TSingleton<ServerInfoManager>.GetInstance().IsChina)
        {
            mTexture2D = UITools.CaptureFromCamera(new Rect(0.0f, 0.0f, 1136, 640), mShareCamera);
        }
        else
        {
            mTexture2D = UITools.CaptureFromCamera(new Rect(0.0f, 0.0f, 1280, 672), mShareCamera);
        }
    }

    private void InitFileInfo()
    {
        // Time.time makes repeated saves distinct, so luckyID 5, itemID 1001 at 12.5 seconds gives
        // "Lucky-5-1001-12.5.jpg".
        string file = string.Format("Lucky-{0}-{1}-{2}.jpg", shareParam.luckyID, shareParam.itemID, Time.time);
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }
        mPath = dir + "/" + file;
    }
}
