/*
 * Holds highlight settings and a selection callback; Awake passes its type name and object to
 * CodeUpdateManager's bind.
 */
using System;
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataUIItemHighLight : MonoBehaviour
    {
        public UIHighLightType selectItemType;
        public bool invokeByClick = true;
        public bool disableAfterSelected = true;

        /// <summary>
        /// A plain delegate field: it is null until assigned, and an assignment replaces every
        /// subscriber.
        /// </summary>
        public System.Action<GameObject> onSelected;

        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
        }
    }
}
