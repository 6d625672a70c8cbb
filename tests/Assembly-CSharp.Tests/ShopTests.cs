/*
 * Tests the shop scenes against a local GameServer: IC purchase, stamina recovery, storage
 * extension, coin exchange and medal conversion. Each test calls Shops.Boot first, which boots the
 * game, answers behaviour logs and logs user 42 in. It then queues replies per connect type, loads
 * a scene and reaches into it with Game.Set, Game.Call and Game.Fsm to run single FSM states.
 * Last, it waits with GameSystem.Await for the result, then checks the decrypted request bodies
 * and the user data the replies wrote.
 */
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using T = cServerConnectManager.eConnectType;

/// <summary>Set-up shared by the garage, gacha and shop tests.</summary>
static class Shops
{
    /// <summary>
    /// Every test compares the user_id in sent request bodies with this value, and Boot logs this
    /// same ID in, so changing it here keeps both sides in step.
    /// </summary>
    public const int User = 42;

    /// <summary>Boots the game against the server and logs user 42 in as the title scene leaves it.</summary>
    public static void Boot(GameServer server, int coin)
    {
        // Boot comes first because Reply and LogIn both act on the game and server it sets up.
        GameSystem.Boot(server);
        // Behaviour log posts get a success reply; the IC purchase test reads those posts back
        // through Logged to follow the order.
        GameSystem.Reply(server, T.BehaviorLog, "{\"result\":1}");
        GameSystem.LogIn(User);
        // Written after LogIn, so it is the last coin value set before a scene loads; every caller
        // in this file passes 500.
        cSystem.PrefMgr.UserData.Basic.Coin = coin;
    }

    /// <summary>The train card master, as the master download fills it.</summary>
    public static void Trains(string rows)
    {
        // The rows are wrapped as {"data":[rows]}, the shape of the master reply;
        // Trains("{\"id\":1}") hands the parser {"data":[{"id":1}]}.
        Game.Master<cServerConnectManager.cReceiveGetMasterTrainCardData>(cSystem.DatabaseMgr.InitTrain, "{\"data\":[" + rows + "]}");
    }

    public static void Cards(string rows)
    {
        // Builds the user's cards straight from a train_card_data array, with no server round
        // trip.
        cSystem.PrefMgr.UserData.InitUserCard(JsonMapper.ToObject<cServerConnectManager.cReceiveGetCard>("{\"train_card_data\":[" + rows + "]}"));
    }
}

/// <summary>
/// Each test holds its GameServer in a using block, so the server is disposed even when an assert
/// throws.
/// </summary>
public class ShopTests
{
    [Fact]
    public void IcPurchaseReservesAnOrderAndEndsUnpaid()
    {
        using (var server = new GameServer())
        {
            Shops.Boot(server, 500);
            cSystem.PrefMgr.UserData.Basic.Icoca = 30;
            // One product, ic_100 at price 120; the id and price passed to OnSelectList below must
            // match this row.
            GameSystem.Reply(server, T.GetPaymentInfo, "{\"result\":1,\"shop_data_num\":1,\"shop_data\":[{\"product_id\":\"ic_100\",\"priority\":1,\"price\":120,\"quantity\":100}]}");
            GameSystem.Reply(server, T.PaymentReserve, "{\"result\":1,\"reserve_id\":77}");
            SceneManager.LoadScene("IC_Shop");
            var shop = Object.FindObjectOfType<cSceneIC_Shop>();
            Frames.Run(2);
            Game.Call(shop, "Send_GetPaymentInfoApi");                      // the FSM's list state
            // The payment list arrives asynchronously, so the test waits for PaymentInfo before
            // selecting a product.
            Assert.True(GameSystem.Await(() => cSystem.PrefMgr.UserData.PaymentInfo != null));

            shop.OnSelectList("ic_100", 120);                               // a tap on the product's row
            Game.Call(shop, "Send_PaymentReserveApi");                      // the FSM's purchase state

            // The order ID 77 comes from the reserve reply's reserve_id; seeing it in a behaviour
            // log shows the reserve answer reached the order.
            Assert.True(GameSystem.Await(() => Logged(server, "m_OrderID=77")));
            JsonData reserve = GameSystem.Sent(server, T.PaymentReserve);
            Assert.Equal(Shops.User, (int)reserve["user_id"]);
            Assert.Equal("ic_100", (string)reserve["product_id"]);
            // The store stand-in refuses the purchase: the order ends as a failure, nothing is granted or kept.
            Assert.True(Logged(server, "ErrCode:4"));
            // Icoca is still the 30 set above, no receipt is stored and no purchase validation
            // request goes out.
            Assert.Equal(30, cSystem.PrefMgr.UserData.Basic.Icoca);
            Assert.Equal(0, cSystem.PrefMgr.ReceiptData.ReceiptCount());
            Assert.False(GameSystem.Asked(server, T.PaymentGoogle));
        }
    }

