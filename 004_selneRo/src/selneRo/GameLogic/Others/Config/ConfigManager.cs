using System;
using LitJson;
using cybeZo;
using selneRo.GameLogic.Others.Config.ConfigDefine;

namespace selneRo.GameLogic.Others.Config
{
    /// <summary>
    /// Configs the game server pushes by kind (double-award times, new achievements…): each
    /// arrival is told to onReceive with its kind.
    /// </summary>
    public class ConfigManager : TSingleton<ConfigManager>, IDisposable
    {
        public const int MSG_CONFIG_NOTIFY = 8701;

        public event Action<ConfigType> onReceive;

        public ConfigManager()
        {
            HallRequest.Listen(MSG_CONFIG_NOTIFY, OnConfigNotify);
        }

        /// <summary>
        /// {type}.
        /// </summary>
        public void OnConfigNotify(JsonData data)
        {
            ConfigType type = (ConfigType)HallRequest.GetInt(data, "type");
            if (onReceive != null)
            {
                onReceive(type);
            }
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_CONFIG_NOTIFY, OnConfigNotify);
        }
    }
}
