/*
 * Draws one inscription item's icon. UpdataInscriptionIconInfo loads the icon and its
 * level-dependent frame from InscriptionImageManager and tints the background by the item's
 * sub-class, while Awake takes the widget references from an XData component when one is attached.
 */
using UnityEngine;
using UnityEngine.Events;
using cybeZo;
using selneRo.Project.Assets.Scripts.Prop.GameProp.Equipment;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;

public class InscriptionIcon : MonoBehaviour
{
    public UITexture IconTexture;
    public UITexture FrameTexture;
    public UIWidget IconBackground;

    public int CurrentInstanceID { get; set; }
    public int CurrentInsID { get; set; }

    public void UpdataInscriptionIconInfo(BattleProp Item)
    {
        if (Item == null)
        {
            return;
        }

        // Only CurrentInsID is set here; CurrentInstanceID is left to other code.
        CurrentInsID = Item.ID;

        int iSpellLevel     = Item.SpellLevel;

        if (IconTexture != null)
        {
            IconTexture.mainTexture = InscriptionImageManager.Instance.GetInscriptionTexture(Item.Icon);
        }

        if (FrameTexture != null)
        {
            FrameTexture.mainTexture = InscriptionImageManager.Instance.GetInscriptionFrameTexture(Item.Icon, iSpellLevel);
        }

        if (IconBackground != null)
        {
            // Red, blue, yellow and purple sub-classes get a tint; any other value leaves the
            // previous color, which matters when an icon is reused.
            if (Item.SubClass == (int)InscriptionSubType.InscriptionSubType_Red)
            {
                IconBackground.color = Color.red;
            }
            else if (Item.SubClass == (int)InscriptionSubType.InscriptionSubType_Blue)
            {
                IconBackground.color = Color.blue;
            }
            else if (Item.SubClass == (int)InscriptionSubType.InscriptionSubType_Yellow)
            {
                IconBackground.color = Color.yellow;
            }
            else if (Item.SubClass == (int)InscriptionSubType.InscriptionSubType_Purple)
            {
                // A custom RGB with red about 0.68, no green and full blue.
                IconBackground.color = new Color(0.68235296f, 0f, 1.0f);
            }
        }
    }

    void Awake()
    {
        XDataInscriptionIcon XData = GetComponent<XDataInscriptionIcon>();

        if (XData != null)
        {
            this.enabled = XData.enabled;
            IconTexture = XData.IconTexture;
            FrameTexture = XData.FrameTexture;
            IconBackground = XData.IconBackground;
        }
    }
}
