/*
 * Shows one hero in the draggable hero list of the ban-and-pick screen and keeps its look in sync
 * with the shared ban/select model. UpdateItemInfo binds the item to a hero id, loads its picture
 * and sets the banned mark and the gray tint from current model data. Events from the UI logic
 * manager and the ban and select operator managers then keep the pick highlight, ban mark and gray
 * tint current. A click sends the bound hero id to the ban or the pick flow, depending on the
 * global phase. Global listeners live from Awake to OnDestroy, while the listener on the local
 * player's own pick lives from OnEnable to OnDisable.
 */
namespace selneRo.Project.UIScript
{
    using System;
    using UnityEngine;
    using UnityEngine.Events;
    using selneRo.GameLogic.GameHallLogic.SelectHero;
    using selneRo.GameLogic.UILogic;
    using selneRo.Project.Assets.Scripts.UIDataManager;
    using galvaTra.Audio;
    using cybeZo;

    public class BanSelHeroItem : DragPanelItem
    {
        //传值和UI界面赋值
        public UITexture texHeroIcon;
        public GameObject objSelectHighlight;
        public GameObject objBannedIcon;

        private int mCurHeroId = 0;

        /// <summary>
        /// Each channel is 100/255, about 0.39, and alpha stays 1, so only the brightness drops.
        /// </summary>
        private static Color GRAY_COLOR = new Color(100f / 255f, 100f / 255f, 100f / 255f);


        //////////////////////////////////////////////////////////////////////////

        ///begin 注册事件
        private void Awake()
        {
            // When an XDataBanSelHeroItem sits on the same object, its enabled flag and UI
            // references replace the serialized fields here.
            XDataBanSelHeroItem data = GetComponent<XDataBanSelHeroItem>();
            if (data != null)
            {
                enabled = data.enabled;
                texHeroIcon = data.texHeroIcon;
                objSelectHighlight = data.objSelectHighlight;
                objBannedIcon = data.objBannedIcon;
            }
            // Listeners are added once here and removed only in OnDestroy, so a disabled item
            // still tracks bans and operator changes.
            InitEvent();
        }

