/*
 * Fills one row of the new-gem list from a GiveGemParam. It looks up the BattleProp for the item
 * id and shows its frame, icon, name, description and count. If no prop exists for the id, every
 * widget keeps whatever it showed before.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Helper;
using cybeZo;


public class GemNewItem : MonoBehaviour
{
    private UITexture mFrameTex;
    private UITexture mIconTex;
    private UILabel mNameLb;
    private UILabel mAttrLb;
    private UILabel mCountLb;

    void Awake()
    {
        XDataGemNewItem data = GetComponent<XDataGemNewItem>();
        if (data != null)
        {
            this.enabled = data.enabled;
            mFrameTex = data.frame;
            mIconTex = data.icon;
            mNameLb = data.name;
            mAttrLb = data.attr;
            mCountLb = data.count;
        }
    }


    public void ShowItemInfo(GemNewListPanel.GiveGemParam info)
    {
        int id = info.itemID;
        int count = info.count;

        BattleProp prop = cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(id);

        if (prop != null)
        {
            string icon = prop.Icon;
            int level = prop.SpellLevel;

            // The frame depends on both the icon and the prop's SpellLevel.
            BaseAward.SetGemFrame(mFrameTex, icon, level);
            BaseAward.SetGemIcon(mIconTex, icon);

            if (mNameLb)
            {
                mNameLb.text = prop.Name;
            }

            if (mAttrLb)
            {
                mAttrLb.text = prop.Description;
            }

            if (mCountLb)
            {
                // A count of 3 displays as "x3".
                mCountLb.text = "x" + count;
            }
        }
    }

}
