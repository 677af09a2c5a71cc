/*
 * Fetches and holds my profile data from the hall server. Each Request method sends a message
 * under its code. The answers to 6302, 6303, 6304 and 6310 come back through the handlers bound in
 * the constructor. These copy the JSON into CharBattleInformation, the battle history list and the
 * six per-mode statistics, then raise a UI event so the pages reload. A rename starts from the UI
 * event UI_ENVENT_CHANGENAME and ends as an UPDATE_NAME event. Dispose must remove exactly the
 * handlers the constructor added.
 */
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.GameLogic.Others.CharactorInfoSystem
{
    /// <summary>
    /// My profile side: battle statistics, battle history and the per-mode statistics, plus the
    /// profile requests (base info, credit, bindings, the rename the profile page asks for).
    /// </summary>
    public class CharInfoSystem : TSingleton<CharInfoSystem>, IDisposable
    {
        /// <summary>
        /// Message codes used both for sending and for matching answers. Only 6302, 6303, 6304 and
        /// 6310 have an answer handler here; the others are only sent.
        /// </summary>
        public const int MSG_CHAR_BASE_INFO = 6301;
        public const int MSG_CHAR_BATTLE_INFO = 6302;
        public const int MSG_CHAR_BATTLE_DATA = 6303;
        public const int MSG_NEW_CHAR_BATTLE_INFO = 6304;
        public const int MSG_UPDATE_FB_INFO = 6305;
        public const int MSG_UPDATE_FB_FRIENDS = 6306;
        public const int MSG_RENEW_CREDIT = 6307;
        public const int MSG_OFFLINE_CORPS_MSG = 6308;
        public const int MSG_BIND_ACCOUNT_AWARD = 6309;
        public const int MSG_CHANGE_NAME = 6310;

        /// <summary>Statistics kinds of NewCharBattleInfo in the server's answer.</summary>
        private const int KIND_COMMON = 0;
        private const int KIND_COMMON_20 = 1;
        private const int KIND_RANK5V5 = 2;
        private const int KIND_RANK5V5_20 = 3;
        private const int KIND_RANK3V3 = 4;
        private const int KIND_RANK3V3_20 = 5;

        public CharBattleInfo CharBattleInformation = new CharBattleInfo();

        private List<CharBattleData> m_battleDatas = new List<CharBattleData>();
        /// <summary>
        /// Indexed by the KIND_ constants. Every slot holds an object from construction on, so the
        /// Get...BattleInfo properties never return null.
        /// </summary>
        private NewCharBattleInfo[] m_newInfos = new NewCharBattleInfo[6];

        public List<CharBattleData> GetCharBattleDatas { get { return m_battleDatas; } }
        public NewCharBattleInfo GetCommonBattleInfo { get { return m_newInfos[KIND_COMMON]; } }
        public NewCharBattleInfo GetCommonCur20BattleInfo { get { return m_newInfos[KIND_COMMON_20]; } }
        public NewCharBattleInfo GetRank5v5BattleInfo { get { return m_newInfos[KIND_RANK5V5]; } }
        public NewCharBattleInfo GetRank5v5Cur20BattleInfo { get { return m_newInfos[KIND_RANK5V5_20]; } }
        public NewCharBattleInfo GetRank3v3BattleInfo { get { return m_newInfos[KIND_RANK3V3]; } }
        public NewCharBattleInfo GetRank3v3Cur20BattleInfo { get { return m_newInfos[KIND_RANK3V3_20]; } }

        public CharInfoSystem()
        {
            // The slots are filled before any handler is bound, so a page reading a kind the
            // server never sent finds empty statistics rather than null.
            for (int i = 0; i < m_newInfos.Length; i++)
                m_newInfos[i] = new NewCharBattleInfo();
            HallRequest.Listen(MSG_CHAR_BATTLE_INFO, OnCharBattleInfo);
            HallRequest.Listen(MSG_CHAR_BATTLE_DATA, OnCharBattleData);
            HallRequest.Listen(MSG_NEW_CHAR_BATTLE_INFO, OnNewCharBattleInfo);
            HallRequest.Listen(MSG_CHANGE_NAME, OnChangeName);
            // The rename request starts from this UI event rather than from a public method.
            // Dispose removes it with the same handler.
            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.UI_ENVENT_CHANGENAME, _OnUIChangeName);
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_CHAR_BATTLE_INFO, OnCharBattleInfo);
            HallRequest.Unlisten(MSG_CHAR_BATTLE_DATA, OnCharBattleData);
            HallRequest.Unlisten(MSG_NEW_CHAR_BATTLE_INFO, OnNewCharBattleInfo);
            HallRequest.Unlisten(MSG_CHANGE_NAME, OnChangeName);
            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.UI_ENVENT_CHANGENAME, _OnUIChangeName);
            // Only the history is cleared; CharBattleInformation and the per-mode statistics keep
            // their last values.
            m_battleDatas.Clear();
        }

        public void RequestCharBaseInfo() { HallRequest.Send(MSG_CHAR_BASE_INFO, HallRequest.NewBody()); }
        public void RequestCharBattleInfo() { HallRequest.Send(MSG_CHAR_BATTLE_INFO, HallRequest.NewBody()); }
        public void RequestCharBattleData() { HallRequest.Send(MSG_CHAR_BATTLE_DATA, HallRequest.NewBody()); }
        public void RequestNewCharBattleInfo() { HallRequest.Send(MSG_NEW_CHAR_BATTLE_INFO, HallRequest.NewBody()); }
        public void RequestRenewCharCredit() { HallRequest.Send(MSG_RENEW_CREDIT, HallRequest.NewBody()); }
        public void RequestOfflineCorpsMsg() { HallRequest.Send(MSG_OFFLINE_CORPS_MSG, HallRequest.NewBody()); }
        public void RequestBindAccountAward() { HallRequest.Send(MSG_BIND_ACCOUNT_AWARD, HallRequest.NewBody()); }

        public void RequestUpdateFbInfo(string name, string url)
        {
            JsonData body = HallRequest.NewBody();
            body["name"] = name;
            body["url"] = url;
            HallRequest.Send(MSG_UPDATE_FB_INFO, body);
        }

        public void RequestUpdateFbFriendList(string[] names)
        {
            JsonData body = HallRequest.NewBody();
            // Each name becomes one element of the "list" array. An empty array still sends a body
            // with an empty list.
            JsonData list = HallRequest.NewList();
            foreach (string name in names)
                list.Add(name);
            body["list"] = list;
            HallRequest.Send(MSG_UPDATE_FB_FRIENDS, body);
        }

        /// <summary>The new name the profile page asks for (paid by the server).</summary>
        private void _OnUIChangeName(object param)
        {
            JsonData body = HallRequest.NewBody();
            // A parameter that is not a string sends an empty name instead of failing.
            body["name"] = param as string ?? string.Empty;
            HallRequest.Send(MSG_CHANGE_NAME, body);
        }

        /// <summary>The rename's answer, told to the profile pages as "code,name".</summary>
        public void OnChangeName(JsonData data)
        {
            // The code and the name are joined with a comma, so result 0 and name "abc" reach the
            // pages as "0,abc".
            string answer = HallRequest.GetInt(data, "result") + "," + HallRequest.GetString(data, "name");
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UPDATE_NAME, answer);
        }

        public void OnCharBattleInfo(JsonData data)
        {
            CharBattleInfo info = CharBattleInformation;
            // Each read falls back to the value already held, so a key missing from the answer
            // keeps the old number. The property writes below call the statistics callbacks only
            // for values that changed.
            info.ladderTotalNum = HallRequest.GetInt(data, "ladderTotal", info.ladderTotalNum);
            info.ladderWinNum = HallRequest.GetInt(data, "ladderWin", info.ladderWinNum);
            info.TotalTimes = HallRequest.GetInt(data, "totalTimes", info.TotalTimes);
            info.WinTimes = HallRequest.GetInt(data, "winTimes", info.WinTimes);
            info.KillHeroNum = HallRequest.GetInt(data, "killHero", info.KillHeroNum);
            info.KillSoldierNum = HallRequest.GetInt(data, "killSoldier", info.KillSoldierNum);
            info.GameTime = HallRequest.GetInt(data, "gameTime", info.GameTime);
            // An empty "usedHeroes" list keeps the previous hero list.
            _ReadUsedHeroes(info, HallRequest.GetList(data, "usedHeroes"));
            // The honor page shows my battles and wins from it.
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.E_GET_BATTLE_INFO, info);
        }

        /// <summary>My battle history, newest first.</summary>
        public void OnCharBattleData(JsonData data)
        {
            // The history is replaced, not merged, so battles missing from this answer disappear.
            m_battleDatas.Clear();
            foreach (JsonData b in HallRequest.GetList(data, "list"))
            {
                CharBattleData battle = new CharBattleData();
                battle.CombatId = HallRequest.GetLong(b, "combatId");
                battle.BattleSurverId = HallRequest.GetInt(b, "serverId");
                battle.CombatCreateTime = HallRequest.GetLong(b, "createTime");
                battle.GameMode = HallRequest.GetInt(b, "gameMode");
                battle.BattleResult = HallRequest.GetInt(b, "result");
                battle.UseHeroId = HallRequest.GetInt(b, "heroId");
                battle.KillHeroCount = HallRequest.GetInt(b, "kill");
                battle.HeroDeadCount = HallRequest.GetInt(b, "dead");
                battle.AssistCount = HallRequest.GetInt(b, "assist");
                battle.KillSoliderCount = HallRequest.GetInt(b, "killSoldier");
                battle.KillMonsterCount = HallRequest.GetInt(b, "killMonster");
                battle.DestroyTowerCount = HallRequest.GetInt(b, "tower");
                battle.Money = HallRequest.GetInt(b, "money");
                battle.OutPutHurt = HallRequest.GetInt(b, "output");
                battle.BearHurt = HallRequest.GetInt(b, "bear");
                // Each equipment element is cast from JsonData to int.
                battle.Equments = HallRequest.GetList(b, "equips").ConvertAll(e => (int)e);
                m_battleDatas.Add(battle);
            }
            // Comparing b to a sorts descending, so create times 100 and 200 are listed as 200
            // then 100.
            m_battleDatas.Sort((a, b) => b.CombatCreateTime.CompareTo(a.CombatCreateTime));
            // The battle history's page lists them as they come.
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.USER_NEW_BATTLE_DATA, null);
        }

        public void OnNewCharBattleInfo(JsonData data)
        {
            foreach (JsonData k in HallRequest.GetList(data, "list"))
            {
                int kind = HallRequest.GetInt(k, "kind");
                // Kinds outside 0 to 5 are skipped. Kinds absent from the answer keep their
                // earlier statistics.
                if (kind < 0 || kind >= m_newInfos.Length)
                    continue;
                // A fresh object replaces the slot, so a page still holding the previous object
                // keeps the old numbers until it reads the getter again.
                NewCharBattleInfo info = new NewCharBattleInfo();
                info.KDA = _Float(k, "kda");
                info.EyeCount = _Float(k, "eye");
                info.MonsterCount = _Float(k, "monster");
                info.TowerCount = _Float(k, "tower");
                info.BigDragonCount = HallRequest.GetInt(k, "bigDragon");
                info.FirstBlood = HallRequest.GetInt(k, "firstBlood");
                info.TrebleKill = HallRequest.GetInt(k, "trebleKill");
                info.PenTaKill = HallRequest.GetInt(k, "pentaKill");
                info.Generalist = _Float(k, "generalist");
                info.OutPut = _Float(k, "outputRate");
                info.Live = _Float(k, "live");
                info.Tower = _Float(k, "towerRate");
                info.Money = _Float(k, "moneyRate");
                m_newInfos[kind] = info;
            }
            // The profile's data page (NewCharInfoPanel) shows the statistics and opens its battle tab on this event.
            TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.EUILogicEventRefresPlayerNewBattleInfo);
        }

        /// <summary>
        /// Reads a number that may arrive as a floating or a whole value. A null object, a
        /// non-object, a missing key or a null value all give 0.
        /// </summary>
        private static float _Float(JsonData d, string key)
        {
            if (d == null || !d.IsObject || !d.ContainsKey(key) || d[key] == null)
                return 0f;
            JsonData v = d[key];
            // A JSON double such as 2.5 becomes 2.5f. Any other value is read with
            // HallRequest.GetInt and widened to float.
            if (v.IsDouble) return (float)(double)v;
            return HallRequest.GetInt(d, key);
        }

        private void _ReadUsedHeroes(CharBattleInfo info, List<JsonData> heroes)
        {
            // With no heroes in the answer, the list is not replaced and no hero-list callback
            // fires.
            if (heroes.Count > 0)
            {
                List<UsedHeroData> list = new List<UsedHeroData>();
                foreach (JsonData h in heroes)
                {
                    UsedHeroData used = new UsedHeroData();
                    used.HeroID = HallRequest.GetInt(h, "heroID");
                    used.HeroUseTime = HallRequest.GetInt(h, "useTimes");
                    used.HeroWinTimes = HallRequest.GetInt(h, "winTimes");
                    list.Add(used);
                }
                // SetUseHeroList fires the hero-list callbacks once, with the new list.
                info.SetUseHeroList(list);
            }
        }
    }
}
