/*
 * Shows the corps chat channel in an NGUI scroll view that creates message items on demand,
 * keeping only messages whose sender is in the current corps member list. Awake copies the scroll
 * view and loading marker from XDataCorpsChatRoom, then builds the DynamicScrollView and
 * subscribes to the ChatSystem singleton. A change to a positive target refreshes the member list,
 * binds the Corps room and loads its filtered messages starting at the last page. Chat events for
 * that same channel and target replace the filtered list and scroll to the bottom. LateUpdate
 * drives item loading once data exists, and OnDestroy removes the subscriptions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using cybeZo;
using selneRo.GameLogic.GameHallLogic.Chat;
using selneRo.GameLogic.GameHallLogic.ChatSystem;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;

public class CorpsChatRoom : BaseChatRoom
{
    /// <summary>单页消息数目. </summary>
    private const int PAGE_MSG_COUNT = 6;

    private UIScrollView mSv = null;
    private GameObject mLoadingImgTag = null;

    /// <summary>
    /// Stays false until a list has been handed to mDynamicSv, so LateUpdate does no loading before
    /// the first ShowListInfo or UpdateListInfo.
    /// </summary>
    bool mIsLateUpdate;
    DynamicScrollView<ChatMessage> mDynamicSv = null;

    // 军团成员列表.
    private IList<CorpsMemberInfo> mCorpsMemberList = null;

    /// <summary>聊天子对象预制路径. </summary>
    public readonly string itemPath = UIPrefabManager.UIDefine["ChatMessageItem"];
    
    /// <summary>
    /// The XData fields must be copied before Init runs, because InitData needs mSv; without the
    /// XData component mSv stays null and the scroll view is never set up.
    /// </summary>
    protected override void Awake()
    {
        var data = GetComponent<XDataCorpsChatRoom>();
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
        // Once data has been given, DynamicLoad is called every frame after all Update calls.
        if (mIsLateUpdate && mDynamicSv != null)
        {
            mDynamicSv.DynamicLoad();
        }
    }

    /// <summary>
    /// Unsubscribes from the ChatSystem singleton so its events no longer reach this component
    /// after it is destroyed.
    /// </summary>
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
        // If the prefab fails to load or mSv is null, the DynamicScrollView object still exists
        // but gets no prefab, no scroll view and no OnInitLoadItem handler.
        GameObject itemGo = FS.LoadUI(itemPath, typeof(GameObject)) as GameObject;
        mDynamicSv = new DynamicScrollView<ChatMessage>();
        if (mDynamicSv != null && itemGo != null && mSv != null)
        {
            mDynamicSv.Init(itemGo, mSv);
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
            // Opens at the last page: with 10 messages GetStartIndex returns 4 (10 - 6), and with
            // 3 messages it returns 0.
            mDynamicSv.InitData(list, GetStartIndex(list.Count, PAGE_MSG_COUNT), OnInitItem);
            mIsLateUpdate = true;
        }
    }

    // 获取起始聊天消息下标.
    int GetStartIndex(int totalCount, int unitCount )
    {
        // The result is never negative: a total at or below one page starts at 0.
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
            // Zero-padded names, for example index 7 becomes "0007", keep child names in index
            // order when compared as text.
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
        // Unity cannot start a coroutine on an inactive GameObject, so the scroll to the bottom is
        // skipped while the room is hidden.
        if(this.gameObject.activeSelf)
            StartCoroutine("DelayMoveToButtom");
    }

    IEnumerator DelayMoveToButtom()
    {
        // Waiting for the end of the frame lets this frame's LateUpdate DynamicLoad run first, so
        // the bottom position is taken after items for the new data exist.
        yield return new WaitForEndOfFrame();
        if (mSv != null)
        {
            mSv.ResetPosition();

            if (mSv.shouldMoveVertically)
            {
                // In NGUI a vertical drag amount of 1 is the bottom end; each value is applied
                // once without and once with scrollbar updates, and that pair is issued twice.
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
        // Only positive target IDs bind a room; zero or negative values leave the current room and
        // list untouched.
        if (icur > 0)
        {
            // 更新军团成员列表.
            UpdateCorpsMemberList();

            // The member list has just been refreshed, so FilterNoCorpsMemberMsg below uses the
            // current corps; room is read only after SetRoomData.
            SetRoomData(ChatChannel.Corps, icur);
            if (room != null)
            {
                ShowListInfo(FilterNoCorpsMemberMsg(room.messageList));

                if (mDynamicSv != null)
                {
                    mDynamicSv.ResetPosition();
                }
            }
        }
    }

    void OnChatChanged(ChatChannel eChannel, int iTargetId)
    {
        if (!gameObject.activeInHierarchy)
            return;

        // channel and targetID describe the room bound by SetRoomData; events for any other room
        // are ignored.
        if (eChannel != channel || iTargetId != targetID)
        {
            return;
        }

        if (room != null)
        {
            
            // Live updates filter room.messageList by corps membership, like the first load.
            UpdateListInfo(FilterNoCorpsMemberMsg(room.messageList));
            MoveToButtom();
            
        }
    }

    void OnInitLoad()
    {
        MoveToButtom();
    }

    // 过滤掉非军团成员的消息.
    private List<ChatMessage> FilterNoCorpsMemberMsg( List<ChatMessage> list )
    {
        // Null input gives null, which ShowListInfo and UpdateListInfo treat as nothing to show;
        // otherwise a new list is built in the original message order.
        if (list == null)
            return null;
        List<ChatMessage> msgList = new List<ChatMessage>();
        for (int i = 0; i < list.Count; ++i)
        {
            // Every message triggers a linear scan of the member list, so the cost grows with
            // messages times members.
            if (IsCorpsMember(list[i].sourcePlayerId))
            {
                msgList.Add(list[i]);
            }
        }

        return msgList;
    }

    // 判断角色是否军团成员.
    private bool IsCorpsMember( int charId )
    {
        // With no member list yet, every sender counts as a non-member and the filtered list comes
        // back empty.
        if (mCorpsMemberList != null )
        {
            for (int i = 0; i < mCorpsMemberList.Count; ++i)
            {
                if (mCorpsMemberList[i].charID == charId )
                {
                    return true;
                }
            }
            return false;
        }

        return false;
    }

    // 更新军团成员列表.
    private void UpdateCorpsMemberList()
    {
        CorpsInfo info = TSingleton<CorpsSystem>.GetInstance().myCorpsInfo;
        // When the player has no corps info, the previously stored member list is kept.
        if ( info != null )
        {
            mCorpsMemberList = info.memberIList;
        }
    }
}
