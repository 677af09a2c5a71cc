/*
 * Shows one entry of a kings skin activity: an award icon built from the entry's skin ID, a state
 * label and a claim button that is live only in the NORMAL state. ShowItemInfo stores the entry in
 * itemInfo and resets the cached skin and weapon indices. It then rebuilds the icon and applies
 * the state. Clicking the icon of a Skin-page entry, or calling GuideAngelWeapon, writes preview
 * indices into HeroAvatarView's static fields and switches to the hero store on the entry's hero.
 * GuideBuy also switches to the store, then opens the buy panel for the skin. The button asks the
 * kings manager to claim the skin for the entry's hero.
 */
using UnityEngine;
using selneRo.GameLogic.UILogic;
using selneRo.DataManager;
using selneRo.Project.UIScript;
using selneRo.GameLogic;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.DataManager.HeroSkins;
using selneRo.DataManager.WeaponData;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.GameStates;
using StoreItemType = selneRo.DataManager.UI.UIMenuData.StoreItemType;

public class ActivityKingsSkinItem : MonoBehaviour
{
    public int ID
    {
        get;
        private set;
    }
    
    public KingsActivityInfo itemInfo
    {
        get;
        private set;
	}
	
	private GameObject mAwardRoot;
	private GameObject mBtn;
	private UILabel mStateLb;
	private GameObject mBg;
	private Collider mBtnCollier;
	private UIWidget mBtnWgt;

    private int mSkinIndex = 0;
    private int mWeaponIndex = 0;
	
	void Awake() 
    {
        XDataActivityKingsSkinItem data = GetComponent<XDataActivityKingsSkinItem>();
        if (data != null)
        {
            enabled = data.enabled;
            mAwardRoot = data.awardRoot;
            mBtn = data.btn;
            mStateLb = data.state;
        }

        // The click hooks and the cached button collider and widget must exist before SetItemState
        // runs from ShowItemInfo.
        Init();
    }

    private void Init() 
    {
        if (mAwardRoot)
        {
            UIEventListener.Get(mAwardRoot).onClick = OnClickLook;
        }

        if (mBtn)
        {
            UIEventListener.Get(mBtn).onClick = OnClickCheck;

            mBtnCollier = mBtn.collider;
            mBtnWgt = mBtn.GetComponent<UIWidget>();
        }

        Transform parent = transform;
        // The background is looked up by the child name Bg under this item.
        mBg = UITools.GetUIGameObject(parent, "Bg");
    }

    public void ShowItemInfo(KingsActivityInfo info) 
    {
        if (info == null)
        {
            Debug.LogError("The Info is null!");
            return;
        }

        itemInfo = info;
        ID = itemInfo.ID;
        // Zero marks the indices as not yet looked up, so the next preview recomputes them for
        // this entry instead of reusing the previous entry's.
        mSkinIndex = 0;
        mWeaponIndex = 0;

        if (info.data != null)
        {
            SetItemAwards(info.data);
        }
        SetItemState(info.state);
    }

    private void SetItemAwards(KingsActivityData data)
    {
        // Old icons are destroyed immediately, so the new icon is not added beside the previous
        // entry's icon in the same frame.
        ClearAwardItem();

        if (data.page == (int)PackageType.Skin)
        {
            UITools.SetActive(mBg, false);
        }
        else
        {
            UITools.SetActive(mBg, false);
        }
        AddAwardItem(mAwardRoot, data);
    }

    private void SetTransformInfo(PackageType page) 
    {
        if (mAwardRoot != null)
        {
            Transform t = mAwardRoot.transform;
            if (t != null)
            {
                if (page == PackageType.KingFrame)
                {
                    // Frame awards enlarge the whole root to 1.5. Other pages reset it to unit
                    // scale, so a reused item does not keep an old scale.
                    t.localScale = new Vector3(1.5f, 1.5f, 1f);
                }
                else
                {
                    t.localScale = Vector3.one;
                }
            }
        }
    }

    private void AddAwardItem(GameObject root, KingsActivityData data)
    {
        if (data == null || root == null)
        {
            return;
        }

        int itemID = data.skinID;
        // The award is shown as a single item of the entry's skin.
        int itemCount = 1;
        GameObject newItemObj = AwardManager.Instance.GetAwardPrefabByItemID(AwardItemSize.SMALL_AVATAR, itemID);

        if (newItemObj != null && root != null)
        {
            GameObject itemObj = NGUITools.AddChild(root, newItemObj);

            if (itemObj != null)
            {
                itemObj.SetActive(true);

                BaseAward award = itemObj.GetComponent<BaseAward>();

                if (award != null)
                {
                    award.ShowItemInfo(itemID, itemCount);

                    if (data.page == (int)PackageType.KingFrame)
                    {
                        // King frames show a head portrait enlarged to 1.6 times.
                        award.SetScale(AwardItemType.Head, new Vector3(1.6f, 1.6f, 1f));
                    }
                }
            }
        }
    }
    
    private void ClearAwardItem() 
    {
        if (mAwardRoot != null)
        {
            UITools.DestroyImmediateChildren(mAwardRoot.transform);
        }
    }

