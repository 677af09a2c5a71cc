/*
 * Shows a diamond price and a coin price, with an "or" marker between them when both are valid,
 * and lays them out through a UITable or UIGrid on the root. Awake takes the references from
 * XDataStorePriceDisplay. Init then wires clicks so the clicked tag raises onClickPrice with its
 * PriceType. ShowState sets the alpha of one tag.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameLogic.Store;

public class StorePriceDisplay : MonoBehaviour
{
    //价格显示状态
    public enum PriceState
    {
        Active,
        Unactive
    }

    //价格显示类型
    public enum PriceType
    {
        Diamond = 8,
        Coin = 7,
    }

    //根节点
    private GameObject mRootObj;

    //钻石价格内容
    private GameObject mDiamondTag;
    private UILabel mDiamondNumLb;

    //或 间隔
    private GameObject mOrTag;

    //银币价格内容
    private GameObject mCoinTag;
    private UILabel mCoinNumLb;

    //间隔组件
    private UITable mTable;
    private UIGrid mGrid;

    //点击值
    private UnityEngine.Events.UnityAction<PriceType> mOnClickPrice;


    #region Public函数
    public event UnityEngine.Events.UnityAction<PriceType> onClickPrice
    {
        add
        {
            mOnClickPrice += value;
        }
        remove
        {
            if (mOnClickPrice != null)
            {
                mOnClickPrice -= value;
            }
        }
    }

    private void Awake()
    {
        XDataStorePriceDisplay dataScript = GetComponent<XDataStorePriceDisplay>();
        if (dataScript != null)
        {
            this.enabled = dataScript.enabled;
            mRootObj = dataScript.root;

            mDiamondTag = dataScript.diamondTag;
            mDiamondNumLb = dataScript.diamondNum;

            mOrTag = dataScript.orTag;

            mCoinTag = dataScript.coinTag;
            mCoinNumLb = dataScript.coinNum;
        }

        Init();
    }
    #endregion

    //初始化组件
    private void Init()
    {
        if (mRootObj != null)
        {
            // A UIGrid is looked up only when the root has no UITable, so at most one layout
            // component is kept.
            mTable = mRootObj.GetComponent<UITable>();
            if (mTable == null)
            {
                mGrid = mRootObj.GetComponent<UIGrid>();
            }
        }

        // A tag without a collider gets no click handler and never raises onClickPrice.
        if (mDiamondTag
            && mDiamondTag.collider)
        {
            UIEventListener.Get(mDiamondTag).onClick =
                (GameObject item) => { 
            
                    if (mOnClickPrice != null)
                        mOnClickPrice(PriceType.Diamond); 
                };
        }

        if (mCoinTag
            && mCoinTag.collider)
        {
            UIEventListener.Get(mCoinTag).onClick =
                (GameObject item) =>
                {
                    if (mOnClickPrice != null)
                        mOnClickPrice(PriceType.Coin);
                };
        }
    }

    //展示价格(钻石价格,银币价格)
    public void ShowPrice(int diamondPrice, int coinPrice)
    {
        // A price of 0 or below hides its tag. The labels are still written, so a hidden tag keeps
        // the number.
        NGUITools.SetActive(mDiamondTag, diamondPrice > 0);
        NGUITools.SetActive(mCoinTag, coinPrice > 0);

        //显示间隔"或"
        NGUITools.SetActive(mOrTag,BasePriceDisplay.IsValid(diamondPrice) 
            && BasePriceDisplay.IsValid(coinPrice));

        if (mDiamondNumLb)
        {
            mDiamondNumLb.text = diamondPrice.ToString();
        }
        if (mCoinNumLb)
        {
            mCoinNumLb.text = coinPrice.ToString();
        }

        //重排
        Reposition();
    }

    //展示状态
    public void ShowState(PriceType type,float alpha)
    {
        if (type == PriceType.Diamond)
        {
            SetState(mDiamondTag, alpha);
        }
        else if (type == PriceType.Coin)
        {
            SetState(mCoinTag, alpha);
        }
    }

    //设置对象透明度
    private void SetState(GameObject obj,float alpha)
    {
        if (obj == null)
        {
            return;
        }

        // The tag's own widget takes precedence; child widgets are changed only when the tag has
        // no widget of its own.
        UIWidget wgt = obj.GetComponent<UIWidget>();
        if (wgt != null)
        {
            wgt.alpha = alpha;
        }
        else
        {
            UIWidget[] wgtList = obj.GetComponentsInChildren<UIWidget>();
            if (wgtList != null)
            {
                for (int i = 0, count = wgtList.Length; i < count; ++i)
                {
                    wgtList[i].alpha = alpha;
                }
            }
        }
    }

    //刷新posiion位置
    private void Reposition()
    {
        // repositionNow asks the layout to rearrange itself. The grid is tried first, though Init
        // leaves only one of the two set.
        if (mGrid != null)
        {
            mGrid.repositionNow = true;
            return;
        }

        if (mTable != null)
        {
            mTable.repositionNow = true;
            return;
        }
    }
}
