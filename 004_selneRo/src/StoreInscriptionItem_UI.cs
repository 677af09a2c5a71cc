/*
 * Drives one inscription card in the store. Awake copies editor-set references from
 * XDataStoreInscriptionItem_UI, runs a one-time setup that finds the type label and hooks the buy
 * button, then calls the base Awake. UpdateItemInfo keeps the passed StoreItem, looks up its
 * battle-prop data and fills icon, frame, colors, name, description, attribute type and price.
 * Update then polls that StoreItem, redrawing the countdown badge about once a second while the
 * sale window is open and hiding it, with one full refresh, once the window closes.
 */
using UnityEngine;
using PlayerUIManager;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.Prop.GameProp.AttributeShow;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using galvaTra.DataComponet;
using cybeZo;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.GameLogic.GameHallLogic;

//装备道具商店物品项
public class StoreInscriptionItem_UI : selneRo.Project.UIScript.StoreItem_UI
{
    public UITexture InscriptionTexture;
    public UITexture IconFrame;
    
    public UILabel InscriptionName;     //符文名称
    public UILabel InscriptionNum;  //拥有道具数量
    public UILabel InscriptionDesc;   //装备描述
    public UISprite BackSprite;    //装备品阶表格
      
    /// <summary>The price display's logic, which its object's placeholder binds as that object wakes (after this Awake).</summary>
    private selneRo.Project.UIScript.StoreItemPriceInfo priceDisplay { get { return priceDisplayObj == null ? null : priceDisplayObj.GetComponent<selneRo.Project.UIScript.StoreItemPriceInfo>(); } }
    /// <summary>
    /// Taken from the exported data in Awake; the priceDisplay property looks its component up
    /// again on every access.
    /// </summary>
    private GameObject priceDisplayObj;
    /// <summary>
    /// Countdown badge whose child named "Label" gets the remaining-time text; it is hidden during
    /// setup and whenever the item is outside its window or has a sell type without a countdown.
    /// </summary>
    private GameObject discountTime;//限时

    private const float REFRESH_INTERVAL = 1f;	//时间刷新间隔进行优化，减轻Update执行负担

    /// <summary>
    /// Field copying must come before _Init, because _InitComponent calls SetActive on
    /// discountTime, which is only assigned here from the exported data.
    /// </summary>
    protected override void Awake()
    {
        // 导出UI数据至Unity Editor
        XDataStoreInscriptionItem_UI data = base.GetComponent<XDataStoreInscriptionItem_UI>();

        if (data != null)
        {
            // 继承原脚本的enabled状态
            this.enabled = data.enabled;

            InscriptionTexture = data.InscriptionTexture;
            IconFrame = data.IconFrame;
            InscriptionNum = data.InscriptionNum;
            InscriptionName = data.InscriptionName;
            InscriptionDesc = data.InscriptionDesc;
            BackSprite = data.BackSprite;
            priceDisplayObj = data.priceDisplay.gameObject;
            objDiscountTag = data.objDiscountTag;
            objNewTag = data.objNewTag;
            objTimeTag = data.objTimeTag;
            moveInAnim = data.moveInAnim;
            discountTime = data.discountTime;           
        }
        if (!_bInit)
        {
            _Init();
        }
		
         //组件初始化
		base.Awake();
		
    }

    

    void Update()
    {
        if (null == storeInscriptionItem)
            return;

        // The sale window is open when EndTime has not passed yet but BeginTime already has; an
        // item that began yesterday and ends tomorrow takes this branch.
        if (!StoreHelper.HasExpire(storeInscriptionItem.EndTime)
            && StoreHelper.HasExpire(storeInscriptionItem.BeginTime))
        {//检查计时器
            mCurWaitTime += Time.deltaTime;
            // Resetting to zero drops the overshoot: at 60 frames a second (deltaTime about
            // 0.0167) the sum first exceeds 1 on the 61st frame, so redraws land slightly more
            // than a second apart.
            if (mCurWaitTime > REFRESH_INTERVAL)
            {
                mCurWaitTime = 0;
                UpdateTimeDisplay();
            }
        }
        else
        {
            // Testing activeSelf makes this run once each time the window closes: the badge is
            // hidden and the card redrawn, and later frames find it already inactive.
            if (discountTime.activeSelf)
            {
                discountTime.SetActive(false);
                UpdateItemInfo(storeInscriptionItem);
            }
        }
    }

