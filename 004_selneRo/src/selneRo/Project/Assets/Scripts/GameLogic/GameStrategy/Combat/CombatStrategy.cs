using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using cybeZo;
using selneRo.GameLogic.Others;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager.CombatReporter;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.OB;
using selneRo;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor;
using cybeZo.Generic.DataComponet;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Item;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Generic.Assets.Scripts.GameLogic.Buff.Action;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.ActionFSM;
using selneRo.Project.Assets.Scripts.AIObject;

namespace selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat
{
    /// <summary>
    /// The battle's side of the client: its event processor turns the player's actions (use an
    /// item, buy or sell in the battle shop, use a skill) into requests to the combat server, and
    /// the combat server's notices, registered while a level runs, update the units, teams, bags
    /// and votes and raise the level events. A recording keeps these notices; a replay feeds them
    /// back in the same order.
    /// </summary>
    public class CombatStrategy : TSingleton<CombatStrategy>, System.IDisposable
    {
        /// <summary>
        /// Combat request ids, in the order the requests were added.
        /// </summary>
        public enum CombatMsg
        {
            UseSkill = 3001,
            CancelSkill = 3002,
            LevelSkill = 3003,
            UseSummonerEffect = 3004,
            UseItem = 3005,
            BuyShopItem = 3006,
            SellShopItem = 3007,
            GetAttribute = 3008,
            ProposeCapitulate = 3009,
            CapitulateVote = 3010,
            GetFreeEquip = 3011,
            ChangeFreeEquip = 3012,
            QuitCombat = 3013,
            // A quick-chat word (EVENT_SEND_TALK) and a minimap ping (On_Game_Log_SendConfirmPos) to the team.
            Talk = 3015,
            MapWarn = 3016,
        }

        /// <summary>
        /// Notices the combat server sends during a battle.
        /// </summary>
        public enum CombatNotify
        {
            BattleInit = 3101,
            BattleStart = 3102,
            BattleTime = 3103,
            ActorSpawn = 3104,
            ActorDead = 3105,
            ActorRelive = 3106,
            ActorData = 3107,
            ActorTarget = 3108,
            BagSlot = 3109,
            SkillCD = 3110,
            CapitulatePropose = 3111,
            CapitulateVote = 3112,
            BattleEnd = 3113,
            ActorAttribute = 3114,
            ActorBuff = 3115,
            ItemCD = 3116,
            GameState = 3117,
        }

        /// <summary>
        /// Checks the player's battle actions against the rules the client knows and sends them.
        /// </summary>
        public class CombatEventProcesser
        {
            /// <summary>
            /// Uses what a bag slot holds: bag 1 the hero's own skill item, 2 an equipment slot, 5 a
            /// ward placed at (x, y).
            /// </summary>
            public bool RequestUseItem(DynamicCharactor hero, int bagType, int slot, int x = 0, int y = 0)
            {
                if (!CharactorHelper.IsValid(hero) || !hero.Alive.Value)
                    return false;
                Func<Vector3, Vector3> notInWall = TSingleton<CombatStrategy>.GetInstance().getPosNotInFogWallFunc;
                if (bagType == WARD_BAG && notInWall != null)
                {
                    // The ward's spot (world x/z in hundredths) is moved out of a fog wall first.
                    Vector3 pos = notInWall(new Vector3(x / 100f, 0f, y / 100f));
                    x = (int)(pos.x * 100);
                    y = (int)(pos.z * 100);
                }
                JsonData body = Body(hero);
                body["bag"] = bagType;
                body["slot"] = slot;
                body["x"] = x;
                body["y"] = y;
                return Send(CombatMsg.UseItem, body) || UseItem(hero, bagType, slot);
            }

            /// <summary>
            /// The hero uses what the bag slot holds (offline at once, online when the combat server relays the
            /// request): its use skill's effects take hold on him and its cooldown starts, and a ward placed and an item
            /// that is not equipment are used up one at a time. False when the item can't be used now.
            /// </summary>
            public bool UseItem(DynamicCharactor hero, int bagType, int slot)
            {
                if (CanUseItemSkill(hero, bagType, slot) != PropUseSkillHelper.UseSkillCheck.Succ || !hero.Alive.Value)
                    return false;
                BattleBagType type = PropUseSkillHelper.BagOf(bagType);
                selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.PlayerBagSlot item = TSingleton<BattlePlayerBagManager>.GetInstance().GetPlayerBag(hero.InstanceID, type).getSlot(slot);
                BattleProp prop = item.PropItem;
                evvaRa.Skill.SkillLevel level = TSingleton<SkillDataManager>.GetInstance().GetSkillLevelModel(prop.UseSkillID, 1);
                int cd = level != null ? level.CDTime : 0;
                UseHeroSkillHelper.AffectSelf(hero, level);
                PropUseSkillHelper.StartCD(hero.InstanceID, prop.ID, cd / 1000f);
                JsonData notice = Body(hero);
                notice["slot"] = slot;
                notice["cd"] = cd;
                TSingleton<CombatStrategy>.GetInstance().Handle(CombatNotify.ItemCD, notice);
                if (bagType == WARD_BAG || prop.ClassType != selneRo.Project.Assets.Scripts.Prop.GameProp.PropClassType.Equipment)
                    _SetSlot(hero, type, slot, prop.ID, item.ItemCount - 1);
                return true;
            }

