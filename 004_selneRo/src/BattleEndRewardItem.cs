// 在结算面板显示奖励的子面板挂在的脚本

using UnityEngine;

using cybeZo;
using selneRo.GameLogic.GameHallLogic;
using selneRo.GameLogic.GameHallLogic.Chip;
using selneRo.Project.Helper;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

/// <summary>
/// Drives one reward slot on the battle-end panel. Awake copies widget references from an
/// XDataBattleEndRewardItem on the same object, if there is one, then finds the child nodes by path
/// once. UpdateItemInfo then switches the slot between a filled state and an empty state. In the
/// filled state it sets the icon, either a hero head loaded by callback or a chip texture, and
/// writes the single, extra-multiplier and fixed-double counts. Each count is scaled by the
/// activity award times from the current combat report.
/// </summary>
public class BattleEndRewardItem : MonoBehaviour
{
    private UITexture Icon;
    private GameObject Light;

    // 单倍显示
    private UILabel Num;

    // 双倍显示
    private UILabel DoubleNum;

    // Zero class show or not
    private GameObject DoubleZeroObject;
    private GameObject DoubleNumObject;

    // Init flag
    private bool bInit;

    // 双倍数量label
    private UILabel lbDouleNum;

    // 不为空的物品结点
    private GameObject objNum;
    // 为空的物品结点
    private GameObject objNone;

    // 当前子物品的ID
    public int CurrentItemID
    {
        get;
        private set;
    }

    // 当前是不是双倍奖励
    public bool IsHaveDouble
    {
        get;
        private set;
    }

    // Use this for initialization
    void Awake()
    {
        // When this component is absent, Icon, Light, Num, DoubleNum and both double objects stay
        // null, and later code only null-checks some of them.
        XDataBattleEndRewardItem xdata = GetComponent<XDataBattleEndRewardItem>();

        if (xdata != null)
        {
            // The enabled state is mirrored from the data component, so disabling that component
            // also disables this script.
            enabled = xdata.enabled;

            Icon = xdata.Icon;
            Light = xdata.Light;
            Num = xdata.Num;
            DoubleNum = xdata.DoubleNum;
            DoubleZeroObject = xdata.DoubleZeroObject;
            DoubleNumObject = xdata.DoubleNumObject;
        }

        // bInit stays true after the first run, so the child lookups happen only once per
        // instance.
        if (!bInit)
        {
            _Init();
        }
    }
	
    void OnDestroy()
    {
        Icon = null;
    }

    private void _Init()
    {
        _InitComponent();

        bInit = true;
    }

    private void _InitComponent()
    {
        // 结点赋值
        Transform trans = transform;
        // These relative paths must exist under this transform; Find returns null otherwise and
        // the following member access throws.
        lbDouleNum = trans.Find("Bottom_1/Num2").GetComponent<UILabel>();
        objNum = trans.Find("Bottom_1").gameObject;
        objNone = trans.Find("Bottom_2").gameObject;
    }

    /// <summary>
    /// 更新子物品的个数和是不是双倍
    /// </summary>
    /// <param name="data"></param>
    /// <param name="xTime"></param>
    public void UpdateItemInfo(BattleEndRewardItemData data, float xTime = 1)
    {
        // An ItemID of zero or below is treated as an empty slot.
        if (data.ItemID > 0)
        {
            CurrentItemID = data.ItemID;

            // 更新Icon
            // 获取物品的prop
            BattleProp prop = cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(CurrentItemID);
            if (prop != null)
            {
                if (prop.ClassType == PropClassType.pctHero)
                {
                    int heroId = prop.UserHero;
                    if (Icon)
                    {
                        NGUITools.SetActive(Icon.cachedGameObject, true);
                        // The hero texture arrives asynchronously, so the slot can be refilled or
                        // destroyed before the callback runs.
                        HeroPictureManager.Instance.GetHeroHeadTexture2(heroId, (tex) =>
                        {
                            // Icon is rechecked here because OnDestroy nulls it, which stops a
                            // late callback from touching a destroyed slot.
                            if (Icon != null && tex != null)
                            {
                                Icon.mainTexture = tex;
                            }
                        });
                    }
                }
                else if (ChipSystem.IsChip(prop.ClassType))
                {
                    UITools.SetActive(Icon, true);
                    if (Icon)
                    {
                        // A prop that is neither a hero nor a chip leaves the icon as it was.
                        Icon.mainTexture = TextureResMgr.Instance.GetTexture(TextureResType.HERO, EnumHelper.ChipIconName(prop.ClassType));
                    }
                }
            }

            objNum.SetActive(true);
            objNone.SetActive(false);

            if (DoubleZeroObject != null)
            {
                DoubleZeroObject.SetActive(false);
            }

            if (DoubleNumObject != null)
            {
                DoubleNumObject.SetActive(true);
            }
            var times = TSingleton<LevelInfoManager>.GetInstance().CurrentCombatReporterData.activityAwardTimes;
            // 正常个数显示
            if (Num)
            {
                // The base count is (1 + times) × ItemCount, floored; with times 0.5 and ItemCount
                // 3 this gives floor(4.5) = "+4".
                Num.text = string.Format("+{0}", Mathf.FloorToInt((1 + times) * data.ItemCount));
            }

            if (lbDouleNum)
            {
                // xTime adds to the multiplier; with the default 1, times 0.5 and ItemCount 3 this
                // gives floor(7.5) = "+7".
                lbDouleNum.text = string.Format("+{0}", Mathf.FloorToInt((xTime + 1 + times) * data.ItemCount));
            }

            if (DoubleNum)
            {
                // This count always uses a fixed factor of 2 plus times, whatever xTime is.
                DoubleNum.text = string.Format("+{0}", Mathf.FloorToInt((2 + times) * data.ItemCount));
            }

            // The highlight shows only when the count is positive, so a zero-count item keeps its
            // icon but shows no light.
            NGUITools.SetActive(Light, data.ItemCount > 0 ? true : false);
        }
        else
        {
            if (Icon)
            {
                NGUITools.SetActive(Icon.cachedGameObject, false);
            }

            objNum.SetActive(false);
            objNone.SetActive(true);
            Light.SetActive(false);

            if (DoubleNumObject != null)
            {
                DoubleNumObject.SetActive(false);
            }

            if (DoubleZeroObject != null)
            {
                DoubleZeroObject.SetActive(true);
            }
        }

    }
}
