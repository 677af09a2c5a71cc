/*
 * Shows a scrolling ranking of equipment setups for one hero, and hides itself when the back
 * button, the Escape key or a row's use button is pressed. Show stores the hero id and activates
 * the panel. It then fills the dynamic scroll view from the manager's rank data for the current
 * recommend type and that hero, and sets the hero's portrait and name. Each row is filled through
 * OnInitItem, and dragging the content far enough past the bottom sends a list request to the
 * fight system without reset.
 */
using UnityEngine;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.GameLogic.UILogic;
using selneRo.Project.UIScript;
using selneRo.GameLogic.Others.Rank;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Assets.Scripts.DataManager;
using cybeZo;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;

public class PrepareBattleEquipmentRankPanel : NGUIBasePanel
{
   // 滚动视图控件
   private UIScrollView mSv;

   //遮罩控件
   private UIPanel mPanel;

   private bool mIsInit = false;

   private bool mIsLateUpdate = false;

   private DynamicScrollView<selneRo.Project.UIScript.PrepareBattleRankItemInfo> mDynamicSv = null;

   private bool mIsReset = true;

   /// <summary>
   /// Looked up once, when the component is constructed, from the prefab table under the key
   /// PrepareBattleEquipmentRankItem; InitData loads the row prefab from this path.
   /// </summary>
   public readonly string itemPath = UIPrefabManager.UIDefine["PrepareBattleEquipmentRankItem"];

   public GameObject backButton;

   public UITexture heroIcon;

   public UILabel heroName;

   /// <summary>
   /// Set by Show before the list is built, because ShowList looks up the rank data by it and
   /// OnInitItem hands it to every row.
   /// </summary>
   private int currentShowHeroId;

   protected override void Awake()
   {
      // mSv is only assigned here, so without the XData component every scroll-view step below is
      // skipped by its null check.
      selneRo.Project.UIScript.XDataPrepareBattleEquipmentRankPanel xData = this.GetComponent<selneRo.Project.UIScript.XDataPrepareBattleEquipmentRankPanel>();
      if (null != xData)
      {
         this.enabled = xData.enabled;
         mSv = xData.scrollView;
         backButton = xData.backButton;
         heroIcon = xData.heroIcon;
         heroName = xData.heroName;
      }

      init();
   }

   private void init()
   {
      InitComponent();
      InitData();
      AddListener();
   }

   protected override void OnDestroy()
   {
      RemoveListener();
      base.OnDestroy();
   }

   private void InitComponent()
   {
      if (mSv != null)
      {
         mPanel = mSv.panel;
      }
   }

   private void initHeroInfo(int id)
   {
      var mData = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(id);
      // The texture arrives through a callback and is applied only when both the icon widget and
      // the texture are non-null; the name is set straight away below.
      HeroPictureManager.Instance.GetHeroSkinStore_HeroID(id, (Texture2D tex) => 
      {
         if(heroIcon!= null && tex!= null)
         {
            heroIcon.mainTexture = tex;
         }
      });
      if(heroName!= null)
      {
         heroName.text = UITools.CheckLanguageString(heroName, mData.Name);
      }
   }

   #region 添加删除事件

   private void AddListener()
   {
      if (mSv != null)
      {
         mSv.onDragFinished += OnDragFinished;
      }

      UIEventListener.Get(backButton).onClick = onclickBack;
   }

   private void onclickBack(GameObject go)
   {
      Hide();
   }

   private void RemoveListener()
   {
      if (mSv != null)
      {
         mSv.onDragFinished -= OnDragFinished;
      }

   }

   #endregion

   #region 初始化数据

   private void InitData()
   {
      mDynamicSv = new DynamicScrollView<PrepareBattleRankItemInfo>();

      GameObject tItemGo = (GameObject)cybeZo.FS.LoadUI(itemPath, typeof(GameObject));
      // The dynamic list is only initialised when the row prefab loaded and the scroll view is
      // known.
      if (null != mDynamicSv && null != tItemGo && null != mSv)
      {
         mDynamicSv.Init(tItemGo, mSv, null);
      }
   }

   private void RequestList(bool bReset)
   {
      TSingleton<PlayerFightSystem>.GetInstance().RequestKingFightList(bReset);
   }

   #endregion

   #region 更新

   private void LateUpdate()
   {
      // mIsLateUpdate turns on with the first list shown and is never cleared, so from then on the
      // view runs its dynamic load every frame.
      if (mIsLateUpdate && mDynamicSv != null)
      {
         mDynamicSv.DynamicLoad();
      }
   }

   private void Update()
   {
      // Escape counts only while the platform helper reports key-back support for this instance,
      // which Show registers and Hide resets.
      if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
      {
         this.onclickBack(null);
      }
   }

   public void Show(int heroId)
   {
      ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
      currentShowHeroId = heroId;
      this.gameObject.SetActive(true);
      ShowList();
      initHeroInfo(heroId);
   }

   public void Hide()
   {
      ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), gameObject.name);
      this.gameObject.SetActive(false);
   }

   #endregion

   #region 显示

   private void ShowList()
   {
      // When the manager has no data for this type and hero, nothing changes and the previously
      // shown rows stay.
      var data = TSingleton<PrepareBattleManager>.GetInstance().GetRankDataByTypeAndId(TSingleton<PrepareBattleManager>.GetInstance().PrepareBattleRecomendType, currentShowHeroId);
      if (null != data)
      {
         ShowListInfo(data.PrepareBattleRankItemInfos);
         if (mDynamicSv != null)
         {
            mDynamicSv.ResetPosition();
         }
      }
   }

   /// <summary>
   /// 显示排行榜数据
   /// </summary>
   /// <param name="list">排行数据</param>
   private void ShowListInfo(List<PrepareBattleRankItemInfo> list)
   {
      if (null == list)
      {
         return;
      }

      if (mDynamicSv != null)
      {
         mDynamicSv.InitData(list, OnInitItem);
         mIsLateUpdate = true;
      }
   }

   #endregion

   #region 回调

   private void OnInitItem(DynamicScrollItem item, PrepareBattleRankItemInfo info)
   {
      if (null != item)
      {
         // Rows are renamed by data index padded to four digits, so index 7 becomes 0007.
         item.name = item.dataIndex.ToString("D4");
         PrepareBattleEquipmentItem t_script = item.GetComponent<PrepareBattleEquipmentItem>();
         if (null != t_script)
         {
            // Hide is passed in so that pressing a row's use button closes this panel after the
            // setup request is sent.
            t_script.ShowItemInfo(info, currentShowHeroId,Hide);
         }
      }
   }

   //滑动滚动视图回调
   private void OnDragFinished()
   {
      if (mSv != null)
      {
         if (mPanel == null)
         {
            mPanel = mSv.panel;
         }

         if (mPanel != null)
         {
            Bounds bounds = mSv.bounds;
            // The offset is how far the panel would have to move the content to keep it inside the
            // clip area; a y of -150 passes the threshold and sends a request, while -80 does
            // nothing.
            Vector3 constraint = mPanel.CalculateConstrainOffset(bounds.min, bounds.max);

            //底部越界超过-100
            if (constraint.y < -100f)
            {
               RequestList(false);
            }
         }
      }
   }

   #endregion

}
