/*
 * Keeps a serialized list of DynamicCharactorData records inside a Unity asset. Add, remove,
 * lookup and ID enumeration all go through the linear search in _FindData. AddData keeps RoleIDs
 * unique, so each lookup finds at most one record.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace evvaRa.Charactor.ConcreteCharactor.DynamicCharactor
{
    public class DynamicCharactorDataObject : ScriptableObject
    {
        [SerializeField][HideInInspector]private List<DynamicCharactorData> m_listDatas= new List<DynamicCharactorData>();

        public bool AddData(DynamicCharactorData data)
        {
            if (data == null)
            {
                return false;
            }

            // A record whose RoleID is already present is rejected, and the stored record is kept.
            if (_FindData(data.RoleID) != null)
            {
                return false;
            }

            m_listDatas.Add(data);
            return true;
        }

        public void RemoveData(int ID)
        {
            DynamicCharactorData xData = _FindData(ID);
            if (xData != null)
            {
                m_listDatas.Remove(xData);
            }
        }

        public void Dispose()
        {
            m_listDatas.Clear();
        }

        public DynamicCharactorData GetData(int ID)
        {
            return _FindData(ID);
        }

        /// <summary>
        /// Yields each RoleID lazily in list order as a boxed object through a non-generic
        /// enumerator.
        /// </summary>
        public IEnumerator GetAllDataID()
        {
            for (int i = 0; i < m_listDatas.Count; i++)
            {
                yield return m_listDatas[i].RoleID;
            }
        }

        //Find某人的基础角色数据.
        public DynamicCharactorData _FindData(int ID)
        {
            // Linear scan that returns the first match, or null when the list is empty or no
            // RoleID matches.
            for (int i = 0; i < m_listDatas.Count; i++)
            {
                if (m_listDatas[i].RoleID == ID)
                {
                    return m_listDatas[i];
                }
            }

            return null;
        }
    }
}
