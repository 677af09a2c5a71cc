/*
 * Displays one acquired item in the acquire-prop panel as a large award icon under mRoot, with a
 * caption whose form depends on the item kind. The panel calls ShowInfo with the item and then
 * ShowExchangeInfo with its replacement, using id 0 for none. It calls OnTweenStart when the
 * entry's slide-in begins. When the spring tween finishes, a short particle effect and a sound
 * play. If a replacement was set, one second later a second effect plays and ShowInfo reruns with
 * the replacement, which swaps the icon and the caption.
 */
using UnityEngine;
using System.Collections;
using selneRo;
using selneRo.Project.Helper;


public class AcquirePropItem : MonoBehaviour
{
    private UILabel mNameLb;
    private GameObject mRoot;

    private GameObject mEffectRoot;
    private GameObject mEffect1;
    private GameObject mEffect2;
    private GameObject mEffect1Prefab;
    private GameObject mEffect2Prefab;

    private GameObject mDescObj;
    private UISprite mMoneyIcon;
    private UILabel mMoneyCountLb;

    /// <summary>
    /// The item this entry turns into after the reveal. An itemID of 0, the struct's default value,
    /// means no exchange.
    /// </summary>
    private AcquirePropPanel.PropParam mNewPropInfo;

    /// <summary>
    /// Set by ShowInfo even when the prop lookup fails. The panel compares it against exchange
    /// records.
    /// </summary>
    public int itemID
    {
        get;
        private set;
    }

	/// <summary>
	/// Runs when the panel instantiates the prefab, so references exist before ShowInfo is called.
	/// </summary>
	private void Awake()
	{
        InitXData();

        InitComponent();
	}

    private void InitXData()
    {
        XDataAcquirePropItem xData = GetComponent<XDataAcquirePropItem>();
        if (xData != null)
        {
            this.enabled = xData.enabled;
            mNameLb = xData.name;
            mRoot = xData.root;
        }
    }

    private void InitComponent()
    {
        Transform trans = this.transform;

        mEffectRoot = UITools.GetUIGameObject(trans, "Bg");
        mDescObj = UITools.GetUIGameObject(trans, "Desc");
        mMoneyIcon = UITools.GetUIComponent<UISprite>(trans, "Desc/Sprite");
        mMoneyCountLb = UITools.GetUIComponent<UILabel>(trans, "Desc/Num");

        // Each item instance loads its own pair of effect prefabs; they are instantiated only when
        // first played.
        mEffect1Prefab = cybeZo.FS.LoadUI("Effect/Common/QHDJ_TX_01", typeof(GameObject)) as GameObject;
        mEffect2Prefab = cybeZo.FS.LoadUI("Effect/Common/QHDJ_TX_02", typeof(GameObject)) as GameObject;
    }

    // 现在一定的界面上显示获得物品的具体模型 和名字
    public void ShowInfo(AcquirePropPanel.PropParam info)
    {
        // itemID is assigned before the lookup, so an unknown id is still recorded but leaves the
        // previous icon and caption untouched.
        itemID = info.itemID;
 
       var prop = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.Prop.GameProp
            .ConcreteProp.BattlePropManager>.GetInstance().GetData(itemID);
        if (prop == null)
        {
            return;
        }

        // 处理一些特殊的属性物品
        if (BaseAward.IsMoney(itemID))
        {
            // 金币和钻石
            if (mNameLb)
            {
                mNameLb.text = string.Empty;
            }
            // Money items clear the name and show the Desc block instead. The block holds the
            // currency sprite chosen from the class type and the plain count.
            UITools.SetActive(mDescObj, true);
            if (mMoneyIcon)
            {
                mMoneyIcon.spriteName = EnumHelper.MoneyIcon(prop.ClassType);
            }
            if (mMoneyCountLb)
            {
                mMoneyCountLb.text = info.itemCount.ToString();
            }
        }
        else if (prop.ClassType == selneRo.Project.Assets.Scripts.Prop.GameProp.PropClassType.PRO_TALENT_RUNE)
        {
            // 英雄天赋符文不显示名字
            if (mNameLb)
            {
                mNameLb.text = string.Empty;
            }
            // Talent runes reuse the Desc block with a fixed talent-coin sprite and a signed
            // count; for example, count 5 shows +5.
            UITools.SetActive(mDescObj, true);
            if (mMoneyIcon)
            {
                mMoneyIcon.spriteName = "Talent_Coin";
            }
            if (mMoneyCountLb)
            {
                mMoneyCountLb.text = "+" + info.itemCount.ToString();
            }
        }
        else
        {
            // 普通的物品/英雄
            UITools.SetActive(mDescObj, false);

            if (mNameLb)
            {
                // endTime is taken as seconds and rounded up to whole days. Example: 90000 / 86400
                // ≈ 1.04, ceiling 2, so the line shows 2 followed by UI string 740. Zero or
                // negative endTime adds no line.
                string time = (info.endTime <= 0) ? string.Empty : "\n[fff183](" + Mathf.CeilToInt(info.endTime *1f/ 86400f)
                        + selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(740) + ")";

                // The count line appears only above one: 3 gives "x3", while 1 or less gives
                // nothing.
                string count = info.itemCount <= 1 ? string.Empty : "\n x" + info.itemCount.ToString();

                // Name, optional time line and optional count line are joined; [fff183] is an NGUI
                // color tag that tints the time line.
                mNameLb.text = string.Format("{0}{1}{2}", prop.Name, time, count);
            }
        }

        // The icon is rebuilt for all three kinds, always with count 1; the real count appears
        // only in the caption.
        SetItem(itemID);
    }
    
