/*
 * Holds a Unity ScriptableObject asset whose serialized, inspector-hidden list stores
 * AICharactorData entries keyed by RoleID. AddData refuses null and any RoleID already present, so
 * entries added through it stay unique per ID. GetData, RemoveData and the add check all search
 * the list linearly through _FindData.
 */
using System.Collections.Generic;
using UnityEngine;

namespace evvaRa.Charactor.ConcreteCharactor.AICharactor
{
    public class AICharactorDataObject : ScriptableObject
    {
        [SerializeField]
        [HideInInspector]
        List<AICharactorData> m_listDatas = new List<AICharactorData>();

        /// <summary>
        /// 添加数据（如果已经有了给定ID则返回false）
        /// </summary>
        /// <param name="data"></param>
        public bool AddData(AICharactorData data)
        {
            if (data == null)
                return false;

            // Rejects duplicates: adding RoleID 7 twice returns true, then false, and leaves one
            // entry.
            if (_FindData(data.RoleID) != null)
                return false;

            m_listDatas.Add(data);
            return true;
        }

        /// <summary>
        /// 移除数据
        /// </summary>
        /// <param name="ID"></param>
        public void RemoveData(int ID)
        {
            AICharactorData data = _FindData(ID);
            if (data != null) m_listDatas.Remove(data);
        }

        public void Dispose()
        {
            m_listDatas.Clear();
        }

        public AICharactorData GetData(int ID)
        {
            return _FindData(ID);
        }

        public System.Collections.IEnumerator GetAllDataID()
        {
            for (int i = 0; i < m_listDatas.Count; i++)
            {
                yield return m_listDatas[i].RoleID;
            }
        }


        /// <summary>
        /// Returns the first entry whose RoleID matches, or null when none does.
        /// </summary>
        public AICharactorData _FindData(int ID)
        {
            return m_listDatas.Find((data) => data.RoleID == ID);
        }

    }

}
