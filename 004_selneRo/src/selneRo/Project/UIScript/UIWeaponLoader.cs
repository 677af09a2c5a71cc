/*
 * Places a weapon's display model under a UI mount transform. When the cached model is not ready
 * yet, it queues the request and finishes it once the loader reports that model as loaded. Each
 * call for a mount drops any queued request for that mount and destroys its current children, so
 * only the latest weapon ends up there. The static list is shared by all callers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using selneRo.DataManager.WeaponData;
using cybeZo;

namespace selneRo.Project.UIScript
{
    public class UIWeaponLoader
    {
        public enum UseParam
        {
            Param1,
            Param2,
        }

        static List<WeaponLoader_t> m_WeaponLoaders = new List<WeaponLoader_t>();
        /// <summary>
        /// Param1 uses the UIPosition/UIRotation/UIScale set and Param2 uses the set ending in 1.
        /// The mount is posed, and then the model named Model1 plus "_show" is loaded; a Model1 of
        /// "axe01" loads "axe01_show".
        /// </summary>
        public static void ShowWeaponModel(
            Transform weaponRoot, 
            WeaponData weaponData, 
            UseParam useParam)
        {
            if (null == weaponRoot || weaponData == null) return;
            m_WeaponLoaders.RemoveAll(w => w.weaponRoot == weaponRoot);
            int i;
            Transform child;
            for (i = 0; i < weaponRoot.childCount; i++)
            {
                child = weaponRoot.GetChild(i);
                // Destroy is deferred to the end of the frame, so childCount does not shrink
                // during this loop and every child is visited.
                UnityEngine.Object.Destroy(child.gameObject);
            }

            Vector3 showPos, showRota;
            float showScale = 1.0f; 
            if (useParam == UseParam.Param1)
            {
                showPos = weaponData.UIPosition;
                showRota = weaponData.UIRotation;
                showScale = weaponData.UIScale;
            }
            else 
            {
                showPos = weaponData.UIPosition1;
                showRota = weaponData.UIRotation1;
                showScale = weaponData.UIScale1;
            }

            weaponRoot.localPosition = showPos;
            weaponRoot.localRotation = Quaternion.Euler(showRota);
            _ShowWeaponModelImp(weaponRoot, weaponData.Model1 + "_show", showScale, onNotifyLoadWeaponComplete);
        }

        static void onNotifyLoadWeaponComplete(string modelKey) 
        {
            // Walks the list backwards so that RemoveAt does not skip the next entry. The retry
            // passes no callback, so a request is queued at most once per load notice.
            for (int i = m_WeaponLoaders.Count - 1; i >= 0;--i )
            {
                var wl = m_WeaponLoaders[i];
                if (wl.modelKey == modelKey && wl.weaponRoot != null)
                {
                    _ShowWeaponModelImp(wl.weaponRoot, wl.model1, wl.scaleValue, null);
                    m_WeaponLoaders.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Adds nothing if the same model is already queued for the same mount.
        /// </summary>
        static void checkAdd(Transform weaponRoot, string model1,string modelKey,float scaleValue)
        {
            WeaponLoader_t wl = null;
            for (int i = 0; i < m_WeaponLoaders.Count; i++)
            {
                wl = m_WeaponLoaders[i];
                if (wl.model1 == model1 && wl.weaponRoot == weaponRoot)
                {
                    Debug.LogWarning("checkAdd: has found " + model1);
                    return;
                }
            }
            wl = new WeaponLoader_t();
            wl.scaleValue =scaleValue;
            wl.model1 = model1;
            wl.modelKey = modelKey;
            wl.weaponRoot = weaponRoot;
            m_WeaponLoaders.Add(wl);
        }

        class WeaponLoader_t
        {
            public string model1 = null;
            public string modelKey = null;
            public float scaleValue = 0.0f;
            public Transform weaponRoot = null;
        }

        static void _ShowWeaponModelImp(
            Transform weaponRoot, 
            string model1,
            float scaleValue,
            NotifyHandlerString nf)
        {
            // An empty model name is logged and ignored; a null name would throw here.
            if (model1.Length == 0) 
            {
                Debug.LogWarning("_ShowWeaponModelImp: model1=null");
                return;
            }

            var obj = AbMgr.AbResMgr.Instance().LoadCacheModel(model1, nf);
            if (obj == null)
            {
                // A null result means the model is not cached yet. The request is queued under its
                // own name as the key, to be matched by the load notification.
                checkAdd(weaponRoot, model1, model1, scaleValue);
                return;
            }

            var scaleCompent = obj.GetComponent<ParticleScaler>();
            if (scaleCompent == null)
            {
                // The scaler is configured only when it is newly added; an existing scaler keeps
                // its settings.
                scaleCompent = obj.AddComponent<ParticleScaler>();
                scaleCompent.alsoScaleGameobject = false;
                scaleCompent.SendMessage("SetScale", scaleValue, SendMessageOptions.DontRequireReceiver);
            }

            Transform trans = obj.transform;

            trans.parent = weaponRoot.gameObject.transform;
            trans.localPosition = Vector3.zero;
            trans.localRotation = Quaternion.identity;
            trans.localScale = Vector3.one * scaleValue;

            // The model takes the mount's layer so that it is rendered by the same camera as the
            // UI it sits under.
            SetLayer(trans, weaponRoot.gameObject.layer);
        }

        static void SetLayer(Transform transRoot, int layer)
        {
            if (null == transRoot) return;
            // The whole hierarchy, inactive children included, is relayered only when the root's
            // own layer differs.
            if (transRoot.gameObject.layer == layer) return;

            Transform[] childTransform = transRoot.GetComponentsInChildren<Transform>(true);
            if (childTransform != null)
            {
                for (int i = 0; i < childTransform.Length; i++)
                {
                    childTransform[i].gameObject.layer = layer;
                }
            }
        }
    }
}
