/*
 * Drives the pre-battle loading panel. Awake copies widget references from an attached
 * XDataBattleLoading component and picks a frame-rate cap. Start subscribes to loading, connection
 * and combat-end events, fills one row per player on each side, and plays the entry animation that
 * matches the team size. Each player's bar is fed by a delegate stored per character id in
 * mLoadingProgressDelegates, while Update pushes every bar forward on a timer capped at 95 percent
 * of a 120-second wait. When LevelInfoManager reports everything loaded, Finish waits a second,
 * raises BattleLoadingEnd, unloads the shown textures and destroys the UI root, and OnDestroy then
 * removes the listeners added during setup.
 */
using PlayerUIManager;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using selneRo;
using selneRo.DataManager.Nationality;
using selneRo.GameLogic.GameHallLogic.SelectHero;
using selneRo.GameLogic.GameStrategy;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;
using static selneRo.GameLogic.UILogic.UILogicEventDefine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.OB;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.RemoteScript;
using selneRo.RemoteScript.DataMgr;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;
using galvaTra.Audio;
using cybeZo;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Every per-player widget array below is indexed by the player's slot within a team, from 0 to
    /// TeamPlayersMaxNum-1. The Player arrays hold the left or upper side and the Enemy arrays hold
    /// the right or lower side.
    /// </summary>
    public class BattleLoading : NGUIBasePanel
    {
        /// <summary>
        /// Size of every per-slot widget array. InitBattleLoading hides slots at or above the
        /// current team size, and InitPlayerInfo ignores indexes outside 0 to 4.
        /// </summary>
        private const int TeamPlayersMaxNum = 5;
        /// <summary>
        /// Number of seconds over which the timer floor would reach 100 percent. Because the floor
        /// is capped at 0.95, the timer alone stops moving the bars after 114 seconds (0.95 × 120)
        /// and never shows 100.
        /// </summary>
        private const int MaxWaitTime = 120;
        /// <summary>
        /// When an XDataBattleLoading component is present, Awake replaces these inspector arrays
        /// wholesale, so the sizes set here only hold when that component is absent.
        /// </summary>
        public GameObject[] objPlayerTeamInfo = new GameObject[TeamPlayersMaxNum];
        public UILabel[] lbPlayerTeamHeroName = new UILabel[TeamPlayersMaxNum];
        public UITexture[] texPlayerTeamHeroPic = new UITexture[TeamPlayersMaxNum];
        public UILabel[] lbPlayerTeamCharName = new UILabel[TeamPlayersMaxNum];
        public UITexture[] texPlayerTeamCharIcon = new UITexture[TeamPlayersMaxNum];
        public UITexture[] texPlayerTeamHeadFrame = new UITexture[TeamPlayersMaxNum];
        public GameObject[] objPlayerTeamFrameEffect = new GameObject[TeamPlayersMaxNum];
        /// <summary>
        /// Fill sprites for the loading bars. In 5v5 they start full and drain toward 0 as loading
        /// advances; in the other modes they start empty and fill up.
        /// </summary>
        public UISprite[] playerTeamProgress = new UISprite[TeamPlayersMaxNum];
        /// <summary>
        /// Flag sprites are pointed at the CountryDynamicAtlas that InitCountryAtlas builds, before
        /// CountryFlag picks the sprite.
        /// </summary>
        public UISprite[] playerTeamCountryIconSprite = new UISprite[TeamPlayersMaxNum];//国旗

        public GameObject[] objEnemyTeamInfo = new GameObject[TeamPlayersMaxNum];
        public UILabel[] lbEnemyTeamHeroName = new UILabel[TeamPlayersMaxNum];
        public UITexture[] texEnemyTeamHeroPic = new UITexture[TeamPlayersMaxNum];
        public UILabel[] lbEnemyTeamCharName = new UILabel[TeamPlayersMaxNum];
        public UITexture[] texEnemyTeamCharIcon = new UITexture[TeamPlayersMaxNum];
        public UITexture[] texEnemyTeamHeadFrame = new UITexture[TeamPlayersMaxNum];
        public GameObject[] objEnemyTeamFrameEffect = new GameObject[TeamPlayersMaxNum];
        public UISprite[] enemyTeamProgress = new UISprite[TeamPlayersMaxNum];
        /// <summary>
        /// Awake copies this array from XDataBattleLoading; the player-side flag array is copied
        /// there too.
        /// </summary>
        public UISprite[] enemyTeamCountryIconSprite = new UISprite[TeamPlayersMaxNum];//国旗

        //军团
        public UITexture[] texPlayerCorpsIcon = new UITexture[TeamPlayersMaxNum];
        public UITexture[] texEnemyCorpsIcon = new UITexture[TeamPlayersMaxNum];

        //字
        public UILabel[] playerTeamProgressText = new UILabel[TeamPlayersMaxNum];
        public UILabel[] enemyTeamProgressText = new UILabel[TeamPlayersMaxNum];

        /// <summary>
        /// Reconnect prompt. Start wires its Animation/Content/Button child to OnReConnect, and the
        /// timeout handlers write the failure text into one of its label children.
        /// </summary>
        public GameObject MessageObj;
        /// <summary>
        /// Applied only to the local user's own name, and only on the left side.
        /// </summary>
        public Color selfNameColor;
        /// <summary>
        /// PlayerEnterAnim also publishes this component through LoadingLevelConfig.loadingAnim.
        /// </summary>
        public Animation enterAnim;

        /// <summary>
        /// Clip names that PlayerEnterAnim plays, one per team size. Awake may replace all four
        /// from XDataBattleLoading.
        /// </summary>
        public string str_1v1_enterAnim = "HeroLoading1v1Animation";
        public string str_2v2_enterAnim = "HeroLoading2v2Animation";
        public string str_3v3_enterAnim = "HeroLoading3v3Animation";
        public string str_5v5_enterAnim = "HeroLoading5v5Animation";

        /// <summary>
        /// Progress handlers keyed by character id, added once per player in
        /// InitBattleLoadingProgress. The exact delegate instance is kept so
        /// RemoveLoadingProgressListeners can unsubscribe it later. Dictionary.Add throws if the
        /// same id is set up twice.
        /// </summary>
        private Dictionary<int, UnityAction<int,int>> mLoadingProgressDelegates = new Dictionary<int, UnityAction<int,int>>();
        /// <summary>
        /// Seconds since Start, accumulated in Update. The progress delegates read it as a lower
        /// bound for the percentage they show.
        /// </summary>
        float m_lastTime = 0.0f;

        /// <summary>
        /// These fields are never set from the inspector; they are only filled from
        /// XDataBattleLoading in Awake.
        /// </summary>
        GameObject banPickFlag;
        GameObject loadingAnimation;
        public GameObject tip;
        /// <summary>
        /// Slots are filled in the order the ban dictionary enumerates, not by any key value.
        /// </summary>
        UITexture[] ourBanHeroIcon;//我方英雄图标
        UITexture[] EnemyBanHeroIcon;//敌方英雄图标

        /// <summary>
        /// Shows the ban/pick area only when the record system is in LIVE mode and isNeedShowFlag
        /// accepts the remote mode. In that case the loading animation and tip are hidden and the
        /// banned heroes' icons are requested. InitBattleLoading calls this only for 3v3 and 5v5.
        /// </summary>
        private void initBanPickFlag()
        {

            if (TSingleton<OBRecordSystem>.GetInstance().CheckMode(OBRecordSystem.eRecordMode.LIVE) && isNeedShowFlag())
            {
                banPickFlag.SetActive(true);
                loadingAnimation.SetActive(false);
                tip.SetActive(false);
                initBanHeroIcon();
            }
            else {
                banPickFlag.SetActive(false);
            }
        }

        /// <summary>
        /// Returns true for a fixed set of RemoteMode values and false for every other value.
        /// </summary>
        private bool isNeedShowFlag()
        {
            bool bresult = false;

            int iremoteMode = TSingleton<CombatDataRemoteManager>.GetInstance().RemoteMode;
            if (iremoteMode == 11 || iremoteMode == 12 || iremoteMode == 17 || iremoteMode == 18 ||
                iremoteMode == 19 || iremoteMode == 20 || iremoteMode == 24 || iremoteMode == 26|| iremoteMode == 50
                || iremoteMode == 51 || iremoteMode == 52 || iremoteMode == 53)
            {
                bresult = true;
            }

            return bresult;
        }

        /// <summary>
        /// Fills the ban icon slots for our side first, then for the enemy side. The counter i
        /// starts again from 0 for the second team, so both icon arrays begin at slot 0.
        /// </summary>
        private void initBanHeroIcon()
        {
            int i = 0;
            //以下双循环因为字典里的key就是int型数字
            foreach (var item in TSingleton<BanSelHeroSystem>.GetInstance().GetBanTeamInfo(TeamType.OURS))
            {
                // The slot's widget is captured in a local before the asynchronous request. This
                // makes the callback write to that slot rather than to whatever i holds when the
                // callback runs.
                UITexture tex = ourBanHeroIcon[i];
                HeroPictureManager.Instance.GetHeroHeadTexture2(item.Value.SelectHeroID, (Texture2D contrytex) =>
                {
                    // The widget may have been destroyed by the time the texture arrives, so both
                    // the widget and the texture are checked before assignment.
                    if (tex != null &&  contrytex != null)
                    {
                        tex.mainTexture = contrytex;
                    }
                });
                i++;
            }

            i = 0;
            foreach (var item in TSingleton<BanSelHeroSystem>.GetInstance().GetBanTeamInfo(TeamType.ENEMY))
            {
                UITexture tex = EnemyBanHeroIcon[i];
                HeroPictureManager.Instance.GetHeroHeadTexture2(item.Value.SelectHeroID, (Texture2D contrytex) =>
                {
                    if (tex != null && null != contrytex)
                    {
                        tex.mainTexture = contrytex;
                    }
                });
                i++;
            }
        }

        /// <summary>
        /// Static handle to the live panel's GameObject. It is set at the end of Awake and cleared
        /// in OnDestroy.
        /// </summary>
        static public GameObject ObjInstance { get; private set; }
        /// <summary>
        /// Clears pending asset-bundle load tasks first. If an XDataBattleLoading component sits on
        /// the same object, it then copies that component's enabled flag and all its widget
        /// references into this panel, before the language-specific hero name labels are resolved.
        /// </summary>
        protected override void Awake()
        {
            AbMgr.AbResMgr.Instance().ClearResLoadTask(true);

            XDataBattleLoading xdata = GetComponent<XDataBattleLoading>();
            if (xdata != null)
            {
                // This panel's enabled state follows the data component, which decides whether
                // Start and Update run for it.
                enabled = xdata.enabled;
                objPlayerTeamInfo = xdata.objPlayerTeamInfo;
                lbPlayerTeamHeroName = xdata.lbPlayerTeamHeroName;
                texPlayerTeamHeroPic = xdata.texPlayerTeamHeroPic;
                lbPlayerTeamCharName = xdata.lbPlayerTeamCharName;
                texPlayerTeamCharIcon = xdata.texPlayerTeamCharIcon;
                texPlayerTeamHeadFrame = xdata.texPlayerTeamHeadFrame;
                objPlayerTeamFrameEffect = xdata.objPlayerTeamFrameEffect;
                playerTeamProgress = xdata.playerTeamProgress;
                playerTeamCountryIconSprite = xdata.playerTeamCountryIconSprite;

                objEnemyTeamInfo = xdata.objEnemyTeamInfo;
                lbEnemyTeamHeroName = xdata.lbEnemyTeamHeroName;
                texEnemyTeamHeroPic = xdata.texEnemyTeamHeroPic;
                lbEnemyTeamCharName = xdata.lbEnemyTeamCharName;
                texEnemyTeamCharIcon = xdata.texEnemyTeamCharIcon;
                texEnemyTeamHeadFrame = xdata.texEnemyTeamHeadFrame;
                objEnemyTeamFrameEffect = xdata.objEnemyTeamFrameEffect;
                enemyTeamProgress = xdata.enemyTeamProgress;

                texPlayerCorpsIcon = xdata.texPlayerCorpsIcon;
                texEnemyCorpsIcon = xdata.texEnemyCorpsIcon;

                MessageObj = xdata.MessageObj;
                selfNameColor = xdata.selfNameColor;
                enterAnim = xdata.enterAnim;

                str_1v1_enterAnim = xdata.str_1v1_enterAnim;
                str_2v2_enterAnim = xdata.str_2v2_enterAnim;
                str_3v3_enterAnim = xdata.str_3v3_enterAnim;
                str_5v5_enterAnim = xdata.str_5v5_enterAnim;

                playerTeamProgressText = xdata.playerTeamProgressText;
                enemyTeamProgressText = xdata.enemyTeamProgressText;
                enemyTeamCountryIconSprite = xdata.enemyTeamCountryIconSprite;

                banPickFlag = xdata.banPickFlag;
                ourBanHeroIcon = xdata.ourBanHeroIcon;
                EnemyBanHeroIcon = xdata.EnemyBanHeroIcon;

                this.loadingAnimation = xdata.loadingAnimation;
                this.tip = xdata.tip;

                // Must run after the arrays are copied, because it reads objPlayerTeamInfo and
                // objEnemyTeamInfo from the data component.
                InitCommponent();
            }

            base.Awake();
            // If another panel has already registered, this GameObject is destroyed. Unity defers
            // Destroy to the end of the frame, so the lines below still run for this instance.
            if (ObjInstance != null)
                Destroy(gameObject);
            TransCached = transform;
            ObjInstance = gameObject;
            // The background sprite's atlas texture is remembered so that OnDestroy can unload it.
            Transform tr = transform.FindChild("Animation/Bg");
            if (tr)
                commonAtlasTexture = tr.GetComponent<UISprite>().mainTexture;

            // A positive LockFrame setting caps the frame rate at 35 on iPhone and 30 on other
            // platforms. Zero or a negative value sets 45.
            float lockFrame = TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.LockFrame);
            if (lockFrame> 0)
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                    Application.targetFrameRate = 35;
                else
                    Application.targetFrameRate = 30;
            }
            else
                Application.targetFrameRate = 45;
            
        }

        /// <summary>
        /// For each of the five slots on both sides, looks under the team info object for a child
        /// named Hero_Name_ followed by the current language name. If that child is found, its
        /// UILabel becomes the hero name label for the slot.
        /// </summary>
        private void InitCommponent() {
            string findName = "Hero_Name_";
            for (int i = 0; i < TeamPlayersMaxNum; i++)
            {
                this.InitTeamInfoHeroName(objPlayerTeamInfo[i],out lbPlayerTeamHeroName[i],findName,lbPlayerTeamHeroName[i]);
                this.InitTeamInfoHeroName(objEnemyTeamInfo[i], out lbEnemyTeamHeroName[i], findName, lbEnemyTeamHeroName[i]);
            }
        }
        /// <summary>
        /// Assigns the out parameter on every path. When the parent or the language child is
        /// missing, the slot keeps the label that was passed in. If the child exists but has no
        /// UILabel, the slot becomes null, and the code that writes hero names skips null labels.
        /// </summary>
        private void InitTeamInfoHeroName(GameObject heroNameParent, out UILabel heroNameLabel,string findNameStr,UILabel beforeHeroNameLabel)
        {
            if (heroNameParent == null)
            {
                heroNameLabel = beforeHeroNameLabel;
                return;
            }

            Transform trans = heroNameParent.transform.FindChild(findNameStr + TSingleton<LanguageManager>.GetInstance().GetCurLanguageName());
            if (trans == null)
            {
                heroNameLabel = beforeHeroNameLabel;
                return;
            }

            heroNameLabel = trans.GetComponent<UILabel>();
        }

        /// <summary>
        /// In PVE, every other player's progress entry is set to 100 up front, so only the local
        /// player's real progress matters there. In PVE the local player's progress delegate sets
        /// m_AllLoaded itself once it reaches 100.
        /// </summary>
        void Start()
        {
            HeroStarPanel.Loaded = true;
            ThirdPtfMgr.Instance.SetCloseKeyBack(false);
            ThirdPtfMgr.Instance.ClearAllCheckKeyWindow();

            // Shifts the panel 50 units along Vector3.back in local space.
            gameObject.transform.localPosition += Vector3.back * 50;

            ThirdPtfMgr.Instance.bBattleEnd = false;

            
            // _OnLoadingEnd starts the finish sequence once m_AllLoaded changes to true.
            TSingleton<LevelInfoManager>.GetInstance().m_AllLoaded.AddListener(_OnLoadingEnd);
            //模拟加载进度往其他队员身上加
            if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.MAP_PVE)
            {
                // Only each entry's Value changes, not the dictionary itself, so enumerating Keys
                // while assigning does not break the loop.
                foreach(var key in TSingleton<LevelInfoManager>.GetInstance().m_AllPlayersLoadingProgress.Keys)
                {
                    if (key != TSingleton<UserData>.GetInstance().charId)
                    {
                        TSingleton<LevelInfoManager>.GetInstance().m_AllPlayersLoadingProgress[key].Value = 100;
                    }
                }
            }
            else if(TSingleton<CombatDataRemoteManager>.GetInstance().comBatModel == CombatModel.MP)
            {
                // Connection events are subscribed only in multiplayer mode.
                // RemoveLoadingProgressListeners unsubscribes them under the same comBatModel
                // check.
                TSingleton<UILogicManager>.GetInstance().AddEventListener(EUILogicEvent.Handle_UILogic_NetworkDisconnect, this.OnDisconnect);
                TSingleton<UILogicManager>.GetInstance().AddEventListener(EUILogicEvent.Handle_UILogic_CombatTimeOut, this.OnCombatTimeOut);
                TSingleton<UILogicManager>.GetInstance().AddEventListener(EUILogicEvent.Handle_UILogic_ConnectCombatSuccess, _OnConnectCombatSuccess);
            }

            // Removed again in OnDestroy.
            TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.COMBAT_END_REPORT, OnCombatEndReport);

            // Builds the rows and progress delegates before the entry animation starts.
            InitBattleLoading();
            PlayerEnterAnim();

            if (null != MessageObj)
            {
                // The reconnect button is wired once here. OnReConnect disables its collider, and
                // OnCombatTimeOut enables it again.
                Transform trans = MessageObj.transform.FindChild("Animation/Content/Button");
                if (null != trans)
                {
                    UIEventListener.Get(trans.gameObject).onClick = OnReConnect;
                }
            }
            // Restarts the timer floor used by Update and by the progress delegates.
            m_lastTime = 0;
            // Paired with setReceiveTime(false) in OnDestroy.
            TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().setReceiveTime(true);
        }

        /// <summary>
        /// Maps the player-number mode to a team size: 1v1 gives 1, 2v2 gives 2, 3v3 gives 3 and
        /// 5v5 gives 5. Any other mode leaves 0, which hides every slot and fills no rows. The
        /// ban/pick area is only considered for 3v3 and 5v5.
        /// </summary>
        private void InitBattleLoading()
        {
            //判断1V1或2V2                                  
            int playerNumCount = 0;
            if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.PVP_1v1)
                playerNumCount = 1;
            else if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.PVP_2v2)
                playerNumCount = 2;
            else if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.PVP_3V3)
            {
                initBanPickFlag();
                playerNumCount = 3;
            }
            else if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.PVP_5V5)
            {
                initBanPickFlag();
                playerNumCount = 5;
            }
            // Slots below the team size are shown and the rest are hidden. For example, in 3v3,
            // slots 0 to 2 are active and slots 3 and 4 are inactive on both sides.
            for (int i = 0; i < TeamPlayersMaxNum; ++i)
            {
                bool show = i < playerNumCount;
                if (objPlayerTeamInfo[i])
                    objPlayerTeamInfo[i].SetActive(show);
                if (objEnemyTeamInfo[i])
                    objEnemyTeamInfo[i].SetActive(show);
            }

            //重新组合国旗纹理
            InitCountryAtlas(playerNumCount);

            // InitCountryAtlas has already run by this point, so the flag sprites that
            // InitPlayerInfo sets up can find CountryDynamicAtlas. A PlayerTeamID of 0 falls back
            // to team 1 on the left and team 2 on the right; otherwise the viewer's team goes left
            // and EnmyTeamID goes right.
            for (int i = 0; i < playerNumCount; ++i)
            {
                if (TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID == 0)
                {
                    InitPlayerInfo(1, i, true);
                    InitPlayerInfo(2, i, false);
                }
                else
                {
                    InitPlayerInfo(TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID, i, true);
                    InitPlayerInfo(TSingleton<LevelInfoManager>.GetInstance().EnmyTeamID, i, false);
                }
            }
        }

        //重新创建一个国旗atlas，把Loading界面要显示的国旗纹理加进去
        private void InitCountryAtlas(int showNum)
        {
            // Does nothing when MenuPanel holds no country atlas. Because this method clears that
            // field at the end, a second call in the same session also returns here.
            if (null == MenuPanel.CountryAtlas)
            {
                return;
            }

            // Collects distinct flag sprite names for all shown players on both teams. For
            // example, a 5v5 match in which all ten players come from two countries yields a
            // two-entry list.
            List<string> spriteNamelist = new List<string>();
            //显示Icon的个数
            for (int i = 0; i < showNum; i++)
            {
                //玩家的
                int playerTeamID = 1;
                // Uses the same team-id fallback as InitBattleLoading, so the atlas matches the
                // flags that InitPlayerInfo later shows.
                int enemyTeamID = 2;
                if (TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID != 0)
                {
                    playerTeamID = TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID;
                    enemyTeamID = TSingleton<LevelInfoManager>.GetInstance().EnmyTeamID;
                }                
                string playerCountryIconName = getCountryName(playerTeamID, i);

                // An empty name, meaning the team or slot was missing, is skipped, and IndexOf
                // keeps duplicates out of the list.
                if (playerCountryIconName != string.Empty && spriteNamelist.IndexOf(playerCountryIconName) < 0)
                {
                    spriteNamelist.Add(playerCountryIconName);
                }

                //敌人的
                string enemyCountryIconName = getCountryName(enemyTeamID, i);

                if (enemyCountryIconName != string.Empty && spriteNamelist.IndexOf(enemyCountryIconName) < 0)
                {
                    spriteNamelist.Add(enemyCountryIconName);
                }
            }

            // This case arises when no team data was found for any shown slot, or when showNum is
            // 0.
            if (spriteNamelist.Count == 0)
            {
                //添加个默认国旗，不然会在DyAtlas里Add空sprite而报错
                spriteNamelist.Add("000_AOAicon");
            }
                
            // Clones only the listed sprites from the menu country atlas into a new atlas
            // registered as CountryDynamicAtlas. InitPlayerInfo looks that atlas up by name for
            // every flag sprite.
            TSingleton<DynamicAtlas>.GetInstance().CloneAtlas("CountryDynamicAtlas", MenuPanel.CountryAtlas, spriteNamelist);
            UIAtlas dynamicAtlas = TSingleton<DynamicAtlas>.GetInstance().GetAtlas("CountryDynamicAtlas");
            if (dynamicAtlas)
            {
                //加载动态纹理进Map后场景切换时不销毁这张图集
                DontDestroyOnLoad(dynamicAtlas.gameObject);
            }
            //清空引用，为原来的CountryAtlas soucre纹理卸载做准备
            MenuPanel.CountryAtlas = null;
        }

        /// <summary>
        /// Returns the flag sprite name for the player at the given team and slot, or an empty
        /// string if the team cannot be found or has no player in that slot. The local user's
        /// country comes from UserData rather than from the combat info. An unknown nationality
        /// falls back to the record with id 1.
        /// </summary>
        private string getCountryName(int teamId, int playerIndex)
        {
            string flagName = string.Empty;

            //读取对应队伍玩家的信息
            CombatTeamInfo teamInfoTemp = null;
            if (!TSingleton<CombatDataRemoteManager>.GetInstance().GetTeamInfo(teamId, out teamInfoTemp))
            {
                return flagName;
            }

            if (teamInfoTemp.teamCharList.Count <= playerIndex)
            {
                return flagName;
            }
            CombatCharInfo charInfoTemp = teamInfoTemp.teamCharList[playerIndex];

            //获取国家名字
            int nationality = charInfoTemp.CountryID;
            if (charInfoTemp.charId == TSingleton<UserData>.GetInstance().charId)
            {
                nationality = TSingleton<UserData>.GetInstance().charCountry;
            }

            NationalityData tempNationalityData = TSingleton<NationalityManager>.GetInstance().GetDataListByID(nationality);
            if (tempNationalityData == null)
            {
                // 证明此国家信息没有被解析或没有出现过，使用默认中国
                tempNationalityData = TSingleton<NationalityManager>.GetInstance().GetDataListByID(1);
            }
            if (tempNationalityData != null)
                flagName = tempNationalityData.flagName;

            // Split always returns at least one element, so the Length check passes even for a
            // name with no underscore. In that case the whole name is compared with "000".
            string[] tmpstr = flagName.Split('_');

            // A name whose part before the first underscore is "000" is rebuilt from that part
            // plus a suffix chosen by ServerInfoManager.IsChina, and any other part of the name is
            // dropped.
            if (tmpstr.Length > 0 && tmpstr[0].Equals("000"))
            {
                if (TSingleton<ServerInfoManager>.GetInstance().IsChina)
                {
                    flagName = tmpstr[0] + CountrySpriteName.SUFFIX_000_CN;
                }
                else
                {
                    flagName = tmpstr[0] + CountrySpriteName.SUFFIX_000;
                }
            }

            return flagName;
        }

        /// <summary>
        /// 初始化玩家对战信息
        /// </summary>
        /// <param name="teamId">队伍</param>
        /// <param name="playerIndex">1v1，playerIndex==0；2v2，playerIndex[0,1];3V3,playerIndex[0,2];5V5,playerIndex[0,4]</param>
        /// <param name="bLeft">bLeft = true:左边或上边显示 or bLeft = false:右边或下边显示</param>
        private void InitPlayerInfo(int teamId, int playerIndex, bool bLeft)
        {
            // Returns silently for a slot outside 0 to 4, an unknown team, a team with fewer than
            // playerIndex+1 players, or a null entry, leaving that row as it was.
            if (playerIndex < 0 || playerIndex >= TeamPlayersMaxNum)
                return;
            
            CombatTeamInfo teamInfoTemp = null;
            if (!TSingleton<CombatDataRemoteManager>.GetInstance().GetTeamInfo(teamId, out teamInfoTemp))
                return;

            if(teamInfoTemp.teamCharList.Count <= playerIndex)
                return;

            CombatCharInfo charInfoTemp = teamInfoTemp.teamCharList[playerIndex];
            if (charInfoTemp == null)
                return;
            string heroName = string.Empty;
            int skin_id = 0;
            // When there is no hero, or no data exists for its id, the hero name stays empty and
            // skin_id stays 0, which triggers the error log further down.
            if (charInfoTemp.combatHero != null)
            {
                DynamicCharactorData heroInfo = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(charInfoTemp.combatHero.hero_id);
                if (heroInfo != null)
                {
                    heroName = heroInfo.Name;

                    skin_id = charInfoTemp.combatHero.heroSkin_id;
                }
			}
            string charName = charInfoTemp.charName;
            int headFrameID = charInfoTemp.HeadFrame;
            // For the local user, the head frame comes from the frame currently in use in
            // UserData, not from the combat info.
            if (TSingleton<UserData>.GetInstance().charId == charInfoTemp.charId)
            {
                headFrameID = TSingleton<UserData>.GetInstance().ShapeFrameData.UsingHeadFrame.Value;
            }

                    if (bLeft)
                    {
                        //英雄名字
                        if (lbPlayerTeamHeroName[playerIndex])
                        {
                            lbPlayerTeamHeroName[playerIndex].text = UITools.CheckLanguageString(lbPlayerTeamHeroName[playerIndex], heroName);
                        }

                        //英雄角色画面
                        if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.PVP_5V5)
                        {
                            UITexture TUITexture = texPlayerTeamHeroPic[playerIndex];
                            HeroPictureManager.Instance.GetHeroSkinStore(skin_id, delegate (Texture2D tex)
                            {
                                if (TUITexture)
                                {
                                    TUITexture.mainTexture = tex;
                                }
                            });
                        }
                        else
                        {
                            UITexture TUITexture = texPlayerTeamHeroPic[playerIndex];
                            HeroPictureManager.Instance.GetHeroSkinLoadingBody(skin_id, delegate (Texture2D tex)
                            {
                                if (TUITexture)
                                {
                                    TUITexture.mainTexture = tex;
                                }
                            });
                        }

                        if (null == texPlayerTeamHeroPic[playerIndex])
                        {
                            Debug.LogError(UIHelper.getString((int)UIHelper.UIHelperEnums.strCanNotFindUI));
                        }

                        if (skin_id == 0 && charInfoTemp.combatHero != null)
                        {   //用来跟踪是否加载异常
                            Debug.LogError(UIHelper.getString((int)UIHelper.UIHelperEnums.strFinishImagLoad) + heroName +"，skin_id = " + charInfoTemp.combatHero.heroSkin_id);
                        }

                        //用户昵称
                        if (lbPlayerTeamCharName[playerIndex])
                        {
                            lbPlayerTeamCharName[playerIndex].text = charName;
                            if (charInfoTemp.charId == TSingleton<UserData>.GetInstance().charId)
                            {//设置自己名字的颜色
                                lbPlayerTeamCharName[playerIndex].color = selfNameColor;
                            }
                        }

                        //用户头像
                        if (charInfoTemp.ServerID > 0 && charInfoTemp.CharIcon > 0)
                            TSingleton<SummonerIconMgr>.GetInstance().GetCharIcon(charInfoTemp.ServerID, charInfoTemp.CharIcon, (param) =>
                            {
                                // The callback ignores its argument and re-reads the icon through
                                // the synchronous overload. The lambda captures playerIndex and
                                // charInfoTemp, so it still targets the right slot when it runs.
                                if (texPlayerTeamCharIcon[playerIndex])
                                {
                                    texPlayerTeamCharIcon[playerIndex].mainTexture = TSingleton<SummonerIconMgr>.GetInstance().GetCharIcon(charInfoTemp.ServerID, charInfoTemp.CharIcon);
                                }
                            });

                        //用户君团
                        if(texPlayerCorpsIcon[playerIndex])
                        {
                            // When either corps id is not positive, the texture is cleared and its
                            // whole parent object is hidden. Otherwise the parent is shown, a jpg
                            // named after the icon id is downloaded, and the cached texture is
                            // then fetched at 100 by 100.
                            if(charInfoTemp.corpsIconID <= 0 || charInfoTemp.corpsServerID <= 0)
                            {
                                texPlayerCorpsIcon[playerIndex].mainTexture = null;
                                texPlayerCorpsIcon[playerIndex].transform.parent.gameObject.SetActive(false);
                            }
                            else
                            {
                                texPlayerCorpsIcon[playerIndex].transform.parent.gameObject.SetActive(true);
                                TSingleton<HttpTextureManager>.GetInstance().GetHttpTexture(HttpTextureManager.HttpDownLoadType.HTTP_DOWNLOAD_TYPE_CORPS, charInfoTemp.corpsServerID, charInfoTemp.corpsIconID + ".jpg",
                                    (param) => {
                                        texPlayerCorpsIcon[playerIndex].mainTexture = TSingleton<HttpTextureManager>.GetInstance().GetTexture(HttpTextureManager.HttpDownLoadType.HTTP_DOWNLOAD_TYPE_CORPS, charInfoTemp.corpsServerID, charInfoTemp.corpsIconID + ".jpg",100,100);
                                        // Makes NGUI redraw the widget with the newly assigned
                                        // texture.
                                        texPlayerCorpsIcon[playerIndex].MarkAsChanged();
                                    }, string.Empty);
                            }
                        }

                        ShapeFrameDisplay.Param config = new ShapeFrameDisplay.Param();
                        config.texHeadFrame = texPlayerTeamHeadFrame[playerIndex];
                        config.objEffectRoot = objPlayerTeamFrameEffect[playerIndex];
                        // When a ScaleTarget sits two levels above the effect root, the frame
                        // particles are multiplied by its scale. For example, particleScale 1.0
                        // with scale 0.8 gives localScale (0.8, 0.8, 0.8) and a stored
                        // particleScale of 0.8. Running this again on the same slot multiplies
                        // again, giving 0.64.
                        if (objPlayerTeamFrameEffect[playerIndex].transform.parent.parent.GetComponent<ScaleTarget>())
                        {
                            float scale = objPlayerTeamFrameEffect[playerIndex].transform.parent.parent.GetComponent<ScaleTarget>().GetScale();
                            float tmp = config.objEffectRoot.GetComponent<ParticleScaler>().particleScale;
                            config.objEffectRoot.transform.localScale = new Vector3(tmp * scale, tmp * scale, tmp * scale);
                            config.objEffectRoot.GetComponent<ParticleScaler>().particleScale = tmp * scale;
                        }
                        // Applies the head frame texture and its effect for headFrameID through
                        // the prepared widget pair.
                        ShapeFrameDisplay.ShowFrameInfo(config, headFrameID);

                    //国旗
                    if (playerTeamCountryIconSprite[playerIndex])
                    {
                        // The local user's flag uses UserData's country, matching the name
                        // getCountryName put into the atlas.
                        int countryIndex = charInfoTemp.CountryID;
                        if (charInfoTemp.charId == TSingleton<UserData>.GetInstance().charId)
                        {
                            countryIndex = TSingleton<UserData>.GetInstance().charCountry;
                        }

                        playerTeamCountryIconSprite[playerIndex].atlas = TSingleton<DynamicAtlas>.GetInstance().GetAtlas("CountryDynamicAtlas");
                        CountryFlag.SetCountryFlag(playerTeamCountryIconSprite[playerIndex], countryIndex);
                        //是队伍成员数量是5v5，且友方国旗需要布局
                        if (playerTeamCountryIconSprite[playerIndex].gameObject.activeSelf == false && TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.PVP_5V5)
                        {
                            // When SetCountryFlag leaves the flag hidden in 5v5, the hero name
                            // label takes the flag's x position and a y half the flag's width
                            // above it. For example, a flag at y = -20 with width 40 puts the
                            // label at y = 0.
                            Vector3 pos = playerTeamCountryIconSprite[playerIndex].transform.localPosition;
                            //国旗下移
                            if (lbPlayerTeamHeroName[playerIndex])
                            {
                                lbPlayerTeamHeroName[playerIndex].transform.localPosition = new Vector3(pos.x,
                                    pos.y + playerTeamCountryIconSprite[playerIndex].width * 0.5f, pos.z);
                            }
                        }
                    }
                }
                else
                {
                    //enemy
                    if (lbEnemyTeamHeroName[playerIndex])
                    {
                        // Mirrors the left-side branch for the opposing team, with two
                        // differences: the character name keeps its default color, and the flag
                        // uses the combat info's CountryID without the local-user override.
                        lbEnemyTeamHeroName[playerIndex].text = UITools.CheckLanguageString(lbEnemyTeamHeroName[playerIndex], heroName);
                    }
                    
                    if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.PVP_5V5)
                    {
                        UITexture TUITexture = texEnemyTeamHeroPic[playerIndex];
                        HeroPictureManager.Instance.GetHeroSkinStore(skin_id, delegate (Texture2D tex) {
                            if (TUITexture)
                            {
                                TUITexture.mainTexture = tex;
                            }
                        });
                    }
                    else
                    {
                        UITexture TUITexture = texEnemyTeamHeroPic[playerIndex];
                        HeroPictureManager.Instance.GetHeroSkinLoadingBody(skin_id, delegate (Texture2D tex) {
                            if (TUITexture)
                            {
                                TUITexture.mainTexture = tex;
                            }
                        });
                    }

                    if (null == texEnemyTeamHeroPic[playerIndex])
                    {
                        Debug.LogError(UIHelper.getString((int)UIHelper.UIHelperEnums.strCanNotFindUI));
                    }
                    if (skin_id == 0 && charInfoTemp.combatHero != null)
                    {   //用来跟踪是否加载异常
                        Debug.LogError(UIHelper.getString((int)UIHelper.UIHelperEnums.strFinishImagLoad) + heroName + "，skin_id = " + charInfoTemp.combatHero.heroSkin_id);
                    }

                    //用户昵称
                    if (lbEnemyTeamCharName[playerIndex])
                        lbEnemyTeamCharName[playerIndex].text = charName;

                    //用户头像
                    if (charInfoTemp.ServerID > 0 && charInfoTemp.CharIcon > 0)
                        TSingleton<SummonerIconMgr>.GetInstance().GetCharIcon(charInfoTemp.ServerID, charInfoTemp.CharIcon, (param) =>
                        {
                            if (texEnemyTeamCharIcon[playerIndex])
                            {
                                texEnemyTeamCharIcon[playerIndex].mainTexture = TSingleton<SummonerIconMgr>.GetInstance().GetCharIcon(charInfoTemp.ServerID, charInfoTemp.CharIcon);
                            }
                        });

                    //用户君团
                    if (texEnemyCorpsIcon[playerIndex])
                    {
                        if (charInfoTemp.corpsIconID <= 0 || charInfoTemp.corpsServerID <= 0)
                        {
                            texEnemyCorpsIcon[playerIndex].mainTexture = null;
                            texEnemyCorpsIcon[playerIndex].transform.parent.gameObject.SetActive(false);
                        }
                        else
                        {
                            texEnemyCorpsIcon[playerIndex].transform.parent.gameObject.SetActive(true);
                            TSingleton<HttpTextureManager>.GetInstance().GetHttpTexture(HttpTextureManager.HttpDownLoadType.HTTP_DOWNLOAD_TYPE_CORPS, charInfoTemp.corpsServerID, charInfoTemp.corpsIconID + ".jpg",
                                (param) => {
                                    texEnemyCorpsIcon[playerIndex].mainTexture = TSingleton<HttpTextureManager>.GetInstance().GetTexture(HttpTextureManager.HttpDownLoadType.HTTP_DOWNLOAD_TYPE_CORPS, charInfoTemp.corpsServerID, charInfoTemp.corpsIconID + ".jpg",100,100);
                                    texEnemyCorpsIcon[playerIndex].MarkAsChanged();
                                }, string.Empty);
                        }
                    }

                    ShapeFrameDisplay.Param config = new ShapeFrameDisplay.Param();
                    config.texHeadFrame = texEnemyTeamHeadFrame[playerIndex];
                    config.objEffectRoot = objEnemyTeamFrameEffect[playerIndex];
                    if (objEnemyTeamFrameEffect[playerIndex].transform.parent.parent.GetComponent<ScaleTarget>())
                    {
                        float scale = objEnemyTeamFrameEffect[playerIndex].transform.parent.parent.GetComponent<ScaleTarget>().GetScale();
                        float tmp = config.objEffectRoot.GetComponent<ParticleScaler>().particleScale;
                        config.objEffectRoot.transform.localScale = new Vector3(tmp * scale, tmp * scale, tmp * scale);
                        config.objEffectRoot.GetComponent<ParticleScaler>().particleScale = tmp * scale;
                    }
                    ShapeFrameDisplay.ShowFrameInfo(config, headFrameID);

                    //国旗
                    if (enemyTeamCountryIconSprite[playerIndex])
                    {
                        enemyTeamCountryIconSprite[playerIndex].atlas = TSingleton<DynamicAtlas>.GetInstance().GetAtlas("CountryDynamicAtlas");
                        // No UserData override is applied here, unlike the left side.
                        CountryFlag.SetCountryFlag(enemyTeamCountryIconSprite[playerIndex], charInfoTemp.CountryID);
                        //是队伍成员数量是5v5，且友方国旗需要布局
                        if (enemyTeamCountryIconSprite[playerIndex].gameObject.activeSelf == false && TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.PVP_5V5)
                        {
                            Vector3 pos = enemyTeamCountryIconSprite[playerIndex].transform.localPosition;
                            //国旗下移
                            if (lbEnemyTeamHeroName[playerIndex])
                            {
                                lbEnemyTeamHeroName[playerIndex].transform.localPosition = new Vector3(pos.x,
                                    pos.y + enemyTeamCountryIconSprite[playerIndex].width * 0.5f, pos.z);
                            }
                        }
                    }
                }
            
            // The progress bar is set up for every row that passed the early checks, on either
            // side.
            InitBattleLoadingProgress(teamId, playerIndex, charInfoTemp.charId, bLeft);
        }

        /// <summary>
        /// 初始化角色加载进度条
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <param name="bLeft">bLeft = true:左边或上边显示 or bLeft = false:右边或下边显示</param>
        private void InitBattleLoadingProgress(int teamId, int playerIndex, int charId, bool bLeft)
        {
            // Picks the slot's bar sprite, head icon and percent label, and sets where the bar
            // starts. If LevelInfoManager tracks this character, it then creates and subscribes
            // the progress delegate. The local user's delegate listens to m_BattleInitRate
            // together with _onSelfLoading, while every other player's delegate listens to that
            // player's own entry in m_AllPlayersLoadingProgress.
            if (playerIndex < 0 || playerIndex >= TeamPlayersMaxNum)
                return;
            
            UISprite filledSprite = null;
            UITexture playerHead = null;
            UILabel filledText = null;
            if (bLeft)
            {
                filledSprite = playerTeamProgress[playerIndex];
                // The observer tint is skipped in 5v5, where bars drain instead of fill.
                if (TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode && TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode != CombatPlayerNumberMode.PVP_5V5)
                {//录像中加载进度条变蓝
                    filledSprite.color = Color.blue;
                }
                playerHead = texPlayerTeamCharIcon[playerIndex];
                filledText = playerTeamProgressText[playerIndex];
            }
            else
            {
                filledSprite = enemyTeamProgress[playerIndex];
                if (TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode && TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode != CombatPlayerNumberMode.PVP_5V5)
                {//录像中加载进度条变红
                    filledSprite.color = Color.red;
                }
                playerHead = texEnemyTeamCharIcon[playerIndex];
                filledText = enemyTeamProgressText[playerIndex];
            }

            
            // 5v5 bars start full because they shrink as loading advances; other bars start empty.
            if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.PVP_5V5)
                filledSprite.fillAmount = 1.0f;
            else
                filledSprite.fillAmount = 0.0f;

            if (TSingleton<LevelInfoManager>.GetInstance().m_AllPlayersLoadingProgress.ContainsKey(charId))
            {
                // Shows the larger of the reported percent and the timer floor. After 60 seconds
                // the floor is 60 / 120 = 0.5, so a report of 30 shows 50 while a report of 80
                // shows 80. Because the floor is capped at 0.95, only a real report can reach 100.
                mLoadingProgressDelegates.Add(charId, delegate(int cur, int last)
                {
                    float timeProgress = m_lastTime / MaxWaitTime;
                    if(timeProgress > 0.95f)
                    {
                        timeProgress = 0.95f;
                    }
                    if(cur < timeProgress * 100)
                    {
                        cur = (int)(timeProgress * 100);
                    }
                    if(filledText != null)
                    {
                        filledText.text = string.Empty + cur;
                    }
                    if (filledSprite)
                    {
                        if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.PVP_5V5)
                        {
                            // In 5v5 the fill only ever shrinks: cur 40 gives a target of 0.6, and
                            // a bar already at 0.5 stays at 0.5. In other modes the fill only
                            // grows. Update follows the same rules, so neither source moves a bar
                            // backward.
                            if(filledSprite.fillAmount > 1-cur / 100f) {
                                filledSprite.fillAmount = 1-cur / 100f;
                            }
                            // Appends the percent sign wrapped in NGUI superscript markup.
                            filledText.text += "[sup]%[/sup]";
                        }
                        else
                        {
                            if(filledSprite.fillAmount < cur / 100f) {
                                filledSprite.fillAmount = cur / 100f;
                            }
                        }
                        
                    }
                    // The head icon turns white once its player reaches 100; nothing here resets
                    // it to another color.
                    if (cur >= 100 && playerHead)
                    {//加载满了头像颜色变正常
                        playerHead.color = Color.white;
                    }
                    // In PVE, the local user's completion sets m_AllLoaded, which reaches
                    // _OnLoadingEnd and starts Finish.
                    if (charId == TSingleton<UserData>.GetInstance().charId && cur >= 100)
                    {//自己加载完变TRUE
                        if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.MAP_PVE)
                        {
                            TSingleton<LevelInfoManager>.GetInstance().m_AllLoaded.Value = true;
                        }
                    }
                });
                // The local user's loading progress arrives through m_BattleInitRate, not through
                // the shared per-player dictionary.
                if (charId == TSingleton<UserData>.GetInstance().charId)
                {//类似消息树的订阅与触发，订阅自己的加载进度变化，和自己触发的本次加载结果
                    TSingleton<LevelInfoManager>.GetInstance().m_BattleInitRate.AddListener(mLoadingProgressDelegates[charId]);
                    TSingleton<LevelInfoManager>.GetInstance().m_BattleInitRate.AddListener(_onSelfLoading);
                }
                else
                {
                    TSingleton<LevelInfoManager>.GetInstance().m_AllPlayersLoadingProgress[charId].AddListener(mLoadingProgressDelegates[charId]);
                }
            }
        }
        /// <summary>
        /// Undoes the subscriptions made in Start and InitBattleLoadingProgress. The lookups use
        /// the stored delegate instances, so the same objects that were added are the ones removed.
        /// </summary>
        private void RemoveLoadingProgressListeners()
        {
            if(TSingleton<CombatDataRemoteManager>.GetInstance().comBatModel == CombatModel.MP)
            {
                TSingleton<UILogicManager>.GetInstance().RemoveEventListener(EUILogicEvent.Handle_UILogic_NetworkDisconnect, this.OnDisconnect);
                TSingleton<UILogicManager>.GetInstance().RemoveEventListener(EUILogicEvent.Handle_UILogic_CombatTimeOut, this.OnCombatTimeOut);
                TSingleton<UILogicManager>.GetInstance().RemoveEventListener(EUILogicEvent.Handle_UILogic_ConnectCombatSuccess, _OnConnectCombatSuccess);
            }

            // Removes both listeners that InitBattleLoadingProgress added to m_BattleInitRate for
            // the local user.
            if (mLoadingProgressDelegates.ContainsKey(TSingleton<UserData>.GetInstance().charId))
            {
                TSingleton<LevelInfoManager>.GetInstance().m_BattleInitRate.RemoveListener(mLoadingProgressDelegates[TSingleton<UserData>.GetInstance().charId]);
                TSingleton<LevelInfoManager>.GetInstance().m_BattleInitRate.RemoveListener(_onSelfLoading);
            }
            // Removes each stored delegate from the matching player's entry. Players without a
            // stored delegate are skipped.
            foreach (var item in TSingleton<LevelInfoManager>.GetInstance().m_AllPlayersLoadingProgress)
            {
                if (mLoadingProgressDelegates.ContainsKey(item.Key))
                {
                    item.Value.RemoveListener(mLoadingProgressDelegates[item.Key]);
                }
            }
        }

        /// <summary>
        /// Publishes the Animation component to LoadingLevelConfig, then plays the clip for the
        /// current team size. No clip is played for any other mode.
        /// </summary>
        private void PlayerEnterAnim()
        {
            if (enterAnim)
            {
                LoadingLevelConfig.loadingAnim = enterAnim;

                if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.PVP_1v1)
                {
                    enterAnim.Play(str_1v1_enterAnim);
                }
                else if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.PVP_2v2)
                {
                    enterAnim.Play(str_2v2_enterAnim);
                }
                else if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.PVP_3V3)
                {
                    enterAnim.Play(str_3v3_enterAnim);
                }
                else if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.PVP_5V5)
                {
                    enterAnim.Play(str_5v5_enterAnim);
                }
            }
        }

        /// <summary>
        /// Only a disconnect of the COMBAT socket triggers a reconnect, and only while retries
        /// remain. Each attempt uses up one unit of TryChangeCount.
        /// </summary>
        protected virtual void OnDisconnect(object param)
        {
            Debug.Log((SocketManagerType)param);
            if ((SocketManagerType)param == SocketManagerType.COMBAT && TSingleton<RemoteDataMgr>.GetInstance().TryChangeCount > 0)
            {
                TSingleton<RemoteDataMgr>.GetInstance().TryChangeCount--;
                StartCoroutine(DelayReconnectCombat());
            }
        }

        /// <summary>
        /// If the server has started and local progress is still below 100, this only clears the
        /// heartbeat-wait flag and returns. Otherwise it spends a retry if one remains; with none
        /// left, it shows the failure prompt with its button re-enabled.
        /// </summary>
        private void OnCombatTimeOut(object param)
        {
            if (TSingleton<LevelInfoManager>.GetInstance().BServerStart && TSingleton<LevelInfoManager>.GetInstance().m_BattleInitRate.Value < 100) 
            {//重置机制
                TSingleton<RemoteManager>.GetInstance().BWaitCHeart = false;
                return;
            }

            if (TSingleton<RemoteDataMgr>.GetInstance().TryChangeCount > 0)
            {
                TSingleton<RemoteDataMgr>.GetInstance().TryChangeCount--;
                StartCoroutine(DelayReconnectCombat());
            }
            else if (null != MessageObj)
            {
                MessageObj.SetActive(true);
                Transform trans = MessageObj.transform.FindChild("Animation/Content/Button");
                if (null != trans)
                {
                    // Re-enables the collider that OnReConnect turns off, so the user can press
                    // retry again.
                    trans.GetComponent<Collider>().enabled = true;
                }
                MessageObj.transform.FindChild("Animation").GetComponent<Animation>().Play("PromptAnimation");
                Debug.Log("BattleLoading OnCombatTimeOut ...");
                MessageObj.transform.FindChild("Animation/Content/Label").GetComponent<UILabel>().text = UIHelper.getString((int)UIHelper.UIHelperEnums.strConnectServerFailure);
            }
        }

        /// <summary>
        /// Waits until the end of the frame, so the reconnect does not run inside the event or
        /// timeout handler that started it.
        /// </summary>
        private IEnumerator DelayReconnectCombat()
        {
            yield return new WaitForEndOfFrame();
            TSingleton<RemoteManager>.GetInstance().ReConnectCombatServer();
        }

        /// <summary>
        /// Hides the gray loading panel if one exists. In that case it also stops every coroutine
        /// on this panel, which includes a pending DelayHideLoading, DelayReconnectCombat or
        /// Finish.
        /// </summary>
        void _OnConnectCombatSuccess(object param)
		{
			
			//关闭加载界面
			if(PlayerUIManager.UIManager.Instance.GetPanelWithType<LoadingGrayPanel>() != null)
			{
				PlayerUIManager.UIManager.Instance.GetPanel<LoadingGrayPanel>().Hide();

				StopAllCoroutines();
			}


            // Clears the heartbeat-wait flag and the retry count, and records the working combat
            // connection as PreCombatTcp. OnReConnect and _onSelfLoading later restore CombatTcp
            // from that saved value.
            TSingleton<RemoteManager>.GetInstance().BWaitCHeart = false;
            TSingleton<RemoteDataMgr>.GetInstance().TryChangeCount = 0;
            TSingleton<RemoteDataMgr>.GetInstance().PreCombatTcp = TSingleton<RemoteDataMgr>.GetInstance().CombatTcp;
        }

        /// <summary>
        /// Shows the prompt and writes the failure text into its direct Label child, a shorter path
        /// than the one OnCombatTimeOut uses.
        /// </summary>
        protected virtual void OnTimeOut(object param)
        {
            if (null != MessageObj)
            {
                MessageObj.SetActive(true);
                MessageObj.transform.FindChild("Label").GetComponent<UILabel>().text = UIHelper.getString((int)UIHelper.UIHelperEnums.strConnectServerFailure);
            }
        }

        /// <summary>
        /// Disables the retry button's collider so that one click starts one attempt, and restores
        /// CombatTcp from PreCombatTcp. When offline, only the combat server is disposed and
        /// reconnected; otherwise the remote manager is disposed and the game server is
        /// reconnected.
        /// </summary>
        void OnReConnect(GameObject go)
        {
            Transform trans = MessageObj.transform.FindChild("Animation/Content/Button");
            if (null != trans)
            {
                trans.GetComponent<Collider>().enabled = false;
            }
            TSingleton<RemoteDataMgr>.GetInstance().CombatTcp = TSingleton<RemoteDataMgr>.GetInstance().PreCombatTcp;
            if (TSingleton<RemoteManager>.GetInstance().OffLine)
            {
                TSingleton<RemoteManager>.GetInstance().DisposeCombatServer();
                TSingleton<RemoteManager>.GetInstance().ReConnectCombatServer();
            }
            else
            {
                TSingleton<RemoteManager>.GetInstance().Dispose();
                TSingleton<RemoteManager>.GetInstance().ReConnectGameServer();
            }
            // The gray panel covers the attempt. Three seconds later DelayHideLoading hides it and
            // reruns OnCombatTimeOut, unless a successful connect has already stopped the
            // coroutine.
            PlayerUIManager.UIManager.Instance.GetPanel<LoadingGrayPanel>(UIPrefabManager.UIDefine["LoadingGrayPanel"]).Show();
            StartCoroutine(DelayHideLoading(3f));

            if (null != MessageObj)
            {
                MessageObj.transform.FindChild("Animation").GetComponent<Animation>().Play("PromptBackAnimation");
            }
        }

        /// <summary>
        /// After the delay, OnCombatTimeOut either clears the heartbeat flag, spends another retry,
        /// or shows the prompt again when no retries are left.
        /// </summary>
        IEnumerator DelayHideLoading(float t)
        {
            yield return new WaitForSeconds(t);
            if (PlayerUIManager.UIManager.Instance.GetPanel<LoadingGrayPanel>() != null)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<LoadingGrayPanel>().Hide();
            }
            OnCombatTimeOut(null);
        }

        /// <summary>
        /// Each frame advances the timer and moves any bar that lags the timer floor. For example,
        /// at 30 seconds timeProgress is 0.25: in 5v5 a bar still above 0.75 drops to 0.75 and its
        /// label shows 25%, while in other modes a bar below 0.25 rises to 0.25.
        /// </summary>
        void Update()
        {
            m_lastTime += Time.deltaTime;
            float timeProgress = m_lastTime / MaxWaitTime;
            if(timeProgress > 0.95f)
            {
                timeProgress = 0.95f;
            }
            for (int i = 0; i < playerTeamProgress.Length; i++)
            {
                if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.PVP_5V5)
                {
                    if (playerTeamProgress[i] != null)
                    {
                        if (playerTeamProgress[i].fillAmount > 1 - timeProgress)
                        {
                            playerTeamProgress[i].fillAmount = 1 - timeProgress;
                            // In 5v5 the label text is only rewritten when the bar actually moved
                            // this frame.
                            playerTeamProgressText[i].text = (timeProgress * 100).ToString("0") + "[sup]%[/sup]";
                        }
                    }
                }
                else
                {
                    if (playerTeamProgress[i] != null)
                    {
                        if (playerTeamProgress[i].fillAmount < timeProgress)
                        {
                            playerTeamProgress[i].fillAmount = timeProgress;
                        }
                    }
                }
            }
            for (int i = 0; i < enemyTeamProgress.Length; i++)
            {
                if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.PVP_5V5)
                {
                    if (enemyTeamProgress[i] != null)
                    {
                        if (enemyTeamProgress[i].fillAmount > 1 - timeProgress)
                        {
                            enemyTeamProgress[i].fillAmount = 1 - timeProgress;
                            enemyTeamProgressText[i].text = (timeProgress * 100).ToString("0") + "[sup]%[/sup]";
                        }
                    }
                }
                else
                {
                    if (enemyTeamProgress[i] != null)
                    {
                        if (enemyTeamProgress[i].fillAmount < timeProgress)
                        {
                            enemyTeamProgress[i].fillAmount = timeProgress;
                        }
                    }
                }
            }
            // If the game hall scene is the loaded level while this panel still exists, the whole
            // UI root is destroyed.
            if (Application.loadedLevelName == "GameHallScene")
            {
                GameObject root = NGUITools.GetRoot(gameObject);
                if (null != root)
                    Destroy(root);
            }
            // Resets this ThirdPtfMgr field on every frame while the panel is alive.
            ThirdPtfMgr.Instance._last_timeoff_back = 0;
        }

        /// <summary>
        /// Subscribed only for the local user. Once local progress reaches 100 and the server has
        /// started, it restores CombatTcp from PreCombatTcp and reconnects to the game server.
        /// </summary>
        void _onSelfLoading(int cur, int last)
        {
            if (cur >= 100 && TSingleton<LevelInfoManager>.GetInstance().BServerStart)
            {//认为加载完成
                TSingleton<RemoteDataMgr>.GetInstance().CombatTcp = TSingleton<RemoteDataMgr>.GetInstance().PreCombatTcp; ;
                TSingleton<RemoteManager>.GetInstance().ReConnectGameServer();
            }
        }
        /// <summary>
        /// Only a change to true starts the finish sequence; a change to false is ignored.
        /// </summary>
        void _OnLoadingEnd(bool bCur, bool bLast) { if (bCur) _FinishAll(); }
        void _FinishAll()
        {
            // The button teaching type is set before the delayed Finish begins.
            SetButtonTeachType();
            StartCoroutine(Finish());
        }
        IEnumerator Finish()
        {
            // The one-second wait lets the full bars stay on screen before the panel goes away.
            yield return new WaitForSeconds(1f);

            // Listeners learn that loading has ended before the textures are unloaded and the root
            // is destroyed.
            UIEventManager.Instance.RaiseEvent(UIEventDefine.NormalEvent.BattleLoadingEnd, null);

            // Destroying this root at the end triggers OnDestroy, which removes the listeners and
            // unloads the atlas texture.
            GameObject root = NGUITools.GetRoot(gameObject);

            for (int i = 0; i < texPlayerTeamHeroPic.Length; i++)
            {
                // Unloads each texture that the slot widgets show, on both sides, before the
                // widgets themselves are destroyed.
                if (texPlayerTeamHeroPic[i])
                    Resources.UnloadAsset(texPlayerTeamHeroPic[i].mainTexture);
            }

            for (int i = 0; i < texPlayerTeamCharIcon.Length; i++)
            {
                if (texPlayerTeamCharIcon[i])
                    Resources.UnloadAsset(texPlayerTeamCharIcon[i].mainTexture);
            }

            for (int i = 0; i < texPlayerCorpsIcon.Length; i++)
            {
                if (texPlayerCorpsIcon[i])
                    Resources.UnloadAsset(texPlayerCorpsIcon[i].mainTexture);
            }
            for (int i = 0; i < texEnemyTeamHeroPic.Length; i++)
            {
                if (texEnemyTeamHeroPic[i])
                    Resources.UnloadAsset(texEnemyTeamHeroPic[i].mainTexture);
            }

            for (int i = 0; i < texEnemyTeamCharIcon.Length; i++)
            {
                if (texEnemyTeamCharIcon[i])
                    Resources.UnloadAsset(texEnemyTeamCharIcon[i].mainTexture);
            }
            for (int i = 0; i < texEnemyCorpsIcon.Length; i++)
            {
                if (texEnemyCorpsIcon[i])
                    Resources.UnloadAsset(texEnemyCorpsIcon[i].mainTexture);
            }

            Destroy(root);
        }

        /// <summary>
        /// TransCached is set in Awake; commonAtlasTexture is released in OnDestroy.
        /// </summary>
        private Transform TransCached;
        private Texture commonAtlasTexture;

        //设置按钮教程显示的时机
        private void SetButtonTeachType()
        {
            // Recomputes the teaching type, then finishes button teaching when the map mode's
            // integer value equals the teaching type's value minus one. For example, a teaching
            // value of 3 matches map mode 2.
            TSingleton<ButtonTeachManager>.GetInstance().SetRealButtonTeachType();
            if ((int)TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == ((int)TSingleton<ButtonTeachManager>.GetInstance().mButtonTeach)-1)
            {
                TSingleton<ButtonTeachManager>.GetInstance().FinishButtonTeach(true);
            }
        }
		
		protected override void OnDestroy()
        {
            // Clears the static handle first, so a panel created later in Awake does not see this
            // destroyed one.
            ObjInstance = null;
            base.OnDestroy();

            TSingleton<LevelInfoManager>.GetInstance().m_AllLoaded.RemoveListener(_OnLoadingEnd);
            TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.COMBAT_END_REPORT, OnCombatEndReport);

            // Removes the connection listeners in multiplayer and every progress delegate stored
            // in mLoadingProgressDelegates.
            RemoveLoadingProgressListeners();

			TSingleton<RemoteManager>.GetInstance().setReceiveTime(false);

			// Plays the audio clip with id 1167 through AudioController when the panel is
			// destroyed.
			TSingleton<AudioController>.GetInstance().PlayAudio(1167);
            if (null != commonAtlasTexture)
            {    //一步步加载地图战斗过度总的底图要释放掉
                // The background atlas texture was captured in Awake and is released here, once no
                // widget of this panel uses it.
                Resources.UnloadAsset(commonAtlasTexture);
            }
            Singleton<CAssetManager>.instance.UnloadAssetBundles(false);
        }

        /// <summary>
        /// When combat ends while this panel is still open, the game moves on through level
        /// loading to the replay when offline; online the battle's view shows its result
        /// (BattleViewManager.OnCombatEndReport) as after the loading, whose panel goes as it ends.
        /// </summary>
        private void OnCombatEndReport(object raiser, EventArgs e)
        {
            if(TSingleton<RemoteManager>.GetInstance().OffLine)
            {
                // to_view is set before ChangeState, so it is already in place when the
                // level-loading state begins.
                LoadingLevelConfig.to_view = GameState.BATTLE_REPLAY;
                TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.LEVEL_LOADING);
            }
        }

        void OnApplicationQuit()
        {
            // On quit, the game state manager is disposed before the game manager.
            TSingleton<GameStateManager>.GetInstance().Dispose();
            TSingleton<GameManager>.GetInstance().Dispose();
        }

    }
}
