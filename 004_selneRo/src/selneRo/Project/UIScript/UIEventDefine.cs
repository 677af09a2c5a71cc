/*
 * Declares the event ids by which UIEventManager keys its listeners. UIEventManager casts both
 * enums to int, so their values share one id space.
 */
namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Ids of the events that UIEventManager carries between the UI pieces.
    /// </summary>
    public class UIEventDefine
    {
        public enum NormalEvent
        {
            BattleLoadingEnd,
            BattleShop_ShowPanel,
            BattleShop_HidePanel,
            BattleShop_OnSelectItem,
            BattleShop_NotifyChangeItemType,
            BattleShop_RequestBuyItem,
            BattleShop_OnDrawLineStart,
            BattleShop_OnDrawLineFinish,
            BattleShop_OnClearAllSelection,
            PrepareBattleBag_OnSelectItem,
            SelectHero_SelectSkin,
            SelectHero_SelectSkinImm,
            SelectHero_SelectWeapon,
            SelectHero_SelectWeaponImm,
            Http_Download_Result,
            Http_GetPublishGateSuc,
        }

        public enum ButtonEvent
        {
            /// <summary>
            /// Starting at 1000 keeps button ids apart from NormalEvent ids, which count up from 0.
            /// Ids would clash only if NormalEvent grew to 1000 members.
            /// </summary>
            ClickBattleShopButton = 1000,
            ClickNormalAttackButton,
        }
    }
}