            // The battle shop: item use checks, buying and selling.
            public PropUseSkillHelper.UseSkillCheck CanUseItemSkill(DynamicCharactor hero, int bagType, int slot)
            {
                return PropUseSkillHelper.CanUseEquipSKill(hero, bagType, slot);
            }

            /// <summary>
            /// Whether the hero may buy the item now (see BattleShopManager.CheckBuy).
            /// </summary>
            public bool CheckBuyBattleShopItem(DynamicCharactor hero, int itemID)
            {
                return TSingleton<BattleShopManager>.GetInstance().CheckBuy(hero, itemID) == BattleShopManager.BuyResult.OK;
            }

            /// <summary>
            /// A buy the hero may make goes to the combat server; one refused for too little gold or a full bag is
            /// told in the battle's tips (BattleTipsType.BattleResult 1 and 2).
            /// </summary>
            public bool RequestBuyBattleShopItem(DynamicCharactor hero, int itemID)
            {
                BattleShopManager.BuyResult check = TSingleton<BattleShopManager>.GetInstance().CheckBuy(hero, itemID);
                if (check == BattleShopManager.BuyResult.NoMoney || check == BattleShopManager.BuyResult.BagFull)
                {
                    BattleTipsParam tips = new BattleTipsParam();
                    tips.type = BattleTipsType.BattleResult;
                    tips.content = check == BattleShopManager.BuyResult.NoMoney ? 1 : 2;
                    TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EUILogicEvent_Battle_Tips, tips);
                }
                if (check != BattleShopManager.BuyResult.OK)
                    return false;
                JsonData body = Body(hero);
                body["item"] = itemID;
                return Send(CombatMsg.BuyShopItem, body) || BuyBattleShopItem(hero, itemID);
            }

            /// <summary>
            /// The hero buys the item (offline at once, online when the combat server relays the request): its gold
            /// price leaves his battle gold and the item goes in the first free slot of his equipment bag.
            /// </summary>
            public bool BuyBattleShopItem(DynamicCharactor hero, int itemID)
            {
                if (!CheckBuyBattleShopItem(hero, itemID))
                    return false;
                ShopItemData data = BattleShopManager.FindItem(itemID);
                selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.PlayerBag bag = TSingleton<BattlePlayerBagManager>.GetInstance().GetPlayerBag(hero.InstanceID, BattleBagType.HeroBattleBag);
                int slot = 0;
                while (bag.getSlot(slot).PropItem != null && bag.getSlot(slot).ItemCount > 0)
                    ++slot;
                DynamicCharactor.AddData(hero, evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_BATTLE_MONEY, -System.Math.Max(0, data.BuyGoldPrice));
                _SetSlot(hero, BattleBagType.HeroBattleBag, slot, itemID, 1);
                return true;
            }

            public bool RequestSellBattleShopItem(DynamicCharactor hero, int slot)
            {
                if (!CharactorHelper.IsValid(hero))
                    return false;
                JsonData body = Body(hero);
                body["slot"] = slot;
                return Send(CombatMsg.SellShopItem, body) || SellBattleShopItem(hero, slot);
            }

            /// <summary>
            /// The hero sells what the equipment bag's slot holds (offline at once, online when the combat server
            /// relays the request): the slot empties and he gets its sell price for each, or its buy price within 10 s
            /// of buying it (as the sale button shows).
            /// </summary>
            public bool SellBattleShopItem(DynamicCharactor hero, int slot)
            {
                if (!CharactorHelper.IsValid(hero))
                    return false;
                selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.PlayerBag bag = TSingleton<BattlePlayerBagManager>.GetInstance().GetPlayerBag(hero.InstanceID, BattleBagType.HeroBattleBag);
                if (slot < 0 || slot >= bag.Count() || bag.getSlot(slot).PropItem == null || bag.getSlot(slot).ItemCount <= 0)
                    return false;
                selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.PlayerBagSlot item = bag.getSlot(slot);
                ShopItemData data = BattleShopManager.FindItem(item.PropItem.ID);
                if (data != null)
                    DynamicCharactor.AddData(hero, evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_BATTLE_MONEY, item.ItemCount * (Time.time - item.BuyTime <= 10f ? data.BuyGoldPrice : data.SellGoldPrice));
                _SetSlot(hero, BattleBagType.HeroBattleBag, slot, 0, 0);
                return true;
            }

