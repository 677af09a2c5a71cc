/*
 * Shows the player's power as a current/max label, with a buy button that opens the purchase panel
 * and a tip button that shows a message. The maximum is fixed once at setup from the month card
 * state, while the current value comes from the power system's change notifications. Each time the
 * object is enabled it asks the power system for the user's power, first waiting to the end of the
 * frame if setup has not run yet.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using selneRo.GameLogic.Others.PowerSystem;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using static selneRo.Project.Assets.Scripts.DataManager.Item.ShopItemData;
using selneRo.GameLogic.Others.MonthCardSystem;
using selneRo.GameLogic.Others.Rank;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;

public class UserPowerDisplay : MonoBehaviour {
   private bool bInit;
   private UILabel lbPower;

   public int CurrentPower { get; private set; }
   public int MaxPower { get; private set; }

   void Awake() {
      XDataUserPowerDisplay xData = this.GetComponent<XDataUserPowerDisplay>();
      if (null != xData) {
         this.enabled = xData.enabled;
      }
      // bInit stops _Init from running twice, and _InitWhenEnable reads it to decide whether to
      // wait a frame.
      if (false == bInit) {
         _Init();
      }
   }

   void OnEnable() {
      // The coroutine is started by its name, so the method must keep the name _InitWhenEnable.
      StartCoroutine("_InitWhenEnable");
   }

   void OnDestroy() {
      _RemoveListener();
   }

   private void _Init() {
      _InitComponent();
      _InitListener();
      bInit = true;
   }

   private void _InitComponent() {
      Transform t_trans = transform;
      lbPower = t_trans.Find("TabBtn/Label").GetComponent<UILabel>();

      GameObject t_temp = t_trans.Find("AddBtn").gameObject;
      if (null != t_temp) {
         UIEventListener.Get(t_temp).onClick = _OnClickBuy;
      }

      t_temp = t_trans.Find("TabBtn").gameObject;
      if (null != t_temp) {
         UIEventListener.Get(t_temp).onClick = _OnClickPowerTip;
      }

      // Any remaining month-card time for the power service picks limit 1 instead of 0; this is
      // read only here, so a card bought later does not change MaxPower while the object lives.
      if (TSingleton<MonthCardSystem>.GetInstance().GetRemainingTime(MonthCardServiceType.Power).Ticks > 0L) {
         MaxPower = TSingleton<PowerSystem>.GetInstance().GeMaxPowerLimit(1);
      } else {
         MaxPower = TSingleton<PowerSystem>.GetInstance().GeMaxPowerLimit(0);
      }
   }

   private void _InitListener() {
      TSingleton<PowerSystem>.GetInstance().userPower.AddListener(_OnNotifyPowerChanged);
   }

   private void _RemoveListener() {
      TSingleton<PowerSystem>.GetInstance().userPower.RemoveListener(_OnNotifyPowerChanged);
   }

   void _OnNotifyPowerChanged(int iCur, int iLast) {
      // Only the new value is shown, against the stored maximum; notifications that arrive while
      // the object is inactive are dropped.
      if (gameObject.activeSelf) {
         UpdatePowerShow(iCur, MaxPower);
      }
   }

   void _OnClickBuy(GameObject go) {
      PlayerUIManager.UIManager.Instance.GetPanel<BuyPowerPanel>(UIPrefabManager.UIDefine["BuyPowerPanel"], true).Show();
   }

   void _OnClickPowerTip(GameObject go) {
      string tipString = UIStringHelper.GetUIStringInfo(19);
      PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(tipString, MessageTipType.Long);
   }

   IEnumerator _InitWhenEnable() {
      if (false == bInit) {
         yield return new WaitForEndOfFrame();
      }
      TSingleton<PowerSystem>.GetInstance().RequestUserPower();
   }

   private void UpdatePowerShow(int currentPower, int maxPower) {
      if (lbPower) {
         // With a current value of 35 and a maximum of 120 the label reads 35/120.
         lbPower.text = string.Format("{0}/{1}", currentPower, maxPower);
      }
   }
}
