/*
 * Groups highlightable items by UIHighLightType in a static dictionary that all instances share.
 * Selecting one item notifies every active item in its group, so the chosen item shows as selected
 * and the others clear. Items register in Awake and unregister in OnDestroy. Selection comes from
 * NGUI OnClick when invokeByClick is true, or from setting IsSelected. Subclasses supply the
 * visual through SetSelectedDisplay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class UIItemHighLight : MonoBehaviour, IUIItemHighLight
    {
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // The setter always runs _SetSelected, even for an unchanged value. True
                // broadcasts to the whole group, while false only clears this item.
                _isSelected = value;
                _SetSelected(_isSelected);
            }
        }

        public UIHighLightType selectItemType;
        public bool invokeByClick = true;
        public bool disableAfterSelected = true;

        public Action<GameObject> onSelected;


        void OnClick()
        {
            if (!invokeByClick)
            {
                return;
            }

            IsSelected = true;
        }

        void _SetSelected(bool isSelect)
        {
            // Only items active in the hierarchy are notified, so inactive members keep their old
            // display and _isSelected value. An unregistered type is logged and nothing changes.
            if (isSelect)
            {
                if (!_selectedItemManager.ContainsKey(selectItemType))
                {
                    Debug.Log("xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx" + selectItemType);
                    return;
                }

                for (int i = 0; i < _selectedItemManager[selectItemType].Count; i++)
                {
                    if (_selectedItemManager[selectItemType][i].gameObject.activeInHierarchy)
                    {
                        _selectedItemManager[selectItemType][i].OnItemSelected(this);
                    }
                }
            }
            else
            {
                OnItemSelected(null);
            }
        }

        void OnItemSelected(UIItemHighLight selectedItem)
        {
            // When disableAfterSelected is true, the chosen item's collider is disabled so it
            // cannot be clicked again, and then onSelected fires. Every other item gets its
            // collider back.
            if (this == selectedItem)
            {
                if (disableAfterSelected && null != mCachedCollider)
                {
                    mCachedCollider.enabled = false;
                }
                SetSelectedDisplay(true);

                if (null != onSelected)
                {
                    onSelected(gameObject);
                }
            }
            else
            {
                if (disableAfterSelected && null != mCachedCollider)
                {
                    mCachedCollider.enabled = true;
                }

                // A deselected item no longer tells itself selected.
                _isSelected = false;
                SetSelectedDisplay(false);
            }
        }

        protected virtual void SetSelectedDisplay(bool isSelected)
        {

        }

        /// <summary>
        /// Clears every registered item of the type, inactive ones included, without firing
        /// onSelected.
        /// </summary>
        public static void ClearSelectedStateByType(UIHighLightType selectItemType)
        {
            if (_selectedItemManager.ContainsKey(selectItemType))
            {
                for (int i = 0; i < _selectedItemManager[selectItemType].Count; i++)
                {
                    _selectedItemManager[selectItemType][i].OnItemSelected(null);
                }
            }
        }


        protected virtual void Awake()
        {
            XDataUIItemHighLight xData = GetComponent<XDataUIItemHighLight>();
            if (null != xData)
            {
                selectItemType = xData.selectItemType;
                invokeByClick = xData.invokeByClick;
                disableAfterSelected = xData.disableAfterSelected;
            }

            // Registration uses selectItemType after XData is applied. OnDestroy removes the item
            // by the current value, so the field must not change after Awake.
            if (_selectedItemManager.ContainsKey(selectItemType))
            {
                _selectedItemManager[selectItemType].Add(this);
            }
            else
            {
                List<UIItemHighLight> items = new List<UIItemHighLight>();
                items.Add(this);
                _selectedItemManager.Add(selectItemType, items);
            }

            // Cached legacy collider, which may be null; both uses check for null.
            mCachedCollider = collider;
        }

        void OnDestroy()
        {
            if (_selectedItemManager.ContainsKey(selectItemType))
            {
                _selectedItemManager[selectItemType].Remove(this);
            }
        }

        /// <summary>
        /// Static and shared by every instance. Keys stay after their lists empty, and lists only
        /// lose items through OnDestroy.
        /// </summary>
        private static Dictionary<UIHighLightType, List<UIItemHighLight>> _selectedItemManager = new Dictionary<UIHighLightType, List<UIItemHighLight>>();

        private Collider mCachedCollider = null;
        private bool _isSelected = false;
    }
}
