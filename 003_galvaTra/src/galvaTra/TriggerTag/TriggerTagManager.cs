/*
 * Holds the trigger tag tables as a singleton: a base table loaded at construction and an optional
 * extra table from LoadExData, which GetData checks first before falling back to the base.
 */
using System;

using evvaRa.TriggerTag;
using cybeZo;

namespace galvaTra.TriggerTag
{
    public class TriggerTagManager : TSingleton<TriggerTagManager>, System.IDisposable
    {
        TriggerTagDataObject m_data = null;
        TriggerTagDataObject m_dataEx = null;

        public TriggerTagManager()
        {
            Init();
        }
        public void Init() { 
            m_data = FS.LoadConfigInstance("configs/TriggerTagDataObject") as TriggerTagDataObject;
        }

        public void Dispose()
        {
            m_data = null;
            m_dataEx = null;
        }

        public void LoadExData(string strFile)
        {
            // A failed load here logs nothing and just leaves the extra table null, replacing any
            // earlier one, so lookups fall back to the base table.
            m_dataEx = FS.LoadConfigInstance(string.Format("configs/{0}_TriggerTagDataObject", strFile)) as TriggerTagDataObject;
        }

        public void RemoveExData()
        {
            m_dataEx = null;
        }

        public TriggerTagData GetData(int id)
        {
            if (null != m_dataEx)
            {
                TriggerTagData data = m_dataEx.GetData(id);
                if (data != null)
                {
                    return data;
                }
            }
            if (null == m_data)
            {
                return null;
            }
            return m_data.GetData(id);
        }
    }


}