    void UpdateTimeDisplay()
    {
        // Only these three sell types show the countdown badge; every other type hides it on each
        // redraw.
        if (storeInscriptionItem.SellsType ==  StoreItem.SellType.DISCOUNT
             || storeInscriptionItem.SellsType == StoreItem.SellType.NEW_BIRD_GIFT
            || storeInscriptionItem.SellsType ==  StoreItem.SellType.FIRST_RECHARGE)
        { 
            discountTime.SetActive(true);
            Transform labl = discountTime.transform.FindChild("Label");

            string restTimeStr = string.Empty;
            // The line break is looked for in GetBuyRemainTimeString's text, while the text shown,
            // with breaks stripped, comes from GetBuyRemainTimeString2.
            if (StoreHelper.GetBuyRemainTimeString(storeInscriptionItem.EndTime)
                .Contains("\n"))
            {
                restTimeStr = StoreHelper.GetBuyRemainTimeString2(storeInscriptionItem.EndTime).Replace("\n", string.Empty);
            }
            else
            {
                restTimeStr = StoreHelper.GetBuyRemainTimeString2(storeInscriptionItem.EndTime);
            }
            if (labl != null)
            {
                labl.GetComponent<UILabel>().text = restTimeStr;
            }

            
        }
        else
        {
            discountTime.SetActive(false);
        }
    }

    public override string GetItemType()
    {
        return "StoreInscriptionItem";
    }

    /// <summary>
    /// Hooked to the BuyButton child in _InitComponent; passes the entry's belonging type, item ID
    /// and store entry ID to the buy panel, and ignores clicks while no item is bound.
    /// </summary>
    private void _OnClickBuy(GameObject go)
    {
        if (null != CurStoreItem)
        {
            selneRo.Project.UIScript.StoreMenuPanel.CallBuyItemPanel(CurStoreItem.Beloning, CurStoreItem.ItemID, CurStoreItem.ID);
        }
    }
    
    public override void UpdateItemInfo(object data)
    {
        base.UpdateItemInfo(data);

        // Kept for Update's polling; null when data is not a StoreItem.
        storeInscriptionItem = data as StoreItem;

        // The ID comes from CurStoreItem when set, else from the passed StoreItem, else stays 0; a
        // StoreItem with ItemID 42 and no CurStoreItem gives 42.
        int itemID = 0;
        if (null == CurStoreItem)
        {
            if (storeInscriptionItem != null)
            {
                itemID = storeInscriptionItem.ItemID;
            }
               
            
        }
        else
        {
            itemID = CurStoreItem.ItemID;
        }

        BattleProp itemData = TSingleton<BattlePropManager>.GetInstance().GetData(itemID);
        // With no battle-prop data, level and subclass fall back to 0 and the enum default, the
        // visual updates below are skipped, and the price is still shown.
        int itemLevel = null != itemData ? itemData.SpellLevel : 0;//符文阶数

        PropSubClass_Inscription itemQualitySub = null != itemData ? (PropSubClass_Inscription)itemData.SubClass : default(PropSubClass_Inscription);
        // The background uses getColorByGemType2's translucent palette, while the name and type
        // label use getColorByGemType's text colors.
        if (null != itemData)
            BackSprite.color = getColorByGemType2(itemQualitySub);//背景颜色

        //图标
        if (null != itemData)
        { 
            if (InscriptionTexture != null)
            {
                InscriptionTexture.mainTexture = InscriptionImageManager.Instance.GetInscriptionTexture(itemData.Icon);
            }
            if (IconFrame != null)
            {
                IconFrame.mainTexture = InscriptionImageManager.Instance.GetInscriptionFrameTexture(itemData.Icon, itemLevel);
            }        
            
            //符文名称
            if (null != InscriptionName)
            {
                InscriptionName.color = getColorByGemType(itemQualitySub);
                InscriptionName.text = string.Format("{0}", itemData.Name);
            }

            //属性描述
            //设置属性文字
            if (null != InscriptionDesc)
            {
                string desc = itemData.Description;
                InscriptionDesc.text = string.Format("{0}", desc);
            }
            
            //设置拥有数量
            InscriptionNum.text = "0";

            // lbType was found under Animation/Type in _InitComponent; it shares the name's color
            // and gets its text from _SetAttrDescription.
            this.lbType.color = getColorByGemType(itemQualitySub);

            //属性描述
            _SetAttrDescription(itemID);

        }
        //设置价格信息
        if (priceDisplay)
        {
            // Uses the resolved item ID, which falls back to the stored item when CurStoreItem is unset.
            priceDisplay.ShowPriceInfo(StoreItem.BelongingType.ITEM_INSCRIPTION, itemID);
        }


  }