            /// <summary>A bag slot changes as the combat server's bag notice changes it.</summary>
            private static void _SetSlot(DynamicCharactor hero, BattleBagType bag, int slot, int propID, int count)
            {
                JsonData notice = Body(hero);
                notice["bag"] = (int)bag;
                notice["slot"] = slot;
                notice["prop"] = propID;
                notice["count"] = count;
                TSingleton<CombatStrategy>.GetInstance().Handle(CombatNotify.BagSlot, notice);
            }
        }

        public CombatEventProcesser EventProcesser = new CombatEventProcesser();

        private const int WARD_BAG = 5;

        /// <summary>
        /// Set by the fog of war while a level shows it: gives the nearest spot out of a fog wall.
        /// </summary>
        public Func<Vector3, Vector3> getPosNotInFogWallFunc;

        /// <summary>
        /// Requests of the battle carry the acting unit's instance id.
        /// </summary>
        public static JsonData Body(DynamicCharactor actor)
        {
            JsonData body = new JsonData();
            body["actor"] = actor != null ? actor.InstanceID : 0;
            return body;
        }

        /// <summary>
        /// Sends a request over the combat connection; false when there is none (offline, or the
        /// connection is lost).
        /// </summary>
        public static bool Send(CombatMsg msg, JsonData body)
        {
            return TSingleton<RemoteManager>.GetInstance().SendMessage(SocketManagerType.SOCKET_COMBAT, (int)msg, body);
        }

        /// <summary>
        /// A bag slot changed: the server's bag notice goes to the battle bags.
        /// </summary>
        private void _OnBagSlot(int instanceID, int bagType, int slot, int propID, int count)
        {
            TSingleton<BattlePlayerBagManager>.GetInstance().OnBagSlotChanged(instanceID, (BattleBagType)bagType, slot, propID, count);
            if (BvEventProcess.Instance.CurActiveHero != null && BvEventProcess.Instance.CurActiveHero.InstanceID == instanceID)
                TSingleton<selneRo.Project.UIScript.PrepareBattleManager>.GetInstance().UpdateRecommendEquipment();
        }

        private bool m_bListening = false;

        /// <summary>
        /// The notices of the players' requests that the combat server relays to all of a battle's players: a unit's
        /// action (move, stop, attack) and a skill's use (the request echoed).
        /// </summary>
        private const CombatNotify ActionNotify = (CombatNotify)RemoteManager.MessageId.NOTIFY_COMBAT_ACTION;
        private const CombatNotify SkillNotify = (CombatNotify)CombatMsg.UseSkill;

        /// <summary>
        /// The other requests the combat server relays as they are: a skill's level-up, a summoner effect, an item's
        /// use, a buy and a sale in the battle shop.
        /// </summary>
        private const CombatNotify LevelSkillNotify = (CombatNotify)CombatMsg.LevelSkill;
        private const CombatNotify SummonerNotify = (CombatNotify)CombatMsg.UseSummonerEffect;
        private const CombatNotify UseItemNotify = (CombatNotify)CombatMsg.UseItem;
        private const CombatNotify BuyNotify = (CombatNotify)CombatMsg.BuyShopItem;
        private const CombatNotify SellNotify = (CombatNotify)CombatMsg.SellShopItem;

        /// <summary>
        /// A teammate's quick-chat word {char, word} and ping {x, y, type, team}, relayed to his team.
        /// </summary>
        private const CombatNotify TalkNotify = (CombatNotify)CombatMsg.Talk;
        /// <summary>The player's ask for his hero's attributes, echoed to him: the battle he runs holds them.</summary>
        private const CombatNotify AttributeNotify = (CombatNotify)CombatMsg.GetAttribute;
        private const CombatNotify MapWarnNotify = (CombatNotify)CombatMsg.MapWarn;

        /// <summary>How far ahead of the hero the held move stick sends him.</summary>
        private const float STICK_REACH = 100f;

        /// <summary>
        /// Notices heard once the combat server announced the battle and before its level is entered, kept for it.
        /// </summary>
        private List<KeyValuePair<CombatNotify, JsonData>> m_Early = null;
        private bool m_bApplying = false;

        private static List<CombatNotify> _Heard()
        {
            List<CombatNotify> ids = new List<CombatNotify>((CombatNotify[])Enum.GetValues(typeof(CombatNotify)));
            ids.Add(ActionNotify);
            ids.Add(SkillNotify);
            ids.AddRange(new CombatNotify[] { LevelSkillNotify, SummonerNotify, UseItemNotify, BuyNotify, SellNotify, TalkNotify, MapWarnNotify, AttributeNotify });
            return ids;
        }

        /// <summary>
        /// The combat server announced the battle (its init) while the hall runs: its teams and my side are known at once,
        /// as the battle's loading shows them from its start; the notices from now on are heard and kept until the level
        /// is entered (InitStrategy).
        /// </summary>
        public void ListenBeforeLevel(JsonData init)
        {
            Listen(true);
            Handle(CombatNotify.BattleInit, init);
            m_Early = new List<KeyValuePair<CombatNotify, JsonData>>();
        }

