/*
 * Holds, as a singleton, the panel or tab that a screen should open on after a state change. It
 * also holds one saved return state for a jump. OnJump turns a numeric button code into a panel or
 * a state change. Codes below 100 are fixed actions, and larger codes are battle-prop IDs routed
 * to a store jump by prop class. Each store jump writes its target fields before calling
 * ChangeState(Store). SetReturnState and the OnReturn methods form a one-shot "go back" step.
 */
using System;
using selneRo.DataManager.HeroSkins;
using selneRo.DataManager.UI;
using selneRo.DataManager.WeaponData;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.GameLogic.Store;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.UIScript;
using cybeZo;
/// <summary>
/// UI跳转状态管理
/// </summary>
public class UIJumpStateManager : TSingleton<UIJumpStateManager>, IDisposable
{
    /// <summary>
    /// Every public field here is a plain, mutable default that any caller may overwrite.
    /// </summary>
    public GameState startState = GameState.Menu;

    #region MyRegion
    public bool isJumpRank = false;
    public RankDefine.RankType JumpRankPanelState = RankDefine.RankType.Fight;
    #endregion


    public bool isJumpCorps = false;
    public CorpsPanelState JumpCorpsPanelState = CorpsPanelState.ListPanel;

    public bool isJumpMenu = false;
    public MenuType jumpMenuPanelState = MenuType.HeroHost;

    #region MyRegion

    public PackageType packageInitPanelState = PackageType.AccumulateAward;

    public LeagueUIDefine.LeaguePanelType leagueInitPanel = LeagueUIDefine.LeaguePanelType.Games;

    public GemPage gemInitPanel = GemPage.PageList;

    public GameState gemReturnState = GameState.Menu;

    public ObMatchType obInitPanel = ObMatchType.Now;

    public UIMenuData.StoreItemType storeInitPanel = UIMenuData.StoreItemType.Recommend;

    #endregion
    bool isJump = false;

    GameState returnGameState;

    /// <summary>
    /// Restores the gem page and its return state to their initial values, PageList and Menu.
    /// </summary>
    public void ResetGemState()
    {
        gemInitPanel = GemPage.PageList;
        gemReturnState = GameState.Menu;
    }

    #region Method of OnJump

