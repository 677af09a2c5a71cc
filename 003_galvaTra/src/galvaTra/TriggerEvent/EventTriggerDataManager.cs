/*
 * Keeps the trigger data tables as a singleton: a base table loaded when the instance is built and
 * an optional extra table that LoadExData swaps in, whose entries override base entries with the
 * same id in GetData.
 */
using System;
using UnityEngine;

using evvaRa.TriggerEvent;
using cybeZo;

namespace galvaTra.TriggerEvent
{
    public class EventTriggerDataManager : TSingleton<EventTriggerDataManager>, System.IDisposable
    {
        TriggerDataObject m_data = null;
        TriggerDataObject m_dataEx = null;
        
        public EventTriggerDataManager()
        {
            Init();
        }
        public void Init()
        {
            m_data = FS.LoadConfigInstance("configs/TriggerDataObject") as TriggerDataObject;
            if (m_data == null)
            {
                Debug.LogError("Load configs/TriggerDataObject error.");
            }
        }

        public void Dispose()
        {
            m_data = null;
            m_dataEx = null;
        }

        public void LoadExData(string strFile)
        {
            // For strFile Stage1 the path is configs/Stage1_TriggerDataObject; a failed load logs
            // and leaves the extra table null, so lookups use only the base table.
            string filename = string.Format("configs/{0}_TriggerDataObject", strFile);
            m_dataEx = FS.LoadConfigInstance(filename) as TriggerDataObject;
            if (m_dataEx == null)
            {
                Debug.LogError("Load error." + filename);
            }
        }

        public void RemoveExData() {
            m_dataEx = null;
        }
        
        /// <summary>
        /// Returns null when neither loaded table holds the id.
        /// </summary>
        public TriggerData GetData(int id)
        {
            if (null != m_dataEx)
            {
                TriggerData data = m_dataEx.GetData(id);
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