    static bool Logged(GameServer server, string text)
    {
        // A request counts if its path starts with the behaviour log API and its decrypted body
        // contains the text.
        return server.Requests.Any(r => r.Path.StartsWith(GameSystem.Api(T.BehaviorLog)) && cSystem.ServerMgr.Decrypt(r.Body).Contains(text));
    }

    // Recovery by IC costs 5 credits, by item 1 of item 4; the card storage grows by 10 for 50 credits.
    const string Extensions = "{\"result\":1,\"num\":3,\"data\":[{\"id\":1,\"cost\":5},{\"id\":2,\"item_id\":4,\"cost\":1},{\"id\":3,\"cost\":50,\"increase_value\":10}]}";

    /// <summary>
    /// With StaminaMax 100, row one (stamina 80, 3 of item 4, 50 Icoca) affords both the item cost
    /// of 1 and the IC cost of 5. Row two has no items and 4 Icoca, below 5. In rows three and four
    /// stamina is at or above the maximum, so neither button is offered.
    /// </summary>
    [Theory]
    [InlineData(80, 3, 50, true, true)]
    [InlineData(80, 0, 4, false, false)]
    [InlineData(100, 3, 50, false, false)]
    [InlineData(120, 3, 50, false, false)]
    public void StaminaRecoveryIsOfferedOnlyBelowTheMaximumAndWhenAffordable(int stamina, int items, int icoca, bool byItem, bool byIc)
    {
        using (var server = new GameServer())
        {
            Shops.Boot(server, 500);
            var user = cSystem.PrefMgr.UserData.Basic;
            user.Stamina = stamina;
            user.StaminaMax = 100;
            user.Icoca = icoca;
            GameSystem.Reply(server, T.GetItem, "{\"result\":1,\"item_num\":1,\"item_data\":[{\"item_type\":3,\"item_id\":4,\"item_num\":" + items + "}]}");
            GameSystem.Reply(server, T.GetMstStaminaExtensions, Extensions);
            // Empty masters answer the scene's other loading requests so its set-up can finish.
            foreach (var master in new[] { T.GetMstItems, T.GetMstShopItems, T.GetMstCommons }) GameSystem.Reply(server, master, "{\"result\":1,\"data\":[]}");
            SceneManager.LoadScene("StaminaRecovery");
            var scene = Object.FindObjectOfType<cSceneStaminaRecovery>();
            var itemButton = new GameObject("Item").AddComponent<Button>();
            var icButton = new GameObject("Ic").AddComponent<Button>();
            // The test's own buttons take the scene's fields, so Stamina_Initialize sets their
            // state where the asserts can read it.
            Game.Set(scene, "m_StaminaItemButton", itemButton);
            Game.Set(scene, "m_StaminaIcocaButton", icButton);
            // Up to 20 seconds for all three extension rows and the user's items, which
            // Stamina_Initialize reads.
            Assert.True(GameSystem.Await(() => cSystem.DatabaseMgr.StaminaExtensionsCount() == 3 && cSystem.PrefMgr.UserData.UserItem != null, 20));

            Game.Call(scene, "Stamina_Initialize");                         // the FSM's stamina state

            Assert.Equal(byItem, itemButton.interactable);
            // IC recovery counts as offered only when its button is both interactable and active.
            Assert.Equal(byIc, icButton.interactable && icButton.gameObject.activeSelf);
        }
    }

