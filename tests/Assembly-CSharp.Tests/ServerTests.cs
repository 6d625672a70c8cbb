using System.Collections.Generic;
using LitJson;
using Library.Common;
using Xunit;
using T = cServerConnectManager.eConnectType;

public class ServerTests
{
    const string Login = "{\"result\":1,\"code\":1,\"user_id\":42,\"current_time\":\"2017-05-01 12:34:56\",\"day_type\":3}";

    static GameSystem.Observer Send()
    {
        var observer = GameSystem.NewObserver();
        cSystem.ServerMgr.Connect_UserLogin(observer, "uuid-1");
        Assert.True(GameSystem.Await(() => observer.Seen.Count > 0));
        return observer;
    }

    [Fact]
    public void UserLoginSendsTheEncryptedRequestAndHandsTheParsedReplyToTheObserver()
    {
        using (var server = new GameServer())
        {
            GameSystem.Boot(server);
            GameSystem.Reply(server, T.UserLogin, Login);

            var seen = Send().Seen[0];

            GameServer.Request request = server.Requests[0];
            Assert.Equal("POST", request.Method);
            Assert.Equal(GameSystem.Api(T.UserLogin), request.Path);
            JsonData sent = JsonMapper.ToObject(cSystem.ServerMgr.Decrypt(request.Body));
            Assert.Equal("uuid-1", (string)sent["uuid"]);
            Assert.Equal(cnxDefine.eSendType.ConnectFinished, seen.Command);
            Assert.Equal(T.UserLogin, seen.Argument[0]);
            Assert.Equal(42, Assert.IsType<cServerConnectManager.cReceiveUserLogin>(seen.Argument[1]).user_id);
            Assert.Equal(true, seen.Argument[2]);
            // The reply's current_time and day_type become the game's clock and day.
            Assert.Equal(new System.DateTime(2017, 5, 1, 12, 34, 56), cSystem.m_pServerTime);
            Assert.InRange((cSystem.GetServerDate() - cSystem.m_pServerTime).TotalSeconds, 0, 30);
            Assert.Equal(3, cSystem.m_DayType);
        }
    }

    // The scene's start asks for the app versions with the System as observer: the asset address in the reply becomes the
    // resource domain, and a build at or above the version under review (Demand) with Apply_Demand 1 goes to the release server.
    [Theory]
    [InlineData("1.0", 1, true)]
    [InlineData("1.1", 1, false)]
    [InlineData("1.0", 0, false)]
    public void TheAppVersionReplySetsTheDomains(string demand, int applyDemand, bool release)
    {
        using (var server = new GameServer())
        {
            GameSystem.Boot(server);
            GameSystem.Reply(server, T.GlobalAppVersion, "{\"Android\":{\"Latest\":\"1.0\",\"Demand\":\"" + demand
                + "\",\"Apply_Demand\":" + applyDemand + "},\"AssetBundles\":{\"BaseURL\":\"" + server.Url + "bundles/\"}}");
            cSystem.m_DomainDone = false;

            cSystem.ServerMgr.Connect_GlobalAppVersion(UnityEngine.Object.FindObjectOfType<cSystem>());

            Assert.True(GameSystem.Await(() => cSystem.m_DomainDone));
            Assert.Equal(GameSystem.Api(T.GlobalAppVersion) + "0", server.Requests[0].Path);
            Assert.Equal(release ? CVal.URL_REL : server.Url, cSystem.ServerMgr.GetDomain(cServerConnectManager.eUrlType.Domain));
            Assert.Equal(release ? CVal.URL_REL_RESOURCE : server.Url + "bundles/", cSystem.ServerMgr.GetDomain(cServerConnectManager.eUrlType.Resource));
            CVal.PhotonKeyword = CVal.PhotonGameVersion;   // the review switch renames the Photon version; the next test starts clean
        }
    }

    // A code other than 1 (or a result above 1) is a server error: the observer gets ServerError with the message and code.
    // A reply that does not decrypt reads as the game's own "internal server error" with code 0.
    [Theory]
    [InlineData("{\"result\":1,\"code\":5,\"message\":\"bad\"}", "bad", 5)]
    [InlineData("{\"result\":3,\"code\":1,\"message\":\"late\"}", "late", 3)]
    [InlineData(null, "internal server error", 0)]
    public void AFailedReplyIsAServerError(string reply, string message, int code)
    {
        using (var server = new GameServer())
        {
            GameSystem.Boot(server, "SERVER_MULTI_ACCESS_CODE=99");
            server.On(GameSystem.Api(T.UserLogin), reply == null ? "\"garbage\"" : GameSystem.Encrypted(reply));

            var seen = Send().Seen;

            Assert.Single(seen);
            Assert.Equal(cnxDefine.eSendType.ServerError, seen[0].Command);
            Assert.Equal(new object[] { T.UserLogin, message, 0, code }, seen[0].Argument);
        }
    }

    // A plain JSON reply that carries Result false is a server error with its own message.
    [Fact]
    public void APlainJsonReplyWithResultFalseIsAServerError()
    {
        using (var server = new GameServer())
        {
            GameSystem.Boot(server, "SERVER_MULTI_ACCESS_CODE=99");
            server.On(GameSystem.Api(T.UserLogin), "{\"Result\":false,\"Message\":\"stop\"}");

            var seen = Send().Seen;

            Assert.Equal(cnxDefine.eSendType.ServerError, seen[0].Command);
            Assert.Equal(new object[] { T.UserLogin, "stop", 0, 0 }, seen[0].Argument);
        }
    }

