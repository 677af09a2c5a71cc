/*
 * Shows one friend's chat history in an NGUI scroll view that creates message items on demand,
 * with no filtering by sender. Awake copies the scroll view from XDataFriendChatRoom, builds the
 * DynamicScrollView and subscribes to the ChatSystem singleton. A change to a positive target
 * binds the Friend room and loads its full message list starting at the last page. Chat events for
 * that same channel and target replace the list and scroll to the bottom. LateUpdate drives item
 * loading after data arrives, and OnDestroy unsubscribes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using cybeZo;
using selneRo.GameLogic.GameHallLogic.Chat;
using selneRo.GameLogic.GameHallLogic.ChatSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;


public class FriendChatRoom : BaseChatRoom
{
    private const int PAGE_MSG_COUNT = 6;

    private UIScrollView mSv = null;
    private GameObject mLoadingImgTag = null;

    /// <summary>
    /// Set by ShowListInfo or UpdateListInfo; until then LateUpdate does nothing.
    /// </summary>
    bool mIsLateUpdate;
    DynamicScrollView<ChatMessage> mDynamicSv = null;
    
    public readonly string itemPath = UIPrefabManager.UIDefine["ChatMessageItem"];

    /// <summary>
    /// XDataFriendChatRoom must be read before Init, since InitData needs mSv to set up the scroll
    /// view.
    /// </summary>
    protected override void Awake()
    {
        var data = GetComponent<XDataFriendChatRoom>();
        if(data != null)
        {
			enabled = data.enabled;
			
            mSv = data.scrollView;
            mLoadingImgTag = data.loadingImgTag;
        }

        base.Awake();
        Init();
    }
    
    void LateUpdate()
    {
        if (mIsLateUpdate && mDynamicSv != null)
        {
            mDynamicSv.DynamicLoad();
        }
    }

    void OnDestroy()
    {
        RemoveListener();
    }

    void Init()
    {
        InitData();
        AddListener();
        UITools.SetActive(mLoadingImgTag, false);
    }

    void InitData()
    {
        GameObject itemGo = FS.LoadUI(itemPath, typeof(GameObject)) as GameObject;
        mDynamicSv = new DynamicScrollView<ChatMessage>();
        if (mDynamicSv != null && itemGo != null && mSv != null)
        {
            mDynamicSv.Init(itemGo, mSv);
            // OnInitLoadItem is hooked only when both the prefab and the scroll view exist;
            // RemoveListener unhooks it on destroy.
            mDynamicSv.OnInitLoadItem += OnInitLoad;
        }
    }

    void AddListener()
    {
        TSingleton<ChatSystem>.GetInstance().targetID.AddListener(OnCurrentTargetChanged);
        TSingleton<ChatSystem>.GetInstance().onChatChanged += OnChatChanged;
    }

    void RemoveListener()
    {
        TSingleton<ChatSystem>.GetInstance().targetID.RemoveListener(OnCurrentTargetChanged);
        TSingleton<ChatSystem>.GetInstance().onChatChanged -= OnChatChanged;
        if (mDynamicSv != null)
        {
            mDynamicSv.OnInitLoadItem -= OnInitLoad;
        }
    }

    void ShowListInfo(List<ChatMessage> list)
    {
        if (list == null)
        {
            return;
        }

        if (mDynamicSv != null)
        {
            // With 8 messages the start index is 2 (8 - 6); with 6 or fewer it is 0.
            mDynamicSv.InitData(list, GetStartIndex(list.Count, PAGE_MSG_COUNT), OnInitItem);
            mIsLateUpdate = true;
        }
    }

    // 获取起始聊天消息下标.
    int GetStartIndex(int totalCount, int unitCount )
    {
        if (totalCount <= unitCount)
        {
            return 0;
        }
        return totalCount - unitCount;
    }

    void UpdateListInfo(List<ChatMessage> list)
    {
        if (list == null)
        {
            return;
        }

        if (mDynamicSv != null)
        {
            mDynamicSv.UpdateDataList(list, true);
            mIsLateUpdate = true;
        }
    }

    void OnInitItem(DynamicScrollItem item, ChatMessage msg)
    {
        //  物体创建完成后加到对应位置，然后执行这句进行物体展示
        if (item != null)
        {
            // dataIndex 12 gives the name "0012", so child names sort in index order.
            item.name = item.dataIndex.ToString("D4");
            var controller = item.GetComponent<ChatMessageItem_UI>();
            if (controller != null)
            {
                controller.UpdateItemInfo(msg);
                controller.AdjustPosition();
            }
        }
    }

    void MoveToButtom()
    {
        // Called from OnChatChanged, which has already checked activeInHierarchy, and from the
        // view's OnInitLoadItem event.
        StartCoroutine("DelayMoveToButtom");
    }
    
    IEnumerator DelayMoveToButtom()
    {
        // Yields to the end of the frame so LateUpdate has loaded items for the new data before
        // the position is reset.
        yield return new WaitForEndOfFrame();
        if (mSv != null)
        {
            mSv.ResetPosition();

            if (mSv.shouldMoveVertically)
            {
                // A vertical drag amount of 1 puts the NGUI view at its bottom; each value is
                // applied without and then with scrollbar updates.
                mSv.SetDragAmount(0f, 1, false);
                mSv.SetDragAmount(0f, 1, true);

                mSv.SetDragAmount(0f, 1, false);
                mSv.SetDragAmount(0f, 1, true);
            }
        }
    }
    
    IEnumerator LoadImg()
    {
        yield return new WaitForSeconds(0.2f);
        UITools.SetActive(mLoadingImgTag, false);
    }

    void OnCurrentTargetChanged(int icur, int ilast)
    {
        // Target IDs of zero or below are ignored, leaving the shown room unchanged.
        if (icur > 0)
        {
            
            SetRoomData(ChatChannel.Friend, icur);
            if (room != null)
            {
                ShowListInfo(room.messageList);
                
                if (mDynamicSv != null)
                {
                    // Called after ShowListInfo so the reset applies to the newly given list.
                    mDynamicSv.ResetPosition();
                }
            }
        }
    }
    
    void OnChatChanged(ChatChannel eChannel, int iTargetId)
    {
        // Hidden rooms skip live updates; the list is rebuilt from room data when the target next
        // changes.
        if (!gameObject.activeInHierarchy)
            return;

        if (eChannel != channel || iTargetId != targetID)
        {
            return;
        }

        if (room != null)
        {
            
            // The whole messageList is passed on every event, not only the newest message.
            UpdateListInfo(room.messageList);
            MoveToButtom();
        }
    }

    void OnInitLoad()
    {
        MoveToButtom();
    }

}
