/*
 * Shows one store hero's details, attribute values with the gain at the next level, the player's
 * currency counts, and two buttons that request a level-up paid in tickets or hero stones. Awake
 * resolves the child widgets through InitComponent, subscribes to level, attribute, max-attribute
 * and hero-id events on StoreHeroLevelInfoManager and to gold and ticket changes on UserData, and
 * fills the per-attribute caches. OnDestroy removes every one of those subscriptions. Show passes
 * a hero id to the manager. OnHeroIDChanged stores the id that the buttons and the next-level
 * preview use. The preview subtracts the cached current values from the level table's values.
 */
using System.Collections.Generic;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.Prop.GameProp.AttributeShow;
using selneRo.DataManager.Stroe.HeroLevelAttributeData;
using selneRo.GameLogic.Store.StoreHeroLevelMgr;
using evvaRa.Charactor;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;

namespace selneRo.Project.UIScript
{
    public class StoreHeroLevelUpPanel : NGUIBasePanel
    {
        #region 名字作用
        UISprite _heroIcon;
        UILabel _heroName;
        UILabel _heroDesc;
        UILabel _heroLevel;
        UILabel _heroLevel1;
        /// <summary>
        /// Level last reported by OnHeroLevelChanged. OnHeroIDChanged previews level _iCurLevel +
        /// 1, so before any level event it previews level 1.
        /// </summary>
        int _iCurLevel = 0;
        UILabel _heroGoldCount;
        UILabel _heroTicketCount;
        UILabel _heroStoneCount;
        UITexture _heroPicture;
        UILabel _ticketConsume;
        UILabel _stoneConsume;
        UILabel _lbBattleValue;

        /// <summary>
        /// Hex color put inside NGUI's "[...]" markup in _UpdateNextLevel to tint the gain; "[-]"
        /// closes the tint.
        /// </summary>
        public string attrColor = "00ff00";

        public string strLv = "Lv:";
        /// <summary>
        /// These localized prefixes are looked up once, when the panel instance is constructed.
        /// </summary>
        public string strGold = UIHelper.getString(365);
        public string strCredit = UIHelper.getString(366);
        public string strHeroStone = UIHelper.getString(367);
        #endregion

        /// <summary>
        /// Written only by OnHeroIDChanged. Until then it stays 0, and both level-up buttons send
        /// 0.
        /// </summary>
        int _curHeroTemplId;
        /// <summary>
        /// Keys are added only in Awake, one per display type. OnAttributeChanged updates existing
        /// keys only, and _UpdateNextLevel reads it with the indexer, so each display type must be
        /// present.
        /// </summary>
        Dictionary<CharactorDataDefine.EACTORDATA, int> _curAttrValue = new Dictionary<CharactorDataDefine.EACTORDATA, int>();
        /// <summary>
        /// Per-type maximum, seeded in Awake and overwritten by OnAttributeLimitChanged for known
        /// types.
        /// </summary>
        Dictionary<CharactorDataDefine.EACTORDATA, int> _curAttrValueLimit = new Dictionary<CharactorDataDefine.EACTORDATA, int>();
        Dictionary<CharactorDataDefine.EACTORDATA, UILabel> _attrLabel = new Dictionary<CharactorDataDefine.EACTORDATA, UILabel>();
        Dictionary<CharactorDataDefine.EACTORDATA, UILabel> _attrPercentLabel = new Dictionary<CharactorDataDefine.EACTORDATA, UILabel>();
        Dictionary<CharactorDataDefine.EACTORDATA, UISlider> _attrProgress = new Dictionary<CharactorDataDefine.EACTORDATA, UISlider>();
        Dictionary<CharactorDataDefine.EACTORDATA, string> _attrShowName = new Dictionary<CharactorDataDefine.EACTORDATA, string>();
        Dictionary<CharactorDataDefine.EACTORDATA, UISprite> _attrShowIcon = new Dictionary<CharactorDataDefine.EACTORDATA, UISprite>();

        public List<CharactorDataDefine.EACTORDATA> _heroPowerAttrList = new List<CharactorDataDefine.EACTORDATA>();

        public StoreHeroLevelUpPanel():base()
        {
        }

        #region 接口
        /// <summary>
        /// base.Show runs before the hero id is handed to the manager. The stone label is then set
        /// by hand because no UserData listener covers hero stones.
        /// </summary>
        public void Show(int heroTemplId)
        {
            base.Show();
            StoreHeroLevelInfoManager.GetInstance().ChangeSelectHeroID(heroTemplId);

            _OnUserStoneChanged(StoreHeroLevelInfoManager.GetInstance().GetHeroStoneCount());
        }

        #endregion

