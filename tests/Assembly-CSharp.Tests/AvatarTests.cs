/*
 * Checks the Avatar scene from start to finish. The game boots against a GameServer, with avatar
 * master data and canned replies set up for the avatar-info and save calls. The scene is loaded
 * and AvatarSceneParts attaches the UI objects its code looks up. The tests then wait for the list
 * to fill, choose avatars by button or by id, and decide. Finally they check the request sent, the
 * saved face, and the marks each list button shows.
 */
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using M = cServerConnectManager;
using T = cServerConnectManager.eConnectType;

public class AvatarTests
{
    /// <summary>
    /// Builds a child part under the parent with a RawImage and the avatar icon component.
    /// </summary>
    static cAvatarIcon Icon(GameObject parent, string name)
    {
        var icon = Game.Part(parent, name);
        icon.AddComponent<RawImage>();
        return icon.AddComponent<cAvatarIcon>();
    }

    // The parts the Avatar scene reaches for, around its loaded scene object; returns the list, with the top bar's face
    // and the chosen avatar's name.
    static GameObject AvatarSceneParts(cSceneAvatar scene, out GameObject face, out Text name)
    {
        // The bars, with the parts their top bar redraws; the list button prefab with its icon and marks.
        Game.UpdownUI();
        var top = Game.Part(GameObject.Find("UpdownUI/UpdownUI"), "TopUI");
        Game.Part(Game.Part(top, "Mileage"), "MileageBar").AddComponent<RectTransform>();
        face = Game.Part(Game.Part(top, "AvatarImage"), "Avatar");
        face.AddComponent<RawImage>();
        // The Button and list-button component go on the loaded prefab itself, so each button the
        // scene clones from it carries them.
        var prefab = Resources.Load<GameObject>("Prefab/Avatar/AvatarListButton");
        prefab.AddComponent<Button>();
        var listButton = prefab.AddComponent<cAvatarListButton>();
        Game.Set(listButton, "m_Icon", Icon(prefab, "Icon"));
        // Each mark is a child named like its field, which is how Marks below finds it with Find.
        foreach (string mark in new[] { "m_New", "m_Select", "m_Select2" }) Game.Set(listButton, mark, Game.Part(prefab, mark));
        // The scene's parts: the worn and the chosen avatar, the list and the name.
        Game.Set(scene, "m_NowAvatar", Icon(scene.gameObject, "Now"));
        Game.Set(scene, "m_NextAvatar", Icon(scene.gameObject, "Next"));
        var list = Game.Set(scene, "m_ScrollViewAvatarList", new GameObject("List"));
        name = Game.Set(scene, "m_SelectAvatarName", new GameObject("Name").AddComponent<Text>());
        return list;
    }