    /// <summary>
    /// Extension row 3 costs 50, so 50 Icoca is just enough and 49 is just short.
    /// </summary>
    [Theory]
    [InlineData(50, true)]
    [InlineData(49, false)]
    public void StorageExtensionIsAskedForOnlyWhenTheIcCoversItsCost(int icoca, bool asked)
    {
        using (var server = new GameServer())
        {
            Shops.Boot(server, 500);
            cSystem.PrefMgr.UserData.Basic.Icoca = icoca;
            Game.Master<cServerConnectManager.cReceiveGetMstStaminaExtensions>(cSystem.DatabaseMgr.InitStaminaExtensionsData, Extensions);
            // The reply's storage_max of 110 is the value the wait below looks for; its icoca is
            // the balance less the cost of 50.
            GameSystem.Reply(server, T.TrainNumExtensionRun, "{\"result\":1,\"user_data\":{\"storage_max\":110,\"icoca\":" + (icoca - 50) + "}}");
            SceneManager.LoadScene("ShopMenu");
            var shop = Object.FindObjectOfType<cSceneShopMenu>();
            Frames.Run(2);

            Game.Call(shop, "Send_ExtensionsApi");                          // the FSM's extension state

            // The wait is 10 seconds when a request is expected and 1 when it is not, so the
            // refused case ends quickly with false.
            Assert.Equal(asked, GameSystem.Await(() => cSystem.PrefMgr.UserData.Basic.StorageMax == 110, asked ? 10 : 1));
            Assert.Equal(asked, GameSystem.Asked(server, T.TrainNumExtensionRun));
            if (asked)
            {
                JsonData sent = GameSystem.Sent(server, T.TrainNumExtensionRun);
                Assert.Equal(Shops.User, (int)sent["user_id"]);
                // goods_id 3 is the extension row that adds 10 storage.
                Assert.Equal(3, (int)sent["goods_id"]);
            }
        }
    }

