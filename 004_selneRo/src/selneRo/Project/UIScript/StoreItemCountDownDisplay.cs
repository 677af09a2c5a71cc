/*
 * Shows the remaining-time countdown for one store item. The owner passes a StoreItem to
 * UpdateItemData, which picks one of three labels by sell type and records ownership and whether
 * EndTime has already passed. Start repeats the label choice and draws once, and Update redraws
 * about once a second. Each redraw sends OnExpire to this GameObject when EndTime is first seen to
 * pass, then writes the remaining time for the sell types that have one. SetTimeActive caches the
 * label's visibility so SetActive runs only on a change.
 */
using UnityEngine;
using selneRo.GameLogic.GameHallLogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;

namespace selneRo.Project.UIScript
{
    public class StoreItemCountDownDisplay : MonoBehaviour
    {
        public UILabel lbRemainLimitTime;
        public UILabel lbRemainDiscountTime;

        private bool bLastExpire;
        private bool mIsOwn = false;
        private StoreItem_UI mStoreItemUI; //父物品
        

        private const float REFRESH_INTERVAL = 1f;	//时间刷新间隔进行优化，减轻Update执行负担
        private UILabel lbPresellLimitTime;
        private float mCurWaitTime = 0; //累积等待时间

        private StoreItem storeItem;
        private UILabel mTimeLabel; //Label
        private bool mTimeActive = true;

        /// <summary>
        /// lbPresellLimitTime is private, so the exported data is its only source.
        /// </summary>
        void Awake()
        {
            // 导出UI数据至Unity Editor
            XDataStoreItemCountDownDisplay data = base.GetComponent<XDataStoreItemCountDownDisplay>();
            
            if (data != null)
            {
                //继承原脚本的enabled状态
                this.enabled = data.enabled;
                
                lbRemainLimitTime = data.lbRemainLimitTime;
                lbRemainDiscountTime = data.lbRemainDiscountTime;
                lbPresellLimitTime = data.lbPresellLimitTime;

            }
        }

        /// <summary>
        /// Repeats UpdateItemData's label choice, then draws the first text at once instead of
        /// waiting a second.
        /// </summary>
        void Start()
        {
            if (storeItem != null)
            {
                if (storeItem.SellsType == StoreItem.SellType.DISCOUNT)
                {
                    mTimeLabel = lbRemainDiscountTime;
                }
                else if (storeItem.SellsType == StoreItem.SellType.PRESELL
                    || storeItem.SellsType == StoreItem.SellType.PRESELLTIMELIMIT)
                {
                    mTimeLabel = lbPresellLimitTime;
                }
                else
                {
                    mTimeLabel = lbRemainLimitTime;
                }
            } else
            {
                mTimeLabel = lbRemainLimitTime;
            }
            if (null != storeItem)
            {
                bLastExpire = StoreHelper.HasExpire(storeItem.EndTime);
            }
            UpdateTimeDisplay();
        }

        void Update()
        {
            if (null == storeItem)
                return;


            // There is no sale-window check here: any bound item is redrawn about once a second,
            // and the reset discards the time past one second.
            mCurWaitTime += Time.deltaTime;
            if (mCurWaitTime > REFRESH_INTERVAL)
            {
                mCurWaitTime = 0;
                UpdateTimeDisplay();
            } 
            
        }


        /// <summary>
        /// DISCOUNT uses the discount label, PRESELL and PRESELLTIMELIMIT use the presell label,
        /// and any other type, or data that is not a StoreItem, uses the limit label.
        /// </summary>
        public void UpdateItemData(object data)
        {
            storeItem = data as StoreItem;
            if (storeItem != null)
            {
                if (storeItem.SellsType == StoreItem.SellType.DISCOUNT)
                {
                    mTimeLabel = lbRemainDiscountTime;
                }
                else if (storeItem.SellsType == StoreItem.SellType.PRESELL
                    || storeItem.SellsType == StoreItem.SellType.PRESELLTIMELIMIT)
                {
                    mTimeLabel = lbPresellLimitTime;
                } else
                {
                    mTimeLabel = lbRemainLimitTime;
                }
                // mIsOwn makes the two presell branches of UpdateTimeDisplay skip their updates.
                mIsOwn = StoreHelper.CheckShowOwned(storeItem.Beloning, storeItem.ItemID);
            } else
            {
                mTimeLabel = lbRemainLimitTime;
            }
            if (null != storeItem)
            {
                // Because bLastExpire is seeded here, an item already past EndTime when it is
                // bound never triggers OnExpire.
                bLastExpire = StoreHelper.HasExpire(storeItem.EndTime);
            }   
        }

        #region 更新时间相关
        void UpdateTimeDisplay()
        {
            if (null != storeItem && null != mTimeLabel)
            {
                // Once bLastExpire is true the check stops, so OnExpire goes out once per change
                // from unexpired to expired; with EndTime five seconds away, it is sent on the
                // first redraw after that moment and not again.
                if (!bLastExpire)
                {
                    bool bExpire = StoreHelper.HasExpire(storeItem.EndTime);
                    if (bExpire)
                    {
                        // Unity's SendMessage calls OnExpire on each script attached to this same
                        // GameObject.
                        gameObject.SendMessage("OnExpire");
                    }
                    bLastExpire = bExpire;
                }
                if (storeItem.SellsType == StoreItem.SellType.TIME_LIMIT_SELL)
                {
                    SetTimeActive(true);
                    mTimeLabel.text = StoreHelper.GetBuyRemainTimeString(storeItem.EndTime);
                }
                else if (storeItem.SellsType == StoreItem.SellType.DISCOUNT)
                {
                    SetTimeActive(true);
                    mTimeLabel.text = StoreHelper.GetBuyRemainTimeString(storeItem.EndTime);
                }
                else if (storeItem.SellsType == StoreItem.SellType.PRESELL)
                {
                    // PRESELL counts down to presellEndTime rather than EndTime; when the item is
                    // owned, neither presell branch changes the label text or its visibility.
                    if (!mIsOwn)
                    {
                        SetTimeActive(true);
                        mTimeLabel.text = StoreHelper.GetBuyRemainTimeString(storeItem.presellEndTime);
                    }
                }
                else if (storeItem.SellsType == StoreItem.SellType.PRESELLTIMELIMIT)
                {
                    if (!mIsOwn)
                    {
                        SetTimeActive(true);
                        mTimeLabel.text = StoreHelper.GetBuyRemainTimeString(storeItem.EndTime);
                    }
                }
                else
                {
                    SetTimeActive(false);
                }
            }

        }
        /// <summary>
        /// mTimeActive starts true, so a first call with true does nothing; one flag serves
        /// whichever label mTimeLabel currently points to.
        /// </summary>
        void SetTimeActive(bool active)
        {
            if (active == mTimeActive)
                return;

            mTimeActive = active;
            if (null != mTimeLabel)
            {
                mTimeLabel.cachedGameObject.SetActive(active);
            }
        }
        #endregion
    }
}
