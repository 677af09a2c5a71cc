/*
 * Turns UI items into radio-style groups keyed by item type, using a static registry shared by
 * every instance. Each item joins its type's list in Awake and leaves it in OnDestroy. Clicking
 * sets IsSelected, which asks each active item of that type to update. The chosen item shows its
 * highlight, may disable its collider, and raises onSelected. The other items hide their highlight
 * and re-enable their collider. ClearSelectedStateByType deselects a whole group.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace selneRo.Project.UIScript
{
    public class UIItemSelectState : MonoBehaviour
    {
		public SelectItemDefine.ItemType selectItemType;
        public GameObject highLight;

        //是否选中好disable collider.
        public bool disableAfterSelected = true;

        public System.Action<GameObject> onSelected;


		/// <summary>
		/// Maps each item type to the instances that registered under it, which are updated
		/// together when one is selected.
		/// </summary>
		private static Dictionary<SelectItemDefine.ItemType, List<UIItemSelectState>> _selectedItemManager = new Dictionary<SelectItemDefine.ItemType, List<UIItemSelectState>>();

        private Collider mCachedCollider;
       
		protected virtual void Awake()
		{
			// Values on this companion component override the inspector fields, so the type must
			// be read before the registry lookup below.
			XDataUIItemSelectState comp = GetComponent<XDataUIItemSelectState>();
			if (comp != null)
			{
				this.enabled = comp.enabled;
				highLight = comp.highLight;
				disableAfterSelected = comp.disableAfterSelected;
				selectItemType = comp.selectItemType;
			}

			if (_selectedItemManager.ContainsKey(selectItemType))
			{
				_selectedItemManager[selectItemType].Add(this);
			}
			else
			{
				List<UIItemSelectState> list = new List<UIItemSelectState>();
				list.Add(this);
				_selectedItemManager.Add(selectItemType, list);
			}
			// The collider is cached once here, so a collider added later is not toggled.
			mCachedCollider = this.collider;
		}

		private void OnDestroy()
		{
			// Removal uses the current selectItemType, so the type should stay as it was in Awake.
			if (_selectedItemManager.ContainsKey(selectItemType))
			{
				_selectedItemManager[selectItemType].Remove(this);
			}
		}
		private void OnClick()
		{
			IsSelected = true;
		}

       

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                _SetSelected(_isSelected);
            }
        }

        /// <summary>
        /// Other items' _isSelected is never updated, so IsSelected on an item only reflects the
        /// last value assigned to that item.
        /// </summary>
        private void _SetSelected(bool isSelect)
        {
            if (isSelect)
            {
				if (!_selectedItemManager.ContainsKey(selectItemType))
				{
					return;
				}

				for (int i = 0; i < _selectedItemManager[selectItemType].Count; ++i)
                {
					// Inactive items are skipped, so they keep their old highlight and collider
					// state until a later pass reaches them.
					if (_selectedItemManager[selectItemType][i].gameObject.activeInHierarchy)
					{
						_selectedItemManager[selectItemType][i].OnItemSelected(this);
					}
                }
            }
            else
            {
                // Deselecting touches only this item and leaves the rest of the group unchanged.
                OnItemSelected(null);
            }
        }

		private void OnItemSelected(UIItemSelectState selectedItem)
        {
            // Reference comparison, so passing null counts as "not me" and resets this item.
            if (this == selectedItem)
            {
                if (disableAfterSelected && mCachedCollider != null)
                {
                    mCachedCollider.enabled = false;
                }

                SetSelectedDisplay(true);
                if (onSelected != null) onSelected(this.gameObject);
            }
            else
            {
                if (disableAfterSelected && mCachedCollider != null)
                {
                    mCachedCollider.enabled = true;
                }

                SetSelectedDisplay(false);
            }
        }

		protected virtual void SetSelectedDisplay(bool isSelected)
        {
            if (highLight != null)
            {
                highLight.SetActive(isSelected);
            }
        }

        /// <summary>
        /// 清理相应类型的选中状态
        /// </summary>
        public static void ClearSelectedStateByType(SelectItemDefine.ItemType selectItemType)
        {
            if (_selectedItemManager.ContainsKey(selectItemType))
            {
                for (int i = 0; i < _selectedItemManager[selectItemType].Count; ++i)
                {
                    _selectedItemManager[selectItemType][i].OnItemSelected(null);
                }
            }
        }

    }
}
