/*
 * Drives the character-info page: it shows the player's head, name, country flag, credit value,
 * match statistics, frequently used heroes and counts of owned heroes, skins and weapons, and
 * handles the renaming, credit-renewal and tutorial flows. Show finds sub-panels and rank buttons,
 * then on the first call caches all widgets and registers data listeners, and on every call
 * requests fresh battle data and redraws from cached user data. Data changes come back through
 * callbacks from CharInfoSystem's battle info, UserData events and UILogicManager events, which
 * rewrite the same labels. Hide plays an exit animation and closes the panel only after it
 * finishes, while Show cancels that pending close.
 */
using System;
using PlayerUIManager;
using UnityEngine;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Char;
using selneRo.Project.Assets.Scripts.DataManager.Error;

using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.UILogic.GameHallLogic;
using selneRo.Project.Helper;
using selneRo.RemoteScript;
using selneRo.GameLogic.Store;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.DataManager.HonorData;
using selneRo.DataManager.Nationality;
using selneRo.GameLogic;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.Others.CharactorInfoSystem;
using selneRo.GameLogic.Others.ChargeSystem;

namespace selneRo.Project.UIScript
{
    public class CharInfoDataPanel : NGUIBasePanel
    {
        /// <summary>
        /// Upper limit for a new name as counted by UIHelper.GetStringByteCount; a name of 15 or
        /// more counted bytes is rejected in _OnSubmitNewName before any cost prompt appears.
        /// </summary>
        private const int MaxPlayerNameByteCount = 14;
        /// <summary>
        /// Holds the submitted name between _OnSubmitNewName and the confirmation callback
        /// _RequestChangeName, which sends whatever this field holds at that moment.
        /// </summary>
        private string strNewName = string.Empty;

        /// <summary>
        /// Clip names looked up on mAnimation; ExitAnimation's length also sets how long _DelayHide
        /// waits before the panel really closes.
        /// </summary>
        private string EnterAnimation = "DataAnimation";
        private string ExitAnimation = "DataBackAnimation";

        #region 信誉
        /// <summary>
        /// Lua package path and global function name read by _GetChangeNameCost to price a rename.
        /// </summary>
        private const string m_PathluaFile = "ChangeName/ChangeName";
        private const string m_luaFun = "ChangeNameCost";
        private UILabel mCreditLabel;
        private GameObject mDetailBtn;

        private Color mGoodClr;
        private Color mNotBadClr;
        private Color mBadClr;

        /// <summary>
        /// Last level computed by ShowCredit from the credit value.
        /// </summary>
        CharInfoDefine.CreditLevel mCreditLevel;
        #endregion

        /// <summary>
        /// 这4个根本不是执行顺序保证的延迟加载
        /// 这么依赖顺序太不安全了，拖到面板上显式绑定就完了啊
        /// </summary>
        protected override void Awake()
        {
            // Inspector-bound references live on a sibling XDataCharInfoDataPanel component and
            // are copied here; when that component is absent the credit label, detail button,
            // colors and back button stay unset, and the later null checks on mCreditLabel and
            // mDetailBtn skip those features.
            XDataCharInfoDataPanel target = GetComponent<XDataCharInfoDataPanel>();
            if(target != null)
            {
                this.enabled = target.enabled;
                this.mCreditLabel = target.credit;
                this.mDetailBtn = target.detailBtn;
                this.mGoodClr = target.good;
                this.mNotBadClr = target.notBad;
                this.mBadClr = target.bad;
                this.backButton = target.BackButton;
            }
            // Tutorial listeners are added in Awake rather than in Show, so the tutorial can grab
            // the head and country buttons as soon as the panel exists; removeNewTeachEvent in
            // Dispose undoes them.
            addNewTeachEvent();
            base.Awake();
        }

        public override void Show()
        {
            // Turns on Escape handling for this instance so Update can react; Hide resets it with
            // the same instance id and name.
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
            // Cancels a pending _DelayHide from an earlier Hide, otherwise a panel re-shown during
            // its exit animation would close itself when that coroutine finished.
            StopAllCoroutines();

            // initScript must run before initUI because initUI calls methods on the components it
            // looks up.
            initScript();
            initUI();

            // 如果Hide动画还没做完，又被show了的话,停止DataBackAnimation
            if( (null != mAnimation) && mAnimation.IsPlaying(ExitAnimation))
            {
                mAnimation.Stop(ExitAnimation);
            }

            base.Show();

            // 播放动画
            if ( null != mAnimation && ! mAnimation.isPlaying )
            {
                // 播放Enter动画
                UIAnimationHelper.Instance.PlayAnimation( mAnimation, EnterAnimation , true ,1.0f );
            }

            // Widget lookup and listener registration happen once; _InitWhenShow then refreshes
            // the contents on every Show using the widgets cached here.
            if( ! _bInit )
            {
                _Init();
            }

            _InitWhenShow();
        }

       private void initScript()
        {
            if (m_newCharInfoPanel == null)
            {
                m_newCharInfoPanel = GetComponent<NewCharInfoPanel>();
            }
            if (m_honorButton == null)
            {
                m_honorButton = this.transform.Find("Right/Content/Top/Mode/Common").GetComponent<CharInfoHonorButton>();
            }
            if (m_3v3Button == null)
            {
                m_3v3Button = this.transform.Find("Right/Content/Top/Mode/3v3_rank").GetComponent<CharInfoHonorButton>();
            }
            if (m_5v5Button == null)
            {
                m_5v5Button = this.transform.Find("Right/Content/Top/Mode/5v5_rank").GetComponent<CharInfoHonorButton>();
            }
        }

