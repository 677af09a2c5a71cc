/*
 * Fills the three labels of a cloud award row from a CloudAwardInfo, turning the period and buy
 * count into text by appending an empty string.
 */
using UnityEngine;
using selneRo.GameLogic.Others.CloudSystem;
using selneRo.Project.UIScript;

public class StoreCloudAwardItem : MonoBehaviour
{
    #region UPROPERTY
    private UILabel mPeriod;
    private UILabel mName;
    private UILabel mBuyNum;
    #endregion

    #region UFUCTION
    void Awake()
    {
        XDataStoreCloudAwardItem mData = GetComponent<XDataStoreCloudAwardItem>();
        if (mData != null)
        {
            // The label references come only from the XData component; without it they stay null.
            this.enabled = mData.enabled;
            this.mPeriod = mData.Period;
            this.mName = mData.Name;
            this.mBuyNum = mData.BuyNum;
        }

        Init();
    }

    private void Init()
    {

    }

    public void UpdateItemInfo(CloudAwardInfo info)
    {
        mPeriod.text = info.period + string.Empty;
        mName.text = info.name;
        mBuyNum.text = info.buyNum + string.Empty;
    }
    #endregion
}
