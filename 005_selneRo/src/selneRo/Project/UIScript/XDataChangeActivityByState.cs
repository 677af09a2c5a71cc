/*
 * Holds state numbers, a target object and a flag; Awake hands its type name and object to
 * CodeUpdateManager's bind.
 */
using System.Collections.Generic;
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataChangeActivityByState : MonoBehaviour
    {
        /// <summary>
        /// Starts empty, not null.
        /// </summary>
        public List<int> activeStateList = new List<int>();
        public GameObject objTarget ;
        public bool useOffsetSetActive = false;
        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
        }
    }
}
