/*
 * Stores effect entries in a serialized asset list and looks them up by ID. Before Init is called,
 * _FindData searches the list. Init builds an ID dictionary over the list and marks an entry
 * IsCommon when its ResPath begins with "Effect/Common/". After that, lookups use the dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace evvaRa.FX
{
    public class FXDataObject : ScriptableObject
    {
        [SerializeField]
        private List<FXData> m_listDatas = new List<FXData>();
        
        /// <summary>
        /// Not serialized, so it stays null until Init runs; _FindData checks this to choose how it
        /// searches.
        /// </summary>
        private Dictionary<int,FXData> m_mapDatas;

        public void Init()
        {
            m_mapDatas = new Dictionary<int, FXData>();
            
            foreach (FXData data in m_listDatas)
            {
                // Every entry needs a non-null ResPath, since StartsWith is called on it.
                if (data.ResPath.StartsWith("Effect/Common/"))
                {
                    data.IsCommon = true;
                }
                else
                {
                    data.IsCommon = false;
                }
                // Dictionary.Add throws on a repeated ID, so the list must hold unique IDs when
                // Init is called.
                m_mapDatas.Add(data.ID,data);
            }
            
        }
        //添加数据.
        public bool AddData(FXData data)
        {
            if (data == null)
            {
                return false;
            }

            if (_FindData(data.ID) != null)
            {
                return false;
            }

            m_listDatas.Add(data);
            return true;
        }

        public void RemoveData(int ID)
        {
            FXData xData = _FindData(ID);
            if (xData != null)
            {
                m_listDatas.Remove(xData);
            }
        }

        public FXData GetData(int ID)
        {
            return _FindData(ID);
        }

        public List<int> GetAllDataID()
        {
            List<int> vecDataID = new List<int>();
            for (int i = 0; i < m_listDatas.Count; i++)
            {
                vecDataID.Add(m_listDatas[i].ID);
            }
            return vecDataID;
        }

        /// <summary>
        /// Returns the backing list itself, so changes made through it alter the asset's entries.
        /// </summary>
        public List<FXData> FxDataList
        {
            get { return m_listDatas; }
        }

        public FXData _FindData(int ID)
        {
            if (m_mapDatas != null)
            {
                FXData data ;
                m_mapDatas.TryGetValue(ID, out data);
                return data;
            }
            else
            {
                return m_listDatas.Find(data => data.ID == ID);
            }
        }
    }
}
