/*
 * Shows a gem award. The widgets come from a sibling XDataAwardGem. ShowItemInfo looks the gem up
 * in BattlePropManager and draws its icon, a frame chosen from the icon and the prop's SpellLevel,
 * and its name with a count suffix.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;

public class AwardGem : BaseAward
{
    private UITexture mIconTex;
    private UITexture mFrameTex;
    private UILabel mNameLabel;

    protected override void Awake()
    {
        base.Awake();
        XDataAwardGem xdata = GetComponent<XDataAwardGem>();
        if (xdata != null)
        {
            enabled = xdata.enabled;
            mIconTex = xdata.icon;
            mFrameTex = xdata.frame; 
            mNameLabel = xdata.name;
        }
    }

    public override void ShowItemInfo(int itemId, int itemCount)
    {
        base.ShowItemInfo(itemId, itemCount);
        // Non-positive ids, and ids without prop data, change nothing after the base call.
        if (itemId > 0)
        {
            BattleProp pProp = cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(itemId);
            if (pProp != null)
            {
                SetTex(pProp.Icon, pProp.SpellLevel);

                // itemCount 1 or less shows the bare name; a count of 4 shows "<name> x4".
                if (itemCount <= 1)
                {
                    SetName(pProp.Name);
                }
                else
                {
                    SetName(pProp.Name + " x" + itemCount);
                }
            }
        }
    }

    public override void SetShow(bool bShowDesc)
    {
        base.SetShow(bShowDesc);
        NGUITools.SetActive(mNameLabel.cachedGameObject, bShowDesc);
    } 

    /// <summary>
    /// The frame call receives the icon name as well as the level, so both textures follow the same
    /// prop.
    /// </summary>
    private void SetTex(string icon, int level)
    {
        SetGemIcon(mIconTex, icon);
        SetGemFrame(mFrameTex, icon, level);
    }

    private void SetName(string name)
    {
        SetLabelContent(mNameLabel, name);
    }
}
