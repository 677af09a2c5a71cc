/*
 * Fills an award widget for a league-ticket prop. Awake copies the enabled flag, icon sprite and
 * name label from an XDataAwardLeagueTicket component on the same object. ShowItemInfo then looks
 * the prop up by id in BattlePropManager, may swap the sprite, and writes the prop's name with a
 * count suffix into the label. SetShow toggles the name label together with the base widget.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp;

public class AwardLeagueTicket : BaseAward
{
    UISprite mIconSpt;
    UILabel mNameLabel;

    public AwardLeagueTicket()
    {
    }

    protected override void Awake()
    {
        base.Awake();

        // Without an XDataAwardLeagueTicket both fields stay null, and SetIcon and SetShow check
        // for that before touching them.
        XDataAwardLeagueTicket tData = this.GetComponent<XDataAwardLeagueTicket>();
        if (tData != null)
        {
            this.enabled = tData.enabled;

            mIconSpt = tData.icon;
            mNameLabel = tData.name;
  
        }
    }


    public override void ShowItemInfo(int itemId, int itemCount)
    {
        if (itemId > 0)
        {
            BattleProp battleProp = cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(itemId);

            if (battleProp != null)
            {
                SetIcon(battleProp.Icon);
                string strContent = battleProp.Name;
                // A count of 1 or less shows the bare name, while "Ticket" with count 3 becomes
                // "Ticket x3".
                if (itemCount > 1)
                {
                    strContent += " x" + itemCount;
                }
                SetName(strContent);
            }
        }
    }

    public override void SetShow(bool bShowDesc)
    {
        base.SetShow(bShowDesc);
        if (mNameLabel)
        {
            NGUITools.SetActive(mNameLabel.cachedGameObject, bShowDesc);
        }
    }

    void SetIcon(string icon)
    {
        // Only the icon key "114" changes the sprite, and any other key leaves whatever sprite the
        // prefab already shows.
        if(icon == "114" && mIconSpt)
        {
            mIconSpt.spriteName = "entrance";
        }
    }

    void SetName(string name)
    {
        SetLabelContent(mNameLabel, name);
    }
}
