/*
 * Fills the gold and item rows of a level-end reward panel. Awake copies label references from an
 * XDataBattleEndRewardType component on the same object and wraps each of that component's reward
 * entries in a BattleEndRewardItem. It then finds three more labels under RewardGold and can wire
 * Button_Buy to open BuyPowerPanel. UpdateRewardInfo must run after Awake: it writes the gold
 * figures, each floored after scaling by coinTimes plus the current combat report's
 * activityAwardTimes. It then pads or trims the reward dictionary to exactly one entry per slot
 * and passes each entry, with xTime, to its slot.
 */
using System.Collections.Generic;
using UnityEngine;
using selneRo.Project.UIScript;

/// <summary>
/// 普通活动副本结算奖励加成面板
/// 可组合Widget组件
/// </summary>
public class BattleEndRewardType : MonoBehaviour
{
    UILabel GoldCoin;
    UILabel DoubleGoldCoin;
    /// <summary>
    /// 奖励道具
    /// </summary>
    private BattleEndRewardItem[] Rewards   = null;

    /// <summary>
    /// Written only by UpdateRewardInfo; _InitComponent checks it when deciding whether to wire the
    /// Buy button.
    /// </summary>
    public bool IsCanGetReward
    {
        get;
        private set;
    }

    public bool IsHaveDouble
    {
        get;
        private set;
    }

    /// <summary>
    /// True when firstCoin or promiseCoint is positive; it selects which label layout
    /// UpdateRewardInfo writes.
    /// </summary>
    public bool IsFirstWin
    {
        get;
        private set;
    }

    private bool bInit = false;

    /// <summary>
    /// Number of reward slots, fixed in Awake. Without the data component it stays 0 and Rewards
    /// stays null, so _GetRewardsData returns an empty list and no slot is touched.
    /// </summary>
    private int iRewardItemCount = 0;

    private UILabel lbDoubleCoin;
    private UILabel lbFirstWinCoin;
    private UILabel lbWinDesc;

    #region UnityCallback
    private void Awake()
    {
        XDataBattleEndRewardType data = this.GetComponent<XDataBattleEndRewardType>();
        if (null != data)
        {
            enabled = data.enabled;
            this.GoldCoin = data.GoldCoin;
            this.DoubleGoldCoin = data.DoubleGoldCoin;
            iRewardItemCount = data.Rewards.Length;
            Rewards = new BattleEndRewardItem[iRewardItemCount];
            for (int i = 0; i < iRewardItemCount; ++i)
            {
                // Reuses an existing BattleEndRewardItem on each slot object and adds one only
                // when none is there, so Rewards holds one item per slot in the data component's
                // order.
                Rewards[i] = data.Rewards[i].gameObject.GetComponent<BattleEndRewardItem>();
                if (Rewards[i] == null)
                {
                    Rewards[i] = data.Rewards[i].gameObject.AddComponent<BattleEndRewardItem>();
                }
            }
        }

        if (!bInit)
        {
            _Init();
        }
    }
    #endregion

    private void _Init()
    {
        _InitComponent();

        bInit = true;
    }

