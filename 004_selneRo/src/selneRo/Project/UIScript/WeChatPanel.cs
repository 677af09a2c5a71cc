/*
 * Fills a share panel with the player's hero skin picture, the date, a kill count and text lines,
 * then captures it through OVcamera into a JPG. Show gathers the data for the current combat
 * character. Once the skin picture has loaded, TakeScreenShot renders the capture, saves it and
 * passes it to ThirdPtfMgr.SendImgToWx, either as a local path or after uploading the bytes and
 * using the server's reply. GetAllPic instead walks every hero skin, and the bIsIng flag makes
 * each ShowHeroPictureDz coroutine wait until the previous DzTakeScreenShot has written its file.
 */
using UnityEngine;
using System.Collections;
using selneRo.DataManager.Others;
using System.Collections.Generic;
using System;
using selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.DataManager.HeroSkins;
using selneRo.GameLogic.UILogic;
using cybeZo;

namespace selneRo.Project.UIScript
{
    public class WeChatPanel : NGUIBasePanel
    {
        /// <summary>
        /// True while one batch capture is in progress; set in ShowHeroPictureDz and cleared only
        /// at the end of DzTakeScreenShot.
        /// </summary>
        private bool bIsIng;
        private UITexture mTexHeroPicture;
        private Transform mTextRoot;
        private UILabel mLbCurTime;
        private UILabel mLbKillNum;

        /// <summary>
        /// Both feed SendImgToWx and keep their last values between Show calls; herodesc is sent
        /// only in the first branch there.
        /// </summary>
        private string heroname = string.Empty;
        private string herodesc = string.Empty;

        public GameObject OVcamera;

        public WeChatPanel()
        {

        }

        protected override void Awake()
        {
            XDataWeChatPanel view = GetComponent<XDataWeChatPanel>();
            if (view != null)
            {
                OVcamera = view.OVcamera;

		        mTexHeroPicture = view.heroTexture;
                mTextRoot = view.textRoot;
                mLbCurTime = view.time;
                mLbKillNum = view.killNum;
            }

            base.Awake();
        }

        protected override void Initialize()
        {
            base.Initialize();
        }

        public void Show()
        {
            base.Show();

            CombatCharInfo combatChar = TSingleton<CombatDataRemoteManager>.GetInstance().GetCombatChar(TSingleton<UserData>.GetInstance().charId);
            if (combatChar != null)
            {
                var xdData = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(combatChar.combatHero.hero_id);
                if (xdData != null)
                {
                    heroname = string.Format("{0}", combatChar.combatHero.heroSkin_id);
                }
                // herodesc is the stored update-list URL cut just before the first "/douwu"; if
                // that text is absent the whole string is kept, and an unset preference gives an
                // empty string.
                string urlName = PlayerPrefs.GetString(GlobalDefine.GAME_UPDATELIST_URL, string.Empty);
                int index = urlName.IndexOf("/douwu");
                herodesc = index >= 0 ? urlName.Substring(0, index) : urlName;
                ShowTextContent(combatChar.combatHero.heroSkin_id);
                ShowDateTime();
                ShowKillNum();
                // The picture is loaded last because its callback triggers the screenshot, so
                // everything else must already be shown.
                ShowHeroPicture(combatChar.combatHero.heroSkin_id);
            }
        }

        /// <summary>
        /// Same as Show, except that the kill count comes from the caller instead of a
        /// HeroScoreListener.
        /// </summary>
        public void Show(int killHeroNum)
        {
            base.Show();

            CombatCharInfo combatChar = TSingleton<CombatDataRemoteManager>.GetInstance().GetCombatChar(TSingleton<UserData>.GetInstance().charId);
            if (combatChar != null)
            {
                var xdData = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(combatChar.combatHero.hero_id);
                if (xdData != null)
                {
                    heroname = string.Format("{0}", combatChar.combatHero.heroSkin_id);
                }
                string urlName = PlayerPrefs.GetString(GlobalDefine.GAME_UPDATELIST_URL, string.Empty);
                int index = urlName.IndexOf("/douwu");
                herodesc = index >= 0 ? urlName.Substring(0, index) : urlName;
                ShowTextContent(combatChar.combatHero.heroSkin_id);
                ShowDateTime();
                if (mLbKillNum)
                {
                    mLbKillNum.text = killHeroNum.ToString();
                }
                ShowHeroPicture(combatChar.combatHero.heroSkin_id);
            }
        }

