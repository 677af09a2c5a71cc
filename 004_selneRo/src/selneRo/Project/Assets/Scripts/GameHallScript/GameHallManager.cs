/*
 * Singleton that keeps one hall UI object alive at a time. SetCurUI takes the named object from
 * the GameObjectCacheMgr pool, parents it under the camera tagged MainCamera, and only then
 * destroys the previous one. Dispose forgets both fields without destroying anything.
 */
using System;
using UnityEngine;
using selneRo.Project.Assets.Scripts.GameHallScript;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using galvaTra.MemCache.GameObjectCachePool;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.GameHallScript
{
    public class GameHallManager : TSingleton<GameHallManager>, IDisposable
    {
        private string _currentUI = string.Empty;
        private GameObject _currentGameObject = null;

        public void SetCurUI(string uiName)
        {
            // Asking for the current UI again does nothing.
            if (_currentUI == uiName)
            {
                return;
            }

            _currentUI = uiName;
            // GetObject must return a GameObject for this name, since a null here would throw at
            // the transform access below.
            GameObject newGameObject = (GameObject)TSingleton<GameObjectCacheMgr>.GetInstance().GetObject(_currentUI, Vector3.zero, false);

            for (int i = 0; i < Camera.allCameras.Length; i++)
            {
                if (Camera.allCameras[i].CompareTag("MainCamera"))
                {
                    newGameObject.transform.parent = Camera.allCameras[i].gameObject.transform;
                    break;
                }
            }

            // Scale is set after parenting. If no camera is tagged MainCamera, the object stays at
            // the scene root.
            newGameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            if (_currentGameObject != null)
            {
                NGUITools.Destroy(_currentGameObject);
            }
            _currentGameObject = newGameObject;
        }

        public void Dispose()
        {
            _currentUI = string.Empty;
            _currentGameObject = null;
        }
    }
}
