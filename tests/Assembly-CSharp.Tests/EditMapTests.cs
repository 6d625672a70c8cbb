/*
 * Drives the home map editor scene against a local GameServer, logged in as user 42, checking what
 * the scene asks for and sends. EditMap boots the game, answers the startup requests, fills the
 * master data, bundles and prefabs the scene reads, loads the scene and then sets its serialized
 * fields by reflection (Game.Set). Each test registers its server replies before that call, then
 * waits with GameSystem.Await until the map has loaded before pressing buttons. All state lives in
 * the cSystem managers, the loaded scene and the Resources prefabs, which Dispose clears after
 * each test.
 */
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using M = cServerConnectManager;
using T = cServerConnectManager.eConnectType;

/// <summary>
/// xUnit makes a new instance for each test and calls Dispose after it; that is the only teardown
/// here.
/// </summary>
public class EditMapTests : System.IDisposable
{
    // The camera and top bar prefabs these tests fill are the stand-in's shared placeholders: they go after each test,
    // so that no later test meets their parts.
    public void Dispose()
    {
        // Both paths are filled with components by EditMap and the shop test, so each must be
        // destroyed for the next test to begin without those additions.
        foreach (string prefab in new[] { "Main Camera", "Prefab/UI/UpdownUI" }) Object.DestroyImmediate(Resources.Load<GameObject>(prefab));
    }

    // Part 100: a house, of type 3 in the building group 2.
    static void Masters()
    {
        // Part 100 is the house that the layout replies, the house bundle and the shop row all
        // refer to; parts_type 3 links it to the type row below.
        Game.Master<M.cReceiveGetMasterHomeLayoutParts>(cSystem.DatabaseMgr.InitHomeRayoutParts,
            "{\"data\":[{\"id\":100,\"width\":1,\"height\":1,\"parts_type\":3,\"name\":\"House\",\"data_name\":\"house\"}]}");
        Game.Master<M.cReceiveGetMasterHomeLayoutPartsTypes>(cSystem.DatabaseMgr.InitHomeRayoutPartsTypes,
            "{\"data\":[{\"id\":3,\"group_id\":2,\"name\":\"House\",\"parts_limit\":0}]}");
    }

    // The edit map scene in the given mode with the parts its start reads, its background bundle served; the deck is empty.
    static cSceneEditMap EditMap(GameServer server, cSceneEditMap.createMode mode)
    {
        // User 42 is why request paths end in /42 and why every sent body is checked for user_id
        // 42.
        Game.Boot(server);
        GameSystem.LogIn(42);
        // Answers the behavior log request the scene sends, with result 1.
        GameSystem.Reply(server, T.BehaviorLog, "{\"result\":1}");
        // One deck of five zero card ids and no cards at all: the empty deck.
        cSystem.PrefMgr.UserData.InitDeckData(JsonMapper.ToObject<M.cReceiveGetDeckInfo>("{\"deck_data\":[{\"deck_id\":1,\"train_card_ids\":[0,0,0,0,0]}]}"));
        cSystem.PrefMgr.UserData.InitUserCard(JsonMapper.ToObject<M.cReceiveGetCard>("{\"train_card_data\":[]}"));
        Masters();
        // The background bundle and the house's; the background model with the parts the scene switches.
        foreach (string bundle in new[] { "editmap/bg/edit_bg", "editmap/mapchip/house" }) GameSystem.Bundle(server, bundle);
        // The same two bundles are served above and listed as known here.
        GameSystem.KnowBundles(server, "editmap/bg/edit_bg", "editmap/mapchip/house");
        // Loads the background asset through the bundle manager and gives it the four children the
        // scene switches on and off.
        foreach (string part in new[] { "Grid", "BG_ortho", "BG_pers", "Sky" }) Game.Part(Model("editmap/bg/edit_bg", "edit_bg"), part);
        Model("editmap/mapchip/house", "house").AddComponent<MeshRenderer>();
        // The edit camera prefab.
        var camera = Resources.Load<GameObject>("Main Camera");
        camera.AddComponent<Camera>();
        // Each entry of the camera's pointer info array gets its own content RectTransform.
        foreach (object pointer in (System.Array)Game.Get(camera.AddComponent<cCameraEditMap>(), "m_PointerInfo"))
            Game.Set(pointer, "m_Content", new GameObject("Content").AddComponent<RectTransform>());

        SceneManager.LoadScene("EditMap");
        // The scene's fields are set below, right after the load and before the test waits on the
        // scene.
        var scene = Object.FindObjectOfType<cSceneEditMap>();
        Game.Set(scene, "m_cMode", mode);
        Game.Set(scene, "m_loading", new GameObject("Loading"));
        // Game.Set hands back the object it stored, so the background object is renamed HomeScreen
        // here.
        Game.Set(scene, "m_homeScreen", Game.Objects("Background")).name = "HomeScreen";
        Game.Set(scene, "m_TitleText", Game.Objects("Title").GetComponentInChildren<Text>().gameObject);
        // Six buttons, each on its own object named after its field.
        foreach (string button in new[] { "m_HomeButton", "m_DeletemodeButton", "m_AllDeleteButton", "m_ShopButton", "m_SaveButton", "m_LoadButton" })
            Game.Set(scene, button, new GameObject(button).AddComponent<Button>());
        Game.Fsm(scene, "TRANSITION", "SHOP");
        return scene;
    }