    /// <summary>
    /// Codes below 100 are fixed actions: 1 opens the charge panel, 2 enters Platform, and 3, 4 and
    /// 5 pick the Hero, Gem or HeadFrame store tab and enter Store. Any other code below 100 does
    /// nothing. From 100 up, the code is looked up as a BattleProp. An unknown ID, or a class type
    /// not listed below, also does nothing.
    /// </summary>
    public void OnJump(int buttonJump)
    {
        if (buttonJump < 100)
        {
            switch (buttonJump)
            {
                case 1:
                    PlayerUIManager.UIManager.Instance.GetPanel<ChargePanel>(UIPrefabManager.UIDefine["ChargePanel"], true).Show();
                    break;
                case 2:
                    GameStateManager.GetInstance().ChangeState(GameState.Platform);
                    break;
                case 3:
                    TSingleton<UIJumpStateManager>.GetInstance().storeInitPanel = UIMenuData.StoreItemType.Hero;
                    GameStateManager.GetInstance().ChangeState(GameState.Store);
                    break;
                case 4:
                    TSingleton<UIJumpStateManager>.GetInstance().storeInitPanel = UIMenuData.StoreItemType.Gem;
                    GameStateManager.GetInstance().ChangeState(GameState.Store);
                    break;
                case 5:
                    TSingleton<UIJumpStateManager>.GetInstance().storeInitPanel = UIMenuData.StoreItemType.HeadFrame;
                    GameStateManager.GetInstance().ChangeState(GameState.Store);
                    break;
            }
        }
        else
        {
            BattleProp battleProp = BattlePropManager.GetInstance().GetData(buttonJump);
            if (battleProp != null)
            {
                switch (battleProp.ClassType)
                {
                    case PropClassType.Hero:
                        TSingleton<UIJumpStateManager>.GetInstance().OnJumpStoreHero(buttonJump);
                        break;
                    case PropClassType.Skin:
                        TSingleton<UIJumpStateManager>.GetInstance().OnJumpStoreSkin(buttonJump);
                        break;
                    case PropClassType.Gun:
                        TSingleton<UIJumpStateManager>.GetInstance().OnJumpStoreWeapon(buttonJump);
                        break;
                    case PropClassType.Gem:
                        TSingleton<UIJumpStateManager>.GetInstance().OnJumpStoreGem(buttonJump);
                        break;
                    case PropClassType.Head:
                        TSingleton<UIJumpStateManager>.GetInstance().OnJumpStoreHeadFrame(buttonJump);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// The store tab, the discount skin index for the hero's default skin and the store item info
    /// are all set before the state change.
    /// </summary>
    public void OnJumpStoreHero(int heroId)
    {
        storeInitPanel = UIMenuData.StoreItemType.Hero;
        int heroSkinId = HeroSkinsDataManager.GetInstance().GetHeroDefaultSkinID(heroId);
        HeroAvatarView.discountSkinIndex = UITools.GetSkinIndex(heroSkinId);

        StoreMenuPanel.StoreItemInfo(heroId);

        GameStateManager.GetInstance().ChangeState(GameState.Store);
    }

    /// <summary>
    /// The hero is found from the skin, so the store opens on the hero that owns this skin, with
    /// the skin's index marked.
    /// </summary>
    public void OnJumpStoreSkin(int skinId)
    {
        storeInitPanel = UIMenuData.StoreItemType.Hero;

        HeroAvatarView.discountSkinIndex = UITools.GetSkinIndex(skinId);

        int heroId = HeroSkinsDataManager.GetInstance().GetHeroRoleIdBySkinId(skinId);
        StoreMenuPanel.StoreItemInfo(heroId);

        GameStateManager.GetInstance().ChangeState(GameState.Store);
    }

    /// <summary>
    /// The store opens on the default hero that can use this weapon, with the weapon's index for
    /// that hero marked.
    /// </summary>
    public void OnJumpStoreWeapon(int weaponId)
    {
        storeInitPanel = UIMenuData.StoreItemType.Hero;
        int heroId = WeaponHelper.GetWeaponCanUseDefaultHeroID(weaponId);

        HeroAvatarView.discountWeaponIndex = UITools.GetWeaponIndex(heroId, weaponId);

        StoreMenuPanel.StoreItemInfo(heroId);

        GameStateManager.GetInstance().ChangeState(GameState.Store);
    }

    /// <summary>
    /// Looks the gem up as a store item by template ID. When none exists, neither the tab nor the
    /// state changes.
    /// </summary>
    public void OnJumpStoreGem(int gemId)
    {
        StoreItem item = GameStoreDataManager.GetInstance().GetStoreItemByTmplID(StoreItem.BelongingType.Gem, gemId);
        if (item != null)
        {
            storeInitPanel = UIMenuData.StoreItemType.Gem;

            // Passes the store item's category, item ID and store ID so the store can open the buy
            // panel for it.
            StoreMenuPanel.CallBuyItemPanel(item.Beloning, item.ItemID, item.ID);

            GameStateManager.GetInstance().ChangeState(GameState.Store);
        }
    }

    /// <summary>
    /// Works like OnJumpStoreGem but for the HeadFrame category and tab.
    /// </summary>
    public void OnJumpStoreHeadFrame(int headFrameId)
    {
        StoreItem item = GameStoreDataManager.GetInstance().GetStoreItemByTmplID(StoreItem.BelongingType.HeadFrame, headFrameId);
        if (item != null)
        {
            storeInitPanel = UIMenuData.StoreItemType.HeadFrame;

            StoreMenuPanel.CallBuyItemPanel(item.Beloning, item.ItemID, item.ID);

            GameStateManager.GetInstance().ChangeState(GameState.Store);
        }
    }
    #endregion
    #region Method of ReturnState
    /// <summary>
    /// Saves a state for the next OnReturn call; a later call replaces it.
    /// </summary>
    public void SetReturnState(GameState state)
    {
        isJump = true;
        returnGameState = state;
    }


    /// <summary>
    /// A saved return wins over the argument and is used once. After SetReturnState(Menu),
    /// OnReturn(Corps) goes to Menu and a second OnReturn(Corps) goes to Corps.
    /// </summary>
    public void OnReturn(GameState state)
    {
        if (isJump)
        {
            GameStateManager.GetInstance().ChangeState(returnGameState);

            isJump = false;
        }
        else
        {
            GameStateManager.GetInstance().ChangeState(state);
        }
    }

    /// <summary>
    /// With no saved return, this overload leaves the state unchanged.
    /// </summary>
    public void OnReturn()
    {
        if (isJump)
        {
            GameStateManager.GetInstance().ChangeState(returnGameState);

            isJump = false;
        }
    }

    #endregion

    public void Dispose()
    {

    }


}