    public void SetItemState(KingsActivityInfo.State state) 
    {
        if (mBtnCollier != null)
        {
            // With its collider off, NGUI cannot deliver clicks, so OnClickCheck fires only for
            // NORMAL entries. Alpha 0.3 dims the button in every other state.
            mBtnCollier.enabled = state == KingsActivityInfo.State.NORMAL;
        }
        
        if (mStateLb)
        {
            mStateLb.text = GetStateString(state);
        }

        if (mBtnWgt)
        {
            mBtnWgt.alpha = state != KingsActivityInfo.State.NORMAL ? 0.3f : 1f;
        }
    }

    public void GuideAngelWeapon()
    {
        // Both preview indices are set before the state change, so they are in place when the
        // store opens.
        DefaultShowSkin();
        DefaultShowWeapon();
        JumpStoreHero();
    }

    public void GuideBuy()
    {
        UIJumpStateManager.GetInstance().storeInitPanel = StoreItemType.HERO;
        StorePanelJumpMgr.GetInstance().QuitJumpState = GameState.SMALL_WORLD;

        // The state change comes first. The buy panel is then opened for the store's HERO_SKIN
        // item matching the skin ID, and nothing opens if the store has no such item.
        GameStateManager.GetInstance().ChangeState(GameState.GAME_MENU_STORE);
        if (itemInfo != null && itemInfo.data != null)
        {
            StoreItem item = GameStoreDataManager.GetInstance().GetStoreItemByTmplID(StoreItem.BelongingType.HERO_SKIN, itemInfo.data.skinID);
            if (item != null)
            {
                StoreMenuPanel.CallBuyItemPanel(item.Beloning, item.ItemID, item.ID);
            }
        }
    }
    
    #region help

    private void OnClickLook(GameObject go)
    {
        // Only entries on the Skin page respond to a click on the icon.
        if (itemInfo != null && itemInfo.data != null)
        {
            if (itemInfo.data.page == (int)PackageType.Skin)
            {
                DefaultShowSkin();
                JumpStoreHero();
            }
        }
    }

    private void JumpStoreHero()
    {
        UIJumpStateManager.GetInstance().storeInitPanel = StoreItemType.HERO;
        StorePanelJumpMgr.GetInstance().QuitJumpState = GameState.SMALL_WORLD;

        GameStateManager.GetInstance().ChangeState(GameState.GAME_MENU_STORE);
        if (itemInfo != null && itemInfo.data != null)
        {
            StoreMenuPanel.StoreItemInfo(itemInfo.data.heroID);
        }
    }

    private void DefaultShowSkin()
    {
        // Zero means both "not looked up" and "first skin", so a skin at index 0 is looked up
        // again each time, with the same result.
        if (mSkinIndex == 0)
        {
            mSkinIndex = GetSkinIndex();
        }

        // The value sits in a static field of HeroAvatarView, so it persists there until something
        // overwrites it.
        HeroAvatarView.discountSkinIndex = mSkinIndex;
    }

    private void DefaultShowWeapon()
    {
        if (mWeaponIndex == 0)
        {
            mWeaponIndex = GetWeaponIndex();
        }

        HeroAvatarView.discountWeaponIndex = mWeaponIndex;
    }

    private void OnClickCheck(GameObject go) 
    {
        if (itemInfo != null && itemInfo.data != null)
        {
            // Without itemInfo and its data the click does nothing.
            PackageSystem.GetInstance().kingsMgr.RequestGetKingSkin(itemInfo.data.heroID);
        }
    }

    private int GetSkinIndex()
    {
        if (itemInfo != null && itemInfo.data != null)
        {
            // Returns the position of the entry's skin in the hero's skin list. For skin IDs [a,
            // b, c] and skin c the result is 2. A missing list or skin gives 0, the same value as
            // the first skin.
            var skins = HeroSkinsDataManager.GetInstance().GetHeroSkinList(itemInfo.data.heroID);
            if (skins != null)
            {
                for (int i = 0; i < skins.Count; i++)
                {
                    if (skins[i].ID == itemInfo.data.skinID)
                    {
                        return i;
                    }
                }
            }
        }

        return 0;
    }

    private int GetWeaponIndex()
    {
        if (itemInfo != null && itemInfo.data != null)
        {
            var weaponItemID=WeaponHelper.GetWeaponsByHeroID(itemInfo.data.heroID);
            if (weaponItemID != null)
            {
                // This is the same search over the hero's weapon IDs for the entry's angel weapon
                // ID, and no match gives 0.
                for (int i = 0; i < weaponItemID.Length; i++ )
                {
                    if (weaponItemID[i] == itemInfo.data.angelWeaponID)
                    {
                        return i;
                    }
                }
            }
        }

        return 0;
    
    }

    private string GetStateString(KingsActivityInfo.State state) 
    {
        string str = string.Empty;
        // A state outside these three cases leaves the label empty.
        switch (state)
        {
            case KingsActivityInfo.State.NORMAL:
                str = UIStringHelper.GetUIStringInfo(605); //可领取
                break;
            case KingsActivityInfo.State.AWARDED:
                str = UIStringHelper.GetUIStringInfo(104); //已领取
                break;
            case KingsActivityInfo.State.COMPLETE:
                str = UIStringHelper.GetUIStringInfo(606); //未完成
                break;
        }

        return str;
    }

    #endregion
}
