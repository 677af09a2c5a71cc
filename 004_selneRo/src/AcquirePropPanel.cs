/*
 * Presents a batch of acquired items as a grid of AcquirePropItem entries that slide in one after
 * another. Callers either call OnShow directly or store a list with AddCache, which is displayed
 * when the acquired-props UI event fires. Exchange events that arrive beforehand are collected, so
 * an entry whose item was converted is handed its replacement. Show builds the grid, starts the
 * enter animation and a staggered tween, and keeps both close controls disabled until the enter
 * clip length plus one second has passed. Hide plays the exit animation before hiding and clears
 * the cache and the exchange records.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using selneRo.Project.Helper;
using selneRo;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using cybeZo;


public class AcquirePropPanel : NGUIBasePanel
{
    /// <summary>
    /// One entry to display. AcquirePropItem reads endTime as seconds and shows it as whole days
    /// when positive.
    /// </summary>
    public struct PropParam
    {
        public int itemID;
        public int itemCount;
        public int endTime;
    }

    private UIGrid mGrid;

   private Animation mAnimation;
    private GameObject itemPrefab;
    private GameObject mHideBtn;
    private GameObject mBgBtn;

    private string mEnterAnimName = "AcquireStuffInAnim";
    private string mExitAnimName = "AcquireStuffOutAnim";
    /// <summary>
    /// Static, so it is shared by every instance and can be filled before the panel exists.
    /// AddCache and every Hide clear it.
    /// </summary>
    private static List<PropParam> mCacheList = new List<PropParam>();
    /// <summary>
    /// Exchange records collected from events and matched by old item id in Show. They persist
    /// until Hide clears them.
    /// </summary>
    private List<OverlapPropExchangeParam> mExchangeList = new List<OverlapPropExchangeParam>();
    /// <summary>
    /// Transforms created by the current Show, in index order, handed to the staggered tween.
    /// </summary>
    private List<Transform> mItemList = new List<Transform>();

    protected override void Initialize()
    {
        base.Initialize();

        InitXData();

        InitComponent();

        AddListener();
    }

    protected override void OnDestroy()
    {
        RemoveListener();

        base.OnDestroy();
    }

    private void InitXData()
    {
        XDataAcquirePropPanel xData = GetComponent<XDataAcquirePropPanel>();
        if (xData != null)
        {
            this.enabled = xData.enabled;
            mGrid = xData.grid;
        }
    }

    private void InitComponent()
    {
        Transform trans = this.transform;

        mAnimation = trans.animation;

        // The button and the background collider both route to the same close handler.
        mHideBtn = UITools.GetUIGameObject(trans, "Center/Button");
        if (mHideBtn)
        {
            UIEventListener.Get(mHideBtn).onClick = OnClickReturn;
        }

        mBgBtn = UITools.GetUIGameObject(trans, "BgCollider");
        if (mBgBtn)
        {
            UIEventListener.Get(mBgBtn).onClick = OnClickReturn;
        }

        // The item prefab path is looked up by key in the UIDefine table.
        itemPrefab = cybeZo.FS.LoadUI(UIPrefabManager.UIDefine["AcquirePropItem"], typeof(GameObject)) as GameObject;
    }

    private void AddListener()
    {
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.UI_LOGI_CONMOD_EXCHANGED_PROPS, OnOverlapPropExchanged);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.UI_LOGI_CONMOD_ACQUIRED_PROPS, OnAcquireProp);
    }

    private void RemoveListener()
    {
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.UI_LOGI_CONMOD_EXCHANGED_PROPS, OnOverlapPropExchanged);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.UI_LOGI_CONMOD_ACQUIRED_PROPS, OnAcquireProp);
    }

    /// <summary>
    /// Only records the exchange and changes nothing on screen. The payload is cast to
    /// OverlapPropExchangeParam.
    /// </summary>
    private void OnOverlapPropExchanged(object param)
    {
        var info = (OverlapPropExchangeParam)param;
        mExchangeList.Add(info);
    }

    private void OnAcquireProp(object param)
    {       
        // Ignores the event payload and shows whatever AddCache stored; an empty cache does
        // nothing.
        if (mCacheList.Count > 0)
        {
            OnShow(mCacheList);
        }
    }

    private void OnClickReturn(GameObject go)
    {
        Hide();
    }

    public static void OnCreate()
    {
        // The panel is fetched or created, hidden right away through the base hide without an exit
        // animation, and placed at local z 30.
        var panel = PlayerUIManager.UIManager.Instance.GetPanel<AcquirePropPanel>(UIPrefabManager.UIDefine["AcquirePropPanel"], true);
        if (panel != null)
        {
            panel.OnHideImm();
            panel.transform.localPosition = new Vector3(0f, 0f, 30f);
        }
    }

    public static void AddCache(List<PropParam> list)
    {
        // Cleared first, so a null list leaves the cache empty instead of keeping a previous
        // batch.
        mCacheList.Clear();

        if (list == null)
        {
            return;
        }

        mCacheList.AddRange(list);
    }

    public static void OnShow(List<PropParam> list)
    {
        if (list != null)
        {
            // Fetches or creates the panel through the UI manager each time, so static callers
            // need no reference.
            var panel = PlayerUIManager.UIManager.Instance.GetPanel<AcquirePropPanel>(UIPrefabManager.UIDefine["AcquirePropPanel"], true);
            panel.Show(list);
        }
    }

    // 播放出场动画
    public static void OnHide()
    {
        var panel = PlayerUIManager.UIManager.Instance.GetPanel<AcquirePropPanel>(UIPrefabManager.UIDefine["AcquirePropPanel"], true);
        panel.Hide();
    }

    public void Show(List<PropParam> list)
    {
        if (list == null)
        {
            return;
        }

        Show();

        // Both close controls stay unclickable until DelayActiveBtn re-enables them.
        SetBtnState(false);

        if (mAnimation != null)
        {
            // 播放动画
            if (mAnimation.isPlaying)
            {
                mAnimation.Stop();
            }

            UIAnimationHelper.Instance.PlayAnimation(mAnimation, mEnterAnimName, true, 1f);
        }

        // Emptied before the prefab callback refills it, so the tween sees only this batch's
        // entries.
        mItemList.Clear();
     
        UITools.PreparePrefab(this.mGrid.transform, list.Count, itemPrefab,
            (GameObject go, int index) => {
                // Names are zero padded to four digits; index 7 gives 0007.
                go.name = index.ToString("D4");
                mItemList.Add(go.transform);
                // Each entry starts five cell widths right of the grid origin; for example, a cell
                // width of 120 gives x = 600.
                go.transform.localPosition = new Vector3(this.mGrid.cellWidth * 5, 0, 0);

                AcquirePropItem item = go.GetComponent<AcquirePropItem>();
                if (item != null)
                {
                    item.ShowInfo(list[index]);

                    // Takes the first record whose old id equals this entry's item id, so
                    // duplicate entries of one item all match that same record.
                    int ptrIndex = this.mExchangeList.FindIndex((OverlapPropExchangeParam data) =>
                    {
                        return data.oldItemID == item.itemID;
                    });

                    if (ptrIndex >= 0)
                    {
                        PropParam param = new PropParam();
                        var tParam = this.mExchangeList[ptrIndex];
                        param.itemID = tParam.newItemID;
                        param.itemCount = this.mExchangeList[ptrIndex].newItemCount;
                        item.ShowExchangeInfo(param);
                    }
                    else
                    {
                        // An explicit id 0 makes the entry skip its delayed exchange step.
                        PropParam param = new PropParam();
                        param.itemID = 0;
                        param.itemCount = 0;
                        item.ShowExchangeInfo(param);
                    }
                }
            });
    

        // The helper invokes the callback for each entry, which arms that entry's finish handler
        // through OnTweenStart. The values 25 and 0.1 are passed through to the helper.
        IEnumerator yielder = UITools.UIGridSmoothTween(this.mGrid,
            this.mItemList,
            (GameObject go) =>
            {
                AcquirePropItem item = go.GetComponent<AcquirePropItem>();
                if (item != null)
                {
                    item.OnTweenStart();
                }
            }, 25f, 0.1f);

        StopCoroutine(yielder);
        StartCoroutine(yielder);

        // Started by name. It waits for the enter clip plus one second; for example, a 1.5 s clip
        // gives 2.5 s.
        StartCoroutine("DelayActiveBtn");
    }

    public override bool Hide()
    {
        // Returns true at once while the exit animation runs in a coroutine, and base.Hide happens
        // only at the coroutine's end. The shared cache and the exchange records are cleared
        // immediately.
        StartCoroutine("PlayHideAnimation");

        mCacheList.Clear();
        this.mExchangeList.Clear();

        return true;
    }

    /// <summary>
    /// Hides at once, with no animation, and leaves the cache and the exchange records as they are.
    /// </summary>
    public void OnHideImm()
    {
        base.Hide();
    }

    private IEnumerator PlayHideAnimation()
    {
        if (mAnimation != null)
        {
            // 播放动画
            if (mAnimation.isPlaying)
            {
                mAnimation.Stop();
            }

            UIAnimationHelper.Instance.PlayAnimation(mAnimation, mExitAnimName, true, 1f);

            // Waits for the exit clip's length. Without an Animation component, base.Hide runs in
            // the same call.
            yield return new WaitForSeconds(mAnimation[mExitAnimName].length);
        }

        base.Hide();
    }

    private IEnumerator DelayActiveBtn()
    {
        if (mAnimation != null)
        {
            // Without an Animation component the buttons are re-enabled immediately.
            yield return new WaitForSeconds(mAnimation[mEnterAnimName].length + 1f);
        }

        SetBtnState(true);
    }

    private void SetBtnState(bool bEnable)
    {
        if (mHideBtn)
        {
            // Toggling the colliders is what blocks or allows NGUI clicks on these controls.
            mHideBtn.collider.enabled = bEnable;
        }
        if (mBgBtn)
        {
            mBgBtn.collider.enabled = bEnable;
        }
    }
}
