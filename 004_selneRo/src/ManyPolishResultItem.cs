/*
 * Displays one slot of a many-polish result: either the original gem or one new candidate, using
 * its BattleProp name, description, icon and frame. Awake takes its widgets from the XData
 * component. ShowItemInfo stores the slot and server indexes, finds the parent
 * ManyPolishResultPanel the first time it runs, and hides the slot when the id is not positive. A
 * click on an unselected slot marks it selected and asks the panel to move the selection, and the
 * panel then deselects the previous slot.
 */
using UnityEngine;
using UnityEngine.Events;
using PlayerUIManager;
using galvaTra.Audio;
using cybeZo;
using selneRo.GameLogic.Others.InscriptionSystem;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.UILogic.UIStateManager;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.OB;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.UIScript;
using selneRo.Project.Helper;

/// <summary>
/// Many Polish resulte item
/// </summary>
public class ManyPolishResultItem : MonoBehaviour
{
    /// <summary>
    /// Position of this slot in the panel's item array. It is sent back through ChangeSelectedItem.
    /// </summary>
    public int posIndex { get; private set; }
    /// <summary>
    /// Passed to the confirm panel when this slot is confirmed.
    /// </summary>
    public int serverIndex { get; private set; }
    public int ItemID { get; private set; }
    public bool isOld { get; private set; }

    private UITexture mFrameTex;
    private UITexture mIconTex;
    private UILabel mAttrLb;
    private UILabel mNameLb;
    private GameObject mSelectedTag;
    private GameObject mOldTag;

    private bool mIsSelected;

    private selneRo.Project.UIScript.ManyPolishResultPanel mPanel;

    private void Awake()
    {
        var xData = GetComponent<XDataManyPolishResultItem>();

        if (xData != null)
        {
            enabled = xData.enabled;

            mFrameTex = xData.frame;
            mIconTex = xData.icon;
            mAttrLb = xData.attr;
            mNameLb = xData.name;
            mSelectedTag = xData.selectedTag;
            mOldTag = xData.oldTag;
        }
    }

    public void ShowItemInfo(int posIndex, int srvIndex, int itemId, bool bOld)
    {
        if (mPanel == null)
        {
            // Looked up once and then cached for later calls.
            mPanel = NGUITools.FindInParents<selneRo.Project.UIScript.ManyPolishResultPanel>(this.transform);
        }
        
        // A non-positive id only hides the slot. The indexes, id and old flag from the previous
        // call stay as they were.
        if (itemId <=0)
        {
            this.gameObject.SetActive(false);
        }

        if(itemId >0) 
        {
            ItemID = itemId;
            serverIndex = srvIndex;
            isOld = bOld;
            this.posIndex = posIndex;

            UITools.SetActive(mOldTag, isOld);
            
            BattleProp battleProp = TSingleton<BattlePropManager>.GetInstance().GetData(ItemID);

            if (battleProp != null)
            {
                string itemPath = battleProp.Icon;
                int spellLevel = battleProp.SpellLevel;

                if (mNameLb)
                {
                    mNameLb.text = battleProp.Name;
                }

                if (mAttrLb)
                {
                    mAttrLb.text = battleProp.Description;
                }
                
                BaseAward.SetGemIcon(mIconTex, itemPath);
                BaseAward.SetGemFrame(mFrameTex, itemPath, spellLevel);

                // The slot is reactivated only when prop data is found. If the id is missing, an
                // error is logged and the active state is left unchanged.
                this.gameObject.SetActive(true);
            }
            else
            {
                UnityEngine.Debug.LogError("Item.xml don't has the ItemID " + itemId);
            }
        }
    }

    /// <summary>
    /// Clicking a slot that is already selected does nothing. Deselection only happens when the
    /// panel calls OnSelectedOrNot(false).
    /// </summary>
    void OnClick()
    {
        if (mIsSelected == false)
        {
            OnSelectedOrNot(!mIsSelected);

            OnChangedSelectedItem();
        }
    }

    public void OnSelectedOrNot(bool bSelected)
    {
        mIsSelected = bSelected;

        UITools.SetActive(mSelectedTag, mIsSelected);
    }

    private void OnChangedSelectedItem()
    {
        if(mPanel != null)
        {
            mPanel.ChangeSelectedItem(posIndex);
        }
    }
}