        /// <summary>
        /// Looks up child widgets by fixed hierarchy paths. Attribute slots are numbered from 1, so
        /// DisplayTypes[0] maps to Attr1; with three types, Attr1 to Attr3 are used. A type that
        /// appears twice in DisplayTypes makes Dictionary.Add throw.
        /// </summary>
        private void InitComponent()
        {
            Transform show = transform;

            _heroIcon = GetComponent<UISprite>("ComPanel/BaseInfo/Icon");
            _heroName = GetComponent<UILabel>("ComPanel/BaseInfo/Name");
            _heroDesc = GetComponent<UILabel>("ComPanel/BaseInfo/Description");
            _heroLevel = GetComponent<UILabel>("ComPanel/BaseInfo/HeroLevel");
            _heroLevel1 = GetComponent<UILabel>("ComPanel/BaseInfo/HeroLevel1");
            _heroGoldCount = GetComponent<UILabel>("ComPanel/BaseInfo/1-GoldCount");
            _heroTicketCount = GetComponent<UILabel>("ComPanel/BaseInfo/2-TicketCount");
            _heroStoneCount = GetComponent<UILabel>("ComPanel/BaseInfo/3-StoneCount");
            _heroPicture = GetComponent<UITexture>("HeroPicPanel/HeroPicture");
            _ticketConsume = GetComponent<UILabel>("ComPanel/Consume/Ticket");
            _stoneConsume = GetComponent<UILabel>("ComPanel/Consume/Stone");
            _lbBattleValue = GetComponent<UILabel>("ComPanel/BaseInfo/Battle_V");
            
            // Only the handlers are registered here. No gold or ticket value is written to the
            // labels at this point.
            UserData.GetInstance().AddUserPropertyListener(UserData.USERDATETYPE.GOLD, _OnUserGoldChanged);
            UserData.GetInstance().AddUserPropertyListener(UserData.USERDATETYPE.TICKET, _OnUserCreditChanged);
            for (int i = 1; i <= StoreHeroLevelInfoManager.GetInstance().DisplayTypes.Count; i++)
            {
                CharactorDataDefine.EACTORDATA type = StoreHeroLevelInfoManager.GetInstance().DisplayTypes[i - 1];
                UILabel attrlabel = GetComponent<UILabel>(string.Format("ComPanel/AttributeInfo/Attributes/Attr{0}/AttrValue", i));
                _attrLabel.Add(type, attrlabel);
                UISprite attrsprite = GetComponent<UISprite>(string.Format("ComPanel/AttributeInfo/Attributes/Attr{0}/Icon", i));
                _attrShowIcon.Add(type, attrsprite);
            }

            Transform temp;

            //关闭按钮
            temp = show.Find("ComPanel/CloseBtn");
            // A button missing from the hierarchy gets no click handler, and no error is raised.
            if (temp != null)
            {
                UIEventListener.Get(temp.gameObject).onClick = OnClickClose;
            }

            //券按钮
            temp = show.Find("ComPanel/TicketLevelUp");
            if (temp != null)
            {
                UIEventListener.Get(temp.gameObject).onClick = OnClickTicketLevelUp;
            }

            //升级按钮
            temp = show.Find("ComPanel/MaterialLevelUp");
            if (temp != null)
            {
                UIEventListener.Get(temp.gameObject).onClick = OnClickMaterialLevelUp;
            }
        }

        /// <summary>
        /// InitComponent has to run first, because the loop below writes the icons and reads the
        /// labels that it registered.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            InitComponent();

            StoreHeroLevelInfoManager.GetInstance().AddLevelChangeListener(OnHeroLevelChanged);
            StoreHeroLevelInfoManager.GetInstance().GetDisplayInfo.AddAttributeChangeListener(OnAttributeChanged);
            StoreHeroLevelInfoManager.GetInstance().GetDisplayInfo.AddMaxAttributeChangeListener(OnAttributeLimitChanged);

            // This local hides the public field of the same name, so the field is not filled here.
            IList<CharactorDataDefine.EACTORDATA> _heroPowerAttrList = StoreHeroLevelInfoManager.GetInstance().DisplayTypes;

