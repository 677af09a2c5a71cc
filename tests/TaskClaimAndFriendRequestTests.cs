// Tests of the task and friend panels: a daily task
// row drawn from the server's task list, and its claim button; a friend request row
// accepted within the friend limit.
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.DataManager.Others;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using Friends = selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using UnityEngine;
using Xunit;

public class TaskClaimAndFriendRequestTests : IDisposable
{
    readonly List<string> sent = new List<string>();

    public TaskClaimAndFriendRequestTests()
    {
        Engine.Reset();
        // A friend system left by another test listens on an event hub that test may have replaced.
        TSingleton<Friends.FriendSystem>.Destory();
        HallRequest.Sender = (id, body) => sent.Add(id + ":" + body.ToJson());
    }

    public void Dispose()
    {
        TSingleton<PackageSystem>.Destory();
        TSingleton<Friends.FriendSystem>.Destory();
        HallRequest.Sender = null;
    }

    // A task row shows the activity score the task gives and its progress while unfinished; once
    // finished, its claim button asks the server for that task's award.
    [Fact]
    public void TaskRowShowsScoreAndProgressAndClaimsItsAward()
    {
        PackageSystem.EverydayTaskMgr mgr = TSingleton<PackageSystem>.GetInstance().everydayTaskMgr;
        HallRequest.Dispatch(PackageSystem.EverydayTaskMgr.MSG_TASK_LIST, JsonMapper.ToObject(
            "{\"tasks\":[{\"ID\":9,\"finishNum\":3,\"conditionCount\":5,\"awardScore\":20,\"description\":\"\"}]}"));

        TestScene.CodeUpdateManager();
        GameObject row = TestScene.View(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["TaskItem"]);
        XDataEverydayTaskItem data = row.GetComponent<XDataEverydayTaskItem>();
        GameObject claim = row.transform.Find("Button_Done").gameObject;
        EverydayTaskItem item = row.GetComponent<EverydayTaskItem>();

        item.ShowItemInfo(mgr.dayTaskInfo.everydayTaskItemList[0]);
        Assert.Equal("+20", data.lbAwardScore.text);
        Assert.Equal("3/5", data.mStateLabel.text);
        Assert.True(data.go.activeSelf);
        Assert.False(claim.activeSelf);

        HallRequest.Dispatch(PackageSystem.EverydayTaskMgr.MSG_TASK_STATE, JsonMapper.ToObject("{\"ID\":9,\"finishNum\":5}"));
        item.ShowItemInfo(mgr.dayTaskInfo.everydayTaskItemList[0]);
        Assert.True(claim.activeSelf);
        UIEventListener.Get(claim).onClick(claim);
        Assert.Equal(PackageSystem.EverydayTaskMgr.MSG_GET_TASK_AWARD + ":{\"ID\":9}", sent[sent.Count - 1]);
    }

    // Accepting a friend request (the limit comes from the global Lua parameters, 100) answers the
    // server for that requester; a row bound to nobody sends nothing.
    [Fact]
    public void AcceptedFriendRequestIsAnsweredForItsRequester()
    {
        TSingleton<Friends.FriendSystem>.GetInstance();
        TestScene.CodeUpdateManager();
        GameObject row = TestScene.View("UIPrefab/ApplyFriendItem");
        XDataApplyFriendItem data = row.GetComponent<XDataApplyFriendItem>();
        ApplyFriendItem item = row.GetComponent<ApplyFriendItem>();

        UIEventListener.Get(data.AcceptButton).onClick(data.AcceptButton);
        Assert.Empty(sent);

        item.UpdateApplyItem(new FriendData { CharID = 5, BelongServerID = 2, FriendName = "Cy" });
        UIEventListener.Get(data.AcceptButton).onClick(data.AcceptButton);
        Assert.Equal("Cy", data.Label_Name.text);
        Assert.Equal(new List<string> { Friends.FriendSystem.MSG_ANSWER_APPLY + ":{\"charID\":5,\"serverID\":2,\"agree\":true}" }, sent);
    }
}
