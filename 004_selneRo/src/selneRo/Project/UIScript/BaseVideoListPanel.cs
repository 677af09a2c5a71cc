/*
 * Shows recorded-game entries in an NGUI grid and coordinates their playback. AddVideoToList
 * rebuilds the grid: it destroys the old children, creates one VideoItem per record and then calls
 * ResetUI to return the scroll view to its start and re-lay out the grid. Every item is given
 * onPlayVideo as its callback. That method shows the loading animation, tells the chosen item to
 * load or stop, passes the play flag to every other item through ChanageAph, and blocks scrolling
 * while a video plays. setSearchValue has to run before AddVideoToList so that sniper-type items
 * get the player name and hero id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using selneRo.Project.Assets.Scripts.OB;
using cybeZo;

namespace selneRo.Project.UIScript {
public class BaseVideoListPanel : NGUIBasePanel {
	public UIGrid table_VideoGridRoot;
	public GameObject obj_VideoItemPrefab;
	public GameObject obj_LoadingAnimation;
	public UIScrollView m_UIScrollView;
	public UIPanel m_scrollPanel;
	private string PlayerName;
	private int HeroId;

	public List<VideoItem> m_videoList = new List<VideoItem> ();
	public List<CRecordInfo> m_currentUseList = new List<CRecordInfo> ();
	public List<CRecordInfo> m_videoInfoListBase = new List<CRecordInfo> ();

	/// <summary>
	/// count is incremented before each call, so the items are named "1", "2", … in list order.
	/// m_currentUseList holds a reference to the caller's list, not a copy.
	/// </summary>
	public void AddVideoToList (List<CRecordInfo> videoList, Action<VideoItem> deleteAction = null) {
		int count = 0;
		m_currentUseList = videoList;
		removeAllVideoPrefab ();
		foreach (var info in videoList) {
			count++;
			instantiateItemIntoGrid (table_VideoGridRoot.gameObject, obj_VideoItemPrefab, info, count);
		}
		ResetUI ();
	}

	private void instantiateItemIntoGrid (GameObject root, GameObject prefab, CRecordInfo info, int count) {
		GameObject itemObj = NGUITools.AddChild (root, prefab);
		VideoItem itemManager = itemObj.GetComponent<VideoItem>();
		// Only for the sniper record type does the item also get the name and hero id stored by
		// setSearchValue.
		if (cybeZo.TSingleton<OBRecordSystem>.GetInstance().m_eRecordType == OBGameInfo.eOBGameType.OBGameType_Researih_Sniper) {
            itemManager.Init(info, PlayerName, HeroId, onPlayVideo);
        } else {
			itemManager.Init (info, onPlayVideo);
		}
		m_videoList.Add (itemManager);
		itemObj.name = count.ToString ();
	}

	/// <summary>
	/// Items are matched by Index, not by reference. Only the matching item is told to load or
	/// stop.
	/// </summary>
	public void onPlayVideo (VideoItem video, bool isPlay) {
		obj_LoadingAnimation.SetActive (isPlay);
		foreach (var item in m_videoList) {
			if (item.Index == video.Index) {
				if (isPlay) {
					video.LoadingVideo ();
				} else {
					video.ConsolePlayVideo ();
				}
			} else {
				item.ChanageAph (isPlay);
			}
		}
		m_UIScrollView.enabled = !isPlay;
	}

	public void setSearchValue (string playerName, int heroId) {
		PlayerName = playerName;
		HeroId = heroId;
	}

	private void removeAllVideoPrefab () {
		List<Transform> videoList = (this.table_VideoGridRoot).GetChildList ();
		m_videoList.Clear ();
		foreach (var obj in videoList) {
			// Children with these two names are kept in the grid. They are not added back to
			// m_videoList.
			if (obj.name != "b30000" && obj.name != "d60000") {
				GameObject.Destroy (obj.gameObject);
			}
		}
		videoList.Clear ();
	}

	public void ResetUI () {
		// The clip offset and the panel position are reset together to move the scroll back to its
		// origin. repositionNow makes the grid lay out its children again.
		m_scrollPanel.clipOffset = Vector2.zero;
		m_scrollPanel.transform.localPosition = Vector3.zero;
		table_VideoGridRoot.repositionNow = true;
		m_UIScrollView.enabled = true;
		obj_LoadingAnimation.SetActive (false);
	}
}
}
