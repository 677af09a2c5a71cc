/*
 * Shows a ticket activity popup whose picture and ticket item come from the first item of operator
 * activity 1006. The popup is drawn only when that item's own activityType is 499. The buy button
 * first opens TicketsConfirmPanel. The panel listens to the shared store purchase-result callback
 * from Awake until OnDestroy. When a successful result carries the ticket's item ID, the panel
 * relabels the button and sets isBuy. After that, a click either moves to the Corps state or shows
 * a message, and then hides the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using selneRo.GameLogic.Others.ChargeSystem;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Error;
using selneRo.Project.Assets.Scripts.GameLogic.Store;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;

/// <summary>
/// Description：门票活动弹窗
/// </summary>
public class TicketsADPanel : NGUIBasePanel
{

    private const string showAnimation = "TicketsPopupInAnim";
    private const string hideAnimation = "TicketsPopupOutAnim";
    public UITexture PictureTexture;
    public GameObject objBackButton;
    public GameObject objBuyButton;
    public UILabel labBuyButtonDes;


    /// <summary>
    /// Never assigned in the shown code; the show and hide animation names above are not played by
    /// this panel.
    /// </summary>
    private Animation anima;


    /// <summary>
    /// Key into the activity dictionary that initInfo reads; fixed to 1006 in Awake.
    /// </summary>
    public int activityType { get; private set; }

    private OperatorActivityItemInfo mActivityItemInfo;
    public OperatorActivityItemInfo activityItemInfo
    {
        get { return this.mActivityItemInfo; }
        private set { this.mActivityItemInfo = value; }
    }

    /// <summary>
    /// False until a matching successful purchase result arrives; it decides which of the two
    /// branches buy takes. IsBuyTicket exposes it read/write to other code.
    /// </summary>
    private bool isBuy = false;
    public bool IsBuyTicket
    {
        get
        {
            return isBuy;
        }

        set
        {
            isBuy = value;
        }
    }

    /// <summary>
    /// Ticket item ID taken from conditionItemID in initInfo; it stays 0 until a qualifying
    /// activity item is found, so purchase results are compared against 0 before then.
    /// </summary>
    int itemId = 0;

    /// <summary>
    /// Copies the inspector references from an XDataTicketsADPanel component when one exists.
    /// addEventListener runs after that copy, so the button fields it checks are already filled in.
    /// </summary>
    protected override void Awake()
    {
        XDataTicketsADPanel xData = this.GetComponent<XDataTicketsADPanel>();
        if (xData != null)
        {
            this.enabled = xData.enabled;
            this.PictureTexture = xData.PictureTexture;
            this.labBuyButtonDes = xData.labBuyButtonDes;
            this.objBackButton = xData.objBackButton;
            this.objBuyButton = xData.objBuyButton;
        }

        activityType = 1006;


        addEventListener();
    }

    public override void Show()
    {
        base.Show();
        initWhenShow();
    }


    public override bool Hide()
    {
        return base.Hide();
    }

    IEnumerator DelayHide(float time)
    {
        yield return new WaitForSeconds(time);
        Hide();

    }

    private void addEventListener()
    {
        if (objBackButton)
        {
            UIEventListener.Get(objBackButton).onClick = back;
        }

        if (objBuyButton)
        {
            UIEventListener.Get(objBuyButton).onClick = buy;
        }

        // Registered once per instance here and removed in OnDestroy; without the removal the
        // store strategy would keep calling a destroyed panel.
        GameStoreStrategy.AddBuyGameStoreItemResultCallback(_OnNotifyBuyItemResult);
    }

    private void removeEventListener()
    {
        GameStoreStrategy.RemvoeBuyGameStoreItemResultCallback(_OnNotifyBuyItemResult);
    }


    #region Method of initialize
    /// <summary>
    /// Runs on every Show, so the activity data and picture are read again each time the popup
    /// opens.
    /// </summary>
    private void initWhenShow()
    {
        initInfo();
    }
    #endregion

    /// <summary>
    /// 初始化需要显示的信息
    /// </summary>
    private void initInfo()
    {
        // Each nested check (key present, info, non-empty list, first item, data, type 499) stops
        // silently on failure. In that case activityItemInfo and itemId keep whatever they held
        // before.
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
                        // Set before the 499 check, so activityItemInfo can point at an item even
                        // when no picture or ticket ID was loaded.
                        activityItemInfo = temp;

                        //配置表的缺陷，只能这么判断  499
                        if (temp.data != null && temp.data.activityType == 499)
                        {
                            // The item's description text is used as the download address for the
                            // picture.
                            string gateUrl = temp.data.description;

                            //购买的item
                            itemId = temp.data.conditionItemID;

                            if (PictureTexture != null && !string.IsNullOrEmpty(gateUrl))
                            {
                                // The texture is cached under the item ID plus ".jpg", so an item
                                // with ID 12 uses "12.jpg". The lambda runs when the download
                                // completes, which can be after Show returns, and it re-reads the
                                // texture at 785x395.
                                HttpTextureManager.GetInstance().GetHttpTexture(HttpTextureManager.HttpDownLoadType.ACTIVITY, -1, temp.data.ID + ".jpg", (obj) =>
                                {
                                    Texture2D _mHeadIconTexture = HttpTextureManager.GetInstance().GetTexture(HttpTextureManager.HttpDownLoadType.ACTIVITY, -1, temp.data.ID + ".jpg", 785, 395);
                                    PictureTexture.mainTexture = _mHeadIconTexture;
                                }, gateUrl);
                            }


                        }

                    }

                }
            }

        }
    }
    #region Method of Event

    private void back(GameObject go)
    {
        Hide();
    }


    /// <summary>
    /// Before a ticket purchase, this opens the confirm panel. After one, it moves to the Corps
    /// state when myCorpsID is above 0, or shows the TEXT_ID4168 message when it is not. Both of
    /// those paths then hide this popup.
    /// </summary>
    private void buy(GameObject go)
    {
        if (isBuy)//显示前往...
        {
            //团ID 0为没有加入团
            if (CorpsSystem.GetInstance().myCorpsID > 0)
            {
                GameStateManager.GetInstance().ChangeState(GameState.Corps);
            }
            else
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(LANGUAGE_ID.TEXT_ID4168), MessageTipType.Default);
            }

            Hide();
        }
        else
        {
            PlayerUIManager.UIManager.Instance.GetPanel<TicketsConfirmPanel>(UIPrefabManager.UIDefine["TicketsConfirmPanel"], true).Show();
        }

    }

    /// <summary>
    /// Ignored while the popup is not active in the hierarchy. A result that arrives while it is
    /// hidden therefore never flips isBuy, and failed results (non-null errorData) change nothing.
    /// </summary>
    void _OnNotifyBuyItemResult(int id, ErrorData errorData, int iCount)
    {
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        //根据门票的ID来确认
        if (errorData == null)
        {
            if (id == itemId)
            {
                labBuyButtonDes.text = "进入";
                isBuy = true;
            }
        }
    }

    /// <summary>
    /// The store callback is removed after base.OnDestroy has run.
    /// </summary>
    private void OnDestroy()
    {
        base.OnDestroy();
        removeEventListener();
    }

    #endregion

}