    public void ShowExchangeInfo(AcquirePropPanel.PropParam info)
    {
        // Only stored here; it takes effect in OnTweenFinished.
        mNewPropInfo = info;
    }

    // 设置材料
    private void SetItem(int itemId)
    {
        // Zero or negative ids keep the current icon.
        if (itemId > 0)
        {
            ClearItem();

            AddAwardItem(mRoot, itemId, 1);
        }
    }

    private void ClearItem()
    {
        if (mRoot != null)
        {
            // Old children are destroyed at once so that a rerun from DelayExchange replaces the
            // icon instead of stacking a second one.
            UITools.DestroyImmediateChildren(mRoot.transform);
        }
    }

    private void AddAwardItem(GameObject root, int itemId, int itemCount)
    {
        GameObject prefab = AwardManager.Instance.GetAwardPrefabByItemID(AwardItemSize.LARGER, itemId);
        if (prefab != null && root != null)
        {
            GameObject go = NGUITools.AddChild(root.gameObject, prefab);
            if (go != null)
            {
                go.SetActive(true);

                BaseAward increment = go.GetComponent<BaseAward>();
                if (increment != null)
                {
                    increment.ShowItemInfo(itemId, itemCount);
                    // The award's own count display is turned off with SetShow(false), and the
                    // award is put on mRoot's layer.
                    increment.SetShow(false);
                    increment.SetLayer(root.layer);
                }
            }
        }
    }

    // 当获得动画结束时出现该物品的特效
    public void  OnTweenStart()
    {
        // Assigning onFinished, rather than adding to it, keeps repeated calls from registering a
        // second handler. Without a SpringPosition the finish effects never play.
        SpringPosition springTween = GetComponent<SpringPosition>();
        if (springTween != null)
        {
            springTween.onFinished = OnTweenFinished;
        }
    }

    // 获得动画结束
    private void OnTweenFinished()
    {
        // 粒子效果
        if (mEffect1 == null)
        {
            // Created once under Bg and reused on later finishes.
            mEffect1 = NGUITools.AddChild(mEffectRoot, mEffect1Prefab);
            if (mEffect1 != null)
            {
                mEffect1.AddComponent<NGUISortingLayer>();
                NGUITools.SetLayer(mEffect1, mEffectRoot.layer);
            }
        }

        // A 0.5 second flash, with audio 1202 played by PlayEffect.
        IEnumerator yielder = PlayEffect(mEffect1, 0.5f);
        StopCoroutine(yielder);
        StartCoroutine(yielder);

        // 兑换动画
        if (mNewPropInfo.itemID > 0)
        {
            // Started by name. If ShowExchangeInfo was never called, mNewPropInfo keeps id 0 and
            // this step is skipped.
            StartCoroutine("DelayExchange");
        }
    }

    private IEnumerator PlayEffect(GameObject effect, float time)
    {
        if (effect)
        {
            effect.SetActive(true);
        }

        cybeZo.TSingleton<galvaTra.Audio.AudioController>.GetInstance().PlayAudio(1202);

        yield return new WaitForSeconds(time);

        if (effect)
        {
            effect.SetActive(false);
        }
    }

    // 如果重复的物品（道具、英灵）要有兑换的特效和兑换后的物品出现
    private IEnumerator DelayExchange()
    {
        // The one-second wait lets the 0.5 second first effect end before the exchange effect
        // starts.
        yield return new WaitForSeconds(1f);

        if (mEffect2 == null)
        {
            mEffect2 = NGUITools.AddChild(mEffectRoot, mEffect2Prefab);
            if (mEffect2 != null)
            {
                mEffect2.AddComponent<NGUISortingLayer>();
                NGUITools.SetLayer(mEffect2, mEffectRoot.layer);
            }
        }

        StartCoroutine(PlayEffect(mEffect2, 0.5f));

        // Reruns ShowInfo with the replacement. ShowInfo does not touch the tween, so this does
        // not trigger another exchange.
        ShowInfo(mNewPropInfo);
    }
}
