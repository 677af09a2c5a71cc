using System;
using System.Collections;
using System.Collections.Generic;
using cybeZo;

namespace selneRo.Generic.Assets.Scripts.GameLogic.Buff.Action
{
    /// <summary>
    /// The buffs on each unit of the battle, as the combat server adds and removes them or a skill
    /// puts them on for a time.
    /// </summary>
    public class CharactorBuffActionMgr : TSingleton<CharactorBuffActionMgr>, IDisposable
    {
        private Dictionary<int, List<DynamicActorBuff>> m_dicBuff = new Dictionary<int, List<DynamicActorBuff>>();

        public void AddBuff(int actorID, int buffID)
        {
            AddBuff(actorID, buffID, 0f);
        }

        /// <summary>
        /// A buff that ends by itself after the given seconds (0: when it is removed); put on
        /// again, it starts its time anew.
        /// </summary>
        public void AddBuff(int actorID, int buffID, float seconds)
        {
            List<DynamicActorBuff> list;
            if (!m_dicBuff.TryGetValue(actorID, out list))
            {
                list = new List<DynamicActorBuff>();
                m_dicBuff.Add(actorID, list);
            }
            DynamicActorBuff buff = list.Find(b => b.Data.ID == buffID);
            if (buff == null)
            {
                buff = new DynamicActorBuff(actorID, buffID);
                list.Add(buff);
            }
            buff.LeftTime = seconds;
        }

        /// <summary>
        /// The unit's timed buffs run down; those whose time is out end.
        /// </summary>
        public void Update(int actorID, float fElapseTime)
        {
            List<DynamicActorBuff> list;
            if (!m_dicBuff.TryGetValue(actorID, out list))
                return;
            for (int i = list.Count - 1; i >= 0; --i)
            {
                if (list[i].LeftTime <= 0f)
                    continue;
                list[i].LeftTime -= fElapseTime;
                if (list[i].LeftTime <= 0f)
                    list.RemoveAt(i);
            }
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
