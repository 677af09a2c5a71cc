/*
 * Singleton that builds random names from six pipe-separated text lists loaded through FS.Load.
 * GetRandName returns a surname plus a given name 71 times in 100 and one English-list entry
 * otherwise. Clear and Dispose drop the lists; the next GetRandName reloads them through Init.
 */
using System;
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class RandomNameManager : cybeZo.TSingleton<RandomNameManager>, IDisposable
    {
        String[] strNames;
        private const string FILE = "res/Data/Names";
        //-------------------------------------------------
        System.Random rnd = new System.Random();

        //-------------------------------------------------
        public RandomNameManager()
        {
            TextAsset textAsset = cybeZo.FS.Load<TextAsset>(FILE);
            strNames = textAsset.text.Split('|');

            // The constructor loads all six lists, so a fresh instance is ready without calling
            // Init.
            Init();
        }
        //-------------------------------------------------
        public string GetRandName()
        {
            // Only the English list is checked, which is enough after Clear because Clear nulls
            // all six together.
            if (item_Englist == null)
            {
                Init();
            }
            // Range(0, 1000000) gives 0 to 999999; % 100 maps that to 0-99, and <= 70 accepts 71
            // of the 100 values.
            if (UnityEngine.Random.Range(0, 1000000) % 100 <= 70)
            {
                // Buckets are 0-20 (21 values), 21-40, 41-60 and 61-80 (20 each), and 81-99 (19).
                // The last two buckets both use WSingle, so a female single name is picked 39
                // times in 100.
                int chance = UnityEngine.Random.Range(0, 1000000) % 100;
                if (chance <= 20)
                {
                    return GetSub(item_China_Xing) + GetSub(item_China_MDouble);
                }
                else if (chance <= 40 && chance > 20)
                {
                    return GetSub(item_China_Xing) + GetSub(item_China_WDouble);
                }
                else if (chance <= 60 && chance > 40)
                {
                    return GetSub(item_China_Xing) + GetSub(item_China_MSingle);
                }
                else if (chance <= 80 && chance > 60)
                {
                    return GetSub(item_China_Xing) + GetSub(item_China_WSingle);
                }
                else if (chance <= 100 && chance > 80)
                {
                    return GetSub(item_China_Xing) + GetSub(item_China_WSingle);
                }
            }
            else
            {
                return GetSub(item_Englist);
            }
            return "null";
        }
        private string[] item_Englist;
        private string[] item_China_Xing;
        private string[] item_China_MDouble;
        private string[] item_China_WDouble;
        private string[] item_China_MSingle;
        private string[] item_China_WSingle;
        public void Dispose()
        {
            Clear();
        }

        public void Clear()
        {
            item_Englist = null;
            item_China_Xing = null;
            item_China_MDouble = null;
            item_China_WDouble = null;
            item_China_MSingle = null;
            item_China_WSingle = null;
        }
        private string GetSub(string[] items)
        {
            // The int overload excludes the upper bound, so the index runs from 0 to Length - 1.
            int itemIndex = UnityEngine.Random.Range(0, items.Length);
            return items[itemIndex];
        }

        private string[] Load(string name)
        {
            TextAsset textAsset = cybeZo.FS.Load<TextAsset>(name);
            // Split always returns at least one element, so the lists are never empty; adjacent
            // separators yield empty names.
            return textAsset.text.Split('|');
        }
        public void Init()
        {
            item_China_MDouble = Load("res/Data/Name_China_MDouble");
            item_China_MSingle = Load("res/Data/Name_China_MSingle");
            item_China_WDouble = Load("res/Data/Name_China_WDouble");
            item_China_WSingle = Load("res/Data/Name_China_WSingle");
            item_China_Xing = Load("res/Data/Name_China_Xing");
            item_Englist = Load("res/Data/Name_English");
        }
    }
}
