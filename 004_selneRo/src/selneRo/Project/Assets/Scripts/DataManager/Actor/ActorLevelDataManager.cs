/*
 * Caches rows of the configs/ActorLevelData table by id and level, and answers level lookups for
 * an id or for a unit in battle. Every lookup goes through _Find, which has LoadHerolLevel read
 * the whole file once per id and keep only that id's rows. m_Loaded remembers which ids have been
 * read, so later lookups skip the file. Unit lookups first choose the id with _LevelID.
 * RemoveHeroData empties both collections, so the next lookup reads the file again.
 */
using System.Collections.Generic;
using System.Xml;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using CombatData = evvaRa.Charactor.ConcreteCharactor.DynamicCharactor.DynamicCharactorCombatData;

namespace selneRo.Project.Assets.Scripts.DataManager.Actor
{
    /// <summary>
    /// The level table of heroes (configs/ActorLevelData): a hero's figures at each level, kept for
    /// the heroes loaded. A unit's figures are those of the weapon it levels with.
    /// </summary>
    public class ActorLevelDataManager : TSingleton<ActorLevelDataManager>, System.IDisposable
    {
        private Dictionary<long, DynamicCharactor.DynamicCharactorCombatData> m_Datas = new Dictionary<long, DynamicCharactor.DynamicCharactorCombatData>();
        private HashSet<int> m_Loaded = new HashSet<int>();

        public static ActorLevelDataManager Instance
        {
            get { return GetInstance(); }
        }

        /// <summary>
        /// Puts id in the high bits and level in the low 16 bits. For example, id 1001 and level 5
        /// give 1001 × 65536 + 5 = 65601541. Levels have to stay within 0–65535 for every key to be
        /// distinct.
        /// </summary>
        private static long _Key(int id, int level)
        {
            return ((long)id << 16) | (uint)level;
        }

        /// <summary>
        /// Reads the levels of one hero (or weapon) id; bReload reads them again.
        /// </summary>
        public void LoadHerolLevel(int heroID, bool bReload = false)
        {
            if (m_Loaded.Contains(heroID) && !bReload)
                return;
            // The id is marked before the file is read. If the file is missing, later lookups
            // don't retry it until RemoveHeroData runs or bReload is passed.
            m_Loaded.Add(heroID);
            System.IO.MemoryStream stream = FS.Loadconfigs_MemoryStream("configs/ActorLevelData");
            if (stream == null)
                return;
            XmlDocument doc = new XmlDocument();
            doc.Load(stream);
            // Every record is parsed, and records of other ids are then dropped. A later record
            // with the same id and level replaces an earlier one. A reload overwrites the rows
            // already kept but doesn't remove any.
            foreach (XmlNode node in doc.GetElementsByTagName("RECORD"))
            {
                DynamicCharactor.DynamicCharactorCombatData data = new DynamicCharactor.DynamicCharactorCombatData(node);
                if (data.HeroID == heroID)
                    m_Datas[_Key(data.HeroID, data.Level)] = data;
            }
        }

        private DynamicCharactor.DynamicCharactorCombatData _Find(int id, int level)
        {
            LoadHerolLevel(id);
            DynamicCharactor.DynamicCharactorCombatData data;
            m_Datas.TryGetValue(_Key(id, level), out data);
            return data;
        }

        /// <summary>
        /// When no row matches, data is left as it was, so the caller's default survives a miss.
        /// </summary>
        public bool GetData(int id, int level, ref CombatData data)
        {
            DynamicCharactor.DynamicCharactorCombatData found = _Find(id, level);
            if (found == null)
                return false;
            data = found;
            return true;
        }

        /// <summary>
        /// Unlike the ref overload, this sets data to null on a miss.
        /// </summary>
        public bool GetData(long id, int level, out CombatData data)
        {
            data = _Find((int)id, level);
            return data != null;
        }

        /// <summary>
        /// A hero levels with the weapon its player brought to the battle; a unit without one with
        /// its own role.
        /// </summary>
        private static int _LevelID(DynamicCharactor actor)
        {
            // A null actor or null static data gives id 0, which is then looked up like any other
            // id.
            if (actor == null || actor.staticData == null)
                return 0;
            CombatCharInfo player = TSingleton<CombatDataRemoteManager>.GetInstance().GetCombatCharByHeroInstanceID(actor.InstanceID);
            if (player != null && player.combatHero != null && player.combatHero.useWeaponID > 0)
                return player.combatHero.useWeaponID;
            return actor.staticData.RoleID;
        }

        public bool GetDataByWeaponID(DynamicCharactor actor, int level, ref CombatData data)
        {
            return GetData(_LevelID(actor), level, ref data);
        }

        /// <summary>
        /// An object that isn't a DynamicCharactor becomes null through the cast and so falls to id
        /// 0.
        /// </summary>
        public bool GetDataByWeaponID(object actor, int level, out CombatData data)
        {
            data = _Find(_LevelID(actor as DynamicCharactor), level);
            return data != null;
        }

        public bool GetDataByWeaponID(object actor, int level, out DynamicCharactor.DynamicCharactorCombatData data)
        {
            data = _Find(_LevelID(actor as DynamicCharactor), level);
            return data != null;
        }

        /// <summary>
        /// Forgets the loaded heroes (leaving a battle).
        /// </summary>
        public void RemoveHeroData()
        {
            // Clearing m_Loaded as well as the rows is what makes later lookups read the file
            // again.
            m_Datas.Clear();
            m_Loaded.Clear();
        }

        public void Dispose()
        {
            RemoveHeroData();
        }
    }
}
