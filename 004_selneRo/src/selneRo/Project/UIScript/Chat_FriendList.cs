/*
 * Lists the player's friends in an NGUI scroll view that creates items on demand. Awake copies
 * references from XDataChat_FriendList and builds the DynamicScrollView with the ChatFriendItem
 * prefab. Each OnEnable reloads FriendSystem's friend list and resets the view, so the list only
 * refreshes when the panel is shown. LateUpdate loads items once data has been given.
 */
using System.Collections.Generic;
using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;

namespace selneRo.Project.UIScript
{

public class Chat_FriendList : MonoBehaviour
{
    public Transform itemRoot = null;
	
    UIScrollView mSv = null;
    bool mIsLateUpdate;
    DynamicScrollView<FriendData> mDynamicSv = null;

    void Awake()
    {
        var data = GetComponent<XDataChat_FriendList>();
        if(data != null)
        {
			enabled = data.enabled;
            itemRoot = data.itemRoot;
            
            mSv = data.scrollView;
        }
        InitData();
    }

    void InitData()
    {
        GameObject copyObj = FS.LoadUI(DragPanelItemDefine.GetPrefabAddress("ChatFriendItem"), typeof(GameObject)) as GameObject;

        mDynamicSv = new DynamicScrollView<FriendData>();
        if (mDynamicSv != null &&  mSv != null)
        {
            mDynamicSv.Init(copyObj, mSv);
        }
    }

    /// <summary>
    /// Awake runs before the first OnEnable, so mDynamicSv already exists here.
    /// </summary>
    void OnEnable()
    {
        UpdateFriendList();
    }

    void LateUpdate()
    {
        if (mIsLateUpdate && mDynamicSv != null)
        {
            mDynamicSv.DynamicLoad();
        }
    }

    void UpdateFriendList()
    {
        List<FriendData> friendList = FriendSystem.Instance.FriendList;
        ShowListInfo(friendList);

        if (mDynamicSv != null)
        {
            mDynamicSv.ResetPosition();
        }
    }

    void ShowListInfo(List<FriendData> list)
    {
        if (list == null)
        {
            return;
        }

        if (mDynamicSv != null)
        {
            // No start index is passed, unlike the chat rooms, which open at their last page.
            mDynamicSv.InitData(list, OnInitItem);
            mIsLateUpdate = true;
        }
    }

    void OnInitItem(DynamicScrollItem Item, FriendData info)
    {
        //  物体创建完成后加到对应位置，然后执行这句进行物体展示
        if (Item != null)
        {
            // Index 3 is named "0003", so child names sort in index order.
            Item.name = Item.dataIndex.ToString("D4");
            var controller = Item.GetComponent<ChatFriendItem_UI>();
            if (controller != null)
            {
                controller.UpdateItemInfo(info);
            }
        }
    }
}
}
