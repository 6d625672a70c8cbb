/*
 * Tests the gacha scene's draw. OpenGacha boots a shop user with 500 coins, one owned card and 4
 * pass tickets, loads ReGacha, swaps the scene's result cards, limit text and error popups for
 * bare objects, and waits for the gacha list request. Choose opens the buy popup for banner 7 and
 * buy type 5 with a given money type and cost. OnErrorCheck then decides whether the draw may go
 * ahead, and OnConnectLot sends it. The tests read the body sent, the balance and card list the
 * reply leaves in the user data, and which error popup came up.
 */
using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using T = cServerConnectManager.eConnectType;

public class GachaTests
{
    /// <summary>
    /// Each popup is created inactive, so an active one means OnErrorCheck refused the draw for
    /// that payment kind.
    /// </summary>
    static readonly string[] ErrorPopups = { "m_BuyErrorIcoca", "m_BuyErrorPlatinum", "m_BuyErrorCoin", "m_BuyErrorTicket", "m_BuyErrorFriend" };

    // The gacha scene as the lobby opens it, with the scene objects a draw uses; its start asks for the items
    // (4 pass tickets) and then for the gacha list.
    static cSceneReGacha OpenGacha(GameServer server)
    {
        Shops.Boot(server, 500);
        // The master holds train cards 1 and 2, and the user owns card 1 as user card 11, so the
        // card count starts at 1.
        Shops.Trains("{\"id\":1,\"card_id\":1,\"str_step\":1,\"card_type\":1},{\"id\":2,\"card_id\":2,\"str_step\":1,\"card_type\":2}");
        Shops.Cards("{\"user_train_card_id\":11,\"train_card_id\":1,\"rank\":1}");
        GameSystem.Reply(server, T.GetItem, "{\"result\":1,\"item_num\":1,\"item_data\":[{\"item_type\":3,\"item_id\":3,\"item_num\":4}]}");
        GameSystem.Reply(server, T.GetGreenWindowInfo, "{\"result\":1,\"green_window_num\":0,\"green_window_data\":[]}");
        SceneManager.LoadScene("ReGacha");
        var gacha = Object.FindObjectOfType<cSceneReGacha>();
        cSystem.SceneDefine = ScriptableObject.CreateInstance<cStringSetting>();
        Game.Set(gacha, "m_BuyLimit", Game.Objects("Frame/Text"));
        Game.Set(gacha, "m_ComeOut1", Game.Objects("Buttons/Retry"));
        foreach (string field in ErrorPopups) { var popup = new GameObject(field); popup.SetActive(false); Game.Set(gacha, field, popup); }
        foreach (string field in new[] { "m_ResultOnce", "m_ResultMultiEleven" })
        {
            var card = new GameObject(field).AddComponent<cLotResultCardItem_Main>();
            Game.Set(card, "m_CardTuningImage", Game.Objects("Text", "Text_Lv", "Text_Lv_Num1", "Text_Lv_Num2").AddComponent<Image>());
            Game.Set(gacha, field, card);
        }
        // The scene asks for items first and then for the gacha list, so waiting for the second
        // request (bound 20) lets both replies arrive.
        Assert.True(GameSystem.Await(() => GameSystem.Asked(server, T.GetGreenWindowInfo), 20));
        return gacha;
    }

    // A banner with a limit of 3 draws, 0 drawn, as the gacha list reply holds it, and one of its buy types.
    static void Choose(cSceneReGacha gacha, int moneyType, int required)
    {
        // limit_num 3 with gacha_count 0 leaves room to draw, so only the balance can refuse it.
        var banner = JsonMapper.ToObject<cServerConnectManager.cReGachaData>("{\"id\":7,\"limit_num\":3,\"gacha_count\":0}");
        var buy = JsonMapper.ToObject<cServerConnectManager.cBuyTypeData>("{\"id\":5,\"money_type\":" + moneyType + ",\"required_num\":" + required + ",\"buy_num\":1}");
        // The 7 passed is the banner id, which the draw sends as green_window_id.
        gacha.OnPopupOpen(buy, banner, 7);
    }

    [Fact]
    public void CoinDrawSendsTheChosenGachaAndAppliesTheNewBalanceAndCard()
    {
        using (var server = new GameServer())
        {
            var gacha = OpenGacha(server);
            GameSystem.Reply(server, T.GetMuseum, "{\"result\":1,\"card_id\":[1]}");
            // The reply draws card 2 with sleeve_id 13 and sets money type 2 to 400 points, which
            // becomes the coin balance.
            GameSystem.Reply(server, T.GreenWindowStart, "{\"result\":1,\"train_card_num\":1,\"train_card_data\":[{\"card_id\":2,\"sleeve_id\":13,\"str_step\":1}],\"money_type\":2,\"point\":400}");

            Choose(gacha, 2, 100);
            gacha.OnErrorCheck();
            gacha.OnConnectLot();

            // The card count going from 1 to 2 shows that the reply was applied.
            Assert.True(GameSystem.Await(() => cSystem.PrefMgr.UserData.UserCard.Num == 2));
            JsonData sent = GameSystem.Sent(server, T.GreenWindowStart);
            Assert.Equal(Shops.User, (int)sent["user_id"]);
            Assert.Equal(7, (int)sent["green_window_id"]);
            Assert.Equal(5, (int)sent["buytype_id"]);
            Assert.Equal(400, cSystem.PrefMgr.UserData.Basic.Coin);
            var card = cSystem.PrefMgr.UserData.UserCard.Data[1];
            // The reply's sleeve_id 13 is stored as user_train_card_id and its str_step 1 as rank.
            Assert.Equal(13, card.user_train_card_id);
            Assert.Equal(2, card.train_card_id);
            Assert.Equal(1, card.rank);
            Assert.True(ErrorPopups.All(f => !((GameObject)Game.Get(gacha, f)).activeSelf));
        }
    }

