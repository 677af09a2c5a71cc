/*
 * Names the drag-panel item types. Each constant is also the key under which
 * UIPrefabManager.UIDefine holds the prefab address, which GetPrefabAddress returns for
 * DragPanelItemCreator.
 */
using selneRo.Project.Assets.Scripts.DataManager;

public class DragPanelItemDefine
{
    /// <summary>
    /// Each value equals its constant's name. DragPanelManager compares these strings with
    /// DragPanelItem.GetItemType, whose default returns the item class's full name. A class that
    /// keeps that default must therefore be named exactly like its constant and sit outside any
    /// namespace.
    /// </summary>
    public const string SelectHeroItem = "SelectHeroItem";
    public const string StoreHeroItem = "StoreHeroItem";
    public const string StoreSkinItem = "StoreSkinItem";
    public const string StoreWeaponItem = "StoreWeaponItem";
    public const string HeroSkinItem = "HeroSkinItem";
    public const string HeroWeaponItem = "HeroWeaponItem";
    public const string StoreInscriptionItem = "StoreInscriptionItem";
    public const string StoreDecorationItem = "StoreDecorationItem";
    public const string StoreCloudItem = "StoreCloudItem";
    public const string StoreCloudMineItem = "StoreCloudMineItem";
    public const string StoreCloudAwardItem = "StoreCloudAwardItem";
    public const string ActivationGiftItem = "ActivationGiftItem";
    public const string ActivityItem = "ActivityItem";
    public const string AccumulateAwardItem = "AccumulateAwardItem";
    public const string QuestionRecordItem = "QuestionRecordItem";
    public const string ShapeFrameItem = "ShapeFrameItem";
    public const string ChargeItem = "ChargeItem";
    public const string WeaponShowAttrItem = "WeaponShowAttrItem";
    public const string MonthCardItem = "MonthCardItem";
    public const string WeChatShareItem = "WeChatShareItem";
    public const string RoomItem = "RoomItem";
    public const string InviteFriendItem = "InviteFriendItem";
    public const string HeroWeaponManageItem = "HeroWeaponManageItem";
    public const string HeroSkinManageItem = "HeroSkinManageItem";
    public const string ChatFriendItem = "ChatFriendItem";
    public const string ChatMessageItem = "ChatMessageItem";
    public const string BanSelHeroItem = "BanSelHeroItem";
    public const string BanWeaponItem = "BanWeaponItem";
    public const string BanSkinItem = "BanSkinItem";

    public static string GetPrefabAddress(string itemType)
    {
        // Returned unchecked; CreatePrefab treats an empty string as no prefab.
        string address = UIPrefabManager.UIDefine[itemType];
        return address;
    }
}
