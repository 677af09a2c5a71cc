/*
 * Keeps, per battle kind, the server's map id, each hero's saved build, the default builds and the
 * win rankings; only the three server answers registered in the constructor fill them.
 * ReqPrepareBattleEquitmentList leads to _OnEquipList, which rebuilds every kind from scratch,
 * picks the first kind if none is chosen yet and then tells the UI.
 * ReqSettingPrepareBattleEquitmentList leads to _OnSetEquip, which stores the build only once the
 * server accepts it, and RequestPrepareBattleRankList leads to _OnRankList. The getters read
 * m_kinds and fall back from a hero's saved build to its default, then to null. m_keys mirrors
 * m_kinds in order of first sight; only _Kind adds to the two, and only the list answer and
 * Dispose clear them.
 */
using System;
using System.Collections.Generic;
using LitJson;
using cybeZo;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.RemoteScript;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// The battle builds before a game: per battle kind, the map the server plays it on, each
    /// hero's saved build and the default build, and the ranking of the builds that win most. The
    /// server gives them on request; saving a build is sent and takes effect on its answer.
    /// </summary>
    public class PrepareBattleManager : TSingleton<PrepareBattleManager>, IDisposable
    {
        /// <summary>
        /// The ranking for one kind and hero.
        /// </summary>
        public class PrepareBattleRankData
        {
            /// <summary>
            /// Filled in the order of the answer's ranks array; nothing here sorts it by Rank.
            /// </summary>
            public List<PrepareBattleRankItemInfo> PrepareBattleRankItemInfos = new List<PrepareBattleRankItemInfo>();
        }

        /// <summary>
        /// Everything known for one battle kind. The three dictionaries are keyed by hero id, which
        /// UpdateRecommendEquipment takes from the hero's RoleID.
        /// </summary>
        private class KindData
        {
            /// <summary>
            /// Stays 0 until _OnEquipList sets it, so a kind created only by a rank answer keeps 0.
            /// </summary>
            public int MapId;
            /// <summary>
            /// Player-saved builds: refilled on each list answer and replaced per hero by an
            /// accepted save.
            /// </summary>
            public Dictionary<int, PrepareBattleRecommendEquipment> Builds = new Dictionary<int, PrepareBattleRecommendEquipment>();
            /// <summary>
            /// Read only when Builds has no entry for the hero.
            /// </summary>
            public Dictionary<int, PrepareBattleRecommendEquipment> Defaults = new Dictionary<int, PrepareBattleRecommendEquipment>();
            /// <summary>
            /// Only _OnRankList fills this, and the clear in _OnEquipList drops these rankings
            /// along with their kind.
            /// </summary>
            public Dictionary<int, PrepareBattleRankData> Ranks = new Dictionary<int, PrepareBattleRankData>();
        }

        /// <summary>
        /// The kind the player has chosen, which UpdateRecommendEquipment reads. A list answer sets
        /// it to m_keys[0] only while it is still None.
        /// </summary>
        public PrepareBattleRecomendType PrepareBattleRecomendType = PrepareBattleRecomendType.None;

        /// <summary>
        /// GetKeyList returns this same list object, so callers see later refreshes. A caller that
        /// changes it breaks its match with m_kinds.
        /// </summary>
        private List<PrepareBattleRecomendType> m_keys = new List<PrepareBattleRecomendType>();
        private Dictionary<PrepareBattleRecomendType, KindData> m_kinds = new Dictionary<PrepareBattleRecomendType, KindData>();

        /// <summary>
        /// The handlers stay registered until Dispose, which passes the same methods to
        /// UnregisterHandler.
        /// </summary>
        public PrepareBattleManager()
        {
            RemoteManager remote = TSingleton<RemoteManager>.GetInstance();
            remote.RegisterHandler((int)RemoteManager.MessageId.RSP_PREPARE_EQUIP_LIST, _OnEquipList);
            remote.RegisterHandler((int)RemoteManager.MessageId.RSP_SET_PREPARE_EQUIP, _OnSetEquip);
            remote.RegisterHandler((int)RemoteManager.MessageId.RSP_PREPARE_RANK_LIST, _OnRankList);
        }

        /// <summary>
        /// The battle kinds the server offers builds for, in its order.
        /// </summary>
        public List<PrepareBattleRecomendType> GetKeyList()
        {
            return m_keys;
        }

        /// <summary>
        /// 0 stands for a kind not yet known, for example before the first list answer.
        /// RequestPrepareBattleRankList then sends mapId 0.
        /// </summary>
        public int GetSerMapIdByMapType(PrepareBattleRecomendType type)
        {
            KindData kind;
            return m_kinds.TryGetValue(type, out kind) ? kind.MapId : 0;
        }

        /// <summary>
        /// Example: hero 12 with no saved build but a default build gets the default; with neither
        /// it gets null.
        /// </summary>
        public PrepareBattleRecommendEquipment GetBattleRecommendEquipmentByTypeAndHeroId(PrepareBattleRecomendType type, int heroId)
        {
            KindData kind;
            PrepareBattleRecommendEquipment build;
            if (m_kinds.TryGetValue(type, out kind) && kind.Builds.TryGetValue(heroId, out build))
            {
                return build;
            }
            return GetDefaultBattleRecommendEquipmentByTypeAndHeroId(type, heroId);
        }

        public PrepareBattleRecommendEquipment GetDefaultBattleRecommendEquipmentByTypeAndHeroId(PrepareBattleRecomendType type, int heroId)
        {
            KindData kind;
            PrepareBattleRecommendEquipment build;
            if (m_kinds.TryGetValue(type, out kind) && kind.Defaults.TryGetValue(heroId, out build))
            {
                return build;
            }
            return null;
        }

        /// <summary>
        /// Null until a rank answer for this kind and hero has arrived.
        /// </summary>
        public PrepareBattleRankData GetRankDataByTypeAndId(PrepareBattleRecomendType type, int heroId)
        {
            KindData kind;
            PrepareBattleRankData data;
            if (m_kinds.TryGetValue(type, out kind) && kind.Ranks.TryGetValue(heroId, out data))
            {
                return data;
            }
            return null;
        }

        public void ReqPrepareBattleEquitmentList()
        {
            // Local state does not change here; the answer arrives later in _OnEquipList.
            TSingleton<RemoteManager>.GetInstance().SendMessage((int)RemoteManager.MessageId.REQ_PREPARE_EQUIP_LIST, null);
        }

        /// <summary>
        /// The local build is not stored here. It is stored only when _OnSetEquip gets result 0, so
        /// until then the getters return the old build. build must not be null, because its HeroId
        /// is read at once.
        /// </summary>
        public void ReqSettingPrepareBattleEquitmentList(int mapId, PrepareBattleRecommendEquipment build)
        {
            JsonData req = new JsonData();
            req["mapId"] = mapId;
            req["heroId"] = build.HeroId;
            req["items"] = _Items(build.BagItems);
            TSingleton<RemoteManager>.GetInstance().SendMessage((int)RemoteManager.MessageId.REQ_SET_PREPARE_EQUIP, req);
        }

        /// <summary>
        /// Asks for the ranking of a kind's builds for a hero; bShow is sent so the answer can say
        /// whether the list is to be shown.
        /// </summary>
        public void RequestPrepareBattleRankList(bool bShow, PrepareBattleRecomendType type, int heroId)
        {
            JsonData req = new JsonData();
            req["show"] = bShow;
            req["type"] = (int)type;
            req["mapId"] = GetSerMapIdByMapType(type);
            req["heroId"] = heroId;
            TSingleton<RemoteManager>.GetInstance().SendMessage((int)RemoteManager.MessageId.REQ_PREPARE_RANK_LIST, req);
        }

        /// <summary>
        /// Turns the array into JSON text and parses it back, which gives a JsonData array node
        /// that can sit in the request.
        /// </summary>
        private static JsonData _Items(int[] items)
        {
            return JsonMapper.ToObject(JsonMapper.ToJson(items));
        }

        /// <summary>
        /// Always returns six slots. A shorter list leaves the rest at 0 and a longer one is cut
        /// off: [3,7] gives {3,7,0,0,0,0}. UpdateRecommendEquipment later drops the zeros.
        /// </summary>
        private static int[] _ReadItems(JsonData list)
        {
            int[] items = new int[6];
            for (int i = 0; i < list.Count && i < items.Length; ++i)
            {
                items[i] = (int)list[i];
            }
            return items;
        }

        /// <summary>
        /// Gets the kind or creates it. A kind is added to m_keys only when it is created, so each
        /// kind appears there once, in order of first sight.
        /// </summary>
        private KindData _Kind(PrepareBattleRecomendType type)
        {
            KindData kind;
            if (!m_kinds.TryGetValue(type, out kind))
            {
                kind = new KindData();
                m_kinds.Add(type, kind);
                m_keys.Add(type);
            }
            return kind;
        }

        /// <summary>
        /// Searches by map id one kind at a time. If two kinds share a map, the one the dictionary
        /// enumerates first wins; an unknown map gives null.
        /// </summary>
        private KindData _KindByMap(int mapId)
        {
            foreach (KindData kind in m_kinds.Values)
            {
                if (kind.MapId == mapId)
                {
                    return kind;
                }
            }
            return null;
        }

        /// <summary>
        /// {kinds:[{type, mapId, builds:[{heroId, items}], defaults:[{heroId, items}]}]}.
        /// </summary>
        private void _OnEquipList(JsonData data)
        {
            // This is a full replace: kinds missing from the answer disappear, and their stored
            // rankings go with them.
            m_kinds.Clear();
            m_keys.Clear();
            JsonData kinds = data["kinds"];
            for (int i = 0; i < kinds.Count; ++i)
            {
                // If the answer repeats a type, _Kind returns the same kind. The later entry then
                // overwrites MapId, and the hero builds of both entries are merged.
                KindData kind = _Kind((PrepareBattleRecomendType)(int)kinds[i]["type"]);
                kind.MapId = (int)kinds[i]["mapId"];
                _ReadBuilds(kinds[i]["builds"], kind.Builds);
                _ReadBuilds(kinds[i]["defaults"], kind.Defaults);
            }
            // The player's choice survives refreshes, even when that kind is no longer listed;
            // only None is replaced by the first key.
            if (PrepareBattleRecomendType == PrepareBattleRecomendType.None && m_keys.Count > 0)
            {
                PrepareBattleRecomendType = m_keys[0];
            }
            // The UI is told only after all state has been rebuilt. UpdateRecommendEquipment runs
            // last so that it reads the new builds.
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EventId_UpdatePrepareBattleItems, null);
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.ResetEquipmentInBag, null);
            UpdateRecommendEquipment();
        }

        /// <summary>
        /// In a battle, the build of the player's hero (of the kind chosen) is the equipment recommended beside the
        /// battle shop's button, which shows those not yet bought: told when the battle shop's opening asks for the
        /// builds again and when the hero's bag changes.
        /// </summary>
        public void UpdateRecommendEquipment()
        {
            // With no active hero, build stays null and no event is raised.
            DynamicCharactor hero = BvEventProcess.Instance.CurActiveHero;
            PrepareBattleRecommendEquipment build = hero == null ? null : GetBattleRecommendEquipmentByTypeAndHeroId(PrepareBattleRecomendType, hero.staticData.RoleID);
            if (build != null)
            {
                // Sends a copy of the items that leaves out empty slots (0 or below):
                // {3,7,0,0,0,0} goes out as [3,7]. When there is neither a saved nor a default
                // build, nothing is raised, so listeners keep the previous list.
                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.Event_UpdateRecommendEquipment, new List<int>(build.BagItems).FindAll(item => item > 0));
            }
        }

        /// <summary>
        /// Adds into the given dictionary instead of replacing it, so the caller's clear is what
        /// removes old heroes. A later entry for the same hero overwrites an earlier one.
        /// </summary>
        private static void _ReadBuilds(JsonData list, Dictionary<int, PrepareBattleRecommendEquipment> builds)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                PrepareBattleRecommendEquipment build = new PrepareBattleRecommendEquipment();
                build.HeroId = (int)list[i]["heroId"];
                build.BagItems = _ReadItems(list[i]["items"]);
                builds[build.HeroId] = build;
            }
        }

        /// <summary>
        /// {result, mapId, heroId, items}; result 0 keeps the build, any other is shown as an
        /// error.
        /// </summary>
        private void _OnSetEquip(JsonData data)
        {
            // A non-zero result leaves the stored build unchanged and raises no success event.
            int result = (int)data["result"];
            if (result != 0)
            {
                TSingleton<UILogicManager>.GetInstance().ShowErrorMessage(result);
                return;
            }
            // The answer carries no kind, so the kind is found by map id. If no kind has that map,
            // the build is dropped, but the success event is still raised.
            KindData kind = _KindByMap((int)data["mapId"]);
            if (kind != null)
            {
                PrepareBattleRecommendEquipment build = new PrepareBattleRecommendEquipment();
                build.HeroId = (int)data["heroId"];
                build.BagItems = _ReadItems(data["items"]);
                kind.Builds[build.HeroId] = build;
            }
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.ModifBatterEquipmentSucc, null);
        }

        /// <summary>
        /// {show, type, heroId, ranks:[{rank, items, winCount}]}.
        /// </summary>
        private void _OnRankList(JsonData data)
        {
            // _Kind may create a kind that is known only through rankings. That kind then appears
            // in GetKeyList with MapId 0.
            KindData kind = _Kind((PrepareBattleRecomendType)(int)data["type"]);
            PrepareBattleRankData rank = new PrepareBattleRankData();
            JsonData ranks = data["ranks"];
            for (int i = 0; i < ranks.Count; ++i)
            {
                PrepareBattleRankItemInfo info = new PrepareBattleRankItemInfo();
                info.Rank = (int)ranks[i]["rank"];
                info.BagItems = _ReadItems(ranks[i]["items"]);
                info.WinCount = (int)ranks[i]["winCount"];
                rank.PrepareBattleRankItemInfos.Add(info);
            }
            // Replaces any earlier ranking for this hero. An empty ranks array stores an empty
            // list, not null.
            kind.Ranks[(int)data["heroId"]] = rank;
            // show carries back the request's bShow, so a request with bShow false stores the data
            // without opening the list.
            if ((bool)data["show"])
            {
                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.GetBattleRankList, null);
            }
        }

        /// <summary>
        /// Unregisters the constructor's handlers and drops all data. PrepareBattleRecomendType
        /// keeps its value.
        /// </summary>
        public void Dispose()
        {
            RemoteManager remote = TSingleton<RemoteManager>.GetInstance();
            remote.UnregisterHandler((int)RemoteManager.MessageId.RSP_PREPARE_EQUIP_LIST, _OnEquipList);
            remote.UnregisterHandler((int)RemoteManager.MessageId.RSP_SET_PREPARE_EQUIP, _OnSetEquip);
            remote.UnregisterHandler((int)RemoteManager.MessageId.RSP_PREPARE_RANK_LIST, _OnRankList);
            m_kinds.Clear();
            m_keys.Clear();
        }
    }
}
