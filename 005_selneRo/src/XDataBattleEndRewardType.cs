/*
 * Groups two gold-coin labels with an array of reward items, and binds its type name and
 * GameObject on Awake.
 */
using UnityEngine;

public class XDataBattleEndRewardType : MonoBehaviour {
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);   
    }
    public UILabel GoldCoin;
    public UILabel DoubleGoldCoin;
	public XDataBattleEndRewardItem[] Rewards;
}