        private void ShowHeroPicture(int skinId)
        {
            HeroPictureManager.Instance.GetHeroSkinPicture(skinId, delegate(Texture2D tex)
            {
                if (mTexHeroPicture)
                {
                    mTexHeroPicture.mainTexture = tex;
                }

                // Runs even without a picture texture, so the capture still happens once the
                // loader answers.
                OnDisplayCompleted();
            });
        }

        private void ShowTextContent(int heroRoleId)
        {
            if (null == mTextRoot)
            {
                return;
            }

            // Keeps the rows whose HeroID equals the id passed in; every caller passes a skin id
            // here.
            List<WeChatShareData> textTest = TSingleton<XmlDataManager>.GetInstance().GetDataListByFunc<WeChatShareData>(XmlFileName.WeChatShareData, (WeChatShareData data) => { return data.HeroID == heroRoleId; });

            DragPanelManager dragPanelMr = new DragPanelManager(mTextRoot);
            // The type string matches WeChatShareItem_UI.GetItemType, which renders each row.
            dragPanelMr.UpdateItems("WeChatShareItem", textTest);
        }

        private void ShowDateTime()
        {
            if (mLbCurTime)
            {
                // Local time to the minute, on a 24-hour clock.
                mLbCurTime.text = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
            }
        }

        private void ShowKillNum()
        {
            // The score callback writes each reported kill count for the current level's main hero
            // into the label.
            HeroScoreListener scoreListener = HeroScoreListener.Create(TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().GetMainHeroID());
            if (null != scoreListener)
            {
                scoreListener.InitScore(
                    ScoreType.HeroKillNum,
                    (int score) =>
                    {
                        if (mLbKillNum != null)
                        {
                            mLbKillNum.text = string.Format("{0}", score);
                        }
                    }
                );
            }
        }

        private void OnDisplayCompleted()
        {
            SaveScreen();
        }

        private void SaveScreen()
        {
            StartCoroutine(TakeScreenShot());
        }

        public void GetAllPic(int width, int height)
        {
            // Clears the flag so the first coroutine can start at once; one coroutine is started
            // per non-null skin entry.
            bIsIng = false;
            IList<HeroSkinsData> all_list = TSingleton<HeroSkinsDataManager>.GetInstance().GetAllData();
            for (int i = 0; i < all_list.Count; i++)
            {
                if (all_list[i] != null)
                {
                    StartCoroutine(ShowHeroPictureDz(all_list[i].ID, width, height));
                }         
            }
        }

        private IEnumerator ShowHeroPictureDz(int skinId, int width, int height)
        {
            // Coroutines resume one at a time on the main thread, so only one of them gets past
            // this loop and sets the flag before the others check again.
            while (bIsIng)
            {
                yield return null;
            }
            bIsIng = true;
            base.Show();
            ShowTextContent(skinId);
            ShowDateTime();
            ShowKillNum();
            HeroPictureManager.Instance.GetHeroSkinPicture(skinId, delegate(Texture2D tex)
            {
                if (mTexHeroPicture)
                {
                    mTexHeroPicture.mainTexture = tex;
                }
                // The capture starts from the picture callback, so each saved file shows its own
                // skin.
                StartCoroutine(DzTakeScreenShot(skinId, width, height));
            });
        }