    // An 11-card draw shows the 11th card's first and last stations on two lines, as the gacha scene does.
    [Fact]
    public void ElevenCardDrawShowsTheEleventhCardsStationsOnTwoLines()
    {
        using (var server = new GameServer())
        {
            var gacha = OpenGacha(server);
            // m_ResultMultiIcons is private, so its value is built through its type's non-public
            // constructor and filled with ten icon items, one for each of the first ten cards.
            var icons = System.Activator.CreateInstance(typeof(cSceneReGacha).GetField("m_ResultMultiIcons", BindingFlags.Instance | BindingFlags.NonPublic).FieldType, true);
            for (int i = 0; i < 10; i++) ((cReorderableList<cLotResultCardItem_Icon>)icons).Value.Add(new GameObject("Icon").AddComponent<cLotResultCardItem_Icon>());
            Game.Set(gacha, "m_ResultMultiIcons", icons);
            Game.Set(gacha, "m_ComeOut11", Game.Objects("Buttons/Retry"));
            GameSystem.Reply(server, T.GetMuseum, "{\"result\":1,\"card_id\":[1]}");
            // Eleven cards of card 2 with sleeve ids 20 to 30, from Enumerable.Range(20, 11).
            GameSystem.Reply(server, T.GreenWindowStart, "{\"result\":1,\"train_card_num\":11,\"train_card_data\":[" +
                string.Join(",", Enumerable.Range(20, 11).Select(n => "{\"card_id\":2,\"sleeve_id\":" + n + ",\"str_step\":1}")) + "],\"money_type\":2,\"point\":400}");

            Choose(gacha, 2, 100);
            gacha.OnErrorCheck();
            gacha.OnConnectLot();

            // 1 owned card plus 11 drawn makes 12.
            Assert.True(GameSystem.Await(() => cSystem.PrefMgr.UserData.UserCard.Num == 12));
            object eleventh = Game.Get(gacha, "m_ResultMultiEleven");
            Assert.True((bool)eleventh.GetType().GetProperty("IsFirstEndStationTextMultiLine").GetValue(eleventh));
        }
    }

    // A gold ticket with a day and half a second left is taken, and its countdown shows the full time and runs on.
    [Fact]
    public void GoldTicketCountsWholeDaysOfRemainingTime()
    {
        using (var server = new GameServer())
        {
            var gacha = OpenGacha(server);
            var refusal = new GameObject("m_BuyErrorGoldTicket");
            refusal.SetActive(false);
            Game.Set(gacha, "m_BuyErrorGoldTicket", refusal);
            // The expiry is one day and 500 ms past the server time.
            Game.Set(gacha, "m_EndTime", cSystem.GetServerDate().AddDays(1).AddMilliseconds(500));   // the ticket's expiry
            var countdown = new GameObject("Count").AddComponent<Text>();

            // Money type 4 with a cost of 1 is the gold ticket buy, checked against
            // m_BuyErrorGoldTicket.
            Choose(gacha, 4, 1);
            gacha.OnErrorCheck();
            gacha.SetRemainingTime(countdown);

            Assert.False(refusal.activeSelf);
            // One day and half a second shows as 24 hours with the half second dropped, not as a
            // day count.
            Assert.Equal("残り 24:00:00", countdown.text);
            // The countdown keeps running from the scene's clock and reaches 23:59:59 within the
            // bound of 5.
            Assert.True(GameSystem.Await(() => countdown.text == "残り 23:59:59", 5));
        }
    }

    // Balances: 500 coins, 20 free + 30 paid IC, 40 friend points, 4 pass tickets (from the item reply).
    [Theory]
    [InlineData(2, 500, null)]
    [InlineData(2, 501, "m_BuyErrorCoin")]
    [InlineData(1, 50, null)]
    [InlineData(1, 51, "m_BuyErrorIcoca")]
    [InlineData(7, 30, null)]
    [InlineData(7, 31, "m_BuyErrorPlatinum")]
    [InlineData(5, 41, "m_BuyErrorFriend")]
    [InlineData(3, 4, null)]
    [InlineData(3, 5, "m_BuyErrorTicket")]
    public void DrawIsRefusedWhenThePaymentIsShort(int moneyType, int required, string refusal)
    {
        using (var server = new GameServer())
        {
            var gacha = OpenGacha(server);
            // The balances are set only once UserItem is in, right before the check.
            Assert.True(GameSystem.Await(() => cSystem.PrefMgr.UserData.UserItem != null));
            var user = cSystem.PrefMgr.UserData.Basic;
            user.FreeIcoca = 20;
            user.PaymentIcoca = 30;
            user.FriendPoint = 40;

            // Each cost sits at the balance or one past it: IC (1) against 20 + 30 = 50, type 7
            // against the paid 30 alone, friend points (5) against 40, tickets (3) against 4, and
            // coins (2) against 500.
            Choose(gacha, moneyType, required);
            gacha.OnErrorCheck();

            foreach (string field in ErrorPopups)
            {
                // Only the refusal's own popup is active; an allowed draw leaves all of them
                // hidden.
                Assert.Equal(field == refusal, ((GameObject)Game.Get(gacha, field)).activeSelf);
            }
        }
    }
}
