/*
 * Lists month-card products in a recycled scroll view. Initialize binds the scroll view from
 * XData, loads the item template and fetches the product list once. Show then passes that list to
 * DynamicScrollView, whose OnInitItem callback hands each DynamicChargeData to a StoreCardItem.
 * LateUpdate keeps loading rows once the list has been shown, and Hide plays a closing animation
 * in a coroutine before running the base hide.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Helper;
using selneRo;
using selneRo.DataManager;
using selneRo.GameLogic.Others.ChargeSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.UIDataManager;

public class StoreCardPanel : NGUIBasePanel
{
    private UIScrollView mSv;
    private Animation mAnimation;
    private List<DynamicChargeData> mCardList;
    private string mHideAnimName = "PromptBackAnimation";
    private bool mIsLateUpdate = false;

    private DynamicScrollView<DynamicChargeData> mDynamicSv = new DynamicScrollView<DynamicChargeData>();

    protected override void Initialize()
    {
        base.Initialize();

        // Order matters: InitData needs mSv from InitXData to set up the dynamic scroll view.
        InitXData();
        InitData();
        InitComponent();
    }

    private void InitXData()
    {
        XDataStoreCardPanel UIRoot = GetComponent<XDataStoreCardPanel>();
        if (UIRoot != null)
        {
            this.enabled = UIRoot.enabled;
            this.mSv = UIRoot.scrollView;
        }
    }

    private void InitData()
    {
        GameObject itemPrefab = (GameObject)cybeZo.FS.LoadUI(UIPrefabManager.UIDefine["StoreCardItem"], typeof(GameObject));
        if (mDynamicSv != null && itemPrefab != null && mSv != null)
        {
            mDynamicSv.Init(itemPrefab, mSv);
        }

        // The list is fetched and its background colours updated only once, here, so every later
        // Show displays the same list.
        mCardList = ChargeSystem.GetInstance().GetShowProductList_MonthCard();
        ChargeSystem.GetInstance().UpdateBgColor(mCardList);
    }

    private void InitComponent()
    {
        Transform root = transform;

        Transform tmpTransform = root.Find("Animation");
        if (tmpTransform)
        {
            mAnimation = tmpTransform.GetComponent<Animation>();
        }

        tmpTransform = root.Find("Animation/DarkBg/ReturnButton/ReturnButton");
        if (tmpTransform)
        {
            UIEventListener.Get(tmpTransform.gameObject).onClick = OnClickReturn;
        }
    }

    /// <summary>
    /// mIsLateUpdate stays false until the first ShowList, so rows are loaded each frame only after
    /// data has been bound.
    /// </summary>
    private void LateUpdate()
    {
        if (mIsLateUpdate && mDynamicSv != null)
        {
            mDynamicSv.DynamicLoad();
        }
    }

    
    void Update()
    {
        // Escape works as a back key only when ThirdPtfMgr reports it supported for this panel's
        // instance ID, which Show registers and Hide resets.
        if( ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
        {
            OnClickReturn(null);
        }
    }

    public override void Show()
    {
        base.Show();
        ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
        InitShow();
    }

    private void InitShow()
    {
        ShowList();
    }

    private void ShowList()
    {
        if (mCardList != null && mDynamicSv != null)
        {
            mDynamicSv.InitData(mCardList, OnInitItem);
        }

        mIsLateUpdate = true;
        if (mDynamicSv != null)
        {
            mDynamicSv.ResetPosition();
        }
    }

    private void OnInitItem(DynamicScrollItem item, DynamicChargeData info)
    {
        if (item != null)
        {
            // Rows are named by zero-padded data index, so index 7 becomes 0007.
            item.name = item.dataIndex.ToString("D4");

            StoreCardItem cardItem = item.GetComponent<StoreCardItem>();

            if (cardItem != null)
            {
                cardItem.ShowInfo(info);
            }
        }
    }

    public override bool Hide()
    {
        ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), gameObject.name);

        // Returns true at once; the base hide runs only after the animation ends, and it is not
        // reached from here if the panel is already inactive.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine("PlayHideAnim");
        }
        return true;
    }

    IEnumerator PlayHideAnim()
    {
        if (mAnimation != null)
        {
            mAnimation.Stop();
            UIAnimationHelper.Instance.PlayAnimation(mAnimation, mHideAnimName, true, 1);
            // Waits for the clip's full length before calling base.Hide, so the closing animation
            // plays out before the panel is hidden.
            yield return new WaitForSeconds(mAnimation[mHideAnimName].length);
        }
        base.Hide();
    }

    private void OnClickReturn(GameObject go)
    {
        Hide();
    }
}