    private void _InitComponent()
    {
        Transform tr = this.transform;
        lbDoubleCoin = tr.Find("RewardGold/Num2").GetComponent<UILabel>();
        lbFirstWinCoin = tr.Find("RewardGold/Num3").GetComponent<UILabel>();
        lbWinDesc = tr.Find("RewardGold/Label").GetComponent < UILabel > ();
        if (!IsCanGetReward)
        {
            GameObject obj = tr.Find("Button_Buy").gameObject;
            if (obj != null)
            {
                UIEventListener.Get(obj).onClick = _OnClickBuy;
            }
        }
    }
    /// <summary>
    /// 设置奖励相关信息
    /// </summary>
    /// <param name="bCanGet">是否可以获取奖励</param>
    /// <param name="xTime">X倍钻石</param>
    /// <param name="firstCoin">初次通关奖励</param>
    /// <param name="promiseCoint">保底奖励</param>
    /// <param name="goldCoin">星星奖励的金币数量</param>
    /// <param name="coinTimes">奖励翻倍</param>
    /// <param name="rewards">0：奖励道具Id ：道具数量</param>
    public void UpdateRewardInfo(bool bCanGet, float xTime, int firstCoin, int promiseCoint, int goldCoin, float coinTimes, Dictionary<int, int> rewards)
    {
        IsCanGetReward = bCanGet;
        IsFirstWin = (firstCoin > 0 || promiseCoint > 0);
        // Extra multiplier added to coinTimes in every gold figure below. Example: goldCoin 100,
        // coinTimes 1, this 0.5 and xTime 2 give GoldCoin "+150", lbDoubleCoin "+350" and, when
        // not a first win, DoubleGoldCoin "+250".
        float haPintBankAddCoinTimes = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().CurrentCombatReporterData.activityAwardTimes;
        if (IsFirstWin)
        {
            if(this.GoldCoin)
                GoldCoin.text = string.Format("+{0}", Mathf.FloorToInt(goldCoin * (coinTimes + haPintBankAddCoinTimes)));
            if (lbDoubleCoin != null)
                lbDoubleCoin.text = string.Format("+{0}", Mathf.FloorToInt((xTime + coinTimes + haPintBankAddCoinTimes) * goldCoin));
            if (lbFirstWinCoin)
            {
                // A goldCoin of 0 shows firstCoin+promiseCoint. Otherwise, a firstCoin of 0 shows
                // the xTime-scaled gold with promiseCoint, and a promiseCoint of 0 shows it with
                // firstCoin. With all three non-zero, the label keeps its previous text.
                if (goldCoin == 0)
                {
                    lbFirstWinCoin.text = string.Format("{0}+{1}", firstCoin, promiseCoint);
                }
                else if (firstCoin == 0)
                {
                    lbFirstWinCoin.text = string.Format("{0}+{1}", Mathf.FloorToInt((xTime + coinTimes + haPintBankAddCoinTimes) * goldCoin), promiseCoint);
                }
                else if (promiseCoint == 0)
                {
                    lbFirstWinCoin.text = string.Format("{0}+{1}", Mathf.FloorToInt((xTime + coinTimes + haPintBankAddCoinTimes) * goldCoin), firstCoin);
                }
            }
            if (DoubleGoldCoin)
            {
                if (goldCoin == 0)
                {
                    DoubleGoldCoin.text = string.Format("{0}+{1}", firstCoin, promiseCoint);
                }
                else if (firstCoin == 0)
                {
                    // Same layout choice as above, but scaled by 1 instead of xTime: goldCoin 100,
                    // coinTimes 1, multiplier 0.5 and promiseCoint 20 give "250+20".
                    DoubleGoldCoin.text = string.Format("{0}+{1}", Mathf.FloorToInt((1 + coinTimes + haPintBankAddCoinTimes) * goldCoin), promiseCoint);
                }
                else if (promiseCoint == 0)
                {
                    DoubleGoldCoin.text = string.Format("{0}+{1}", Mathf.FloorToInt((1 + coinTimes + haPintBankAddCoinTimes) * goldCoin), firstCoin);
                }
            }

            if(lbWinDesc != null)
            {
                string desc = string.Empty;
                // IsFirstWin guarantees that one of these three branches matches; when both
                // amounts are positive, the two strings are joined with "+".
                if(firstCoin > 0 && promiseCoint > 0)
                {
                    desc = selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3101) + "+" + selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3102);
                }
                else if(firstCoin > 0 && promiseCoint <= 0)
                {
                    desc = selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3101);
                }
                else if(firstCoin <= 0 && promiseCoint > 0)
                {
                    desc = selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3102);
                }

                lbWinDesc.text = desc;
            }
        }
        else
        {
            if(this.GoldCoin)
                GoldCoin.text = string.Format("+{0}", Mathf.FloorToInt((coinTimes + haPintBankAddCoinTimes) * goldCoin));
            if (lbDoubleCoin != null)
                lbDoubleCoin.text = string.Format("+{0}", Mathf.FloorToInt((xTime + coinTimes + haPintBankAddCoinTimes) * goldCoin));
            // Cleared so that text from an earlier first-win call does not remain.
            if (lbFirstWinCoin)
                lbFirstWinCoin.text = string.Empty;
            if (DoubleGoldCoin)
                DoubleGoldCoin.text = string.Format("+{0}", Mathf.FloorToInt((1 + coinTimes + haPintBankAddCoinTimes) * goldCoin));
        }
        // datas always has iRewardItemCount entries, the length of Rewards, so the index stays in
        // range.
        List<BattleEndRewardItemData> datas = _GetRewardsData(rewards);
        for (int i = 0; i < datas.Count; ++i)
        {
            Rewards[i].UpdateItemInfo(datas[i], xTime);
        }
    }

    /// <summary>
    /// 获取奖励道具
    /// 若道具类型接不满 则填充空数据
    /// </summary>
    /// <param name="rewards">有序的奖励道具</param>
    /// <returns></returns>
    private List<BattleEndRewardItemData> _GetRewardsData(Dictionary<int, int> rewards)
    {
        // Counts every dictionary entry, including those beyond the slot count, so the padding
        // loop runs iRewardItemCount - iTmp times, or not at all when that is zero or negative.
        int iTmp = 0;
        List<BattleEndRewardItemData> rt = new List<BattleEndRewardItemData>();
        if(rewards != null)
        {
            // Entries are taken in the dictionary's enumeration order. With 3 slots, 2 entries
            // give 2 items plus 1 empty one, 5 entries give the first 3 with no padding, and null
            // gives 3 empty ones.
            foreach (KeyValuePair<int, int> read in rewards)
            {
                iTmp++;
                if (iTmp <= iRewardItemCount)
                {
                    BattleEndRewardItemData data = new BattleEndRewardItemData();
                    data.ItemID = read.Key;
                    data.ItemCount = read.Value;
                    rt.Add(data);
                }
            }
        }
        
        for(int i=0;i<iRewardItemCount-iTmp;++i)
        {
            BattleEndRewardItemData data = new BattleEndRewardItemData();
            data.ItemID = 0;
            data.ItemCount = 0;
            rt.Add(data);
        }
        return rt;
    }

    private void _OnClickBuy(GameObject go)
    {
        PlayerUIManager.UIManager.Instance.GetPanel<BuyPowerPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["BuyPowerPanel"]).Show();
    }
}
