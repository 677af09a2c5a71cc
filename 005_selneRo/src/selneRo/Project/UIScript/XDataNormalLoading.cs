/*
 * Component with no fields; Awake registers its runtime class name with CodeUpdateManager.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataNormalLoading : MonoBehaviour
    {
        /// <summary>
        /// 监听广播
        /// </summary>
        private void Awake()
        {
            CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
        }
        void Start () {
	
        }
	
	
    }
}
