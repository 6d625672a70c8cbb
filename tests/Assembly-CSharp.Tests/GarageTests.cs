using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using T = cServerConnectManager.eConnectType;

public class GarageTests
{
    // Card 1 (step 1 of 2) remodels for 120 coins and 2 of item 5; card 2 is another class-2 train.
    const string Trains =
        "{\"id\":1,\"card_id\":1,\"str_step\":1,\"card_type\":2,\"next_str_step\":3,\"str_coin_quantity\":120,\"str_item_id\":5,\"str_item_quantity\":2}," +
        "{\"id\":2,\"card_id\":2,\"str_step\":1,\"card_type\":2},{\"id\":3,\"card_id\":1,\"str_step\":2,\"card_type\":2}";

    // The garage as the lobby opens it; its start asks for the items, then the decks, then the cards.
    static cSceneGarage OpenGarage(GameServer server, out Text cardCount)
    {
        Shops.Boot(server, 500);
        Shops.Trains(Trains);
        GameSystem.Reply(server, T.GetItem, "{\"result\":1,\"item_num\":1,\"item_data\":[{\"item_type\":5,\"item_id\":5,\"item_num\":4}]}");
        GameSystem.Reply(server, T.GetDeckInfo, "{\"result\":1,\"deck_data_num\":3,\"deck_data\":[{\"deck_id\":1,\"train_card_ids\":[11,0,0,0,0]},{\"deck_id\":2,\"train_card_ids\":[0,0,0,0,0]},{\"deck_id\":3,\"train_card_ids\":[0,0,0,0,0]}]}");
        GameSystem.Reply(server, T.GetCard, "{\"result\":1,\"train_card_num\":2,\"train_card_data\":[{\"user_train_card_id\":11,\"train_card_id\":1,\"rank\":1},{\"user_train_card_id\":12,\"train_card_id\":2,\"rank\":1}]}");
        SceneManager.LoadScene("Garage");
        var garage = Object.FindObjectOfType<cSceneGarage>();
        new GameObject("PopupArea").transform.SetParent(new GameObject("SceneMain").transform, false);
        var count = new GameObject("CardCount").AddComponent<Text>();
        Game.Set(garage, "m_GarageHomeUserCardNum", count);
        Game.Set(garage, "m_GarageHomeBGObj", new GameObject("Shed"));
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

            Assert.Equal(new[] { "GetItem/42", "GetDeckInfo/42", "GetCard/42" },
                server.Requests.Select(r => r.Path).Where(p => !p.StartsWith("BehaviorLog")).ToArray());
            var user = cSystem.PrefMgr.UserData;
            Assert.Equal(4, user.GetUserItemInfo(5).item_num);
            Assert.Equal(11, user.Deck.DeckSaveData[0].train_card_ids[0]);
            Assert.Equal(new[] { 11, 12 }, user.UserCard.Data.Select(c => c.user_train_card_id).ToArray());
            Assert.Equal("2/100", cardCount.text);
        }
    }

    [Fact]
    public void RemodelSendsTheBaseMaterialAndItemAndPaysTheCardsCoinCost()
    {
        using (var server = new GameServer())
        {
            var garage = OpenGarage(server, out _);
            GameSystem.Reply(server, T.SaveDeckRemodelingInfo, "{\"result\":1}");
            // What the remodel lists leave: card 11 as the base, card 12 as the material.
            cSystem.MstSelectData = cSystem.DatabaseMgr.GetTrainInfo(1);
            cSystem.TouchCardListId = 11;
            cSystem.MaterialTouchIdx = 12;

            garage.Action_ToSetCardInfo();

            Assert.True(GameSystem.Await(() => cSystem.PrefMgr.UserData.Basic.Coin != 500));
            JsonData sent = GameSystem.Sent(server, T.SaveDeckRemodelingInfo);
            Assert.Equal(11, (int)sent["remodeling_user_train_card_id"]);
            Assert.Equal(12, (int)sent["cost_user_train_card_id"]);
            Assert.Equal(5, (int)sent["cost_user_item_id"]);
            Assert.Equal(2, (int)sent["cost_user_item_num"]);
            Assert.Equal(380, cSystem.PrefMgr.UserData.Basic.Coin);
        }
    }

    [Fact]
    public void RetireSendsTheChosenCardsAndTakesTheServersCoinTotal()
    {
        using (var server = new GameServer())
        {
            var garage = OpenGarage(server, out _);
            GameSystem.Reply(server, T.SaveDeckSaleInfo, "{\"result\":1,\"point\":900}");
            cSystem.SelectCardDataList.Clear();
            cSystem.SelectCardDataList.Add(cSystem.PrefMgr.UserData.UserCard.Data[1]);

            garage.Action_ToSetRetirementInfo();

            Assert.True(GameSystem.Await(() => cSystem.PrefMgr.UserData.Basic.Coin == 900));
            JsonData sent = GameSystem.Sent(server, T.SaveDeckSaleInfo);
            Assert.Equal(1, (int)sent["sale_user_train_card_num"]);
            Assert.Equal(12, (int)sent["sale_user_train_card_id"][0]);
        }
    }

    [Fact]
    public void SynthesisSendsBothCardsAndAddsTheEvolvedCard()
    {
        using (var server = new GameServer())
        {
            var garage = OpenGarage(server, out _);
            GameSystem.Reply(server, T.CardEvolution, "{\"result\":1,\"num\":1,\"train_card_data\":{\"user_train_card_id\":20,\"train_card_id\":3,\"rank\":2}}");
            cSystem.MstSelectData = cSystem.DatabaseMgr.GetTrainInfo(1);
            cSystem.MstMaterialData = cSystem.DatabaseMgr.GetTrainInfo(2);
            cSystem.TouchCardListId = 11;
            cSystem.MaterialTouchIdx = 12;
            cSystem.EvolutionId = 4;

            garage.Action_ToCardEvolution();

            Assert.True(GameSystem.Await(() => cSystem.PrefMgr.UserData.UserCard.Num == 3));
            JsonData sent = GameSystem.Sent(server, T.CardEvolution);
            Assert.Equal(4, (int)sent["evolution_id"]);
            Assert.Equal("[11,12]", sent["evol_user_train_card_ids"].ToJson());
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
            var organization = garage.gameObject.AddComponent<cGrageOrganization2>();
            Game.Set(organization, "m_DeckSaveData", JsonMapper.ToObject<cServerConnectManager.cDeckSaveData[]>(
                "[" + string.Join(",", decks.Select((ids, i) => "{\"deck_id\":" + (i + 1) + ",\"train_card_ids\":" + ids + "}")) + "]"));
            int asked = server.Requests.Count;

            garage.Action_ToSetDeckInfo();

            Assert.True(GameSystem.Await(() => server.Requests.Skip(asked).Any(r => r.Path.StartsWith("GetCard/"))));
            var sent = server.Requests.Skip(asked).Where(r => !r.Path.StartsWith("BehaviorLog")).ToList();
            Assert.Equal(new[] { "SaveDeckInfo/", "SaveDeckInfo/", "SaveDeckInfo/", "GetDeckInfo/42", "GetCard/42" }, sent.Select(r => r.Path).ToArray());
            for (int i = 0; i < decks.Length; i++)
            {
                JsonData body = JsonMapper.ToObject(cSystem.ServerMgr.Decrypt(sent[i].Body));
                Assert.Equal(i + 1, (int)body["deck_id"]);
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
            Shops.Cards("{\"user_train_card_id\":11,\"train_card_id\":1,\"get_date\":\"2020-01-01\"},{\"user_train_card_id\":12,\"train_card_id\":2,\"get_date\":\"2020-01-03\"}," +
                "{\"user_train_card_id\":13,\"train_card_id\":4,\"get_date\":\"2020-01-04\"},{\"user_train_card_id\":14,\"train_card_id\":2,\"get_date\":\"2020-01-05\"}," +
                "{\"user_train_card_id\":15,\"train_card_id\":3,\"get_date\":\"2020-01-02\"},{\"user_train_card_id\":16,\"train_card_id\":2,\"get_date\":\"2020-01-02\"}," +
                "{\"user_train_card_id\":17,\"train_card_id\":5,\"get_date\":\"2019-12-31\"}");
            cSystem.PrefMgr.UserData.InitDeckData(JsonMapper.ToObject<cServerConnectManager.cReceiveGetDeckInfo>("{\"deck_data\":[{\"deck_id\":1,\"train_card_ids\":[14,0,0,0,0]}]}"));
            // Card 11 chosen as the base on the base list.
            cSystem.MstSelectData = cSystem.DatabaseMgr.GetTrainInfo(1);
            cSystem.TouchCardListId = 11;
            var list = new GameObject("List").AddComponent<cItemControllerRemodelingList>();
            Game.Set(list, "m_ListEmptyText", new GameObject("Empty"));
            Game.Set(list, "m_ListType", cItemControllerRemodelingList.eListType.MaterialSelect);

            Game.Call(list, "CreateSortData", true);                     // as the material list is set up
            Assert.Equal(new[] { 12, 15, 16, 17 }, cSystem.CardSortList.Select(c => c.user_train_card_id).ToArray());

            // The sort popup's choice: card order, areas 1 and 2, class 2 only.
            var sort = typeof(cItemControllerRemodelingList).GetMethod("SortItems", BindingFlags.Instance | BindingFlags.NonPublic);
            sort.Invoke(list, new object[] { System.Enum.ToObject(sort.GetParameters()[0].ParameterType, 1), 3L | (1L << 17), false });
            Assert.Equal(new[] { 15, 12, 16 }, cSystem.CardSortList.Select(c => c.user_train_card_id).ToArray());
        }
    }
}
