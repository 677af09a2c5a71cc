/*
 * Builds a PlayItems array matching the seats listed by the sibling XDataLanCombatNumber, making
 * sure each listed seat object carries a LocalPlayerItem_UI, so the custom room page can read the
 * seat widgets of one team-size layout.
 */
using UnityEngine;
using selneRo.Others;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;

public class LanCombatNumber:MonoBehaviour
{
    public LocalPlayerItem_UI[] PlayItems;
    void Awake()
    {
        XDataLanCombatNumber getdataLanCombatNumber = this.GetComponent<XDataLanCombatNumber>();
        if (getdataLanCombatNumber != null)
        {

            this.PlayItems = new LocalPlayerItem_UI[getdataLanCombatNumber.PlayItems.Length];
            for (int i = 0; i < getdataLanCombatNumber.PlayItems.Length; i++)
            {
                // Null entries in the data list stay null here, which keeps these indexes aligned
                // with the data list.
                if (getdataLanCombatNumber.PlayItems[i] != null)
                {
                    this.PlayItems[i] = getdataLanCombatNumber.PlayItems[i].gameObject.GetComponent<LocalPlayerItem_UI>();
                    if (this.PlayItems[i] == null)
                        this.PlayItems[i] = getdataLanCombatNumber.PlayItems[i].gameObject.AddComponent<LocalPlayerItem_UI>();
                }
                
            }
        }
    }
}
