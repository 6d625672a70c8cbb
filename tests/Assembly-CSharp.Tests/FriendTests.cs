using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using T = cServerConnectManager.eConnectType;

public class FriendTests
{
    // The player (rank 20, at most 3 friends) has three friends, one request sent (Dan) and one waiting for approval (Eve).
    const string FriendInfo = "{\"result\":1,\"code\":0,\"friend_num\":5,\"friend_data\":[" +
        "{\"friend_user_id\":11,\"friend_name\":\"Ann\",\"friend_rank\":22,\"friend_state\":1,\"last_login_date\":\"2020-01-01 10:00:00\"}," +
        "{\"friend_user_id\":12,\"friend_name\":\"bob\",\"friend_rank\":14,\"friend_state\":1,\"last_login_date\":\"2020-01-03 10:00:00\"}," +
        "{\"friend_user_id\":13,\"friend_name\":\"Cid\",\"friend_rank\":20,\"friend_state\":1,\"last_login_date\":\"2020-01-02 10:00:00\"}," +
        "{\"friend_user_id\":14,\"friend_name\":\"Dan\",\"friend_rank\":30,\"friend_state\":2,\"last_login_date\":\"2020-01-02 10:00:00\"}," +
        "{\"friend_user_id\":15,\"friend_name\":\"Eve\",\"friend_rank\":9,\"friend_state\":3,\"last_login_date\":\"2020-01-02 10:00:00\"}]}";

    /// <summary>The friend scene with the player's friends fetched, its list sorted by the given type first.</summary>
    static cSceneFriend FetchedScene(GameServer server, int sortType = 0)
    {
        Game.Boot(server);
        cSystem.PrefMgr.UserData.Basic.Rank = 20;
        GameSystem.Reply(server, T.GetFriendInfo, FriendInfo);
        SceneManager.LoadScene("Friend");
        Frames.Run(1);
        var scene = Object.FindObjectOfType<cSceneFriend>();
        Game.Set(scene, "m_FriendListSortType", sortType);
        scene.ActionGetFriendInfo_Connection();
        Assert.True(GameSystem.Await(() => cSystem.PrefMgr.UserData.UserFriend != null));
        Frames.Run(1);
        return scene;
    }

    static string Names(cSceneFriend scene, string list)
    {
        var names = new List<string>();
        foreach (cServerConnectManager.cFriendData f in (List<cServerConnectManager.cFriendData>)Game.Get(scene, list)) names.Add(f.friend_name);
        return string.Join(",", names);
    }

    [Fact]
    public void FriendSceneSplitsTheFriendsByStateAndBarsApprovalWhenTheListIsFull()
    {
        using (var server = new GameServer())
        {
            cSceneFriend scene = FetchedScene(server);

            Assert.Contains(server.Requests, r => r.Path == GameSystem.Api(T.GetFriendInfo) + "42");
            Assert.Equal("Ann,bob,Cid", Names(scene, "m_FriendList"));
            Assert.Equal("Dan", Names(scene, "m_RequestList"));
            Assert.Equal("Eve", Names(scene, "m_AgreeList"));

            var row = new GameObject("FriendList");   // a list row of the scene (not here)
            Game.Part(row, "avatar_sample").AddComponent<cAvatarIcon>();
            Game.Part(row, "text_name").AddComponent<Text>();
            Game.Part(row, "text_last_login").AddComponent<Text>();
            GameObject agree = Game.Part(row, "btn_agree");
            agree.AddComponent<Button>();
            Game.Part(agree, "text_agree").AddComponent<Text>();
            scene.OnSelectAgreeListAgreeBtn(0);

            scene.SetTextFileld(cSceneFriend.eFriendItemTextType.AGREE, row, cSceneFriend.eFriendItemDataType.AGREE);

            Assert.Equal("Eve", row.transform.Find("text_name").GetComponent<Text>().text);
            Assert.False(agree.GetComponent<Button>().interactable);   // 3 friends of 3
        }
    }

    [Theory]
    [InlineData(1, "bob,Cid,Ann")]   // last login, latest first
    [InlineData(2, "Cid,Ann,bob")]   // within 5 ranks of the player's 20 first, nearest first
    public void FriendListKeepsTheChosenOrder(int sortType, string order)
    {
        using (var server = new GameServer())
        {
            Assert.Equal(order, Names(FetchedScene(server, sortType), "m_FriendList"));
        }
    }

