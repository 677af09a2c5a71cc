/*
 * Shows one gem-page slot inside either the page list or the equip panel. ShowInfo records the
 * slot info and parent kind, and looks up the matching panel once. SetState then hides all four
 * tags and shows at most one: the equipped gem for an open slot, or the honor, money or lock tag
 * for a locked slot, chosen by its open type. UpdateInfo refreshes only the gem tag from an
 * instance id. Clicks go to the owning panel's OnSelectSlot; in equip mode a click also asks the
 * equip manager to unpack the gem in this slot.
 */
using UnityEngine;
using selneRo.GameLogic.Others.GemSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Helper;
using selneRo.Project.UIScript;
using cybeZo;


public class GemPageSlotItem : MonoBehaviour
{
    private GameObject mGemTag;
    private GameObject mHonorTag;
    private GameObject mMoneyTag;
    private GameObject mLockTag;
    private UITexture mGemIcon;
    private UITexture mGemFrame;
    private UILabel mHonorLb;
    private UIWidget mWgt;
    private GemPagePanel mPagePanel;
    private GemEquipPanel mEquipPanel;


    private GemPageSlotInfo mSlotInfo;
    private ParentPanel mParentPanel;

    public GemPageSlotInfo slotInfo
    {
        get { return mSlotInfo; }
    }


    /// <summary>
    /// Decides which panel is looked up in ShowInfo and which one OnClick reports to.
    /// </summary>
    public enum ParentPanel
    {
        PageList,
        Equip,
    }


    void Awake()
    {
        XDataGemPageSlotItem data = GetComponent<XDataGemPageSlotItem>();
        if (data != null)
        {
            this.enabled = data.enabled;
            mGemTag = data.gemTag;
            mHonorTag = data.honorTag;
            mMoneyTag = data.moneyTag;
            mLockTag = data.lockTag;
        }

        Init();
    }


    private void Init()
    {
        Transform trans = this.transform;

        mWgt = trans.GetComponent<UIWidget>();

        if (mGemTag != null)
        {
            mGemIcon = UITools.GetUIComponent<UITexture>(mGemTag.transform, "Texture");
            mGemFrame = UITools.GetUIComponent<UITexture>(mGemTag.transform, "Frame");
        }

        if (mHonorTag != null)
        {
            mHonorLb = UITools.GetUIComponent<UILabel>(mHonorTag.transform, "Integral");
        }
    }


    /// <summary>
    /// Panel lookups are cached after the first success.
    /// </summary>
    public void ShowInfo(ParentPanel parent, GemPageSlotInfo info)
    {
        if (parent == ParentPanel.PageList)
        {
            if (mPagePanel == null)
            {
                mPagePanel = PlayerUIManager.UIManager.Instance.GetPanelWithType<GemPagePanel>();
            }
        }
        else if (parent == ParentPanel.Equip)
        {
            if (mEquipPanel == null)
            {
                mEquipPanel = PlayerUIManager.UIManager.Instance.GetPanelWithType<GemEquipPanel>();
            }
        }

        // With null info the item hides itself and keeps its previous slot info and parent kind.
        if (info == null)
        {
            this.gameObject.SetActive(false);
            Debug.LogError("GemPageSlotInfo is null in the  GemPageSlotItem MonoBehaviour");
            return;
        }

        mParentPanel = parent;
        mSlotInfo = info;

        this.gameObject.SetActive(true);
        SetState(mSlotInfo.slotState.state, mSlotInfo.slotState.honorToOpen, mSlotInfo.slotState.moneyToOpen);
    }