    // The player wears avatar 3 and owns 3 and 8 (8 new); she chooses 8 and decides.
    [Fact]
    public void AvatarListsTheOwnedAvatarsAndDecidingSavesTheChosenFace()
    {
        using (var server = new GameServer())
        {
            Game.Boot(server);
            cSystem.PrefMgr.UserData.Basic.AvatarFace = 3;
            Game.Master<M.cReceiveGetMasterAvatarData>(cSystem.DatabaseMgr.MstAvator,
                "{\"data\":[{\"id\":3,\"avatar_name\":\"Ann\",\"avatar_filename\":\"av003\"},{\"id\":8,\"avatar_name\":\"Bob\",\"avatar_filename\":\"av008\"}]}");
            // The test expects avatar 8's button, whose new_flag is 0, to show the new mark, and
            // avatar 3's, whose new_flag is 1, not to.
            GameSystem.Reply(server, T.GetAvatarInfo, "{\"result\":1,\"code\":1,\"avatar_num\":2,\"avatar_data\":[{\"avatar_id\":3,\"new_flag\":1},{\"avatar_id\":8,\"new_flag\":0}]}");
            GameSystem.Reply(server, T.SaveAvatarInfo, "{\"result\":1,\"code\":1}");
            SceneManager.LoadScene("Avatar");
            var scene = Object.FindObjectOfType<cSceneAvatar>();
            GameObject list = AvatarSceneParts(scene, out GameObject face, out Text name);

            // The list fills only after the info reply arrives, so the test polls for two
            // children.
            Assert.True(GameSystem.Await(() => list.transform.childCount == 2));
            // The user id, 42, is appended to the request path; the same id goes in the save body.
            Assert.Contains(server.Requests, r => r.Path == GameSystem.Api(T.GetAvatarInfo) + "42");
            Assert.Equal("Ann", name.text);
            string Marks(Transform b) => (b.Find("m_New").gameObject.activeSelf ? "new" : "") + (b.Find("m_Select").gameObject.activeSelf ? "worn" : "");
            // Children follow the reply's order: avatar 3 is worn, avatar 8 is new.
            Assert.Equal(new[] { "worn", "new" }, list.transform.Cast<Transform>().Select(Marks));

            // The second button is avatar 8; clicking chooses it, and OnDecide then sends the
            // save.
            list.transform.GetChild(1).GetComponent<Button>().onClick.Invoke();
            scene.OnDecide();

            Assert.True(GameSystem.Await(() => cSystem.PrefMgr.UserData.Basic.AvatarFace == 8));
            JsonData sent = GameSystem.Sent(server, T.SaveAvatarInfo);
            Assert.Equal(42, (int)sent["user_id"]);
            Assert.Equal(8, (int)sent["avatar_face"]);
            Assert.Equal("Bob", name.text);
            // The top bar's face is rebound to the chosen avatar's file name from the master data.
            Assert.Equal("av008", face.GetComponent<cGraphicAutoBind>().AssetName);   // the face on the top bar
            // After deciding, avatar 8 is worn and its new mark is cleared; avatar 3 shows no
            // mark.
            Assert.Equal(new[] { "", "worn" }, list.transform.Cast<Transform>().Select(Marks));
        }
    }

    // The player wears avatar 3 and owns 3, 8 and 9; she chooses 8, then 9, and decides: only 9 is marked as worn.
    [Fact]
    public void DecidingAfterTwoChoicesMovesTheWornMarkFromTheOldFace()
    {
        using (var server = new GameServer())
        {
            Game.Boot(server);
            cSystem.PrefMgr.UserData.Basic.AvatarFace = 3;
            Game.Master<M.cReceiveGetMasterAvatarData>(cSystem.DatabaseMgr.MstAvator,
                "{\"data\":[{\"id\":3,\"avatar_name\":\"Ann\"},{\"id\":8,\"avatar_name\":\"Bob\"},{\"id\":9,\"avatar_name\":\"Cid\"}]}");
            GameSystem.Reply(server, T.GetAvatarInfo, "{\"result\":1,\"code\":1,\"avatar_num\":3,\"avatar_data\":[{\"avatar_id\":3,\"new_flag\":1},{\"avatar_id\":8,\"new_flag\":1},{\"avatar_id\":9,\"new_flag\":1}]}");
            GameSystem.Reply(server, T.SaveAvatarInfo, "{\"result\":1,\"code\":1}");
            SceneManager.LoadScene("Avatar");
            var scene = Object.FindObjectOfType<cSceneAvatar>();
            GameObject list = AvatarSceneParts(scene, out _, out _);
            Assert.True(GameSystem.Await(() => list.transform.childCount == 3));

            // Avatars are chosen by id without a button click; the second choice replaces the
            // first before deciding.
            scene.OnAvatarSelect(8);
            scene.OnAvatarSelect(9);
            scene.OnDecide();

            Assert.True(GameSystem.Await(() => cSystem.PrefMgr.UserData.Basic.AvatarFace == 9));
            // Buttons are in list order 3, 8, 9; only 9's select mark is on, so neither the old
            // face nor the earlier choice keeps it.
            Assert.Equal(new[] { false, false, true }, list.transform.Cast<Transform>().Select(b => b.Find("m_Select").gameObject.activeSelf));
        }
    }
}
