using System.Collections.Generic;
using UnityEngine;
using cybeZo;
using selneRo.GameLogic.Others.TalentSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Char;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// The hall's row of owned heroes with their talent stars. Each Show lays the heroes out
    /// again in owning order, spread over the roots one after another, each item lit by its
    /// place; the hero screen steps through the same order with GetPreOrNextHero.
    /// </summary>
    public class HeroStarPanel : NGUIBasePanel
    {
        public const int MAX_STARS_COUNT = 5;
        public const int FIVE_STAR_PVP_TIMES = 100;

        /// <summary>Set once the hall (or a battle's loading) has come up; the panel's art is loaded by then.</summary>
        public static bool Loaded = false;

        private Transform[] mRoots;
        private float[] mItemLights;
        private GameObject mItemPrefab;
        private List<HeroStarItem> mItems = new List<HeroStarItem>();
        private List<int> mHeroIds = new List<int>();

        protected override void Awake()
        {
            XDataHeroStarPanel data = GetComponent<XDataHeroStarPanel>();
            if (data != null)
            {
                enabled = data.enabled;
                mRoots = data.Roots;
                mItemLights = data.ItemLights;
                mItemPrefab = data.HeroStarItemPrefab;
            }
            base.Awake();
        }

        public override void Show()
        {
            base.Show();
            _UpdateHeroList();
        }

        /// <summary>
        /// The hero before (bPre) or after the one given in the panel's order, or 0 when there is
        /// none (or the hero is not in the panel).
        /// </summary>
        public int GetPreOrNextHero(int curHeroId, bool bPre)
        {
            if (mHeroIds.Count == 0)
            {
                _CollectHeroes();
            }
            int index = mHeroIds.IndexOf(curHeroId);
            if (index < 0)
            {
                return 0;
            }
            index += bPre ? -1 : 1;
            if (index < 0 || index >= mHeroIds.Count)
            {
                return 0;
            }
            return mHeroIds[index];
        }

        /// <summary>
        /// The hero's stars: one a talent that is on; the fifth needs FIVE_STAR_PVP_TIMES five-star
        /// battles as well.
        /// </summary>
        private static int _GetHeroStarLevel(CharHeroData hero)
        {
            HeroTalentInfo info = TSingleton<TalentSystem>.GetInstance().GetTalentInfoByHeroID(hero.hero_id);
            if (info == null)
            {
                return 0;
            }
            int count = Mathf.Min(info.ActivedTalentList.Count, MAX_STARS_COUNT);
            if (count == MAX_STARS_COUNT && hero.FiveStarsPVPTime < FIVE_STAR_PVP_TIMES)
            {
                return MAX_STARS_COUNT - 1;
            }
            return count;
        }

        private void _CollectHeroes()
        {
            mHeroIds.Clear();
            List<CharHeroData> heroes = TSingleton<UserData>.GetInstance().heroList;
            for (int i = 0; i < heroes.Count; i++)
            {
                if (!mHeroIds.Contains(heroes[i].hero_id))
                {
                    mHeroIds.Add(heroes[i].hero_id);
                }
            }
        }

        private void _UpdateHeroList()
        {
            _CollectHeroes();
            if (mItemPrefab == null || mRoots == null || mRoots.Length == 0)
            {
                return;
            }

            List<CharHeroData> heroes = TSingleton<UserData>.GetInstance().heroList;
            for (int i = 0; i < mHeroIds.Count; i++)
            {
                HeroStarItem item;
                if (i < mItems.Count)
                {
                    item = mItems[i];
                }
                else
                {
                    GameObject root = mRoots[i % mRoots.Length] != null ? mRoots[i % mRoots.Length].gameObject : gameObject;
                    GameObject obj = NGUITools.AddChild(root, mItemPrefab);
                    item = obj.GetComponent<HeroStarItem>();
                    if (item == null)
                    {
                        continue;
                    }
                    mItems.Add(item);
                }
                item.gameObject.SetActive(true);

                CharHeroData hero = heroes.Find(h => h.hero_id == mHeroIds[i]);
                item.UpdateHeroStarItemInfo(new HeroStarInfo(hero.hero_id, _GetHeroStarLevel(hero), hero.FiveStarsPVPTime));
                item.SetItemDepth(i);
                if (mItemLights != null && mItemLights.Length > 0)
                {
                    item.SetItemLight(mItemLights[Mathf.Min(i / mRoots.Length, mItemLights.Length - 1)]);
                }
            }
            for (int i = mHeroIds.Count; i < mItems.Count; i++)
            {
                mItems[i].gameObject.SetActive(false);
            }
        }
    }
}
