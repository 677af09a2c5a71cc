/*
 * Singleton for the character-creation screen that builds the hero icon grid and keeps the chosen
 * name and icon id in static fields, which the name input, random-name button and icons write.
 * InitHeroIconList makes one icon per entry in CharManager's ChatIconDic, places them two per
 * column and selects the first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using selneRo;
using cybeZo;
using galvaTra.MemCache.GameObjectCachePool;
using selneRo.Project.Assets.Scripts.DataManager.Char;
using selneRo.Project.UIScript;

namespace selneRo.Project.Assets.Scripts.CreatMasterScript
{
    public class CreateManager : TSingleton<CreateManager>, IDisposable
    {
        /// <summary>
        /// 玩家名字
        /// </summary>
        public static string userName;
        /// <summary>
        /// 玩家选择的icon
        /// </summary>
        public static int iconIndex = 1;

    
        /// <summary>
        /// 创建icon列表
        /// </summary>
        /// <param name="obj">放置icon的父节点</param>
        /// <param name="prefabObj">icon节点的Preobj</param>
        /// <param name="startVect">开始坐标</param>
        /// <param name="intervalVect">坐标增量</param>
        public void InitHeroIconList(GameObject obj,GameObject prefabObj,Vector3 startVect,Vector3 intervalVect)
        {
            // Counts icons placed so far; it picks each icon's column and row.
            int i = 0;// 计数器
            // 循环列表
            foreach (KeyValuePair<int, CharData> pair in CharManager.GetInstance().ChatIconDic)
            {
                GameObject itemObj = GameObjectCacheMgr.GetInstance().CreatCharactorInstanceByPrefab(prefabObj);
                if (itemObj == null)
                {
                    Debug.LogError("CreateManager: InitHeroIconList() item not found!");
                    // A failed creation stops the loop, leaving the icons made so far in place.
                    return;
                }
                
                itemObj.transform.parent = obj.transform;

                itemObj.transform.localScale = new Vector3(1, 1, 1);
                Vector3 tempVect;
                tempVect = new Vector3();
                // Column is i / 2 and row is i % 2: i = 0, 1, 2, 3 gives (0,0), (0,1), (1,0),
                // (1,1) steps of the interval.
                tempVect.x = startVect.x + intervalVect.x * Mathf.Floor(i / 2);
                tempVect.y = startVect.y + intervalVect.y * Mathf.Floor(i % 2);
                tempVect.z = startVect.z;
                itemObj.transform.localPosition = tempVect;
                itemObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
                // Assigning charData also sets the icon's sprite through the property setter.
                itemObj.GetComponent<HeroIcon>().charData = pair.Value;

                if (i == 0)
                {
                    // Only the first icon selects itself, which stores its id in iconIndex;
                    // iconIndex keeps its default of 1 if the dictionary is empty.
                    itemObj.GetComponent<HeroIcon>().ChangeSkin(itemObj);
                    
                }

                i++;
            }
        }
     
        public void Dispose()
        {
        }
   
    }
}
