/*
 * Drives the battle panel that offers a free equipment item after death. The panel has the offered
 * item on the left, a row of random items on the right that can be swapped for a cost, and a
 * revive countdown. Start pulls widgets from XDataDeathFreeEquip, finds child nodes by path,
 * subscribes to level, UI-logic and ReliveCD events, then hides the panel. A BATTLE_FREE_EQUIP
 * event refreshes everything from BattleFreeEquipSystem and starts the GetTimer countdown. Clicks
 * only send requests to that system, and the panel updates when the BATTLE_CHANGE_EQUIP or
 * BATTLE_GET_EQUIP replies arrive. The flags mIsAlive, mIsGet and mIsFreeEquip decide whether
 * revival, claiming or the countdown ending closes the whole panel or only the equipment part.
 */
using UnityEngine;
using System.Collections;
using System;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Helper;

public class DeathFreeEquip : MonoBehaviour
{
    public const int MAX_OPT_COUNT = 6;
    private BattleEquipItem[] mEquipItems;
    private BattleEquipItem mAcceptEquip;
    private UILabel mCostMoneyLabel;
    private UISprite mGetTimer;

    /// <summary>
    /// Incremented once per change reply, not per click. OnClickChange stops sending requests once
    /// it reaches 5, and Hide resets it to zero.
    /// </summary>
    private int mChangeTime;            //换装次数
    /// <summary>
    /// Holds the first positive countdown value seen since the last revive; zero means none has
    /// been recorded yet.
    /// </summary>
    private int mReliveCDTime;          //重生CD时间
    private ReliveCD mReliveCD;     
    private UIWidget mTitleWgt;
    private UIWidget mMoneyWgt;
    private GameObject mLeftObj;
    private GameObject mRightObj;
    private GameObject mReliveTimeObj;
    private GameObject mObj;            //连线显示节点对象
    private int[] mRandomEquipArray;
    /// <summary>
    /// Total length of the claim countdown, used as the divisor for the timer fill. A value of zero
    /// skips the fill update.
    /// </summary>
    private int mMaxChangeTime;         //装备领取停留时间
    /// <summary>
    /// Alpha applied to the cost, title and coin widgets when the change cannot be afforded.
    /// </summary>
    private float mNoMoneyAlpha = 0.5f;
    private bool mIsAlive;
    private bool mIsGet;               //是否领取
    private bool mIsFreeEquip;          //是否接受免费装备
    private Animation mGetAnimation;    //获取装备动画
    private string mGetAnim = "BattleSellEquipAnim";

    public int receiveEquipID { get; private set; }

    #region Public

    void Start()
    {
        XDataDeathFreeEquip data = this.GetComponent<XDataDeathFreeEquip>();
        if (data != null)
        {
            this.enabled = data.enabled;

            // data.acceptEquip must be assigned; a missing BattleEquipItem on it is only logged,
            // and ShowGetEquip then skips the left slot.
            mAcceptEquip = data.acceptEquip.GetComponent<BattleEquipItem>();
            if (mAcceptEquip == null)
            {
                Debug.LogError("The Component can not get!");
            }

            // Builds one BattleEquipItem per configured slot, in the same order as
            // data.equipItems, which is the order ShowRandomEquips fills them.
            int length = data.equipItems.Length;
            mEquipItems = new BattleEquipItem[length];
            for (int i = 0; i < length; ++i)
            {
                mEquipItems[i] = data.equipItems[i].GetComponent<BattleEquipItem>();
                if (mEquipItems[i] == null)
                {
                    Debug.LogError("The Component can not get!");
                }
            }

            mCostMoneyLabel = data.costMoney;
            mGetTimer = data.getTimer;
        }

        // Runs whether or not the data component was found.
        Init();
    }

