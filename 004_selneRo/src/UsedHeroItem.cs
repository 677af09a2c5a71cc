/*
 * Fills one row of a used-hero list. Awake takes its widget references from an XDataUsedHeroItem
 * on the same object. UpdateUsualHeroItem looks up the hero by ID to show its head texture and
 * name, then writes its use count and win rate.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;
using selneRo.GameLogic.Others.CharactorInfoSystem;

public class  UsedHeroItem : MonoBehaviour
{
    public UITexture HeroHead;      //英雄头像
    public UILabel   HeroName;      //英雄名
    public UILabel   UsedTimes;     //使用次数
    public UILabel   WinRate;       //胜率
    public GameObject Bg1;          //背景

    private void UpdateUsualHeroItem(UsedHeroData data)
    {
        if (data == null)
        {
            return;
        }

        // The name and head only appear when the hero ID resolves; the counts are written either
        // way.
        DynamicCharactorData _act = DynamicCharactorDataMgr.GetInstance().GetData(data.HeroID);
        if (_act != null)
        {
            // The texture arrives through a callback, so HeroHead is checked again when it is
            // delivered.
            HeroPictureManager.Instance.GetHeroHeadTexture2(_act.RoleID, (tex) =>
                {
                    if (HeroHead != null)
                    {
                        HeroHead.mainTexture = tex;
                    }
                });
        }

        if (HeroName != null && _act != null)
        {
            HeroName.text = string.Format("{0}", _act.Name);
        }

        //统计
        int totalCount=data.HeroUseTime;
        int winCount=data.HeroWinTimes;

        if (UsedTimes != null)
        {
            UsedTimes.text = string.Format("{0}", totalCount);
        }

        //胜率
        if (WinRate != null)
        {
            // Zero games shows "0.0%" instead of dividing by zero; otherwise 7 wins of 20 gives
            // 0.35 × 100 = "35.0%".
            if (totalCount>0)
            {
                WinRate.text = string.Format("{0}%", ((winCount*1.0f / totalCount) * 100.0f).ToString("0.0"));
            }
            else
            {
                WinRate.text = string.Format("{0}.0%", 0);
            }
        }
    }


    private void Awake()
    {
        // Inspector-set fields are replaced only when the XData component exists.
        XDataUsedHeroItem data = GetComponent<XDataUsedHeroItem>();
        if (data != null)
        {
            enabled = data.enabled;
            HeroHead = data.HeroHead;
            HeroName = data.HeroName;
            UsedTimes = data.UsedTimes;
            WinRate = data.WinRate;
            Bg1 = data.Bg1;
        }
    }

}
