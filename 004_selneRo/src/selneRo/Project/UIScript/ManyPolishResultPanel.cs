/*
 * Shows the outcome of a many-polish. Slot 0 holds the original gem and later slots hold the new
 * candidates; the player picks one to confirm or pays to polish again. Setup finishes in the
 * DelayInit coroutine at the end of a frame, which builds the slot array from the XData positions,
 * hooks the price button and renders any ids already stored. Show(...) stores new ids and renders
 * at once or restarts DelayInit. OK opens ConfirmPolishAttrPanel with ShowLargessPanel and Show as
 * callbacks, and the gift panel's hide raises onFinished. Each step updates the many-polish state
 * controller, and polish results or combat-server changes can close the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using PlayerUIManager;
using galvaTra.Audio;
using cybeZo;
using selneRo.GameLogic.Others.InscriptionSystem;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.UILogic.UIStateManager;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.OB;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Helper;

namespace selneRo.Project.UIScript{

	/// <summary>
	/// Many Polish resulte panel
	/// </summary>
	public class ManyPolishResultPanel : global::NGUIBasePanel
	{
        /// <summary>
        /// onHide fires after the closing animation. onFinished fires when a PolishGive gift list
        /// panel hides.
        /// </summary>
        public event UnityAction onHide;
        public event UnityAction onFinished;

        /// <summary>
        /// Candidate slot objects. mOldPos holds the original gem's slot.
        /// </summary>
        private GameObject[] mNewPos;
        private GameObject mOldPos;
        /// <summary>
        /// -1 means no selection. The first ChangeSelectedItem(0) then selects the original gem's
        /// slot.
        /// </summary>
        private int mSelectedPosIndex = -1;
        private GameObject mOkBtn;
        private GameObject mGoonBtn;

        public int selectedPosIndex
        {
            get
            {
                return mSelectedPosIndex;
            }
            private set
            {
                mSelectedPosIndex = value;
            }
        }

        /// <summary>
        /// Instance id sent with RequestManyPolish. A negative value blocks the repeat-polish
        /// request.
        /// </summary>
        int mOldInsId;
        /// <summary>
        /// Read by SetPrice: 1 maps to CoinAdd, 2 to GoldAdd and 3 to PolishMany.
        /// </summary>
        int mPriceType;
        /// <summary>
        /// Set by DelayInit. Until then Show defers rendering to that coroutine.
        /// </summary>
        bool mInitFinished;
        int mOldItemID;
        int[] mNewItemIDs;
        /// <summary>
        /// Set only when SetPrice runs with price type 3. Otherwise it keeps its previous value,
        /// which starts at 0.
        /// </summary>
        int mManyPolishCrystalCost;
        /// <summary>
        /// Clip names: the opening clip with new results, the reopening clip and the closing clip.
        /// </summary>
        string mEffectAnim = "SelectGemMessageAnimation";
        string mShowAnim = "SelectGemBackMessageAnima";
        string mCloseAnim = "SelectGemCloseMessageAnima";
        /// <summary>
        /// Blocks a second repeat-polish request until the panel has finished hiding, is shown
        /// again or the result reports failure.
        /// </summary>
        bool mOpenGoon = true;

        /// <summary>
        /// Index 0 is the original gem's slot, and index i is candidate slot i-1.
        /// </summary>
        private ManyPolishResultItem[] mItems;
        private ConfirmPolishAttrPanel mConfirmAttrPanel;
        private GemNewListPanel mGivePanel;
        private ManyPriceDisplay mPriceDisplay;
        private Animation mAnimation;
        private GemListPanel mGemListPanel;
		
		protected override void Initialize()
        {
            base.Initialize();

            InitXData();

            AddListener();

            if (mOkBtn)
            {
                UIEventListener.Get(mOkBtn).onClick = OnClickOK;
            }

            // Starts only while active. Otherwise the first Show(...) starts it.
            if (gameObject.activeSelf)
            {
                StartCoroutine(DelayInit());
            }

            InitComponent();
        }

        private void InitComponent()
        {
            Transform trans = transform;

            mAnimation = trans.animation;
        }

        protected override void OnDestroy()
        {
            RemoveListener();

            base.OnDestroy();
        }

        private void InitXData()
        {
            var xData = GetComponent<XDataManyPolishResultPanel>();

            if (xData != null)
            {
                enabled = xData.enabled;

                mNewPos = xData.newPos;
                mOldPos = xData.oldPos;
                mOkBtn = xData.okBtn;
                mGoonBtn = xData.goonBtn;
            }
        }

        private IEnumerator DelayInit()
        {
            // Waiting lets the rest of setup run first, including InitComponent, which sets
            // mAnimation.
            yield return new WaitForEndOfFrame();

            // The null check means the price handler is hooked once, even when DelayInit runs
            // again.
            if(mGoonBtn != null && mPriceDisplay == null)
            {
                mPriceDisplay = mGoonBtn.GetComponent<ManyPriceDisplay>();

                if(mPriceDisplay != null)
                {
                    mPriceDisplay.onClickPrice += OnClickGoon;
                }
            }

            if (mItems == null)
            {
                if (mNewPos != null)
                {
                    // One extra slot for the original gem, so three candidate positions give four
                    // slots.
                    int newItemsCount = mNewPos.Length + 1;

                    if (newItemsCount > 0)
                    {
                        mItems = new ManyPolishResultItem[newItemsCount];
                    }
                }

                if (mItems != null)
                {
                    for (int index = 0, imax = mItems.Length; index < imax; index++)
                    {
                        ManyPolishResultItem gPolishItem = null;

                        if (index == 0)
                        {
                            if (mOldPos)
                            {
                                gPolishItem = mOldPos.GetComponent<ManyPolishResultItem>();
                            }
                        }
                        else
                        {
                            int newIndex = index - 1;

                            if ((newIndex < mItems.Length) && newIndex < mNewPos.Length  && mNewPos[newIndex])
                            {
                                gPolishItem = mNewPos[newIndex].GetComponent<ManyPolishResultItem>();
                            }
                        }

                        // A missing position or component leaves a null entry in the array.
                        mItems[index] = gPolishItem;
                    }
                }
            }

            // Set before rendering, so later Show calls render directly.
            mInitFinished = true;


            ShowItemList(mOldItemID, mNewItemIDs);
            // Selects the original gem's slot by default.
            ChangeSelectedItem(0);

            BattleProp battleListProp = TSingleton<BattlePropManager>.GetInstance().GetData(mOldItemID);

            if(battleListProp == null)
            {
                yield break;
            }

            // The price depends on the original gem's spell level.
            SetPrice(battleListProp.SpellLevel, mPriceType);
        }

        private void AddListener()
        {
            TSingleton<InscriptionSystem>.GetInstance().polishMgr.onManyPolishResult += OnManyPolishResult;

            TSingleton<LevelInfoManager>.GetInstance().InCombatSever.AddListener(NotifyInCombatSever);
        }

        private void RemoveListener()
        {
            TSingleton<InscriptionSystem>.GetInstance().polishMgr.onManyPolishResult -= OnManyPolishResult;

            TSingleton<LevelInfoManager>.GetInstance().InCombatSever.RemoveListener(NotifyInCombatSever);

            if(mGivePanel != null)
            {
                mGivePanel.onHide -= OnGivePanelHide;
            }

            if(mPriceDisplay != null)
            {
                mPriceDisplay.onClickPrice -= OnClickGoon;
            }
        }

        /// <summary>
        /// The confirm panel is fetched once and hidden right after creation. It is shown only for
        /// a valid selection that the state controller allows. This panel hides in every case.
        /// </summary>
        private void OnClickOK(GameObject go)
        {
            if(mConfirmAttrPanel == null)
            {
                mConfirmAttrPanel = UIManager.Instance.GetPanel<ConfirmPolishAttrPanel>(UIPrefabManager.UIDefine ["ConfirmPolishAttrPanel"], true);

                if(mConfirmAttrPanel != null)
                {
                    mConfirmAttrPanel.Hide();
                }
            }

            if (mConfirmAttrPanel != null 
                && mItems != null
                && selectedPosIndex >= 0
                && selectedPosIndex < mItems.Length)
            {
                ManyPolishResultItem gPolishItem = mItems[selectedPosIndex];

                if(gPolishItem != null)
                {
					if(TSingleton<UIStateManager>.GetInstance().manyPolishCtrl.IsVaildNextState(ManyPolishStateController.StateType.ConfirmPolish))
                    {
                        // Show is passed as the cancel path and reopens this panel without
                        // reloading ids. ShowLargessPanel is the other path.
                        mConfirmAttrPanel.Show(gPolishItem.serverIndex, gPolishItem.ItemID, ShowLargessPanel, Show);

						TSingleton<UIStateManager>.GetInstance().manyPolishCtrl.SetCurrentState(ManyPolishStateController.StateType.ConfirmPolish);
                    }
                }
            }

            Hide();
        }

        private void OnClickGoon(BasePriceType type)
        {
            if(mOpenGoon!=false)
            {
                if (TSingleton<UIStateManager>.GetInstance().manyPolishCtrl.IsVaildNextState(ManyPolishStateController.StateType.GotoManyPolish) && mOldInsId >= 0)
                {
                    // The lambda runs only after the crystal check succeeds. Setting mOpenGoon to
                    // false blocks repeat clicks until Show, the end of DelayHide or a failed
                    // result sets it back to true.
                    UITools.CheckCrystal(mManyPolishCrystalCost, () =>
                    {
                        TSingleton<InscriptionSystem>.GetInstance().polishMgr.RequestManyPolish((byte)mPriceType, mOldInsId);
                        mOpenGoon = false;
                        TSingleton<UIStateManager>.GetInstance().manyPolishCtrl.SetCurrentState(ManyPolishStateController.StateType.GotoManyPolish);
                    });
                }
            }
        }

        #region Show or Hide
        public void Show(int oldInsId, int priceType, int originItemId, int[] newItems)
        {
            base.Show();

            // Cancels a pending DelayHide or DelayInit. If DelayInit is stopped early,
            // mInitFinished stays false, so the else branch starts it again.
            StopAllCoroutines();
            mOpenGoon = true;

            mOldInsId = oldInsId;
            mPriceType = priceType;
            mOldItemID = originItemId;
            mNewItemIDs = newItems;

            if (mInitFinished)
            {
                ShowItemList(mOldItemID, mNewItemIDs);
                ChangeSelectedItem(0);

                BattleProp battleListProp = TSingleton<BattlePropManager>.GetInstance().GetData(originItemId);

                if(battleListProp != null)
                {
                    SetPrice(battleListProp.SpellLevel, priceType);
                }
            }
            else
            {
                StartCoroutine(DelayInit());
            }
            
            PlayAnimation(mEffectAnim);
            PlayAudio(2052);
            TSingleton<UIStateManager>.GetInstance().manyPolishCtrl.SetCurrentState(ManyPolishStateController.StateType.ManyPolishResult);
        }

        /// <summary>
        /// Price types other than 1 to 3 show no price. With type 3, the crystal cost is GetPrice
        /// applied to the diamond price and the diamond discount.
        /// </summary>
        private void SetPrice(int level, int priceType)
        {
            GemPolishModeInfo modeInfo = TSingleton<InscriptionSystem>.GetInstance().polishMgr.GetPolishModeInfo(GemPolishMgr.PolishMode.PolishMode_Many, false);
            if (modeInfo != null)
            {
                GemPolishPriceInfo priceInfo = modeInfo.GetPriceInfoByGemLevel(level);

                if (priceInfo != null)
                {
                    BasePriceType moneyType = BasePriceType.CoinAdd;

                    if (priceType == 1)
                    {
                        moneyType = BasePriceType.CoinAdd;
                        GemPolishPanel.ShowTypePrice(moneyType, priceInfo.coinPrice, priceInfo.GetCoinDiscount(), mPriceDisplay);
                    }
                    else if (priceType == 2)
                    {
                        moneyType = BasePriceType.GoldAdd;

                        GemPolishPanel.ShowTypePrice(moneyType, priceInfo.diamondPrice, priceInfo.GetDiamondDiscount(), mPriceDisplay);
                    }
                    else if (priceType == 3)
                    {
                        moneyType = BasePriceType.PolishMany;

                        GemPolishPanel.ShowTypePrice(moneyType, priceInfo.diamondPrice, priceInfo.GetDiamondDiscount(), mPriceDisplay);

                        mManyPolishCrystalCost = GemPolishPanel.GetPrice(priceInfo.diamondPrice, priceInfo.GetDiamondDiscount());
                    }
                }
            }
        }

        /// <summary>
        /// Reopens with the results already shown, for example when the confirm panel is cancelled.
        /// No ids are reloaded.
        /// </summary>
        public void Show()
        {
            base.Show();

            StopAllCoroutines();
            mOpenGoon = true;

            PlayAnimation(mShowAnim);

            PlayAudio(1150);

            TSingleton<UIStateManager>.GetInstance().manyPolishCtrl.SetCurrentState(ManyPolishStateController.StateType.ManyPolishResult);
        }

        /// <summary>
        /// Slot 0 gets server index imax - 1, which is the candidate count: four slots give 3. Slot
        /// i gets server index i-1 and id newItems[i-1]. Slots past the array length keep their
        /// earlier content.
        /// </summary>
        private void ShowItemList(int originItemId, int[] newItems)
        {
            if (mItems != null)
            {
                for (int index = 0, imax = mItems.Length; index < imax; index++)
                {
                    if (index == 0)
                    {
                        mItems[index].ShowItemInfo(index, imax - 1, originItemId, true);
                    }
                    else
                    {
                        int value = index - 1;

                        if (value < newItems.Length && value < mNewPos.Length)
                        {
                            mItems[index].ShowItemInfo(index, value, newItems[value], false);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Returns true at once while the closing animation continues. An inactive panel does
        /// nothing.
        /// </summary>
        public override bool Hide()
        {
            if(gameObject.activeSelf)
            {                
                StartCoroutine("DelayHide");
            }

            return true;
        }

        private IEnumerator DelayHide()
        {
            PlayAnimation(mCloseAnim);

            PlayAudio(1151);

            if(mAnimation != null)
            {
                // Waits for the close clip to finish before raising onHide and actually hiding.
                float length = mAnimation[mCloseAnim].length;
                yield return new WaitForSeconds(length);

                OnHide();

                base.Hide();
            }
            else
            {
                OnHide();

                base.Hide();
            }

            mOpenGoon = true;
        }

        private void OnHide()
        {
            if (onHide != null)
            {
                onHide();
            }
        }

        #endregion

        #region ANIMATION

        /// <summary>
        /// Stops any running clip first, so the new clip starts from its beginning.
        /// </summary>
        private void PlayAnimation(string animName)
        {
            if (mAnimation != null)
            {
                if (mAnimation.isPlaying)
                {
                    mAnimation.Stop();
                }

                UIAnimationHelper.Instance.PlayAnimation(mAnimation, animName, true);
            }
        }
        #endregion

        #region AUDIO

        private void PlayAudio(int audioID)
        {
            TSingleton<AudioController>.GetInstance().PlayAudio(audioID);
        }

        #endregion

        #region Functional
        /// <summary>
        /// Asking for the current index does nothing. For example, moving from 0 to 2 deselects
        /// slot 0 and selects slot 2. An out-of-range index is still stored, but no slot is
        /// highlighted.
        /// </summary>
        public void ChangeSelectedItem(int posIndex)
        {
            if (selectedPosIndex != posIndex)
            {
                if (mItems != null)
                {
                    if (selectedPosIndex < mItems.Length && selectedPosIndex >= 0)
                    {
                        mItems[selectedPosIndex].OnSelectedOrNot(false);
                    }

                    if (posIndex < mItems.Length && posIndex >= 0)
                    {
                        mItems[posIndex].OnSelectedOrNot(true);
                    }

                    selectedPosIndex = posIndex;
                }
            }
        }

        private void ShowLargessPanel()
        {
            if (mGivePanel == null)
            {
                // The hide handler is subscribed only when the panel is first fetched, so it is
                // not added twice.
                mGivePanel = UIManager.Instance.GetPanel<GemNewListPanel>(UIPrefabManager.UIDefine ["GemPolishGivePanel"], true);

                if (mGivePanel != null)
                {
                    mGivePanel.onHide += OnGivePanelHide;
                }
            }

            if (mGivePanel != null)
            {
                // GemNewListPanel copies this dictionary and then clears it for PolishGive.
                mGivePanel.Show(GemNewListPanel.NewType.PolishGive,TSingleton<InscriptionSystem>.GetInstance().polishMgr.giveGemDict);
            }

            TSingleton<UIStateManager>.GetInstance().manyPolishCtrl.SetCurrentState(ManyPolishStateController.StateType.LargesePanel);
        }

        private void OnGivePanelHide(GemNewListPanel.NewType type)
        {
            if (type == GemNewListPanel.NewType.PolishGive)
            {
                if(onFinished != null)
                {
                    onFinished();
                }
            }
        }
        #endregion


        /// <summary>
        /// Results are ignored while the panel is hidden. Success closes the panel, and failure
        /// re-enables the repeat request.
        /// </summary>
        private void OnManyPolishResult(bool bSuccess)
        {
            if(IsShow == false)
            {
                return;
            }

            if (bSuccess)
            {
                Hide();
            }
            else
            {
                mOpenGoon = true;
            }
        }

        /// <summary>
        /// Does nothing in record mode. Otherwise it closes the confirm panel and this panel. If
        /// cur is true and the state is at least ManyPolishResult but below LargesePanel - 1, it
        /// chooses a random attribute from 0 to 9, because the integer Range excludes its upper
        /// bound.
        /// </summary>
        private void NotifyInCombatSever(bool cur, bool last)
        {
            if (TSingleton<OBRecordSystem>.GetInstance().CheckMode(OBRecordSystem.eRecordMode.Record))
            {
                return;
            }
            if(mConfirmAttrPanel != null)
            {
                mConfirmAttrPanel.Hide();
            }

            Hide();
            if (cur)
            {
                if (TSingleton<UIStateManager>.GetInstance().manyPolishCtrl.currentState < ManyPolishStateController.StateType.LargesePanel - 1 && TSingleton<UIStateManager>.GetInstance().manyPolishCtrl.currentState>=ManyPolishStateController.StateType.ManyPolishResult)
                {
                    TSingleton<InscriptionSystem>.GetInstance().polishMgr.ChoosePolishGemAttribute((byte)UnityEngine.Random.Range(0,10));
                }
            }
        }
	}
}