    public void UpdateInfo(int insId)
    {
        // An id of 0 or below hides the gem tag; an id with no instance info leaves the tag as it
        // was.
        if (insId > 0)
        {
            var itemInsInfo = cybeZo.TSingleton<GemSystem>.GetInstance().itemMgr.GetInstanceItemInfo(insId);

            if (itemInsInfo != null)
            {
                var itemInfo = cybeZo.TSingleton<GemSystem>.GetInstance().itemMgr.GetItemInfo(itemInsInfo.itemID);

                if (itemInfo != null)
                {
                    BaseAward.SetGemIcon(mGemIcon, itemInfo.icon);
                    BaseAward.SetGemFrame(mGemFrame, itemInfo.icon, itemInfo.level);
                }

                // The tag is shown even when the item info is missing, in which case the previous
                // icon and frame stay.
                UITools.SetActive(mGemTag, true);
            }
        }
        else
        {
            UITools.SetActive(mGemTag, false);
        }
    }


    private void SetState(GemPageSlotStateInfo.SlotState slotState, int honor, int money)
    {
        // Every tag is reset first so a slot that changes state never keeps a tag from its old
        // state.
        UITools.SetActive(mGemTag, false);
        UITools.SetActive(mLockTag, false);
        UITools.SetActive(mHonorTag, false);
        UITools.SetActive(mMoneyTag, false);

        if (slotState == GemPageSlotStateInfo.SlotState.Open)
        {
            // An open slot with no equipped gem shows no tag at all.
            if (mSlotInfo.equipInstanceID > 0)
            {
                var itemInsInfo = cybeZo.TSingleton<GemSystem>.GetInstance().itemMgr.GetInstanceItemInfo(mSlotInfo.equipInstanceID);

                if (itemInsInfo != null)
                {
                    var itemInfo = cybeZo.TSingleton<GemSystem>.GetInstance().itemMgr.GetItemInfo(itemInsInfo.itemID);

                    if (itemInfo != null)
                    {
                        BaseAward.SetGemIcon(mGemIcon, itemInfo.icon);
                        BaseAward.SetGemFrame(mGemFrame, itemInfo.icon, itemInfo.level);
                    }
                }

                UITools.SetActive(mGemTag, true);
            }
        }
        else if (slotState == GemPageSlotStateInfo.SlotState.Lock)
        {
            if (mSlotInfo.slotState.openType == GemPageSlotStateInfo.OpenType.Honor)
            {
                if (mHonorLb != null)
                {
                    mHonorLb.text = honor.ToString();
                }

                UITools.SetActive(mHonorTag, true);
            }
            else if (mSlotInfo.slotState.openType == GemPageSlotStateInfo.OpenType.Money)
            {
                UITools.SetActive(mMoneyTag, true);
            }
            else if (mSlotInfo.slotState.openType == GemPageSlotStateInfo.OpenType.Other)
            {
                UITools.SetActive(mLockTag, true);
            }
        }
    }
    public void SetAlpha(float a)
    {
        if (mWgt != null)
        {
            mWgt.alpha = a;
        }
    }


    void OnClick()
    {
        if (mParentPanel == ParentPanel.PageList)
        {
            // In page-list mode full alpha is restored before the panel is told about the
            // selection.
            SetAlpha(1f);

            if (mPagePanel != null)
            {
                mPagePanel.OnSelectSlot(this);
            }
        }
        else if (mParentPanel == ParentPanel.Equip)
        {
            if (mEquipPanel != null)
            {
                mEquipPanel.OnSelectSlot(this);
            }

            if (mSlotInfo != null)
            {
                // Sent on every equip-mode click that has slot info, addressed by page id and slot
                // index.
                cybeZo.TSingleton<GemSystem>.GetInstance().equipMgr.UnpackGem(mSlotInfo.pageID, mSlotInfo.index);
            }
        }
    }


    /// <summary>
    /// Maps a slot's equip-limit value to a texture name; GemPageSlotStatePanel uses it for the
    /// slot icon, and unknown values give an empty string.
    /// </summary>
    public static string SlotIconName(int slotType)
    {
        switch (slotType)
        {
            case (int)EquipLimit.ELV_SPIRIT:
                return "Bg_1";

            case (int)EquipLimit.ELV_SOUL:
                return "Bg_2";

            case (int)EquipLimit.ELV_HOT:
                return "Bg_3";

            case (int)EquipLimit.ELV_ALL:
                return "GemPageSlot_4";

            default:
                return string.Empty;
        }
    }

}
