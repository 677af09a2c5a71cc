/*
 * Displays a hero's details when that hero is picked in the attached HeroListPanel. The name, role
 * type, description and four skill icons are filled from the dynamic character data and skill data
 * singletons. Start takes the list panel from an XDataCharInfoHeroPanel when one is present, then
 * _Init looks up child widgets by path, wires the click handlers and subscribes to user-data and
 * hero-click events. Show plays the enter animation and runs _InitWhenShow, which refreshes the
 * currency labels and the list and selects the first hero. Hide plays the exit animation and
 * defers the real hide until the clip's length has passed.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;
    using System;
    using System.Collections;
    using cybeZo;
    using selneRo.Project.Assets.Scripts.GameStates;
    using selneRo.Project.Assets.Scripts.DataManager.Char;
    using selneRo.Project.Assets.Scripts.DataManager.Stroe;
    using selneRo.Project.Assets.Scripts.DataManager;
    using selneRo.Project.Assets.Scripts.UIDataManager;
    using selneRo.DataManager.HonorData;
    using selneRo.Project.Helper;
    using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
    using System.Collections.Generic;
    using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;
    using evvaRa.Charactor;
    using evvaRa.Skill;

    public class CharInfoHeroPanel : NGUIBasePanel
    {

        /// <summary>
        /// Comes from the inspector or is replaced in Start from the XData component; its
        /// ClickHeroItem event drives every hero selection on this board.
        /// </summary>
        [SerializeField]
        HeroListPanel heroListPanel = null;

        #region Board

        private UILabel _lbHeroName;
        private UILabel _lbHeroType;
        private UILabel _lbHeroDesc;

        /// <summary>
        /// Slots 0 to 2 show the first three entries of skillList; the last slot (index 3) always
        /// shows the passive skill.
        /// </summary>
        private const int heroSkillNum = 4;
        private UITexture[] _spSkillIcons = new UITexture[heroSkillNum];
        /// <summary>
        /// Skill ids of the current hero, cleared and refilled on each selection; the skill icon
        /// click handler indexes it by the clicked slot number minus one.
        /// </summary>
        List<int> skillList = new List<int>();
        /// <summary>
        /// Role id of the shown hero, passed with each skill id when icon textures are requested.
        /// </summary>
        int m_heroRoleID = 0;
        int passiveSkillId = 0;
        private UILabel _lbSkillName;
        private UILabel _lbSkillDesc; 
        private UILabel _lbCostMoney;
        
        private Transform m_TransSkillDescPanel;

        //货币
        UILabel _lbOwnCoin = null;
        UILabel _lbOwnDiamond = null;

        StoreItemPriceDisplay _priceDisplay = null;
        /// <summary>
        /// Set before the board is filled, so later skill icon clicks read data for the same hero.
        /// </summary>
        public int CurrentHeroID { get; private set; }
        #endregion

        #region Public FUNC

        /// <summary>
        /// When an XData component exists, it overrides the enabled flag, and a HeroListPanel is
        /// added to its list object if none is there. The b_init flag keeps _Init from running
        /// twice.
        /// </summary>
        private void Start()
        {
            XDataCharInfoHeroPanel xData = GetComponent<XDataCharInfoHeroPanel>();
            if (xData != null)
            {
                this.enabled = xData.enabled;
                heroListPanel = xData.heroListPanel.gameObject.GetComponent<HeroListPanel>();
                if (heroListPanel == null)
                {
                    heroListPanel = xData.heroListPanel.gameObject.AddComponent<HeroListPanel>();
                }
            }
            if (!b_init)
            {
                _Init();
            }
        }
        public override void Show()
        {
            // Registers this instance for back-key handling under its instance id; Update checks
            // the same id and Hide resets it.
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), this.gameObject.name);
            //非常重要的一个设置
            StopAllCoroutines();
            // A still-running exit clip is stopped so the enter clip can start below; the enter
            // clip plays only when no clip is playing.
            if (mAnimation != null && mAnimation.IsPlaying(ExitAnimation))
            {
                mAnimation.Stop(ExitAnimation);
            }
            base.Show();
            if (mAnimation != null && !mAnimation.isPlaying)
            {
				UIAnimationHelper.Instance.PlayAnimation(mAnimation,EnterAnimation,true,1.0f);
            }
            StartCoroutine("_InitWhenShow");
        }

        /// <summary>
        /// Always returns true, including when the panel is already inactive and nothing is done.
        /// </summary>
        public override bool Hide()
        {
            ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), this.gameObject.name);
            //非常重要的一个设置
            if(gameObject.activeSelf)
            {
                // With no clip playing, the exit clip plays and _DelayHide hides after it; if
                // another clip is still running, the panel hides at once without the exit clip.
                if (!mAnimation.isPlaying)
                {
                    // Stopping the earlier _DelayHide first leaves only one pending hide.
                    StopCoroutine("_DelayHide");
                    UIAnimationHelper.Instance.PlayAnimation(mAnimation, ExitAnimation, true, 1.0f);
                    StartCoroutine("_DelayHide");
                }
                else
                {
                    base.Hide();
                }
            }
            return true;
        }
        #endregion

        #region Private FUNC
        protected override void OnDestroy()
        {
            _RemoveListener();
            base.OnDestroy();
        }

        private void Update()
        {
            // Escape acts as the back key only while this instance is registered through Show, and
            // goes straight to the home state.
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()))
            {
                if(Input.GetKeyUp(KeyCode.Escape))
                {
                    OnClickReturn(null);
                }
            }
        }
        /// <summary>
        /// 重新显示
        /// </summary>
        private IEnumerator _InitWhenShow()
        {
            // If Show comes before Start has run _Init, waiting to the end of the frame gives
            // Start the chance to find the widgets and subscribe first.
            if (!b_init)
            {
                yield return new WaitForEndOfFrame();
            }
            // Both arguments are ignored by the handler, so nulls are passed; this fills coin and
            // diamond from UserData.
            _UpdateUseInfo(null,null);
            if (heroListPanel != null)
            {
                heroListPanel.InitShow();
                heroListPanel.DelayFresh(0.2f);
            }
            // Selects the list's first hero so the board is filled on every show.
            _ShowFirstHero();
        }

        /// <summary>
        /// Widget paths are relative to this panel. Skill slots are expected as children named 1 to
        /// 4 under Center/Skill, each with a texture of the same name, and the click listener goes
        /// on that parent, so the clicked object's name is the slot number.
        /// </summary>
        void _Init()
        {
            Transform tr = transform;

            //右上角标签
            _lbHeroName = this.GetComponent<UILabel>("Center/HeroName");
            _lbHeroType = this.GetComponent<UILabel>("Center/HeroType");
            _lbHeroDesc = this.GetComponent<UILabel>("Center/HeroDescRoot/HeroDesc");

            _lbOwnDiamond = this.GetComponent<UILabel>("TopRight/Label_Diamond");
            _lbOwnCoin = this.GetComponent<UILabel>("TopRight/Label_Coin");

            _lbSkillName = this.GetComponent<UILabel>("Center/Skill/SkillName");
            _lbSkillDesc = this.GetComponent<UILabel>("Center/Skill/SkillDesc/SkillDescPanel/Root/SkillDesc");
      
            Transform trReturn = tr.Find("Right/Button_Return");
            if (trReturn)
            {
                UIEventListener.Get(trReturn.gameObject).onClick = OnClickReturn;
            }
            // skill icons init
            for (int i = 1; i <= heroSkillNum; i++)
            {
                // For example, i = 2 gives the path "Center/Skill/2/2", stored at index 1.
                _spSkillIcons[i - 1] = this.GetComponent<UITexture>("Center/Skill/" + i + "/" + i);
                GameObject goIcon = _spSkillIcons[i - 1].cachedTransform.parent.gameObject;
                if (goIcon != null)
                {
                    UIEventListener.Get(goIcon).onClick = _OnClickSkillIcon;
                }
            }
            _DefaultSkillIconColor();
            // skill desc
            m_TransSkillDescPanel = tr.Find("Center/Skill/SkillDesc/SkillDescPanel");

            mAnimation = this.animation;

            // Subscriptions made here are undone in _RemoveListener from OnDestroy.
            _InitListener();

            // Set last, after widgets and listeners exist, so Start and _InitWhenShow see a
            // complete setup.
            b_init = true;
        }
        private void _InitListener()
        {
            // Coin and diamond labels are refreshed whenever UserData raises this event.
            TSingleton<UserData>.GetInstance().AddEventListener("USER_DATA_UPDATECHARINFO", _UpdateUseInfo);
            if (heroListPanel != null)
            {
                heroListPanel.ClickHeroItem += _ClickHeroItem;
            }
        }

        /// <summary>
        /// Called from OnDestroy so the UserData singleton and the list panel stop calling into a
        /// destroyed panel.
        /// </summary>
        private void _RemoveListener()
        {
            TSingleton<UserData>.GetInstance().RemoveEventListener("USER_DATA_UPDATECHARINFO", _UpdateUseInfo);
            if (heroListPanel != null)
            {
                heroListPanel.ClickHeroItem -= _ClickHeroItem;
            }
        }

        /// <summary>
        /// 等待播放动画，再隐藏
        /// </summary>
        private IEnumerator _DelayHide()
        {
            if (mAnimation != null)
            {
                // Waits the exit clip's full length before the real hide; without an Animation
                // component the panel hides at once.
                float waitTime = mAnimation[ExitAnimation].length;
                yield return new WaitForSeconds(waitTime);
            }
            base.Hide();
            yield break;
        }

        private void _UpdateUseInfo(object sender, System.EventArgs param)
        {
            if (_lbOwnCoin != null)
            {
                _lbOwnCoin.text = string.Format("{0}", TSingleton<UserData>.GetInstance().charGold);
            }
            if (_lbOwnDiamond != null)
            {
                _lbOwnDiamond.text = string.Format("{0}", TSingleton<UserData>.GetInstance().charCredit);
            }
        }

        private void _ShowFirstHero()
        {
            if (heroListPanel != null)
            {
                heroListPanel.ClickFristHeroItem();
            }
        }

        /// <summary>
        /// The text animation plays only when no clip is playing, so it never cuts off the enter or
        /// exit clip.
        /// </summary>
        private void _ClickHeroItem(int heroId)
        {
            CurrentHeroID = heroId;
            _ShowHeroInfo(CurrentHeroID);
            if (!mAnimation.isPlaying)
            {
                UIAnimationHelper.Instance.PlayAnimation(mAnimation, textAnim, true, 1.0f);
            }
        }

        private void _ShowHeroInfo(int iItemID)
        {
            //根据产品ID获取英雄ID
            if (iItemID == -1)
            {
                // An id of -1 means nothing is selected, and an id with no character data leaves
                // the board as it was.
                return;
            }
            int iCurrHeroID = iItemID;
            DynamicCharactorData currHeroInfo = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(iCurrHeroID);
            if (currHeroInfo == null)
            {
                return;
            }
           
            //可以使用英雄列表里面，设置当前商品信息
            if (_objCurHeroIcon != null)
            {
                CharHeroItem _item = _objCurHeroIcon.GetComponent<CharHeroItem>();
                _item.OnSelectFrist();
    
                // price
                if (iItemID == _item.StoreHeroItem.ItemID)
                {
                    _priceDisplay.ShowPriceInfo(m_currentItem.Beloning, m_currentItem.ItemID);
                }
            }
            // cost money
            if (_lbCostMoney != null && m_currentItem != null)
            {
                _lbCostMoney.text = string.Format("{0}", m_currentItem.Price_1);
            }
            // name
            if (_lbHeroName != null)
            {
                _lbHeroName.text = currHeroInfo.Name;
            }
            if (_lbHeroType != null)
            {
                // RoleKeyType values 1 to 5 map to string ids 286 to 290, so 3 shows string 288;
                // any other value leaves the previous type text in place.
                int key = (int)currHeroInfo.RoleKeyType;
                switch (key)
                {
                    case 1:
                        _lbHeroType.text = UIHelper.getString(286);
                        break;
                    case 2:
                        _lbHeroType.text = UIHelper.getString(287);
                        break;
                    case 3:
                        _lbHeroType.text = UIHelper.getString(288);
                        break;
                    case 4:
                        _lbHeroType.text = UIHelper.getString(289);
                        break;
                    case 5:
                        _lbHeroType.text = UIHelper.getString(290);
                        break;
                    default:
                        break;
                }
            }
            // desc
            if (_lbHeroDesc != null)
            {
                _lbHeroDesc.text = currHeroInfo.Description;
            }
     
            skillList.Clear();
            // The filter passed in returns true for every value, and the hero data fills skillList
            // through it.
            currHeroInfo.GetKeyExtraDataByFun((int value) => {
                return true;
            }, skillList);

            // One skill id without a model, looked up with -1 as the second argument, is enough to
            // load the hero's skill data once and stop the loop.
            for (int i = 0; i < skillList.Count; i++)
            {
                if (null == TSingleton<SkillDataManager>.GetInstance().GetSkillModel(skillList[i], -1))
                {
                    TSingleton<SkillDataManager>.GetInstance().LoadSkillData(iCurrHeroID);
                    break;
                }
            }

            // Stored before showSkillIcons, which reads both fields.
            m_heroRoleID = currHeroInfo.RoleID;
            passiveSkillId = currHeroInfo.PositiveSkill;
            // reset
            showSkillIcons();

            if (m_TransSkillDescPanel != null)
            {
                // DontRequireReceiver avoids an error when nothing on the panel handles
                // ResetPosition.
                m_TransSkillDescPanel.SendMessage("ResetPosition", SendMessageOptions.DontRequireReceiver);
            }
            // Resets the highlight to slot 0 so it matches the first skill's text shown below.
            _DefaultSkillIconColor();
            SkillModel skillModel = TSingleton<SkillDataManager>.GetInstance().GetSkillModel(skillList[0], iCurrHeroID);
            if (skillModel != null)
            {
                string str;
                if (_lbSkillDesc != null)
                {
                    str = skillModel.Desc;
                    // Turns literal backslash-n pairs from the data into real line breaks, so
                    // "a\\nb" shows as two lines.
                    _lbSkillDesc.text = str.Replace("\\n", "\n");

                }
                if (_lbSkillName != null)
                {
                    _lbSkillName.text = skillModel.Name;
                }
            }

            // The timed-item display is filled only when that component sits on this panel.
            TimeLimitItemDisplay timeDisplay = GetComponent<TimeLimitItemDisplay>();
            if (timeDisplay)
            {
                timeDisplay.ShowItemTime(StoreItem.BelongingType.Hero, iItemID);
            }

        }

        //返回是否拥有
        private bool _CheckIsOwn(StoreItem item)
        {
            // True when the user's usable hero list holds an entry whose hero_id equals the item's
            // ItemID.
            CharHeroData _isOwn = TSingleton<UserData>.GetInstance().CanUseHeroList.Find((CharHeroData find) => { return find.hero_id == item.ItemID; });
            if (_isOwn != null)
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Textures arrive through callbacks, possibly after this returns, and each callback writes
        /// only its own slot. Slots at or past skillList.Count keep their earlier texture, while
        /// the last slot is always requested with passiveSkillId.
        /// </summary>
        private void showSkillIcons()
        {
            if (skillList.Count > 0)
            {
                HeroPictureManager.Instance.GetSkillIconTexture(m_heroRoleID, skillList[0], delegate(Texture2D tex)
                {
                    if (_spSkillIcons[0] != null)
                    {
                        _spSkillIcons[0].mainTexture = tex;
                    }
                });
            }
            if (skillList.Count > 1)
            {
                HeroPictureManager.Instance.GetSkillIconTexture(m_heroRoleID, skillList[1], delegate(Texture2D tex)
                {
                    if (_spSkillIcons[1] != null)
                    {
                        _spSkillIcons[1].mainTexture = tex;
                    }
                });
            }
            if (skillList.Count > 2)
            {
                HeroPictureManager.Instance.GetSkillIconTexture(m_heroRoleID, skillList[2], delegate(Texture2D tex)
                {
                    if (_spSkillIcons[2] != null)
                    {
                        _spSkillIcons[2].mainTexture = tex;
                    }
                });
            }
            // 被动技能
            {
                HeroPictureManager.Instance.GetSkillIconTexture(m_heroRoleID, passiveSkillId, delegate(Texture2D tex)
                {
                    if (_spSkillIcons[heroSkillNum - 1] != null)
                    {
                        _spSkillIcons[heroSkillNum - 1].mainTexture = tex;
                    }
                });
            }
            
        }
        #endregion

        #region 点击事件
        void _OnClickSkillIcon(GameObject go)
        {
            Debug.Log("click skill icon");
            if (!mAnimation.isPlaying)
            {
                UIAnimationHelper.Instance.PlayAnimation(mAnimation, skillAnim, true, 1.0f);
            }
            // go is the slot's parent object, named 1 to 4. Slot 4 equals heroSkillNum and shows
            // the passive skill; any other slot n shows skillList[n - 1], so slot 2 reads
            // skillList[1].
            int id = int.Parse(go.name);
            var itemModel = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(CurrentHeroID);
            SkillModel skillModel = null;
            if (itemModel == null)
            {
                return;
            }
            if (id == heroSkillNum)
            {
                int skillID = itemModel.PositiveSkill;
                skillModel = TSingleton<SkillDataManager>.GetInstance().GetSkillModel(skillID, itemModel.RoleID);
            }
            else
            {
                skillModel = TSingleton<SkillDataManager>.GetInstance().GetSkillModel(skillList[id - 1], itemModel.RoleID);
            }
            UpdateSkillDesc(skillModel);

            _ModifySkillIconColor(go);
        }

        /// <summary>
        /// Resets the description scroll, then writes the skill's text, with escaped line breaks
        /// expanded, and its name.
        /// </summary>
        private void UpdateSkillDesc(SkillModel skillModel)
        {
            if (m_TransSkillDescPanel != null)
            {
                m_TransSkillDescPanel.SendMessage("ResetPosition", SendMessageOptions.DontRequireReceiver);
            }
            //desc
            if (_lbSkillDesc != null)
            {
                string str = skillModel.Desc;
                _lbSkillDesc.text = str.Replace("\\n", "\n");
            }
            if (_lbSkillName != null)
            {
                _lbSkillName.text = skillModel.Name;
            }
        }

        /// <summary>
        /// Only slot 0 is shown in color; the Light children are not changed here.
        /// </summary>
        private void _DefaultSkillIconColor()
        {
            for (int i = 0; i < heroSkillNum; i++)
            {
                if (_spSkillIcons[i] != null)
                {
                    if (i == 0)
                    {
                        _spSkillIcons[i].Gray = false;
                    }
                    else
                    {
                        _spSkillIcons[i].Gray = true;
                    }
                }
            }
        }

        /// <summary>
        /// Each slot's parent must have a child named Light. The clicked slot is shown in color
        /// with its light on, and every other slot is grayed with its light off.
        /// </summary>
        private void _ModifySkillIconColor(GameObject go)
        {
            for (int i = 0; i < heroSkillNum; i++)
            {
                if (_spSkillIcons[i] != null)
                {
                    GameObject parent = _spSkillIcons[i].cachedTransform.parent.gameObject;
                    GameObject light = parent.transform.Find("Light").gameObject;
                    if (parent == go)
                    {
                        _spSkillIcons[i].Gray = false;
                        light.SetActive(true);
                    }
                    else
                    {
                        _spSkillIcons[i].Gray = true;
                        light.SetActive(false);
                    }
                }
            }
        }

        void _OnClickBuyButton(GameObject go)
        {
            //请求购买
            if (m_currentItem != null)
            {
                // Opens the purchase panel for the current store item, and only when one is set.
                StoreMenuPanel.CallBuyItemPanel(m_currentItem.Beloning, m_currentItem.ItemID, m_currentItem.ID);
            }
        }

        /// <summary>
        /// on click return
        /// </summary>
        void OnClickReturn(GameObject go)
        {
            // Shared by the return button and the Escape key; go is unused, so Update passes null.
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Home);
        }

        #endregion
        #region PROPERTY

        /// <summary>
        /// Set at the end of _Init; Start and _InitWhenShow read it.
        /// </summary>
        bool b_init = false;
        

        #endregion

        #region 界面数据

        private StoreItem m_currentItem;

        #endregion
        private GameObject _objCurHeroIcon;
        Animation mAnimation;
        /// <summary>
        /// Clip names looked up on mAnimation; each must exist in the panel's Animation component.
        /// </summary>
        private String EnterAnimation = "Heroruchang";
        private String ExitAnimation = "Herotuichang";
        private String textAnim = "HeroTextAnimation";
        private String skillAnim = "HeroSkillAnimation";
    }
}
