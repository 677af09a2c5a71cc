/*
 * SoundData describes one sound entry in Unity-serialized private fields behind plain get/set
 * properties: an ID, a resource path, looping and interrupt flags, a default volume, a play
 * probability and a pitch range. SoundDataObject is a ScriptableObject asset that keeps these
 * entries in a serialized list. Init builds a dictionary from ID to entry, and GetData reads that
 * dictionary whenever it holds entries; otherwise GetData searches the list linearly. AddData and
 * RemoveData change only the list, so once Init has filled the dictionary, their effect reaches
 * GetData only after the next Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace evvaRa.Sound
{
    [System.Serializable]
    public class SoundData 
    {
        [SerializeField]
        private int m_iID = 0;       //ID
        [SerializeField]
        private string m_strResPath = string.Empty; //资源路径
        [SerializeField]
        private bool m_bLoop = false;
        [SerializeField]
        private bool m_bCancel = false; //是否可以打断音乐
        [SerializeField]
        private float m_defVolume = 1.0f;

        [SerializeField]
        private string m_strName = string.Empty;
        /// <summary>
        /// Probability and both pitch bounds start at 1.0. SoundDataManager fills them from percent
        /// values divided by 100.
        /// </summary>
        [SerializeField]
        private float m_Probability = 1.0f;
        [SerializeField]
        private float m_minPitch = 1.0f;
        [SerializeField]
        private float m_maxPitch = 1.0f;

        /// <summary>
        /// Keeps every field at its initializer: ID 0, empty path, no loop, volume 1.0.
        /// </summary>
        public SoundData()
        {
        }

        public SoundData(int ID, string res)
        {
            m_iID = ID;
            m_strResPath = res;
        }

        public int ID
        {
            set
            {
                m_iID = value;
            }
            get
            {
                return m_iID;
            }
        }

        public string ResPath
        {
            set
            {
                m_strResPath = value;
            }
            get
            {
                return m_strResPath;
            }
        }

        public bool Loop
        {
            set
            {
                m_bLoop = value;
            }
            get
            {
                return m_bLoop;
            }
        }

        public bool isCancel
        {
            set
            {
                m_bCancel = value;
            }
            get
            {
                return m_bCancel;
            }
        }

        public float Volume
        {
            set
            {
                m_defVolume = value;
            }
            get
            {
                return m_defVolume;
            }
        }

        public string Name
        {
            get
            {
                return m_strName;
            }
            set
            {
                m_strName = value;
            }
        }

        public float Probability
        {
            get
            {
                return m_Probability;
            }
            set
            {
                m_Probability = value;
            }
        }

        public float MinPitch
        {
            get
            {
                return m_minPitch;
            }
            set
            {
                m_minPitch = value;
            }
        }

        public float MaxPitch
        {
            get
            {
                return m_maxPitch;
            }
            set
            {
                m_maxPitch = value;
            }
        }
    }

    public class SoundDataObject : ScriptableObject
    {
        [HideInInspector()]
        [SerializeField]
        private List<SoundData> m_listDatas = new List<SoundData>();

        /// <summary>
        /// Not marked SerializeField, and Unity does not serialize Dictionary fields, so the
        /// dictionary is empty after the asset loads until Init runs.
        /// </summary>
        private Dictionary<int, SoundData> m_mapDatas = new Dictionary<int, SoundData>();
        
        /// <summary>
        /// 載入的聲音數量
        /// </summary>
        public int DataCount 
        {
            get
            {
                return m_listDatas.Count;
            }
        }

        /// <summary>
        /// 建立ID到声音信息的映射
        /// </summary>
        public void Init()
        {
            // Clearing first makes Init safe to call again after the list changes. Dictionary.Add
            // throws an ArgumentException if two entries share an ID. AddData keeps IDs unique,
            // but SoundList hands out the list itself, so entries added through it skip that
            // check.
            m_mapDatas.Clear();
            for (int i = 0; i < m_listDatas.Count; i++)
            {
                m_mapDatas.Add(m_listDatas[i].ID, m_listDatas[i]);
            }
        }

        /// <summary>
        /// Returns false for null or for an ID already in the list. Otherwise the entry goes into
        /// the list only, not the dictionary.
        /// </summary>
        public bool AddData(SoundData data)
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

        /// <summary>
        /// Removes the first entry with that ID and does nothing for an unknown ID. The dictionary
        /// keeps whatever it held.
        /// </summary>
        public void RemoveData(int ID)
        {
            SoundData data = _FindData(ID);
            if (data != null)
            {
                m_listDatas.Remove(data);
            }
        }

        public SoundData GetData(int ID)
        {
            // An empty dictionary means Init has not run or the list was empty, so the list is
            // searched instead. Once the dictionary is filled, a missing ID yields null from
            // TryGetValue.
            if (m_mapDatas.Count > 0)
            {
                SoundData data;
                m_mapDatas.TryGetValue(ID, out data);
                return data;
            }
            else
            {
                return _FindData(ID);
            }
        }

        /// <summary>
        /// 取得所有信息ID
        /// </summary>
        /// <returns></returns>
        public List<int> GetAllDataID()
        {
            // IDs come in list order, and a duplicate in the list appears twice.
            List<int> ids = new List<int>();
            for (int i = 0; i < m_listDatas.Count; i++)
            {
                ids.Add(m_listDatas[i].ID);
            }
            return ids;
        }

        public List<SoundData> SoundList
        {
            get
            {
                return m_listDatas;
            }
        }
        
        /// <summary>
        /// Linear search that returns the first entry with the ID, or null if there is none.
        /// </summary>
        public SoundData _FindData(int ID)
        {
            return m_listDatas.Find(
                delegate(SoundData data)
                {
                    return data.ID == ID;
                }
                );
        }
    }
}