    /// <summary>
    /// MAIN mode asks for LayoutGet with the user id and 1; RAYOUT mode asks for LayoutPartsGet
    /// with the user id only.
    /// </summary>
    [Theory]
    [InlineData(cSceneEditMap.createMode.MAIN, "LayoutGet/42/1")]
    [InlineData(cSceneEditMap.createMode.RAYOUT, "LayoutPartsGet/42")]
    public void StartAsksForTheLayoutOnceTheBackgroundHasLoaded(cSceneEditMap.createMode mode, string request)
    {
        using (var server = new GameServer())
        {
            EditMap(server, mode);

            // Waits for a request with exactly that path, then checks that the background clone
            // sits under Background.
            Assert.True(GameSystem.Await(() => server.Requests.Any(r => r.Path == request)));
            Assert.NotNull(GameObject.Find("Background/edit_bg(Clone)"));
        }
    }

    [Fact]
    public void SavingSendsThePlacedPartsAndTheStock()
    {
        using (var server = new GameServer())
        {
            // House 1 stands at (3, 4) turned 90 degrees in layout 1; house 2 is in stock.
            GameSystem.Reply(server, T.LayoutPartsGet, "{\"result\":1,\"parts_data\":[" +
                "{\"id\":1,\"layout_id\":1,\"parts_id\":100,\"x\":3,\"y\":4,\"angle\":90},{\"id\":2,\"layout_id\":0,\"parts_id\":100}]}");
            // Registered before the scene is made, so the save request finds its reply ready.
            GameSystem.Reply(server, T.LayoutUpdate, "{\"result\":1}");
            var scene = EditMap(server, cSceneEditMap.createMode.RAYOUT);
            // Replaces the scene's save popup with one whose buttons and text exist.
            var popup = Popup(scene, "m_save_pop");
            // Saving only after the parts reply has arrived and the map has finished loading.
            Assert.True(GameSystem.Await(() => GameSystem.Asked(server, T.LayoutPartsGet) && cSystem.EditMapCameraMgr.m_finish_loading_map));

            scene.OnButton_Save();                                          // the save button
            popup.OnClickButtonRight();                                     // the popup's save

            Assert.True(GameSystem.Await(() => GameSystem.Asked(server, T.LayoutUpdate)));
            JsonData sent = GameSystem.Sent(server, T.LayoutUpdate);
            Assert.Equal(42, (int)sent["user_id"]);
            var parts = sent["parts_data"];
            // Both houses are sent back in the order received; the stocked one had no x, y or
            // angle and goes out with zeros: (0, 0, 0) beside the placed one's (3, 4, 90).
            Assert.Equal(2, parts.Count);
            Assert.Equal("{\"id\":1,\"layout_id\":1,\"parts_id\":100,\"x\":3,\"y\":4,\"angle\":90}", parts[0].ToJson());
            Assert.Equal("{\"id\":2,\"layout_id\":0,\"parts_id\":100,\"x\":0,\"y\":0,\"angle\":0}", parts[1].ToJson());
        }
    }

