/*
 * Shows one talent-stone reward slot at the end of a battle. Awake copies the icon, light, count
 * labels and has/no objects from an XDataBattleEndTalentStoneAwardItem component. SetTalentStone
 * then either fills the slot for a positive item id or switches it to its empty state. The icon
 * follows BattlePropManager's record for the id: hero pieces load the hero's head texture through
 * a callback, and chips take a texture named after their chip class.
 */
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.GameHallLogic.Chip;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Helper;
using UnityEngine;

public class BattleEndTalentStoneAwardItem : MonoBehaviour {
    private UITexture mIconTex;
    private GameObject mLightObj;
    private UILabel mNumLabel;
    private UILabel mDoubleNumLabel;
    private GameObject mHasObj;
    private GameObject mNoObj;

    void Awake()
    {
        XDataBattleEndTalentStoneAwardItem data = this.GetComponent<XDataBattleEndTalentStoneAwardItem>();
        if (null != data)
        {
            enabled = data.enabled;
            mIconTex = data.Icon;
            mLightObj = data.Light;
            mNumLabel = data.Num;
            mDoubleNumLabel = data.DoubleNum;
            mHasObj = data.hasObj;
            mNoObj = data.noObj;
        }
    }

    /// <summary>
    /// Counts show as "+count" and "+2*count", so 5 gives "+5" and "+10". An itemId of zero or
    /// below hides the icon and light and shows mNoObj instead.
    /// </summary>
    public void SetTalentStone(int itemId, int count, bool bDouble)
    {
        if (itemId > 0)
        {
            // With no record for the id, the icon is left as it was, but the has object, light and
            // counts are still shown.
            BattleProp battleProp = cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(itemId);
            if (battleProp != null)
            {
                if (battleProp.ClassType == PropClassType.Piece)
                {
                    int heroId = battleProp.UserHero;
                    if(mIconTex)
                    {
                        NGUITools.SetActive(mIconTex.cachedGameObject, true);
                        // 设置图片
                        this.SetHeroIcon(heroId);
                    }
                }
                else if (ChipSystem.IsChip(battleProp.ClassType))
                {
                    UITools.SetActive(mIconTex, true);
                    if (mIconTex)
                    {
                        mIconTex.mainTexture = selneRo.Project.Assets.Scripts.UIDataManager.TextureResMgr.Instance.GetTexture(
                            selneRo.Project.Assets.Scripts.UIDataManager.TextureResType.HeroItemIcon, EnumHelper.ChipIconName(battleProp.ClassType));
                    }
                }
            }
            mHasObj.SetActive(true);
            mNoObj.SetActive(false);

            mLightObj.SetActive(true);
            if (mNumLabel)
                mNumLabel.text = string.Format("+{0}", count);
            if (mDoubleNumLabel)
                mDoubleNumLabel.text = string.Format("+{0}", 2 * count);
        }
        else
        {
            if(mIconTex)
                NGUITools.SetActive(mIconTex.cachedGameObject, false);
            mHasObj.SetActive(false);
            mNoObj.SetActive(true);

            mLightObj.SetActive(false);
        }
    }

    /// <summary>
    /// 设置英雄头像
    /// </summary>
    /// <param name="heroId"></param>
    private void SetHeroIcon(int heroId)
    {
        // The texture arrives in a callback, so the callback checks that both the texture and
        // mIconTex exist before assigning.
        selneRo.Project.Assets.Scripts.UIDataManager.HeroPictureManager.Instance.GetHeroHeadTexture2(heroId, delegate(Texture2D tex)
        {
            if (mIconTex != null && tex != null)
            {
                mIconTex.mainTexture = tex;
            }
        });
    }
}
