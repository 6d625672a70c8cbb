/*
 * Exercises the friend screens against a stubbed server. FetchedScene boots the game at rank 20,
 * queues the FriendInfo reply, loads the Friend scene and runs its fetch. The tests then read the
 * scene's private lists and counters through Game.Get; the list rows and popups the scene would
 * take from its layout are built by hand with the child names the scene looks up. The friend home
 * tests set the static m_friendhome_data and m_good_quantity before loading FriendHome, then
 * follow the FSM and the bodies sent. Dispose destroys the map camera prefab that the layout test
 * fills.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using M = cServerConnectManager;
using T = cServerConnectManager.eConnectType;

public class FriendTests : System.IDisposable
{
    // The map camera prefab the friend's home fills is the stand-in's shared placeholder: it goes after each test, so that
    // no later test (EditMapTests fills it too) meets its parts.
    public void Dispose() { Object.DestroyImmediate(Resources.Load<GameObject>("Main Camera")); }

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
        // Rank 20 is set before the fetch because it is the rank the sort-by-rank order measures
        // from.
        Game.Boot(server);
        cSystem.PrefMgr.UserData.Basic.Rank = 20;
        GameSystem.Reply(server, T.GetFriendInfo, FriendInfo);
        SceneManager.LoadScene("Friend");
        // One frame lets the loaded scene start before its sort type is overwritten and its fetch
        // is called directly.
        Frames.Run(1);
        var scene = Object.FindObjectOfType<cSceneFriend>();
        // The sort type is set before the fetch, so the friend list comes out in that order.
        Game.Set(scene, "m_FriendListSortType", sortType);
        scene.ActionGetFriendInfo_Connection();
        // UserFriend is set once the reply is applied, and one more frame runs before the lists
        // are read.
        Assert.True(GameSystem.Await(() => cSystem.PrefMgr.UserData.UserFriend != null));
        Frames.Run(1);
        return scene;
    }

    /// <summary>
    /// Joins the friend_name of every entry of the named private list with commas, in list order,
    /// e.g. "Ann,bob,Cid".
    /// </summary>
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
            // friend_state 1 lands in m_FriendList, 2 (Dan) in m_RequestList and 3 (Eve) in
            // m_AgreeList. With sort type 0 the friends come out as Ann, bob, Cid.
            Assert.Equal("Ann,bob,Cid", Names(scene, "m_FriendList"));
            Assert.Equal("Dan", Names(scene, "m_RequestList"));
            Assert.Equal("Eve", Names(scene, "m_AgreeList"));

            // The row carries the child names SetTextFileld fills: the avatar, the name and
            // last-login texts, and the agree button with its label.
            var row = new GameObject("FriendList");   // a list row of the scene (not here)
            Game.Part(row, "avatar_sample").AddComponent<cAvatarIcon>();
            Game.Part(row, "text_name").AddComponent<Text>();
            Game.Part(row, "text_last_login").AddComponent<Text>();
            GameObject agree = Game.Part(row, "btn_agree");
            agree.AddComponent<Button>();
            Game.Part(agree, "text_agree").AddComponent<Text>();
            // Agree row 0 is Eve, the only request waiting, so the row is filled with her name.
            scene.OnSelectAgreeListAgreeBtn(0);

            // SetTextFileld fills the row by its child names and sets the agree button. The player
            // already has three friends, so the button is turned off.
            scene.SetTextFileld(cSceneFriend.eFriendItemTextType.AGREE, row, cSceneFriend.eFriendItemDataType.AGREE);

            Assert.Equal("Eve", row.transform.Find("text_name").GetComponent<Text>().text);
            Assert.False(agree.GetComponent<Button>().interactable);   // 3 friends of 3
        }
    }

    /// <summary>
    /// Type 1 orders by last login: bob 01-03, Cid 01-02, Ann 01-01. Type 2 orders by distance from
    /// rank 20: Cid is 0 away and Ann 2, both within 5, while bob at 14 is 6 away and comes last.
    /// </summary>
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
            // The request reply carries the test's code: 0 is accepted, and 25000 is refused with
            // the full-friend-list message.
            GameSystem.Reply(server, T.FriendRequest, "{\"result\":1,\"code\":" + code + "}");
            var popup = new GameObject("Popup");   // the scene's message popup (not here)
            popup.SetActive(false);
            // A hidden popup with a Text replaces the scene's message popup, so the refusal text
            // can be read back from it.
            Game.Set(scene, "m_CommonMessagePopup", popup.AddComponent<cFriendPopup>());
            Game.Set(popup.GetComponent<cFriendPopup>(), "m_PopupText", popup.AddComponent<Text>());

            // OnFindFreeBtn is called before the search is sent, as pressing the search button
            // would.
            scene.OnFindFreeBtn();
            scene.ActionFriendSearch_Connection();
            // Ann, already a friend, is left out of the results, which hold Yan then Zoe.
            Assert.True(GameSystem.Await(() => Names(scene, "m_FindResultList") == "Yan,Zoe"));

            // Index 1 of Yan,Zoe is Zoe, so her id 21 is the one the request must send.
            scene.OnSelectResultListRequestBtn(1);
            PlayMakerFSM fsm = Game.Fsm(scene, "TRANSITION", "CONNECT_ERROR");
            scene.ActionFriendRequest_Connection();

            Assert.True(GameSystem.Await(() => fsm.ActiveStateName == next));
            Assert.Equal(21, (int)GameSystem.Sent(server, T.FriendRequest)["friend_user_id"]);
            // The sent-request count starts at 1 (Dan) and rises to 2 only when the request is
            // accepted.
            Assert.Equal(code == 0 ? 2 : 1, (int)Game.Get(scene, "m_RequestFriendNum"));
            if (message != null) Assert.Equal(message, popup.GetComponent<Text>().text);
        }
    }

    // Eve's request accepted: one fewer waiting and one more friend, once the completion popup is filled too.
    [Fact]
    public void AcceptingARequestMovesOnePersonFromWaitingToFriends()
    {
        using (var server = new GameServer())
        {
            cSceneFriend scene = FetchedScene(server);
            GameSystem.Reply(server, T.FriendAgree, "{\"result\":1,\"code\":0}");
            var row = new GameObject("FriendList");   // the completion popup's row (not here)
            Game.Part(row, "avatar_sample").AddComponent<cAvatarIcon>();
            Game.Part(row, "text_name").AddComponent<Text>();
            Game.Part(row, "text_last_login").AddComponent<Text>();

            // Agree row 0 is Eve, id 15, whose id the agree request sends.
            scene.OnSelectAgreeListAgreeBtn(0);
            PlayMakerFSM fsm = Game.Fsm(scene, "TRANSITION");
            scene.ActionFriendAgree_Connection();
            Assert.True(GameSystem.Await(() => fsm.ActiveStateName == "TRANSITION"));
            // The completion popup is filled only after the FSM reaches TRANSITION. The row is
            // never handed to the scene, so SetupEndAgreePopup reaches it on its own.
            scene.SetupEndAgreePopup();

            Assert.Equal(15, (int)GameSystem.Sent(server, T.FriendAgree)["friend_user_id"]);
            Assert.Equal("Eve", row.transform.Find("text_name").GetComponent<Text>().text);
            // Friends go from 3 to 4, and those waiting for approval from 1 to 0.
            Assert.Equal("4 0", Game.Get(scene, "m_FriendNum") + " " + Game.Get(scene, "m_AgreeFriendNum"));
        }
    }

    /// <summary>A popup of the friend home scene (not here): its body text and buttons.</summary>
    static cSelnoriaPopup SelnoriaPopup(string name)
    {
        // The popup starts inactive. m_Body, m_Frame, m_Left and m_Right point at children named
        // Body, Frame, No and Yes, so m_Right is the Yes button.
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
            // Two Goods are left before sending, and the send below uses one.
            cSceneFriendHome.m_good_quantity = 2;
            SceneManager.LoadScene("FriendHome");
            var scene = Object.FindObjectOfType<cSceneFriendHome>();
            // m_GoodJob_pop asks for confirmation and m_common_pop reports the result; the asserts
            // read each one's m_Body.
            cSelnoriaPopup ask = Game.Set(scene, "m_GoodJob_pop", SelnoriaPopup("GoodJob").gameObject).GetComponent<cSelnoriaPopup>();
            cSelnoriaPopup told = Game.Set(scene, "m_common_pop", SelnoriaPopup("Common").gameObject).GetComponent<cSelnoriaPopup>();
            PlayMakerFSM fsm = Game.Fsm(scene, "TRANSITION");
            Frames.Run(1);

            // OnGoodJobCheck opens the question with the name from m_friendhome_data, and one
            // frame lets it show before its text is read.
            scene.OnGoodJobCheck();
            Frames.Run(1);
            Assert.Equal("ユーザー「Ann」に\nGoodを送信しますか？", ((Text)Game.Get(ask, "m_Body")).text);
            // The right button, Yes, confirms and sends FriendGood.
            ask.OnClickButtonRight();

            Assert.True(GameSystem.Await(() => fsm.ActiveStateName == "TRANSITION"));
            var sent = GameSystem.Sent(server, T.FriendGood);
            Assert.Equal("42 11", (int)sent["user_id"] + " " + (int)sent["friend_user_id"]);
            // m_good_quantity drops from 2 to 1, and the report names that 1.
            Assert.Equal(1, cSceneFriendHome.m_good_quantity);
            Assert.Equal("Goodを送信しました。\nあと1回Goodを送信出来ます。", ((Text)Game.Get(told, "m_Body")).text);
        }
    }

    [Fact]
    public void FriendHomeShowsTheFriendsLayoutAndProfile()
    {
        using (var server = new GameServer())
        {
            Game.Boot(server);
            Game.Master<M.cReceiveGetMasterAvatarData>(cSystem.DatabaseMgr.MstAvator, "{\"data\":[{\"id\":3,\"avatar_filename\":\"avatar_03\"}]}");
            Game.Master<M.cReceiveGetMasterTitleHonor>(cSystem.DatabaseMgr.InitTitleHonor, "{\"data\":[{\"id\":1,\"name\":\"Rookie\"}]}");
            Game.Master<M.cReceiveGetMasterHomeLayoutPartsTypes>(cSystem.DatabaseMgr.InitHomeRayoutPartsTypes, "{\"data\":[{\"id\":20,\"group_id\":2}]}");
            Game.Master<M.cReceiveGetMasterHomeLayoutParts>(cSystem.DatabaseMgr.InitHomeRayoutParts,
                "{\"data\":[{\"id\":201,\"width\":2,\"height\":2,\"parts_type\":20,\"data_name\":\"house\"}]}");
            // Both asset bundles are served and listed as known, so the loader can fetch the
            // background and the house chip.
            foreach (string bundle in new[] { "editmap/bg/edit_bg", "editmap/mapchip/house" }) GameSystem.Bundle(server, bundle);
            GameSystem.KnowBundles(server, "editmap/bg/edit_bg", "editmap/mapchip/house");
            // One placed part, id 70 of parts 201 (a 2 by 2 part of type 20), at x 4, y 6, turned
            // 90. friend_flag 0 goes with the request button being offered, and good_quantity 3
            // replaces the static count set earlier.
            GameSystem.Reply(server, T.FriendLayoutGet, "{\"result\":1,\"code\":0,\"good_quantity\":3,\"friend_flag\":0," +
                "\"parts_data\":[{\"id\":70,\"parts_id\":201,\"x\":4,\"y\":6,\"angle\":90}],\"layout_item_data\":[],\"friend_user_deck\":[]," +
                "\"friend_user_data\":{\"friend_user_id\":11,\"friend_name\":\"Ann\",\"friend_rank\":22,\"avatar_face\":3,\"master_title_id\":1,\"profile_comment\":\"Hello\"}}");

            // The background and house models as their bundles hold them, and the map camera prefab.
            var models = GameSystem.NewObserver();
            // The two models are loaded here first and given the parts the map uses: Grid and
            // BG_ortho on the background (Seen[0]), and a MeshRenderer on the house (Seen[1]).
            cSystem.AssetBundleMgr.RequestLoad<GameObject>(models, "editmap/bg/edit_bg", "edit_bg", null);
            cSystem.AssetBundleMgr.RequestLoad<GameObject>(models, "editmap/mapchip/house", "house", null);
            Assert.True(GameSystem.Await(() => models.Seen.Count > 1));
            foreach (string part in new[] { "Grid", "BG_ortho" }) Game.Part((GameObject)models.Seen[0].Argument[0], part);
            ((GameObject)models.Seen[1].Argument[0]).AddComponent<MeshRenderer>();
            // The camera prefab gets a Camera, a cCameraEditMap, and a scroll Content that its
            // first pointer info points at; Dispose destroys this prefab again.
            GameObject camera = Resources.Load<GameObject>("Main Camera");
            camera.AddComponent<Camera>();
            var view = camera.AddComponent<cCameraEditMap>();
            var content = Game.Part(Game.Part(camera, "Scroll").AddComponent<ScrollRect>().gameObject, "Content").AddComponent<RectTransform>();
            Game.Set(((System.Array)Game.Get(view, "m_PointerInfo")).GetValue(0), "m_Content", content);

            cSceneFriendHome.m_friendhome_data = new cSceneFriendHome.cFriendHomeData { friend_user_id = 11, friend_name = "Ann", avatar_face = 3 };
            SceneManager.LoadScene("FriendHome");
            GameObject scene = Object.FindObjectOfType<cSceneFriendHome>().gameObject;
            // cSceneEditMap is added by hand in FRIEND mode, with the home screen, canvas and site
            // button it draws into.
            var map = scene.AddComponent<cSceneEditMap>();   // the scene's map, in its friend mode
            Game.Set(map, "m_cMode", cSceneEditMap.createMode.FRIEND);
            GameObject home = Game.Set(map, "m_homeScreen", new GameObject("HomeScreen"));
            Game.Part(home, "Background");
            Game.Set(map, "Canvas", Game.Part(scene, "Canvas"));
            Game.Set(map, "m_SiteChangeButton", new GameObject("SiteChange").AddComponent<Button>().gameObject);
            var ui = Game.Objects("Home/TopUI/Item/Level", "Home/TopUI/Item/Name", "Home/TopUI/Item/AvatarImage/Image/Text",
                "Home/BottomUI/Item/BackButton", "Home/BottomUI/Item/FriendAdd");
            // The Home UI tree is moved under the scene's Canvas, where the level, name, comment
            // and button paths are looked up.
            ui.transform.Find("Home").SetParent(scene.transform.Find("Canvas"), false);
            Game.Part(scene.transform.Find("Canvas/Home/TopUI/Item/AvatarImage").gameObject, "Avatar").AddComponent<Image>();
            GameObject friendAdd = scene.transform.Find("Canvas/Home/BottomUI/Item/FriendAdd").gameObject;
            // FriendAdd starts hidden, so an active one shows that the map turned it on.
            friendAdd.SetActive(false);
            var honor = Game.Set(map, "m_TitleHonorText", new GameObject("TitleHonor").AddComponent<Text>().gameObject.AddComponent<cText>());
            PlayMakerFSM fsm = Game.Fsm(map, "TRANSITION");

            // Child 0 of the home screen is its Background part, so child 1 carrying a cMouseDrag
            // is the placed house.
            Assert.True(GameSystem.Await(() => home.transform.childCount > 1 && home.transform.GetChild(1).GetComponent<cMouseDrag>() != null));
            var sent = GameSystem.Sent(server, T.FriendLayoutGet);
            Assert.Equal("42 11", (int)sent["user_id"] + " " + (int)sent["friend_user_id"]);
            cMouseDrag house = home.transform.GetChild(1).GetComponent<cMouseDrag>();
            // The reply's x 4 and y 6 come out as house.x 6 and house.y 4, while id and index are
            // the part's id 70 and parts_id 201.
            Assert.Equal("70 201 6 4 90", house.id + " " + house.index + " " + house.x + " " + house.y + " " + house.angle);
            Assert.Equal(new Vector3(15.9375f, 0, 15.1875f), house.transform.localPosition);   // cell (6, 4) of 0.375, the 2x2 house centred
            Assert.Equal("TRANSITION", fsm.ActiveStateName);
            Text Shown(string path) { return scene.transform.Find("Canvas/Home/TopUI/Item/" + path).GetComponent<Text>(); }
            // Rank gets the RANK prefix, the profile comment goes to the avatar's text, and title
            // 1 reads Rookie from the title master.
            Assert.Equal("RANK 22|Ann|Hello|Rookie", Shown("Level").text + "|" + Shown("Name").text + "|" + Shown("AvatarImage/Image/Text").text + "|" + honor.Data.text);
            Assert.True(friendAdd.activeSelf);   // not a friend yet: the request button is offered
            Assert.Equal(3, cSceneFriendHome.m_good_quantity);
        }
    }
}
