/*
 * Runs the pre-battle equipment shop screen. Six left-hand tabs pick a shop item class, a popup
 * menu picks the recommend type, a tip button shows a message and the close button returns the
 * game to its init state. The first Show asks the manager for the equipment list; when the update
 * event arrives, initShop builds the popup entries and marks the first show done. Later Shows
 * reselect the first entry instead of asking again. Choosing a popup entry stores its type on the
 * manager, raises a change event and switches to the Recommend tab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using selneRo.GameLogic.UILogic;
using static selneRo.GameLogic.UILogic.UILogicEventDefine;
using static selneRo.Project.Assets.Scripts.DataManager.Item.ShopItemData;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.DataManager.Item;
using cybeZo;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.Project.UIScript
{
   public class PrepareBattlePanel : NGUIBasePanel
   {
      /// <summary>
      /// scrollView
      /// </summary>
      private UIScrollView scrollView;

      private UIItemSelectState recommendTagSelectState;

      private PopupMenuPanel prepareTypePopupList;

      private GameObject tipButton;

      /// <summary>
      /// Cleared only by initShop, so every Show before the update event arrives repeats the list
      /// request.
      /// </summary>
      private bool _firstShowPanel = true;

      public override void Show()
      {
         ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), this.gameObject.name);

         initWhenShow();
      }

      public override bool Hide()
      {
         ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), this.gameObject.name);
         return base.Hide();
      }

      private void Update()
      {
         if(ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
         {
            OnClickClose(null);
         }
      }

      protected override void Awake()
      {
         XDataPrepareBattlePanel xData = this.GetComponent<XDataPrepareBattlePanel>();
         if(null != xData)
         {
            this.scrollView = xData.scrollView;
            if(null != xData.recommendTagSelectState)
            {
               // The tag object gets a UIItemSelectState added if it lacks one, so the later
               // IsSelected and gameObject uses have a component to reach.
               recommendTagSelectState = xData.recommendTagSelectState.gameObject.GetComponent<UIItemSelectState>();
               if(null == recommendTagSelectState)
               {
                  recommendTagSelectState = xData.recommendTagSelectState.gameObject.AddComponent<UIItemSelectState>();
               }
            }
         }

         // initComponet must come before initEvent, because initEvent hooks the click on the
         // tipButton found there.
         initComponet();
         initEvent();
         base.Awake();
      }

      private void Start()
      {
         // The popup list is found in Start, after Awake, so until then prepareTypePopupList is
         // null and initPrepareBattlePopuMenuList returns early.
         initScript();
      }

      private void initComponet()
      {
         tipButton = transform.Find("PopupList/Button").gameObject;
      }

      private void initScript()
      {
         prepareTypePopupList = transform.Find("PopupList/PopupMenuPanel").GetComponent<PopupMenuPanel>();
         prepareTypePopupList.OnChanged = onSelectPrepareMenuList;
      }

      /// <summary>
      /// 添加监听
      /// </summary>
      private void initEvent()
      {
         TSingleton<UILogicManager>.GetInstance().AddEventListener(EUILogicEvent.EventId_UpdatePrepareBattleItems, initShop);
         Transform menuTransform = transform.Find("Left/Menu");
         // Tabs are children named 0 to 5 under Left/Menu; OnClickItemType reads the number back
         // from the clicked object's name.
         for(int i = 0; i<=5; i++)
         {
            UIEventListener.Get(menuTransform.Find(i.ToString()).gameObject).onClick = OnClickItemType;
         }
         UIEventListener.Get(transform.Find("TopRight/CloseButton").gameObject).onClick = OnClickClose;
         UIEventListener.Get(tipButton).onClick = onClickTipButton;
      }

      /// <summary>
      /// 移除监听
      /// </summary>
      private void removeEvent()
      {
         TSingleton<UILogicManager>.GetInstance().RemoveEventListener(EUILogicEvent.EventId_UpdatePrepareBattleItems, initShop);
      }

      private void onClickTipButton(GameObject go)
      {
         PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(3318), MessageTipType.Long);
      }

      private void OnClickItemType(GameObject go)
      {
         int i;
         // A non-numeric name, or a number outside 0 to 5, leaves the shop as it is; a tab named
         // 3, for example, selects Phydef.
         if(!int.TryParse(go.name, out i))
         {
            return;
         }
         ShopItemData.ShopItemClass itemType = default(ShopItemData.ShopItemClass);
         switch(i)
         {
            case 0:
               itemType = ShopItemData.ShopItemClass.Equipment;
               break;
            case 1:
               itemType = ShopItemData.ShopItemClass.Recommend;
               break;
            case 2:
               itemType = ShopItemData.ShopItemClass.Weapon;
               break;
            case 3:
               itemType = ShopItemData.ShopItemClass.Phydef;
               break;
            case 4:
               itemType = ShopItemData.ShopItemClass.Magdef;
               break;
            case 5:
               itemType = ShopItemData.ShopItemClass.Other;
               break;
            default:
               return;
         }
         changeItemType(itemType, go);
      }

      private void OnClickClose(GameObject go)
      {
         // Closing changes the game state instead of hiding the panel; Hide is what resets the
         // key-back check.
         TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.InitState);
      }

      private void onSelectPrepareMenuList()
      {
         switchPrepareBattleShop();
      }

      protected override void OnDestroy()
      {
         removeEvent();
         base.OnDestroy();
      }

      /// <summary>
      /// 初始化数据
      /// </summary>
      private void initShop(object obj)
      {
         // Runs on each EventId_UpdatePrepareBattleItems event and rebuilds the popup menu every
         // time.
         initPrepareBattlePopuMenuList();
         _firstShowPanel = false;
      }

      private IEnumerator delayShow()
      {
         // The panel starts fully transparent and fades to opaque over half a second; the
         // coroutine then waits that same half second.
         this.GetComponent<UIPanel>().alpha = 0f;
         TweenAlpha.Begin(this.gameObject, 0.5f, 1f);
         yield return new WaitForSeconds(0.5f);
      }

      private void initWhenShow()
      {
         if(_firstShowPanel)
         {
            TSingleton<PrepareBattleManager>.GetInstance().ReqPrepareBattleEquitmentList();
            // Marks the Recommend tag selected on the first show, while the list request is
            // pending.
            recommendTagSelectState.IsSelected = true;
         }
         else
         {
            this.gameObject.SetActive(true);
            // On later shows the first popup entry is selected again, so the screen restarts from
            // the first recommend type.
            if(menuList.Count > 0)
            {
               prepareTypePopupList.Value = menuList[0];
               prepareTypePopupList.SelectItem(0);
            }
         }
      }

      private bool isFirstResetPos = true;
      private void changeItemType(ShopItemData.ShopItemClass itemType, GameObject menuGo = null)
      {
         // Current selections are cleared unless they belong to the bag, then the drawn lines are
         // removed before the new class is announced to listeners.
         if(BattleShopSelection.CurSelectItemType != BattleShopDefines.ItemBelongType.BagItem)
         {
            BattleShopSelection.ClearAllSelection();
         }
         ShopItemDrawLineCtrl.ClearLine();
         UIEventManager.Instance.RaiseEvent(UIEventDefine.NormalEvent.BattleShop_NotifyChangeItemType, itemType);

         if(menuGo != null)
         {
            ShopTabSelectState item = menuGo.GetComponent<ShopTabSelectState>();
            if(item != null)
            {
               item.IsSelected = true;
            }
         }
         // The scroll position is left alone on the first call and reset on every later one.
         if(!isFirstResetPos && scrollView)
         {
            scrollView.ResetPosition();
         }
         isFirstResetPos = false;
      }

      private List<string> menuList = new List<string>();
      private void initPrepareBattlePopuMenuList()
      {
         if(null == prepareTypePopupList)
         {
            return;
         }

         List<PrepareBattleRecomendType> typeList = new List<PrepareBattleRecomendType>();
         // menuList is built in the manager's key order, which switchPrepareBattleShop relies on
         // when it maps the chosen index back to a type.
         typeList = TSingleton<PrepareBattleManager>.GetInstance().GetKeyList();
         menuList.Clear();
         if(null != typeList && typeList.Count > 0)
         {
            foreach(var type in typeList)
            {
               menuList.Add(getStringByPrepareType(type));
            }
            prepareTypePopupList.ModifyContents(menuList.ToArray());
         }
         else
         {
            // With no types, the popup is hidden and menuList stays empty, so no entry is selected
            // below.
            prepareTypePopupList.gameObject.SetActive(false);
         }

         if(menuList.Count > 0)
         {
            prepareTypePopupList.Value = menuList[0];
            // The first entry is selected each time the menu is rebuilt.
            prepareTypePopupList.SelectItem(0);
         }
      }

      /// <summary>
      /// 转换王者切磋商店
      /// </summary>
      private void switchPrepareBattleShop()
      {
         // The type is the key list's at the chosen row, as the menu is built from it in order; types
         // with no label of their own share string 3319, so the string alone would give Rakind.
         TSingleton<PrepareBattleManager>.GetInstance().PrepareBattleRecomendType = TSingleton<PrepareBattleManager>.GetInstance().GetKeyList()[prepareTypePopupList.Index];
         // Listeners hear of the new type before the shop switches to the Recommend tab and its
         // tag.
         TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(EUILogicEvent.EventId_ChangePrepareBattlePopupList, null);
         changeItemType(ShopItemData.ShopItemClass.Recommend, recommendTagSelectState.gameObject);
      }

      private string getStringByPrepareType(PrepareBattleRecomendType type)
      {
         // Five types have labels of their own; every other type falls through to the same label
         // as Rakind, so a label alone cannot tell those types apart.
         switch(type)
         {
            case PrepareBattleRecomendType.Rakind:
               return UIStringHelper.GetUIStringInfo(3319);
            case PrepareBattleRecomendType.MostHigh:
               return UIStringHelper.GetUIStringInfo(3320);
            case PrepareBattleRecomendType.Level:
               return UIStringHelper.GetUIStringInfo(3169);
            case PrepareBattleRecomendType.ErenYishis:
               return UIStringHelper.GetUIStringInfo(1193);
            case PrepareBattleRecomendType.HeroExchange:
               return UIStringHelper.GetUIStringInfo(1194);
            case PrepareBattleRecomendType.XiaoYaoYou:
            case PrepareBattleRecomendType.XiaoYaoCustom:
            case PrepareBattleRecomendType.HeroBattle:
            case PrepareBattleRecomendType.DanMu:
            default:
               return UIStringHelper.GetUIStringInfo(3319);
         }
      }

      private PrepareBattleRecomendType getPrepareTypeByString(string type)
      {
         // Reverses getStringByPrepareType by comparing against each label in this order; a shared
         // label resolves to Rakind, and a string that matches none gives BattleRanking.
         if(type == UIStringHelper.GetUIStringInfo(3319))
         {
            return PrepareBattleRecomendType.Rakind;
         }
         else if(type == UIStringHelper.GetUIStringInfo(3320))
         {
            return PrepareBattleRecomendType.MostHigh;
         }
         else if(type == UIStringHelper.GetUIStringInfo(3169))
         {
            return PrepareBattleRecomendType.Level;
         }
         else if(type == UIStringHelper.GetUIStringInfo(1193))
         {
            return PrepareBattleRecomendType.ErenYishis;
         }
         else if(type == UIStringHelper.GetUIStringInfo(1194))
         {
            return PrepareBattleRecomendType.HeroExchange;
         }
         return PrepareBattleRecomendType.BattleRanking;
      }
   }
}
