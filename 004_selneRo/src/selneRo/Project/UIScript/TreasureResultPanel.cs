/*
 * Shows the result of a treasure raffle, either as a single award or as a grid of awards, and
 * offers to take them or raffle again with crystals. Show shuffles the items, looks up the child
 * components on first use and fills the one-award or many-award layout. Each button checks bClick,
 * so only the first click after a Show acts. Every button records a hide type and calls Hide,
 * which raises GetAwardEvent with that type, plays the exit animation and then hides the base
 * panel. The buy buttons also send a raffle request and show a loading panel before hiding.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PlayerUIManager;
using selneRo.DataManager.Treasure;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.Others.TreasureSystem;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Helper;

namespace selneRo.Project.UIScript
{
    public class TreasureResultPanel : NGUIBasePanel
    {
        /// <summary>
        /// Tells subscribers how the panel was closed: a plain Hide, or HideAndRequest after a new
        /// raffle request was sent.
        /// </summary>
        public delegate void GetAwardHandler(TreasureResultHideType type);
        public event GetAwardHandler GetAwardEvent;

        /// <summary>
        /// Set once the component lookup is done, so that it runs only on the first Show.
        /// </summary>
        private bool bInit;
        /// <summary>
        /// True once a button has acted since the last Show. Show resets it.
        /// </summary>
        private bool bClick;
        /// <summary>
        /// Each click handler sets this before calling Hide, so subscribers see the reason. If Hide
        /// is called from elsewhere, it keeps its last value.
        /// </summary>
        private TreasureResultHideType CurrentHideType;

        private GameObject mOneAward;
        private TreasureAwardItem_UI mOneAwardItem;
        private UILabel lbOneAwardOncePrice;

        private GameObject mManyAward;
        private Transform mManyAwardRoot;
        private GameObject mAwardPrefab;
        private UILabel lbManyAwardOncePrice;

        private LoadingGrayPanel mLoadingPanel;

        private string strExitAnimation = "PromptBackAnimation";
        private Animation mAnimation;

        protected override void Awake()
        {
            // Before base setup, takes over the enabled state of an XDatATreasureResultPanel on
            // the same object, if there is one.
            XDatATreasureResultPanel panel = this.GetComponent<XDatATreasureResultPanel>();
            if (panel != null)
            {
                this.enabled = panel.enabled;
            }

            base.Awake();
        }

        public void Show(RaffleType type, List<TreasureResultItemData> itemList)
        {
            Show();
            bClick = false;
            UIHelper.ListShuffle(itemList);

            if (bInit == false)
                _Init();

            _InitWhenShow(type, itemList);
        }

        /// <summary>
        /// Raises GetAwardEvent on every call, even when the object is inactive and no animation
        /// plays. Returns true without waiting for the animation.
        /// </summary>
        public override bool Hide()
        {
            if ((this.GetAwardEvent != null))
            {
                this.GetAwardEvent(CurrentHideType);
            }

            if (gameObject.activeInHierarchy == true)
            {
                // Stopping first restarts the exit animation instead of running two hide
                // coroutines side by side.
                StopCoroutine("_PlayExitAnimation");
                StartCoroutine("_PlayExitAnimation");
            }

            return true;
        }

        private void _Init()
        {
            _InitComponent();

            bInit = true;
        }

        private void _InitComponent()
        {
            Transform tf = this.transform;
            mAnimation = tf.Find("Animation").animation;

            // The One and Many layouts are each optional. If one is missing, its fields stay null.
            Transform tfOne = tf.Find("Animation/Content/One");
            if (tfOne != null)
            {
                mOneAward = tfOne.gameObject;
                mOneAwardItem = tfOne.Find("Position/TreasureAwardItem").GetComponent<TreasureAwardItem_UI>();

                GameObject btnOk = tfOne.Find("GetButton").gameObject;
                UIEventListener.Get(btnOk).onClick = _OnClickOneOk;

                lbOneAwardOncePrice = tfOne.Find("BuyButton/Num").GetComponent<UILabel>();
                GameObject btnOnce = tfOne.Find("BuyButton").gameObject;
                UIEventListener.Get(btnOnce).onClick = _OnClickOneOnce;
            }

            Transform tfMany = tf.Find("Animation/Content/Many");
            if (tfMany != null)
            {
                mManyAward = tfMany.gameObject;
                mManyAwardRoot = tfMany.Find("AwardRoot");

                GameObject btnOk = tfMany.Find("GetButton").gameObject;
                UIEventListener.Get(btnOk).onClick = _OnClickManyOk;

                lbManyAwardOncePrice = tfMany.Find("BuyButton/Num").GetComponent<UILabel>();
                GameObject btnOnce = tfMany.Find("BuyButton").gameObject;
                UIEventListener.Get(btnOnce).onClick = _OnClickManyOnce;
            }

            // Prefab for the award cells, which are created lazily in the many-award grid.
            mAwardPrefab = cybeZo.FS.LoadPrefabFromResources("UIPrefab/MainInterface/Treasure/TreasureAwardItem");
        }

        private void _InitWhenShow(RaffleType type, List<TreasureResultItemData> itemList)
        {
            // A null list leaves both layouts as they were from the previous Show.
            if (itemList == null)
                return;

            bool isMany = type == RaffleType.Many ? true : false;
            NGUITools.SetActive(mManyAward, isMany);
            NGUITools.SetActive(mOneAward, !isMany);
            if (isMany)
            {
                // Each award goes into the AwardRoot child at the same index. A cell is
                // instantiated once there and reused on later Shows. The list must not hold more
                // items than AwardRoot has children, since GetChild rejects an out-of-range index.
                for (int i = 0, imax = itemList.Count; i < imax; ++i)
                {
                    Transform tf = mManyAwardRoot.GetChild(i);

                    if (tf != null)
                    {
                        if (tf.childCount == 0)
                        {
                            GameObject go = NGUITools.AddChild(tf.gameObject, mAwardPrefab);
                            go.GetComponent<TreasureAwardItem_UI>().Show(itemList[i]);
                        }
                        else
                        {
                            NGUITools.SetActive(tf.GetChild(0).gameObject, true);
                            tf.GetChild(0).GetComponent<TreasureAwardItem_UI>().Show(itemList[i]);
                        }
                    }
                }

                // Hides cells left over from a larger earlier result, e.g. with 10 slots and 8
                // items the cells at index 8 and 9 are hidden.
                if (itemList.Count < mManyAwardRoot.childCount)
                {
                    for (int i = itemList.Count; i < mManyAwardRoot.childCount; ++i)
                    {
                        Transform tf = mManyAwardRoot.GetChild(i);
                        if (tf != null && tf.childCount > 0)
                        {
                            NGUITools.SetActive(tf.GetChild(0).gameObject, false);
                        }
                    }
                }

                if (lbManyAwardOncePrice != null)
                {
                    // Both layouts read their price from raffle data id 2: WholesalePrice for the
                    // many button here, and UnitPrice for the one button.
                    var data = TreasureDataManager.GetInstance().GetData(2);
                    if (data != null)
                    {
                        lbManyAwardOncePrice.text = string.Format("{0}", data.WholesalePrice);
                    }
                }
            }
            else
            {
                // Looks up the single award item again if the reference is empty.
                if (mOneAwardItem == null)
                {
                    mOneAwardItem = mOneAward.transform.Find("Position/TreasureAwardItem").GetComponent<TreasureAwardItem_UI>();
                }

                if (lbOneAwardOncePrice != null)
                {
                    var data = TreasureDataManager.GetInstance().GetData(2);
                    if (data != null)
                    {
                        lbOneAwardOncePrice.text = string.Format("{0}", data.UnitPrice);
                    }
                }

                // The one-award layout shows only the first item. An empty list only logs an
                // error.
                if (itemList.Count > 0)
                    mOneAwardItem.Show(itemList[0]);
                else
                    Debug.LogError("There is not any thing!");
            }
        }

        /// <summary>
        /// Waits for the clip's length before the real hide. With no Animation, it hides at once.
        /// </summary>
        IEnumerator _PlayExitAnimation()
        {
            if (null != mAnimation)
            {
                UIAnimationHelper.Instance.PlayAnimation(mAnimation, this.strExitAnimation, true, 1f);
                float animLength = mAnimation.animation[strExitAnimation].length;
                yield return new WaitForSeconds(animLength);
            }
            base.Hide();
        }

        /// <summary>
        /// Closes with a plain Hide. The guard makes a double click act only once per Show.
        /// </summary>
        private void _OnClickOneOk(GameObject go)
        {
            if (bClick)
                return;

            bClick = true;

            CurrentHideType = TreasureResultHideType.Hide;
            Hide();
        }

        /// <summary>
        /// Requests another single raffle paid in crystals and shows the gray loading panel, which
        /// is fetched once and kept. It then closes with HideAndRequest so subscribers know a
        /// request is pending.
        /// </summary>
        private void _OnClickOneOnce(GameObject go)
        {
            if (bClick)
                return;

            bClick = true;

            CostType costType = CostType.Crystal;
            RaffleType raffleType = RaffleType.One;
            TreasureSystem.GetInstance().RequestTreasureRaffle(costType, raffleType);

            if (mLoadingPanel == null)
                mLoadingPanel = UIManager.Instance.GetPanel<LoadingGrayPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["LoadingGrayPanel"], true);

            if (mLoadingPanel != null)
                mLoadingPanel.Show();

            CurrentHideType = TreasureResultHideType.HideAndRequest;
            Hide();
        }

        private void _OnClickManyOk(GameObject go)
        {
            if (bClick)
                return;

            bClick = true;

            CurrentHideType = TreasureResultHideType.Hide;
            Hide();
        }

        /// <summary>
        /// Same as the single rebuy, but requests a many raffle.
        /// </summary>
        private void _OnClickManyOnce(GameObject go)
        {
            if (bClick)
                return;

            bClick = true;

            CostType costType = CostType.Crystal;
            RaffleType raffleType = RaffleType.Many;
            TreasureSystem.GetInstance().RequestTreasureRaffle(costType, raffleType);

            if (mLoadingPanel == null)
                mLoadingPanel = UIManager.Instance.GetPanel<LoadingGrayPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["LoadingGrayPanel"], true);

            if (mLoadingPanel != null)
                mLoadingPanel.Show();

            CurrentHideType = TreasureResultHideType.HideAndRequest;
            Hide();
        }
    }
}