    /// <summary>
    /// Opaque text colors keyed by inscription subclass; any unlisted subclass gets the same color
    /// as INSCRIPTIONTYPE_RED.
    /// </summary>
    public static UnityEngine.Color32 getColorByGemType(PropSubClass_Inscription type)
    {
        switch (type)
        {
            case PropSubClass_Inscription.INSCRIPTIONTYPE_RED: return new UnityEngine.Color32(255, 146, 146, 255);
            case PropSubClass_Inscription.INSCRIPTIONTYPE_YELLOW: return new UnityEngine.Color32(146, 172, 255, 255);
            case PropSubClass_Inscription.INSCRIPTIONTYPE_BLUE: return new UnityEngine.Color32(146, 172, 255, 255);
            case PropSubClass_Inscription.INSCRIPTIONTYPE_PURPLE: return new UnityEngine.Color32(255, 146, 244, 255);
            default: return new UnityEngine.Color32(255, 146, 146, 255);
        }
    }
    /// <summary>
    /// Background tints for BackSprite, each with alpha 132 of 255 so the sprite stays partly
    /// see-through; unlisted subclasses get the red entry.
    /// </summary>
    private Color32 getColorByGemType2(PropSubClass_Inscription type)
    {
        Color32 color = new Color32();
        switch (type)
        {
            case PropSubClass_Inscription.INSCRIPTIONTYPE_RED:
                {
                    color = new Color32(236, 33, 33, 132);
                    break;
                }
            case PropSubClass_Inscription.INSCRIPTIONTYPE_YELLOW:
                {
                    color = new Color32(24, 32, 184, 132);
                    break;
                }
            case PropSubClass_Inscription.INSCRIPTIONTYPE_BLUE:
                {
                    color = new Color32(22, 188, 44, 132);
                    break;
                }
                case PropSubClass_Inscription.INSCRIPTIONTYPE_PURPLE:
                {
                    color = new Color32(227, 8, 221, 132);
                    break;
                }
            default: color = new Color32(236, 33, 33, 132); break;
        }
        return color;
    }
    /// <summary>
    /// Maps the item ID to an attribute modifier, then asks AttributeShowManager for the ADD_VALUE
    /// display entry of that modifier's type and writes its ChineseName into lbType; if either
    /// lookup fails, the label keeps its earlier text.
    /// </summary>
    private void _SetAttrDescription(int ItemID)
    {
        AttributeModifierData modifierData = TSingleton<AttributeModifierDataMgr>.GetInstance().GetData(ItemID);
        if (null != modifierData)
        {
            int modifyTypeValue = modifierData.ModifyTypeValue;
            AttributeShowData attrShowData = TSingleton<AttributeShowManager>.GetInstance().GetData(modifyTypeValue, AttributeModifierData.MODIFIER_MODIFY_TYPE.ADD_VALUE);//改为所有铭文取加值类型
            if (null != attrShowData && this.lbType)
            {
                lbType.text = string.Format("{0}", attrShowData.ChineseName);
            }

        }
    }

    /// <summary>
    /// Unlike UpdateItemInfo, this uses only CurStoreItem and does nothing when it is unset.
    /// </summary>
    protected override void UpdateOwnState()
    {
        if (null == CurStoreItem)
            return;

        if (priceDisplay)
        {
            priceDisplay.ShowPriceInfo(StoreItem.BelongingType.ITEM_INSCRIPTION, CurStoreItem.ItemID);
        }
    }

    private void _Init()
    {
        _InitComponent();
        _InitListener();

        _bInit = true;
    }

    private void _InitComponent()
    {

        Transform comTrans = this.transform;
        // Both paths are relative to this card, so the prefab must keep its Animation/BuyButton
        // and Animation/Type children.
        GameObject objBuyButton = comTrans.Find("Animation/BuyButton").gameObject;

        lbType = comTrans.Find("Animation/Type").GetComponent<UILabel>();

        discountTime.SetActive(false);
        if (null != objBuyButton)
        {
            UIEventListener.Get(objBuyButton).onClick = _OnClickBuy;

        }

    }

    private void _InitListener()
    {
    }

    

    private bool _bInit = false;
    private UILabel lbType;
    /// <summary>
    /// Seconds since the last countdown redraw, compared with REFRESH_INTERVAL in Update.
    /// </summary>
    private float mCurWaitTime = 0; //累积等待时间
    private StoreItem storeInscriptionItem;
    private bool mTimeActive = true;
}
