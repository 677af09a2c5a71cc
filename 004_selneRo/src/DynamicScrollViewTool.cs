using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 改变数据列表的时候要先清除，再添加
/// </summary>
public class DynamicScrollViewTool<Data, UI> where UI : DynamicToolItem {
	/// <summary>
	/// Recycling vertical list. Only the visible items plus m_preShowItemCount hidden ones at each
	/// end exist. Items removed from either end go to a pool and are reused.
	/// </summary>
	private List<Data> m_dataSource; // all datas
	public List<UI> m_uiItem; //array store UI item

	private Queue<UI> m_bufferPool; //the UIItem cache queue

	private float m_spacing=0; // the spacing between items
	/// <summary>
	/// m_firstItemIndex and m_lastItemIndex are the data indices of m_uiItem[0] and its last
	/// element. They stay -1 and 0 until the first item is added.
	/// </summary>
	private int m_firstItemIndex = -1; // the first item index
	private int m_lastItemIndex; // the last item index
	private bool isInit = false;

	private int m_preShowItemCount; // the num of the item  need show and out
	private GameObject m_itemRoot;
	private GameObject m_dataItem;
	public delegate void InitItem(Data data,UI ui);
	private InitItem m_initItemEvent;
	public event InitItem InitItemEvent {
		add {
			m_initItemEvent += value;
		}
		remove {
			m_initItemEvent -= value;
		}
	}

	public DynamicScrollViewTool(List<Data> dataSource,float spacing, GameObject dataItem,int preShowItemCount, GameObject itemRoot, InitItem initItemEvent) {
		m_uiItem = new List<UI> ();
		m_bufferPool = new Queue<UI> ();

		m_dataSource = dataSource;
		m_spacing = spacing;
		m_preShowItemCount = preShowItemCount;
		m_itemRoot = itemRoot;
		m_dataItem = dataItem;
		m_initItemEvent = initItemEvent;
		initFristItem ();
	}

	private void initFristItem () {
		// With empty data, nothing is created and isInit stays false, so UpdataItem tries again on
		// later calls.
		if (m_dataSource.Count == 0) return;
		m_firstItemIndex = 0;
		m_lastItemIndex = 0;
		isInit = true;
		addItem (m_firstItemIndex, DirectionType.right);
	}
	/// <summary>
	/// 跳到指定Index
	/// </summary>
	/// <param name="index"></param>
	public void Goto(int index){
		// Goto adds items without clearing first. Call ResetScrollView before it, or the old items
		// stay mixed in with the new ones. A negative index is not checked.
		if (m_dataSource.Count > index) {
			m_firstItemIndex = index;
			m_lastItemIndex = index;
			addItem (index, DirectionType.right);
			isInit = true;
		}
	}

	public void UpdataItem () {
		if (isInit) {
			updataLeftItem ();
			updataRightItem ();
		} else {
			initFristItem ();
		}
	}

	public void ResetScrollView () {
		while(m_uiItem.Count>0){
			removeItem (DirectionType.left);
		}
		isInit = false;
	}



	private void updataLeftItem () {
		// get item which need add or remove
		int removeItemCount = 0;
		for (int i = 0; i < m_uiItem.Count; i++) {
			UI item = m_uiItem [i];
			if (item.IsVisible ()) {
				break;
			} else {
				removeItemCount++;
			}
		}

		// When every item is hidden the view has moved past all of them in one frame, so the
		// list is rebuilt around the data index at the centre of the panel.
		if (removeItemCount > 0 && removeItemCount == m_uiItem.Count && m_spacing > 0 && m_dataSource.Count > 0) {
			UIPanel panel = NGUITools.FindInParents<UIPanel> (m_itemRoot);
			if (panel != null) {
				Vector3[] corners = panel.worldCorners;
				Vector3 center = m_itemRoot.transform.InverseTransformPoint ((corners [0] + corners [2]) * 0.5f);
				int index = Mathf.Clamp (Mathf.RoundToInt (-center.y / m_spacing), 0, m_dataSource.Count - 1);
				ResetScrollView ();
				Goto (index);
				return;
			}
		}

		// Keeps exactly m_preShowItemCount hidden items beyond the top edge. For example, with 5
		// hidden items and a buffer of 2, three are pooled and the first index moves forward by 3.
		if (removeItemCount > m_preShowItemCount) {
			for (int i = 0; i < removeItemCount - m_preShowItemCount; i++) {
				removeItem (DirectionType.left);
				m_firstItemIndex++;
			}

		} else if (removeItemCount < m_preShowItemCount) {
			for (int i = 0; i < m_preShowItemCount - removeItemCount; i++) {
				if (m_firstItemIndex > 0) {
					m_firstItemIndex--;
					addItem (m_firstItemIndex, DirectionType.left);
				}
			}

		}
	}