        /// <summary>
        /// Starts (entering a level) or stops hearing the combat server's notices.
        /// </summary>
        public void Listen(bool bListen)
        {
            if (!bListen)
                m_Early = null;
            if (bListen == m_bListening)
                return;
            m_bListening = bListen;
            RemoteManager remote = TSingleton<RemoteManager>.GetInstance();
            foreach (CombatNotify id in _Heard())
            {
                Action<JsonData> handler = _HandlerOf(id);
                if (bListen)
                    remote.RegisterHandler((int)id, handler);
                else
                    remote.UnregisterHandler((int)id, handler);
            }
            TSingleton<OBRecordSystem>.GetInstance().m_onPlayFrame = bListen ? new OBRecordSystem.OnPlayFrame(Dispatch) : null;
            selneRo.GameLogic.UILogic.UILogicManager ui = TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance();
            ui.RemoveEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EVENT_SEND_TALK, _OnSendTalk);
            ui.RemoveEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.On_Game_Log_SendConfirmPos, _OnSendMapWarn);
            if (bListen)
            {
                ui.AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EVENT_SEND_TALK, _OnSendTalk);
                ui.AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.On_Game_Log_SendConfirmPos, _OnSendMapWarn);
            }
        }

        /// <summary>The player's quick-chat word (a TermWordType) goes to his team.</summary>
        private void _OnSendTalk(object param)
        {
            JsonData body = Body(null);
            body["word"] = (int)param;
            Send(CombatMsg.Talk, body);
        }

        /// <summary>The player's ping, placed on his minimap, goes to his team.</summary>
        private void _OnSendMapWarn(object param)
        {
            selneRo.Generic.Assets.Scripts.RemoteScript.Struct.CombatRev.MiniMapWarnData warn = (selneRo.Generic.Assets.Scripts.RemoteScript.Struct.CombatRev.MiniMapWarnData)param;
            JsonData body = Body(null);
            body["x"] = warn.x;
            body["y"] = warn.y;
            body["type"] = (int)warn.type;
            body["team"] = warn.teamID;
            Send(CombatMsg.MapWarn, body);
        }

        /// <summary>
        /// Readies the strategy for the level just entered: a fresh event processor, and the
        /// combat server's notices heard.
        /// </summary>
        public void InitStrategy()
        {
            EventProcesser = new CombatEventProcesser();
            Listen(true);
            List<KeyValuePair<CombatNotify, JsonData>> early = m_Early;
            m_Early = null;
            if (early != null)
            {
                foreach (KeyValuePair<CombatNotify, JsonData> notice in early)
                    Handle(notice.Key, notice.Value);
            }
        }

        /// <summary>
        /// An action of the player's own hero (his controls' ChangeActionArgs, or the move stick held or let go) in a
        /// battle with a combat server: it is sent as a request, and the notice that relays it to all the battle's
        /// players applies it. False (the action is taken here) offline, for other units, or while a notice applies.
        /// </summary>
        public bool SendAction(DynamicCharactor actor, EventArgs e, bool bHeld = true)
        {
            ChangeActionArgs action = e as ChangeActionArgs;
            JoystickMoveArgs stick = e as JoystickMoveArgs;
            if (!m_bListening || m_bApplying || actor == null || actor.InstanceID != TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID()
                || (action != null && (action.source != RequestSource.Control || action.actionStatus == (int)ACTION_STATUS.DISAPPEAR)))
                return false;
            JsonData body = Body(actor);
            Vector3 point = action != null ? action.vDesPos : actor.transform.position;
            body["status"] = action != null ? action.actionStatus : (int)ACTION_STATUS.MOVE;
            if (stick != null && bHeld)
            {
                float rad = stick.angle * Mathf.Deg2Rad;
                point += new Vector3(Mathf.Sin(rad), 0f, Mathf.Cos(rad)) * STICK_REACH;
            }
            body["x"] = (int)(point.x * 100);
            body["z"] = (int)(point.z * 100);
            body["target"] = actor.CurrentEnemy != null ? actor.CurrentEnemy.InstanceID : 0;
            return TSingleton<RemoteManager>.GetInstance().SendMessage(SocketManagerType.SOCKET_COMBAT, (int)RemoteManager.MessageId.REQ_COMBAT_ACTION, body);
        }

        private Dictionary<CombatNotify, Action<JsonData>> m_Handlers = null;

        private Action<JsonData> _HandlerOf(CombatNotify id)
        {
            if (m_Handlers == null)
            {
                m_Handlers = new Dictionary<CombatNotify, Action<JsonData>>();
                foreach (CombatNotify n in _Heard())
                {
                    CombatNotify notify = n;
                    m_Handlers[n] = data =>
                    {
                        if (m_Early != null)
                            m_Early.Add(new KeyValuePair<CombatNotify, JsonData>(notify, data));
                        else
                            Handle(notify, data);
                    };
                }
            }
            return m_Handlers[id];
        }

        /// <summary>
        /// A notice read back from a record, heard as the combat server's (kept until the level is
        /// entered).
        /// </summary>
        public void Dispatch(int msgId, string body)
        {
            _HandlerOf((CombatNotify)msgId)(JsonMapper.ToObject(body));
        }

        /// <summary>
        /// A player of the battle as the servers tell him (the battle's init, the ban-pick's seats): that char's name, flag,
        /// head frame and corps, and the hero his seat holds (the skin he picked, else its default; his weapon), as the
        /// loading shows it.
        /// </summary>
        public static CombatCharInfo ReadChar(int charId, JsonData data)
        {
            CombatCharInfo info = new CombatCharInfo();
            info.setCharInfo(charId, (string)data["name"]);
            int hero = _Int(data, "heroID");
            if (hero != 0)
                info.setHeroInfo(new selneRo.Project.Assets.Scripts.DataManager.Char.CharHeroData(hero, 0, 1, _Int(data, "skin") != 0 ? _Int(data, "skin") : TSingleton<selneRo.DataManager.HeroSkins.HeroSkinsDataManager>.GetInstance().GetHeroDefaultSkinID(hero)) { useWeaponID = _Int(data, "weapon") });
            if (data.Keys.Contains("corpsName"))
                info.corpsName = (string)data["corpsName"];
            info.CountryID = _Int(data, "country");
            info.HeadFrame = _Int(data, "headFrame");
            info.corpsIconID = _Int(data, "corpsIcon");
            info.corpsServerID = _Int(data, "corpsServer");
            return info;
        }

        private static int _Int(JsonData data, string key)
        {
            return data.Keys.Contains(key) ? (int)data[key] : 0;
        }

        private static float _Float(JsonData data, string key)
        {
            return !data.Keys.Contains(key) ? 0f : data[key].IsDouble ? (float)(double)data[key] : (int)data[key];
        }

        private static void _AddScore(int heroInstanceID, selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic.ScoreType type)
        {
            if (heroInstanceID <= 0)
                return;
            int score = selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic.HeroScoreListener.GetScore(heroInstanceID, type);
            selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic.HeroScoreListener.SetScore(heroInstanceID, type, score + 1);
        }

        /// <summary>
        /// The battle the combat server started runs, its interface loaded: all is ready (AllReady, which the HUD's
        /// widgets wait for), loading ends and the level hears its start.
        /// </summary>
        public void StartBattle()
        {
            TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.AllReady, this, null);
            LevelInfoManager level = TSingleton<LevelInfoManager>.GetInstance();
            level.m_AllLoaded.Value = true;
            level.BattleOpened = true;
            level.m_BattleStarted.Value = true;
            TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.BATTLE_START, this, null);
        }

        /// <summary>
        /// Applies one notice of the combat server to the battle.
        /// </summary>
        public void Handle(CombatNotify id, JsonData data)
        {
            LevelInfoManager level = TSingleton<LevelInfoManager>.GetInstance();
            OBRecordSystem record = TSingleton<OBRecordSystem>.GetInstance();
            if (record.CheckMode(OBRecordSystem.eRecordMode.Record))
                record.RecordMessage(level.BattleTimer, (int)id, data.ToJson());
            DynamicCharactor actor = DynamicCharactorMgr.GetInstance().FindCharactor(_Int(data, "actor"));
            switch (id)
            {
                case CombatNotify.BattleInit:
                    {
                        level.PlayerTeamID = _Int(data, "team");
                        level.CurrentMapID = _Int(data, "map");
                        TSingleton<CombatDataRemoteManager>.GetInstance().MapID = level.CurrentMapID;
                        level.ISTransForm = _Int(data, "transform") != 0;
                        TSingleton<CombatDataRemoteManager>.GetInstance().RemoteMode = _Int(data, "mode");
                        List<CombatTeamInfo> teams = new List<CombatTeamInfo>();
                        JsonData list = data["teams"];
                        for (int i = 0; i < list.Count; ++i)
                        {
                            CombatTeamInfo team = new CombatTeamInfo();
                            team.teamid = _Int(list[i], "team");
                            JsonData chars = list[i]["chars"];
                            for (int j = 0; j < chars.Count; ++j)
                                team.setCharInfo(ReadChar(_Int(chars[j], "char"), chars[j]));
                            teams.Add(team);
                        }
                        TSingleton<CombatDataRemoteManager>.GetInstance().UpdatePveTeamMsg(teams);
                        TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.NOTIFY_BATTLE_ENTER, this, null);
                        break;
                    }
                case CombatNotify.BattleStart:
                    // The server starts the battle once every player has loaded and the level's units exist; while the
                    // battle's own interface still loads here, the start waits for it (GameStrategyPVP).
                    level.BServerStart = true;
                    if (BattleViewManager.Instance == null || TSingleton<CombatDataRemoteManager>.GetInstance().CombatUILoadComplete)
                        StartBattle();
                    break;
                case CombatNotify.BattleTime:
                    level.m_BattleTime.ValueInt = _Int(data, "time");
                    break;
                case CombatNotify.ActorSpawn:
                    {
                        DynamicCharactor spawned = CharactorHelper.AddRoleWithID(_Int(data, "role"), _Int(data, "point"), _Int(data, "team"), _Int(data, "owner"), _Int(data, "actor"));
                        // A unit placed where its player aimed (a ward: x, z in hundredths), not at a spawn point.
                        if (spawned != null && data.Keys.Contains("x"))
                        {
                            spawned.transform.position = new Vector3(_Int(data, "x") / 100f, 0f, _Int(data, "z") / 100f);
                            spawned.SetLogicPosition(spawned.transform.position);
                        }
                        int charId = _Int(data, "char");
                        if (spawned != null && charId != 0)
                        {
                            // The player's battle hero (the skin he picked, else its default; the weapon it levels with)
                            // in his seat's info, as the hero pick sets it: the battle's heads and its end panel show it.
                            int skin = _Int(data, "skin");
                            TSingleton<CombatDataRemoteManager>.GetInstance().GetCombatChar(charId).setHeroInfo(new selneRo.Project.Assets.Scripts.DataManager.Char.CharHeroData(
                                spawned.staticData.RoleID, spawned.InstanceID, 1, skin != 0 ? skin : TSingleton<selneRo.DataManager.HeroSkins.HeroSkinsDataManager>.GetInstance().GetHeroDefaultSkinID(spawned.staticData.RoleID)) { useWeaponID = _Int(data, "weapon") });
                            level.OnPlayerHeroSpawn(charId, spawned);
                        }
                        // A seat with no player: the robot's hero, driven by the AI here.
                        if (spawned != null && data.Keys.Contains("ai") && spawned.GetController<ActorAI>() == null)
                            spawned.AddController(new ActorAI(spawned));
                        break;
                    }
                case CombatNotify.ActorDead:
                    if (actor != null)
                    {
                        DeadEventArgs args = new DeadEventArgs();
                        args.iDeadActorID = actor.InstanceID;
                        args.iAttackActorID = _Int(data, "attacker");
                        args.iAttackerTeam = _Int(data, "team");
                        if (data.Keys.Contains("assist"))
                        {
                            for (int i = 0; i < data["assist"].Count; ++i)
                                args.mAssistList.Add((int)data["assist"][i]);
                        }
                        TeamStatics statics;
                        if (actor.staticData != null && level.GetTeamStatics(args.iAttackerTeam, out statics))
                            statics.AddKill(actor.staticData.RoleType);
                        // A tower down leaves its own team one fewer.
                        if (actor.staticData != null && actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.EROLE_TOWER && level.GetTeamStatics(actor.TeamID, out statics))
                            statics.m_RemainTowers.Value = statics.m_RemainTowers.Value - 1;
                        // The heroes' K/D boards: a hero's death counts for it, its killer and each
                        // helper; a soldier's death counts for its killer.
                        if (actor.staticData != null && actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.EROLE_HERO)
                        {
                            _AddScore(args.iDeadActorID, selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic.ScoreType.DEATH);
                            _AddScore(args.iAttackActorID, selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic.ScoreType.KILL);
                            for (int i = 0; i < args.mAssistList.Count; ++i)
                                _AddScore(args.mAssistList[i], selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic.ScoreType.ASSIST);
                        }
                        else if (actor.staticData != null && actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.EROLE_SOLIDER)
                        {
                            _AddScore(args.iAttackActorID, selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic.ScoreType.KILL_SOLDIER);
                        }
                        actor.OnDead(args, _Int(data, "relive"));
                    }
                    break;
                case CombatNotify.ActorRelive:
                    if (actor != null)
                        actor.OnRelive();
                    break;
                case CombatNotify.ActorData:
                    if (actor != null)
                    {
                        int key = _Int(data, "key");
                        int value = _Int(data, "value");
                        // A player's gold earned, and his team's, change before his unit's money, whose listeners
                        // (the hero card) read that total.
                        PlayerStatics statics = level.GetPlayerStatics(actor.InstanceID);
                        if (statics != null && key == (int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_BATTLE_MONEY)
                        {
                            int earned = statics.TotalGold.Value;
                            TeamStatics team;
                            statics.SetBattleMoney(value);
                            if (level.GetTeamStatics(actor.TeamID, out team))
                                team.m_TotalGold.Value = team.m_TotalGold.Value + statics.TotalGold.Value - earned;
                        }
                        if (!actor.DynamicData.ModifyCurrentValue(key, value))
                            actor.DynamicData.AddData(key, RangedDecoratedData.AutoCreate(value, int.MinValue, int.MaxValue, null));
                    }
                    break;
                case CombatNotify.ActorAttribute:
                    if (actor != null)
                    {
                        int key = _Int(data, "key");
                        int value = _Int(data, "value");
                        actor.actorAttributeInfo[key] = value;
                        actor.attributeInfoList.Add(new ActorAttributeInfo(key, value));
                    }
                    break;
                case CombatNotify.ItemCD:
                    if (actor != null)
                        actor.BEffectData.StartCD(_Int(data, "slot"), _Int(data, "cd") / 1000f);
                    break;
                case CombatNotify.ActorBuff:
                    if ((bool)data["add"])
                        TSingleton<CharactorBuffActionMgr>.GetInstance().AddBuff(_Int(data, "actor"), _Int(data, "buff"));
                    else
                        TSingleton<CharactorBuffActionMgr>.GetInstance().RemoveBuff(_Int(data, "actor"), _Int(data, "buff"));
                    break;
                case CombatNotify.ActorTarget:
                    if (actor != null)
                        actor.ChangeCurrentEnemy(DynamicCharactorMgr.GetInstance().FindCharactor(_Int(data, "target")), true, false);
                    break;
                case CombatNotify.BagSlot:
                    _OnBagSlot(_Int(data, "actor"), _Int(data, "bag"), _Int(data, "slot"), _Int(data, "prop"), _Int(data, "count"));
                    break;
                case CombatNotify.GameState:
                    {
                        // The game is paused or continued (after a countdown of time seconds).
                        GameStateParam state = new GameStateParam();
                        state.gameState = _Int(data, "state");
                        state.playTime = _Int(data, "time");
                        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RaiseUIEvent(
                            selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EUILogicEvent_Battle_NotifyObGameState, state);
                        break;
                    }
                case CombatNotify.SkillCD:
                    if (actor != null)
                    {
                        HeroSkillModel model = actor.GetSkillModelBySkillID(_Int(data, "skill"));
                        if (model != null)
                            model.StartCD(_Int(data, "cd") / 1000f);
                        UseSkillSuccessArgs used = TEventArgs<UseSkillSuccessArgs>.AutoCreate();
                        used.SkillID = _Int(data, "skill");
                        TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.USING_SKILL_SUCCESS, actor, used);
                    }
                    break;
                case CombatNotify.CapitulatePropose:
                    TSingleton<CapitulateSystem>.GetInstance().OnProposeNotify(_Int(data, "actor"), (byte)_Int(data, "cd"));
                    break;
                case CombatNotify.CapitulateVote:
                    TSingleton<CapitulateSystem>.GetInstance().OnVoteNotify(_Int(data, "actor"), (bool)data["agree"]);
                    break;
                case ActionNotify:
                    if (actor != null)
                    {
                        DynamicCharactor target = DynamicCharactorMgr.GetInstance().FindCharactor(_Int(data, "target"));
                        if (target != null)
                            actor.ChangeCurrentEnemy(target, true, false);
                        ChangeActionArgs action = TEventArgs<ChangeActionArgs>.AutoCreate();
                        action.actionStatus = _Int(data, "status");
                        action.vDesPos = new Vector3(_Int(data, "x") / 100f, 0f, _Int(data, "z") / 100f);
                        m_bApplying = true;
                        TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.ON_ACTOR_ACTIONCHANGE, actor, action);
                        m_bApplying = false;
                    }
                    break;
                case SkillNotify:
                    if (actor != null)
                    {
                        SkillParam param = SkillParam.AutoCreate();
                        param.raiser = actor;
                        param.Targetloc = new Vector3(_Float(data, "x"), 0f, _Float(data, "z"));
                        // Aimed where its player aimed it.
                        if (data.Keys.Contains("x") && actor.Skilltransform != null)
                            actor.Skilltransform.position = param.Targetloc;
                        param.listTarget.Clear();
                        for (int i = 0; data.Keys.Contains("targets") && i < data["targets"].Count; ++i)
                            param.listTarget.Add(DynamicCharactorMgr.GetInstance().FindCharactor((int)data["targets"][i]));
                        UseHeroSkillHelper.UseSkill(actor, _Int(data, "skill"), param);
                    }
                    break;
                case LevelSkillNotify:
                    UseHeroSkillHelper.LevelSkill(actor, _Int(data, "skill"));
                    break;
                case SummonerNotify:
                    UseHeroSkillHelper.UseSummonerEffect(actor, _Int(data, "effect"), new Vector3(_Float(data, "x"), 0f, _Float(data, "z")));
                    break;
                case UseItemNotify:
                    EventProcesser.UseItem(actor, _Int(data, "bag"), _Int(data, "slot"));
                    break;
                case BuyNotify:
                    EventProcesser.BuyBattleShopItem(actor, _Int(data, "item"));
                    break;
                case SellNotify:
                    EventProcesser.SellBattleShopItem(actor, _Int(data, "slot"));
                    break;
                case AttributeNotify:
                    if (actor != null)
                    {
                        actor.attributeInfoList.Clear();
                        HashSet<int> keys = new HashSet<int>();
                        foreach (object attribute in Enum.GetValues(typeof(evvaRa.Charactor.CharactorDataDefine.EACTORDATA)))
                        {
                            int key = Convert.ToInt32(attribute), value;
                            if (keys.Add(key) && actor.DynamicData.GetValue(key, out value))
                            {
                                actor.actorAttributeInfo[key] = value;
                                actor.attributeInfoList.Add(new ActorAttributeInfo(key, value));
                            }
                        }
                        TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.ACTORATTRIBUTELIST, actor, null);
                    }
                    break;
                case TalkNotify:
                    {
                        selneRo.GameLogic.UILogic.ChatMessageParam chat = new selneRo.GameLogic.UILogic.ChatMessageParam();
                        chat.charID = _Int(data, "char");
                        chat.messageID = _Int(data, "word");
                        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EVENT_BP_CHAT_MESSAGE, chat);
                        break;
                    }
                case MapWarnNotify:
                    {
                        selneRo.Generic.Assets.Scripts.RemoteScript.Struct.CombatRev.MiniMapWarnData warn = new selneRo.Generic.Assets.Scripts.RemoteScript.Struct.CombatRev.MiniMapWarnData(_Float(data, "x"), _Float(data, "y"), _Int(data, "type"));
                        warn.teamID = _Int(data, "team");
                        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.On_Notify_MiniMap_AllyWarnPos, warn);
                        break;
                    }
                case CombatNotify.BattleEnd:
                    {
                        CombatReporterData report = new CombatReporterData();
                        if (data.Keys.Contains("values"))
                        {
                            foreach (string key in data["values"].Keys)
                                report.SetValue(int.Parse(key), (int)data["values"][key]);
                        }
                        report.MVPCharID = _Int(data, "mvp");
                        // The award's lines the combat server gave this player.
                        report.FirstWinCoinCount = _Int(data, "firstWin");
                        report.MVPCoinAward = _Int(data, "mvpGold");
                        report.HeroExp = _Int(data, "heroExp");
                        // Each player's figures as his hero ends the battle: kills, deaths, assists, soldiers killed, battle gold.
                        foreach (int teamID in new int[] { 1, 2 })
                        {
                            CombatTeamInfo team;
                            if (!TSingleton<CombatDataRemoteManager>.GetInstance().GetTeamInfo(teamID, out team))
                                continue;
                            foreach (CombatCharInfo player in team.teamCharList)
                            {
                                if (player.combatHero == null)
                                    continue;
                                int hero = player.combatHero.hero_instance_id;
                                BattleEndData figures = new BattleEndData();
                                figures.killHeroNum = selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic.HeroScoreListener.GetScore(hero, selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic.ScoreType.KILL);
                                figures.deadNum = selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic.HeroScoreListener.GetScore(hero, selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic.ScoreType.DEATH);
                                figures.assistNum = selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic.HeroScoreListener.GetScore(hero, selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic.ScoreType.ASSIST);
                                figures.killSoldierNum = selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic.HeroScoreListener.GetScore(hero, selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic.ScoreType.KILL_SOLDIER);
                                DynamicCharactor unit = DynamicCharactorMgr.GetInstance().FindCharactor(hero);
                                if (unit != null)
                                    unit.DynamicData.GetValue((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_BATTLE_MONEY, out figures.battleMoney);
                                report.DicBattleEndData[player.charId] = figures;
                            }
                        }
                        // The teams' totals as the score board keeps them: the player's team's (a watcher's: the first
                        // team's, as the end panel's sides) and the other's.
                        TeamStatics mine, other;
                        level.GetTeamStatics(level.PlayerTeamID, out mine);
                        level.GetTeamStatics(level.EnmyTeamID, out other);
                        report.SetValue((int)CombatReporterPro.KillRivalNum, mine.m_KillRoles[evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.EROLE_HERO].Value);
                        report.SetValue((int)CombatReporterPro.KillHeroNum, other.m_KillRoles[evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.EROLE_HERO].Value);
                        level.CurrentCombatReporterData = report;
                        level.WinTeam.Value = _Int(data, "win");
                        level.m_BattleStarted.Value = false;
                        // The winner, as the practice map's end panel reads it (BattleViewManager.ShowPVEResult).
                        CombatEndArgs end = new CombatEndArgs();
                        end.WinTeam = level.WinTeam.Value;
                        TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.BATTLE_END, this, end);
                        break;
                    }
            }
        }

        public void Dispose()
        {
            Listen(false);
            EventProcesser = new CombatEventProcesser();
        }
    }
}
