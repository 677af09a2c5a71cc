/*
 * Builds a hero's skin or weapon list inside a drag panel and preselects an item according to the
 * page hosting the view. Show activates objHideRoot and refreshes the list through
 * DragPanelManager with a page-specific item type name. It then picks the default or saved item
 * through the matching selection class, sometimes after a 0.1 s coroutine delay. Two static
 * indices let other code ask for one item to be centered on the next list refresh. In weapon mode
 * the view also hands three child markers to WeaponViewCamera when started and whenever
 * re-enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using cybeZo;
using selneRo.DataManager.HeroSkins;
using selneRo.DataManager.WeaponData;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Chooses whether Show lists skins or weapons, and whether the weapon camera setup runs.
    /// </summary>
    public enum AvatarType
    {
        Skin,
        Weapon,
    }
    /// <summary>
    /// The page hosting the view; it picks the item type name and the selection rule, and
    /// HeroWeaponManage has no skin item type, so only weapon views use it.
    /// </summary>
    public enum UsePage
    {
        Hero,
        Store,
        HeroWeaponManage,
        Ban,
    }

	public class HeroAvatarView : MonoBehaviour
	{
		/// <summary>
		/// Child index to center on the next skin list refresh; shared by every instance and
		/// consumed by whichever refreshes first, with -1 meaning none and only values above 0
		/// acted on.
		/// </summary>
		public static int discountSkinIndex = -1;
		public static int discountWeaponIndex = -1;
	
        public AvatarType avatarType;
        public UsePage usePage;

        public GameObject objHideRoot;
        public Transform avatarItemRoot;

        private DragPanelManager mDragPanelMgr;
        private Transform mCachedTrans;
        private bool mStarted;

        void Awake()
        {
            mCachedTrans = transform;
            XDataHeroAvatarView data = this.GetComponent<XDataHeroAvatarView>();
            if(null != data)
            {
                this.enabled = data.enabled;
                avatarType = (AvatarType)data.avatarType;
                usePage = (UsePage)data.usePage;

                objHideRoot = data.objHideRoot;
                avatarItemRoot = data.avatarItemRoot;
            }
            // Created after the XData copy so the panel manager receives the copied
            // avatarItemRoot.
            mDragPanelMgr = new DragPanelManager(avatarItemRoot);
        }

        // Use this for initialization
        void Start()
        {
            mStarted = true;
            SetWeaponCamera();
        }

        void OnEnable()
        {
            // Unity calls OnEnable before Start on first activation, so the flag leaves that first
            // setup to Start and only later re-enables reapply the camera view.
            if (mStarted)
            {
                SetWeaponCamera();
            }
        }

        /// <param name="heroRoleId">当前英雄大类的id</param>
        public void Show(int heroRoleId)
        {
            if(objHideRoot)
            {
                objHideRoot.SetActive(true);
            }
            
            // 更新列表， 设置选择项
            if(avatarType == AvatarType.Skin)
            {
                UpdateSkinList(heroRoleId);
                SetDefaultSkinSelected(heroRoleId);
            }
            else if(avatarType == AvatarType.Weapon)
            {
                UpdateWeaponList(heroRoleId);
                SetDefaultWeaponSelected(heroRoleId);
            }
        }

        void SelectItem(int index)
        {
             // index is a child position under avatarItemRoot, not a skin or weapon ID.
             StartCoroutine(CenterItem(avatarItemRoot.GetChild(index)));
        }

        IEnumerator CenterItem(Transform itemTrans)
        {
            // Resumes on the next frame and then waits for that frame's end before simulating the
            // click, so centering happens after the list refresh that started it.
            yield return 0;
            yield return new WaitForEndOfFrame();
            UICenterOnClick center = itemTrans.GetComponent<UICenterOnClick>();
            if (center)
            {
                center.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            }
        }

        public void Hide()
        {
            if(objHideRoot)
            {
                objHideRoot.SetActive(false);
            }
        }

        private void UpdateSkinList(int heroRoleID)
        {
            List<HeroSkinsData> list = TSingleton<HeroSkinsDataManager>.GetInstance().GetHeroSkinList(heroRoleID);
            // With UsePage.HeroWeaponManage the item type passed on is an empty string.
            string itemType = _GetSkinItem(usePage);
            mDragPanelMgr.UpdateItems(itemType, list);
            mDragPanelMgr.ResetPanelPosition();
            if (avatarItemRoot)
            {
                avatarItemRoot.SendMessage("RefreshItems", SendMessageOptions.DontRequireReceiver);
            }

            // Resetting after use means a requested item is centered once only.
            if (discountSkinIndex > 0)
            {
                SelectItem(discountSkinIndex);
                discountSkinIndex = -1;
            }
        }

        private static string _GetSkinItem(UsePage usePage)
        {
            switch (usePage)
            {
                case UsePage.Hero: return "HeroSkinItem";
                case UsePage.Store: return "StoreSkinItem";
                case UsePage.Ban: return "BanSkinItem";
            }
            return string.Empty;
        }


        /// <summary>
        /// Unlike the skin list, the weapon list is refreshed again through UIHelper.FreshUI 0.2 s
        /// later.
        /// </summary>
        private void UpdateWeaponList(int heroRoleID)
        {
            int[] list = WeaponHelper.GetWeaponsByHeroID(heroRoleID);
            string itemType = _GetWeaponItem(usePage);
            mDragPanelMgr.UpdateItems(itemType, list);
            mDragPanelMgr.ResetPanelPosition();
            if (avatarItemRoot)
            {
                avatarItemRoot.SendMessage("RefreshItems", SendMessageOptions.DontRequireReceiver);
            }

            if (discountWeaponIndex > 0)
            {
                SelectItem(discountWeaponIndex);
                discountWeaponIndex = -1;
            }

            //延迟刷新
            StartCoroutine(DelayRefresh(avatarItemRoot, 0.2f));
        }

        private static string _GetWeaponItem(UsePage usePage)
        {
            switch (usePage)
            {
                case UsePage.Hero: return "HeroWeaponItem";
                case UsePage.Store: return "StoreWeaponItem";
                case UsePage.HeroWeaponManage: return "HeroWeaponManageItem";
                case UsePage.Ban: return "BanWeaponItem";
            }
            return string.Empty;
        }

        #region 皮肤
        
        // 只在当前英雄的使用角色皮肤则播放按钮点击的音效和震动
        private void SetDefaultSkinSelected(int heroRoleID)
        {
            // Hero page: a saved skin that differs from the default is applied 0.1 s later through
            // SelectItemImm, otherwise the default goes through SelectItem at once. Store always
            // takes the default. Ban applies any saved skin above 0 after the delay, even the
            // default, and otherwise sets both Store and Hero selections to the default.
            // HeroWeaponManage selects nothing here.
            int heroDefaultSkinID = TSingleton<HeroSkinsDataManager>.GetInstance().GetHeroDefaultSkinID(heroRoleID);
            if (usePage == UsePage.Hero)
            {
                int selectSkin = TSingleton<UserDataSaveMgr>.GetInstance().GetHeroSelectSkin(heroRoleID);
                if (selectSkin > 0 && selectSkin != heroDefaultSkinID)
                {
                   StartCoroutine(DelaySetSkinUI(selectSkin));
                }
                else
                {
                    HeroSkinSelection.SelectItem(heroDefaultSkinID);
                }                
            }
            else if (usePage == UsePage.Store)
            {
                StoreSkinSelection.SelectItem(heroDefaultSkinID);
            }
            else if (usePage == UsePage.Ban)
            {
                int banSkinID = TSingleton<UserDataSaveMgr>.GetInstance().GetHeroSelectSkin(heroRoleID);
                if (banSkinID > 0)
                {
                    StartCoroutine(DelayBanSetSkinUI(banSkinID));
                }
                else
                {
                    StoreSkinSelection.SelectItem(heroDefaultSkinID);
                    HeroSkinSelection.SelectItem(heroDefaultSkinID);
                }
            }
        }

         //延迟刷新
        IEnumerator DelayRefresh(Transform root, float delayTime)
        {
            yield return new WaitForSeconds(delayTime);
            UIHelper.FreshUI(root);
        }

        /// <summary>
        /// The parameter receives the saved skin ID from SetDefaultSkinSelected, not the default
        /// one.
        /// </summary>
        IEnumerator DelaySetSkinUI(int heroDefaultSkinID)
        {
            yield return new WaitForSeconds(0.1f);

            HeroSkinSelection.SelectItemImm(heroDefaultSkinID); 
        }

        /// <summary>
        /// After 0.1 s the store selection gets SelectItem and the hero selection gets
        /// SelectItemImm, both with the same saved ID.
        /// </summary>
        IEnumerator DelayBanSetSkinUI(int heroDefaultSkinID)
        {
            yield return new WaitForSeconds(0.1f);

            StoreSkinSelection.SelectItem(heroDefaultSkinID);
            HeroSkinSelection.SelectItemImm(heroDefaultSkinID);
        }
        #endregion

        #region 武器

        private void SetDefaultWeaponSelected(int heroRoleID)
        {
            // Same rules as SetDefaultSkinSelected, with HeroWeaponManage added: it always selects
            // the default weapon through HM_WeaponSelection.
            int heroDefaultWeaponID = WeaponHelper.GetHeroDefaultWeaponID(heroRoleID);
            if (usePage == UsePage.Hero)
            {
                // 更改需要根据记录选定的武器
                int selectWeaponID = TSingleton<UserDataSaveMgr>.GetInstance().GetHeroSelectWeapon(heroRoleID);
                // 如果有之前的保留上次选择， 需要将最近选择的 选中， 同时记录的使用武器发送完成后 清空记录
                // 注意 之前只进入界面 更新的时候 会造成 震动和 声音 播放，需要在之后的异步调用的时候不触发事件
                if (selectWeaponID > 0 && selectWeaponID != heroDefaultWeaponID)
                {
                    StartCoroutine(DelaySetWeaponUI(selectWeaponID));
                }
                else
                {
                    HeroWeaponSelection.SelectItem(heroDefaultWeaponID);
                }
            }
            else if (usePage == UsePage.Store)
            {
                StoreWeaponSelection.SelectItem(heroDefaultWeaponID);
            }
            else if (usePage == UsePage.HeroWeaponManage)
            {
                HM_WeaponSelection.SelectItem(heroDefaultWeaponID);
            }
            else if (usePage == UsePage.Ban)
            {
                int banWeaponID = TSingleton<UserDataSaveMgr>.GetInstance().GetHeroSelectWeapon(heroRoleID);
                if (banWeaponID > 0)
                {
                    StartCoroutine(DelayBanSetWeaponUI(banWeaponID));
                }
                else
                {
                    StoreWeaponSelection.SelectItem(heroDefaultWeaponID);
                    HeroWeaponSelection.SelectItem(heroDefaultWeaponID);
                }
            }
        }

        /// <summary>
        /// As with DelaySetSkinUI, the parameter carries the saved weapon ID.
        /// </summary>
        IEnumerator DelaySetWeaponUI(int heroDefaultWeaponID)
        {
            yield return new WaitForSeconds(0.1f);

            HeroWeaponSelection.SelectItemImm(heroDefaultWeaponID);
        }

        IEnumerator DelayBanSetWeaponUI(int heroDefaultWeaponID)
        {
            yield return new WaitForSeconds(0.1f); 

            StoreWeaponSelection.SelectItem(heroDefaultWeaponID);
            HeroWeaponSelection.SelectItemImm(heroDefaultWeaponID);
        }
        #endregion

        /// <summary>
        /// Passes the ViewTopLeft, ViewBottomRight and CameraView children to WeaponViewCamera; a
        /// missing child goes through as null because Transform.Find returns null, and nothing
        /// happens when no WeaponViewCamera instance exists.
        /// </summary>
        void SetWeaponCamera()
        {
           if(avatarType != AvatarType.Weapon)
               return;

            Transform viewTopLeft = mCachedTrans.Find("ViewTopLeft");
            Transform viewBottomRight = mCachedTrans.Find("ViewBottomRight");
            Transform cameraViewTrans = mCachedTrans.Find("CameraView");

            if(WeaponViewCamera.Instance != null)
            {
                WeaponViewCamera.Instance.SetViewParam(viewTopLeft, viewBottomRight, cameraViewTrans);
            }
        }
    }
}
