/*
 * Popup that describes one gem-page slot. Show fills the icon and name from the gem type the slot
 * accepts, registers the panel for back-key handling and calls UpdateState. UpdateState decides
 * which parts and buttons appear. Locked slots show the lock icon and honor requirement, plus a
 * buy button with price and currency icon for Honor or Money open types, or OK otherwise. Open
 * empty slots show the open description with OK. Buying with crystal passes a crystal check before
 * the open request. The OK, buy and return buttons all close the panel, and Escape does too where
 * the back key is supported.
 */
using UnityEngine;
using UnityEngine.Events;
using selneRo.GameLogic.Others.GemSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Helper;
using selneRo.Project.UIScript;
using cybeZo;

public class GemPageSlotStatePanel : NGUIBasePanel
{
    private UITexture mSlotIconTex;
    private UILabel mSlotNameLb;

    private GameObject mLockObj;
    private GameObject mOpenObj;
    private GameObject mHonorOpenObj;
    private UILabel mHonorLb;
    private GameObject mOKBtn;
    private GameObject mBuyBtn;
    private UILabel mPriceLb;
    private UISprite mMoneyIcon;

    /// <summary>
    /// Null until Show receives a slot; UpdateState reads it without a check, which Show's early
    /// return allows.
    /// </summary>
    private GemPageSlotInfo mSlotInfo;


    protected override void Initialize()
    {
        base.Initialize();

        InitXData();
        InitComponent();
    }


    void InitXData()
    {
        XDataGemPageSlotStatePanel data = GetComponent<XDataGemPageSlotStatePanel>();
        if (data != null)
        {
            this.enabled = data.enabled;
            mSlotIconTex = data.slotIcon;
            mSlotNameLb = data.slotName;
        }
    }


    void InitComponent()
    {
        Transform trans = this.transform;
        // Paths are relative to this panel's transform; a missing child leaves the field null, and
        // UITools.SetActive is called on these fields regardless.
        mLockObj = UITools.GetUIGameObject(trans, "ManageResultItem/IconPosition/Sprite");

        mOpenObj = UITools.GetUIGameObject(trans, "ManageResultItem/Desc");
        mHonorOpenObj = UITools.GetUIGameObject(trans, "ManageResultItem/Desc2");
        mHonorLb = UITools.GetUIComponent<UILabel>(trans, "ManageResultItem/Desc2/Label");

        mMoneyIcon = UITools.GetUIComponent<UISprite>(trans, "Button_Expend/Icon");

        mOKBtn = UITools.GetUIGameObject(trans, "Button_Ok");
        if (mOKBtn)
        {
            UIEventListener.Get(mOKBtn).onClick = OnClickOK;
        }

        mBuyBtn = UITools.GetUIGameObject(trans, "Button_Expend");
        if (mBuyBtn)
        {
            UIEventListener.Get(mBuyBtn).onClick = OnClickBuy;
        }

        mPriceLb = UITools.GetUIComponent<UILabel>(trans, "Button_Expend/Label");

        GameObject closeObj = UITools.GetUIGameObject(trans, "Anchor_TopRight/Button_Return");
        if (closeObj)
        {
            UIEventListener.Get(closeObj).onClick = OnClickReturn;
        }
    }


    public void Show(GemPageSlotInfo slot)
    {
        // A null slot returns before base.Show, so the panel is not shown.
        if (slot == null)
        {
            return;
        }

        base.Show();

        mSlotInfo = slot;

        if (mSlotIconTex)
        {
            // The texture name comes from GemPageSlotItem.SlotIconName, so unknown slot types
            // request an empty name.
            mSlotIconTex.mainTexture = TextureResMgr.Instance.GetTexture(TextureResType.GEM_PAGE, GemPageSlotItem.SlotIconName((int)(slot.canEquipType)));
        }

        if (mSlotNameLb)
        {
            // Gem type name followed by UI string 3423.
            mSlotNameLb.text = EnumHelper.GemTypeName((int)(slot.canEquipType)) + UIStringHelper.GetUIStringInfo(3423);
        }

        // Paired with ResetKeyCheckOnly in Hide, which undoes this registration.
        ThirdPtfMgr.Instance.SetCheckKeyBack(this.GetInstanceID(), this.gameObject.name);

        UpdateState();
    }

    public override bool Hide()
    {
        ThirdPtfMgr.Instance.ResetKeyCheckOnly(this.GetInstanceID(), this.gameObject.name);
        return base.Hide();
    }

    void Update()
    {
        // Escape acts as Return only while the platform manager reports back-key support for this
        // instance.
        if (ThirdPtfMgr.Instance.IsSupportKeyBack(this.GetInstanceID()))
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                OnClickReturn(null);
            }
        }
    }


    private void UpdateState()
    {
        // Every part is hidden first so each call shows only what the current state needs.
        UITools.SetActive(mOpenObj, false);
        UITools.SetActive(mLockObj, false);

        UITools.SetActive(mHonorOpenObj, false);
        UITools.SetActive(mOKBtn, false);
        UITools.SetActive(mBuyBtn, false);

        switch (mSlotInfo.slotState.state)
        {
            case GemPageSlotStateInfo.SlotState.Lock:
                {
                    UITools.SetActive(mLockObj, true);

                    if (mHonorLb)
                    {
                        mHonorLb.text = mSlotInfo.slotState.honorToOpen.ToString();
                    }
                    // The honor requirement is shown for every locked slot, whatever its open
                    // type.
                    UITools.SetActive(mHonorOpenObj, true);

                    // The Honor open type also gets the buy button, priced with moneyToOpen in
                    // moneyType.
                    if (mSlotInfo.slotState.openType == GemPageSlotStateInfo.OpenType.Honor || mSlotInfo.slotState.openType == GemPageSlotStateInfo.OpenType.Money)
                    {
                        if (mPriceLb)
                        {
                            mPriceLb.text = mSlotInfo.slotState.moneyToOpen.ToString();
                        }

                        if (mMoneyIcon)
                        {
                            mMoneyIcon.spriteName = EnumHelper.MoneyIcon(mSlotInfo.slotState.moneyType);
                        }

                        UITools.SetActive(mBuyBtn, true);
                    }
                    else
                    {
                        UITools.SetActive(mOKBtn, true);
                    }
                }
                break;

            case GemPageSlotStateInfo.SlotState.Open:
                {
                    // An open slot that already holds a gem shows no description and no button.
                    if (mSlotInfo.equipInstanceID <= 0)
                    {
                        UITools.SetActive(mOpenObj, true);
                        UITools.SetActive(mOKBtn, true);
                    }
                }
                break;
        }
    }


    void OnClickOK(GameObject go)
    {
        Hide();
    }

    void OnClickBuy(GameObject go)
    {
        // Only crystal-priced slots send an open request, and only after the crystal check calls
        // back; other currencies just close the panel.
        if (mSlotInfo != null && (CurrencyType)mSlotInfo.slotState.moneyType == CurrencyType.CurrencyCrystal)
        {
            //检查是否足够
            UITools.CheckCrystal(mSlotInfo.slotState.moneyToOpen, () => { cybeZo.TSingleton<GemSystem>.GetInstance().pageMgr.RequestOpenSlot(mSlotInfo.pageID, mSlotInfo.index); });
        }
        Hide();
    }

    void OnClickReturn(GameObject go)
    {
        Hide();
    }
}
