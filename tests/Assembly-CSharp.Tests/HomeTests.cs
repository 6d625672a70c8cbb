/*
 * Test the home scene, its banner and ad lists, the paging ad scroll and the menu's saved options,
 * using a local GameServer or none. The user test queues an encrypted reply on the empty path and
 * a GetUserInfo reply, logs in as user 42, loads Main and waits for the user data to take the
 * reply. The list tests call OnUpdateItem with indexes beyond the data to show they wrap. The
 * scroll test steps frames by hand with Frames.Run, and the menu test saves, restarts and reads
 * the options back.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using T = cServerConnectManager.eConnectType;

public class HomeTests
{
    [Fact]
    public void HomeSceneAsksForTheUserAndAppliesTheReply()
    {
        using (var server = new GameServer())
        {
            GameSystem.Boot(server);
            server.On("", GameSystem.Encrypted("{\"result\":1,\"code\":1,\"data\":[]}"));
            GameSystem.Reply(server, T.GetUserInfo,
                "{\"result\":1,\"code\":1,\"current_time\":\"2024-05-01 12:00:00\",\"user_data\":{\"nickname\":\"Ann\",\"user_rank\":7,\"stamina\":12,\"stamina_max\":30,\"coin\":500,\"storage_max\":100}}");
            // The GetUserInfo request path ends in this user id.
            GameSystem.LogIn(42);

            SceneManager.LoadScene("Main");

            Assert.True(GameSystem.Await(() => cSystem.PrefMgr.UserData.Basic.Name == "Ann"));
            // The expected path is the API path for GetUserInfo with the user id 42 appended.
            Assert.Contains(server.Requests, r => r.Path == GameSystem.Api(T.GetUserInfo) + "42");
            Assert.Equal(12, cSystem.PrefMgr.UserData.Basic.Stamina);
            Assert.Equal(500, cSystem.PrefMgr.UserData.Basic.Coin);
        }
    }

    [Fact]
    public void HomeBannerListShowsEveryBannerInTurn()
    {
        Frames.Reset();
        var list = new GameObject("HomeBanner").AddComponent<cItemControllerHomeBannerList>();
        // Four empty entries are enough, because only the length matters for the wrap.
        list.ListData = new Library.Common.cnxDefine.cAssetBundleInfo[4];
        var item = new GameObject("Item").AddComponent<cHomeBanner_ListItem>();

        // Indexes 0 to 5 over 4 banners: 4 wraps to 0 and 5 wraps to 1.
        var shown = Enumerable.Range(0, 6).Select(n => { list.OnUpdateItem(n, item.gameObject); return item.UniqueID; }).ToArray();

        Assert.Equal(new[] { 0, 1, 2, 3, 0, 1 }, shown);
    }

    // The infinite scroll's tiles run past either end of the ad list: they show the ads in turn.
    [Fact]
    public void AdTilesPastEitherEndOfTheListShowTheAdsInTurn()
    {
        using (var server = new GameServer())
        {
            Game.Boot(server);
            var list = new GameObject("AdList").AddComponent<cItemControllerAdvertisingList>();
            list.SetAdList(LitJson.JsonMapper.ToObject<cServerConnectManager.cAdvertisingData[]>("[{\"advertising_id\":5},{\"advertising_id\":6}]"));
            var tile = new GameObject("Tile");
            Game.Part(tile, "Image").AddComponent<UnityEngine.UI.Button>().gameObject.AddComponent<UnityEngine.UI.RawImage>();

            // Index 2 lies past the end of the two ads and -1 before their start; between them the
            // tile must fetch both ads' images.
            list.OnUpdateItem(2, tile);
            list.OnUpdateItem(-1, tile);

            Assert.True(GameSystem.Await(() => server.Requests.Count(r => r.Path.StartsWith("HomeAdBanner/")) == 2));
            // The paths are sorted because the order in which the two image requests arrive is not
            // fixed.
            Assert.Equal(new[] { "HomeAdBanner/5.png", "HomeAdBanner/6.png" }, server.Requests.Select(r => r.Path).Where(p => p.StartsWith("HomeAdBanner/")).OrderBy(p => p));
        }
    }

    [Fact]
    public void HomeBannerSuggestionIsPlacedUnderItsCopyTarget()
    {
        Frames.Reset();
        var item = new GameObject("Item").AddComponent<cHomeBanner_ListItem>();
        var suggest = Game.Part(item.gameObject, "Suggest").AddComponent<UnityEngine.UI.Image>();
        var target = Game.Part(item.gameObject, "SuggestTarget").AddComponent<RectTransform>();
        Game.Set(item, "m_SuggestBase", suggest);
        Game.Set(item, "m_SuggestCopyTarget", target);

        // UpdateItem must place one copy of the suggestion under the target, and that copy must be
        // active.
        item.UpdateItem(0, null);

        Assert.Equal(1, target.childCount);
        Assert.True(target.GetChild(0).gameObject.activeInHierarchy);
    }

    [Fact]
    public void AdBannerTurnsThePageAfterATapStoppedItsTurn()
    {
        Frames.Reset();
        var view = new GameObject("AdScroll");
        view.AddComponent<RectTransform>();
        var scroll = view.AddComponent<cScrollRectFixed>();
        var content = Game.Part(view, "AdBana").AddComponent<RectTransform>();
        var infinite = content.gameObject.AddComponent<cInfiniteScroll>();
        // The item base's height, 100 as noted, is the page size that the final check divides by.
        Game.Set(infinite, "m_ItemBase", Game.Part(content.gameObject, "ItemBase").AddComponent<RectTransform>());   // 100 high
        scroll.content = content;
        scroll.movementType = UnityEngine.UI.ScrollRect.MovementType.Unrestricted;   // an endless list
        Frames.Run(1);

        scroll.PagingForward();
        Frames.Run(3);                                               // the page is turning
        scroll.OnPointerDown(new UnityEngine.EventSystems.PointerEventData(null));   // a tap, no drag
        // The content moves up as the page turns, so the negated y is the distance travelled. A
        // value between 0 and 100 means the tap came mid-turn.
        float tapped = -content.anchoredPosition.y;
        Assert.True(tapped > 0 && tapped < 100);

        scroll.PagingForward();
        Frames.Run(30);

        float turned = -content.anchoredPosition.y;
        Assert.True(turned > tapped, "the page did not turn: " + turned);
        // After the second forward turn the content must rest on a whole page, a multiple of 100,
        // to 3 decimal places.
        Assert.Equal(0f, turned % 100f, 3);
    }

    [Fact]
    public void MenuOptionsTurnedOffAreSavedAndComeBackAfterARestart()
    {
        GameSystem.Boot(null);
        Assert.True(GameSystem.Await(() => cSystem.PrefMgr.IsLoadedSaveData, 5));
        GameSystem.LogIn(42);
        SceneManager.LoadScene("Menu");
        var menu = UnityEngine.Object.FindObjectOfType<cSceneMenu>();
        Frames.Run(1);

        // The option buttons as the player leaves them: sound, memorial buildings and vibration switched off.
        GameObject Off()
        {
            // Each handler is given a ButtunImage object with an Image and a Toggle that is
            // switched off.
            var button = new GameObject("ButtunImage");
            button.AddComponent<UnityEngine.UI.Image>();
            button.AddComponent<UnityEngine.UI.Toggle>().isOn = false;
            return button;
        }
        menu.OnSetToggleSound(Off());
        menu.OnSetToggleBuilding(Off());
        menu.OnSetToggleVibration(Off());
        GameSystem.Save();   // saves run in turn: this one ends after the menu's

        GameSystem.Restart();
        Frames.Run(1);
        // Sound off is kept as MuteMaster, buildings off as the Low map type, and vibration off as
        // the vibration manager being disabled.
        Assert.True(cSystem.PrefMgr.SaveData.MuteMaster);
        Assert.Equal(Library.Common.cnxDefine.eMapType.Low, cSystem.PrefMgr.SaveData.MapType);
        Assert.False(Library.DesignPattern.cSingleton<cVibrationManager>.Instance.IsEnabled());
    }
}
