using System;
using UnityEngine;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Highlight data for a selectable item. onSelected is null until a listener is assigned.
    /// </summary>
    public class XDataUIItemHighLight : MonoBehaviour
    {
        public UIHighLightType selectItemType;
        /// <summary>
        /// When true, a click is meant to trigger the selection.
        /// </summary>
        public bool invokeByClick = true;
        public bool disableAfterSelected = true;

        public System.Action<GameObject> onSelected;

        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
        }
    }

    /// <summary>
    /// The values are numbered from 0 in the order listed. Inserting an entry shifts every later
    /// value, including values already serialized.
    /// </summary>
    public enum UIHighLightType
    {
        Equipment = 0, // 装备栏
        BagShop,
        BagSell,
        SkillOther,
        SkillMp,
        SkillMain,
        SkillNormal,
    }
}
