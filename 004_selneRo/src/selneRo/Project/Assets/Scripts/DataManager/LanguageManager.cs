using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using cybeZo;
using selneRo.DataManager.UIString;
using selneRo.GameLogic.UILogic;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// The languages of configs/LanguageType (RECORD ID, name, Dir) and the one chosen, kept in
    /// PlayerPrefs; the first record is the language until one is chosen.
    /// </summary>
    public class LanguageManager : TSingleton<LanguageManager>, IDisposable
    {
        public enum LANGUAGE
        {
            CHINESE = 1,
            CHINESE_T = 2,
            ENGLISH = 3,
            KOREAN = 4,
            JAPANESE = 5,
        }

        public enum LanguageType
        {
            Zhongwen = 1,
        }

        /// <summary>
        /// One language: name is its button's object name, Dir the folder of its configs; nLanIdUp
        /// and nLanIdDown are the UIString ids of its button's caption and of its own name.
        /// </summary>
        public class LanguageTypeData
        {
            public int ID;
            public string name = string.Empty;
            public string Dir = string.Empty;
            /// <summary>UI string ids of the language's caption and of its own name.</summary>
            public int nLanIdUp;
            public int nLanIdDown;
        }

        private const string CUR_LANGUAGE_KEY = "CurLanguageType";

        private Dictionary<int, LanguageTypeData> m_dicLanguageTypeData = new Dictionary<int, LanguageTypeData>();

        private int m_defaultLanguageId = 0;

        /// <summary>
        /// The login channel, set by the hall scene.
        /// </summary>
        public int ChannelId { get; set; }

        public Dictionary<int, LanguageTypeData> DicLanguageTypeData
        {
            get { return m_dicLanguageTypeData; }
        }

        public LanguageManager()
        {
            _Init();
            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.UserSetLanguageType, _OnUserSetLanguageType);
        }

        /// <summary>
        /// The settings page's language pick (a byte): the language is the client's own, so it is answered at once
        /// with the language id, on which the page switches and reloads the texts.
        /// </summary>
        private void _OnUserSetLanguageType(object param)
        {
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UserSetLanguageTypeResult, (int)(byte)param);
        }

        private void _Init()
        {
            m_dicLanguageTypeData.Clear();
            m_defaultLanguageId = 0;
            MemoryStream memStream = FS.Loadconfigs_MemoryStream("configs/LanguageType");
            if (memStream == null)
            {
                return;
            }
            XmlReader reader = XmlReader.Create(memStream);
            while (reader.Read())
            {
                if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == "RECORD"))
                {
                    LanguageTypeData data = new LanguageTypeData();
                    data.ID = Convert.ToInt32(reader["ID"]);
                    data.name = reader["name"] ?? string.Empty;
                    data.Dir = reader["Dir"] ?? string.Empty;
                    data.nLanIdUp = Convert.ToInt32(reader["nLanIdUp"]);
                    data.nLanIdDown = Convert.ToInt32(reader["nLanIdDown"]);
                    if (m_dicLanguageTypeData.Count == 0)
                    {
                        m_defaultLanguageId = data.ID;
                    }
                    m_dicLanguageTypeData[data.ID] = data;
                }
            }
            reader.Close();
        }

        public void ReInit()
        {
            _Init();
        }

        public int GetCurLanguageId()
        {
            int id = PlayerPrefs.GetInt(CUR_LANGUAGE_KEY, m_defaultLanguageId);
            return m_dicLanguageTypeData.ContainsKey(id) ? id : m_defaultLanguageId;
        }

        /// <summary>
        /// The folder name of the current language (L_En, L_CHS ...).
        /// </summary>
        public string GetCurLanguageName()
        {
            LanguageTypeData data;
            if (m_dicLanguageTypeData.TryGetValue(GetCurLanguageId(), out data))
            {
                return data.Dir;
            }
            return string.Empty;
        }

        public void setCurLanguageType(int languageId)
        {
            PlayerPrefs.SetInt(CUR_LANGUAGE_KEY, languageId);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Reads the language's texts again after a change of language.
        /// </summary>
        public IEnumerator SynReLoadConfig()
        {
            TSingleton<UIStringDataManager>.GetInstance().ReInit();
            yield return null;
        }

        public void Dispose()
        {
            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.UserSetLanguageType, _OnUserSetLanguageType);
            m_dicLanguageTypeData.Clear();
        }
    }
}
