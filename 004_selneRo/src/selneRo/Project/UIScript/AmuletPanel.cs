/*
 * Drives the amulet screen, which has two pages. The amulet page lists the combined effects of the
 * equipped amulets and the activation effect of the five-slot combination. The melt page lists
 * depot amulets with checkboxes and a preview of total recycle exp and cost. The first Show finds
 * the widgets, wires the return, tag and melt buttons, subscribes to slot changes and depot
 * updates, and draws the amulet page. Slot changes redraw the amulet page; depot updates rebuild
 * the melt list only while that page is visible; OnDestroy removes both listeners.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using selneRo.GameLogic.Others.AmuletSystem;
using selneRo.DataManager.Amulet;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.Prop.GameProp;

namespace selneRo.Project.UIScript
{
    public class AmuletPanel : NGUIBasePanel
    {
        #region private members
        /// <summary>
        /// UpdateActivateEffectInfo needs at least this many slot entries, because the activation
        /// lookup takes exactly five type keys.
        /// </summary>
        private const int AmuletSlotNum = 5;
        /// <summary>
        /// Initialize sets this flag, so Show builds the components and adds the listeners only on
        /// the first call.
        /// </summary>
        bool _init = false;
        /// <summary>
        /// Running totals used only by the incremental preview update. The full recount in
        /// _UpdateMeltPreview() resets them.
        /// </summary>
        private int _curTotalConvertExp = 0;
        private int _curTotalMeltCost = 0;

        //components
        private Transform _cachedTrans;
        private Transform _meltAmuletRoot;
        private GameObject _meltAmuletPrefab;
        private GameObject _objAmuletPage;
        private GameObject _objMeltPage;
        private AttributeWriter _attrWriter;
        private CommonTag_UI _defaultPageTag;
        private UILabel _lbTotalConvertExp;
        private UILabel _lbTotalMeltCost;
        private UILabel _lbActivateHideEffect;
        /// <summary>
        /// Holds the melt rows that have an AmuletMeltItem_UI, in child order. UpdateMeltAmuletList
        /// rebuilds it; the melt, check-all and full-preview code read it.
        /// </summary>
        private List<AmuletMeltItem_UI> _meltItemComponentList = new List<AmuletMeltItem_UI>();

        #endregion

        protected override void Awake()
        {
            base.Awake();
        }

        public override void Show()
        {
            base.Show();
            if (!_init)
            {
                Initialize();
            }

            // The back key is registered on every Show and reset in Hide; Update queries
            // IsSupportKeyBack with the same instance id.
            ThirdPtfMgr.Instance.SetCheckKeyBack(this.GetInstanceID(), this.gameObject.name);
            InitWhenShow();
        }

        void Update()
        {
            // Releasing Escape goes through the Return button's handler, which switches to
            // AmuletPuzzleState.
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(this.GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
            {
                OnClickReturn(null);
            }
        }

        public override bool Hide()
        {
            ThirdPtfMgr.Instance.ResetKeyCheck(this.GetInstanceID(), this.gameObject.name);
            return base.Hide();
        }

        public void UpdateMeltPreview(bool isAdd, AmuletLevelData amuletLevelData)
        {
            _UpdateMeltPreview(isAdd, amuletLevelData);
        }

        //============================== private function ==============================//

        #region init

        protected override void Initialize()
        {
            // Components are looked up before ExtraInit, which writes into _attrWriter,
            // _lbActivateHideEffect and _defaultPageTag. The listeners are added here once and
            // removed only in OnDestroy.
            _init = true;
            InitComponent();
            InitButtonEvent();
            InitListeners();
            ExtraInit();
        }

        void InitComponent()
        {
            _cachedTrans = transform;
            _objAmuletPage = _cachedTrans.Find("Amulet").gameObject;
            _objMeltPage = _cachedTrans.Find("Melt").gameObject;
            _attrWriter = _cachedTrans.Find("Amulet/EffectInfo").GetComponent<AttributeWriter>();
            _defaultPageTag = _cachedTrans.Find("Common/Tags/0").GetComponent<CommonTag_UI>();
            _meltAmuletRoot = _cachedTrans.Find("Melt/ItemList/ItemRoot");
            // The row prefab is loaded once here and reused by UpdateMeltAmuletList; if loading
            // yields no GameObject, the melt list is never built.
            _meltAmuletPrefab = cybeZo.FS.LoadUI("UIPrefab/AmuletSystem/AmuletMeltItem_UI", typeof(GameObject)) as GameObject;
            _lbTotalConvertExp = _cachedTrans.Find("Melt/TotalConvertExp").GetComponent<UILabel>();
            _lbTotalMeltCost = _cachedTrans.Find("Melt/TotalMeltCost").GetComponent<UILabel>();
            _lbActivateHideEffect = _cachedTrans.Find("Amulet/ActiveEffect/ActiveEffect").GetComponent<UILabel>();
        }

        void InitButtonEvent()
        {
            UIEventListener.Get(GetObj("Common/ReturnButton")).onClick = OnClickReturn;
            // Only tags 0 and 1 are wired; OnClickTags parses their object names as AmuletPanelTag
            // values.
            for (int i = 0; i < 2; i++)
            {
                UIEventListener.Get(GetObj("Common/Tags/" + i)).onClick = OnClickTags;
            }
            UIEventListener.Get(GetObj("Melt/MeltButton")).onClick = OnClickMelt;
        }

        private void InitListeners()
        {
            cybeZo.TSingleton<AmuletSystemMgr>.GetInstance().GetClientOwnerPackage().AddSlotItemChangedCallback(_OnAmuletSlotItemChanged);
            cybeZo.TSingleton<UserData>.GetInstance().AddEventListener("UPDATE_ITEM", _OnPlayerDepotUpdated);
        }

        private void RemoveListeners()
        {
            cybeZo.TSingleton<AmuletSystemMgr>.GetInstance().GetClientOwnerPackage().RemoveSlotItemChangedCallback(_OnAmuletSlotItemChanged);
            cybeZo.TSingleton<UserData>.GetInstance().RemoveEventListener("UPDATE_ITEM", _OnPlayerDepotUpdated);
        }

        void ExtraInit()
        {
            UpdateTotalAmuletEffect();
            UpdateActivateEffectInfo();
            _defaultPageTag.SetSelected();
        }

        void InitWhenShow()
        {

        }

        protected override void OnDestroy()
        {
            RemoveListeners();
            base.OnDestroy();
        }

        #endregion

        #region onclick

        void OnClickReturn(GameObject go)
        {
            cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.AmuletPuzzleState);
        }

        void OnClickTags(GameObject go)
        {
            int pageIndex;
            // Tag names that are not integers are ignored. Any parsed value other than Amulet or
            // Melt changes nothing in ChangePageTo.
            if (!int.TryParse(go.name, out pageIndex))
            {
                return;
            }

            AmuletPanelTag pageTag = (AmuletPanelTag)pageIndex;
            ChangePageTo(pageTag);
        }

        void OnCheckAll(bool isChecked)
        {
            // Sets each current row's checkbox to isChecked; the melt totals are not recounted
            // here.
            if (isChecked)
            {
                for (int i = 0; i < _meltItemComponentList.Count; i++)
                {
                    _meltItemComponentList[i].checkBox.value = true;
                }
            }
            else
            {
                for (int i = 0; i < _meltItemComponentList.Count; i++)
                {
                    _meltItemComponentList[i].checkBox.value = false;
                }
            }
        }
        void OnClickMelt(GameObject go)
        {
            // Gathers the instance ids of checked rows in list order; the request is still sent,
            // with an empty list, when nothing is checked.
            List<int> meltSet = new List<int>();
            for (int i = 0; i < _meltItemComponentList.Count; i++)
            {
                if (_meltItemComponentList[i].checkBox.value)
                {
                    meltSet.Add(_meltItemComponentList[i].CurAmuletInstanceID);
                }
            }
            
            cybeZo.TSingleton<AmuletSystemMgr>.GetInstance().RequestDisposeAmulet(meltSet);
        }
        void ChangePageTo(AmuletPanelTag tagType)
        {
            if (tagType == AmuletPanelTag.Amulet)
            {
                _objAmuletPage.SetActive(true);
                _objMeltPage.SetActive(false);
            }
            else if(tagType == AmuletPanelTag.Melt)
            {
                _objAmuletPage.SetActive(false);
                _objMeltPage.SetActive(true);
                // The melt list is rebuilt each time the Melt page opens, so it matches the depot
                // at that moment.
                UpdateMeltAmuletList();
            }
        }

        #endregion

        #region update ui



        void UpdateTotalAmuletEffect()
        {
            // The writer is cleared first, so repeated calls redraw instead of appending. The
            // heading comes first, then one line per equipped amulet; slots with null Data add
            // nothing.
            _attrWriter.Clear();
            _attrWriter.Write(0f, UIHelper.getString(270), 20, Color.white, 100);
            _attrWriter.VerticalSpace(5);

            IList<AmuletPacakgeItem> amuletList = cybeZo.TSingleton<AmuletSystemMgr>.GetInstance().GetClientOwnerPackage().GetAmuletList();
            for (int i = 0; i < amuletList.Count; i++)
            {
                if (amuletList[i].Data != null)
                {
                    _attrWriter.Write(32, amuletList[i].Data.AttributeDescription, 20, Color.white, 100);
                    _attrWriter.VerticalSpace(8);
                }
            }
        }

        void UpdateActivateEffectInfo()
        {
            IList<AmuletPacakgeItem> amuletList = cybeZo.TSingleton<AmuletSystemMgr>.GetInstance().GetClientOwnerPackage().GetAmuletList();

            // Holds one type key per package slot, in slot order; an empty slot contributes 0.
            int[] amuletTypeArray = new int[amuletList.Count];
            for (int i = 0; i < amuletList.Count; i++)
            {
                if (amuletList[i].Data != null)
                {
                    AmuletData amuletDataConfig = cybeZo.TSingleton<AmuletDataManager>.GetInstance().GetDataByID(amuletList[i].Data.ID);
                    amuletTypeArray[i] = amuletDataConfig.AmuletTypeKey;
                }
                else
                {
                    amuletTypeArray[i] = 0;
                }
            }

            // With fewer than five slots, this logs an error and leaves the label unchanged, since
            // the lookup below reads entries 0 to 4.
            if (amuletTypeArray.Length < AmuletSlotNum)
            {
                Debug.LogError(UIHelper.getString(271));
                return;
            }

            // The five type keys yield an item id whose level data supplies the description; when
            // no level data is found, the label shows UI string 273 instead.
            int hideItemID = cybeZo.TSingleton<AmuletDataManager>.GetInstance().GetAmuletActivateEffect(amuletTypeArray[0], amuletTypeArray[1], amuletTypeArray[2], amuletTypeArray[3], amuletTypeArray[4]);
            AmuletLevelData hideEffectAttribute = cybeZo.TSingleton<AmuletDataManager>.GetInstance().GetLevelDataByItemID(hideItemID);
            if (hideEffectAttribute != null)
            {
                _lbActivateHideEffect.text = string.Format("{0} {1}", UIHelper.getString(272), hideEffectAttribute.AttributeDescription);
            }
            else
            {
                _lbActivateHideEffect.text = string.Format(UIHelper.getString(273));
            }
        }

        void UpdateMeltAmuletList()
        {
            // Without the list root or the row prefab, nothing is rebuilt and the totals are not
            // recounted.
            if (_meltAmuletRoot == null || _meltAmuletPrefab == null)
            {
                return;
            }

            List<int> amuletInstanceIDList = new List<int>();
            IList<AbstractProp> amuletPropList = cybeZo.TSingleton<PlayerDepot>.GetInstance().GetAmuletPropList();
            for (int i = 0; i < amuletPropList.Count; i++)
            {
                amuletInstanceIDList.Add(amuletPropList[i].InstanceID);
            }

            _meltItemComponentList.Clear();
            // PreparePrefab is asked for one child per amulet under the root; the loop then pairs
            // child i with id i.
            UIHelper.PreparePrefab(_meltAmuletRoot, amuletInstanceIDList.Count, _meltAmuletPrefab);
            for (int i = 0; i < amuletInstanceIDList.Count; i++)
            {
                int curAmuletInstanceID = amuletInstanceIDList[i];
                // If the root has fewer children than ids, the remaining ids get no row.
                if (_meltAmuletRoot.childCount <= i)
                {
                    break;
                }

                Transform tr = _meltAmuletRoot.GetChild(i);
                AmuletMeltItem_UI comp = tr.GetComponent<AmuletMeltItem_UI>();
                if (comp == null)
                {
                    // Children without the row component are skipped, so _meltItemComponentList
                    // can be shorter than the id list.
                    continue;
                }

                comp.UpdateMeltItemInfo(curAmuletInstanceID);
                _meltItemComponentList.Add(comp);
            }

            // DontRequireReceiver keeps this from logging an error when nothing on the parent
            // handles ResetPosition.
            _meltAmuletRoot.parent.SendMessage("ResetPosition", SendMessageOptions.DontRequireReceiver);
            // The totals are recounted from scratch because the rows and their checkbox states
            // were just replaced.
            _UpdateMeltPreview();
        }

        /// <summary>
        /// Adjusts the totals for one row added or removed, via UpdateMeltPreview. For example,
        /// with totals exp 30 and cost 10, removing a row with RecycleExp 50 and RecycleCost 20
        /// gives -20 and -10, which clamp to 0. A null amuletLevelData changes nothing, including
        /// the labels.
        /// </summary>
        void _UpdateMeltPreview(bool isAdd, AmuletLevelData amuletLevelData)
        {
            if (amuletLevelData == null)
            {
                return;
            }

            if (isAdd)
            {
                _curTotalConvertExp += amuletLevelData.RecycleExp;
                _curTotalMeltCost += amuletLevelData.RecycleCost;

            }
            else
            {
                _curTotalConvertExp -= amuletLevelData.RecycleExp;
                _curTotalMeltCost -= amuletLevelData.RecycleCost;
            }

            _curTotalConvertExp = Mathf.Max(_curTotalConvertExp, 0);
            _curTotalMeltCost = Mathf.Max(_curTotalMeltCost, 0);

            _lbTotalConvertExp.text = string.Format("{0}{1}", UIHelper.getString(274), _curTotalConvertExp);
            _lbTotalMeltCost.text = string.Format("{0}{1}", UIHelper.getString(275), _curTotalMeltCost);
        }

        /// <summary>
        /// Full recount over checked rows. Rows without level data add nothing. It also updates
        /// the running fields used by the incremental overload.
        /// </summary>
        void _UpdateMeltPreview()
        {
            int convertExp = 0;
            int meltCost = 0;
            for (int i = 0; i < _meltItemComponentList.Count; i++)
            {
                if (_meltItemComponentList[i].checkBox.value && _meltItemComponentList[i].CurAmuletLevelData != null)
                {
                    convertExp += _meltItemComponentList[i].CurAmuletLevelData.RecycleExp;
                    meltCost += _meltItemComponentList[i].CurAmuletLevelData.RecycleCost;
                }

            }

            // Overwriting the running fields keeps later incremental adds and removes in step with
            // the rows now shown.
            _curTotalConvertExp = convertExp;
            _curTotalMeltCost = meltCost;
            _lbTotalConvertExp.text = string.Format("{0}{1}", UIHelper.getString(274), convertExp);
            _lbTotalMeltCost.text = string.Format("{0}{1}", UIHelper.getString(275), meltCost);

        }

        #endregion

        #region web logic

        void _OnAmuletSlotItemChanged(int slotIndex, AmuletPacakgeItem amuletItem)
        {
            // A null item is ignored; otherwise both amulet-page views are redrawn, whichever slot
            // changed.
            if (amuletItem == null)
            {
                return;
            }

            UpdateTotalAmuletEffect();
            UpdateActivateEffectInfo();
        }

        void _OnPlayerDepotUpdated(object sender, System.EventArgs param)
        {
            // Depot updates rebuild the melt list only while its page is visible; opening the page
            // later rebuilds it in ChangePageTo.
            if (!_objMeltPage.activeSelf)
            {
                return;
            }

            UpdateMeltAmuletList();
        }

        #endregion
    }
}