        private void InitEvent()
        {
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.SelectHeroEvent_SelfSelectBanHero, _OnNotifySelfSelectBanHero);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.SelectHeroEvent_BannedHero, _OnNotifyBannedHero);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.SelectHeroEvent_OtherPlayersSelectHero, _OnNotifyOthersSelectHero);

            BanSelHeroModel modelInstance = TSingleton<BanSelHeroModel>.GetInstance();
            modelInstance.GetBanOpMgr().AddCurOperatorListener(_OnBanOperatorChanged);
            modelInstance.GetSelOpMgr().AddOperatorsListener(_OnSelectOperatorChanged);

        }

        private void RemoveEvent()
        {
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.SelectHeroEvent_SelfSelectBanHero, _OnNotifySelfSelectBanHero);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.SelectHeroEvent_BannedHero, _OnNotifyBannedHero);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.SelectHeroEvent_OtherPlayersSelectHero, _OnNotifyOthersSelectHero);

            BanSelHeroModel modelInstance = TSingleton<BanSelHeroModel>.GetInstance();
            modelInstance.GetBanOpMgr().RemoveCurOperatorListener(_OnBanOperatorChanged);
            modelInstance.GetSelOpMgr().RemoveOperatorsListener(_OnSelectOperatorChanged);
        }

        void OnEnable()
        {
            // The local player's pick is watched only while the item is active; OnDisable removes
            // the same listener.
            BanPlayerInfo selfInfo = TSingleton<BanSelHeroModel>.GetInstance().GetSelectInfo().GetSelfInfo();
            if (null != selfInfo)
                selfInfo.AddSelectHeroIDListener(_OnNotifySelfSelectHero);
        }

        void OnDisable()
        {
            BanPlayerInfo selfInfo = TSingleton<BanSelHeroModel>.GetInstance().GetSelectInfo().GetSelfInfo();
            if (null != selfInfo)
                selfInfo.RemoveSelectHeroIDListener(_OnNotifySelfSelectHero);
        }

        void OnDestroy()
        {
            RemoveEvent();
        }

        ///end 注册事件

        public override string GetItemType()
        {
            return "BanSelHeroItem";
        }
        /// <summary>
        /// A value that Convert.ToInt32 cannot handle is logged and the item keeps its previous
        /// hero id; a null value gives 0.
        /// </summary>
        public override void UpdateItemInfo(object data)
        {
            int id = 0;
            try
            {
                id = Convert.ToInt32(data);
            }
            catch (Exception e)
            {
                print("UpdateItemInfo error :" + e);
                return;
            }

            // An id of 0 or below is never highlighted or grayed, because OnSelfSelect and the
            // gray check both require a positive id.
            mCurHeroId = id;

            HeroPictureManager.Instance.GetHeroHeadTexture2(id, (Texture2D tex) =>
            {
                if (null != texHeroIcon)
                {
                    texHeroIcon.mainTexture = tex;
                }
            });


            // The banned mark is recomputed from the model, so a reused item does not keep the
            // mark of its previous hero.
            var bannedInfo = TSingleton<BanSelHeroModel>.GetInstance().GetBanOpMgr().GetBannedInfo();
            bool baned = bannedInfo.IsBannedHero(id);
            SetBanIcon(baned);

            // Gray is recomputed here from the current picks of other players, like the ban mark.
            _OnNotifyOthersSelectHero(null);
        }

        void OnClick()
        {
            // Outside the ban and select phases a click does nothing.
            if (TSingleton<BanSelHeroModel>.GetInstance().GetStateMgr().CurrentGlobalState == BanGlobalState.InBan)
            {
                TSingleton<BanSelHeroSystem>.GetInstance().BanSelection.SelectHero(mCurHeroId);
            }
            else if (TSingleton<BanSelHeroModel>.GetInstance().GetStateMgr().CurrentGlobalState == BanGlobalState.InSelect)
            {
                TSingleton<BanSelHeroSystem>.GetInstance().HeroSelection.SelectHero(mCurHeroId);
            }
        }

        private void _OnNotifySelfSelectBanHero(object data)
        {
            int id = 0;
            try
            {
                id = Convert.ToInt32(data);
            }
            catch (Exception e)
            {
                print("_OnNotifySelfSelectBanHero error :" + e);
                return;
            }

            OnSelfSelect(id);
        }

        private void _OnNotifySelfSelectHero(int cur, int last)
        {
            int id = cur;
            OnSelfSelect(id);
        }

        /// <summary>
        /// Every item receives the ban event; only the one showing the banned hero marks itself and
        /// plays the ban sound, stopping any sound already playing first.
        /// </summary>
        private void _OnNotifyBannedHero(object data)
        {
            int id = 0;
            try
            {
                id = Convert.ToInt32(data);
            }
            catch (Exception e)
            {
                print("_OnNotifyBannedHero error :" + e);
                return;
            }

            if (mCurHeroId == id)
            {
                SetBanIcon(true);
                TSingleton<AudioController>.GetInstance().StopAudioSound();
                TSingleton<AudioController>.GetInstance().PlayAudio(5011);
            }
        }

        private void _OnNotifyOthersSelectHero(object data)
        {
            // The tint is set from the model's current picks whatever the event data, so gray
            // shows only when another player has picked this hero.
            if (mCurHeroId > 0 && TSingleton<BanSelHeroModel>.GetInstance().GetSelectInfo().IsOthersSelectHero(mCurHeroId))
            {
                ShowItemGray(true);
            }
            else
            {
                ShowItemGray(false);
            }
        }

        /// <summary>
        /// Any operator change, in either phase, clears the pick highlight by passing id 0, which
        /// never matches.
        /// </summary>
        private void _OnBanOperatorChanged(int cur, int last)
        {
            OnSelfSelect(0);
        }

        private void _OnSelectOperatorChanged()
        {
            OnSelfSelect(0);
        }


        /// <summary>
        /// The highlight shows only when this item's positive hero id equals the chosen id; e.g.
        /// item 7 with choice 7 lights up, and choice 0 clears it.
        /// </summary>
        private void OnSelfSelect(int heroRoleID)
        {
            bool selected = false;
            if (mCurHeroId > 0)
            {
                if (mCurHeroId == heroRoleID)
                {
                    selected = true;
                }
            }

            if (objSelectHighlight)
            {
                objSelectHighlight.SetActive(selected);
            }
        }

        private void SetBanIcon(bool banned)
        {
            if (objBannedIcon)
            {
                objBannedIcon.SetActive(banned);
            }
        }

        private void ShowItemGray(bool gray)
        {        
            if (texHeroIcon)
            {
                texHeroIcon.color = gray ? GRAY_COLOR : Color.white;
            }
        }
    }
}