    [Theory]
    [InlineData(0, "TRANSITION", null)]
    [InlineData(25000, "CONNECT_ERROR", "自分のフレンド数がいっぱいです。")]
    public void FriendRequestFromTheSearchCountsOrTellsWhyNot(int code, string next, string message)
    {
        using (var server = new GameServer())
        {
            cSceneFriend scene = FetchedScene(server);
            // Ann is a friend already; Zoe and Yan are not.
            GameSystem.Reply(server, T.FriendSearch, "{\"result\":1,\"code\":0,\"friend_num\":3,\"friend_data\":[" +
                "{\"friend_user_id\":21,\"friend_name\":\"Zoe\",\"friend_rank\":5,\"last_login_date\":\"2020-01-02 10:00:00\"}," +
                "{\"friend_user_id\":11,\"friend_name\":\"Ann\",\"friend_rank\":22,\"last_login_date\":\"2020-01-02 10:00:00\"}," +
                "{\"friend_user_id\":22,\"friend_name\":\"Yan\",\"friend_rank\":6,\"last_login_date\":\"2020-01-02 10:00:00\"}]}");
            GameSystem.Reply(server, T.FriendRequest, "{\"result\":1,\"code\":" + code + "}");
            var popup = new GameObject("Popup");   // the scene's message popup (not here)
            popup.SetActive(false);
            Game.Set(scene, "m_CommonMessagePopup", popup.AddComponent<cFriendPopup>());
            Game.Set(popup.GetComponent<cFriendPopup>(), "m_PopupText", popup.AddComponent<Text>());

            scene.OnFindFreeBtn();
            scene.ActionFriendSearch_Connection();
            Assert.True(GameSystem.Await(() => Names(scene, "m_FindResultList") == "Yan,Zoe"));

            scene.OnSelectResultListRequestBtn(1);
            PlayMakerFSM fsm = Game.Fsm(scene, "TRANSITION", "CONNECT_ERROR");
            scene.ActionFriendRequest_Connection();

            Assert.True(GameSystem.Await(() => fsm.ActiveStateName == next));
            Assert.Equal(21, (int)GameSystem.Sent(server, T.FriendRequest)["friend_user_id"]);
            Assert.Equal(code == 0 ? 2 : 1, (int)Game.Get(scene, "m_RequestFriendNum"));
            if (message != null) Assert.Equal(message, popup.GetComponent<Text>().text);
        }
    }

    /// <summary>A popup of the friend home scene (not here): its body text and buttons.</summary>
    static cSelnoriaPopup SelnoriaPopup(string name)
    {
        var popup = new GameObject(name);
        popup.SetActive(false);
        var script = popup.AddComponent<cSelnoriaPopup>();
        Game.Set(script, "m_Body", Game.Part(popup, "Body").AddComponent<Text>());
        Game.Set(script, "m_Frame", Game.Part(popup, "Frame").AddComponent<RectTransform>());
        Game.Set(script, "m_Left", Game.Part(popup, "No").AddComponent<Button>());
        Game.Set(script, "m_Right", Game.Part(popup, "Yes").AddComponent<Button>());
        return script;
    }

    [Fact]
    public void GoodInTheFriendHomeSendsFriendGoodAndTellsHowManyAreLeft()
    {
        using (var server = new GameServer())
        {
            Game.Boot(server);
            GameSystem.Reply(server, T.FriendGood, "{\"result\":1,\"code\":0}");
            // The friend chosen in the friend list, and the Goods left today as the friend's layout reply gave them.
            cSceneFriendHome.m_friendhome_data = new cSceneFriendHome.cFriendHomeData { friend_user_id = 11, friend_name = "Ann" };
            cSceneFriendHome.m_good_quantity = 2;
            SceneManager.LoadScene("FriendHome");
            var scene = Object.FindObjectOfType<cSceneFriendHome>();
            cSelnoriaPopup ask = Game.Set(scene, "m_GoodJob_pop", SelnoriaPopup("GoodJob").gameObject).GetComponent<cSelnoriaPopup>();
            cSelnoriaPopup told = Game.Set(scene, "m_common_pop", SelnoriaPopup("Common").gameObject).GetComponent<cSelnoriaPopup>();
            PlayMakerFSM fsm = Game.Fsm(scene, "TRANSITION");
            Frames.Run(1);

            scene.OnGoodJobCheck();
            Frames.Run(1);
            Assert.Equal("ユーザー「Ann」に\nGoodを送信しますか？", ((Text)Game.Get(ask, "m_Body")).text);
            ask.OnClickButtonRight();

            Assert.True(GameSystem.Await(() => fsm.ActiveStateName == "TRANSITION"));
            var sent = GameSystem.Sent(server, T.FriendGood);
            Assert.Equal("42 11", (int)sent["user_id"] + " " + (int)sent["friend_user_id"]);
            Assert.Equal(1, cSceneFriendHome.m_good_quantity);
            Assert.Equal("Goodを送信しました。\nあと1回Goodを送信出来ます。", ((Text)Game.Get(told, "m_Body")).text);
        }
    }
}