    /// <summary>
    /// 打开界面
    /// </summary>
    public void Show()
    {
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 显示复活CD状态
    /// </summary>
    public void ShowReliveCD()
    {
        SetReliveCDState(true);
    }

    /// <summary>
    /// 显示免费神装
    /// </summary>
    public void ShowFreeEquip()
    {
        // Show must come first: InitData starts the countdown coroutine only when the object is
        // active, and Unity cannot start coroutines on an inactive object.
        Show();
        Reset();
        InitData();
    }

    void OnDestroy()
    {
        RemoveListener();
    }

    #endregion

    #region Private

    /// <summary>
    /// 关闭界面
    /// </summary>
    private void Hide()
    {
        // Clears the offer flag and change count and stops the countdown; mIsGet and mIsAlive stay
        // as they are until the next Reset.
        mIsFreeEquip = false;
        mChangeTime = 0;
        StopAllCoroutines();

        SetEquipState(false);
        this.gameObject.SetActive(false);
    }

    private void Init()
    {
        InitComponent();
        InitListener();

        SetEquipState(false);

        // Places the panel 100 units up in local space before it is hidden.
        this.transform.localPosition = new Vector3(0, 100f, 0);
        Hide();
    }

    private void InitComponent()
    {

        // Every path below is relative to this object. A missing child leaves its field null, and
        // each setter checks for that before use.
        Transform leftTrans = transform;
        
        //获取免费装备按钮
        Transform objTrans = leftTrans.Find("Left/Component");
        if (objTrans != null)
        {
            // Clicking the "Left/Component" node sends the claim request; the result comes back
            // through OnNotifyGetEquip.
            UIEventListener.Get(objTrans.gameObject).onClick = OnClickGet;
        }
        //更换装备
        objTrans = leftTrans.Find("Right/Bg");
        if (objTrans)
        {
            UIEventListener.Get(objTrans.gameObject).onClick = OnClickChange;
        }

        //文字节点
        objTrans = leftTrans.Find("Right/Label");
        if (objTrans)
        {
            mTitleWgt = objTrans.GetComponent<UIWidget>();
        }

        //货币符号节点
        objTrans = leftTrans.Find("Right/Coin");
        if (objTrans)
        {
            mMoneyWgt = objTrans.GetComponent<UIWidget>();
        }

        //获取装备节点
        objTrans = leftTrans.Find("Left");
        if (objTrans)
        {
            mLeftObj = objTrans.gameObject;
            // Uses the legacy Animation component on the left node, which holds the clip named by
            // mGetAnim.
            mGetAnimation = objTrans.animation;
        }

        //随机装备节点
        objTrans = leftTrans.Find("Right");
        if (objTrans)
        {
            mRightObj = objTrans.gameObject;
        }

        //复活CD节点
        objTrans = leftTrans.Find("Time");
        if (objTrans)
        {
            mReliveTimeObj = objTrans.gameObject;
            mReliveCD = objTrans.GetComponent<ReliveCD>();
        }

        //连线节点
        objTrans = leftTrans.Find("Arrow");
        if (objTrans)
        {
            mObj = objTrans.gameObject;
        }
    }

    private void InitListener()
    {
        //监听战场结束
        LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.BATTLE_END, OnBattleEnd);
        // 监听显示免费神装界面
        UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.BATTLE_FREE_EQUIP, OnNotifyShow);
        //监听通知换装
        UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.BATTLE_CHANGE_EQUIP, OnNotifyChangeEquip);
        //监听通知获取装备
        UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.BATTLE_GET_EQUIP, OnNotifyGetEquip);

        // ReliveCD is subscribed only when the "Time" node carries it, and RemoveListener applies
        // the same check before unsubscribing.
        if (mReliveCD != null)
        {
            mReliveCD.OnHeroAlive += OnNotifyHeroAlive;
            mReliveCD.OnReliveCD += OnNotifyReliveCD;
        }
    }

    private void InitData()
    {
        mIsFreeEquip = true;
        ShowGetEquip(BattleFreeEquipSystem.GetInstance().equipItemID);
        ShowRandomEquips(BattleFreeEquipSystem.GetInstance().GetRandonmEquipArray());
        ShowChangeEquipButtonInfo(BattleFreeEquipSystem.GetInstance().costMoney);
        // The coroutine is started by name with the system's getTime value, so Hide's
        // StopAllCoroutines also cancels it.
        if (gameObject.activeSelf)
        {
            int time = BattleFreeEquipSystem.GetInstance().getTime;
            StartCoroutine("GetTimer", time);
        }
    }

    private void RemoveListener()
    {
        // Mirrors InitListener and runs from OnDestroy, so the singleton managers stop calling
        // into a destroyed panel.
        LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.BATTLE_END, OnBattleEnd);

        UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.BATTLE_FREE_EQUIP, OnNotifyShow);
        UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.BATTLE_CHANGE_EQUIP, OnNotifyChangeEquip);
        UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.BATTLE_GET_EQUIP, OnNotifyGetEquip);

        if (mReliveCD != null)
        {
            mReliveCD.OnHeroAlive -= OnNotifyHeroAlive;
            mReliveCD.OnReliveCD -= OnNotifyReliveCD;
        }
    }
   
    /// <summary>
    /// 通知显示界面
    /// </summary>
    /// <param name="param"></param>
    private void OnNotifyShow(object param)
    {
        // Re-enables the arrow node as well; Reset turns the left and right nodes back on but not
        // the arrow.
        SetEquipState(true);
        ShowFreeEquip();
    }

    /// <summary>
    /// 通知复活CD时间状态
    /// </summary>
    /// <param name="cur"></param>
    private void OnNotifyReliveCD(int cur)
    {
        // Only positive countdown values are handled.
        if (cur > 0)
        {
            // The first positive value after a revive is compared with 20. For example, 25 calls
            // SetGodBuyLiveState(true, ...) and 12 calls it with false. Later ticks do not repeat
            // the call until OnNotifyHeroAlive resets mReliveCDTime to 0.
            if (mReliveCDTime == 0)
            {
                mReliveCDTime = cur;
                if (mReliveCDTime >= 20)
                {
                    BattleViewManager.Instance.SetGodBuyLiveState(true, mIsFreeEquip);
                }
                else
                {
                    BattleViewManager.Instance.SetGodBuyLiveState(false, mIsFreeEquip);
                }
            }

            // If the panel was hidden, a tick reopens it. The equipment nodes keep their hidden
            // state, so only the countdown node shows.
            if (!gameObject.activeSelf)
            {
                this.gameObject.SetActive(true);

                ShowReliveCD();

                if (mReliveCD)
                {
                    mReliveCD.ShowMillisecond();
                }
            }
        }
    }

    /// <summary>
    /// 通知复活回调
    /// </summary>
    private void OnNotifyHeroAlive()
    {
        mIsAlive = true;
        mReliveCDTime = 0;

        // Closes the whole panel when the item was already claimed or no offer is open. Otherwise
        // it hides only the countdown, so the player can still choose.
        if (mIsGet || !mIsFreeEquip)
        {
            Hide();
        }
        else
        {
            SetReliveCDState(false);
        }
    }

    /// <summary>
    /// 点击免费领取装备
    /// </summary>
    /// <param name="go"></param>
    private void OnClickGet(GameObject go)
    {
       BattleFreeEquipSystem.GetInstance().RequestGetEquip();
    }

    /// <summary>
    /// 点击更换装备
    /// </summary>
    /// <param name="go"></param>
    private void OnClickChange(GameObject go)
    {
        // After five completed changes, a click dims the change widgets and shows a warning string
        // instead of sending a request.
        if (mChangeTime < 5)
        {
            BattleFreeEquipSystem.GetInstance().RequestChangedEquip();
        }
        else
        {
            SetChangeState(false);
            WarnTips(UIStringHelper.GetUIStringInfo(566));
        }
    }

    /// <summary>
    /// 显示战报消息
    /// </summary>
    /// <param name="warn"></param>
    private void WarnTips(string warn)
    {
        // Does nothing when no tips view exists.
        if (BattleViewTips.Instance == null)
        {
            return;
        }
        BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.Default, warn, Color.red);
    }

    /// <summary>
    /// 通知换装返回
    /// </summary>
    /// <param name="param"></param>
    private void OnNotifyChangeEquip(object param)
    {
        mChangeTime++;
        // The reply must carry a boxed int item ID; any other payload makes the cast throw.
        int newEquipId = (int)param;
        receiveEquipID = newEquipId;
        // The new item moves from the random row to the left slot: its right-side slot is hidden
        // and the left slot shows it.
        HideSelectEquipItem(newEquipId);
        ShowGetEquip(newEquipId);
        //播放获取装备动画
        if (gameObject.activeSelf && mGetAnimation != null)
        {
            // Stopping first makes a quick second change restart the clip from the beginning.
            if (mGetAnimation.isPlaying)
            {
                mGetAnimation.Stop();
            }
            UIAnimationHelper.Instance.PlayAnimation(mGetAnimation, mGetAnim, true);
        }
        // Reads costMoney again after each change and rechecks affordability.
        ShowChangeEquipButtonInfo(BattleFreeEquipSystem.GetInstance().costMoney);
    }

    /// <summary>
    /// 通知领取装备返回
    /// </summary>
    /// <param name="param"></param>
    private void OnNotifyGetEquip(object param)
    {
        int error = (int)param;
        // Only an error code of 0 shows the tip, but any reply marks the item as claimed.
        if (error == 0)
        {
            WarnTips(UIStringHelper.GetUIStringInfo(567));
        }
        mIsGet = true;

        // While the hero is still dead, only the equipment nodes are hidden so the revive
        // countdown stays visible; once alive, the whole panel closes.
        if (!mIsAlive)
        {
            SetEquipState(false);
        }
        else
        {
            Hide();
        }
    }

    /// <summary>
    /// 战场结束
    /// </summary>
    private void OnBattleEnd(object sender, EventArgs param)
    {
        Hide();
    }

    /// <summary>
    /// 倒计时
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    private IEnumerator GetTimer(int time)
    {
        // Ticks every half second. For example, time 3 gives fill values 2.5/3, 2/3 and so on down
        // to 0, then one more tick to -0.5, about 3.5 seconds in all. With time 0, the single tick
        // skips the fill because the divisor is zero.
        mMaxChangeTime = time;
        float currentTime = time;
        while (currentTime >= 0)
        {
            yield return new WaitForSeconds(0.5f);
            currentTime -= 0.5f;
            if (mGetTimer && mMaxChangeTime > 0)
            {
                mGetTimer.fillAmount = currentTime / mMaxChangeTime;
            }
        }

        if (currentTime <= 0)
        {
            // Uses the same dead-or-alive split as OnNotifyGetEquip when the countdown runs out.
            if (!mIsAlive)
            {
                SetEquipState(false);
            }
            else
            {
                Hide();
            }
        }
    }

    #region 显示装备信息

    private void HideSelectEquipItem(int equipId)
    {
        // Hides only the first slot with a matching ID; if nothing matches, every slot stays
        // visible.
        for (int i = 0, imax = mEquipItems.Length; i < imax; ++i)
        {
            if (mEquipItems[i].itemID == equipId)
            {
                mEquipItems[i].gameObject.SetActive(false);
                break;
            }
        }
    }

    private void SetReliveCDState(bool bActived)
    {
        if (mReliveTimeObj)
        {
            mReliveTimeObj.SetActive(bActived);
        }
    }

    /// <summary>
    /// 显示随机装备
    /// </summary>
    /// <param name="equipIds"></param>
    private void ShowRandomEquips(int[] equipIds)
    {
        // A null array changes nothing. IDs beyond the slot count are ignored, and with fewer IDs
        // the remaining slots keep their previous items.
        if (equipIds != null)
        {
            for (int i =0,imax = equipIds.Length;i<imax;++i)
            {
                int equipId = equipIds[i];
                if (i >= mEquipItems.Length)
                {
                    break;
                }
                mEquipItems[i].ShowEquipItem(equipId);
            }
        }
    }

    /// <summary>
    /// 显示获取装备
    /// </summary>
    /// <param name="itemId"></param>
    private void ShowGetEquip(int itemId)
    {
        if (mAcceptEquip)
        {
            mAcceptEquip.ShowEquipItem(itemId);
        }
    }

    /// <summary>
    /// 显示换装按钮信息
    /// </summary>
    /// <param name="cost"></param>
    private void ShowChangeEquipButtonInfo(int cost)
    {
        if (mCostMoneyLabel)
        {
            mCostMoneyLabel.text = cost.ToString();
        }

        //判断金钱是否足够
        CheckMoneyIsEnough(cost);
    }

    /// <summary>
    /// 设置装备状态
    /// </summary>
    /// <param name="bActived"></param>
    private void SetEquipState(bool bActived)
    {
        if (mLeftObj)
        {
            mLeftObj.SetActive(bActived);
        }

        if (mRightObj)
        {
            mRightObj.SetActive(bActived);
        }

        if (mObj)
        {
            mObj.SetActive(bActived);
        }
    }

    /// <summary>
    /// 检查金钱是否充足
    /// </summary>
    /// <param name="money"></param>
    private void CheckMoneyIsEnough(int money)
    {
        // The comparison is strict, so credit equal to the cost counts as not enough: credit 100
        // with cost 100 dims the widgets.
        SetChangeState(UserData.GetInstance().charCredit > money);
    }

    /// <summary>
    /// 设置能否更换
    /// </summary>
    /// <param name="bCan"></param>
    private void SetChangeState(bool bCan)
    {
        // Only changes widget alpha; the change click itself is gated by mChangeTime, not by this
        // state.
        if (bCan)//钱足够
        {
            if (mCostMoneyLabel)
            {
                mCostMoneyLabel.alpha = 1f;
            }

            if (mTitleWgt)
            {
                mTitleWgt.alpha = 1f;
            }

            if (mMoneyWgt)
            {
                mMoneyWgt.alpha = 1f;
            }
        }
        else
        {
            if (mCostMoneyLabel)
            {
                mCostMoneyLabel.alpha = mNoMoneyAlpha;
            }

            if (mTitleWgt)
            {
                mTitleWgt.alpha = mNoMoneyAlpha;
            }

            if (mMoneyWgt)
            {
                mMoneyWgt.alpha = mNoMoneyAlpha;
            }
        }
    }

    /// <summary>
    /// 重置免费装备界面
    /// </summary>
    private void Reset()
    {
        // Shows again every slot that earlier changes hid.
        for (int i = 0, imax = mEquipItems.Length; i < imax; ++i )
        {
            mEquipItems[i].gameObject.SetActive(true);
        }

        if (mLeftObj != null)
        {
            mLeftObj.SetActive(true);
            // Sets the left node's scale back to one.
            mLeftObj.transform.localScale = Vector3.one;
        }

        if (mRightObj)
        {
            mRightObj.SetActive(true);
        }

        // A fresh offer starts with the countdown visible and treats the hero as dead and the item
        // as unclaimed until the matching events arrive.
        ShowReliveCD();
        mMaxChangeTime = 0;
        mIsAlive = false;
        mIsGet = false;
    }
    #endregion
}
#endregion
