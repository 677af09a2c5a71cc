/*
 * Highlight subclass of XDataUIItemHighLight holding a HighLightType value, a type-1 highlight
 * object and separate type-2 select and unselect state objects; Awake registers its runtime class
 * name with CodeUpdateManager.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataCommonHighLight : XDataUIItemHighLight
    {
        /// <summary>
        /// 高亮特效类型
        /// </summary>
        public HighLightType highLightType ;
        public GameObject type1_highLight;
        /// <summary>
        /// 选择 与 取消选择时候的状态可能不一样，特别提出
        /// </summary>
        public GameObject type2_selectState;
        public GameObject type2_unselectState;
        private void Awake()
        {
            CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
        }
        void Start () {
        }
	
	
    }
}
