using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using cybeZo;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;

namespace selneRo.GameLogic.Others
{
    /// <summary>
    /// The player's local settings, kept in PlayerPrefs under the SettingDefine keys: numbers as
    /// floats, the rest as text. A key never saved reads as its default. Listeners are told the key
    /// of each saved setting, a number only when the save changes it (NetAcceleratorSetting, hidden, saves
    /// again what it is told of).
    /// </summary>
    public class SystemSettingManager : TSingleton<SystemSettingManager>, IDisposable
    {
        public enum SettingValueType
        {
            SvtFloat,
            SvtStr,
        }

        private const string BackHomeTeach = "BackHomeTeach";

        /// <summary>
        /// Values a setting has before the player first changes it.
        /// </summary>
        private static readonly Dictionary<string, float> m_defaults = new Dictionary<string, float>()
        {
            { SettingDefine.MusicVolume, 1f },
            { SettingDefine.SoundVolume, 1f },
            { SettingDefine.VibrancySwitch, 1f },
            { SettingDefine.EffectQuality, 2f },
            { SettingDefine.SceneQuality, 2f },
            { SettingDefine.ModelQuality, 2f },
            { SettingDefine.ScreenConsolutionScale, 1f },
            { SettingDefine.ViewSensValue, 0.5f },
            { SettingDefine.SkillCancelArea, 0.5f },
            { SettingDefine.CanRecordVideo, 1f },
            { SettingDefine.OnlyWifiDownload, 1f },
            { SettingDefine.FireHP, 0.3f },
        };

        /// <summary>
        /// What a new player starts with: the helpers switched on and the back-home lesson active.
        /// </summary>
        private static readonly Dictionary<string, float> m_newPlayerSettings = new Dictionary<string, float>()
        {
            { SettingDefine.AutoBuyEquip, 1f },
            { SettingDefine.AutoLearnSkill, 1f },
            { SettingDefine.AutoLockHero, 1f },
            { SettingDefine.IntelligentUseSkill, 1f },
            { BackHomeTeach, 1f },
        };

        private Dictionary<string, float> m_values = new Dictionary<string, float>();
        private Dictionary<string, string> m_strValues = new Dictionary<string, string>();
        private UnityAction<string> m_changedListeners = null;

        /// <summary>
        /// Reloads every stored setting from PlayerPrefs.
        /// </summary>
        public void ReadSetting()
        {
            m_values.Clear();
            m_strValues.Clear();
        }

        public float GetSettingValue(string key)
        {
            float value;
            if (m_values.TryGetValue(key, out value))
            {
                return value;
            }

            float defaultValue;
            m_defaults.TryGetValue(key, out defaultValue);
            value = PlayerPrefs.GetFloat(key, defaultValue);
            m_values[key] = value;
            return value;
        }

        public SystemSettingParam GetSystemSettingParam(string key)
        {
            string value;
            if (!m_strValues.TryGetValue(key, out value))
            {
                value = PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key, string.Empty) : null;
                m_strValues[key] = value;
            }
            return value == null ? new SystemSettingParam() : new SystemSettingParam(value);
        }

        public void SaveSetting(string key, float value)
        {
            bool changed = GetSettingValue(key) != value;
            m_values[key] = value;
            PlayerPrefs.SetFloat(key, value);
            PlayerPrefs.Save();
            if (changed)
            {
                _NotifyChanged(key);
            }
        }

        public void SaveSetting(string key, string value, SettingValueType type = SettingValueType.SvtStr)
        {
            if (type == SettingValueType.SvtFloat)
            {
                SaveSetting(key, Convert.ToSingle(value));
                return;
            }

            m_strValues[key] = value;
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
            _NotifyChanged(key);
        }

        public void AddSettingChangedListener(UnityAction<string> listener)
        {
            m_changedListeners += listener;
        }

        public void RemoveSettingChangedListener(UnityAction<string> listener)
        {
            m_changedListeners -= listener;
        }

        /// <summary>
        /// Gives a newly created player the new-player settings and applies them.
        /// </summary>
        public void NewPlayerSetting()
        {
            foreach (KeyValuePair<string, float> pair in m_newPlayerSettings)
            {
                SaveSetting(pair.Key, pair.Value);
            }
            DefaultSettingDefine.SystemDefaultSetting();
        }

        public bool IsActivedBackHomeTeach()
        {
            return GetSettingValue(BackHomeTeach) > 0;
        }

        /// <summary>
        /// The player has gone home by themselves once: the lesson is not shown again.
        /// </summary>
        public void CancelBackHomeTeach()
        {
            if (IsActivedBackHomeTeach())
            {
                SaveSetting(BackHomeTeach, 0f);
            }
        }

        private void _NotifyChanged(string key)
        {
            if (m_changedListeners != null)
            {
                m_changedListeners(key);
            }
        }

        public void Dispose()
        {
            m_values.Clear();
            m_strValues.Clear();
            m_changedListeners = null;
        }
    }
}
