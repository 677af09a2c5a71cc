/*
 * Builds NGUI atlases at runtime from textures and keeps each one by name in mAtlasPool. For a
 * battle, InitBattleViewAtlas runs Imp_InitBattleViewAtlas in two passes: in asset bundle mode, a
 * collect pass asks for the bundles of both teams' hero heads, the player's skill icons and other
 * head icons, recording any not yet cached in allLoadAB. Each load callback marks its entry done
 * and calls checkStart, which runs the load pass once nothing waits; that pass gathers textures,
 * packs them into the battle atlas, and then DynamicAtlasCallback gets true. Without bundle mode,
 * checkStart runs the load pass at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using cybeZo;
using AbMgr;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Char;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.UIDataManager;

namespace selneRo.Project.UIScript
{
    public class DynamicAtlas : TSingleton<DynamicAtlas>, IDisposable
    {
        /// <summary>
        /// attachGo owns the atlas component, so destroying it removes the atlas too.
        /// </summary>
        public struct AtlasParam
        {
            public GameObject attachGo;
            public UIAtlas atlas;
        }

        public UnityAction<bool> DynamicAtlasCallback;

        public static DynamicAtlas Instance
        {
            get { return GetInstance(); }
        }

        /// <summary>
        /// Bundle names still awaited by the collect pass; checkStart holds the load pass back
        /// while any of them is in Wait.
        /// </summary>
        List<LoadAB_t> allLoadAB = new List<LoadAB_t>();
        /// <summary>
        /// Textures gathered in the load pass, emptied once they are packed.
        /// </summary>
        List<Texture2D> allTexs = new List<Texture2D>();

        Dictionary<string, DynamicAtlas.AtlasParam> mAtlasPool = new Dictionary<string, DynamicAtlas.AtlasParam>();

        public void InitBattleViewAtlas()
        {
            AbMgr.AbResMgr.CacheLoadingDic_ResetCount();
            // Clearing both lists keeps entries from an earlier battle from holding up checkStart
            // or landing in the new atlas.
            allLoadAB.Clear();
            allTexs.Clear();
            if (FS.IS_AB)
            {
                Imp_InitBattleViewAtlas(true);
            }
            checkStart();
        }

        LoadAB_t findLoadAb(string name)
        {
            for (int i = 0; i < allLoadAB.Count;i++ )
            {
                if (allLoadAB[i].name == name)
                {
                    return allLoadAB[i];
                }
            }
            return null;
        }
        void addLoadAB(string name)
        {
            // Duplicates are skipped, so each bundle is waited for once however many heroes share
            // it.
            LoadAB_t obj = findLoadAb(name);
            if (obj != null)
            {
                return;
            }
            obj = new LoadAB_t();
            obj.name = name;
            allLoadAB.Add(obj);
        }

        void checkAddCacheAB(string name)
        {
            // A null result is taken as not loaded yet: the name is recorded, and its completion
            // comes through OnNotifyLoadHeroComplete.
            UnityEngine.AssetBundle ab = AbMgr.AbResMgr.Instance().LoadCacheAb(name, OnNotifyLoadHeroComplete);
            if (ab == null)
            {
                addLoadAB(name);
            }
        }

        void OnNotifyLoadHeroComplete(string strPath)
        {
            // The path must match a recorded name to mark it OK; an unknown path still reruns
            // checkStart.
            LoadAB_t obj = findLoadAb(strPath);
            if (obj != null)
            {
                obj.state = LoadAB_t.State.OK;
            }
            checkStart();
        }

        void checkStart()
        {
            // Each completion calls this, so the last outstanding bundle is what triggers the load
            // pass; with no entries it runs straight away.
            for (int i = 0; i < allLoadAB.Count;i++ )
            {
                if (allLoadAB[i].state == LoadAB_t.State.Wait)
                {
                    return;
                }
            }
            Imp_InitBattleViewAtlas(false);
            if(DynamicAtlasCallback != null)
            {
                DynamicAtlasCallback(true);
            }
        }

        #region 战斗资源加载

        /// <summary>
        /// 进入战斗页面图集资源加载
        /// </summary>
        public void Imp_InitBattleViewAtlas(bool bCollect)
        {
            try
            {
                // 获取战斗双方英雄信息
                CombatTeamInfo matchedTeam;
                int index = TSingleton<LevelInfoManager>.GetInstance().EnmyTeamID;
                // Player team first, then the enemy team.
                int[] teamIndexs = { TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID, index };
                //加载英雄头像
                for(int index_i = 0; index_i < 2; index_i++)
                {
                    TSingleton<CombatDataRemoteManager>.GetInstance().GetTeamInfo(teamIndexs[index_i], out matchedTeam);
                    if (matchedTeam == null)
                        continue;
                    for (int k = 0; k < matchedTeam.teamCharList.Count; k++)
                    {
                        CharHeroData heroData = matchedTeam.teamCharList[k].combatHero;
                        if (heroData == null)
                            continue;
                        // The current user's hero goes into selectedheroList[0], which picks the
                        // skill icon bundle below.
                        if (matchedTeam.teamCharList[k].charId == TSingleton<UserData>.GetInstance().charId)
                        {
                            TSingleton<UserData>.GetInstance().selectedheroList[0] = heroData.hero_id;
                        }
                        if (bCollect)
                        {
                            checkAddCacheAB(HeroPictureManager.GetHeroSkinIconAB(heroData.heroSkin_id));
                        }
                        else
                        {
                            // Heads arrive through a callback; only textures added before the
                            // packing step below reach the atlas.
                            HeroPictureManager.Instance.GetHeroSkinHead_Sync(heroData.heroSkin_id, delegate(Texture2D tex)
                            {
                                if (tex != null)
                                {
                                    allTexs.Add(tex);
                                }
                            });
                        }
                    }
                }

                int selectedHeroId = TSingleton<UserData>.GetInstance().selectedheroList[0];
                string heroSkillHeadIconAB = selectedHeroId == 0 ? null : HeroPictureManager.GetHeroSkillIconAB(selectedHeroId);
                string[] iconsAB = { heroSkillHeadIconAB, HeroPictureManager.OtherHeadIconsAB };
                //加载英雄技能头像
                for (int i = (selectedHeroId == 0 ? 1 : 0); i < 2; i++)
                {
                    if (bCollect)
                    {
                        checkAddCacheAB(iconsAB[i]);
                    }
                    else
                    {
                        _LoadPathTexture2D(iconsAB[i], allTexs);
                    }
                }

                // Only the load pass packs, and only when it found textures; clearing afterward
                // leaves the list ready for the next battle.
                if (!bCollect && allTexs.Count > 0)
                {
                    CreateOrUpdateAtlas(UIPrefabManager.UIDefine["BattleDynamicAtlas"], allTexs.ToArray());
                    allTexs.Clear();
                }
            }
            catch (System.Exception ex)
            {
                // Any exception is logged here and not rethrown, so checkStart still passes true
                // to DynamicAtlasCallback.
                Debug.LogError(UIHelper.getString(230) + ex);
            }
        }

        private void _LoadPathTexture2D(string path, List<Texture2D> allTexs)
        {
            UnityEngine.Object[] heroIcons = null;
            if (FS.IS_AB)
            {
                // If the cached lookup gives null, no textures come from this path.
                UnityEngine.AssetBundle ab = AbMgr.AbResMgr.Instance().LoadCacheAb(path, (cybeZo.NotifyHandlerString)null);
                if (ab != null)
                {
                    heroIcons = ab.LoadAll(typeof(Texture2D));
                }
            }
            else
            {
                // Example: path "a/b" becomes file "a_b.unity3d"; when that bundle can't be
                // loaded, the textures come from FS.LoadAll instead.
                string fileName = path.Replace('/', '_') + ".unity3d";
                CAssetBundleInfo assetBundleInfo = Singleton<CAssetManager>.instance.LoadAssetBundle(fileName);
                if (assetBundleInfo != null && assetBundleInfo.m_assetBundle != null)
                {
                    heroIcons = assetBundleInfo.m_assetBundle.LoadAll();
                    // Unloading with false frees the bundle but keeps the objects already loaded
                    // from it.
                    assetBundleInfo.UnloadAssetBundle(false);
                }
                else
                {
                    heroIcons = FS.LoadAll(path, typeof(Texture2D));
                }
            }
            if (heroIcons != null)
            {
                for (int i = 0, max = heroIcons.Length; i < max; ++i)
                {
                    allTexs.Add(heroIcons[i] as Texture2D);
                }
            }
        }

        #endregion

        /// <summary>
        /// 根据贴图创建或更新图集
        /// </summary>
        /// <param name="atlasName">图集名称</param>
        /// <param name="texs">贴图数组</param>
        public bool CreateOrUpdateAtlas(string atlasName, Texture2D[] texs)
        {
            if (texs == null)
                return false;

            UIAtlas atlas = null;
            if (mAtlasPool.ContainsKey(atlasName))
            {
                atlas = mAtlasPool[atlasName].atlas;
            }
            // UIAtlasMakerRuntime settings are static, so each call sets all of them before
            // packing; a new atlas packs without premultiplied alpha, while an existing one keeps
            // its own setting.
            UIAtlasMakerRuntime.atlasTrimming = false;
            UIAtlasMakerRuntime.atlasPMA = (atlas != null && atlas.premultipliedAlpha);
            UIAtlasMakerRuntime.unityPacking = false;
            UIAtlasMakerRuntime.atlasPadding = 0;
            UIAtlasMakerRuntime.allow4096 = true;
            UIAtlasMakerRuntime.UITexturePacker.forceSquareAtlas = false;

            if (null == atlas)
            {
                GameObject attachGo = new GameObject(atlasName);
                atlas = attachGo.AddComponent<UIAtlas>();

                DynamicAtlas.AtlasParam param = new DynamicAtlas.AtlasParam
                {
                    attachGo = attachGo,
                    atlas = atlas,
                };
                // New atlases get a GameObject named after the atlas and join the pool; later
                // calls with the same name update that atlas.
                mAtlasPool[atlasName] = param;
            }
            UIAtlasMakerRuntime.AddOrUpdate(atlas, texs);
            return true;
        }

        /// <summary>
        /// Clone并创建或更新图集
        /// </summary>
        public bool CloneAtlas(string atlasName, UIAtlas srcAtlas, List<string> spriteList)
        {
            if (null == srcAtlas || null == spriteList || spriteList.Count == 0)
                return false;

            UIAtlas atlas = null;
            if (mAtlasPool.ContainsKey(atlasName))
            {
                atlas = mAtlasPool[atlasName].atlas;
            }

            UIAtlasMakerRuntime.atlasTrimming = false;
            UIAtlasMakerRuntime.atlasPMA = (atlas != null && atlas.premultipliedAlpha);
            UIAtlasMakerRuntime.unityPacking = false;
            UIAtlasMakerRuntime.atlasPadding = 0;
            UIAtlasMakerRuntime.allow4096 = true;
            UIAtlasMakerRuntime.UITexturePacker.forceSquareAtlas = false;

            if (null == atlas)
            {
                GameObject attachGo = new GameObject(atlasName);
                atlas = attachGo.AddComponent<UIAtlas>();

                DynamicAtlas.AtlasParam param = new DynamicAtlas.AtlasParam
                {
                    attachGo = attachGo,
                    atlas = atlas,
                };
                mAtlasPool[atlasName] = param;
            }
            // Same pooling as CreateOrUpdateAtlas, but the sprites named in spriteList are taken
            // from srcAtlas instead of from loose textures.
            UIAtlasMakerRuntime.CloneAtlas(atlas, srcAtlas, spriteList);
            return true;
        }

        /// <summary>
        /// 根据图集名称获取动态创建的图集
        /// </summary>
        public UIAtlas GetAtlas(string atlasName)
        {
            if (mAtlasPool.ContainsKey(atlasName))
                return mAtlasPool[atlasName].atlas;
            return null;
        }

        public void ClearAtlas(string atlasName)
        {
            if (mAtlasPool.ContainsKey(atlasName))
            {
                // Destroy removes the GameObject at the end of the frame, while the pool entry
                // goes at once, so GetAtlas returns null right away.
                UnityEngine.Object.Destroy(mAtlasPool[atlasName].attachGo);
                mAtlasPool.Remove(atlasName);
            }
        }

        public void ClearAllAtlas()
        {
            foreach (DynamicAtlas.AtlasParam param in mAtlasPool.Values)
            {
                UnityEngine.Object.Destroy(param.attachGo);
            }

            mAtlasPool.Clear();
        }

        public void Dispose()
        {
            // Only the callback is dropped; pooled atlases stay until ClearAllAtlas.
            DynamicAtlasCallback = null;
        }
    }
}
