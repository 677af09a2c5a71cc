using System;
using System.IO;
using System.Text;
using LitJson;
using UnityEngine;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// The character kept on the device for offline play (kept apart from UserData.cs because it
    /// needs the host's GlobalDefine).
    /// </summary>
    public partial class UserData
    {
        private static string _LocalDataPath()
        {
            return Application.persistentDataPath + "/ServerConfigFiles/UserData";
        }

        /// <summary>
        /// Keeps the character for offline play: the fields as JSON, written as a string of bits
        /// with its CRC in the prefs, which StartModePanel checks before offering offline play.
        /// </summary>
        public void SaveUserLocalData()
        {
            JsonData data = new JsonData();
            data["accountId"] = accountId;
            data["serverId"] = serverId;
            data["charId"] = charId;
            data["charName"] = charName;
            data["charHead"] = charHead;
            data["charCountry"] = charCountry;
            data["charHonorValue"] = charHonorValue;
            data["charCredit"] = charCredit;
            data["charGold"] = charGold;
            byte[] bytes = Encoding.UTF8.GetBytes(data.ToJson());

            StringBuilder bits = new StringBuilder(bytes.Length * 8);
            for (int i = 0; i < bytes.Length; ++i)
            {
                bits.Append(Convert.ToString(bytes[i], 2).PadLeft(8, '0'));
            }
            string path = _LocalDataPath();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, bits.ToString());
            PlayerPrefs.SetString(GlobalDefine.OFFLINE_USERDATA_CRC, SevenZip.CRC.CalculateDigest(bytes, 0, (uint)bytes.Length).ToString("X"));
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Loads the character kept by SaveUserLocalData, for offline play; nothing changes when
        /// there is none.
        /// </summary>
        public void ReadUserLocalData()
        {
            string path = _LocalDataPath();
            if (!File.Exists(path))
            {
                return;
            }
            string bits = File.ReadAllText(path);
            byte[] bytes = new byte[bits.Length / 8];
            for (int i = 0; i < bytes.Length; ++i)
            {
                bytes[i] = Convert.ToByte(bits.Substring(i * 8, 8), 2);
            }
            JsonData data = JsonMapper.ToObject(Encoding.UTF8.GetString(bytes));
            accountId = (int)data["accountId"];
            serverId = (int)data["serverId"];
            charId = (int)data["charId"];
            charName = (string)data["charName"];
            charHead = (int)data["charHead"];
            charCountry = (int)data["charCountry"];
            charHonorValue = (int)data["charHonorValue"];
            charCredit = (int)data["charCredit"];
            charGold = (int)data["charGold"];
        }
    }
}
