/*
 * Stored pairs are kept sorted by type and sent together through RemoteManager; Dispose empties
 * the store.
 */
using System;
using System.Collections.Generic;
using LitJson;
using cybeZo;
using selneRo.Project.Assets.Scripts.RemoteScript;

namespace selneRo.GameLogic.UserSetting
{
    /// <summary>
    /// Settings the game server keeps for the player: UpdateSetting stores a setting's two values
    /// by type, RequestSetting sends every stored setting.
    /// </summary>
    public class UserSettingManager : TSingleton<UserSettingManager>, IDisposable
    {
        private SortedDictionary<byte, byte[]> m_settings = new SortedDictionary<byte, byte[]>();

        public void UpdateSetting(byte type, byte value1, byte value2)
        {
            // A repeated type overwrites: UpdateSetting(3, 1, 0) then (3, 2, 0) leaves one entry,
            // sent as type 3, value1 2, value2 0.
            m_settings[type] = new byte[] { value1, value2 };
        }

        public void RequestSetting()
        {
            List<Dictionary<string, int>> list = new List<Dictionary<string, int>>();
            // SortedDictionary yields keys in ascending order, so settings go out sorted by type;
            // with nothing stored, an empty array is sent.
            foreach (KeyValuePair<byte, byte[]> pair in m_settings)
            {
                Dictionary<string, int> item = new Dictionary<string, int>();
                item["type"] = pair.Key;
                item["value1"] = pair.Value[0];
                item["value2"] = pair.Value[1];
                list.Add(item);
            }
            JsonData req = new JsonData();
            // Serialising the list and parsing it back turns it into a JsonData array that the
            // request body can hold.
            req["settings"] = JsonMapper.ToObject(JsonMapper.ToJson(list));
            TSingleton<RemoteManager>.GetInstance().SendMessage((int)RemoteManager.MessageId.REQ_USER_SETTING, req);
        }

        public void Dispose()
        {
            m_settings.Clear();
        }
    }
}
