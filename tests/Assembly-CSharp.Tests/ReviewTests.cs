using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using T = cServerConnectManager.eConnectType;

/// <summary>Faults found in review, each in the rule it breaks (needs GameServer.cs, GameSystem.cs, ShopTests.cs).</summary>
public class ReviewTests
{
    // The card lists drop a card whose area or class bit is not in the popup's mask: "all areas" must set
    // every area bit (and check every area mark) and leave the class choice as it was.
    [Fact]
    public void SortPopupAllAreasKeepsEveryAreaAndTheClassChoice()
    {
        Frames.Reset();
        var paths = new List<string> { "Popup/CheckButton/CheckMark" };
        for (int i = 0; i < 11; i++) paths.Add("Popup/ListCheck/Button" + i + "/CheckMark");
        for (int i = 0; i < 4; i++) paths.Add("Popup/ListCheck2/Button" + i + "/CheckMark");
        GameObject root = Game.Objects(paths.ToArray());
        var popup = root.AddComponent<cSortPopup2>();
        var ok = new GameObject("Ok").AddComponent<Button>();
        Game.Set(popup, "m_Ok", ok);
        Game.Set(popup, "m_Title", new GameObject("Title").AddComponent<Text>());
        long mask = 0;
        popup.Open(0, "sort", (sort, type) => mask = type, new string[0]);

        popup.OnClickButtonCheck(1);    // one area off
        popup.OnClickButtonCheck2(1);   // local trains off
        popup.OnClickButtonCheck(0);    // all areas
        ok.onClick.Invoke();

        Assert.Equal(0x7FFL, mask & 0x7FF);
        Assert.Equal(cSortPopup2.TRAIN_EXP | cSortPopup2.TRAIN_LEXP | cSortPopup2.TRAIN_SEXP, mask & (0xF << 16));
        Assert.All(root.transform.Find("Popup/ListCheck").Cast<Transform>(), b => Assert.True(b.Find("CheckMark").gameObject.activeSelf));
    }

    // Two parts wait for one pooled asset and the first one leaves: the second still hears that it has loaded.
    [Fact]
    public void PoolDataKeepsTheOtherCallbackWhenOneIsRemoved()
    {
        Frames.Reset();
        var data = new GameObject("Pool").AddComponent<cObjectPoolData>();
        int heard = 0;
        UnityEngine.Events.UnityAction<cObjectPoolData> first = d => { }, second = d => heard++;
        data.Add(cObjectPoolData.eEvntType.LoadComplete, first);
        data.Add(cObjectPoolData.eEvntType.LoadComplete, second);

        data.Remove(cObjectPoolData.eEvntType.LoadComplete, first);
        data.Invoke(cObjectPoolData.eEvntType.LoadComplete);

        Assert.Equal(1, heard);
    }

    // Retiring a card of the highest rank (5, as remodelling counts it) asks first; rank 4 does not.
    [Theory]
    [InlineData(4, "SWITCH_1")]
    [InlineData(5, "SWITCH_2")]
    public void RetirementAsksBeforeAMaxRankCardGoes(int rank, string state)
    {
        Frames.Reset();
        PlayMakerFSM fsm = Game.Fsm(new GameObject("SceneMain"), "SWITCH_1", "SWITCH_2");   // the garage's FSM (a scene object)
        var retirement = new GameObject("Retirement").AddComponent<cRetirement>();
        cSystem.SelectCardDataList.Clear();
        cSystem.SelectCardDataList.Add(JsonMapper.ToObject<cServerConnectManager.cReceiveGetCard.cTrainCardGetData>(
            "{\"user_train_card_id\":11,\"train_card_id\":1,\"rank\":" + rank + "}"));

        retirement.CheckMaxRank();
        cSystem.SelectCardDataList.Clear();

        Assert.Equal(state, fsm.ActiveStateName);
    }

    // The title takes a failed connection by the type of the request that failed (not of an earlier reply):
    // a failed data transfer goes back to its input (SWITCH_3).
    [Fact]
    public void TitleTakesAFailedTransferAsTheTransfersError()
    {
        using (var server = new GameServer())
        {
            Shops.Boot(server, 0);
            var title = new GameObject("Title").AddComponent<cSceneTitle>();
            PlayMakerFSM fsm = Game.Fsm(title, "SWITCH_3", "ERROR");
            server.On(GameSystem.Api(T.UserChange), "{}", 500);

            cSystem.ServerMgr.Connect_UserChange(title, "42", "code", "pass");

            Assert.True(GameSystem.Await(() => fsm.ActiveStateName != "Wait"));
            Assert.Equal("SWITCH_3", fsm.ActiveStateName);
        }
    }

    // The organisation popup for a slot whose old card has an id (3) but no data: it shows the new card and its section.
    [Fact]
    public void TinyPopupShowsTheNewCardWhenTheOldCardHasNoData()
    {
        GameSystem.Boot(null);
        Game.Master<cServerConnectManager.cReceiveGetMasterStationData2>(cSystem.DatabaseMgr.InitStation2,
            "{\"data\":[{\"id\":10,\"prefecture_id\":1,\"station_name\":\"Oka\"},{\"id\":11,\"prefecture_id\":1,\"station_name\":\"Kita\"}]}");
        var go = new GameObject("TinyPopup");
        go.SetActive(false);                                                // a scene object, its fields set in the scene file
        var popup = go.AddComponent<cTinyPopup>();
        foreach (string field in new[] { "m_TrainId", "m_AfterTrainId", "m_TrainName", "m_AfterTrainName", "m_PowerText",
            "m_AfterPowerText", "m_SectionText", "m_AfterSectionText", "m_RouletText", "m_AfterRouletText" })
            Game.Set(popup, field, new GameObject(field).AddComponent<Text>());
        var after = JsonMapper.ToObject<cServerConnectManager.cTrainCardData>(
            "{\"id\":7,\"card_name\":\"Blue\",\"from_station_id\":10,\"to_station_id\":11}");

        popup.SetTrainData(after, null, 7, 3);

        Assert.Equal("Blue", ((Text)Game.Get(popup, "m_AfterTrainName")).text);
        Assert.Equal("Oka\n||\nKita", ((Text)Game.Get(popup, "m_AfterSectionText")).text);
    }
}
