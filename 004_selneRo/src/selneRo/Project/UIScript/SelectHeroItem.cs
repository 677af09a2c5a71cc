/*
 * A scrolling-list row that shows one hero's head icon and lets the player pick that hero by
 * clicking it. UpdateItemInfo binds the row to a hero role id, loads the icon asynchronously, and
 * then sets the tint from the partners' current picks. The row is highlighted when that id matches
 * the player's latest pick and greyed while a partner holds it. OnEnable and OnDisable add and
 * remove the two listeners that drive these states, so a disabled row ignores pick changes.
 */
using System;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.UIDataManager;
using cybeZo;
using selneRo.GameLogic.GameHallLogic.SelectHero;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

namespace selneRo.Project.UIScript
{
    public class SelectHeroItem : DragPanelItem
    {
        public UITexture heroIcon;

        private CommonHighLight mHighlight = null;

		/// <summary>
		/// Stays -1 until UpdateItemInfo binds a role id.
		/// </summary>
		private int _curHeroRoleId = -1;
		public int CurHeroRoleId{get{ return _curHeroRoleId;}}

        public override string GetItemType()
        {
            return "SelectHeroItem";
        }

        public override void UpdateItemInfo(object data)
        {
            int iHeroRoleId = 0;
            // Accepts anything Convert.ToInt32 handles, such as a boxed int or the string "12"; on
            // failure the row keeps its previous id and icon.
            try
            {
                iHeroRoleId = Convert.ToInt32(data);
            }
            catch (Exception exp)
            {
                UnityEngine.MonoBehaviour.print("UpdateItemInfo error :" + exp);
                return;
            }
            _curHeroRoleId = iHeroRoleId;
            // The texture arrives through a callback, so the null check covers a row whose
            // OnDestroy cleared heroIcon before the callback ran.
            HeroPictureManager.Instance.GetHeroHeadTexture2(_curHeroRoleId, (tex) =>
            {
                if (heroIcon != null)
                {
                    heroIcon.mainTexture = tex;
                }
            });
            // Reused items start white, grey when a teammate already holds the hero (his pick may come before the rows).
            ShowItemResume();
            _OnNotifyPartnerSelectHero(null);
        }

        private void Awake()
        {
            InitComponent();
        }

        private void InitComponent()
        {
            XDataSelectHeroItem selectHeroItem = base.GetComponent<XDataSelectHeroItem>();
            if (selectHeroItem != null)
            {
                // Copies the data component's enabled flag, so a disabled XDataSelectHeroItem also
                // disables this script and its click handling.
                this.enabled = selectHeroItem.enabled;
                this.heroIcon = selectHeroItem.heroIcon;
            }
            mHighlight = base.GetComponent<CommonHighLight>();
        }

        private void OnEnable()
        {
            if (mHighlight)
            {
                // The highlight is cleared on every enable and is only set again by the next
                // pick-change callback.
                mHighlight.IsSelected = false;
            }
            TSingleton<SelectHeroSystem>.GetInstance().PlayerSelectMgr.AddUserSelectHeroListener(OnSelectHeroChanged);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.UILogicEvent_PartnerSelectHero, _OnNotifyPartnerSelectHero);
        }

        private void OnDisable()
        {
            TSingleton<SelectHeroSystem>.GetInstance().PlayerSelectMgr.RemoveUserSelectHeroListener(OnSelectHeroChanged);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.UILogicEvent_PartnerSelectHero, _OnNotifyPartnerSelectHero);
        }

        private void OnDestroy()
        {
            heroIcon = null;
        }

        private void OnClick()
        {
            if (TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode)
            {
                return;
            }
            TSingleton<SelectHeroSystem>.GetInstance().HeroSelection.SelectHero(_curHeroRoleId);
        }

        /// <summary>
        /// cur is the new pick and last the previous one; only cur is compared.
        /// </summary>
        void OnSelectHeroChanged(int cur, int last)
        {
            // The player's pick as told: its row is marked, the others not (a refused click had marked its row).
            mHighlight.IsSelected = _curHeroRoleId.Equals(cur);
        }

        private void _OnNotifyPartnerSelectHero(object data)
        {
            // In MultiBattleDemo mode partner picks never grey a row, so the row keeps the white
            // that UpdateItemInfo set.
            if(TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.MultiBattleDemo)
            {
                return;
            }
            bool isSelectHero = TSingleton<SelectHeroSystem>.GetInstance().PlayerSelectMgr.IsPartnerSelectHero(_curHeroRoleId);
            if (isSelectHero)
            {
                ShowItemGray();
            }
            else
            {
                ShowItemResume();
            }
        }

        private void ShowItemGray()
        {
            if (heroIcon)
            {
                // The colour tints the texture: gray dims the icon, and white shows it unchanged.
                heroIcon.color = UnityEngine.Color.gray;
            }
        }

        private void ShowItemResume()
        {
            if (heroIcon)
            {
                heroIcon.color = UnityEngine.Color.white;
            }
        }
    }
}