        private void initUI()
        {
            m_newCharInfoPanel.Show();

            //根据获取的荣誉传值
            m_3v3Button.InitUI(PlayerRankTypeDefine.PlayerRankType_3v3);
            m_5v5Button.InitUI(PlayerRankTypeDefine.PlayerRankType_5v5);
            m_honorButton.InitUI(PlayerRankTypeDefine.PlayerRankType_Personal);
        }


        public override bool Hide()
        {
            ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), gameObject.name);

            // When no clip is playing, the exit clip starts and the real close is deferred until
            // it ends; when a clip is already playing, the panel closes at once. mAnimation is
            // assigned in _InitComponent, so Hide expects Show to have run first.
            if ( ! mAnimation.isPlaying )
            {
                // 播放Exit动画
                UIAnimationHelper.Instance.PlayAnimation(mAnimation , ExitAnimation , true , 1.0f );

                // 开启协程进行延时面板的关闭
                if(gameObject.activeInHierarchy)
                    StartCoroutine("_DelayHide");
            }
            else
            {
                base.Hide();
            }

            // Always reports success, even while the close is still pending in _DelayHide.
            return true;
        }

        /// <summary>
        /// Hides the base Update; Escape returns to the main menu only while ThirdPtfMgr reports
        /// key-back support for this instance, which Show enables and Hide resets.
        /// </summary>
        private new void Update()
        {
            // 如果支持Android手机返回
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()))
            {
                // 如果获取到Esc按键 && 窗口指定了ShortKey
                if (Input.GetKeyUp(KeyCode.Escape))
                {
                    onClickBackButton(null);
                }
            }
        }


        #region 初始化

        /// <summary>
        /// 仅初始化一次部分
        /// </summary>
        private void _Init()
        {
            // Components are cached before listeners are registered because the listener callbacks
            // write into those cached labels.
            _InitComponent();
            _InitListener();

            _bInit = true;
        }

        /// <summary>
        /// 组件初始化
        /// </summary>
        private void _InitComponent()
        {
            Transform tf = transform;
            // Stored in mAnimation, which Show, Hide and _DelayHide use from here on.
            mAnimation = animation;

            _headFrame = tf.Find("Right/Content/Top/BaseInfo/Texture_Icon/HeadFrame").GetComponent<UITexture>();
            _headFrameEffectRoot = tf.Find("Right/Content/Top/BaseInfo/Texture_Icon/Effect").gameObject;
            // The head-frame particle scale is multiplied by the content's ScaleTarget scale so
            // effects match the scaled UI; this runs only once under the _bInit guard, so the
            // factor is not applied again on later Shows.
            float scale = this.transform.Find("Right/Content").GetComponent<ScaleTarget>().GetScale();
            float defaltParticleScale = _headFrameEffectRoot.GetComponent<ParticleScaler>().particleScale;
            _headFrameEffectRoot.GetComponent<ParticleScaler>().particleScale = defaltParticleScale * scale;

            _texIcon = tf.Find("Right/Content/Top/BaseInfo/Texture_Icon").GetComponent<UITexture>();
            _objChangeName = tf.Find("Right/Content/Top/BaseInfo/CharName/ChangeName").gameObject;
            _lbCharName = tf.Find("Right/Content/Top/BaseInfo/CharName").GetComponent<UILabel>();
            _lbCountryIcon = this.GetComponent<UISprite>("Right/Content/Top/BaseInfo/CountryIcon");

            string strModePath = "Right/Content/Account/BattleInfo/AllInfo/";
            _lbTotalTimes = tf.Find(strModePath + "Label_TotalTimes").GetComponent<UILabel>();
            _lbWinTimes = tf.Find(strModePath + "Label_WinTimes").GetComponent<UILabel>();
            _lbWinRate = tf.Find(strModePath + "Label_WinRate").GetComponent<UILabel>();
            _lbKillHeroNum = tf.Find(strModePath + "Label_KillHeroNum").GetComponent<UILabel>();
            _lbKillSoldierNum = tf.Find(strModePath + "Label_KillSoldierNum").GetComponent<UILabel>();
            _lbGameTime = tf.Find(strModePath + "Label_GameTime").GetComponent<UILabel>();

            string strHeroPath = "Right/Content/Account/BattleInfo/UsualHero/ListPanel/";
            _UsualHeroTransRoot = tf.Find(strHeroPath + "Grid");

            string strPrefabPath = "UIPrefab/MainInterface/CharInfo/UsualHeroItem";
            // Template prefab for each frequently used hero row; _AddPrefab clones it under
            // _UsualHeroTransRoot.
            _UsualHeroItem = cybeZo.FS.LoadPrefabFromResources(strPrefabPath);

            _objNoHeroWarn = tf.Find("Right/Content/Account/BattleInfo/UsualHero/Label_Warn").gameObject;

            _heroCount = tf.Find("Right/Content/Account/HaveInfo/Hero/Num").GetComponent<UILabel>();
            _skinCount = tf.Find("Right/Content/Account/HaveInfo/Skin/Num").GetComponent<UILabel>();
            _weaponCount = tf.Find("Right/Content/Account/HaveInfo/Weapon/Num").GetComponent<UILabel>();

            // Cached battle info object; _InitListener subscribes to it, and it is shown on every
            // Show through _InitWhenShow.
            m_BattleInfo = CharInfoSystem.GetInstance().CharBattleInformation;

            UIEventListener.Get(_texIcon.gameObject).onClick = _OnClickModifyInfo;
            UIEventListener.Get(_objChangeName).onClick = _OnClickChangeName;
            UIEventListener.Get(backButton).onClick = onClickBackButton;

            // The country icon is optional; when present, its visibility follows UserData's
            // COUNTRY flag and clicks go to _OnClickChangeCountry.
            if (_lbCountryIcon)
            {
                bool countryIsShow = UserData.GetInstance().COUNTRY;
                _lbCountryIcon.gameObject.SetActive(countryIsShow);
                UIEventListener.Get(_lbCountryIcon.gameObject).onClick = _OnClickChangeCountry;
                
            }

            if (mDetailBtn)
            {
                UIEventListener.Get(mDetailBtn).onClick = OnClickDetail;
            }
        }

        /// <summary>
        /// 点击返回主菜单
        /// </summary>
        /// <param name="go"></param>
        private void onClickBackButton(GameObject go)
        {
            // Both the back button and Escape in Update leave the page by switching the game state
            // to the main menu instead of hiding the panel directly.
            GameStateManager.GetInstance().ChangeState(selneRo.Project.Assets.Scripts.GameStates.GameState.MAIN_MENU);
        }
        /// <summary>
        /// 监听角色信息变化
        /// </summary>
        private void _InitListener()
        {
            // Battle-data callbacks are only registered when CharBattleInformation existed at
            // first Show; otherwise later battle updates will not reach this panel.
            if (m_BattleInfo != null)
            {
                m_BattleInfo.AddInfoChangedCallback(_UpdateCharBattleInfo);
                m_BattleInfo.AddUseHeroListChangedCallback(_UpdateUsualHeroInfo);
            }

            // Redraws the head frame whenever the equipped frame changes; Dispose removes this
            // listener along with the event listeners below.
            UserData.GetInstance().ShapeFrameData.UsingHeadFrame.AddListener(_OnUsingHeadFrameChanged);

            // Fired by _OnNotifyChangeNameResult after a successful rename so the name label and
            // the rest of the base info are redrawn.
            UserData.GetInstance().AddEventListener("USER_DATA_UPDATECHARINFO", _UpdateUserBaseInfo);

            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.UPDATE_COUNTRY, _NotifyChangeCountryIDResult);
            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.UPDATE_NAME, _OnNotifyChangeNameResult);
            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.UPDATE_SUMMONER_ICON, _OnUpdateSummonerIconResult);
        }

        private void Dispose()
        {
            UserData.GetInstance().ShapeFrameData.UsingHeadFrame.RemoveListener(_OnUsingHeadFrameChanged);
            removeNewTeachEvent();
            UserData.GetInstance().RemoveEventListener("USER_DATA_UPDATECHARINFO", _UpdateUserBaseInfo);

            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.UPDATE_COUNTRY, _NotifyChangeCountryIDResult);
            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.UPDATE_NAME, _OnNotifyChangeNameResult);
            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.UPDATE_SUMMONER_ICON, _OnUpdateSummonerIconResult);
        }

        private void _OnUsingHeadFrameChanged(int cur, int last)
        {
            // Only the new frame id is used; the previous id is ignored.
            ShapeFrameDisplay.ShowFrameInfo(new ShapeFrameDisplay.Param { texHeadFrame = _headFrame, objEffectRoot = _headFrameEffectRoot }, cur);
        }

        #endregion

        #region Hide

        private System.Collections.IEnumerator _DelayHide()
        {
            if( null != mAnimation )
            {
                // Waits for the full length of the exit clip so the panel closes only after the
                // animation ends; without a mAnimation it closes on the next step.
                float waitTime = mAnimation.animation [ ExitAnimation ].length;
                yield return new WaitForSeconds( waitTime );
            }

            base.Hide();
        }

        #endregion

        #region 事件和回调

        private void _OnClickModifyInfo(GameObject go)
        {
            Debug.Log("_OnClickModifyInfo");
            // Clicking the head icon switches the owning CharInfoMainPanel to its modify view; the
            // tutorial path calls this too, from clickModificationIconButton.
            UIManager.Instance.GetPanel<CharInfoMainPanel>().ChangeToModifyPanel();
        }

        private void _OnClickChangeName(GameObject go)
        {
            // Opens the shared input dialog; its submit callback _OnSubmitNewName reads the typed
            // text back from InputPanel.InputContent.
            UIManager.Instance.GetPanel<InputPanel>(UIPrefabManager.UIDefine["InputPanel"])
                .Show(UIHelper.getString(276), UIHelper.getString(126), 7, _OnSubmitNewName, 1.0f);
        }

        private void _OnClickChangeCountry(GameObject go)
        {
        }

        private void _NotifyChangeCountryIDResult(object param)
        {
            if (_lbCountryIcon)
            {
                int countryID = UserData.GetInstance().charCountry;
                CountryFlag.SetCountryFlag(_lbCountryIcon, countryID);

                // The change counter goes up only when the country icon exists; without the icon
                // neither the flag nor the counter changes.
                ++UserData.GetInstance().countryChangeTimes;
            }
        }

        /// <summary>
        /// 用户数据更新角色信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="param"></param>
        private void _UpdateUserBaseInfo(object sender, System.EventArgs param)
        {
            if (_texIcon)
            {
                // The server id and head id are copied into locals before the request, so the
                // callback looks up the icon for the values current when it was requested.
                int serverId = UserData.GetInstance().serverId;
                int charHead = UserData.GetInstance().charHead;

                //更新召唤师头像
                SummonerIconMgr.GetInstance().GetCharIcon(serverId, UserData.GetInstance().charHead,
                           (object obj) =>
                           {
                               // Rechecks the texture because the callback can run after the
                               // widget has been destroyed.
                               if (_texIcon)
                               {
                                   _texIcon.mainTexture = SummonerIconMgr.GetInstance().GetCharIcon(serverId, charHead);
                               }
                           });
            }

            //玩家名字
            if (_lbCharName != null)
            {
                _lbCharName.text = string.Format("{0}", UserData.GetInstance().charName);
            }

            //国家
            if (_lbCountryIcon)
            {
                // Default sprite name; it is only applied if nationality data is found, so with no
                // data the sprite keeps whatever it showed before.
                string countryName = "000_AOAicon";
                selneRo.DataManager.Nationality.NationalityData data = NationalityManager.GetInstance().GetDataListByID(UserData.GetInstance().charCountry);
                if (data != null && data is selneRo.DataManager.Nationality.NationalityData)
                {
                    countryName = data.flagName;
                    string[] name_tokens = countryName.Split('_');
                    // Flag names whose first underscore-separated token is "000" are rebuilt from
                    // that token plus a region-specific suffix, for example "000_x" becomes "000"
                    // followed by CountrySpriteName.China on Chinese servers and
                    // CountrySpriteName.Other elsewhere.
                    if (name_tokens.Length > 0 && name_tokens[0].Equals("000"))
                    {
                        //根据不同地区,第四位设置不同的图片
                        if (ServerInfoManager.GetInstance().IsChina)
                        {
                            countryName = name_tokens[0] + CountrySpriteName.China;
                        }
                        else
                        {
                            countryName = name_tokens[0] + CountrySpriteName.Other;
                        }
                    }

                    _lbCountryIcon.spriteName = countryName;
                }
            }

            if (mCreditLabel)
            {
                ShowCredit(UserData.GetInstance().charCreditValue);
            }

            // The three owned-item counts are recomputed from UserData on every base-info refresh,
            // so they reflect purchases made while the panel was hidden.
            showHeroCount();
            showSkinCount();
            showWeaponCount();
        }

        void showHeroCount()
        {
            int count = 0;
            foreach (var data in UserData.GetInstance().heroList)
            {
                // Only heroes that TimeLimitItemMgr reports as permanent count, so time-limited
                // trial heroes are left out of the total.
                var item = TimeLimitItemMgr.GetInstance().IsPermanentItem(StoreItem.BelongingType.eHero, data.hero_id);
                if (item)
                {
                    count++;
                }
            }

            _heroCount.text = count.ToString();
        }

        void showSkinCount()
        {
            int count = 0;
            var list = UserData.GetInstance().GetAllSkins();
            foreach (var skinId in list)
            {
                var item=TimeLimitItemMgr.GetInstance().IsPermanentItem(StoreItem.BelongingType.eHeroSkin, skinId);
                if (item)
                {
                    var skinData = selneRo.DataManager.HeroSkins.HeroSkinsDataManager.GetInstance().GetDataByID(skinId);
                    // Skins with no config entry are skipped, and only permanent skins whose
                    // SkinType is above 1 are counted; a SkinType of 0 or 1 never adds to the
                    // total.
                    if (!(skinData is selneRo.DataManager.HeroSkins.HeroSkinsData))
                    {
                        continue;
                    }

                    if (skinData.SkinType > 1)
                    {
                        count++;
                    }
                }
            }

            _skinCount.text = count.ToString();
        }

        void showWeaponCount()
        {
            int count = 0;
            var list = UserData.GetInstance().WeaponData.GetAllWeaponList();
            foreach (var weaponId in list)
            {
                var item = TimeLimitItemMgr.GetInstance().IsPermanentItem(StoreItem.BelongingType.eWeapon, weaponId);
                if (item)
                {
                    var heroList=selneRo.DataManager.WeaponData.WeaponHelper.GetWeaponCanUseHeroList(weaponId);
                    // A weapon counts only when it is permanent, has at least one hero that can
                    // use it, and is not the default weapon of the first hero in that list; for
                    // example a permanent weapon that is hero 5's default and is listed with hero
                    // 5 first is not counted.
                    if (!(heroList is List<int>))//防止出现错误数据
                    {
                        continue;
                    }

                    if (heroList.Count<=0)//防止出现错误数据
                    {
                        continue;
                    }
                    int defaultId=selneRo.DataManager.WeaponData.WeaponHelper.GetHeroDefaultWeaponID(heroList[0]);//告诉我排除默认武器
                    if (defaultId != weaponId)
                    {
                        count++;
                    }
                }
            }

            _weaponCount.text = count.ToString();
        }

        void ShowCredit(int credit)
        {
            if (mCreditLabel)
            {
                // The level decides the color from the three inspector colors; a level outside
                // Good, NotBad and Bad leaves the label's previous color, while the number is
                // always written.
                mCreditLevel = GetCreditLevel(credit);

                if (mCreditLevel == CharInfoDefine.CreditLevel.Good)
                {
                    mCreditLabel.color = mGoodClr;
                }
                else if (mCreditLevel == CharInfoDefine.CreditLevel.NotBad)
                {
                    mCreditLabel.color = mNotBadClr;
                }
                else if (mCreditLevel == CharInfoDefine.CreditLevel.Bad)
                {
                    mCreditLabel.color = mBadClr;
                }

                mCreditLabel.text = credit.ToString();
            }
        }

        CharInfoDefine.CreditLevel GetCreditLevel(int credit)
        {
            // The level thresholds live in Lua behind UILuaManager; the integer value of Good is
            // passed as the second argument, and the result is cast straight back to the enum.
            return (CharInfoDefine.CreditLevel)UILuaManager.GetInstance().GetCreditLevel(credit, (int)CharInfoDefine.CreditLevel.Good);
        }

        /// <summary>
        /// 是否能进行信誉重生
        /// </summary>
        bool CouldRenewCredit()
        {
            
            return UILuaManager.GetInstance().CouldRenewCredit(UserData.GetInstance().charCreditValue);
        }

        void OnClickDetail(GameObject go)
        {
            // Both the not-renewable case and a cost of zero or less show the same message 4153;
            // only a positive cost opens the diamond prompt, whose confirm button calls
            // OnClickRenew.
            if (!CouldRenewCredit())
            {
                UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"]).ShowMessage( UIStringHelper.GetUIStringInfo( 4153 ), MessageTipType.Long);
            }
            else
            {
                //需要多少钻石
                int needMoney = UILuaManager.GetInstance().GetRenewCreditCost(UserData.GetInstance().charCreditValue, 999);
                if (needMoney <= 0)
                {
                    UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"]).ShowMessage( UIStringHelper.GetUIStringInfo( 4153 ), MessageTipType.Long);
                }
                else
                {
                    UIManager.Instance.GetPanel<BuyPromptPanel>(UIPrefabManager.UIDefine["DiamondPromptPanel"]).Show(UIStringHelper.GetUIStringInfo(4153), needMoney, UIStringHelper.GetUIStringInfo(4154), OnClickRenew);
                }
            }
        }

        private void OnClickRenew()
        {
            //发送信誉重生协议
            CharInfoSystem.GetInstance().RequestRenewCharCredit();
        }


        void _UpdateCharBattleInfo(CharBattleInfoType type, int value)
        {
            // Re-read on each callback so the handler always works on CharInfoSystem's current
            // battle info object.
            m_BattleInfo = CharInfoSystem.GetInstance().CharBattleInformation;

            if (type == CharBattleInfoType.TotalTimes)
            {
                int totalTimes = m_BattleInfo.TotalTimes;
                if (_lbTotalTimes != null)
                {
                    _lbTotalTimes.text = string.Format("{0}", totalTimes);
                }
                if (_lbWinRate != null)
                {
                    float rateValue = 0f;
                    // In the TotalTimes branch the rate is guarded by the reported value, while in
                    // the WinTimes branch it is guarded by TotalTimes; example: 3 wins of 8 games
                    // gives 3 / 8 * 100 = 37.5 and shows "37.5%", and zero games shows "0.0%".
                    if (value > 0)
                        rateValue = (m_BattleInfo.WinTimes * 1.0f / totalTimes) * 100;
                    _lbWinRate.text = string.Format("{0}%", rateValue.ToString("0.0"));
                }
            }

            if (type == CharBattleInfoType.WinTimes)
            {
                int winTimes = m_BattleInfo.WinTimes;
                if (_lbWinTimes != null)
                {
                    _lbWinTimes.text = string.Format("{0}", winTimes);
                }
                if (_lbWinRate != null)
                {
                    float rateValue = 0f;
                    if (m_BattleInfo.TotalTimes > 0)
                        rateValue = (winTimes * 1.0f / m_BattleInfo.TotalTimes) * 100;
                    _lbWinRate.text = string.Format("{0}%", rateValue.ToString("0.0"));
                }
            }

            if (type == CharBattleInfoType.KillHeroNum)
            {
                if (_lbKillHeroNum != null)
                {
                    _lbKillHeroNum.text = string.Format("{0}", value);
                }
            }

            if (type == CharBattleInfoType.KillSoldierNum)
            {
                if (_lbKillSoldierNum != null)
                {
                    _lbKillSoldierNum.text = string.Format("{0}", value);
                }
            }

            if (type == CharBattleInfoType.GameTime)
            {
                if (_lbGameTime != null)
                {
                    // Game time arrives in seconds and is formatted by GameTime, for example 125
                    // shows as "2M5S".
                    _lbGameTime.text = string.Format("{0}", GameTime(value));
                }
            }
        }

        /// <summary>
        /// 经常玩的英雄信息
        /// </summary>
        /// <param name="list"></param>
        void _UpdateUsualHeroInfo(IList<UsedHeroData> list)
        {
            _UsedHeroList(list);
        }

        /// <summary>
        /// 展示面板的时候调用
        /// </summary>
        void _InitWhenShow()
        {
            // Asks for fresh battle data, then at once fills the labels from the cached
            // m_BattleInfo; newer values are written later by _UpdateCharBattleInfo and
            // _UpdateUsualHeroInfo if those callbacks were registered.
            CharInfoSystem.GetInstance().RequestCharBattleInfo();

            _UpdateUserBaseInfo(null, null);

            _ShowCharBattleInfo(m_BattleInfo);
        }

        /// <summary>
        /// 游戏内数据信息
        /// </summary>
        /// <param name="info"></param>
        void _ShowCharBattleInfo(CharBattleInfo info)
        {
            if (info != null)
            {
                int totalTimes = info.TotalTimes;
                int winTimes = info.WinTimes;

                if (_lbTotalTimes != null)
                {
                    _lbTotalTimes.text = string.Format("{0}", totalTimes);
                }
                if (_lbWinTimes != null)
                {
                    _lbWinTimes.text = string.Format("{0}", winTimes);
                }
                if (_lbWinRate != null)
                {
                    float rateValue = 0f;
                    // Same rate formula as in _UpdateCharBattleInfo; a zero TotalTimes leaves the
                    // rate at 0 and avoids dividing by zero.
                    if(totalTimes>0)
                        rateValue = (winTimes*1.0f/totalTimes)*100;
                    _lbWinRate.text = string.Format("{0}%", rateValue.ToString("0.0"));
                }

                if (_lbKillHeroNum != null)
                {
                    _lbKillHeroNum.text = string.Format("{0}", info.KillHeroNum);
                }

                if (_lbKillSoldierNum != null)
                {
                    _lbKillSoldierNum.text = string.Format("{0}", info.KillSoldierNum);
                }

                if (_lbGameTime != null)
                {
                    _lbGameTime.text = string.Format("{0}", GameTime(info.GameTime));
                }

                // 经常使用的英雄
                _UsedHeroList(info.UseHeroList);
            }
        }

        void _OnUpdateSummonerIconResult(object param)
        {
            _UpdateUserBaseInfo(null, null);
        }

        /// <summary>
        /// 目前只有修改名称的功能
        /// </summary>
        void _OnSubmitNewName()
        {
            //关闭InputPanel
            UIManager.Instance.GetPanel<InputPanel>(UIPrefabManager.UIDefine["InputPanel"]).Hide();

            // The order of checks matters: an unchanged name returns silently before the empty and
            // length checks, an empty name shows message 278, and a name over
            // MaxPlayerNameByteCount shows message 279.
            strNewName = InputPanel.InputContent[0];
            if (strNewName == UserData.GetInstance().charName)
            {
                return;
            }

            if (string.IsNullOrEmpty(strNewName))
            {
                UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"])
                    .ShowMessage(UIHelper.getString(278));
                return;
            }

            // 判断字节数是否满足要求
            if (UIHelper.GetStringByteCount(strNewName) > MaxPlayerNameByteCount)
            {
                UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"])
                    .ShowMessage(UIHelper.getString(279));
                return;
            }

            // 修改名称。在改名之前检查输入合法性
            int type = 2;
            int num = 0;
            int cost = _GetChangeNameCost(type, num);
            string outputStr = _GetChangeNameCostMessage(num, "#zs", cost);
            UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"])
                .ShowSpecialMessage(outputStr, _RequestChangeName, null);
        }

        /// <summary>
        /// _OnSubmitNewName里面判断符合时候发送请求
        /// </summary>
        void _RequestChangeName()
        {
            // Sends the name stored in strNewName; the server's answer comes back through the
            // UPDATE_NAME event to _OnNotifyChangeNameResult.
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UI_ENVENT_CHANGENAME, strNewName);
        }

        /// <summary>
        /// 改名花销提示
        /// </summary>
        /// <param name="changeTime"></param>
        /// <param name="specialTag"></param>
        /// <param name="cost"></param>
        /// <returns></returns>
        string _GetChangeNameCostMessage(int changeTime, string specialTag, int cost)
        {
            string format = UIStringHelper.GetUIStringInfo(24);
            // UI string 24 is a format string that receives the tag as {0} and the cost as {1};
            // changeTime is not used.
            return string.Format(format, specialTag, cost);
        }


        /// <summary>
        ///  服务器返回改名请求后调用
        /// </summary>
        /// <param name="param"></param>
        void _OnNotifyChangeNameResult(object param)
        {
            // The parameter must be a string of the form code,name with a comma; for example
            // "0,NewName" gives code 0 and sets the name to "NewName".
            string info = (string)param;
            int len = info.Length;

            int endIndex = info.IndexOf(',');
            string resultCode = info.Substring(0, endIndex);
            int code = Convert.ToInt32(resultCode);
            if (code == 0) //改名成功
            {
                int startIndex = endIndex + 1;
                string newName = info.Substring(startIndex, len - startIndex);
                UserData.GetInstance().charName = newName;

                // Raising this event runs _UpdateUserBaseInfo, which redraws the name label from
                // UserData.
                UserData.GetInstance().RaiseEvent("USER_DATA_UPDATECHARINFO", null, null);

                // 重新修改名称后,提示改名成功
                UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"])
                    .ShowMessage(UIHelper.getString(280));
            }
            else// 改名失败
            {
                ErrorData errorData;
                // Non-zero codes with no ErrorManager entry show nothing; the code equal to
                // ChargeSystem's QuickJumpChargeErrorID opens the charge panel instead of a plain
                // message.
                if (ErrorManager.GetInstance().GetData(code, out errorData))
                {
                    if (code == ChargeSystem.GetInstance().QuickJumpChargeErrorID)
                    {
                        //钻石不足
                       UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UI_OPEN_CHARGE_PRESENT_PANEL, errorData.ErrorDesc);
                    }
                    else
                    {

                        string tmp = errorData.ErrorDesc;
                        UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"])
                            .ShowMessage(tmp);
                    }
                }
            }
        }



        #endregion

        #region 数据显示方法

        void _AddPrefab(IList<UsedHeroData> list)
        {
            if (list == null)
                return;

            if (_UsualHeroItem == null || _UsualHeroTransRoot == null)
                return;

            // 使用默认行高
            UIHelper.PreparePrefab(_UsualHeroTransRoot, list.Count, _UsualHeroItem);

            for (int i = 0; i < list.Count; ++i)
            {
                UsedHeroData item = list[i];

                // 容错处理
                if (_UsualHeroTransRoot.childCount <= i)
                    break;

                Transform child = _UsualHeroTransRoot.GetChild(i);
                // Each row receives its data through Unity SendMessage; DontRequireReceiver keeps
                // rows without an UpdateUsualHeroItem method from raising an error.
                child.SendMessage("UpdateUsualHeroItem", item, SendMessageOptions.DontRequireReceiver);
            }
            // Asks the grid's parent to reset its position after the rows change, and again does
            // not require a receiver.
            _UsualHeroTransRoot.parent.SendMessage("ResetPosition",  SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Reused buffer for the filtered hero list; it is cleared on every call to _UsedHeroList,
        /// so _AddPrefab must not keep a reference past the next update.
        /// </summary>
        private List<UsedHeroData> realList = new List<UsedHeroData>();
        void _UsedHeroList(IList<UsedHeroData> list)
        {
            if (list == null)
                return;

            realList.Clear();
            for (int i = 0; i < list.Count; ++i)
            {
                UsedHeroData item = list[i];
                // Heroes with a HeroUseTime of zero or below are dropped; if none remain, the
                // warning label is shown and the existing grid rows are left as they were.
                if (item.HeroUseTime > 0)
                {
                    realList.Add(item);
                }
            }
            if (realList != null)
            {
                if (realList.Count <= 0)
                {
                    if (_objNoHeroWarn != null && _objNoHeroWarn.activeSelf==false)
                    {
                        _objNoHeroWarn.SetActive(true);
                    }
                }
                else
                {
                    _AddPrefab(realList);

                    if (_objNoHeroWarn != null && _objNoHeroWarn.activeSelf == true)
                    {
                        _objNoHeroWarn.SetActive(false);
                    }
                }
            }
        }

        string GameTime(int iSecond)
        {
            string gameTimeString = string.Empty;
            int hour = 0;
            int minute = 0;
            int second = 0;

            // Converts seconds to a compact label and drops the seconds once an hour is reached:
            // 3725 gives 1 hour 2 minutes, shown as "1H2M"; 125 gives "2M5S"; 45 gives "45S".
            if (iSecond >= 3600)
            {
                hour = iSecond / 3600;
                minute = (iSecond % 3600) / 60;
                second = (iSecond % 3600) % 60;

                gameTimeString = string.Format("{0}{1}{2}{3}", hour, "H", minute, "M");
            }
            else if (iSecond >= 60)
            {
                minute = iSecond / 60;
                second = iSecond % 60;

                gameTimeString = string.Format("{0}{1}{2}{3}", minute, "M", second, "S");
            }
            else
            {
                gameTimeString = string.Format("{0}{1}", iSecond, "S");
            }

            return gameTimeString;
        }

        /// <summary>
        /// 根据具体的廉洁规则获得费用
        /// </summary>
        /// <param name="type"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        int _GetChangeNameCost(int type, int num)
        {
            // 999 is returned when the Lua package is not found or the Lua calls throw, so the
            // rename prompt then shows this value.
            int result = 999;
            cybeZo.Unilua.selneRoLuaMgr luaG = cybeZo.UniluaManager.UniluaManager.GetInstance().GetStateFromPackage(m_PathluaFile);
            if (luaG == null)
            {
                Debug.LogError("not found luafile:ChangeName/ChangeName");
                return result;
            }


            try
            {

                // Pushes the global function and the two integer arguments onto the Lua stack,
                // reads the integer at stack index 1 into result, then pops one value.
                luaG.GetGlobal(m_luaFun);
                luaG.PushInteger(type);
                luaG.PushInteger(num);

                result = luaG.ToInteger(1);
                luaG.Pop(1);


            }
            catch (Exception e)
            {
                Debug.LogError(string.Format("Invoke lua {0} function {1} failed {2}", m_PathluaFile, m_luaFun, e.ToString()));

            }
            return result;

        }
        #endregion

        #region 新手教学
        void addNewTeachEvent()
        {
            NewComerSystem.GetInstance().AddEventListener(NewComerSystem.NewComerTeachEventType.onlyClickNationalButton, getNationalButton);
            NewComerSystem.GetInstance().AddEventListener(NewComerSystem.NewComerTeachEventType.onlyClickNationalCloneButton, clickNationalButton);
            NewComerSystem.GetInstance().AddEventListener(NewComerSystem.NewComerTeachEventType.onlyClickModificationIconButton, getModificationIconButton);
            NewComerSystem.GetInstance().AddEventListener(NewComerSystem.NewComerTeachEventType.onlyClickModificationIconCloneButton, clickModificationIconButton);
        }

        void removeNewTeachEvent()
        {
            NewComerSystem.GetInstance().RemoveEventListener(NewComerSystem.NewComerTeachEventType.onlyClickNationalButton, getNationalButton);
            NewComerSystem.GetInstance().RemoveEventListener(NewComerSystem.NewComerTeachEventType.onlyClickNationalCloneButton, clickNationalButton);
            NewComerSystem.GetInstance().RemoveEventListener(NewComerSystem.NewComerTeachEventType.onlyClickModificationIconButton, getModificationIconButton);
            NewComerSystem.GetInstance().RemoveEventListener(NewComerSystem.NewComerTeachEventType.onlyClickModificationIconCloneButton, clickModificationIconButton);
        }

        /// <summary>
        /// 克隆修改头像按钮响应
        /// </summary>
        /// <param name="obj"></param>
        void clickModificationIconButton(object obj)
        {
            // Second half of the tutorial step: moves obj back under the parent recorded by
            // getModificationIconButton, then turns it off and on so its enable logic reruns after
            // the move.
            NewComerTeachPanel newComerTeachPanel = UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
            (obj as GameObject).transform.parent = newComerTeachPanel.TargetButtonSourceParent;
            (obj as GameObject).SetActive(false);
            (obj as GameObject).SetActive(true);
            // Clears the teach panel's target so the next step starts with no borrowed button,
            // then runs the normal click handler and marks the step done.
            newComerTeachPanel.TargetButton = null;
            newComerTeachPanel.TargetButtonSourceParent = null;
            _OnClickModifyInfo(obj as GameObject);
            NewComerSystem.GetInstance().CurStepIsFinsh = true;
        }

        /// <summary>
        /// 获取修改头像按钮
        /// </summary>
        /// <param name="obj"></param>
        void getModificationIconButton(object obj)
        {
            NewComerTeachPanel newComerTeachPanel = UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
            // First half of the tutorial step: records the head icon's real parent in the teach
            // panel and reparents the icon under obj so the tutorial can highlight it; the
            // matching click handler restores it.
            newComerTeachPanel.TargetButtonSourceParent = _texIcon.transform.parent;
            _texIcon.transform.parent = (obj as GameObject).transform;
            newComerTeachPanel.TargetButton = _texIcon.gameObject;
        }

        /// <summary>
        /// 获取国籍按钮
        /// </summary>
        /// <param name="obj"></param>
        void getNationalButton(object obj)
        {
            NewComerTeachPanel newComerTeachPanel = UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
            // Same borrowing pattern as getModificationIconButton, applied to the country icon; it
            // needs _lbCountryIcon, which is cached in _InitComponent.
            newComerTeachPanel.TargetButtonSourceParent = _lbCountryIcon.transform.parent;
            _lbCountryIcon.transform.parent = (obj as GameObject).transform;
            newComerTeachPanel.TargetButton = _lbCountryIcon.gameObject;
        }

        /// <summary>
        /// 克隆国籍按钮响应
        /// </summary>
        /// <param name="obj"></param>
        void clickNationalButton(object obj)
        {
            // Restores the borrowed country icon under the recorded parent and refreshes it by
            // toggling its active state before the step is marked done.
            NewComerTeachPanel newComerTeachPanel = UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
            (obj as GameObject).transform.parent = newComerTeachPanel.TargetButtonSourceParent;
            (obj as GameObject).SetActive(false);
            (obj as GameObject).SetActive(true);
            newComerTeachPanel.TargetButton = null;
            newComerTeachPanel.TargetButtonSourceParent = null;
            _OnClickChangeCountry(obj as GameObject);
            NewComerSystem.GetInstance().CurStepIsFinsh = true;
        }

        #endregion

        /// <summary>
        /// Set by _Init after the first Show so widget lookup and listener registration happen only
        /// once.
        /// </summary>
        bool _bInit = false;

        private UITexture _headFrame = null;
        private GameObject _headFrameEffectRoot = null;

        UITexture _texIcon;                         // 头像
        UILabel _lbCharName;                        // 角色名称
        UILabel _lbHonor;                           // 勋章积分
        UISlider _sliderHonor;                      // 勋章积分进度条
        UILabel _lbHonorTitle;                      // 称号
        UISprite _lbCountryIcon;                    // 国家
        UILabel _lbTotalTimes;                      // 游戏局数
        UILabel _lbWinTimes;                        // 胜利局数
        UILabel _lbWinRate;                         // 胜利率
        UILabel _lbKillHeroNum;                     // 击杀英雄总数
        UILabel _lbKillSoldierNum;                  // 击杀小兵总数
        UILabel _lbGameTime;                        // 游戏时间

        Transform _UsualHeroTransRoot;              // 经常玩的英雄 容器
        GameObject _UsualHeroItem;                  // 经常玩的英雄 prefab

        GameObject _objNoHeroWarn;                  // 没有数据警告

        GameObject _objChangeName;                  // 修改名称

        GameObject backButton;                      //返回按钮

        private UILabel _heroCount;                     // 拥有英雄个数
        private UILabel _skinCount;                     // 拥有皮肤个数             
        private UILabel _weaponCount;               // 拥有武器个数
        /// <summary>
        /// 本人荣誉信息,包括4种模式勋章信息
        /// </summary>
        private PlayerHonorData m_HonorData;

        /// <summary>
        /// 本角色数据类 存放本人角色的战斗数据信息
        /// </summary>
        private CharBattleInfo m_BattleInfo;


        /// <summary>
        /// These four are looked up lazily in initScript on every Show and kept once found.
        /// </summary>
        private NewCharInfoPanel m_newCharInfoPanel;//经常使用的英雄面板
        private CharInfoHonorButton m_honorButton;//个人按钮
        private CharInfoHonorButton m_3v3Button;//三对三按钮
        private CharInfoHonorButton m_5v5Button;//五对五按钮
        private Animation mAnimation;
    }
}
