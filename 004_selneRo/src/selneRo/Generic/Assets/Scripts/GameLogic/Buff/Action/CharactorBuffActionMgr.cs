using System;
using System.Collections;
using System.Collections.Generic;
using cybeZo;

namespace selneRo.Generic.Assets.Scripts.GameLogic.Buff.Action
{
    /// <summary>
    /// The buffs on each unit of the battle, as the combat server adds and removes them.
    /// </summary>
    public class CharactorBuffActionMgr : TSingleton<CharactorBuffActionMgr>, IDisposable
    {
        private Dictionary<int, List<DynamicActorBuff>> m_dicBuff = new Dictionary<int, List<DynamicActorBuff>>();

        public void AddBuff(int actorID, int buffID)
        {
            List<DynamicActorBuff> list;
            if (!m_dicBuff.TryGetValue(actorID, out list))
            {
                list = new List<DynamicActorBuff>();
                m_dicBuff.Add(actorID, list);
            }
            list.Add(new DynamicActorBuff(actorID, buffID));
        }

        public void RemoveBuff(int actorID, int buffID)
        {
            List<DynamicActorBuff> list;
            if (m_dicBuff.TryGetValue(actorID, out list))
            {
                list.RemoveAll(buff => buff.Data.ID == buffID);
            }
        }

        /// <summary>
        /// The unit's buffs, or null when it has none.
        /// </summary>
        public IEnumerator GetHeroListBuff(int actorID)
        {
            List<DynamicActorBuff> list;
            if (!m_dicBuff.TryGetValue(actorID, out list))
            {
                return null;
            }
            return list.GetEnumerator();
        }

        public void Dispose()
        {
            m_dicBuff.Clear();
        }
    }
}