            for (int i = 0; i < _heroPowerAttrList.Count; i++)
            {
                //获取属性图片名，中文名
                AttributeShowData data = AttributeShowManager.GetInstance().GetData((int)_heroPowerAttrList[i], galvaTra.DataComponet.AttributeModifierData.MODIFIER_MODIFY_TYPE.ADDITIONAL);
                if (data != null)
                {
                    _attrShowName.Add(_heroPowerAttrList[i], data.ChineseName);
                    // The indexer is safe only because InitComponent added an icon entry for every
                    // display type.
                    _attrShowIcon[_heroPowerAttrList[i]].spriteName = data.Icon;
                }

                int cur = StoreHeroLevelInfoManager.GetInstance().GetDisplayInfo.GetValue(_heroPowerAttrList[i]);
                int max = StoreHeroLevelInfoManager.GetInstance().GetDisplayInfo.GetMaxValue(_heroPowerAttrList[i]);

                UILabel attrlabel = null;
                _attrLabel.TryGetValue(_heroPowerAttrList[i], out attrlabel);
                if (attrlabel != null)
                {
                    // _attrShowName has an entry only when AttributeShowManager returned data for
                    // that type. A type without data would make this indexer throw.
                    attrlabel.text = string.Format("{0}:{1}", _attrShowName[_heroPowerAttrList[i]], cur);
                }
                // Fill ratio: cur 30 and max 120 give 0.25. A max of 0 gives Infinity or NaN, and
                // the check below rejects only NaN and negative values.
                float percent = cur / (float)max;

                UISlider slider = null;
                _attrProgress.TryGetValue(_heroPowerAttrList[i], out slider);
                if (slider != null && percent >= 0)
                {
                    slider.value = percent;
                }
                // Add throws on a duplicate key, so this seeding must run only once for each panel
                // instance.
                _curAttrValue.Add(_heroPowerAttrList[i], cur);
                _curAttrValueLimit.Add(_heroPowerAttrList[i], max);
            }

            // Costs are read once here. Nothing in this class refreshes them when the hero or the
            // level changes.
            int ticket = StoreHeroLevelInfoManager.GetInstance().GetCost(StoreMoneyType.TICKET);
            int stone = StoreHeroLevelInfoManager.GetInstance().GetCost(StoreMoneyType.STONE);

            if (_ticketConsume != null)
            {
                //英雄信用点
                _ticketConsume.text = "" + strCredit + ticket;
            }
            if (_stoneConsume != null)
            {
                //英雄石
                _stoneConsume.text = "" + strHeroStone + stone;
            }

            // The hero-id listener is registered last, after the value caches and the name table
            // are filled, because OnHeroIDChanged reads them.
            StoreHeroLevelInfoManager.GetInstance().AddHeroIDChangeListener(OnHeroIDChanged);
        }

        /// <summary>
        /// Removes the UserData listeners and the manager listeners added in Awake.
        /// </summary>
        protected override void OnDestroy()
        {
            UserData.GetInstance().RemoveUserPropertyListener(UserData.USERDATETYPE.GOLD, _OnUserGoldChanged);
            UserData.GetInstance().RemoveUserPropertyListener(UserData.USERDATETYPE.TICKET, _OnUserCreditChanged);
            StoreHeroLevelInfoManager.GetInstance().RemoveLevelChangeListener(OnHeroLevelChanged);
            StoreHeroLevelInfoManager.GetInstance().GetDisplayInfo.RemoveAttributeChangeListener(OnAttributeChanged);
            StoreHeroLevelInfoManager.GetInstance().GetDisplayInfo.RemoveMaxAttributeChangeListener(OnAttributeLimitChanged);
            StoreHeroLevelInfoManager.GetInstance().RemoveHeroIDChangeListener(OnHeroIDChanged);
        }

        #region 按钮处理

        private void OnClickClose(GameObject go)
        {
            Hide();
        }

        private void OnClickTicketLevelUp(GameObject go)
        {
            // Sends the id cached by the latest OnHeroIDChanged, not the argument of Show.
            StoreHeroLevelInfoManager.GetInstance().RequestLevelUp(StoreMoneyType.TICKET, _curHeroTemplId);
        }

        private void OnClickMaterialLevelUp(GameObject go)
        {
            StoreHeroLevelInfoManager.GetInstance().RequestLevelUp(StoreMoneyType.STONE, _curHeroTemplId);
        }

        #endregion

        /// <summary>
        /// Header fields are refreshed only when DynamicCharactorDataMgr knows the id. The
        /// next-level preview below runs either way, using the cached level.
        /// </summary>
        private void OnHeroIDChanged(int cur, int last)
        {
            _curHeroTemplId = cur;
            DynamicCharactorData data = DynamicCharactorDataMgr.GetInstance().GetData(cur);
            if (data != null)
            {
                if (_heroIcon != null)
                {
                    _heroIcon.spriteName = data.Icon;
                }
                if (_heroName != null)
                {
                    _heroName.text = data.Name;
                }
                if (_heroDesc != null)
                {
                    _heroDesc.text = data.Description;
                }
                if (_heroStoneCount != null)
                {
                    //英雄石
                    _heroStoneCount.text = "" + strHeroStone + StoreHeroLevelInfoManager.GetInstance().GetHeroStoneCount();
                }

                if (_lbBattleValue != null)
                {
                    _lbBattleValue.text = string.Format("{0}{1}", UIHelper.getString(359), StoreHeroLevelInfoManager.GetInstance().GetHeroBattlePower(cur));
                }

                // Loads the full-body image from Resources under res/Image/HeroBody. If that
                // returns null, the previous picture stays.
                Texture2D texture = Resources.Load("res/Image/HeroBody/" + data.Body, typeof(Texture2D)) as Texture2D;
                if (texture != null && _heroPicture != null)
                {
                    _heroPicture.mainTexture = texture;
                }
            }

            _UpdateNextLevel(_iCurLevel + 1);
        }

