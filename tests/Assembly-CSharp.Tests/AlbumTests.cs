/*
 * Drives the Album scene against a GameServer: master chapters and scenarios are loaded into the
 * database manager, the story-info request gets a fixed JSON reply, the scene's fields are filled
 * with bare objects, and the test checks the listed rows, the page label and the story that a
 * choice opens. A second test answers with code 20000 and waits for the scene's FSM to reach
 * CONNECT_ERROR. xUnit disposes each test's instance, so STORY.RESET clears the STORY values the
 * first test sets.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using M = cServerConnectManager;
using T = cServerConnectManager.eConnectType;

public class AlbumTests : System.IDisposable
{
    public void Dispose() { STORY.RESET(); }

    // The player has read scenarios 5, 6 and 7; 5 and 7 are of the main story (chapter category 1), 6 of an event.
    [Fact]
    public void AlbumListsTheMainStoriesReadAndAChoiceLoadsTheStoryWithItsScript()
    {
        using (var server = new GameServer())
        {
            Game.Boot(server);
            Game.Master<M.cReceiveGetMasterChapters>(cSystem.DatabaseMgr.InitChapters, "{\"data\":[{\"id\":1,\"chapter_category\":1},{\"id\":2,\"chapter_category\":2}]}");
            Game.Master<M.cReceiveGetMasterScenarios>(cSystem.DatabaseMgr.InitScenarios, "{\"data\":[" +
                "{\"id\":5,\"chapter_id\":1,\"name\":\"Departure\",\"description\":\"The first train\",\"script_file_name\":\"s005\"}," +
                "{\"id\":6,\"chapter_id\":2,\"name\":\"Festival\",\"description\":\"An event\",\"script_file_name\":\"s006\"}," +
                "{\"id\":7,\"chapter_id\":1,\"name\":\"Return\",\"description\":\"The last train\",\"script_file_name\":\"s007\"}]}");
            // All three read scenarios come back; the list assertion below shows that only 5 and
            // 7, of chapter 1, are kept.
            GameSystem.Reply(server, T.GetStoryInfo, "{\"result\":1,\"code\":1,\"scenario_num\":3,\"scenario_id_list\":[5,6,7]}");
            SceneManager.LoadScene("Album");
            var scene = Object.FindObjectOfType<cSceneAlbum>();
            // The scene's list, its row prefab (a button with its title and text), the page buttons and number.
            var list = Game.Set(scene, "m_tsChallengeDetailButtonAll", new GameObject("List").transform);
            // Each listed row is a copy of this prefab, read back through its children named
            // Title_text and text.
            GameObject row = Game.Set(scene, "m_goAlbumButton", Game.Objects("Title_text", "text"));
            row.AddComponent<Button>();
            foreach (string button in new[] { "m_AlbumPagePrev", "m_AlbumPageNext", "m_AlbumPageFirst", "m_AlbumPageEnd" })
                Game.Set(scene, button, new GameObject(button).AddComponent<Button>());
            Text page = Game.Set(scene, "m_AlbumPageNum", new GameObject("Page").AddComponent<Text>());
            Game.Set(scene, "m_ListEmptyTextObj", new GameObject("Empty")).AddComponent<Text>();

            Assert.True(GameSystem.Await(() => list.childCount > 0));
            Assert.Contains(server.Requests, r => r.Path == GameSystem.Api(T.GetStoryInfo) + "42");
            Assert.Equal(new[] { "Departure The first train", "Return The last train" },
                list.Cast<Transform>().Select(t => t.gameObject.GetComponentInChild<Text>("Title_text").text + " " + t.gameObject.GetComponentInChild<Text>("text").text));
            // Two rows make one page, shown as 1/1.
            Assert.Equal("1/1", page.text);

            // Row 1 is Return, scenario 7, so its script s007 is expected, with Album as the scene
            // to go to next.
            list.GetChild(1).GetComponent<Button>().onClick.Invoke();

            Assert.True(Frames.RunUntil(() => Object.FindObjectOfType<cSceneStory>() != null, 5));
            Assert.Equal("s007", STORY.SCRIPT_FILE_NAME);
            Assert.Equal("Album", STORY.NEXT_SCENE);
        }
    }

    // The server refuses the story list with its error 20000: the album goes to its connection error.
    [Fact]
    public void AlbumGoesToTheConnectionErrorWhenTheServerRefusesTheStoryList()
    {
        using (var server = new GameServer())
        {
            Game.Boot(server);
            // The reply has result 1 but code 20000, which should send the scene's FSM to
            // CONNECT_ERROR.
            GameSystem.Reply(server, T.GetStoryInfo, "{\"result\":1,\"code\":20000}");
            SceneManager.LoadScene("Album");
            PlayMakerFSM fsm = Game.Fsm(Object.FindObjectOfType<cSceneAlbum>(), "CONNECT_ERROR");

            Assert.True(GameSystem.Await(() => fsm.ActiveStateName == "CONNECT_ERROR"));
        }
    }
}
