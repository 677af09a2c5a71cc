/*
 * Runs a fusion view over the inscription system's temporary consume list: slot icons mirror
 * ConsumeTempList, and the fusion button label stays dimmed until the list is a valid set. A
 * fusion click sends the request and blocks input with a collider until the success event arrives
 * or a 5-second timer runs out. On success with a positive new ID, the fusion animation plays,
 * then the fusion area is hidden and GemResultPanel shows the result. When that panel hides, the
 * area is reactivated and Show runs again. The bConsume flag tracks whether the temporary
 * consumption still has to be cancelled when slots are cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.UIScript;

namespace selneRo.Project.UIScript
{
    public class GemFusionPanel : NGUIBasePanel
    {
        /// <summary>
        /// Label alpha while fusion is not possible; CLICK_INTERVAL is the minimum number of
        /// seconds between accepted icon or fusion clicks, measured against fLastTime.
        /// </summary>
        private const float CANNOT_FUSION_ALPHA = 0.5f;
        private const float CLICK_INTERVAL = 0.3f;

        private Transform[] IconPositions;
        private GameObject IconPrefab;
        private GemListPanel mGemListPanel;
        private GemResultPanel mResultPanel;
        private GameObject mBatchBtn;
        private bool bInit = false;
        /// <summary>
        /// bClickFusion is true from a sent request until the success event or ReconnectProtect;
        /// bResult is true from a positive success until the animation wait finishes.
        /// </summary>
        private bool bClickFusion = false;
        private bool bResult = false;
        private float fLastTime;
        /// <summary>
        /// False while the temp list holds entries that _ClearSlot must cancel; true once they are
        /// cancelled or sent for fusion.
        /// </summary>
        private bool bConsume = false;
        private int iNewGemID;
        private UIWidget mButtonLabel = null;
        private Collider mBlockCollider = null;
        private UIPanel mPanel = null;
        private GemMainPanel mMenuPanel;

        private GameObject objFusion = null;
        private Animation mAnimation = null;
        private string strFusionAnim = "FusionAnimation";

        /// <summary>
        /// References from XData are read before base.Awake; the result and list panel components
        /// are added when missing, so later calls always have a target.
        /// </summary>
        protected override void Awake()
        {
            XDataGemFusionPanel xPanel = this.GetComponent<XDataGemFusionPanel>();
            if (xPanel != null)
            {
                enabled = xPanel.enabled;
                IconPositions = xPanel.IconPositions;

                if (xPanel.ResultPanel != null)
                {
                    mResultPanel = xPanel.ResultPanel.gameObject.GetComponent<GemResultPanel>();
                    if (mResultPanel == null)
                    {
                        mResultPanel = xPanel.ResultPanel.gameObject.AddComponent<GemResultPanel>();
                    }
                }

                mGemListPanel = xPanel.xGemListPanel.gameObject.GetComponent<GemListPanel>();
                if (mGemListPanel == null)
                {
                    mGemListPanel = xPanel.xGemListPanel.gameObject.AddComponent<GemListPanel>();
                }

                IconPrefab = xPanel.IconPrefab;
                mBatchBtn = xPanel.batchBtn;
            }

            base.Awake();

            if (!bInit)
            {
                _Init();
            }
        }

        public override void Show()
        {
            base.Show();

            if (mMenuPanel == null)
            {
                mMenuPanel = PlayerUIManager.UIManager.Instance.GetPanelWithType<GemMainPanel>();
            }

            // Show also runs from _OnNotifyHideResultPanel, so the panel is reset each time the
            // result panel closes.
            StartCoroutine("_InitWhenShow");
        }

        public override bool Hide()
        {
            _ResetWhenHide();
            return base.Hide();
        }

        protected override void OnDestroy()
        {
            _RemoveListener();
            base.OnDestroy();
        }

        private void _Init()
        {
            _InitComponent();
            _InitListener();

            bInit = true;
        }

        private void _InitComponent()
        {
            Transform trans = this.transform;
            mButtonLabel = trans.Find("Anchor_Center/Center/Content/Fusion/Button_Fusion/Label").GetComponent<UIWidget>();
            mBlockCollider = trans.Find("Anchor_Center/Center/Content/Fusion/Block").collider;
            mAnimation = trans.Find("Anchor_Center/Center/Content/Fusion").animation;
            objFusion = trans.Find("Anchor_Center/Center/Content/Fusion").gameObject;
            if (objFusion != null)
            {
                mPanel = objFusion.GetComponent<UIPanel>();
            }
            
            GameObject buttonObj = trans.Find("Anchor_Center/Center/Content/Fusion/Button_Fusion").gameObject;
            if (buttonObj != null)
            {
                UIEventListener.Get(buttonObj).onClick = _OnClickFusion;
            }

            // Every icon position shares _OnClickIcon, which takes the slot number from the
            // clicked transform's name.
            for (int i = 0; i < IconPositions.Length; ++i)
            {
                UIEventListener.Get(IconPositions[i].gameObject).onClick = _OnClickIcon;
            }

            if (mBatchBtn != null)
            {
                UIEventListener.Get(mBatchBtn).onClick = OnClickBatch;
            }
        }

        private void _InitListener()
        {
            cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EUILogicEvent_ResNotifyFusionSuccess, _OnNotifyFusionSuccess);

            if (mResultPanel != null)
            {
                mResultPanel.AddOnHideCallback(_OnNotifyHideResultPanel);
            }
        }

        private void _RemoveListener()
        {
            cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RemoveEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EUILogicEvent_ResNotifyFusionSuccess, _OnNotifyFusionSuccess);

            if (mResultPanel != null)
            {
                mResultPanel.RemoveOnHideCallback(_OnNotifyHideResultPanel);
            }
        }

        /// <summary>
        /// If _Init has not run yet, the reset waits one frame; there is a single wait, not a loop.
        /// </summary>
        private IEnumerator _InitWhenShow()
        {
            if (!bInit)
            {
                yield return new WaitForEndOfFrame();
            }

            _ResetPanel();

            if (mGemListPanel != null)
            {
                mGemListPanel.Show();
            }
        }

        /// <summary>
        /// Restores full panel alpha, dims the button and removes the input blocker; the button
        /// brightens only when UpdateFusionPanel finds a valid set.
        /// </summary>
        private void _ResetPanel()
        {
            if (mPanel != null)
            {
                mPanel.alpha = 1.0f;
            }

            if (mButtonLabel != null)
            {
                mButtonLabel.alpha = CANNOT_FUSION_ALPHA;
            }

            if (mBlockCollider != null)
            {
                mBlockCollider.enabled = false;
            }
        }

        private void _ResetWhenHide()
        {
            _ClearSlot();
            bConsume = false;
        }

        /// <summary>
        /// For each temp entry i, IconPositions[i] is used. An existing first child is reused and
        /// shown only when InstanceID is positive. With no child, one is created from IconPrefab,
        /// but only for a positive InstanceID. Icon content comes from BattlePropManager data for
        /// the item ID, and null data leaves the icon unchanged.
        /// </summary>
        public void UpdateFusionPanel()
        {
            List<selneRo.GameLogic.Others.InscriptionSystem.InscriptionItem> powerItemList = cybeZo.TSingleton<selneRo.GameLogic.Others.InscriptionSystem.InscriptionSystem>.GetInstance().ConsumeTempList;
            
            for (int i = 0; i < powerItemList.Count; ++i)
            {
                if (IconPositions[i] != null)
                {
                    if (IconPositions[i].childCount > 0)
                    {
                        Transform child = IconPositions[i].GetChild(0);

                        if (child != null)
                        {
                            if (powerItemList[i].InstanceID > 0)
                            {
                                child.gameObject.SetActive(true);
                                int gemID = powerItemList[i].ID;

                                selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp.BattleProp temp = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp.BattlePropManager>.GetInstance().GetData(gemID);
                                if (temp != null)
                                {
                                    child.GetComponent<InscriptionIcon>().UpdataInscriptionIconInfo(temp);
                                }
                            }
                            else
                            {
                                child.gameObject.SetActive(false);
                            }
                        }
                    }
                    else
                    {
                        if (powerItemList[i].InstanceID > 0)
                        {
                            GameObject obj = NGUITools.AddChild(IconPositions[i].gameObject, IconPrefab);

                            if (obj != null)
                            {
                                obj.SetActive(true);
                                int gemID = powerItemList[i].ID;

                                selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp.BattleProp temp = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp.BattlePropManager>.GetInstance().GetData(gemID);
                                if (temp != null)
                                {
                                    obj.GetComponent<InscriptionIcon>().UpdataInscriptionIconInfo(temp);
                                }
                            }
                        }
                    }
                }
            }

            List<int> tempList = cybeZo.TSingleton<selneRo.GameLogic.Others.InscriptionSystem.InscriptionSystem>.GetInstance().GetInscriptionInstanceIDInInscriptionItemList(powerItemList);
            bool bOk = _IsFusion(tempList);

            _SetFusionStateInfo(bOk);

            // The list now holds uncommitted entries, so a later _ClearSlot must cancel them.
            bConsume = false;
        }
        /// <summary>
        /// The whole temp consumption is cancelled at most once per fill; slot children are then
        /// hidden, not destroyed, so UpdateFusionPanel can reuse them.
        /// </summary>
        private void _ClearSlot()
        {
            if (!bConsume)
            {
                cybeZo.TSingleton<selneRo.GameLogic.Others.InscriptionSystem.InscriptionSystem>.GetInstance().CancelTempConsumeInscription();
                bConsume = true;
            }

            if (IconPositions != null)
            {
                for (int i = 0, length = IconPositions.Length; i < length; ++i)
                {
                    if (IconPositions[i].childCount > 0)
                    {
                        IconPositions[i].GetChild(0).gameObject.SetActive(false);
                    }
                }
            }
        }
        /// <summary>
        /// A pending request blocks further clicks. An invalid set shows error 140 without any
        /// throttle. A valid set is throttled by CLICK_INTERVAL, then sent, and bConsume is set so
        /// hiding does not cancel items already sent.
        /// </summary>
        private void _OnClickFusion(GameObject go)
        {
            if (bClickFusion)
                return;

            List<int> tempList = cybeZo.TSingleton<selneRo.GameLogic.Others.InscriptionSystem.InscriptionSystem>.GetInstance().GetInscriptionInstanceIDInInscriptionItemList(cybeZo.TSingleton<selneRo.GameLogic.Others.InscriptionSystem.InscriptionSystem>.GetInstance().ConsumeTempList);
            bool bok = _IsFusion(tempList);
            if (!bok)
            {
                string strMsg = selneRo.GameLogic.UILogic.UIStringHelper.GetErrorInfo(140);
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(strMsg, MessageTipType.Default);
            }
            else if (Time.time - fLastTime > CLICK_INTERVAL)
            {
                cybeZo.TSingleton<selneRo.GameLogic.Others.InscriptionSystem.InscriptionSystem>.GetInstance().ReqFusionInscription(tempList);
                if (mBlockCollider != null)
                {
                    mBlockCollider.enabled = true;

                    if (this.gameObject.activeSelf)
                    {
                        // Stopping by name first keeps a single 5-second timer; the timer starts
                        // only when the blocker exists and the object is active.
                        StopCoroutine("ReconnectProtect");
                        StartCoroutine("ReconnectProtect", 5.0f);
                    }
                }

                bConsume = true;

                bClickFusion = true;
                fLastTime = Time.time;
            }
        }

        /// <summary>
        /// An accepted click hides the visible icon and parses the slot position from the transform
        /// name (0 if it is not numeric). For a positive instance ID it cancels that one temp entry
        /// and dims the button. fLastTime moves on every accepted click, even when nothing is
        /// removed.
        /// </summary>
        private void _OnClickIcon(GameObject go)
        {
            if (Time.time - fLastTime > CLICK_INTERVAL)
            {
                Transform trans = go.transform;

                if (trans.childCount > 0)
                {
                    Transform child = trans.GetChild(0);
                    if (child != null && child.gameObject.activeSelf)
                    {
                        child.gameObject.SetActive(false);
                        int position = 0;
                        int.TryParse(trans.name, out position);

                        int insID = child.GetComponent<InscriptionIcon>().CurrentInsID;

                        if (insID > 0)
                        {
                            cybeZo.TSingleton<selneRo.GameLogic.Others.InscriptionSystem.InscriptionSystem>.GetInstance().CancelOneTempConsumeInscription(position);

                            _SetFusionStateInfo(false);
                        }
                    }
                }

                fLastTime = Time.time;
            }
        }

        private void OnClickBatch(GameObject go)
        {
            if (mMenuPanel != null)
            {
                mMenuPanel.SetGemPage(GemPage.BatchFusion);
            }
        }

        private void _SetFusionStateInfo(bool bok)
        {
            // Unity's object bool check is false both for null and for destroyed widgets.
            if(mButtonLabel)
                mButtonLabel.alpha = bok ? 1.0f : CANNOT_FUSION_ALPHA;
        }

        /// <summary>
        /// True only when the list has at least five entries and none is 0. For {3,7,0,9,4} the
        /// loop breaks at i=2, so the result is false; for {3,7,1,9,4}, i reaches 5 and the result
        /// is true. Six non-zero entries also pass.
        /// </summary>
        private bool _IsFusion(List<int> list)
        {
            bool bFusion = false;

            if (list == null || list.Count < 5)
            {
                return false;
            }

            int i = 0;
            for (; i < list.Count; ++i)
            {
                if (list[i] == 0)
                {
                    bFusion = false;

                    break;
                }
            }

            if (i >= list.Count)
            {
                bFusion = true;
            }
            
            return bFusion;
        }

        private void _OnNotifyFusionGemItem(selneRo.GameLogic.Others.InscriptionSystem.InscriptionItem item)
        {
            UpdateFusionPanel();
        }

        private void _OnNotifyHideResultPanel()
        {
            if (objFusion != null)
            {
                objFusion.SetActive(true);
            }

            Show();
        }

        /// <summary>
        /// The blocker is removed and bClickFusion is cleared for any result; only a positive new
        /// ID starts the animation and the result display.
        /// </summary>
        private void _OnNotifyFusionSuccess(object param)
        {
            if (mBlockCollider != null)
            {
                mBlockCollider.enabled = false;
            }

            iNewGemID = (int)param;

            if (iNewGemID > 0)
            {
                bResult = true;
                selneRo.Project.Helper.UIAnimationHelper.Instance.PlayAnimation(mAnimation, strFusionAnim, true, 1.0f);
                StartCoroutine(WaitFusionAnim());
            }
         
            bClickFusion = false;
        }

        /// <summary>
        /// Waits for the clip's length. Because bConsume was set by the click, _ClearSlot here only
        /// hides the icons and does not cancel again.
        /// </summary>
        IEnumerator WaitFusionAnim()
        {
            yield return new WaitForSeconds(mAnimation.animation[strFusionAnim].length);
            if (bResult)
            {
                if (iNewGemID > 0)
                {
                    if (objFusion != null)
                    {
                        objFusion.SetActive(false);
                    }

                    if (mResultPanel != null)
                    {
                        mResultPanel.Show(iNewGemID, GemResultPanel.ProduceType.Fusion);
                    }
                }
                _ClearSlot();
                bResult = false;
            }
        }

        /// <summary>
        /// Fallback release of the input block and the click lock when no success event arrives
        /// within the given time.
        /// </summary>
        IEnumerator ReconnectProtect( float time )
        {
            yield return new WaitForSeconds(time);
            if(mBlockCollider != null)
            {
                mBlockCollider.enabled = false;
            }
            bClickFusion = false;
        }
    }
}
