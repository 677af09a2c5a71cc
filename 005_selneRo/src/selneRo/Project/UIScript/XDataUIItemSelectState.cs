/*
 * Selection state with item type, highlight, callback and disable flag; Awake binds it by type
 * name.
 */
using System;
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
   public class XDataUIItemSelectState : MonoBehaviour {

        public SelectItemDefine.ItemType selectItemType;
        public GameObject highLight;
        /// <summary>
        /// Unity does not serialize delegates, so this stays null until code assigns it.
        /// </summary>
        public Action<GameObject> onSelected;
        public bool disableAfterSelected = true;

        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
        }
        
        // Use this for initialization
         void Start () {
	
        }
    }
}