        public IEnumerator DzTakeScreenShot(int heroRoleId, int width, int height)
        {
            // Waits 0.4 seconds of scaled game time before rendering.
            yield return new WaitForSeconds(0.4f);

            Camera camOV = OVcamera.camera;

            // The camera renders into an 880 by 640 texture with no depth buffer instead of to the
            // screen.
            RenderTexture rt = new RenderTexture(880, 640, 0);
            camOV.targetTexture = rt;
            camOV.Render();

            RenderTexture currentRT = RenderTexture.active;
            // ReadPixels reads from RenderTexture.active, so rt is made active; the previous
            // active texture and the camera's target are restored afterwards.
            RenderTexture.active = rt;

            // Only a strip of 462 rows, starting at the origin, is copied from the 640-row render.
            Texture2D imageOverview = new Texture2D(camOV.targetTexture.width, 462, TextureFormat.RGB24, false);

            imageOverview.ReadPixels(new Rect(0, 0, camOV.targetTexture.width, 462), 0, 0);

            imageOverview.Apply();

            camOV.targetTexture = null;
            RenderTexture.active = currentRT;
            Destroy(rt);

            byte[] bytes = imageOverview.EncodeToJPG();
            Destroy(imageOverview);
            string filename = "WeChat-" + heroRoleId + ".jpg";
            string path = Application.persistentDataPath + "/WeChat" + "/" + filename;
            string dirWeChat = Application.persistentDataPath + "/WeChat" + "/";
            if(System.IO.Directory.Exists(dirWeChat) == false)
            {
                System.IO.Directory.CreateDirectory(dirWeChat);
            }
            // If the file already exists, the game time is appended to the name, e.g. skin 12 at
            // 3.5 seconds writes "WeChat-12-3.5.jpg".
            if (System.IO.File.Exists(path))
            {
                path = Application.persistentDataPath + "/WeChat" + "/" + "WeChat-" + heroRoleId + "-" + Time.time + ".jpg";
            }
            System.IO.File.WriteAllBytes(path, bytes);
            // Releases the next waiting ShowHeroPictureDz.
            bIsIng = false;
        }

        public IEnumerator TakeScreenShot()
        {
            //等待渲染线程结束  
            yield return new WaitForEndOfFrame();

            Camera camOV = OVcamera.camera;

            RenderTexture rt = new RenderTexture(880, 640, 0);
            camOV.targetTexture = rt;
            camOV.Render();

            RenderTexture currentRT = RenderTexture.active;
            RenderTexture.active = rt;

            // Copies the full 880 by 640 render, unlike the strip in DzTakeScreenShot.
            Texture2D imageOverview = new Texture2D(camOV.targetTexture.width, camOV.targetTexture.height, TextureFormat.RGB24, false);

            imageOverview.ReadPixels(new Rect(0, 0, camOV.targetTexture.width, camOV.targetTexture.height), 0, 0);

            imageOverview.Apply();

            camOV.targetTexture = null;
            RenderTexture.active = currentRT;
            Destroy(rt);

            byte[] bytes = imageOverview.EncodeToJPG();
            string filename = "WeChat.jpg";
            // Uses a fixed file name, so each share overwrites the previous image.
            string path = Application.persistentDataPath + "/" + filename;
            System.IO.File.WriteAllBytes(path, bytes);

            // When the SDK language is "ch", the saved path is sent directly; otherwise the bytes
            // are uploaded first.
            if (ThirdPtfMgr.Instance.GetSdkLanguage() == "ch")
            {
                ThirdPtfMgr.Instance.SendImgToWx(heroname, herodesc, path);
            }
            else
            {
                WWWForm form = new WWWForm();
                // Random upload name: a GUID with its hyphens removed, 32 hex digits, followed by
                // ".jpg".
                form.AddField("name", System.Guid.NewGuid().ToString().Replace("-", string.Empty) + ".jpg");
                form.AddBinaryData("post", bytes);
                WWW www = new WWW("http://share.example/fb_share/postfile.php", form);
                yield return www;
                Debug.Log(www.text);
                string accountid_ = string.Empty;
                if (TSingleton<UserData>.GetInstance() != null)
                {
                    // The account id is the character id followed directly by ServerIDString of
                    // the server id, with no separator.
                    accountid_ = string.Format("{0}{1}", TSingleton<UserData>.GetInstance().charId, UIStringHelper.ServerIDString(TSingleton<UserData>.GetInstance().serverId));
                }
                ThirdPtfMgr.Instance.SendImgToWx(heroname, accountid_, www.text);
            }
        }

    }
}
