/*
 * Runs the store's special-offer banner page. On initialization it reads the SPECIALOFFER activity
 * from PackageSystem, sorts its items by data.sort, turns each into a TextureInfo and enables one
 * page indicator per banner. The first Show waits for the end of a frame before fetching the
 * TextureWrapContentPanel and handing it the array; later Shows pass the array at once. Centering
 * events from the UICenterOnChild under the wrap object move the lit indicator to the centered
 * banner's index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;
using selneRo.GameLogic.Others.PackageSystem;
using PlayerUIManager;
using selneRo.Project;

/// <summary>
/// 商场-特惠
/// </summary>
public class StoreRecommendPanel : NGUIBasePanel
{
    /// <summary>
    /// Index of the indicator currently lit. It starts at 0 and is replaced only when a light is
    /// switched off in favor of a different index.
    /// </summary>
    private int lastTextureWrapIndex;

    /// <summary>
    /// Last object reported by onCenter, kept so repeat events for the same banner are ignored.
    /// </summary>
    private GameObject mTempTextureWrapCenterObj;

    private GameObject mTextureWrapObj;
    private GameObject[] mTextureWrapLightArray;

    private TextureWrapContentPanel mTextureWrapPanel;
    private UICenterOnChild mCenterChild;

    /// <summary>
    /// Set once DelayInit has run; until then each Show starts DelayInit instead of showing
    /// directly.
    /// </summary>
    private bool mIsInitFinished = false;
    private TextureWrapContentPanel.TextureInfo[] mTextureInfoArray;

    protected override void Initialize()
    {
        base.Initialize();

        // XData has to be read first, because InitComponent looks up the centering component under
        // mTextureWrapObj. InitData then builds the texture array before the indicators are
        // counted from it.
        InitXData();
        InitComponent();

        InitData();
    }

    private void InitXData()
    {
        XDataStoreRecommendPanel lXData = this.GetComponent<XDataStoreRecommendPanel>();
        if (null != lXData)
        {
            enabled = lXData.enabled;

            //滚图
            mTextureWrapObj = lXData.textureWrap;
            mTextureWrapLightArray = lXData.textureWrapLight;
        }
    }

    private void InitComponent()
    {
        Transform tTrans = this.transform;

        if(mTextureWrapObj)
        {
            mCenterChild = UITools.GetUIComponent<UICenterOnChild>(mTextureWrapObj.transform, "WrapContent");
            if(mCenterChild != null)
            {
                mCenterChild.onCenter += OnTextureWrapCenter;
            }
        }
    }

    IEnumerator DelayInit()
    {
        // The component lookup and the first display wait until the end of the frame in which Show
        // started this coroutine.
        yield return new WaitForEndOfFrame();

        if(mTextureWrapObj && mTextureWrapPanel == null)
        {
            mTextureWrapPanel = mTextureWrapObj.GetComponent<TextureWrapContentPanel>();
        }

        mIsInitFinished = true;

        ShowTextureWrap();
    }

    private void InitData()
    {
        UpdateTextureInfo();

        InitTextureWrapLightCount();
    }

    /// <summary>
    /// Init滚图箭头个数
    /// </summary>
    private void InitTextureWrapLightCount()
    {
        if(mTextureWrapLightArray == null)
        {
            return;
        }

        int lTextureCount = 0;

        if(mTextureInfoArray != null)
        {
            lTextureCount = mTextureInfoArray.Length;

            // A single banner needs no page indicator, so a count of one is treated as zero. For
            // example, 3 banners with 5 lights enables lights 0 to 2 and hides 3 and 4, while 1
            // banner hides all five.
            if(lTextureCount == 1)
            {
                lTextureCount = 0;
            }
        }

        for (int i = 0; i < mTextureWrapLightArray.Length; i++)
        {
            if(i < lTextureCount)
            {
                mTextureWrapLightArray[i].SetActive(true);
            }
            else
            {
                mTextureWrapLightArray[i].SetActive(false);
            }
        }
    }

    // 添加监听
    private void AddListener()
    {
        
    }

    // 移除监听
    private void RemoveListener()
    {
        if(mCenterChild != null)
        {
            mCenterChild.onCenter -= OnTextureWrapCenter;
        }
    }

    private void OnTextureWrapCenter(GameObject go)
    {
        // Each newly centered object lights the indicator at its item index and darkens the last
        // one. For example, last index 0 and new index 2 lights 2, darkens 0 and stores 2. Indexes
        // past the end of the light array are skipped.
        if(mTempTextureWrapCenterObj != go)
        {
            TextureWrapContentItem lItem = go.GetComponent<TextureWrapContentItem>();
            if(lItem == null)
            {
                return;
            }

            int lCurrentIndex = lItem.index;

            if (mTextureWrapLightArray != null)
            {
                if(lCurrentIndex < mTextureWrapLightArray.Length)
                {
                    Transform lLight = mTextureWrapLightArray[lCurrentIndex].transform.Find("Light");

                    if(lLight)
                    {
                        lLight.gameObject.SetActive(true);
                    }
                }

                if (lastTextureWrapIndex >= 0 && lCurrentIndex != lastTextureWrapIndex && lastTextureWrapIndex < mTextureWrapLightArray.Length)
                {
                    Transform lLight = mTextureWrapLightArray[lastTextureWrapIndex].transform.Find("Light");

                    if(lLight)
                    {
                        lLight.gameObject.SetActive(false);
                    }

                    lastTextureWrapIndex = lCurrentIndex;
                }
            }

            mTempTextureWrapCenterObj = go;
        }
    }

    public override void Show()
    {
        base.Show();

        if (mIsInitFinished)
        {
            ShowTextureWrap();
        }
        else
        {
            StartCoroutine("DelayInit");
        }
    }

    private void ShowTextureWrap()
    {
        if(mTextureWrapPanel != null)
        {
            mTextureWrapPanel.Show(mTextureInfoArray);
        }
    }

    private void UpdateTextureInfo()
    {
        // When the activity is missing or has no items, mTextureInfoArray stays null and no
        // indicators are shown. TextureWrapContentPanel.Show then returns at once on the null
        // array.
        int lActivityID = (int)ActiveActiveType.SPECIALOFFER;
        if (PackageSystem.GetInstance().operatorActivityMgr.activityDic.ContainsKey(lActivityID))
        {
            OperatorActivityInfo lActivityInfo = PackageSystem.GetInstance().operatorActivityMgr.activityDic[lActivityID];

            if(lActivityInfo == null)
            {
                return;
            }
            
            List<OperatorActivityItemInfo> lActivityItemList = lActivityInfo.activityItemList;

            if(lActivityItemList == null)
            {
                return;
            }

            if (lActivityItemList.Count <= 0)
            {
                return;
            }

            mTextureInfoArray = new TextureWrapContentPanel.TextureInfo[lActivityItemList.Count];

            // The activity's own list is sorted in place by data.sort in ascending order, and
            // array slot i follows that order.
            lActivityItemList.Sort((OperatorActivityItemInfo infoA, OperatorActivityItemInfo infoB) =>
            {
                return infoA.data.sort.CompareTo(infoB.data.sort);
            });

            for (int i = 0, iLength = lActivityItemList.Count; i < iLength; i++)
            {
                mTextureInfoArray[i] = new TextureWrapContentPanel.TextureInfo();
                mTextureInfoArray[i].url = UIStringHelper.GetLanguageString(lActivityItemList[i].data.description);
                // The file name joins the activity item ID and the current language ID; for
                // example ID 7 and language 2 give 7_2.jpg. The url is the language string
                // returned for the item's description.
                mTextureInfoArray[i].name = string.Format("{0}_{1}.jpg", lActivityItemList[i].ID, LanguageManager.GetInstance().GetCurLanguageId());//多语言
                mTextureInfoArray[i].buttonJump = (int)lActivityItemList[i].data.buttonJumpType;
                mTextureInfoArray[i].type = HttpTextureManager.HttpDownLoadType.TYPE_2;
            }
        }
    }
}
