/*
 * Selection highlight driven by plain object activation rather than animation. highLightType picks
 * the style: T1 turns one highlight object on and off with the selection, and T2 switches between
 * a selected object and an unselected object so that only the matching one is active.
 * SetSelectedDisplay routes through Invoke to the static callback for the chosen type. Awake
 * copies every setting from an XDataCommonHighLight on the same object when one is present.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    using Object = UnityEngine.Object;

    public class CommonHighLight : UIItemHighLight
    {
        /// <summary>
        /// 高亮元素的类型
        /// </summary>
        public HighLightType highLightType;

        /// <summary>
        /// 类型1高亮元素
        /// </summary>
        public GameObject type1_highLight;

        /// <summary>
        /// 类型2选中状态
        /// </summary>
        public GameObject type2_selectState;

        /// <summary>
        /// 类型2未选中状态
        /// </summary>
        public GameObject type2_unselectState;

        /// <summary>
        /// 类型1高亮回调函数
        /// </summary>
        static void Type1_Callback(bool isSelected, GameObject highLight)
        {
            // Unity's bool test is false for a missing or destroyed object, so an unset slot is
            // simply skipped.
            if (highLight)
            {
                highLight.SetActive(isSelected);
            }
        }

        /// <summary>
        /// 类型2高亮回调函数
        /// </summary>
        static void Type2_Callback(bool isSelected, GameObject selectState, GameObject unselectState)
        {
            if (selectState)
            {
                selectState.SetActive(isSelected);
            }

            if (unselectState)
            {
                // The unselected object gets the inverse flag: with isSelected true, the select
                // object is on and the unselect object is off.
                unselectState.SetActive(!isSelected);
            }
        }

        /// <summary>
        /// 直接设置选中状态显示
        /// </summary>
        protected override void SetSelectedDisplay(bool isSelected)
        {
            // Unlike AlphaHighLight, the base display logic is not called here; only the callback
            // for the chosen type runs.
            Invoke(isSelected);
        }

        private void Invoke(bool isSelected)
        {
            // A highLightType other than T1 or T2 matches no case and leaves every object as it
            // is.
            switch (highLightType)
            {
                case HighLightType.T1:
                    {
                        Type1_Callback(isSelected, type1_highLight);
                        break;
                    }
                case HighLightType.T2:
                    {
                        Type2_Callback(isSelected, type2_selectState, type2_unselectState);
                        break;
                    }
            }
        }

        /// <summary>
        /// after all data is initialized
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // init from data class
            XDataCommonHighLight data = GetComponent<XDataCommonHighLight>();
            if (data != null)
            {
                enabled = data.enabled;
                selectItemType = data.selectItemType;
                invokeByClick = data.invokeByClick;
                disableAfterSelected = data.disableAfterSelected;

                type1_highLight = data.type1_highLight;
                type2_selectState = data.type2_selectState;
                type2_unselectState = data.type2_unselectState;
                highLightType = data.highLightType;
            }
        }
    }
}
