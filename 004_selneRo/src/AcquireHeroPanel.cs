/*
 * Shows a reveal of a newly acquired hero, one hero at a time. The time-limited-item manager's
 * onAcquired event adds item ids to a queue, but only for role cards that the store helper says
 * should be shown and that are not already waiting. If the panel is hidden, one entry is shown at
 * once. Each shown entry restarts the enter animation and requests the hero's default-skin
 * picture, which arrives through a callback. Pressing OK hides the panel and shows the next queued
 * id, so heroes acquired in a burst appear in arrival order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using selneRo.DataManager.HeroSkins;
using selneRo.GameLogic.Store;
using selneRo.Project.Helper;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.GameLogic.GameHallLogic;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo;
using cybeZo;


public class AcquireHeroPanel : NGUIBasePanel
{
    private UITexture mHeroTex;
    private Animation mAnimation;
    private GameObject mEffectRoot;
    private GameObject mEffect;
    private GameObject mEffectPrefab;

    private string mEnterAnimName = "AcquireHeroInAnim";
    /// <summary>
    /// Pending hero item ids in arrival order. An id cannot be queued twice while it waits, but
    /// once dequeued the same id can be queued again.
    /// </summary>
    private Queue<int> mAcquireQueue = new Queue<int>();


    /// <summary>
    /// Component references are filled before the acquisition listener is attached, so an event
    /// raised right after attaching finds them ready.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();

        InitXData();

        InitComponent();

        AddListener();
    }

    protected override void  OnDestroy()
    {
        // Detaches from the singleton manager so it stops calling into a destroyed panel.
        RemoveListener();

        base.OnDestroy();
    }

    private void InitXData()
    {
        // Without the data component the enabled flag is left as it is and mHeroTex stays null,
        // which the picture callback in Show checks for.
        XDataAcquireHeroPanel xData = GetComponent<XDataAcquireHeroPanel>();
        if (xData != null)
        {
            this.enabled = xData.enabled;
            mHeroTex = xData.hero;
        }
    }

    private void InitComponent()
    {
        Transform trans = this.transform;

        mAnimation = trans.animation;
        mEffectRoot = UITools.GetUIGameObject(trans, "Center");

        GameObject btn = UITools.GetUIGameObject(trans, "Center/Button");
        if (btn)
        {
            // After the first hero, the OK button is the only path that advances the queue.
            UIEventListener.Get(btn).onClick = OnClickOK;
        }

        // Loaded once here; it is instantiated under mEffectRoot only the first time PlayEffect
        // runs.
        mEffectPrefab = cybeZo.FS.LoadUI("Effect/Common/YXHQ_TX", typeof(GameObject)) as GameObject;
    }

    private void AddListener()
    {
        TSingleton<TimeLimitItemMgr>.GetInstance().onAcquired += OnAcquiredItem;
    }

    private void RemoveListener()
    {
        TSingleton<TimeLimitItemMgr>.GetInstance().onAcquired -= OnAcquiredItem;
    }

    private void OnAcquiredItem(int itemId)
    {
        // Unknown ids and items that are not role cards are ignored. Example: ids 101 and 102
        // arriving while hidden; 101 is queued and shown at once, and 102 waits until OK is
        // pressed.
        BattleProp prop = TSingleton<BattlePropManager>.GetInstance().GetData(itemId);
        if (prop != null && prop.ClassType == PropClassType.PRO_ROLE_CARD)
        {
            bool bShow = StoreHelper.CheckShowOwned(
                StoreItem.BelongingType.HERO, itemId);
            if (bShow && !mAcquireQueue.Contains(itemId))
            {
                mAcquireQueue.Enqueue(itemId);

                // When the panel is already visible, the id just waits in the queue for OnClickOK.
                if (!IsShow)
                {
                    OnCheck();
                }
            }
        }
    }

    private void OnClickOK(GameObject go)
    {
        // Hide comes before OnCheck, so the next id reopens the panel and its enter animation
        // restarts from the beginning.
        Hide();
        OnCheck();
    }

    /// <summary>
    /// Creating the panel and hiding it at once leaves it instantiated with its listener attached
    /// while invisible, so acquisitions are caught before it is ever shown.
    /// </summary>
    public static void OnCreate()
    {
        PlayerUIManager.UIManager.Instance.GetPanel<AcquireHeroPanel>(
            UIPrefabManager.UIDefine["AcquireHeroPanel"], true).Hide();
    }

    public void Show(int heroId)
    {
        Show();

        // 播放动画
        if (mAnimation)
        {
            // A running clip is stopped so each queued hero gets the enter animation from its
            // start.
            if (mAnimation.isPlaying)
            {
                mAnimation.Stop();
            }

            UIAnimationHelper.Instance.PlayAnimation(mAnimation, mEnterAnimName, true, 1f);
        }

        // 设置图片
        int skinid3d = TSingleton<HeroSkinsDataManager>.GetInstance().GetHeroDefaultSkinID(heroId);

        HeroPictureManager.Instance.GetHeroSkinPicture(skinid3d, delegate(Texture2D tex)
        {
            if (mHeroTex && tex != null)
            {
                mHeroTex.mainTexture = tex;
            }
        });
    }

    private void PlayEffect()
    {
        if (mEffect == null)
        {
            // The effect object is created once and reused; later calls only rerun the
            // show-then-hide coroutine.
            mEffect = NGUITools.AddChild(mEffectRoot, mEffectPrefab);
            if (mEffect != null)
            {
                mEffect.AddComponent<NGUISortingLayer>();
                NGUITools.SetLayer(mEffect, mEffectRoot.layer);
            }
        }

        IEnumerator yielder = DelayPlayEffect(mEffect, 6f);
        StopCoroutine(yielder);
        StartCoroutine(yielder);
    }

    /// <summary>
    /// Activates the effect, waits the given seconds (6 from PlayEffect), then deactivates it. Both
    /// steps check the object still exists, since it can be destroyed during the wait.
    /// </summary>
    private IEnumerator DelayPlayEffect(GameObject effect, float time)
    {
        if (effect)
        {
            effect.SetActive(true);
        }

        yield return new WaitForSeconds(time);

        if (effect)
        {
            effect.SetActive(false);
        }
    }

    public override bool Hide()
    {
        return base.Hide();
    }

    private void OnCheck()
    {
        // An empty queue does nothing, so the panel stays hidden after the last OK.
        if (mAcquireQueue.Count > 0)
        {
            Show(mAcquireQueue.Dequeue());
        }
    }
}
