/*
 * Confirms the purchase of one battle-prop item, with three buttons that request a quantity of 1
 * in different price types. Show(int) stores the item ID, plays the show animation and looks up
 * both the BattleProp, for text and price display, and its StoreItem, for the buy request. Buy
 * clicks send requests through GameStoreStrategy. The result comes back through the same store
 * callback that TicketsADPanel uses, and this panel hides on any result while it is active. Hide
 * is animated: it returns at once and the real base hide runs after the hide clip's length.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using selneRo.DataManager.Tips;
using selneRo.GameLogic.Others.ChargeSystem;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager.Error;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using static selneRo.Project.Assets.Scripts.DataManager.UserData;
using selneRo.Project.Assets.Scripts.GameLogic.Store;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.UIScript;

/// <summary>
/// 门票确认购买弹窗
/// </summary>
public class TicketsConfirmPanel : NGUIBasePanel
{

    private const string showAnimation = "TicketsPopupInAnim";
    private const string hideAnimation = "TicketsPopupOutAnim";

    public UITexture ItemIcon;
    public UILabel labItemDesc;
    public UILabel labItemName;
    public GameObject objBackButton;
    public GameObject objBuyButton;

    public GameObject objBuyButton_0;
    public GameObject objBuyButton_1;
    public GameObject objBuyButton_2;

    /// <summary>
    /// Template ID of the battle prop being confirmed; set by Show(int) before InitWhenShow reads
    /// it.
    /// </summary>
    public int curItemId = 0;

    private Animation anima;

    /// <summary>
    /// Both filled by InitWhenShow. The store item is the one bought, and the buy handlers and the
    /// result handler do nothing while it is null.
    /// </summary>
    private BattleProp _battleProp = null;
    private StoreItem _curStoreItem = null;

    void Start()
    {


    }


    protected override void Awake()
    {
        XDataTicketsConfirmPanel xData = this.GetComponent<XDataTicketsConfirmPanel>();
        if (xData != null)
        {
            this.enabled = xData.enabled;
            this.ItemIcon = xData.ItemIcon;
            this.labItemDesc = xData.labItemDesc;
            this.labItemName = xData.labItemName;
            this.objBackButton = xData.objBackButton;
            this.objBuyButton = xData.objBuyButton;
            this.objBuyButton_0 = xData.objBuyButton_0;
            this.objBuyButton_1 = xData.objBuyButton_1;
            this.objBuyButton_2 = xData.objBuyButton_2;
        }

        // Taken from this object; Show and Hide index it by clip name, so the object needs both
        // ticket popup clips.
        anima = transform.GetComponent<Animation>();




        addEventListener();
    }


    /// <summary>
    /// base.Show runs before the animation and data setup, so the panel is already showing when its
    /// labels are filled.
    /// </summary>
    public void Show(int itemId)
    {
        base.Show();
        UIHelper.PlayAnimationForward(anima, TicketsConfirmPanel.showAnimation);
        curItemId = itemId;
        InitWhenShow();
    }

    public override bool Hide()
    {
        UIHelper.PlayAnimationForward(anima, TicketsConfirmPanel.hideAnimation);
        // The coroutine waits as long as the hide clip lasts, so the panel disappears only after
        // the out animation has played.
        StartCoroutine(DelayHide(anima[TicketsConfirmPanel.hideAnimation].length));
        return true;
    }

    IEnumerator DelayHide(float time)
    {
        yield return new WaitForSeconds(time);
        base.Hide();

    }

    /// <summary>
    /// Subscribes to purchase results first and then binds the three buy buttons and the back
    /// button; OnDestroy undoes the subscription.
    /// </summary>
    private void addEventListener()
    {
        initEvent();
        UIEventListener.Get(objBuyButton_0).onClick = OnClickBuyButton_0;
        UIEventListener.Get(objBuyButton_1).onClick = OnClickBuyButton_1;
        UIEventListener.Get(objBuyButton_2).onClick = OnClickBuyButton_2;
        UIEventListener.Get(objBackButton).onClick = back;



    }

    private void InitWhenShow()
    {

        // If no BattleProp exists for the ID, the labels keep their previous text, but
        // _curStoreItem is still looked up and buying stays possible.
        _battleProp = BattlePropManager.GetInstance().GetData(curItemId);
        _curStoreItem = GameStoreDataManager.GetInstance().GetStoreItemByTmplID(StoreItem.BelongingType.BattleProp, curItemId);
        if (_battleProp != null)
        {
            initUI(_battleProp);
        }

    }

    #region buy button dynamic set
    private void initUI(BattleProp curStoreItem)
    {

        labItemDesc.text = curStoreItem.Description;
        labItemName.text = curStoreItem.Name;


        // The price display component lives on objBuyButton and is told the BattleProp category
        // and ID, so it can show that item's store price.
        StoreItemPriceInfo spriceInfo = objBuyButton.GetComponent<StoreItemPriceInfo>();
        spriceInfo.ShowPriceInfo(StoreItem.BelongingType.BattleProp, curStoreItem.ID);

    }
    #endregion

    #region Method of Event

    private void initEvent()
    {
        GameStoreStrategy.AddBuyGameStoreItemResultCallback(_OnNotifyBuyItemResult);
    }


    protected override void OnDestroy()
    {
        GameStoreStrategy.RemvoeBuyGameStoreItemResultCallback(_OnNotifyBuyItemResult);
        base.OnDestroy();
    }
    #endregion

    #region Click Event
    //绑定货币购买
    private void OnClickBuyButton_0(GameObject go)
    {
        // An ID of 0 or below counts as no purchasable item, and no request is sent.
        if (_curStoreItem != null && _curStoreItem.ID > 0)
        {
            //优先绑定货币
            USERDATETYPE punit = _curStoreItem.Price_1 <= 0 ? _curStoreItem.ItemPriceType_2 : _curStoreItem.ItemPriceType_1;
            GameStoreStrategy.RequestBuyGameStoreItem(_curStoreItem.ID, 1, punit);
        }
    }


    //优先类型1
    private void OnClickBuyButton_1(GameObject go)
    {
        if (_curStoreItem != null && _curStoreItem.ID > 0)
        {
            GameStoreStrategy.RequestBuyGameStoreItem(_curStoreItem.ID, 1, _curStoreItem.ItemPriceType_1);
        }
    }

    //优先类型2
    private void OnClickBuyButton_2(GameObject go)
    {
        if (_curStoreItem != null && _curStoreItem.ID > 0)
        {
            GameStoreStrategy.RequestBuyGameStoreItem(_curStoreItem.ID, 1, _curStoreItem.ItemPriceType_2);
        }
    }
    #endregion

    /// <summary>
    /// Any purchase result reaching an active panel hides it, even one for another item. Only a
    /// success whose ID matches the current store item shows message 427.
    /// </summary>
    void _OnNotifyBuyItemResult(int id, ErrorData errorData, int iCount)
    {
        if (!this.gameObject.activeInHierarchy || _curStoreItem == null)
        {
            return;
        }

        Hide();


        if (errorData == null)
        {
            if (id == _curStoreItem.ID)
            {
                StoreItem data = GameStoreDataManager.GetInstance().GetData(id);
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(427), MessageTipType.Default);
            }
        }
        else
        {
            // A "no money" error leads outside the Charge state to the PlayerNoMoney_Notify UI
            // event, carrying the error text. Inside the Charge state, and for every other error,
            // the error text is shown in a message box.
            if (errorData.ErrorCode == ChargeSystem.GetInstance().QuickJumpChargeErrorID)
            {
                if (GameStateManager.GetInstance().CurrentState != GameState.Charge)
                {
                    UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.PlayerNoMoney_Notify, errorData.ErrorDesc);
                }
                else
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(errorData.ErrorDesc, MessageTipType.Default);
                }
            }
            else
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(errorData.ErrorDesc, MessageTipType.Default);
            }

        }
    }

    /// <summary>
    /// 获得门票的ID
    /// </summary>
    /// <returns></returns>
    private int getTickId()
    {

        int activityType = 1006;
        if (PackageSystem.GetInstance().operatorActivityMgr.activityDic.ContainsKey(activityType))
        {
            OperatorActivityInfo info = PackageSystem.GetInstance().operatorActivityMgr.activityDic[activityType];
            if (info != null)
            {
                List<OperatorActivityItemInfo> list = info.activityItemList;
                if (list != null && list.Count > 0)
                {
                    OperatorActivityItemInfo temp = list[0];
                    if (temp != null)
                    {

                        //配置表的缺陷，只能这么判断  499
                        if (temp.data != null && temp.data.activityType == 499)
                        {
                            return temp.data.conditionItemID;
                        }
                    }

                }
            }

        }

        return 0;

    }


    private void back(GameObject go)
    {
        Hide();
    }



}
