/*
 * Fills one week-free hero entry in a list from a store item, and sends a click on its button to
 * the store. Awake first copies the enabled flag, name label and texture from an
 * XDataWeekFreeHeroItem component when one is attached. Init then binds the child "Button" and
 * finds the "TryUpTag/Label" end-time label. UpdateItemInfo receives the row data from the owning
 * list and fills the name, the remaining time and the half-skin texture. It also stores the store
 * item's ID, which ButtonClick later uses to open that item in the store.
 */
using UnityEngine;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.UIScript;
using selneRo.GameLogic.Store;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using cybeZo;
using selneRo.DataManager.UI;

public class WeekFreeHeroItem : MonoBehaviour {

    public UILabel heroNameLabel;

    public UITexture heroTexture;

    /// <summary>
    /// Holds the store item's ID, not the hero's ItemID. It stays 0 until HeroItemData gets past
    /// the character lookup, so a click before then opens the store without selecting any item.
    /// </summary>
    private int heroItemID;

    private UILabel endTimeLabel;
	
	
	void Awake() 
    {
        XDataWeekFreeHeroItem item = GetComponent<XDataWeekFreeHeroItem>();
        if (item != null)
        {
            enabled = item.enabled;
            heroNameLabel = item.heroNameLabel;
            heroTexture = item.heroTexture;
        }

        Init();
	}

    void Init()
    {
        Transform obj = transform.FindChild("Button");

        if (obj)
        {
            UIEventListener.Get(obj.gameObject).onClick = ButtonClick;
        }

        obj = transform.FindChild("TryUpTag/Label");

        if (obj)
        {
            endTimeLabel = obj.GetComponent<UILabel>();
        }
    }

    public void UpdateItemInfo(object data)
    {
        StoreItem item = data as StoreItem;

        HeroItemData(item);
    }

    void HeroItemData(StoreItem Item)
    {
        DynamicCharactorData dynamicCharactorData = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(Item.ItemID);

        if (dynamicCharactorData == null)
        {
            Debug.LogError("actorData is null");
            return;
        }

        // When the time string is null, the label keeps whatever text it showed before.
        string timeString = TSingleton<TimeLimitItemMgr>.GetInstance().GetRemainTimeString(StoreItem.BelongingType.Hero, Item.ItemID);

        if (timeString != null && endTimeLabel)
        {
            endTimeLabel.text = timeString;
        }

        if (heroNameLabel != null)
        {
            heroNameLabel.text = UITools.CheckLanguageString(heroNameLabel, dynamicCharactorData.Name);
        }

        // The texture is applied inside a callback. The null check covers the case where no
        // texture reference was assigned.
        HeroPictureManager.Instance.GetHeroDefaultHalfSkin(dynamicCharactorData.RoleID, delegate(Texture2D tex)
        {
            if (heroTexture != null)
            {
                heroTexture.mainTexture = tex;
            }

        });

        heroItemID = Item.ID;
    }

    private void ButtonClick(GameObject go)
    {
        // The opening tab and the state to return to are written before ChangeState, so both are
        // already in place when the store state is entered.
        TSingleton<UIJumpStateManager>.GetInstance().storeInitPanel = UIMenuData.StoreItemType.Hero;
        TSingleton<StorePanelJumpMgr>.GetInstance().QuitJumpState = selneRo.Project.Assets.Scripts.GameStates.GameState.MainMenuState;
        TSingleton<GameStateManager>.GetInstance().ChangeState(selneRo.Project.Assets.Scripts.GameStates.GameState.StoreMenuState);

        // Only a positive ID selects a specific item. Otherwise the store opens on the hero tab
        // alone.
        if (heroItemID > 0)
        {
            StoreMenuPanel.StoreItemInfo(heroItemID);
        }
    }
}
