/*
 * Shows a result card with a kill count, a caller-supplied score texture and the current
 * character's hero skin picture, then turns that card into a shared image. The chain is OnShare,
 * then the skin picture callback, then OnDisplayCompleted, then the DelayShare coroutine.
 * DelayShare runs at the end of a frame, captures a fixed 1280x672 area from the share camera and
 * writes it to persistent storage. Unless the SDK language is "ch", it also uploads the JPG and
 * passes the server's response text to ThirdPtfMgr.SendImgToWx.
 */
using UnityEngine;
using System.Collections;
using cybeZo;
using UnityEngine.Events;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.GameLogic.UILogic;
using System;

public class FBSharePanel : NGUIBasePanel
{
    /// <summary>
    /// Of these fields, OnShare reads only killNum and tex.
    /// </summary>
    public struct ShareParam
    {
        public int heroID;
        public int killNum;
        public Texture2D tex;
    }
    private Camera mShareCamera;
    private UITexture mHeroTex;
    private UITexture mScoreTex;
    private UILabel mKillNumLb;
    /// <summary>
    /// Set in OnShare and read later in DelayShare, where it is passed as the first argument to
    /// SendImgToWx.
    /// </summary>
    private string mName;

    /// <summary>
    /// Copies inspector references from a sibling XDataFBSharePanel before base.Awake runs; without
    /// that component the widget fields stay null and OnShare skips them.
    /// </summary>
    protected override void Awake()
    {
        XDataFBSharePanel xdata = GetComponent<XDataFBSharePanel>();
        if (xdata != null)
        {
            this.enabled = xdata.enabled;
            mShareCamera = xdata.shareCamera;
            mHeroTex = xdata.heroTex;
            mScoreTex = xdata.scoreTex;
            mKillNumLb = xdata.killNum;
        }
        base.Awake();
    }

    public void OnShare(ShareParam param)
    {
        Show();
        if (mKillNumLb != null)
            mKillNumLb.text = param.killNum.ToString();
        if (mScoreTex != null)
            mScoreTex.mainTexture = param.tex;
        // With no combat entry for the current charId, no picture is requested, so no capture or
        // upload ever follows.
        CombatCharInfo combat_info = TSingleton<CombatDataRemoteManager>.GetInstance().GetCombatChar(TSingleton<UserData>.GetInstance().charId);
        if (combat_info != null)
        {
            DynamicCharactorData herodata = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(combat_info.combatHero.hero_id);
            int skinId = combat_info.combatHero.heroSkin_id;
            mName = skinId.ToString();
            // This callback is the only route to the capture, so the image is taken only after the
            // skin texture has been assigned.
            HeroPictureManager.Instance.GetHeroSkinPicture(skinId, delegate(Texture2D tex)
            {
                if (mHeroTex)
                {
                    mHeroTex.mainTexture = tex;
                }
                OnDisplayCompleted();
            });
        }
    }

    private void OnDisplayCompleted()
    {
        // Coroutines cannot start on an inactive object, so a panel hidden before the picture
        // arrives never captures.
        if (this.gameObject.activeSelf)
            StartCoroutine("DelayShare");
    }

    IEnumerator DelayShare()
    {
        // Waiting for the end of the frame lets the newly assigned textures render before the
        // camera is read.
        yield return new WaitForEndOfFrame();
        if (NGUISize.Instance != null)
        {
            mShareCamera.orthographic = true;
            // The size scales with the NGUI fixed height: 640 gives 1 and 1280 gives 0.5, and a
            // non-positive height falls back to 1.
            mShareCamera.orthographicSize = NGUISize.Instance.FixedHeight <= 0 ? 1 : 640 / (float)NGUISize.Instance.FixedHeight;
        }
        Texture2D sharePic = UITools.CaptureFromCamera(new Rect(0, 0, 1280, 672), mShareCamera);
        if (sharePic != null)
        {
            string filename = "AOAFB.jpg";
            string path = Application.persistentDataPath + "/"+filename;
            // The file name is constant, so each share overwrites the previous file.
            UITools.SaveTexture2D(path, sharePic);
            if (ThirdPtfMgr.Instance.GetSdkLanguage() != "ch")
            {
                byte[] bytes = sharePic.EncodeToJPG();
                WWWForm wf = new WWWForm();
                // A hyphen-free GUID gives 32 hex characters plus ".jpg", so each upload is sent
                // under a distinct name.
                string name = Guid.NewGuid().ToString().Replace("-", string.Empty) + ".jpg";
                wf.AddField("name", name);
                wf.AddBinaryData("post", bytes);
                WWW www = new WWW("http://share.example/fb_share/postfile.php", wf);
                yield return www;
                string accountid_ = string.Empty;
                if (TSingleton<UserData>.GetInstance() != null)
                {
                    accountid_ = string.Format("{0}{1}", TSingleton<UserData>.GetInstance().charId, UIStringHelper.ServerIDString(TSingleton<UserData>.GetInstance().serverId));
                }
                ThirdPtfMgr.Instance.SendImgToWx(mName, accountid_, www.text);
            }
        }

    }
}