	private void updataRightItem () {
		// get item which need add or remove
		int removeItemCount = 0;
		// Counts hidden items from the end of the list back to the first visible one.
		for (int i = m_uiItem.Count; i > 0; i--) {
			UI item = m_uiItem [i - 1];
			if (item.IsVisible ()) {
				break;
			} else {
				removeItemCount++;
			}

		}

		if (removeItemCount > m_preShowItemCount) {
			for (int i = 0; i < removeItemCount - m_preShowItemCount; i++) {
				removeItem (DirectionType.right);
				m_lastItemIndex--;
			}
		} else if (removeItemCount < m_preShowItemCount) {
			for (int i = 0; i < m_preShowItemCount - removeItemCount; i++) {
				// Never adds past the last data entry. The top edge is likewise stopped at index
				// 0.
				if (m_lastItemIndex < m_dataSource.Count - 1) {
					m_lastItemIndex++;
					addItem (m_lastItemIndex, DirectionType.right);
				}
			}
		}
	}

	/// <summary>
	/// the function which add item to index's data ,and index is the index of the dataArray
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="direction">Direction.</param>
	private void addItem (int index, DirectionType direction) {
		UI item = getItemInPool ();
		item.gameObject.SetActive (true);
		UI ui = item.GetComponent<UI> ();
		if (direction == DirectionType.left) {
			m_uiItem.Insert (0, ui);
		} else {
			m_uiItem.Add (ui);
		}
		m_initItemEvent (m_dataSource [index],ui);
		// Positions depend only on the data index, so reused items land correctly. For example,
		// index 3 with spacing 100 goes to y -300.
		Vector3 position = new Vector3 (0, -index * m_spacing, 0);
		item.name = index.ToString ();
		item.transform.localPosition = position;
	}

	private void removeItem (DirectionType direction) {
		UI item;
		if (direction == DirectionType.left) {
			item = m_uiItem [0];
			m_uiItem.Remove (m_uiItem [0]);
		} else {
			item = m_uiItem [m_uiItem.Count - 1];
			m_uiItem.Remove (m_uiItem [m_uiItem.Count - 1]);
		}
		m_bufferPool.Enqueue (item);
		// Pooled items are deactivated rather than destroyed. Their names and positions are
		// overwritten when they are reused.
		item.gameObject.SetActive (false);
	}

	/// <summary>
	/// 从对象池中去Item
	/// </summary>
	/// <returns>The item in pool.</returns>
	private UI getItemInPool () {

		if (m_bufferPool.Count > 0) {

			return m_bufferPool.Dequeue ();
		} else {
			// A new instance is created only when the pool is empty. The pool never shrinks.
			UI item = NGUITools.AddChild (m_itemRoot, m_dataItem).GetComponent<UI>();
			return item;
		}
	}
}

[RequireComponent(typeof(UIWidget))]
public class DynamicToolItem:MonoBehaviour{
	public bool IsVisible(){
		// Visibility comes from NGUI's widget clipping check, which is what drives adding and
		// removing items.
		return transform.GetComponent<UIWidget>().isVisible;
	}

}
