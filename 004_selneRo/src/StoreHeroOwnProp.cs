/*
 * Shows, for one hero, how many of its weapon modes and skins the player owns permanently, as
 * "owned/total" text on two labels. Awake takes the labels and hero id from an
 * XDataStoreHeroOwnProp on the same object and hooks that component's onUpdate. It then registers
 * for store purchase results and does a first refresh. A purchase result refreshes the labels only
 * when the object is active, the bought prop has a skin class and no error came back. OnDestroy
 * removes the registration, and every refresh re-reads heroID from the data component before it
 * counts.
 */
using UnityEngine;
using UnityEngine.Events;
using selneRo.DataManager.WeaponData;
using selneRo.DataManager.HeroSkins;
using selneRo.GameLogic.Store;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Error;
using selneRo.Project.Assets.Scripts.GameLogic.Store;
using static selneRo.Project.Assets.Scripts.DataManager.Stroe.StoreItem;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using cybeZo;

public class StoreHeroOwnProp : MonoBehaviour
{
    /// <summary>
    /// Only ever assigned from baseType, so without that component it stays at zero and both counts
    /// are taken for hero 0.
    /// </summary>
    public int heroID { get; private set; }

    UILabel mWeaponNumLb;
    UILabel mSkinNumLb;

    /// <summary>
    /// Sibling component that supplies the labels and the hero id; when it is absent the labels
    /// stay null, so counts are still computed but never shown.
    /// </summary>
    private XDataStoreHeroOwnProp baseType;

    void Awake()
    {
        InitXData();
    }

    void OnDestroy()
    {
        // Removes the same method InitXData registered, so the static strategy no longer calls
        // into this destroyed component.
        GameStoreStrategy.RemvoeBuyGameStoreItemResultCallback(OnNotifyBuyItemResult);
    }

    void InitXData()
    {
        baseType = GetComponent<XDataStoreHeroOwnProp>();
        if (baseType != null)
        {
            enabled = baseType.enabled;
            mWeaponNumLb = baseType.weaponNum;
            mSkinNumLb = baseType.skinNum;
            heroID = baseType.heroID;

            // Lets the data component ask for a recount, for example after it changes its heroID.
            baseType.onUpdate = () =>
            {
                UpdateOwnState();
            };
        }
        // Registration happens even when baseType is missing, which is why OnDestroy always
        // unregisters.
        GameStoreStrategy.AddBuyGameStoreItemResultCallback(OnNotifyBuyItemResult);
        UpdateOwnState();
    }


    void OnNotifyBuyItemResult(int id, ErrorData errorData, int iCount)
    {
        // Inactive instances ignore purchase results and keep their old text until UpdateOwnState
        // is called again.
        if (!gameObject.activeInHierarchy) return;

        var prop = TSingleton<BattlePropManager>.GetInstance().GetData(id);
        if (prop != null)
        {
            // Only these three prop classes trigger a refresh, but the refresh recounts both
            // weapons and skins.
            if (prop.ClassType == PropClassType.Skin || prop.ClassType == PropClassType.RandomSkin || prop.ClassType == PropClassType.WeaponAvatarSkin)
            {
                // Any non-null errorData skips the refresh, leaving the counts as they were.
                if (errorData == null)
                {
                    UpdateOwnState();
                }
            }
        }
    }
    public void UpdateOwnState()
    {
        if (baseType != null)
        {
            heroID = baseType.heroID;
        }
        UpdateWeaponOwnState();
        UpdateSkinOwnState();
    }

    private void UpdateWeaponOwnState()
    {
        var allCount = 0;
        var ownCount = 0;

        var weaponModes = WeaponHelper.GetWeaponsByHeroID(heroID);
        if (weaponModes != null)
        {
            allCount = weaponModes.Length;
            for (int i = 0; i < weaponModes.Length; i++)
            {
                // A weapon counts as owned only when TimeLimitItemMgr reports it as a permanent
                // item; for example 3 weapons with 1 permanent gives "1/3", and a null list gives
                // "0/0".
                var isOwn = TSingleton<TimeLimitItemMgr>.GetInstance().IsPermanentItem(BelongingType.WeaponMode, weaponModes[i]);
                if (isOwn)
                {
                    ownCount++;
                }
            }
        }

        // The Unity object test is false for a null or destroyed label, so the text is only
        // written to a live label.
        if (mWeaponNumLb)
        {
            mWeaponNumLb.text = string.Format("{0}/{1}", ownCount, allCount);
        }
    }

    private void UpdateSkinOwnState()
    {
        var allCount = 0;
        var ownCount = 0;

        var heroSkinList = TSingleton<HeroSkinsDataManager>.GetInstance().GetHeroSkinList(heroID);
        if (heroSkinList != null)
        {
            allCount = heroSkinList.Count;
        }

        // allCount stays 0 when the list is null, so the loop never indexes a null list.
        for (int i = 0; i < allCount; i++)
        {
            var isOwn = TSingleton<TimeLimitItemMgr>.GetInstance().IsPermanentItem(BelongingType.HeroSkin, heroSkinList[i].ID);
            if (isOwn)
            {
                ownCount++;
            }
        }

        if (mSkinNumLb)
        {
            mSkinNumLb.text = string.Format("{0}/{1}", ownCount, allCount);
        }
    }
}