    [Fact]
    public void ShopPurchaseBuysTheChosenNumberAndStocksTheParts()
    {
        using (var server = new GameServer())
        {
            GameSystem.Reply(server, T.LayoutPartsGet, "{\"result\":1,\"parts_data\":[]}");
            GameSystem.Reply(server, T.GetItem, "{\"result\":1,\"item_num\":0,\"item_data\":[]}");
            // The purchase answers with two new parts, ids 3 and 4, both of part 100.
            GameSystem.Reply(server, T.LayoutPartsBuy, "{\"result\":1,\"parts_data\":[{\"id\":3,\"parts_id\":100},{\"id\":4,\"parts_id\":100}]}");
            GameSystem.Reply(server, T.GetUserInfo, "{\"result\":1,\"user_data\":{\"coin\":400}}");
            var scene = EditMap(server, cSceneEditMap.createMode.RAYOUT);
            // Set after the scene starts; buying 2 at 50 each costs 100, and 500 minus 100 gives
            // the 400 the user info reply also carries.
            cSystem.PrefMgr.UserData.Basic.Coin = 500;
            Game.Master<M.cReceiveGetMasterPartsShops>(cSystem.DatabaseMgr.InitPartsShop,
                "{\"data\":[{\"id\":7,\"parts_id\":100,\"money_type\":2,\"required_num\":50,\"required_rank\":0}]}");
            Game.Master<M.cReceiveGetMasterSerifData>(cSystem.DatabaseMgr.InitSerif,
                "{\"data\":[{\"id\":1101,\"serif_body\":\"Rails\"},{\"id\":1102,\"serif_body\":\"Houses\"},{\"id\":1103,\"serif_body\":\"Trees\"},{\"id\":1104,\"serif_body\":\"Roads\"}]}");
            // An avatar master with only id 0.
            Game.Master<M.cReceiveGetMasterAvatarData>(cSystem.DatabaseMgr.MstAvator, "{\"data\":[{\"id\":0}]}");
            Assert.True(GameSystem.Await(() => GameSystem.Asked(server, T.LayoutPartsGet) && cSystem.EditMapCameraMgr.m_finish_loading_map));
            // The shop prefab (Prefab/UI/ShopUI, opened by the scene's shop button): its top bar, list, purchase popup and loading cover.
            GameObject bar = Game.Part(Resources.Load<GameObject>("Prefab/UI/UpdownUI"), "UpdownUI");
            bar.AddComponent<cUISetting>();
            Game.Part(bar, "UnderUI");
            GameObject top = Game.Part(bar, "TopUI");
            Game.Part(Game.Part(top, "Mileage"), "MileageBar");
            Game.Part(Game.Part(top, "AvatarImage"), "Avatar");
            Game.Part(new GameObject("CanvasFront"), "loading");
            // One root holding every listed path; the purchase popup is read through it.
            var pop = Game.Objects("Frame/ItemFrame/ItemName", "Frame/ItemFrame/Self", "Frame/ItemFrame/List_Button/Text", "Frame/ItemFrame/List_Button/num",
                "Frame/ItemFrame/List_Button/New", "Select/Cost/CostFrame/CostNum", "Select/SelectNum/SelectFrame/Text", "PurchaseComplete", "PurchaseError");
            foreach (string image in new[] { "Frame/ItemFrame/List_Button/typeIcon", "Frame/ItemFrame/List_Button/ItemImage", "Select/Cost/CostFrame/typeIcon" })
                Add<Image>(pop, image);
            Add<Button>(pop, "Select/Purchase");
            var shop = new GameObject("ShopUI").AddComponent<cEditShop>();
            Game.Set(shop, "m_tfPurchaseSelectPop", pop.transform);
            Game.Set(shop, "m_tfListContent", new GameObject("List").transform);
            Game.Set(shop, "m_txSerif", new GameObject("Serif").AddComponent<Text>());
            Game.Set(shop, "m_btUp", new GameObject("Up").AddComponent<Button>());
            Game.Set(shop, "m_btDown", new GameObject("Down").AddComponent<Button>());
            Frames.Run(1);

            // 7 is the shop row id, not the part id, and is what goes out as shops_id.
            shop.OnListButtonClick(7);                                      // the house's row
            // One press takes the count from 1 to 2, the num the request carries.
            shop.SetSelectedNumUp();                                        // the + button: 2 houses
            shop.OnPurchaseConnect();                                       // the popup's purchase

            Assert.True(GameSystem.Await(() => cSystem.PrefMgr.UserData.Basic.Coin == 400));
            JsonData sent = GameSystem.Sent(server, T.LayoutPartsBuy);
            Assert.Equal(42, (int)sent["user_id"]);
            Assert.Equal(7, (int)sent["shops_id"]);
            Assert.Equal(2, (int)sent["num"]);
            Assert.True(pop.transform.Find("PurchaseComplete").gameObject.activeSelf);
            // The parts reply was empty, so both houses in stock come from the purchase reply.
            Assert.Equal(2, scene.CheckShopPartsId(100));                   // the two houses are in stock
        }
    }