    [Fact]
    public void CoinExchangeSendsTheChosenConversionAndTakesTheServersBalances()
    {
        using (var server = new GameServer())
        {
            Shops.Boot(server, 500);
            cSystem.PrefMgr.UserData.Basic.Icoca = 400;
            GameSystem.Reply(server, T.ConvertCurrency, "{\"result\":1,\"coin\":700,\"icoca\":300,\"free_icoca\":50}");
            SceneManager.LoadScene("Coin_Shop");
            var shop = Object.FindObjectOfType<cSceneCoin_Shop>();
            Frames.Run(2);
            // Sets the chosen conversion directly, as the confirm popup would.
            Game.Set(shop, "m_button_id", 2);                               // the confirm popup's OK for conversion 2

            shop.Action_ToConvertCurrency();

            Assert.True(GameSystem.Await(() => cSystem.PrefMgr.UserData.Basic.Coin == 700));
            JsonData sent = GameSystem.Sent(server, T.ConvertCurrency);
            Assert.Equal(Shops.User, (int)sent["user_id"]);
            Assert.Equal(2, (int)sent["convert_currency_id"]);
            var user = cSystem.PrefMgr.UserData.Basic;
            Assert.Equal(300, user.PaymentIcoca);
            Assert.Equal(50, user.FreeIcoca);
            // The reply's icoca of 300 becomes PaymentIcoca, and Icoca is 300 paid plus 50 free,
            // giving 350.
            Assert.Equal(350, user.Icoca);
        }
    }
    [Fact]
    public void MedalConversionSendsTheChosenUnitsAndTakesTheServersBalances()
    {
        using (var server = new GameServer())
        {
            Shops.Boot(server, 500);
            // 250 station medals (item 11); one unit is 100 medals for 30 free credits.
            GameSystem.Reply(server, T.GetItem, "{\"result\":1,\"item_num\":1,\"item_data\":[{\"item_type\":6,\"item_id\":11,\"item_num\":250}]}");
            foreach (var master in new[] { T.GetMstStaminaExtensions, T.GetMstItems, T.GetMstShopItems, T.GetMstCommons }) GameSystem.Reply(server, master, "{\"result\":1,\"data\":[]}");
            // One avatar row, id 0, for the top bar's avatar image that the reply updates.
            Game.Master<cServerConnectManager.cReceiveGetMasterAvatarData>(cSystem.DatabaseMgr.MstAvator, "{\"data\":[{\"id\":0}]}");
            Game.Master<cServerConnectManager.cReceiveGetMasterConvertStationMedals>(cSystem.DatabaseMgr.InitConvertStationMedals, "{\"data\":[{\"id\":1,\"medal\":100,\"free_icoca\":30}]}");
            GameSystem.Reply(server, T.ConvertMedal, "{\"result\":1,\"user_data\":{\"coin\":500,\"icoca\":460,\"payment_icoca\":400,\"free_icoca\":60}," +
                "\"item_num\":1,\"item_data\":[{\"item_type\":6,\"item_id\":11,\"item_num\":50}]}");
            SceneManager.LoadScene("ShopMenu");
            var shop = Object.FindObjectOfType<cSceneShopMenu>();
            Game.UpdownUI();
            GameObject top = Game.Part(GameObject.Find("UpdownUI/UpdownUI"), "TopUI");     // the top bar parts the reply updates
            Game.Part(Game.Part(top, "Mileage"), "MileageBar");
            Game.Part(Game.Part(top, "AvatarImage"), "Avatar");
            // The text added here is where the shown balance is read back.
            var ic = Game.Part(Game.Part(top, "Icoca"), "IcocaText").AddComponent<Text>();
            Game.Fsm(shop, "TRANSITION");
            // The conversion page and the general popup of the scene file.
            var page = Game.Set(shop, "m_StationCoinChange", Game.Objects("Change/DescriptionText", "Change/StationCoinChange/PossessionText",
                "Change/StationCoinChange/ConsumptionText", "Change/StationCoinChange/Change/ChangeNum", "Change/RightButton",
                "Change/StationCoinChange/Change/Up", "Change/StationCoinChange/Change/Down"));
            // The page's buttons need Button components before the conversion state can use them.
            foreach (string button in new[] { "Change/RightButton", "Change/StationCoinChange/Change/Up", "Change/StationCoinChange/Change/Down" })
                page.transform.Find(button).gameObject.AddComponent<Button>();
            var popup = new GameObject("GeneralPurposePopup").AddComponent<cPopup>();
            var body = new GameObject("Body");
            body.AddComponent<Text>();
            body.AddComponent<cText>();
            Game.Set(Game.Get(popup, "m_Message"), "m_Data", body);
            Game.Set(shop, "m_GeneralPurposePopup", popup);
            // The confirm popup is created under this canvas, so GetComponentInChildren below
            // finds it there.
            var canvas = Game.Set(shop, "m_PopupTarget", new GameObject("Canvas").AddComponent<Canvas>());
            Assert.True(GameSystem.Await(() => cSystem.PrefMgr.UserData.UserItem != null));

            shop.InitStationMedalConvert();                                 // the FSM's conversion state
            // 250 medals at 100 per unit allow 2 whole units, leaving 50.
            shop.OnTryingMax();                                             // the max button: 2 units
            shop.SetConvertPopup();                                         // the convert button
            cPopup confirm = canvas.GetComponentInChildren<cPopup>();
            // The right button confirms the conversion; OnClosed then runs the close step that
            // follows it.
            confirm.OnClick_RightButton();
            confirm.OnClosed();

            Assert.True(GameSystem.Await(() => cSystem.PrefMgr.UserData.Basic.FreeIcoca == 60));
            JsonData sent = GameSystem.Sent(server, T.ConvertMedal);
            Assert.Equal(Shops.User, (int)sent["user_id"]);
            Assert.Equal(1, (int)sent["convert_station_medal_id"]);
            // Two units of 30 give the free_icoca of 60, and 250 − 200 leaves the 50 medals of the
            // reply.
            Assert.Equal(2, (int)sent["convert_num"]);
            // 460 is the reply's 400 paid plus 60 free, matching the top bar text.
            Assert.Equal(460, cSystem.PrefMgr.UserData.Basic.Icoca);
            Assert.Equal("460", ic.text);
            Assert.Equal(50, cSystem.PrefMgr.UserData.UserItem.Data[0].item_num);
            Assert.Equal("IC60枚に変換しました。", body.GetComponent<Text>().text);                 // the done popup
        }
    }

    [Fact]
    public void MonetizeStorageExtensionSendsNothingWhenTheIcIsShort()
    {
        using (var server = new GameServer())
        {
            Shops.Boot(server, 500);
            cSystem.PrefMgr.UserData.Basic.Icoca = 49;
            Game.Master<cServerConnectManager.cReceiveGetMstStaminaExtensions>(cSystem.DatabaseMgr.InitStaminaExtensionsData, Extensions);
            SceneManager.LoadScene("Monetize");
            var shop = Object.FindObjectOfType<cSceneMonetize>();
            Game.UpdownUI();
            // The FSM is given ERROR and TRANSITION states, so the state the extension step moves
            // to can be read.
            var fsm = Game.Fsm(shop, "ERROR", "TRANSITION");
            Frames.Run(2);

            Game.Call(shop, "Send_ExtensionsApi");                          // the FSM's extension state

            // 49 Icoca is below the cost of 50, so the FSM goes to ERROR instead of sending.
            Assert.Equal("ERROR", fsm.ActiveStateName);
            // A one-second wait confirms no extension request reached the server.
            Assert.False(GameSystem.Await(() => GameSystem.Asked(server, T.TrainNumExtensionRun), 1));
        }
    }
}
