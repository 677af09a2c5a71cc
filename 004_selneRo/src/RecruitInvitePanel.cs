/*
 * Drives a recruit-invite panel that shows the player's invite code and an ad image, and lets the
 * player copy the code, save a screenshot of the panel, or share a signed link. Show builds the
 * invite ID and then loads the ad. Both save and share capture the screen area between two corner
 * transforms into a JPG under persistent storage. The mIsSaved and mIsHeadSaved flags make the
 * capture and the head export run at most once per showing, and Hide clears them so the next Show
 * captures again.
 */
using System;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Char;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.RemoteScript.DataMgr;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class RecruitInvitePanel : NGUIBasePanel
{
    private UILabel mInviteIDLb;
    private UITexture mAdTex;
    private Transform mTopLeft;
    private Transform mBottomRight;
    private string mInviteID = null;
    private bool mIsSaved = false;
    private bool mIsHeadSaved = false;
    private bool mIsLoaded = false;
    private Texture2D mTex = null;
    private Texture2D mHeadTex = null;

    /// <summary>
    /// All saved images live here, and DelaySaveTexture and DelaySaveHead create the folder when it
    /// is missing.
    /// </summary>
    private string mDir = Application.persistentDataPath + "/Share";
    private Camera mUICamera = null;

    public static string RecruitTextureURL = "RecruitTextureURL";
    public static string RecruitLinkURL = "https://recruit.example/special/recruit?name={0}&server={1}&img={2}&id={3}&award={4}&is_default={5}&signature={6}";
    public static string RecruitMD5Key = "RECRUIT_SIGN_KEY";
    public static string RecruitImgName = "Recruit.jpg";
    public static string RecruitHeadName = "RecruitHead.jpg";
    public static string AWARD = "萨穆亚王者皮肤"; //礼包里奖励的皮肤变换这里要改

    protected override void Awake()
    {
        // Widget references come from the sibling data component, and the panel's enabled state is
        // copied from it before base setup runs.
        XDataRecruitInvitePanel data = this.GetComponent<XDataRecruitInvitePanel>();
        if (data != null)
        {
            this.enabled = data.enabled;

            mInviteIDLb = data.inviteID;
            mAdTex = data.adTex;
            mTopLeft = data.topLeft;
            mBottomRight = data.bottomRight;
        }

        base.Awake();
    }

    public override void Show()
    {
        base.Show();

        SetInfo();
    }

    /// <summary>
    /// Resetting the flags lets the next showing recapture the panel, which may then hold a
    /// different ad or invite code.
    /// </summary>
    public override bool Hide()
    {
        mIsLoaded = false;
        mIsHeadSaved = false;
        mIsSaved = false;

        return base.Hide();
    }

    protected override void Initialize()
    {
        base.Initialize();

        InitComponent();
    }

    private void InitComponent()
    {
        Transform tf = transform;

        Transform go = tf.Find("Center/Button_Copy");
        if (go != null)
        {
            UIEventListener.Get(go.gameObject).onClick = OnClickCopy;
        }

        go = tf.Find("Center/Button_Save");
        if (go != null)
        {
            UIEventListener.Get(go.gameObject).onClick = OnClickSave;
        }

        go = tf.Find("Center/Button_Share");
        if (go != null)
        {
            UIEventListener.Get(go.gameObject).onClick = OnClickShare;
        }

        // This camera is passed to CaptureFromView and stays null when the UI root is absent.
        GameObject uiCameraGo = GameObject.Find("UI Root (2D)/Camera");
        if (uiCameraGo != null)
        {
            mUICamera = uiCameraGo.camera;
        }
    }

    private void OnClickCopy(GameObject go)
    {
        ThirdPtfMgr.Instance.CopyInviteCode(mInviteID);
    }

    private void OnClickSave(GameObject go)
    {
        StartCoroutine(WaitTextureSaved(() =>
        {
            string info = UIStringHelper.GetUIStringInfo(1331);

            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(info, MessageTipType.Long);

            ThirdPtfMgr.Instance.SaveImageToAlbum(mDir + "/" + RecruitImgName);
        }));
    }

    /// <summary>
    /// The flag is set before yielding, so a second click during the capture skips straight to
    /// onSaved rather than starting another capture.
    /// </summary>
    private System.Collections.IEnumerator WaitTextureSaved(System.Action onSaved)
    {
        if (!mIsSaved)
        {
            mIsSaved = true;
            yield return StartCoroutine("DelaySaveTexture");
        }
        onSaved();
    }

    private void OnClickShare(GameObject go)
    {
        // The language check picks the path: "ch" shares a signed link with the saved screenshot
        // attached; any other language uploads a fresh capture in SendToFaceBook.
        if (ThirdPtfMgr.Instance.GetSdkLanguage() == "ch")
        {
            StartCoroutine(WaitTextureSaved(() => ThirdPtfMgr.Instance.SendLinkToWx(BuildShareUrl(), mDir + "/" + RecruitImgName, "最强MOBA手游《自由之战》，邀您来战！", "与我一同征战，免费拿" + AWARD + "。")));
        }
        else
        {
            StartCoroutine(SendToFaceBook());
        }
    }

    private string BuildShareUrl()
    {
        string name = UserData.GetInstance().charName;
        // Spaces are stripped once here, so the signed text and the URL parameter hold the same
        // name.
        name = name.Replace(" ", string.Empty);

        int curServerId = RemoteDataMgr.GetInstance().CurrentSelectServerIndex.Value;
        string serverName = RemoteDataMgr.GetInstance().GetServerNameByIndex(curServerId);
        string iconUrl = RemoteServerIconPathMgr.GetInstance().GetIconPath(1);
        string isDefault = "false";

        int headIconID = UserData.GetInstance().charHead;
        // IDs below 10000 take the built-in-head path. For example, 42 gives isDefault "true",
        // exports the head image, and sets the icon path to "cn/" or "en/" plus that char's icon
        // and ".png". When no char data is found, the path is just the prefix. An ID such as 12345
        // instead gives the remote icon base, then serverId, "/12345.jpg".
        if (headIconID < 10000)
        {
            isDefault = "true";
            SaveHead(headIconID);
            string headThumbName = GetDefaultThumbName(headIconID);
            if (ServerInfoManager.GetInstance().IsChina)
            {
                iconUrl = "cn/" + headThumbName;
            }
            else
            {
                iconUrl = "en/" + headThumbName;
            }
        }
        else
        {
            iconUrl = iconUrl + UserData.GetInstance().serverId + "/" + headIconID + ".jpg";
            isDefault = "false";
        }

        // The signature covers name, server name, icon path, invite ID and award in that order,
        // with the key appended. isDefault is formatted into the URL but left out of the signed
        // text.
        string end = name + serverName + iconUrl + mInviteID + AWARD + RecruitMD5Key;
        string signature = Md5Hash32(end);

        string url = string.Format(RecruitLinkURL, name, serverName, iconUrl, mInviteID, AWARD, isDefault, signature);

        Debug.Log("RecruitInvitePanel.BuildShareUrl() " + url
            + " imgurl=" + iconUrl + " signature= " + signature + " name= " + name
            + " server name =" + serverName + " invite id =" + mInviteID + " award = " + AWARD);

        return url;
    }

    /// <summary>
    /// Encodes the UTF-8 bytes' 16-byte MD5 digest as 32 lowercase hex characters; for example, a
    /// byte 0x0A becomes "0a".
    /// </summary>
    private static string Md5Hash32(string input)
    {
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            sb.Append(hash[i].ToString("x2"));
        }
        return sb.ToString();
    }

    private void SetInfo()
    {
        // The invite ID is the char ID followed by the server-ID string. SendToFaceBook builds the
        // same text separately.
        mInviteID = string.Format("{0}{1}", UserData.GetInstance().charId, UIStringHelper.ServerIDString(UserData.GetInstance().serverId));

        if (mInviteIDLb)
        {
            mInviteIDLb.text = mInviteID;
        }

        LoadAd();
    }

    private void LoadAd()
    {
        // The stored URL is compared with the current remote parameter. When it changes, the
        // locally cached ad file is deleted so the download fetches the new image rather than
        // reusing the old one.
        string cacheUrl = PlayerPrefs.GetString(RecruitTextureURL, string.Empty);//非活动URL 
        string url = UILuaManager.GetInstance().GetParam(UILuaManager.Param_RecruitTextureUlr, string.Empty);
        // Channel type 1205 reads its ad URL from a separate parameter.
        if (ThirdPtfMgr.Instance.GetChannelType() == 1205)
        {
            url = UILuaManager.GetInstance().GetParam(UILuaManager.Param_RecruitTextureUlr1205, string.Empty);
        }

        if (string.IsNullOrEmpty(cacheUrl) || cacheUrl != url)
        {
            cacheUrl = url;

            PlayerPrefs.SetString(RecruitTextureURL, cacheUrl);

            string localPath = HttpTextureManager.rootPath + HttpTextureManager.activityTextureDir + "RecruitAd.jpg";
            ConfigFileHelper.DeleteFile(localPath);
        }

        if (mAdTex != null)
        {
            cacheUrl = UIStringHelper.GetLanguageString(cacheUrl);
            Debug.Log("url =" + cacheUrl);
            // The texture is only assigned inside the download callback, at 680 by 495. Until then
            // the panel shows whatever mAdTex held before.
            HttpTextureManager.GetInstance().GetHttpTexture(HttpTextureManager.HttpDownLoadType.HDT_NONE, -1, "RecruitAd.jpg", (data) =>
            {
                Texture2D tex =  HttpTextureManager.GetInstance().GetTexture(HttpTextureManager.HttpDownLoadType.HDT_NONE, -1, "RecruitAd.jpg", 680,495);
                mAdTex.mainTexture = tex;
                mIsLoaded = true;
            }, cacheUrl);

        }
        else
        {
            mIsLoaded = true;
        }
    }

    private System.Collections.IEnumerator SendToFaceBook()
    {
        // Waiting for the end of the frame lets the panel finish rendering before its region is
        // read back.
        yield return new WaitForEndOfFrame();

        Texture2D sharePic = UITools.CaptureFromView(mTopLeft, mBottomRight, mUICamera);
        string filename = "AOAFB.jpg";
        string path = Application.persistentDataPath + "/" + filename;
        UITools.SaveTexture2D(path, sharePic);

        byte[] bytes = sharePic.EncodeToJPG();
        WWWForm form = new WWWForm();
        // A random GUID without hyphens names the upload, so uploads do not share a file name.
        form.AddField("name", System.Guid.NewGuid().ToString().Replace("-", string.Empty) + ".jpg");    //参数随便传一个参数(使保存文件名有一定区分度)
        form.AddBinaryData("post", bytes);         //将二进制数据添加到表单中post中然后上传至远程服务器

        WWW www = new WWW("http://share.example/fb_share/postfile.php", form);
        // The response text is passed to SendImgToWx unchanged, whether or not the upload
        // succeeded.
        yield return www;

        string accountid_ = string.Empty;
        if (UserData.GetInstance() != null)
        {
            // An empty string is sent when no user data exists.
            accountid_ = string.Format("{0}{1}", UserData.GetInstance().charId, UIStringHelper.ServerIDString(UserData.GetInstance().serverId));
        }
        ThirdPtfMgr.Instance.SendImgToWx("recruit", accountid_, www.text);//邀请码上传，如果ＵＳＥＲ为NULL，则填空串
    }

    private void SaveTexture()
    {
        //只保存一次就可以了
        if (!mIsSaved)
        {
            StartCoroutine("DelaySaveTexture");
            mIsSaved = true;
        }
    }

    private void SaveHead(int charDataID)
    {
        if (!mIsHeadSaved)
        {
            StartCoroutine("DelaySaveHead", charDataID);
            mIsHeadSaved = true;
        }
    }


    /// <summary>
    /// Captures the region between mTopLeft and mBottomRight after rendering and writes it as
    /// RecruitImgName, which both the save and share paths read.
    /// </summary>
    private System.Collections.IEnumerator DelaySaveTexture()
    {
        yield return new WaitForEndOfFrame();
        mTex = UITools.CaptureFromView(mTopLeft, mBottomRight, mUICamera);

        if (!Directory.Exists(mDir))
        {
            Directory.CreateDirectory(mDir);
        }
        UITools.SaveTexture2D(mDir + "/" + RecruitImgName, mTex);
    }

    /// <summary>
    /// The icon's pixels are copied into a new RGB24 texture and that copy is encoded, leaving the
    /// shared icon texture unchanged.
    /// </summary>
    private System.Collections.IEnumerator DelaySaveHead(int charDataID)
    {
        yield return new WaitForEndOfFrame();
        mHeadTex = TextureResMgr.Instance.GetDefaultMasterIcon(charDataID);
        Texture2D ctex = new Texture2D(mHeadTex.width, mHeadTex.height, TextureFormat.RGB24, false);
        ctex.SetPixels(mHeadTex.GetPixels());

        if (!Directory.Exists(mDir))
        {
            Directory.CreateDirectory(mDir);
        }

        byte[] bytes = ctex.EncodeToJPG();
        File.WriteAllBytes(mDir + "/" + RecruitHeadName, bytes);
    }

    /// <summary>
    /// Returns an empty name both when the ID is absent from ChatIconDic and when its entry is
    /// null; only the null case is logged.
    /// </summary>
    private string GetDefaultThumbName(int charDataID)
    {
        if (!CharManager.GetInstance().ChatIconDic.ContainsKey(charDataID))
        {
            return string.Empty;
        }

        CharData data = CharManager.GetInstance().ChatIconDic[charDataID];
        if (data == null)
        {
            Debug.LogError("Can not get char data : " + charDataID);
            return string.Empty;
        }

        return data.icon + ".png";
    }
}
