/*
 * Shows a hero's skin and weapon carousels. Show(heroRoleId) loads the hero's level data, hides
 * the login notice panel, then opens the skin view and either the weapon view or a fixed
 * default-weapon item, depending on how many weapons the hero has. Each carousel's depth manager
 * reports the item that becomes its largest, and the handlers pass that item's skin or weapon ID
 * to HeroSkinSelection or HeroWeaponSelection. Skin reports also play the skin's select voice,
 * except for a first report after Show that lands on the hero's default skin. Awake stores the
 * references as GameObjects, and each property resolves its component with GetComponent on every
 * read.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;
    using selneRo.DataManager;
    using selneRo.DataManager.HeroSkins;
    using WeaponData = selneRo.DataManager.WeaponData;
    using selneRo.Project.Assets.Scripts.DataManager.Actor;
    using cybeZo;
    using galvaTra.Audio;

    public class SelectHeroAvatarPanel : NGUIBasePanel
    {
        /// <summary>The carousels' and their depth managers' logic, which their objects' placeholders bind as those
        /// objects wake (after this Awake).</summary>
        public HeroAvatarView heroSkinView { get { return mHeroSkinViewObj == null ? null : mHeroSkinViewObj.GetComponent<HeroAvatarView>(); } }
        public HeroAvatarView heroWeaponView { get { return mHeroWeaponViewObj == null ? null : mHeroWeaponViewObj.GetComponent<HeroAvatarView>(); } }
        public GameObject  objDefaultWeaponItem;

        public ScaleItemDepthMgr skinDepthMgr { get { return mSkinDepthMgrObj == null ? null : mSkinDepthMgrObj.GetComponent<ScaleItemDepthMgr>(); } }
        public ScaleItemDepthMgr weaponDepthMgr { get { return mWeaponDepthMgrObj == null ? null : mWeaponDepthMgrObj.GetComponent<ScaleItemDepthMgr>(); } }
        /// <summary>
        /// Backing objects for the four properties above; a property returns null while its object
        /// is null.
        /// </summary>
        private GameObject mHeroSkinViewObj, mHeroWeaponViewObj, mSkinDepthMgrObj, mWeaponDepthMgrObj;

        /// <summary>
        /// True from each Show until the first skin report that finds skin data, and it keeps that
        /// opening report silent when it lands on the default skin.
        /// </summary>
        private bool mIsFirst = true;

        protected override void Awake()
        {
            XDataSelectHeroAvatarPanel XInfo = GetComponent<XDataSelectHeroAvatarPanel>();
            if (null != XInfo)
            {
                this.enabled = XInfo.enabled;
                // .gameObject is read from each XData reference, so all four must be assigned on
                // the XData component.
                mHeroSkinViewObj = XInfo.heroSkinView.gameObject;
                mHeroWeaponViewObj = XInfo.heroWeaponView.gameObject;
                objDefaultWeaponItem = XInfo.objDefaultWeaponItem;
                mSkinDepthMgrObj = XInfo.skinDepthMgr.gameObject;
                mWeaponDepthMgrObj = XInfo.weaponDepthMgr.gameObject;
            }

            base.Awake();
        }

        void Start()
        {
            // Listeners are added once, when the depth managers have woken, and removed in OnDestroy, so they stay
            // bound while the panel is hidden.
            InitEvent();
        }

        private void InitEvent()
        {
            InitMaxItemEvent();
        }

        private void RemoveEvent()
        {
            RemoveMaxItemEvent();
        }

        protected override void OnDestroy()
        {
            RemoveEvent();
            base.OnDestroy();
        }

        public void Show(int heroRoleId)
        {
            TSingleton<ActorLevelDataManager>.GetInstance().LoadHerolLevel(heroRoleId, false);

            LoginProcessController.SetBackground(false);

            NGUIBasePanel loginNoticePanel = PlayerUIManager.UIManager.Instance.GetPanelWithType<LoginNoticePanel>();
            if (loginNoticePanel != null)
            {
                loginNoticePanel.Hide();
            }

            base.Show();

            //显示英雄皮肤初始页
            if (heroSkinView)
            {
                heroSkinView.Show(heroRoleId);
            }

            //显示英雄武器初始页
            int[] weapons = WeaponData.WeaponHelper.GetWeaponsByHeroID(heroRoleId);
            // No weapon list, or a list of one, shows the fixed default item and hides the weapon
            // carousel; with three weapons, for example, the carousel opens for choosing.
            if (weapons == null || weapons.Length <= 1)
            {
                if (objDefaultWeaponItem)
                {
                    objDefaultWeaponItem.SetActive(true);   //默认武器页
                }

                if (heroWeaponView)
                {
                    heroWeaponView.Hide();                  //武器选择页
                }
            }
            else
            {
                if (objDefaultWeaponItem)
                {
                    objDefaultWeaponItem.SetActive(false);   //默认武器页
                }

                if (heroWeaponView)
                {
                    heroWeaponView.Show(heroRoleId);         //武器选择页
                }
            }

            // Reset last, so the next skin report after this Show takes the first-time voice path.
            mIsFirst = true;
        }

        private void InitMaxItemEvent()
        {
            if (skinDepthMgr)
            {
                skinDepthMgr.AddMaxItemListener(OnSkinMaxItemChanged);
            }

            if (weaponDepthMgr)
            {
                weaponDepthMgr.AddMaxItemListener(OnWeaponMaxItemChanged);
            }
        }

        private void RemoveMaxItemEvent()
        {
            if (skinDepthMgr)
            {
                skinDepthMgr.RemoveMaxItemListener(OnSkinMaxItemChanged);
            }

            if (weaponDepthMgr)
            {
                weaponDepthMgr.RemoveMaxItemListener(OnWeaponMaxItemChanged);
            }
        }

        void OnSkinMaxItemChanged(ItemScale item)
        {
            // Null items, and items without a HeroSkinItem, are ignored.
            if (null == item)
            {
                return;
            }
            HeroSkinItem skinItem = item.GetComponent<HeroSkinItem>();
            if (null != skinItem)
            {
                // The selection is recorded before the voice check, so it happens even when the
                // voice stays silent.
                HeroSkinSelection.SelectItem(skinItem.CurHeroSkinId);
                
                PlaySkinAudio(skinItem.CurHeroSkinId);
            }
        }

        void OnWeaponMaxItemChanged(ItemScale item)
        {
            if (null == item)
            {
                return;
            }
            HeroWeaponItem weaponItem = item.GetComponent<HeroWeaponItem>();
            if (null != weaponItem)
            {
                HeroWeaponSelection.SelectItem(weaponItem.CurHeroWeaponId);
            }
            
        }

        private void PlaySkinAudio(int skinId)
        {
            HeroSkinsData skinData = TSingleton<HeroSkinsDataManager>.GetInstance().GetDataByID(skinId);
            if (null != skinData)
            {
                // After the first report, every skin change stops the current audio and plays the
                // skin's voice. On the first report, the voice plays only if the hero has a
                // default skin that differs from this one: opening on skin B when the default is A
                // plays, but opening on A stays silent. mIsFirst clears in either case.
                if (!mIsFirst)
                {
                    TSingleton<AudioController>.GetInstance().StopAudioSound();
                    TSingleton<AudioController>.GetInstance().PlayAudio(skinData.SelectVoice);
                }
                else
                {
                    // The default skin is looked up through the HeroID of the reported skin, not
                    // through the heroRoleId passed to Show.
                    HeroSkinsData defaultSkinData = TSingleton<HeroSkinsDataManager>.GetInstance().GetDefaultDataByHeroID(skinData.HeroID);
                    if (null != defaultSkinData && defaultSkinData.ID != skinId)
                    {
                        TSingleton<AudioController>.GetInstance().StopAudioSound();
                        TSingleton<AudioController>.GetInstance().PlayAudio(skinData.SelectVoice);
                    }

                    mIsFirst = false;
                }
            }
        }
    }
}
