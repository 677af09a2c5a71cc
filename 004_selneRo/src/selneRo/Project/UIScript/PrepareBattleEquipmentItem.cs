/*
 * Fills one row of the equipment ranking list: a medal or a number for the rank, six equipment
 * icons and a win count. ShowItemInfo must be called before the use button is pressed, because the
 * click builds its request from the row data and hero id stored there. The click sends a
 * recommended-equipment setup for the map of the current recommend type, then runs the callback
 * given to ShowItemInfo.
 */
using UnityEngine;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using cybeZo;

namespace selneRo.Project.UIScript
{
   public class PrepareBattleEquipmentItem : MonoBehaviour
   {
      public GameObject no1;
      public GameObject no2;
      public GameObject no3;
      public UILabel other;

      public UISprite[] equips;

      public GameObject use;

      public UILabel winCount;

      private PrepareBattleRankItemInfo minfo;

      private int mheroId;

      private System.Action museEquip;
	
      // Use this for initialization
      void Awake()
      {
         // Widget references are copied from the XData component when it is present; the use
         // button's click is hooked either way.
         selneRo.Project.UIScript.XDataPrepareBattleEquipmentItem xData = this.GetComponent<selneRo.Project.UIScript.XDataPrepareBattleEquipmentItem>();
         if (xData != null)
         {
            this.no1 = xData.no1;
            this.no2 = xData.no2;
            this.no3 = xData.no3;
            this.other = xData.other;
            this.equips = xData.equips;
            this.use = xData.use;
            this.winCount = xData.winCount;
         }

         UIEventListener.Get(use).onClick = onClickUseButton;
      }

      private void onClickUseButton(GameObject go)
      {
         // The map id follows the manager's current recommend type, so the setup is saved for
         // whichever type the popup menu last chose.
         int mapId = TSingleton<PrepareBattleManager>.GetInstance().GetSerMapIdByMapType(TSingleton<PrepareBattleManager>.GetInstance().PrepareBattleRecomendType);

         PrepareBattleRecommendEquipment mInfo = new PrepareBattleRecommendEquipment();
         mInfo.HeroId = mheroId;
         mInfo.BagItems = minfo.BagItems;

         TSingleton<PrepareBattleManager>.GetInstance().ReqSettingPrepareBattleEquitmentList(mapId, mInfo);

         // Runs after the request is sent; the ranking panel passes its Hide here.
         museEquip();
      }
		
      /// <summary>
      /// 显示信息
      /// </summary>
      /// <param name="info"></param>
      /// <param name="useEquip">指向显示装备的面板的回调</param>
      public void ShowItemInfo(PrepareBattleRankItemInfo info, int heroId, System.Action useEquip)
      {
         museEquip = useEquip;
         this.minfo = info;
         this.mheroId = heroId;
         initRank(info.Rank);
         initEquipment(info.BagItems);
         initWinCount(info.WinCount);
      }

      /// <summary>
      /// 初始化排名
      /// </summary>
      /// <param name="rank">排名</param>
      private void initRank(int rank)
      {
         // Exactly one medal shows for ranks 1 to 3; rank 7 hides all medals and puts 7 in the
         // label, and rank 0 or below shows neither.
         no1.SetActive(rank == 1);
         no2.SetActive(rank == 2);
         no3.SetActive(rank == 3);

         if (rank > 3)
         {
            other.gameObject.SetActive(true);
            other.text = rank.ToString();
         }
         else
         {
            other.gameObject.SetActive(false);
         }
      }

      /// <summary>
      /// 初始化装备
      /// </summary>
      /// <param name="equipments">6个装备的id</param>
      private void initEquipment(int[] equipments)
      {
         // Both the id array and the equips sprites must hold at least six entries, or indexing
         // throws; an id with no BattleProp clears that slot's sprite.
         for (int i = 0; i < 6; i++)
         {
            BattleProp prop = TSingleton<BattlePropManager>.GetInstance().GetData(equipments[i]);
            if (null != prop)
            {
               equips[i].spriteName = prop.Icon;
            }
            else
            {
               equips[i].spriteName = string.Empty;
            }
         }
      }

      /// <summary>
      /// 初始化胜场
      /// </summary>
      /// <param name="count">胜场数</param>
      private void initWinCount(int count)
      {
         winCount.text = count.ToString();
      }

      void ResetComponent()
      {
      }

   }
}
