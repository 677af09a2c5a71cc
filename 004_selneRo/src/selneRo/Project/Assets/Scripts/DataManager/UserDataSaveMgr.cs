using System;
using UnityEngine;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// The skin and weapon a character last took into battle with each hero, kept in PlayerPrefs
    /// per character so the hero screens can preselect them; 0 when none was saved.
    /// </summary>
    public class UserDataSaveMgr : TSingleton<UserDataSaveMgr>, IDisposable
    {
        private const string SkinKey = "HeroSelectSkin";
        private const string WeaponKey = "HeroSelectWeapon";

        private static string _Key(string kind, int heroID)
        {
            return string.Format("{0}_{1}_{2}", kind, TSingleton<UserData>.GetInstance().charId, heroID);
        }

        public void SaveHeroSelectSkin(int heroID, int skinID)
        {
            PlayerPrefs.SetInt(_Key(SkinKey, heroID), skinID);
            PlayerPrefs.Save();
        }

        public int GetHeroSelectSkin(int heroID)
        {
            return PlayerPrefs.GetInt(_Key(SkinKey, heroID), 0);
        }

        public void SaveHeroSelectWeapon(int heroID, int weaponID)
        {
            PlayerPrefs.SetInt(_Key(WeaponKey, heroID), weaponID);
            PlayerPrefs.Save();
        }

        public int GetHeroSelectWeapon(int heroID)
        {
            return PlayerPrefs.GetInt(_Key(WeaponKey, heroID), 0);
        }

        public void Dispose()
        {
        }
    }
}
