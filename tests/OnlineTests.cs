/*
 * Runs the game against a live server: a separate server process on a free loopback port, a second
 * game process driven over its standard input, or a small HttpListener answering fixed replies.
 * Tests drive the in-process game through Player and poll printouts with the Until helpers until
 * an expected text appears, then check singleton state once the round or lobby is reached. Tests
 * that wait on a server quit their Player in a finally block, and using blocks kill the spawned
 * processes afterwards, so a failing assertion does not leave them running.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

public class OnlineTests
{
    /// <summary>The game-server stand-in on a free port of 127.0.0.1, ended with the test.</summary>
    sealed class Server : IDisposable
    {
        readonly Process m_Process;
        public readonly string Url;

        public Server()
        {
            // FreeUrl picks a port that was free a moment ago; the server is then told to bind it
            // with --urls.
            Url = FreeUrl();
            int port = new Uri(Url).Port;
            // The server DLL path comes from the test assembly's GameServer metadata attribute.
            string dll = typeof(OnlineTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "GameServer").Value;
            m_Process = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" --urls " + Url) { RedirectStandardOutput = true });
            // The redirected output is read and discarded so the child does not block on a full
            // pipe.
            m_Process.OutputDataReceived += (s, e) => { };
            m_Process.BeginOutputReadLine();
            // Connects until the port answers: up to 101 tries 100 ms apart, about 10 s; on the
            // last failure the process is killed and the socket error rethrown.
            for (int i = 0; ; i++)
            {
                try { using (new TcpClient("127.0.0.1", port)) return; }
                catch (SocketException) { if (i == 100) { Dispose(); throw; } Thread.Sleep(100); }
            }
        }

        /// <summary>
        /// WaitForExit after Kill makes sure the process has ended before Dispose returns.
        /// </summary>
        public void Dispose() { m_Process.Kill(); m_Process.WaitForExit(); }
    }

    /// <summary>A second Player, a process of its own on its own data folder, driven through its standard input.</summary>
    sealed class OtherPlayer : IDisposable
    {
        readonly Process m_Process;
        readonly StringBuilder m_Out = new StringBuilder();

        public OtherPlayer(string server)
        {
            // Each second player gets a new data folder from Run.NewData, so its saved data is
            // kept apart from the test's own game.
            m_Process = Process.Start(new ProcessStartInfo("dotnet", "\"" + typeof(Player).Assembly.Location + "\" --data " + Run.NewData() + " --server " + server)
            { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true });
            // Output events arrive on another thread, so m_Out is locked both here and in Until.
            m_Process.OutputDataReceived += (s, e) => { lock (m_Out) m_Out.AppendLine(e.Data); };
            // Standard error is read only to keep its pipe from filling.
            m_Process.ErrorDataReceived += (s, e) => { };
            m_Process.BeginOutputReadLine();
            m_Process.BeginErrorReadLine();
        }

        /// <summary>Bob opens the team panel from the start screen and joins the team id.</summary>
        public void Join(string id)
        {
            // The 15 frames let the team panel open before its ID input is typed into.
            Do("frames 30", "type UIRoot/LoginPanel/Container/nameInput Bob", "click UIRoot/LoginPanel/unlockobj/teamBtn", "frames 15",
               "type UIRoot/TeamCreatePanel/moveContainer2/teamIDInput " + id, "click UIRoot/TeamCreatePanel/moveContainer2/joinBtn");
        }

        /// <summary>
        /// Lines are written without waiting; the other process runs them at its own pace, which is
        /// why Until polls.
        /// </summary>
        public void Do(params string[] lines) { foreach (string line in lines) m_Process.StandardInput.WriteLine(line); }

        /// <summary>Shows path until its printout holds text (at most 10 s).</summary>
        public string Until(string path, string text)
        {
            // 50 rounds of 200 ms make the 10 s; the text is searched in all output collected so
            // far, and the whole collected text is returned.
            for (int i = 0; i < 50; i++)
            {
                Do("show " + path);
                Thread.Sleep(200);
                lock (m_Out) if (m_Out.ToString().Contains(text)) return m_Out.ToString();
            }
            lock (m_Out) return m_Out.ToString();
        }

        public void Dispose() { m_Process.Kill(); m_Process.WaitForExit(); }
    }

    static string FreeUrl()
    {
        // Port 0 asks the system for an unused port, which is read and then released; nothing
        // listens there until a server binds it, which the no-server test depends on.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        return url;
    }

    /// <summary>Real-time frames until the printout of path holds text (at most 10 s).</summary>
    static string Until(Player game, string path, string text)
    {
        string shown = "";
        // Each round advances 3 frames and takes one printout; only the last printout is returned,
        // whether or not it holds the text.
        for (int i = 0; i < 100 && !shown.Contains(text); i++)
        {
            game.Do("frames 3");
            shown = game.Do("show " + path);
        }
        return shown;
    }

    /// <summary>Tester past the guide, "Play Online" clicked, with real-time frames.</summary>
    static Player PlayOnline(string server)
    {
        Player game = Run.Game(null, server);
        PlayerPrefs.SetInt("guide", 1);
        game.RealTime();
        game.Do("type UIRoot/LoginPanel/Container/nameInput Tester");
        game.Do("click UIRoot/LoginPanel/unlockobj/startButton");
        return game;
    }

    [Fact]
    public void OnlineRegistersPairsOpensTheBattleSocketAndShowsTheArenaWithFoodsAndRanking()
    {
        using (Server server = new Server())
        {
            Player game = PlayOnline(server.Url);
            string arena, rank;
            try
            {
                // First waits for the hero at full 125 HP anywhere in the scene, then for the
                // ranking row, where name and score are two spaces apart.
                arena = Until(game, "", "hp=125/125");
                rank = Until(game, "UIRoot/GameUI", "Tester  0");
            }
            finally { game.Do("quit"); }
            Assert.Contains("Tester (", arena);
            Assert.Contains("mine (0, 0, 0) label=\"1. Tester  0\"", rank);
            // A user id above 0 shows registration went through.
            Assert.True(Singleton<UserDataManager>.Instance.getUserId() > 0);
            Assert.Equal(GameState.E_Game_In_Game, Singleton<TempNetData>.Instance.gameState);
            Assert.Equal(NetState.E_Connent_Success, Singleton<NetManager>.Instance.netState);
            // 140 exp objects, the same count an offline round places.
            Assert.Equal(140, Singleton<GameValues>.Instance.ExpObjects.transform.childCount);
            Assert.DoesNotContain("Play Online", game.Do("show UIRoot"));
        }
    }

    [Fact]
    public void OnlineWithNoServerShowsTheTipAndStaysOnTheStartScreen()
    {
        // FreeUrl's port has nothing listening, so the requests cannot connect.
        Player game = PlayOnline(FreeUrl());
        string shown;
        try
        {
            shown = Until(game, "UIRoot", "Disconnected from the server");
        }
        finally { game.Do("quit"); }
        // The tip shows over the start screen, and no loading panel is left behind.
        Assert.Contains("Play Online", shown);
        Assert.DoesNotContain("LoadingPanel", shown);
    }

    [Fact]
    public void APairReplyWithNoCodeOrCode5000WithNoMessageShowsItsTipAndTakesTheLoadingAway()
    {
        // a server that registers anyone and answers the rest with reply
        string url = FreeUrl(), reply = "{\"code\":5000}";
        // Requests with key 10 get user id 5; every other request gets the current reply.
        HttpListener http = new HttpListener();
        http.Prefixes.Add(url + "/");
        http.Start();
        // reply is read anew for each request, so changing it below changes the answers that
        // follow; stopping the listener makes GetContext throw HttpListenerException, which ends
        // this background thread quietly.
        new Thread(() =>
        {
            try
            {
                for (; ; )
                {
                    HttpListenerContext c = http.GetContext();
                    byte[] body = Encoding.UTF8.GetBytes(c.Request.QueryString["key"] == "10" ? "{\"data\":5}" : reply);
                    c.Response.OutputStream.Write(body, 0, body.Length);
                    c.Response.Close();
                }
            }
            catch (HttpListenerException) { }
        }) { IsBackground = true }.Start();
        Player game = PlayOnline(url);
        string full, none;
        try
        {
            // Code 5000 shows as the room-full tip.
            full = Until(game, "UIRoot", "The room is full");
            // The second click gets an empty object, with no code at all.
            reply = "{}";
            game.Do("click UIRoot/LoginPanel/unlockobj/startButton");
            none = Until(game, "UIRoot", "Disconnected from the server");
        }
        finally { game.Do("quit"); http.Stop(); }
        Assert.Contains("The room is full", full);
        Assert.DoesNotContain("LoadingPanel", full);
        Assert.Contains("Disconnected from the server", none);
        Assert.DoesNotContain("LoadingPanel", none);
    }

    [Fact]
    public void TheBattleSocketAskedForBeforeAnyPairReplyShowsTheTip()
    {
        Player game = Run.Game();
        // No pair reply has been received in this fresh game, so asking for the socket must fall
        // back to the disconnect tip.
        Singleton<NetManager>.Instance.onConnectSocket();
        Assert.Contains("Disconnected from the server", game.Do("show UIRoot/UITipsPanel"));
    }

    /// <summary>Alice's team lobby, created from the start screen.</summary>
    static Player Captain(string server)
    {
        Player game = Run.Game(null, server);
        game.RealTime();
        game.Do("type UIRoot/LoginPanel/Container/nameInput Alice");
        game.Do("click UIRoot/LoginPanel/unlockobj/teamBtn");
        game.Do("frames 15");
        game.Do("click UIRoot/TeamCreatePanel/moveContainer1/createBtn");
        // Returns once the lobby shows Alice as captain.
        Until(game, "UIRoot", "Captain");
        return game;
    }

    /// <summary>A request to the server as another client sends it; the reply's text.</summary>
    static string Ask(Server server, int key, int user, string content)
    {
        // Blocks on Result; content is URL-escaped because it carries JSON.
        using (HttpClient http = new HttpClient())
            return http.GetStringAsync(server.Url + "/arrow/operation?key=" + key + "&user=" + user + "&content=" + Uri.EscapeDataString(content)).Result;
    }

    [Fact]
    public void ACaptainAndAMemberCreateJoinAndStartATeamBattleInOneRoom()
    {
        using (Server server = new Server())
        using (OtherPlayer bob = new OtherPlayer(server.Url))
        {
            Player game = Captain(server.Url);
            string lobby, arena, bobsArena, alone;
            try
            {
                // Carol joins; between two of the lobby's polls she leaves and Dave takes her place; then he leaves too
                string team = "\"groupId\":\"" + Singleton<TeamManager>.Instance.TeamId + "\"", join = "{\"op\":\"join\",\"skinId\":1," + team + "}";
                // Key 10 registers a name and returns its user id in data; key 16 with op join or
                // quit moves that user in or out of the team named by groupId.
                Func<string, int> register = name => JsonDocument.Parse(Ask(server, 10, 0, "{\"hardid\":\"" + name + "\",\"nickName\":\"" + name + "\",\"icon\":1}")).RootElement.GetProperty("data").GetInt32();
                int carol = register("Carol"), dave = register("Dave");
                Ask(server, 16, carol, join);
                // Each Until waits for the captain's lobby to show the change made on the server.
                Until(game, "UIRoot/TeamPanel", "label=\"Carol\"");
                Ask(server, 16, carol, "{\"op\":\"quit\"," + team + "}");
                Ask(server, 16, dave, join);
                Until(game, "UIRoot/TeamPanel", "label=\"Dave\"");
                Ask(server, 16, dave, "{\"op\":\"quit\"," + team + "}");
                // Alone again, slot 1 shows the empty char_0 icon at its place.
                alone = Until(game, "UIRoot/TeamPanel", "member1 (-200, 80, 0)\n    icon (-200, 80, 0) sprite=char_0");

                // Bob types the id in lower case, so the join must match it regardless of case.
                bob.Join(Singleton<TeamManager>.Instance.TeamId.ToLower());
                lobby = Until(game, "UIRoot", "label=\"Bob\"");
                // Start is clicked once Bob shows, and each game must then list the other player
                // under DataManager.
                game.Do("click UIRoot/TeamPanel/startBtn");
                arena = Until(game, "DataManager", "Bob (");
                bobsArena = bob.Until("DataManager", "Alice (");
            }
            finally { game.Do("quit"); }
            // Alone, the start button is shown disabled; with Bob present, his slot carries a kick
            // button.
            Assert.Contains("startBtn (0, -280, 0) sprite=button_start [disabled]", alone);
            Assert.Contains("kick (-200, -50, 0) sprite=button_kick [button]", lobby);
            Assert.Contains("Bob (", arena);
            Assert.Contains("Alice (", bobsArena);
            Assert.True(Singleton<GameValues>.Instance.TeamBattle);
            Assert.Equal(GameState.E_Game_In_Game, Singleton<TempNetData>.Instance.gameState);
        }
    }

    [Fact]
    public void AWrongIdAKickAndADissolvedTeamEachShowTheirTip()
    {
        using (Server server = new Server())
        using (OtherPlayer bob = new OtherPlayer(server.Url))
        {
            Player game = Captain(server.Url);
            StringWriter log = new StringWriter();
            // Engine.Log captures the game's log so the end can check that no exception was
            // printed; it is put back in finally.
            Engine.Log = log;
            try
            {
                bob.Join("zzzz");
                Assert.Contains("Wrong team ID", bob.Until("UIRoot", "Wrong team ID"));
                // Bob waits out the tip, closes the panel and rejoins with the real id.
                bob.Do("frames 100", "click UIRoot/TeamCreatePanel/moveContainer2/closeBtn", "frames 20");
                bob.Join(Singleton<TeamManager>.Instance.TeamId);
                Until(game, "UIRoot", "label=\"Bob\"");
                game.Do("click UIRoot/TeamPanel/member1/kick");
                Assert.Contains("You were kicked from the team", bob.Until("UIRoot", "You were kicked"));
                // After the kick, slot 1 falls back to the char_0 icon with no Bob label.
                Assert.DoesNotContain("label=\"Bob\"", Until(game, "UIRoot/TeamPanel/member1", "char_0"));

                bob.Do("frames 100");
                bob.Join(Singleton<TeamManager>.Instance.TeamId);
                Until(game, "UIRoot", "label=\"Bob\"");
                // Leaving as captain goes through a TeamTips2 confirmation, whose confirm
                // dissolves the team for Bob too.
                game.Do("click UIRoot/TeamPanel/backBtn");
                game.Do("frames 2");
                game.Do("click UIRoot/TeamTips2/Button_Confirm");
                Assert.Contains("The team has been dissolved", bob.Until("UIRoot", "dissolved"));
                Assert.DoesNotContain("TeamPanel", game.Do("show UIRoot"));
                // 30 more frames after the dissolve let any late error reach the log before it is
                // checked.
                game.Do("frames 30");
                Assert.DoesNotContain("Exception:", log.ToString());
            }
            finally { Engine.Log = Console.Error; game.Do("quit"); }
        }
    }
}
