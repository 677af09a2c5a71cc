/*
 * Fills an award widget for a talent stone. Awake copies the enabled flag, texture, description
 * label and description object from an XDataAwardTalentStone. ShowItemInfo draws the head of the
 * hero whose id is stored in the prop's UserHero, then writes a count line whose form depends on
 * the inherited mSize.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp;

public class AwardTalentStone : BaseAward
{
    UITexture mIconTex;
    UILabel mDescLabel;
    GameObject mDescObj;

    public AwardTalentStone()
    {
    }

    protected override void Awake()
    {
        base.Awake();

        XDataAwardTalentStone tData = this.GetComponent<XDataAwardTalentStone>();
        if (tData != null)
        {
            this.enabled = tData.enabled;

            mIconTex = tData.icon;
            mDescLabel = tData.desc;
            mDescObj = tData.descTag;
        }
    }

    public override void ShowItemInfo(int itemId, int itemCount)
    {
        if (itemId > 0)
        {
            BattleProp battleProp = cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(itemId);

            if(battleProp != null)
            {

                // The texture is a hero head keyed by the prop's UserHero value, not by the item
                // id.
                this.SetTex(battleProp.UserHero);
            }
            
           
            string strContent = string.Empty;
            // At Normal the line is "<name> x<count>", such as "Ember x2", and needs the prop. At
            // Big it is only "x2". Any other size, or Normal with no prop found, writes an empty
            // string.
            if (mSize == AwardItemSize.Normal)
            {
                if (battleProp != null)
                {
                    strContent = string.Format("{0} x{1}", battleProp.Name, itemCount);
                }
            }
            else if (mSize == AwardItemSize.Big)
            {
                strContent = string.Format("x{0}", itemCount);
            }

            this.SetDesc(strContent);
        }
    }

    public override void SetShow(bool bShowDesc)
    {
        base.SetShow(bShowDesc);
        // Toggles the separate description object, not mDescLabel, together with the base widget.
        NGUITools.SetActive(mDescObj, bShowDesc);
    }

    void SetTex(int heroId)
    {
        SetHeroHeadIcon(this.mIconTex, heroId);
    }

    void SetDesc(string content)
    {
        SetLabelContent(mDescLabel, content);
    }
}