        /// <summary>
        /// Always updates the level text and the battle power. At max level, the "from -&gt; to"
        /// label and the gain preview keep their last text.
        /// </summary>
        private void OnHeroLevelChanged(int cur, int last)
        {
            _iCurLevel = cur;

            if (_heroLevel != null)
            {
                _heroLevel.text = strLv + cur;
            }

            int _nMaxLevel = StoreHeroLevelInfoManager.GetInstance().MaxLevel;

            //刷新战力值
            if (_lbBattleValue != null)
            {
                _lbBattleValue.text = UIHelper.getString(359)+ StoreHeroLevelInfoManager.GetInstance().GetHeroBattlePower(_curHeroTemplId);
            }

            // With MaxLevel 10, cur 9 shows "Lv:9->Lv:10" and previews level 10; cur 10 skips this
            // block.
            if (cur < _nMaxLevel)
            {                
                if (_heroLevel1 != null)
                {
                    _heroLevel1.text = string.Format("{0}{1}->{2}{3}", strLv, cur, strLv, cur + 1);
                }

                _OnUserStoneChanged(StoreHeroLevelInfoManager.GetInstance().GetHeroStoneCount());

                _UpdateNextLevel(cur + 1);
            }

        }

        /// <summary>
        /// Rewrites the label as plain "name:value", which drops the gain suffix added by
        /// _UpdateNextLevel until that method runs again. The cache is updated first, so a later
        /// preview computes its gain from this value.
        /// </summary>
        private void OnAttributeChanged(CharactorDataDefine.EACTORDATA type, int cur)
        {
            if (_curAttrValue.ContainsKey(type))
            {
                _curAttrValue[type] = cur;
            }

            UILabel attrlabel = null;

            _attrLabel.TryGetValue(type, out attrlabel);
            if (attrlabel != null)
            {
                attrlabel.text = string.Format("{0}:{1}", _attrShowName[type], cur);
            }
        }

        /// <summary>
        /// Only types seeded in Awake are updated; unknown types are ignored.
        /// </summary>
        private void OnAttributeLimitChanged(CharactorDataDefine.EACTORDATA type, int cur)
        {
            if (_curAttrValueLimit.ContainsKey(type))
            {
                _curAttrValueLimit[type] = cur;
            }
        }

        #region 资源消耗处理  金币 点券 英雄石
        /// <summary>
        /// These handlers have no null checks, so the count labels must exist once UserData raises
        /// a change.
        /// </summary>
        void _OnUserGoldChanged(int icur, int ilast)
        {
            _heroGoldCount.text = strGold + icur;
        }

        void _OnUserCreditChanged(int iCur, int iLast)
        {
            _heroTicketCount.text = strCredit + iCur;
        }

        /// <summary>
        /// Takes only the new value, because it is called directly rather than through a UserData
        /// listener.
        /// </summary>
        void _OnUserStoneChanged(int iCur)
        {
            _heroStoneCount.text = strHeroStone + iCur;
        }

        #endregion

        #region UI显示下一级属性
        /// <summary>
        /// Reads the table row for the current hero at level iNext. If the row is missing, for
        /// example past the table's end, the labels are left as they are. Each type with data gets
        /// "name:current ([color] +gain[-] )"; a cached 120 and a next value of 150 show +30. A
        /// stale cache gives a stale gain.
        /// </summary>
        void _UpdateNextLevel(int iNext)
        {
            StoreHeroLevel level = StoreHeroLevelDataManager.GetInstance().GetAttributeListByLevel(_curHeroTemplId, iNext);
            if (level != null)
            {
                for (int i = 0; i < StoreHeroLevelInfoManager.GetInstance().DisplayTypes.Count; i++)
                {
                    CharactorDataDefine.EACTORDATA type = StoreHeroLevelInfoManager.GetInstance().DisplayTypes[i];
                    StoreHeroAttributeData data = level.GetAttributeByType(type);
                    if (data != null)
                    {
                        int nextValue = data.AttributeValue;
                        UILabel attrLabel = null;
                        _attrLabel.TryGetValue(type, out attrLabel);
                        if (attrLabel != null)
                        {
                            attrLabel.text = _attrShowName[type] + ":" + _curAttrValue[type] + " ([" + attrColor + "] +" + (nextValue - _curAttrValue[type]) + "[-] )";
                        }
                    }
                }
            }
        }
        #endregion
    }
}