    // The edit camera prefab holds the player's cursor; the camera the scene makes from it moves that cursor.
    [Fact]
    public void EditCameraSetsItsCursorsPosition()
    {
        using (var server = new GameServer())
        {
            EditMap(server, cSceneEditMap.createMode.RAYOUT);
            var cursor = new GameObject("Cursor").AddComponent<Cursor>();
            cursor.enabled = false;
            // Set on the prefab before the scene makes its camera, so the camera it makes holds
            // this cursor.
            Game.Set(Resources.Load<GameObject>("Main Camera").GetComponent<cCameraEditMap>(), "m_pCursor", cursor);
            // The camera exists only after the scene has made it from the prefab.
            Assert.True(GameSystem.Await(() => cSystem.EditMapCameraMgr.pCameraEditMap != null));

            cSystem.EditMapCameraMgr.pCameraEditMap.SetCursorPos(new Vector3(100f, 50f, 0f));
            Assert.Equal(new Vector3(100f, 50f, 0f), cursor.transform.position);
        }
    }

    /// <summary>
    /// Walks the path one name at a time, reusing a child that exists or making it:
    /// "Select/Purchase" reuses the Select made earlier. The component goes on the last part.
    /// </summary>
    static T2 Add<T2>(GameObject root, string path) where T2 : Component
    {
        Transform t = root.transform;
        foreach (string name in path.Split('/')) t = t.Find(name) ?? Game.Part(t.gameObject, name).transform;
        return t.gameObject.AddComponent<T2>();
    }

    static GameObject Model(string bundle, string asset)
    {
        // The observer records each callback of the load request; the first argument of the first
        // callback is the loaded object.
        var model = GameSystem.NewObserver();
        cSystem.AssetBundleMgr.RequestLoad<GameObject>(model, bundle, asset, null);
        Assert.True(GameSystem.Await(() => model.Seen.Count > 0));
        return (GameObject)model.Seen[0].Argument[0];
    }

    // A popup of the scene file: its two buttons, its text and frame.
    static cSelnoriaPopup Popup(cSceneEditMap scene, string field)
    {
        var popup = new GameObject(field).AddComponent<cSelnoriaPopup>();
        Game.Set(popup, "m_Left", new GameObject("Left").AddComponent<Button>());
        Game.Set(popup, "m_Right", new GameObject("Right").AddComponent<Button>());
        Game.Set(popup, "m_Body", new GameObject("Body").AddComponent<Text>());
        Game.Set(popup, "m_Frame", new GameObject("Frame").AddComponent<RectTransform>());
        // Stored on the scene as the popup's game object, under the field name given.
        Game.Set(scene, field, popup.gameObject);
        return popup;
    }
}