    // Going back to the title clears the queues while a request is still on the line; the next request is still sent and answered.
    [Fact]
    public void ARequestAfterClearingTheQueuesMidRequestIsAnswered()
    {
        using (var server = new GameServer())
        {
            GameSystem.Boot(server);
            int count = 0;
            server.On(GameSystem.Api(T.UserLogin), r => { if (++count == 1) System.Threading.Thread.Sleep(1000); return GameSystem.Encrypted(Login); });
            cSystem.ServerMgr.Connect_UserLogin(GameSystem.NewObserver(), "uuid-1");
            Assert.True(GameSystem.Await(() => server.Requests.Count == 1));

            cSystem.ServerMgr.ClearRequest();
            cSystem.ConnectMgr.ClearRequest();

            var seen = Send().Seen;
            Assert.Equal(cnxDefine.eSendType.ConnectFinished, seen[0].Command);
            Assert.Equal(2, server.Requests.Count);
        }
    }

    // Work on the thread manager that fails still ends: its finish callback runs and it leaves the list.
    [Fact]
    public void FailedBackgroundWorkStillReportsItsEnd()
    {
        using (var server = new GameServer())
        {
            GameSystem.Boot(server);
            int before = cSystem.ThreadMgr.Count;
            bool done = false;

            cSystem.ThreadMgr.Play(Fails(), () => done = true);

            Assert.True(GameSystem.Await(() => done));
            Assert.Equal(before, cSystem.ThreadMgr.Count);
        }
    }

    static System.Collections.IEnumerator Fails()
    {
        yield return null;
        throw new System.InvalidOperationException("broken reply");
    }

    // The multi-access code is not shown: the request is sent again after SERVER_ACCESS_TIMER seconds.
    [Fact]
    public void TheMultiAccessCodeSendsTheRequestAgain()
    {
        using (var server = new GameServer())
        {
            GameSystem.Boot(server, "SERVER_MULTI_ACCESS_CODE=7", "SERVER_ACCESS_TIMER=0.2");
            int count = 0;
            server.On(GameSystem.Api(T.UserLogin), r => GameSystem.Encrypted(++count == 1 ? "{\"result\":1,\"code\":7}" : Login));

            var seen = Send().Seen;

            Assert.Equal(2, server.Requests.Count);
            Assert.Equal(cnxDefine.eSendType.ConnectFinished, seen[0].Command);
            Assert.Equal(42, ((cServerConnectManager.cReceiveUserLogin)seen[0].Argument[1]).user_id);
        }
    }

    // An HTTP error is reported at once; no answer within SERVER_TIME_OUT_TIME is retried NETWORK_HIDE_RETRY_COUNT times,
    // then reported. Either way the queue waits until the player retries (RetryLastConnect), which sends it again.
    [Theory]
    [InlineData(500, false, 1)]
    [InlineData(200, true, 2)]
    public void NoAnswerIsReportedAndRetriedOnRequest(int status, bool slow, int requests)
    {
        using (var server = new GameServer())
        {
            GameSystem.Boot(server, "SERVER_TIME_OUT_TIME=0.3", "NETWORK_HIDE_RETRY_COUNT=1");
            server.On(GameSystem.Api(T.UserLogin), r => { if (slow) System.Threading.Thread.Sleep(3000); return "{}"; }, status);

            var observer = Send();

            Assert.Equal(slow ? cnxDefine.eSendType.ConnectTimeOut : cnxDefine.eSendType.ConnectError, observer.Seen[0].Command);
            Assert.Equal(T.UserLogin, observer.Seen[0].Argument[0]);
            Assert.Equal(requests, server.Requests.Count);

            slow = false;
            GameSystem.Reply(server, T.UserLogin, Login);
            cSystem.ServerMgr.RetryLastConnect();
            Assert.True(GameSystem.Await(() => observer.Seen.Count > 1));
            Assert.Equal(cnxDefine.eSendType.ConnectFinished, observer.Seen[1].Command);
            Assert.Equal(requests + 1, server.Requests.Count);
        }
    }

    // The session the server hands out in its reply headers goes back with every later request.
    [Fact]
    public void TheSessionHeadersAreKeptAndSentBack()
    {
        using (var server = new GameServer())
        {
            GameSystem.Boot(server);
            server.On(GameSystem.Api(T.UserLogin), GameSystem.Encrypted(Login), 200,
                new Dictionary<string, string> { { "PHPSESSID", "s1" }, { "X-JR-TOKEN", "t1" } });

            Send();
            Send();

            Assert.False(server.Requests[0].Headers.ContainsKey("X-JR-TOKEN"));
            Assert.False(server.Requests[0].Headers.ContainsKey("Cookie"));
            Assert.Equal("PHPSESSID=s1", server.Requests[1].Headers["Cookie"]);
            Assert.Equal("t1", server.Requests[1].Headers["X-JR-TOKEN"]);
        }
    }
}
