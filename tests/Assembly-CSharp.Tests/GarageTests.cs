/*
 * Drive the garage scene and its card lists against a local GameServer that answers each connect
 * type with a queued reply. The tests then check both the requests the game sent and the user data
 * it kept. OpenGarage is the shared setup: it boots the shop data and train masters, queues the
 * item, deck and card replies, loads the Garage scene and waits until the card count text is
 * filled. Each garage action test then queues one more reply, sets the cSystem selection fields
 * that action reads, calls it, and waits for the user data to change before reading the decrypted
 * request body. The list, popup and FSM tests build only the GameObjects and private fields those
 * components touch.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using T = cServerConnectManager.eConnectType;

/// <summary>
/// cSystem statics such as SelectCardDataList are shared between tests, so tests that use them
/// clear them before adding their own cards.
/// </summary>
public class GarageTests
{
    // Card 1 (step 1 of 2) remodels for 120 coins and 2 of item 5; card 2 is another class-2 train.
    const string Trains =
        "{\"id\":1,\"card_id\":1,\"str_step\":1,\"card_type\":2,\"next_str_step\":3,\"str_coin_quantity\":120,\"str_item_id\":5,\"str_item_quantity\":2}," +
        "{\"id\":2,\"card_id\":2,\"str_step\":1,\"card_type\":2},{\"id\":3,\"card_id\":1,\"str_step\":2,\"card_type\":2}";

    // The garage as the lobby opens it; its start asks for the items, then the decks, then the cards.
    static cSceneGarage OpenGarage(GameServer server, out Text cardCount)
    {
        // 500 is the starting coin balance that the remodel and retire checks compare against: the
        // remodel gives 500 - 120 = 380.
        Shops.Boot(server, 500);
        Shops.Trains(Trains);
        // The replies are queued before the scene loads because the garage's start asks for items,
        // decks and cards as soon as it runs. Holding 4 of item 5 covers the remodel's cost of 2.
        GameSystem.Reply(server, T.GetItem, "{\"result\":1,\"item_num\":1,\"item_data\":[{\"item_type\":5,\"item_id\":5,\"item_num\":4}]}");
        // Deck 1 holds card 11 in its first slot and decks 2 and 3 are empty; the first test reads
        // that slot back from the user data.
        GameSystem.Reply(server, T.GetDeckInfo, "{\"result\":1,\"deck_data_num\":3,\"deck_data\":[{\"deck_id\":1,\"train_card_ids\":[11,0,0,0,0]},{\"deck_id\":2,\"train_card_ids\":[0,0,0,0,0]},{\"deck_id\":3,\"train_card_ids\":[0,0,0,0,0]}]}");
        // Two owned cards, 11 and 12, make the numerator of the count text 2; card 12 is the one
        // the remodel and retire tests use.
        GameSystem.Reply(server, T.GetCard, "{\"result\":1,\"train_card_num\":2,\"train_card_data\":[{\"user_train_card_id\":11,\"train_card_id\":1,\"rank\":1},{\"user_train_card_id\":12,\"train_card_id\":2,\"rank\":1}]}");
        SceneManager.LoadScene("Garage");
        var garage = Object.FindObjectOfType<cSceneGarage>();
        new GameObject("PopupArea").transform.SetParent(new GameObject("SceneMain").transform, false);
        var count = new GameObject("CardCount").AddComponent<Text>();
        // The count Text is set into the garage's private field by reflection so that the wait
        // below can watch the same object the garage writes to.
        Game.Set(garage, "m_GarageHomeUserCardNum", count);
        Game.Set(garage, "m_GarageHomeBGObj", new GameObject("Shed"));
        // A non-empty count text is the sign that the card reply has been applied, so the setup
        // only returns once all three loads are done.
        Assert.True(GameSystem.Await(() => !string.IsNullOrEmpty(count.text), 20));
        cardCount = count;
        return garage;
    }

    [Fact]
    public void GarageLoadsItemsDecksAndCardsAndShowsTheCardCountAgainstTheStorage()
    {
        using (var server = new GameServer())
        {
            Text cardCount;
            OpenGarage(server, out cardCount);

            // BehaviorLog requests are filtered out because they can come between the three loads;
            // each load path ends in the user id 42.
            Assert.Equal(new[] { "GetItem/42", "GetDeckInfo/42", "GetCard/42" },
                server.Requests.Select(r => r.Path).Where(p => !p.StartsWith("BehaviorLog")).ToArray());
            var user = cSystem.PrefMgr.UserData;
            Assert.Equal(4, user.GetUserItemInfo(5).item_num);
            Assert.Equal(11, user.Deck.DeckSaveData[0].train_card_ids[0]);
            Assert.Equal(new[] { 11, 12 }, user.UserCard.Data.Select(c => c.user_train_card_id).ToArray());
            // Two owned cards are shown over the storage figure, giving 2/100.
            Assert.Equal("2/100", cardCount.text);
        }
    }

    [Fact]
    public void RemodelSendsTheBaseMaterialAndItemAndPaysTheCardsCoinCost()
    {
        using (var server = new GameServer())
        {
            var garage = OpenGarage(server, out _);
            // The reply carries only result 1, so the coin change asserted below must come from
            // the card's own cost.
            GameSystem.Reply(server, T.SaveDeckRemodelingInfo, "{\"result\":1}");
            // What the remodel lists leave: card 11 as the base, card 12 as the material.
            cSystem.MstSelectData = cSystem.DatabaseMgr.GetTrainInfo(1);
            // The remodel sends TouchCardListId as the base card and MaterialTouchIdx as the
            // material card.
            cSystem.TouchCardListId = 11;
            cSystem.MaterialTouchIdx = 12;

            garage.Action_ToSetCardInfo();

            // Waiting for the balance to leave 500 means the request and its reply are complete
            // before the sent body is read.
            Assert.True(GameSystem.Await(() => cSystem.PrefMgr.UserData.Basic.Coin != 500));
            JsonData sent = GameSystem.Sent(server, T.SaveDeckRemodelingInfo);
            Assert.Equal(11, (int)sent["remodeling_user_train_card_id"]);
            Assert.Equal(12, (int)sent["cost_user_train_card_id"]);
            // Item 5 and count 2 come from str_item_id and str_item_quantity in the train master
            // for card 1, not from the 4 the user holds.
            Assert.Equal(5, (int)sent["cost_user_item_id"]);
            Assert.Equal(2, (int)sent["cost_user_item_num"]);
            // 500 coins minus str_coin_quantity 120 leaves 380.
            Assert.Equal(380, cSystem.PrefMgr.UserData.Basic.Coin);
        }
    }

    [Fact]
    public void RetireSendsTheChosenCardsAndTakesTheServersCoinTotal()
    {
        using (var server = new GameServer())
        {
            var garage = OpenGarage(server, out _);
            // The reply's point is the new total, not an amount to add: the balance becomes 900
            // rather than 500 + 900.
            GameSystem.Reply(server, T.SaveDeckSaleInfo, "{\"result\":1,\"point\":900}");
            cSystem.SelectCardDataList.Clear();
            // Data[1] is card 12, the second card of the GetCard reply.
            cSystem.SelectCardDataList.Add(cSystem.PrefMgr.UserData.UserCard.Data[1]);

            garage.Action_ToSetRetirementInfo();

            Assert.True(GameSystem.Await(() => cSystem.PrefMgr.UserData.Basic.Coin == 900));
            JsonData sent = GameSystem.Sent(server, T.SaveDeckSaleInfo);
            Assert.Equal(1, (int)sent["sale_user_train_card_num"]);
            // The chosen ids are sent as an array next to a separate count of them.
            Assert.Equal(12, (int)sent["sale_user_train_card_id"][0]);
        }
    }

    [Fact]
    public void SynthesisSendsBothCardsAndAddsTheEvolvedCard()
    {
        using (var server = new GameServer())
        {
            var garage = OpenGarage(server, out _);
            // The evolved card comes back as a single object with num 1, so it becomes the user's
            // third card.
            GameSystem.Reply(server, T.CardEvolution, "{\"result\":1,\"num\":1,\"train_card_data\":{\"user_train_card_id\":20,\"train_card_id\":3,\"rank\":2}}");
            cSystem.MstSelectData = cSystem.DatabaseMgr.GetTrainInfo(1);
            cSystem.MstMaterialData = cSystem.DatabaseMgr.GetTrainInfo(2);
            cSystem.TouchCardListId = 11;
            cSystem.MaterialTouchIdx = 12;
            // No train master here has id 4, so the evolution_id check shows that the value is
            // taken from this field.
            cSystem.EvolutionId = 4;

            garage.Action_ToCardEvolution();

            // The card count going from 2 to 3 is the sign that the evolution reply was applied.
            Assert.True(GameSystem.Await(() => cSystem.PrefMgr.UserData.UserCard.Num == 3));
            JsonData sent = GameSystem.Sent(server, T.CardEvolution);
            Assert.Equal(4, (int)sent["evolution_id"]);
            // The two cards are sent base first, then material.
            Assert.Equal("[11,12]", sent["evol_user_train_card_ids"].ToJson());
            // The evolved card is appended after the two existing cards, at index 2.
            var added = cSystem.PrefMgr.UserData.UserCard.Data[2];
            Assert.Equal(20, added.user_train_card_id);
            Assert.Equal(3, added.train_card_id);
            Assert.Equal(2, added.rank);
        }
    }

    [Fact]
    public void SavingDecksSendsTheThreeDecksInTurnAndReloadsThem()
    {
        using (var server = new GameServer())
        {
            var garage = OpenGarage(server, out _);
            GameSystem.Reply(server, T.SaveDeckInfo, "{\"result\":1}");
            // The organisation screen's edited decks: card 12 moved into deck 2.
            string[] decks = { "[11,0,0,0,0]", "[0,12,0,0,0]", "[0,0,0,0,0]" };
            // The edited decks that the save sends are held by a cGrageOrganization2 on the
            // garage's own object, so the test adds one and fills its private deck field.
            var organization = garage.gameObject.AddComponent<cGrageOrganization2>();
            // Deck ids come from the array index plus one, so the JSON holds decks 1 to 3 with the
            // id lists above.
            Game.Set(organization, "m_DeckSaveData", JsonMapper.ToObject<cServerConnectManager.cDeckSaveData[]>(
                "[" + string.Join(",", decks.Select((ids, i) => "{\"deck_id\":" + (i + 1) + ",\"train_card_ids\":" + ids + "}")) + "]"));
            // Requests already made by the setup are counted first so that only those caused by
            // the save are checked.
            int asked = server.Requests.Count;

            garage.Action_ToSetDeckInfo();

            // GetCard is the last request of the sequence, so seeing it means all three saves and
            // the deck reload have finished.
            Assert.True(GameSystem.Await(() => server.Requests.Skip(asked).Any(r => r.Path.StartsWith("GetCard/"))));
            var sent = server.Requests.Skip(asked).Where(r => !r.Path.StartsWith("BehaviorLog")).ToList();
            // The decks are saved one request at a time and in order, then decks and cards are
            // fetched again; the save path carries no user id.
            Assert.Equal(new[] { "SaveDeckInfo/", "SaveDeckInfo/", "SaveDeckInfo/", "GetDeckInfo/42", "GetCard/42" }, sent.Select(r => r.Path).ToArray());
            for (int i = 0; i < decks.Length; i++)
            {
                // Request bodies go out encrypted, so each one is decrypted before it is parsed.
                JsonData body = JsonMapper.ToObject(cSystem.ServerMgr.Decrypt(sent[i].Body));
                Assert.Equal(i + 1, (int)body["deck_id"]);
                // The i-th save must carry deck i + 1 and its id list unchanged.
                Assert.Equal(decks[i], body["train_card_ids"].ToJson());
            }
        }
    }

    [Fact]
    public void RemodelMaterialListHoldsFreeCardsOfTheBasesClassNewestFirstWithinTheChosenAreas()
    {
        using (var server = new GameServer())
        {
            Shops.Boot(server, 500);
            // Trains 1, 2, 3, 5 are class 2 in areas 1, 2, 1, 4; train 4 is class 3. A class's filter bit is 1 << (15 + class).
            Shops.Trains("{\"id\":1,\"card_id\":1,\"str_step\":1,\"card_type\":2,\"prefecture_id\":1},{\"id\":2,\"card_id\":2,\"str_step\":1,\"card_type\":2,\"prefecture_id\":2}," +
                "{\"id\":3,\"card_id\":3,\"str_step\":1,\"card_type\":2,\"prefecture_id\":1},{\"id\":4,\"card_id\":4,\"str_step\":1,\"card_type\":3,\"prefecture_id\":1}," +
                "{\"id\":5,\"card_id\":5,\"str_step\":1,\"card_type\":2,\"prefecture_id\":4}");
            // Card 14 is the newest but sits in deck 1, card 13 is train 4 of class 3, and card 11
            // is the base, so all three are kept out of the material list.
            Shops.Cards("{\"user_train_card_id\":11,\"train_card_id\":1,\"get_date\":\"2020-01-01\"},{\"user_train_card_id\":12,\"train_card_id\":2,\"get_date\":\"2020-01-03\"}," +
                "{\"user_train_card_id\":13,\"train_card_id\":4,\"get_date\":\"2020-01-04\"},{\"user_train_card_id\":14,\"train_card_id\":2,\"get_date\":\"2020-01-05\"}," +
                "{\"user_train_card_id\":15,\"train_card_id\":3,\"get_date\":\"2020-01-02\"},{\"user_train_card_id\":16,\"train_card_id\":2,\"get_date\":\"2020-01-02\"}," +
                "{\"user_train_card_id\":17,\"train_card_id\":5,\"get_date\":\"2019-12-31\"}");
            // Putting card 14 in a deck is what makes it not free.
            cSystem.PrefMgr.UserData.InitDeckData(JsonMapper.ToObject<cServerConnectManager.cReceiveGetDeckInfo>("{\"deck_data\":[{\"deck_id\":1,\"train_card_ids\":[14,0,0,0,0]}]}"));
            // Card 11 chosen as the base on the base list.
            cSystem.MstSelectData = cSystem.DatabaseMgr.GetTrainInfo(1);
            cSystem.TouchCardListId = 11;
            var list = new GameObject("List").AddComponent<cItemControllerRemodelingList>();
            Game.Set(list, "m_ListEmptyText", new GameObject("Empty"));
            Game.Set(list, "m_ListType", cItemControllerRemodelingList.eListType.MaterialSelect);

            Game.Call(list, "CreateSortData", true);                     // as the material list is set up
            // Newest first by get_date gives 12, then 15 and 16, then 17. Cards 15 and 16 share a
            // date and come out in id order.
            Assert.Equal(new[] { 12, 15, 16, 17 }, cSystem.CardSortList.Select(c => c.user_train_card_id).ToArray());

            // The sort popup's choice: card order, areas 1 and 2, class 2 only.
            var sort = typeof(cItemControllerRemodelingList).GetMethod("SortItems", BindingFlags.Instance | BindingFlags.NonPublic);
            // The sort enum is reached through the method's parameter type, and 1 means card
            // order. The mask 3 | 1 << 17 sets the bits for areas 1 and 2 and the class-2 bit, 1
            // << (15 + 2).
            sort.Invoke(list, new object[] { System.Enum.ToObject(sort.GetParameters()[0].ParameterType, 1), 3L | (1L << 17), false });
            // Card 17, in area 4, falls outside the mask; the other three stay in the order
            // card-order sorting gives on this list.
            Assert.Equal(new[] { 15, 12, 16 }, cSystem.CardSortList.Select(c => c.user_train_card_id).ToArray());
        }
    }

    // The remodel base list: choosing "card order" on the sort popup lists the cards by train card, not newest first.
    [Fact]
    public void RemodelListSortedByCardListsTheCardsInTrainCardOrder()
    {
        using (var server = new GameServer())
        {
            Shops.Boot(server, 500);
            Shops.Trains(Trains);
            // Newest first gives 12, 13, 11. By train_card_id the cards hold 2, 1 and 3 for cards
            // 11, 12 and 13, so card order gives 12, 11, 13.
            Shops.Cards("{\"user_train_card_id\":11,\"train_card_id\":2,\"get_date\":\"2020-01-01\"},{\"user_train_card_id\":12,\"train_card_id\":1,\"get_date\":\"2020-01-03\"}," +
                "{\"user_train_card_id\":13,\"train_card_id\":3,\"get_date\":\"2020-01-02\"}");
            new GameObject("SceneMain");
            new GameObject("ChallengeDetailButtonAll");
            // Game.Objects builds the hierarchy from these paths; the icon also gets a Button, and
            // a cCardIcon whose m_Star is the Star child.
            GameObject icon = Game.Objects("Star/TextLv", "Star/TextLv2");   // the garage's card icon prefab
            icon.AddComponent<Button>();
            Game.Set(icon.AddComponent<cCardIcon>(), "m_Star", icon.transform.Find("Star").gameObject);
            var list = new GameObject("List").AddComponent<cSynthesisList>();
            Game.Set(list, "m_CardIconPrefab", icon);
            Game.Call(list, "InitList");
            Game.Call(list, "SetCardList");                                  // as the list opens: newest first
            Assert.Equal(new[] { 12, 13, 11 }, cSystem.CardSortList.Select(c => c.user_train_card_id).ToArray());

            // Dropdown index 1 is the card order choice.
            list.OnClickDropdown(1);

            Assert.Equal(new[] { 12, 11, 13 }, cSystem.CardSortList.Select(c => c.user_train_card_id).ToArray());
        }
    }

    // The card lists drop a card whose area or class bit is not in the popup's mask: "all areas" must set
    // every area bit (and check every area mark) and leave the class choice as it was.
    [Fact]
    public void SortPopupAllAreasKeepsEveryAreaAndTheClassChoice()
    {
        Frames.Reset();
        var paths = new List<string> { "Popup/CheckButton/CheckMark" };
        // Button 0 of ListCheck is "all areas", and 11 area buttons match the 11 low mask bits
        // checked below; ListCheck2 holds the 4 class buttons.
        for (int i = 0; i < 11; i++) paths.Add("Popup/ListCheck/Button" + i + "/CheckMark");
        for (int i = 0; i < 4; i++) paths.Add("Popup/ListCheck2/Button" + i + "/CheckMark");
        GameObject root = Game.Objects(paths.ToArray());
        var popup = root.AddComponent<cSortPopup2>();
        var ok = new GameObject("Ok").AddComponent<Button>();
        Game.Set(popup, "m_Ok", ok);
        Game.Set(popup, "m_Title", new GameObject("Title").AddComponent<Text>());
        long mask = 0;
        // The callback keeps the type mask handed back when OK is pressed.
        popup.Open(0, "sort", (sort, type) => mask = type, new string[0]);

        popup.OnClickButtonCheck(1);    // one area off
        popup.OnClickButtonCheck2(1);   // local trains off
        popup.OnClickButtonCheck(0);    // all areas
        ok.onClick.Invoke();

        // All 11 area bits must be set again after one of them was cleared.
        Assert.Equal(0x7FFL, mask & 0x7FF);
        // mask & (0xF << 16) keeps the class bits: local trains stay off, so only the three
        // express bits remain.
        Assert.Equal(cSortPopup2.TRAIN_EXP | cSortPopup2.TRAIN_LEXP | cSortPopup2.TRAIN_SEXP, mask & (0xF << 16));
        // Every area button's check mark must show after "all areas".
        Assert.All(root.transform.Find("Popup/ListCheck").Cast<Transform>(), b => Assert.True(b.Find("CheckMark").gameObject.activeSelf));
    }

    // Retiring a card of the highest rank (5, as remodelling counts it) asks first; rank 4 does not.
    [Theory]
    [InlineData(4, "SWITCH_1")]
    [InlineData(5, "SWITCH_2")]
    public void RetirementAsksBeforeAMaxRankCardGoes(int rank, string state)
    {
        Frames.Reset();
        // SceneMain carries the FSM whose state CheckMaxRank switches.
        PlayMakerFSM fsm = Game.Fsm(new GameObject("SceneMain"), "SWITCH_1", "SWITCH_2");   // the garage's FSM (a scene object)
        var retirement = new GameObject("Retirement").AddComponent<cRetirement>();
        cSystem.SelectCardDataList.Clear();
        cSystem.SelectCardDataList.Add(JsonMapper.ToObject<cServerConnectManager.cReceiveGetCard.cTrainCardGetData>(
            "{\"user_train_card_id\":11,\"train_card_id\":1,\"rank\":" + rank + "}"));

        retirement.CheckMaxRank();
        // The list is cleared again so that this card does not stay in the shared static for later
        // tests.
        cSystem.SelectCardDataList.Clear();

        Assert.Equal(state, fsm.ActiveStateName);
    }

    // The organisation popup for a slot whose old card has an id (3) but no data: it shows the new card and its section.
    [Fact]
    public void TinyPopupShowsTheNewCardWhenTheOldCardHasNoData()
    {
        GameSystem.Boot(null);
        // Stations 10 and 11 are the new card's from and to stations, which the section text is
        // built from.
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

        // The old card's data is null while its id is 3; 7 is the new card's id.
        popup.SetTrainData(after, null, 7, 3);

        Assert.Equal("Blue", ((Text)Game.Get(popup, "m_AfterTrainName")).text);
        // The section text is the from-station name, a line of ||, then the to-station name, each
        // on its own line.
        Assert.Equal("Oka\n||\nKita", ((Text)Game.Get(popup, "m_AfterSectionText")).text);
    }
}
