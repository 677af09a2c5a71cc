/*
 * Shows what it costs to rebuild a weapon up to a chosen attribute level, and sends the rebuild
 * request paid either in diamonds or in gold plus rebuild chips. Show resets the cost fields,
 * stores the weapon and its target, and remembers the weapon's attribute before the rebuild;
 * initUI then totals the costs and lays out the labels and buttons. When there is not enough gold
 * or chips, the coin button offers to cover the shortfall with diamonds, priced in proportion. A
 * success event from UILogicManager closes this panel and the rebuild panel and opens
 * WeaponRebuildConfirmPanel with the old attribute.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using selneRo.DataManager.WeaponData;
using selneRo.Project.Helper;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.GameHallLogic.Chip;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Confirmation dialog for a weapon rebuild purchase; it is opened through Show(weaponModeId,
    /// weaponUpLvAttributeId).
    /// </summary>
    public class WeaponRebuildBuyConfirmPanel : NGUIBasePanel
    {
        private const string panelInAnimatin = "PromptAnimation";

        private const string panelInRebuildAnimatin = "PromptBackAnimation";

        public GameObject objCoinBuyButton;
        public GameObject objCoinFlag;
        public GameObject objPatchFlag;
        public UIGrid rootCoin;
        public UIGrid rootMoney;
        public UILabel labCoinCount;
        public UILabel labPatchCount;
        public UILabel labDiamondCount;
        public GameObject objCloseButton;
        public GameObject objDiamondBuyButton;


        private Animation manimation;

        /// <summary>
        /// Total costs filled in by initUI; Show resets them to zero first, because initUI adds
        /// onto them.
        /// </summary>
        int needCoin = 0;
        int needPatch = 0;
        int needDiamond = 0;

        /// <summary>
        /// m_lastAttributeId is read in Show before any rebuild, so the success handler can still
        /// show the old attribute next to the new one.
        /// </summary>
        int m_lastAttributeId;
        int m_CurrentUpLvAttributeId;
        int m_weaponModeId;



        /// <summary>
        /// The serialized references on the XData component are copied before base.Awake runs, so
        /// the base setup sees them.
        /// </summary>
        protected override void Awake()
        {
            XDataWeaponRebuildBuyConfirmPanel xData = this.GetComponent<XDataWeaponRebuildBuyConfirmPanel>();
            if (xData != null)
            {
                this.enabled = xData.enabled;
                objCoinBuyButton = xData.objCoinBuyButton;
                objCoinFlag = xData.objCoinFlag;
                objPatchFlag = xData.objPatchFlag;
                rootCoin = xData.rootCoin;
                rootMoney = xData.rootMoney;
                labCoinCount = xData.labCoinCount;
                labPatchCount = xData.labPatchCount;
                labDiamondCount = xData.labDiamondCount;
                objCloseButton = xData.objCloseButton;
                objDiamondBuyButton = xData.objDiamondBuyButton;
            }
            base.Awake();
        }

        protected override void Initialize()
        {
            base.Initialize();
            this.manimation = this.transform.Find("Animation").GetComponent<Animation>();

            initEvent();
        }

        private void initEvent()
        {
            UIEventListener.Get(objCloseButton).onClick = OnClickClose;
            UIEventListener.Get(objCoinBuyButton).onClick = onClickCoinBuyButton;
            UIEventListener.Get(objDiamondBuyButton).onClick = onClickDiamondBuyButton;
            // The listener is removed in OnDestroy, so the manager keeps no callback to a
            // destroyed panel.
            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.AdvancedWeaponElite_UpdataWeaponSuccess, updataWeaponSuccess);
        }

        /// <summary>
        /// Runs when the rebuild request succeeds: it closes the rebuild panel and this panel, then
        /// shows the result with the attribute id held from Show.
        /// </summary>
        private void updataWeaponSuccess(System.Object obj)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<WeaponRebuildPanel>().Hide();
            base.Hide();

            PlayerUIManager.UIManager.Instance.GetPanel<WeaponRebuildConfirmPanel>(UIPrefabManager.UIDefine["WeaponRebuildConfirmPanel"], true).Show(m_lastAttributeId, m_weaponModeId);
        }

        void Update()
        {
            // Escape only counts as a close while this instance is registered for key-back; Show
            // registers it and Hide clears it.
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
            {
                OnClickClose(null);
            }
        }

        /// <summary>
        /// 以下为接口类
        /// </summary>
        /// <param name="weaponModeId"></param>
        /// <param name="weaponUpLvAttributeId"></param>
        public void Show(int weaponModeId, int weaponUpLvAttributeId)
        {
            Show();

            // Cleared on every Show, because initUI adds onto these fields and would otherwise
            // carry totals over from an earlier opening.
            needCoin = 0;
            needPatch = 0;
            needDiamond = 0;

            m_weaponModeId = weaponModeId;

            m_CurrentUpLvAttributeId = weaponUpLvAttributeId;
            m_lastAttributeId = WeaponeDataManager.GetInstance().GetDataByID(m_weaponModeId).AttributeId;
            ThirdPtfMgr.Instance.SetCheckKeyBack(this.GetInstanceID(), this.gameObject.name);

            initUI();
            showAnimation(panelInAnimatin, true);
        }

        /// <summary>
        /// Adds up the per-level costs in config order up to and including the entry whose
        /// WeaponAttributeId matches the target. For example, with three levels costing 100, 200
        /// and 300 coins and the target on the second level, it shows 300. If no entry matches, it
        /// sums all of them; if the config is null, every cost stays 0.
        /// </summary>
        private void initUI()
        {
            List<WeaponUpLvConFiguration> wuLvConfig = new List<WeaponUpLvConFiguration>();
            wuLvConfig = WeaponeDataManager.GetInstance().GetUpLvConfigByWeaponModeId(m_weaponModeId);

            if (wuLvConfig != null)
            {
                int configCount = wuLvConfig.Count;

                for (int i = 0; i < configCount; i++)
                {
                    needCoin = needCoin + wuLvConfig[i].UpLvNeedCoin;
                    needPatch = needPatch + wuLvConfig[i].UpLvNeedPatch;
                    needDiamond = needDiamond + wuLvConfig[i].UpLvNeedDiamond;

                    if (m_CurrentUpLvAttributeId == wuLvConfig[i].WeaponAttributeId)
                        break;
                }
            }

            labCoinCount.text = needCoin.ToString();
            labPatchCount.text = needPatch.ToString();
            labDiamondCount.text = needDiamond.ToString();

            // Each price and button is shown only when its cost is non-zero, and the coin button
            // appears if either gold or chips are needed.
            objCoinFlag.SetActive(needCoin != 0);
            objPatchFlag.SetActive(needPatch != 0);
            objDiamondBuyButton.SetActive(needDiamond != 0);

            objCoinBuyButton.SetActive(needCoin != 0 || needPatch != 0);

            // The grids are re-laid out because elements inside them were just turned on or off.
            rootCoin.repositionNow = true;
            rootMoney.repositionNow = true;
        }

        /// <summary>
        /// The animation is stopped first so the clip starts fresh, even if one was still playing.
        /// </summary>
        private void showAnimation(string animationClip, bool bForward)
        {
            manimation.Stop();
            UIAnimationHelper.Instance.PlayAnimation(manimation, animationClip, bForward, 1.0f);
        }

        protected override void OnDestroy()
        {
            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.AdvancedWeaponElite_UpdataWeaponSuccess, updataWeaponSuccess);
            base.OnDestroy();
        }
        public override bool Hide()
        {

            ThirdPtfMgr.Instance.ResetKeyCheck(this.GetInstanceID(), this.gameObject.name);
            return base.Hide();
        }

        private void OnClickClose(GameObject go)
        {
            this.Hide();
        }
        private void onClickDiamondBuyButton(GameObject go)
        { 
            // Pays the whole rebuild in diamonds if the player's charCredit covers needDiamond;
            // otherwise an OK message is shown and nothing is sent.
            if (UserData.GetInstance().charCredit >= needDiamond)
            {
                object[] buyData = new object[]
                {
                    (byte)1,                                   //货币类型 0 游戏币  1 钻石
                    m_weaponModeId,
                    m_CurrentUpLvAttributeId,
               };
                WeaponeDataManager.GetInstance().ReaRebuildWeapon(buyData);
            }
            else
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(3214), MessageTipType.Default);
            }
        }
        private void onClickCoinBuyButton(GameObject go)
        {
            // The request goes straight out only when both the gold and the rebuild chip count
            // cover the cost.
            if (UserData.GetInstance().charGold >= needCoin && ChipSystem.GetInstance().GetChipCount(ChipType.BBJNP_WEAPON_REBUILD) >= needPatch)
            {
                object[] buyData = new object[]
                {
                    (byte)0,                                   //货币类型 0 游戏币  1 钻石
                    m_weaponModeId,
                    m_CurrentUpLvAttributeId,
               };
                WeaponeDataManager.GetInstance().ReaRebuildWeapon(buyData);
            }
            else
            {
                // The shortfalls are clamped to zero, so a resource the player has enough of adds
                // nothing to the diamond price.
                int activityGold = needCoin - UserData.GetInstance().charGold;
                int activityPatch = needPatch - ChipSystem.GetInstance().GetChipCount(ChipType.BBJNP_WEAPON_REBUILD);

                if (activityGold < 0)
                {
                    activityGold = 0;
                }

                if (activityPatch < 0)
                {
                    activityPatch = 0;
                }

                // Prices the shortfall as a share of needDiamond, with 10 gold worth 1 unit and
                // each chip worth 5. For example, needCoin 1000, needPatch 2, needDiamond 100, and
                // a player with 400 gold and 1 chip: the shortfall is 600 gold and 1 chip, which
                // gives 65 units out of 110, so 100*65/110 = 59.09, rounded up to 60.
                int activityDiamond = Mathf.CeilToInt(needDiamond * (activityGold / 10.0f + activityPatch * 5.0f) / (needCoin / 10.0f + needPatch * 5.0f));

                if (UserData.GetInstance().charCredit >= activityDiamond)
                {
                    // The request goes out only if the player confirms; it still sends currency
                    // type 0, the same as a direct coin purchase.
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage(String.Format(UIStringHelper.GetUIStringInfo(3627), activityDiamond), delegate()
                    {
                        object[] buyData = new object[]
                        {
                            (byte)0,                                   //货币类型 0 游戏币  1 钻石
                            m_weaponModeId,
                            m_CurrentUpLvAttributeId,
                        };
                        WeaponeDataManager.GetInstance().ReaRebuildWeapon(buyData);
                    }, null, MessageTipType.Default);
                }
                else
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(3214), MessageTipType.Default);
                }
            }
        }
    }
}
