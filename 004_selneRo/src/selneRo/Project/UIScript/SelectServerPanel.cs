/*
 * Runs the server-selection screen: it builds the list layout, tracks the chosen server, confirms
 * entry and offers a cache-clearing action. On Show, DefaultSelectServer sets loginSrvID and
 * serverID from RemoteDataMgr's saved index before InitData replaces the list prefab under
 * mListRoot, because the ServerItem rows created from that prefab compare against loginSrvID. Rows
 * call OnSelectedServer, which updates the header through ShowSelectSrvInfo and moves the selected
 * marker. OnClickSrv raises the selection event and starts server music. The static mIsClearing
 * flag blocks entry and a second clear until UpdateExtractUi reports the extraction finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AbMgr;
using UnityEngine.Events;
using Assets.GameScripts.Others;
using selneRo.DataManager;
using selneRo.DataManager.UIString;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.ConfigFile;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.RemoteScript.DataMgr;
using galvaTra.Audio;
using cybeZo;

namespace selneRo.Project.UIScript
{
    public class SelectServerPanel : NGUIBasePanel
    {
        public enum ServerListType
        {
            One,
            Two,
        }

        /// <summary>
        /// The currently chosen server. It starts equal to loginSrvID, changes with each selection,
        /// and is the value OnClickSrv sends.
        /// </summary>
        public int serverID { get; private set; }
        /// <summary>
        /// The server picked from the saved index on Show; rows use it for the tag and the initial
        /// selection.
        /// </summary>
        public int loginSrvID { get; private set; }
       
        UITexture mBgTex;
        UILabel mNameLb;
        GameObject mBtnClear;
        GameObject mBtnSelect;
        GameObject mListRoot;

        ServerItem mSelectSrvItem;

        /// <summary>
        /// Static, so this guard is shared by every panel instance and keeps its value while the
        /// panel is hidden.
        /// </summary>
        public static bool mIsClearing = false;
        private CleanLoadingPanel mCleanLoadingPanel;

        protected override void Awake()
        {
            XDataSelectServerPanel xdata = GetComponent<XDataSelectServerPanel>();

            if (xdata != null)
            {
                enabled = xdata.enabled;
                this.mBgTex = xdata.background;
                this.mNameLb = xdata.name;
                this.mBtnClear = xdata.btnClear;
                this.mBtnSelect = xdata.btnSelect;
                this.mListRoot = xdata.listRoot;
            }
            base.Awake();
        }

        public override void Show()
        {
            base.Show();
            this.InitShow();
            // A stored flag of 1 shows a one-off message built from string 970 with the value 1,
            // titled by string 969. The key is deleted afterwards whether or not it was set, so
            // the message appears once per flag.
            if (PlayerPrefs.GetInt("bj_notifygift", 0) == 1)
            {
                var msg = string.Format(UIStringHelper.GetUIStringInfo(970), 1);
                PlayerUIManager.UIManager.Instance
                    .GetPanel<MessagePresentPanel>(UIPrefabManager.UIDefine["MessagePresentPanel"], true)
                    .Show(UIStringHelper.GetUIStringInfo(969), MessagePresentPanel.PresentType.OK, msg, () => { });
            }

            PlayerPrefs.DeleteKey("bj_notifygift");
        }

        private void InitShow()
        {
            DefaultSelectServer();
            this.InitData();
        }

        void DefaultSelectServer()
        {            
            // A negative saved index falls back to the first server. A negative ID from the lookup
            // still becomes both loginSrvID and serverID, but skips the header update.
            int serverSelectedIndex = TSingleton<RemoteDataMgr>.GetInstance().CurrentSelectServerIndex.Value;
            if (serverSelectedIndex < 0)
            {
                serverSelectedIndex = 0;
            }
            this.loginSrvID = TSingleton<RemoteDataMgr>.GetInstance().GetServerIDByIndex(serverSelectedIndex);
            
            this.serverID = this.loginSrvID;
            if (this.loginSrvID >= 0)
            {
                this.ShowSelectSrvInfo(this.loginSrvID);
            }
        }

        protected override void Initialize()
        {
            base.Initialize();
            this.InitComponent();

            //读取配置文件
            TSingleton<ClientVersionController>.GetInstance().CheckConfigFile();
        }

        private void InitComponent()
        {
           
            if(null != mBtnClear)
            {
                // Assignment replaces any earlier onClick handler on the button rather than adding
                // another.
                UIEventListener.Get(mBtnClear).onClick = OnClickClear;
            }
            if(mBtnSelect)
            {
                UIEventListener.Get(mBtnSelect).onClick = OnClickSrv;
            }
        }

        private void InitData()
        {
            IDictionary<RemoteDataMgr.ServerType, List<RemoteDataMgr.ServerListInfo>> srvLDic = TSingleton<RemoteDataMgr>.GetInstance().serverDic;
            if (srvLDic != null)
            {
                ServerListType listType = GetServerListType(srvLDic.Keys.Count);
                ClearOldServerList(this.mListRoot);
                AddServerListTypePrefab(this.mListRoot, listType);
            }
        }

        private ServerListType GetServerListType(int typeCount)
        {
            // One category gives the single-list prefab and two give the two-list prefab. Any
            // other count, including zero, falls back to the single list.
            switch (typeCount)
            {
                case 1:
                    return ServerListType.One;
                case 2:
                    return ServerListType.Two;
                default:
                    return ServerListType.One;
            }
        }

        private void ClearOldServerList(GameObject root)
        {
            if (null != root)
            {
                Transform rootTran = root.transform;
                for (int i = 0, count = rootTran.childCount; i < count; i++)
                {
                    // DestroyImmediate removes the object within this call rather than at the end
                    // of the frame, before AddServerListTypePrefab adds the new layout.
                    DestroyImmediate(rootTran.GetChild(i).gameObject);
                }
            }
        }

        private void AddServerListTypePrefab(GameObject root, ServerListType type)
        {
            GameObject typePre = GetListTypePrefab(type);
            if (root == null || typePre == null) return;
            // NGUITools.AddChild instantiates the prefab as a child of root. Its
            // ServerListController and displays then fill themselves from RemoteDataMgr.
            NGUITools.AddChild(root, typePre);
        }

        public GameObject GetListTypePrefab(ServerListType type)
        {
            string listTypeString = string.Empty;
            switch (type)
            {
                case ServerListType.One:
                    listTypeString = UIPrefabManager.UIDefine["OneServerList"];
                    break;
                case ServerListType.Two:
                    listTypeString = UIPrefabManager.UIDefine["TwoServerList"];
                    break;
                default:
                    break;
            }
            // An unknown type or an empty define gives no path, so null is returned and
            // AddServerListTypePrefab adds nothing.
            if (string.IsNullOrEmpty(listTypeString)) return null;

            var obj = FS.LoadUI(listTypeString, typeof(GameObject));
            return obj as GameObject;
        }

        public void OnSelectedServer(ServerItem item)
        {
            // A null item, or the row already selected, is ignored. Both the new and the previous
            // rows are passed the new ID, so the new row lights its marker and the old one clears
            // it. If two rows share a server ID, both stay lit.
            if(null != item && mSelectSrvItem != item)
            {
                serverID = item.CurrentServerData.serverID;
                ShowSelectSrvInfo(serverID);
                item.UpdateState(serverID);
                if(null != mSelectSrvItem)
                {
                    mSelectSrvItem.UpdateState(serverID);
                }
                mSelectSrvItem = item;
            }
        }
       
        private void OnClickClear(GameObject go)
        {
            string msg = UIStringHelper.GetUIStringInfo(1010);
            // Clearing starts only when the confirmation dialog calls _ClearCached.
            PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage(msg, _ClearCached, null, MessageTipType.Long);
        }

        void _ClearCached()
        {
            // While an extraction is running, a second confirm does nothing.
            if (mIsClearing)
                return;

            mCleanLoadingPanel = PlayerUIManager.UIManager.Instance.GetPanel<CleanLoadingPanel>(UIPrefabManager.UIDefine["CleanPanel"], true);
            mCleanLoadingPanel.Show();
            mIsClearing = true;
                        //清空配置文件
            TSingleton<ServerConfigFileManager>.GetInstance().ClearConfigFile();

            // UpdateExtractUi receives progress as the coroutine runs, and it is the only place in
            // this code that resets mIsClearing.
            StartCoroutine(GameExtractSystem.instance.AndExtractResource(UpdateExtractUi, true));
        }

        private void OnUnzipObbSuc(string param)
        {
            DevDebug.Log("OnUnzipObbSuc");
            GameExtractSystem.instance.LoadObbSuccess = true;
        }

        private void OnUnzipObbRate(string param)
        {
            DevDebug.Log("OnUnzipObbRate- "+param);

            // Expects comma-separated fields with at least three parts and reads the second as the
            // count, e.g. a,120,b sets 120. Fewer parts are ignored, and a non-number in that
            // field makes int.Parse throw.
            string[] strArr = param.Split(',');
            if (strArr.Length >= 3)
            {
                int extractCount = int.Parse(strArr[1]);
                GameExtractSystem.instance.nObbExtractCount = extractCount;
            }
        }

        private void UpdateExtractUi(int total, int cur, string curfile)
        {
            // Progress reported after the loading panel is gone is ignored.
            if (mCleanLoadingPanel == null) return;
            if (total > 0)
            {
                // The percent is floored, e.g. cur 37 of total 200 gives 18.5 and shows 18. A zero
                // total skips this step to avoid dividing by zero.
                int per = Mathf.FloorToInt(cur * 1f / total * 100);
                mCleanLoadingPanel.SetPercent(per);
            }

            // Completion is judged by cur reaching total, so a 0 of 0 report also ends clearing,
            // hides the loading panel and drops the reference.
            if (total == cur)
            {
                //清除缓存成功
                mIsClearing = false;
                mCleanLoadingPanel.Hide();
                mCleanLoadingPanel = null;
                
                return;
            }
        }

        void OnClickSrv(GameObject go)
        {
            // Entering is blocked while the cache is being cleared.
            if (mIsClearing)
                return;

            stSelectServerParam param = new stSelectServerParam();
            param.serverId = serverID;
            // serverID is sent even when no row was clicked, because DefaultSelectServer set it on
            // Show.
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.Event_InHsu_SelServerOK, param);
            Hide();


            ThirdPtfMgr.Instance.EventNotifyCustom("enter-region",1);
            AbResMgr.CacheLoadingDic_ResetCount();
            AbResMgr.CacheLoadingDic_Clear();
            
            //播放背景音乐
            if (mSelectSrvItem)
            {
                // Uses the same icon-group and name table as ServerItem.GetServerAudioId, but
                // matches against the entry's own name. For example, icon 21034 gives group 210
                // and plays 7002 only for the matching name, otherwise 1123. Without a selected
                // row the music does not change.
                int musicId = 1123;
                int serverIconId = mSelectSrvItem.CurrentServerData.icon;
                int type = serverIconId / 100;
                switch (type)
                {
                    case 305:
                        if (mSelectSrvItem.CurrentServerData.serverName=="未来战场")
                        {
                            musicId = 7001;
                        }
                        else if (mSelectSrvItem.CurrentServerData.serverName=="世界大战")
                        {
                            musicId = 7007;
                        }
                        break;
                    case 210:
						if (mSelectSrvItem.CurrentServerData.serverName == "不败要塞")
                        {
                            musicId = 7002;
                        }
                        break;
                    case 211:
						if (mSelectSrvItem.CurrentServerData.serverName == "帝国之锋")
                        {
                            musicId = 7003;
                        }
                        break;
                    case 214:
						if (mSelectSrvItem.CurrentServerData.serverName == "永恒哨塔")
                        {
                            musicId = 7004;
                        }
                        break;
                    case 212:
						if (mSelectSrvItem.CurrentServerData.serverName == "凯旋之门")
                        {
                            musicId = 7005;
                        }
                        break;
                    case 301:
						if (mSelectSrvItem.CurrentServerData.serverName == "至尊王座")
                        {
                            musicId = 7006;
                        }
                        break;
                    default:
                        musicId = 1123;
                        break;
                }

                TSingleton<AudioController>.GetInstance().StopAudioSound();
                TSingleton<AudioController>.GetInstance().PlayAudio(musicId);
            }
        }

        public void ShowSelectSrvInfo(int serverId)
        {
            // The header shows the entry found by ID. The picture loads through a callback and is
            // applied only when a texture arrives, so the previous background stays until then.
            RemoteDataMgr.ServerListInfo info = TSingleton<RemoteDataMgr>.GetInstance().GetServerInfoByID(serverId);
            if(mNameLb)
            {
                mNameLb.text = info.serverName;
            }
            if(mBgTex)
            {
                HeroPictureManager.Instance.GetHeroSkinPicture(info.icon, (tex) => 
                {
                    if(tex)
                    {
                        mBgTex.mainTexture = tex;
                    }
                });
            }
        }
    }
}
