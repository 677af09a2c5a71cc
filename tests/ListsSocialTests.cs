// The social screens' lists fill their rows from the game server's answers, as the program opens them. B12: the friends
// page asks for the friend list and shows a row a friend; B13: a row's chat button opens the chat, which shows the
// friend's line. B14: the corps page of a player in no corps asks for the recommended corps and shows a row a corps.
using System.Collections.Generic;
using System.Linq;
using cybeZo;
using LitJson;
using PlayerUIManager;
using selneRo.GameLogic.GameHallLogic.Chat;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

public class ListsSocialTests : System.IDisposable
{
    readonly List<int> m_sent = new List<int>();

    public ListsSocialTests()
    {
        Engine.Reset();
        TestScene.Hall();
        TSingleton<FriendSystem>.Destory();
        TSingleton<CorpsSystem>.Destory();
        TSingleton<ChatSystem>.Destory();
        HallRequest.Sender = (id, body) => m_sent.Add(id);
    }

    public void Dispose()
    {
        HallRequest.Sender = null;
        TSingleton<FriendSystem>.Destory();
        TSingleton<CorpsSystem>.Destory();
        TSingleton<ChatSystem>.Destory();
        TSingleton<UserData>.Destory();
        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.Destory();
        Engine.Reset();
    }

    [Fact]
    public void FriendsPageListsTheFriendsTheServerSends()
    {
        FriendSystem.Instance.FriendList.Clear();
        // as SocialView opens it
        FriendsPanel page = UIManager.Instance.GetPanel<FriendsPanel>(UIPrefabManager.UIDefine["FriendsPrefab"], true);
        page.Show();
        Assert.Contains(FriendSystem.MSG_FRIEND_LIST, m_sent);

        HallRequest.Dispatch(FriendSystem.MSG_FRIEND_LIST, JsonMapper.ToObject("{\"list\":[{\"charID\":7,\"name\":\"Kestrel\"},{\"charID\":8,\"name\":\"Plover\"}]}"));
        Engine.Run(5);
        XDataMyFriendItem[] rows = page.GetComponentsInChildren<XDataMyFriendItem>().OrderBy(r => r.Label_Name.text).ToArray();
        Assert.Equal(new[] { "Kestrel", "Plover" }, rows.Select(r => r.Label_Name.text));

        // B13: a row's chat button opens the chat with that friend, whose line comes as a row of the chat room
        rows[0].transform.Find("UIWidget/ChatButton").gameObject.SendMessage("OnClick");
        HallRequest.Dispatch(ChatSystem.MSG_CHAT_NOTIFY, JsonMapper.ToObject("{\"channel\":2,\"sourceID\":7,\"sourceName\":\"Kestrel\",\"content\":\"ready?\"}"));
        Engine.Run(5);
        ChatPanel chat = UIManager.Instance.GetPanel<ChatPanel>(UIPrefabManager.UIDefine["ChatPanelPrb"]);
        Assert.Equal("ready?", Assert.Single(chat.GetComponentsInChildren<XDataChatMessageItem_UI>()).lbFriendMsg.text);
    }

    [Fact]
    public void CorpsPageListsTheRecommendedCorps()
    {
        // as CorpsView opens it, for a player in no corps
        CorpsPanel page = UIManager.Instance.GetPanel<CorpsPanel>(UIPrefabManager.UIDefine["CorpsPanelPrefab"], true);
        page.Show();
        Assert.Contains(CorpsSystem.MSG_RECOMMEND_CORPS, m_sent);

        HallRequest.Dispatch(CorpsSystem.MSG_RECOMMEND_CORPS, JsonMapper.ToObject("{\"list\":[{\"corpsID\":3,\"name\":\"Harbor\",\"memberNum\":4,\"maxMemberNum\":30},{\"corpsID\":5,\"name\":\"Tidewater\",\"memberNum\":1,\"maxMemberNum\":30}]}"));
        Engine.Run(5);
        var rows = page.GetComponentsInChildren<XDataCorpsItem>().OrderBy(r => r.name.text).ToArray();
        Assert.Equal(new[] { "Harbor", "Tidewater" }, rows.Select(r => r.name.text));
        Assert.Equal("4/30", rows[0].memberNum.text);
    }
}
