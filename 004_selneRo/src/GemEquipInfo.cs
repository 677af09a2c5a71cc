/*
 * Shows the gems equipped on one GemPageInfo in slot icons under a root set in Awake from
 * XDataGemEquipInfo. Instance IDs resolve through GemSystem's item manager, and the item ID
 * through BattlePropManager.
 */
using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.GameLogic.Others.InscriptionSystem;
using selneRo.GameLogic.Others.GemSystem;

/// <summary>
/// 进入界面的宝石装备信息
/// </summary>
public class GemEquipInfo : MonoBehaviour
{
    /// <summary>
    /// Set only in Awake; without it ShowGemPageInfo just records the page ID.
    /// </summary>
    private Transform mGemRoot;//!< 宝石装备根节点

    /// <summary>
    /// 当前符文页ID
    /// </summary>
    public int CurrentGemPageID { get; private set; }

	/// <summary>
	/// 初始化 
	/// </summary>
    void Awake()
    {
        XDataGemEquipInfo equipInfo = GetComponent<XDataGemEquipInfo>();
        if (equipInfo != null)
        {
            enabled = equipInfo.enabled;
            mGemRoot = equipInfo.GemRoot;
        }
    }

    /// <summary>
    /// 展示宝石符文页装备信息
    /// </summary>
    /// <param name="gemPage"></param>
    public void ShowGemPageInfo(GemPageInfo gemPage)
    {
        if (gemPage == null)
        {
            Debug.LogError("The Gem Page is Null!");
            return;
        }

        // The ID is recorded before the slot array is checked, so a page with no array still
        // becomes current.
        CurrentGemPageID = gemPage.pageID;
        int[] EquipInscriptions = gemPage.slotInstanceIDArray;

        if (EquipInscriptions == null)
            return;

        if (mGemRoot != null)
        {
            //!< 更新宝石的信息
            for (int i = 0, count = mGemRoot.childCount; i < count; i++)
            {
                Transform slotTrans = mGemRoot.GetChild(i);
                // Index i of the array belongs to slot child i; a value of 0 or below hides the
                // icon, and a failed item or prop lookup leaves it as it was.
                if (slotTrans.childCount > 0)
                {
                    Transform tfGemIcon = slotTrans.GetChild(0);
                    if (i >= EquipInscriptions.Length)
                        break;

                    if (tfGemIcon != null)
                    {
                        if (EquipInscriptions[i] > 0)
                        {
                            GemInstanceItemInfo inscription = TSingleton<GemSystem>.GetInstance().itemMgr.GetInstanceItemInfo(EquipInscriptions[i]);
                            if (inscription != null)
                            {
                                BattleProp propItem = TSingleton<BattlePropManager>.GetInstance().GetData(inscription.itemID);
                                if (propItem != null)
                                {
                                    tfGemIcon.gameObject.SetActive(true);
                                    var gemIcon = tfGemIcon.GetComponent<InscriptionIcon>();
                                    if (gemIcon != null)
                                    {
                                        gemIcon.UpdataInscriptionIconInfo(propItem);
                                    }
                                }
                            }
                        }
                        else
                        {
                            tfGemIcon.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
    }
}
