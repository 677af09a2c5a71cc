/*
 * Singleton that stores an alert's text, title and button flags, gets the alert view from the
 * object cache pool when there is none, parents it under the given object or the camera tagged
 * camera_main, and has its AlertUIScript lay itself out from the stored strings. onClick destroys
 * the view whichever button was pressed. AlertUIScript reads the gap and minimum-size constants
 * below.
 */
using System;
using UnityEngine;
using selneRo;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.AlertScript
{
    public class AlertManager : TSingleton<AlertManager>, IDisposable
    {
        public const int titleGapTop = 10;
        public const int textGapTop = 10;
        public const int buttonGapTop = 10;
        public const int buttonGapBotton = 10;
        public const int buttonGapLeft = 20;
        public const int textPadding = 20;

        public const int MinWidth = 300;
        public const int MinHeight = 125;

        public const string YES = "yes";
        public const string NO = "no";
    
        GameObject alertView;
        AlertUIScript alertUIScript;
        public string strTitle;
        public string strText;
        /// <summary>
        /// Button flags are tokens separated by '|'; "yes" and "no" pick the confirm and cancel
        /// buttons.
        /// </summary>
        public string strFlags = string.Empty;


        public void show(string _text, string _title, string flags, GameObject parent = null)
        {
            strText = _text;
            strTitle = _title;
            strFlags = flags;

            // The view is fetched only when none exists; after onClick destroys it, Unity's null
            // check is true again, so the next show fetches a fresh one.
            if (alertView == null)
            {
                alertView = galvaTra.MemCache.GameObjectCachePool.GameObjectCacheMgr.GetInstance().GetObject(DataManager.GlobalDefine.AlertPrefab, Vector3.zero, false) as GameObject;
                alertUIScript = alertView.GetComponent<AlertUIScript>();
            }
            // With no parent given, the first camera tagged camera_main becomes the parent; one of
            // these must exist because the parent is used below.
            if (parent == null)
            {
                // 父节点、找到相机
                foreach (Camera camera in Camera.allCameras)
                {
                    if (camera.CompareTag("camera_main"))
                    {
                        parent = camera.gameObject;
                        break;
                    }
                }
            }
            alertView.transform.parent = parent.transform;
            // Local transform is reset so the dialog sits at the parent's origin with unit scale
            // and no rotation, whatever the pooled object held before.
            alertView.transform.localPosition = new Vector3(0, 0, 0);
            alertView.transform.localScale = new Vector3(1, 1, 1);
            alertView.transform.localRotation = Quaternion.Euler(0, 0, 0);
            alertUIScript.show();
    
        }

        public void onClick(bool isBool)
        {
            if (isBool)
            {
                // 确定
            }
            else
            {
                // 取消
            }
            // The view is destroyed for both answers; the two branches take no action of their
            // own.
            NGUITools.Destroy(alertView.gameObject);
        }

        public void Dispose()
        {

        }
    }
}
