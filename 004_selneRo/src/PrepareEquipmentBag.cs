/*
 * Runs the pre-battle equipment bag panel for a selected hero. The panel has six slot items, a
 * hero picker that slides in and out, and edit, confirm, cancel, reset and rank buttons. Awake
 * reads references from XDataPrepareEquipmentBag and wires handlers, and Start wraps the slot
 * objects and subscribes to the hero list. The BattleShopView event clicks the first hero and
 * marks the panel initialised; reset and saved-change events from the manager then reload the bag
 * for CurSelectHeroId. curStatues switches between Normal and Del (edit mode); in Del, shop picks
 * fill empty slots and confirm sends the slot ids to PrepareBattleManager.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.GameLogic.UILogic;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.DataManager;

public class PrepareEquipmentBag : MonoBehaviour
{

    /// <summary>
    /// MakeSure reads this many entries from prepareBatttleBagItems, so the bag needs at least six
    /// slot objects.
    /// </summary>
    const int MaxEquipmentNum = 6;
    const string inAnimation = "PrepareHerolistInAnim";
    const string outAnimation = "PrepareHerolistOutAnim";
    /// <summary>
    /// Del is edit mode: Ok and Console show, and shop selections fill empty slots. Normal shows
    /// Edit and Reset instead.
    /// </summary>
    PrepareBattleBagStatues curStatues;
    GameObject HeroButton;
    GameObject Edit;
    GameObject Console;
    GameObject Ok;
    GameObject Reset;
    GameObject m_PrepareBattleRankButton;
    GameObject HeroListRoot;
    GameObject mask;
    HeroListPanel m_HeroListPanel;
    
    UITexture m_heroIcon;
    
    List<PrepareBatttleBagItem> prepareBatttleBagItems = new List<PrepareBatttleBagItem>();
    List<GameObject> bagItems = new List<GameObject>();

    Animation selectHeroPanelAnimation;


    /// <summary>
    /// Starts at 203 so a rank or bag request before any hero pick still has an id; after the first
    /// load selectHeroItem returns early while the picked id equals this value.
    /// </summary>
    int CurSelectHeroId = 203;
    /// <summary>
    /// Set once BattleShopView has arrived. Until then, bag reloads from manager events are skipped
    /// and selectHeroItem never returns early.
    /// </summary>
    bool isInit = false;

    void Awake()
    {
        var com = this.GetComponent<selneRo.Project.UIScript.XDataPrepareEquipmentBag>();
        prepareBatttleBagItems = new List<PrepareBatttleBagItem>();
        bagItems = new List<GameObject>();

        if (com != null)
        {
            this.enabled = com.enabled;
            this.Edit = com.Edit;
            this.Console = com.Console;
            this.Ok = com.Ok;
            this.Reset = com.Reset;
            this.HeroListRoot = com.HeroListRoot;
            this.bagItems = com.items.ToList();
            this.m_heroIcon = com.HeroIcon;
            this.HeroButton = com.HeroButton;
            this.mask = com.mask;
            this.selectHeroPanelAnimation = com.selectHeroPanelAnimation;

            this.m_PrepareBattleRankButton = com.PrepareBattleRankButton;
            
        }
        // The panel starts in the Normal button layout: Edit and Reset shown, Ok and Console
        // hidden.
        initButton();
        initEvent();
	}
	
	// Use this for initialization
	void Start () {

        foreach (var v in this.bagItems)
        {
            var m = v.GetComponent<PrepareBatttleBagItem>();
            // Each slot reports its release to onPressUp, which swaps it with the slot it was
            // dropped on.
            m.onPressUp = onPressUp;
            prepareBatttleBagItems.Add(m);
        }
        
        // HeroListRoot must carry a HeroListPanel, since selection and OnDestroy both go through
        // it.
        m_HeroListPanel = HeroListRoot.GetComponent<HeroListPanel>();
        m_HeroListPanel.InitShow();
        m_HeroListPanel.ClickHeroItem += selectHeroItem;
        
	}

    void initEvent()
    {
        UIEventListener.Get(Edit).onClick = EditBag;
        UIEventListener.Get(Ok).onClick = MakeSure;
        UIEventListener.Get(Console).onClick = ConsoleModifier;
        UIEventListener.Get(Reset).onClick = ResetBag;
        UIEventListener.Get(mask).onClick = onClickMask;
        UIEventListener.Get(HeroButton).onClick = onClickHeroIcon;
        UIEventListener.Get(m_PrepareBattleRankButton).onClick = onClickPrepareBattleRankButton;
        UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.BattleShop_OnSelectItem,OnItemSelected);
        UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.PrepareBattleBag_OnSelectItem, OnPrepareBagItemSelected);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.BattleShopView, initPrepareBattleBag);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.ResetEquipmentInBag, updatePrepareBattleBag);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.ModifBatterEquipmentSucc, updatePrepareBattleBag);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.GetBattleRankList, updatePrepareBattleRank);
    }
    void initButton()
    {
        ModifButton(false);
    }

    void initPrepareBattleBag(object obj)
    {
        // The click goes through selectHeroItem while isInit is still false, so its early return
        // is skipped. The bag loads even when the first hero's id equals the starting
        // CurSelectHeroId.
        m_HeroListPanel.ClickFristHeroItem();
        isInit = true;
    }

    void updatePrepareBattleBag(object obj)
    {
        // A reset or saved change that arrives during edit mode switches the buttons back to
        // Normal before the stored bag is reloaded.
        if (curStatues == PrepareBattleBagStatues.Del)
        {
            curStatues = PrepareBattleBagStatues.Normal;
            ModifButton(false);
        }
        if (isInit)
        {
            initBagByHeroId(CurSelectHeroId);
        }

    }

    void updatePrepareBattleRank(object obj)
    {
        PlayerUIManager.UIManager.Instance.GetPanel<PrepareBattleEquipmentRankPanel>(UIPrefabManager.UIDefine["PrepareBattleEquipmentRankPanel"]).Show(CurSelectHeroId);
    }

    void OnItemSelected(object obj)
    {
        // Shop selections are ignored outside edit mode. In edit mode the item goes into the first
        // empty slot in list order, and when no slot is empty it is not placed.
        if (curStatues == PrepareBattleBagStatues.Del)
        {
            var m = obj as BattleShopDefines.SelectItemParam;
            foreach (var v in prepareBatttleBagItems)
            {
                if (v.IsEmpty)
                {
                    
                    v.AddEquipment(m);
                    break;
                }
            }
        }
    }

    void OnPrepareBagItemSelected(object obj)
    {
        var m = obj as BattleShopDefines.SelectItemParam;
        foreach (var v in prepareBatttleBagItems)
        {
            // A slot is flagged only when both its template id and its slot index match, and every
            // other slot is cleared. So at most one slot carries the flag.
            v.SetSelectFlag((v.Id == m.ItemTemplateID) && (v.m_param.BagSlotIndex == m.BagSlotIndex));
        }
    }

    void onClickMask(GameObject go)
    {
        mask.SetActive(false);
        // The slide-in is stopped before the slide-out plays, so the two clips do not run together
        // on the picker.
        if (selectHeroPanelAnimation.IsPlaying(inAnimation))
        {
            selectHeroPanelAnimation.Stop(inAnimation);
        }

        selectHeroPanelAnimation.Play(outAnimation);
    }

    void onClickHeroIcon(GameObject go)
    {

        mask.SetActive(true);

        if (selectHeroPanelAnimation.IsPlaying(outAnimation))
        {
            selectHeroPanelAnimation.Stop(outAnimation);
        }
        selectHeroPanelAnimation.Play(inAnimation);
    }

    void ResetBag(GameObject go)
    {
        // Sends the default recommended equipment for the current recommend type and hero as the
        // new bag; when there is no default, nothing is sent. The slots change only when the
        // manager later raises its reload events.
        var m = TSingleton<PrepareBattleManager>.GetInstance().GetDefaultBattleRecommendEquipmentByTypeAndHeroId(TSingleton<PrepareBattleManager>.GetInstance().PrepareBattleRecomendType, CurSelectHeroId);
        if (m == null)
        {
            return;
        }
        TSingleton<PrepareBattleManager>.GetInstance().ReqSettingPrepareBattleEquitmentList(TSingleton<PrepareBattleManager>.GetInstance().GetSerMapIdByMapType(TSingleton<PrepareBattleManager>.GetInstance().PrepareBattleRecomendType),m);
    }

    void ConsoleModifier(GameObject go)
    {
        // Cancel reloads the stored bag, discarding slot changes made while editing, then returns
        // slots and buttons to Normal.
        initBagByHeroId(CurSelectHeroId);
        curStatues = PrepareBattleBagStatues.Normal;
        foreach (var v in prepareBatttleBagItems)
        {
            v.SwitchStatues(curStatues);
        }
        ModifButton(false);
    }

    void MakeSure(GameObject go)
    {
        // A request is sent only in edit mode. The ids come from the first six slots in order, and
        // slots cleared by initBagByHeroId hold id 0.
        if (curStatues == PrepareBattleBagStatues.Del)
        {
            var m = new PrepareBattleRecommendEquipment();
            int[] temp = new int[MaxEquipmentNum];
            for (int i = 0; i < temp.Count(); i++)
            {
                temp[i] = prepareBatttleBagItems[i].Id;
            }
            m.BagItems = temp;
            m.HeroId = CurSelectHeroId;
            TSingleton<PrepareBattleManager>.GetInstance().ReqSettingPrepareBattleEquitmentList(TSingleton<PrepareBattleManager>.GetInstance().GetSerMapIdByMapType(TSingleton<PrepareBattleManager>.GetInstance().PrepareBattleRecomendType), m);

        }
        // Slots switch back to Normal at once and keep their edited contents until a manager event
        // reloads them.
        curStatues = PrepareBattleBagStatues.Normal;
        foreach (var v in prepareBatttleBagItems)
        {
            v.SwitchStatues(curStatues);
        }
        ModifButton(false);

    }

    void EditBag(GameObject go)
    {
        curStatues = PrepareBattleBagStatues.Del;
        foreach (var v in prepareBatttleBagItems)
        {
            v.SwitchStatues(curStatues);
        }
        ModifButton(true);
    }

    void onClickPrepareBattleRankButton(GameObject go)
    {
        // When bit 2 of PrepareBattleIsOpen is set, message string 3331 is shown instead of the
        // ranks. For example, a value of 3 sets that bit and shows the message, while 1 does not.
        if ((TSingleton<UserData>.GetInstance().PrepareBattleIsOpen & 2) != 0)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"]).ShowMessage(UIStringHelper.GetUIStringInfo(3331));
        }
        else
        {
            var temp = TSingleton<PrepareBattleManager>.GetInstance().GetRankDataByTypeAndId(TSingleton<PrepareBattleManager>.GetInstance().PrepareBattleRecomendType, CurSelectHeroId);
            // Cached rank data opens the panel at once. Otherwise a request is sent, and
            // updatePrepareBattleRank opens the panel when GetBattleRankList fires.
            if (temp != null)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<PrepareBattleEquipmentRankPanel>(UIPrefabManager.UIDefine["PrepareBattleEquipmentRankPanel"]).Show(CurSelectHeroId);
            }
            else
            {
                TSingleton<PrepareBattleManager>.GetInstance().RequestPrepareBattleRankList(true, TSingleton<PrepareBattleManager>.GetInstance().PrepareBattleRecomendType, CurSelectHeroId);
            }
        }
    }

    void onPressUp(GameObject obj)
    {

        // obj is the released slot. The loop looks for another filled slot within 20 screen pixels
        // of it and swaps ids and slot indexes with the first match. A null slot or parameter ends
        // the search.
        foreach (var v in prepareBatttleBagItems)
        {
            var temp = obj.GetComponent<PrepareBatttleBagItem>();
            if (temp == null)
            {
                return;
            }
            if (v == null||v.m_param==null)
            {
                return;
            }
            if (v.m_param.BagSlotIndex == temp.m_param.BagSlotIndex)
            {
                continue;
            }
            // Empty slots (id 0) are never swap targets, so dropping onto one leaves both slots
            // unchanged.
            if (v.Id == 0)
            {
                continue;
            }
            else if (isCanSwitchPosition(v.gameObject, obj))
            {
                // The target's values are saved before its SwitchEquipment overwrites them, and
                // are then handed to the released slot.
                var tempId = v.Id;
                var tempIndex = v.m_param.BagSlotIndex;
                v.SwitchEquipment(temp.Id, temp.m_param.BagSlotIndex);
                temp.SwitchEquipment(tempId, tempIndex);
                break;
            }
        }
    }
    /// <summary>
    /// 判断两个物体3D空间的坐标换算到屏幕空间后的距离
    /// </summary>
    bool isCanSwitchPosition(GameObject obj1, GameObject obj2)
    {
        // Both positions are projected through the camera of the latest NGUI event, giving pixel
        // distances. Points (100,100) and (112,116) are exactly 20 apart and do not swap, while
        // (110,110) is about 14.1 away and does.
        float distance = Vector3.Distance(UICamera.currentCamera.WorldToScreenPoint(obj1.transform.position), UICamera.currentCamera.WorldToScreenPoint(obj2.transform.position));
        return distance < 20;
    }

    void OnDestroy()
    {
        UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.BattleShop_OnSelectItem,OnItemSelected);
        UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.PrepareBattleBag_OnSelectItem, OnPrepareBagItemSelected);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.BattleShopView, initPrepareBattleBag);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.ResetEquipmentInBag, updatePrepareBattleBag);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.ModifBatterEquipmentSucc, updatePrepareBattleBag);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.GetBattleRankList, updatePrepareBattleRank);
        // m_HeroListPanel is set only in Start, so this unsubscribe depends on Start having run.
        m_HeroListPanel.ClickHeroItem -= selectHeroItem;
    }

    void ModifButton(bool isEdit)
    {
        // Ok and Console show only while editing, and Edit and Reset only otherwise.
        this.Ok.SetActive(isEdit);
        this.Console.SetActive(isEdit);
        this.Edit.SetActive(!isEdit);
        this.Reset.SetActive(!isEdit);
    }

    void selectHeroItem(int heroId)
    {
        // Any hero click closes the picker, even a click on the hero already shown.
        if (selectHeroPanelAnimation.IsPlaying(inAnimation))
        {
            selectHeroPanelAnimation.Stop(inAnimation);
        }

        selectHeroPanelAnimation.Play(outAnimation);
        mask.SetActive(false);

        // After initialisation, picking the current hero changes nothing more. Before
        // initialisation the bag always loads.
        if (isInit && heroId == this.CurSelectHeroId)
        {
            return;
        }


        // The icon is set whenever the texture callback runs, which can be after the bag below has
        // loaded. A null texture keeps the old icon.
        HeroPictureManager.Instance.GetHeroHeadTexture2(heroId, (Texture2D tex) =>
        {
            if (m_heroIcon != null && tex != null)
            {
                m_heroIcon.mainTexture = tex;
            }
        });
        // Switching hero leaves edit mode without saving anything.
        curStatues = PrepareBattleBagStatues.Normal;
        foreach (var v in prepareBatttleBagItems)
        {
            v.SwitchStatues(curStatues);
        }
        ModifButton(false);

        // This must be set before initBagByHeroId, which reads CurSelectHeroId rather than its id
        // argument.
        CurSelectHeroId = heroId;
        initBagByHeroId(this.CurSelectHeroId);
    }

    void initBagByHeroId(int id)
    {
        int[] temp = new int[6] { 0, 0, 0, 0, 0, 0 };
        var serverdata = TSingleton<PrepareBattleManager>.GetInstance().GetBattleRecommendEquipmentByTypeAndHeroId(TSingleton<PrepareBattleManager>.GetInstance().PrepareBattleRecomendType, CurSelectHeroId);
        // With no server data every slot is cleared.
        if (serverdata != null)
        {
            // Slot i reads index i, so the server array needs at least as many entries as there
            // are slots. With no server data every slot gets id 0.
            temp = serverdata.BagItems;
        }
        for (int i = 0; i < prepareBatttleBagItems.Count; i++)
        {
            // Each slot gets its list position as its slot index, so the first slot is index 0.
            prepareBatttleBagItems[i].InitEquipment(temp[i], i);
        }
    }
}
