using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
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
            Url = FreeUrl();
            int port = new Uri(Url).Port;
            string dll = typeof(OnlineTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "GameServer").Value;
            m_Process = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" --urls " + Url) { RedirectStandardOutput = true });
            m_Process.OutputDataReceived += (s, e) => { };
            m_Process.BeginOutputReadLine();
            for (int i = 0; ; i++)
            {
                try { using (new TcpClient("127.0.0.1", port)) return; }
                catch (SocketException) { if (i == 100) { Dispose(); throw; } Thread.Sleep(100); }
            }
        }

        public void Dispose() { m_Process.Kill(); m_Process.WaitForExit(); }
    }

    static string FreeUrl()
    {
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
        for (int i = 0; i < 100 && !shown.Contains(text); i++)
        {
            game.Do("frames 3");
            shown = game.Do("show " + path);
        }
        return shown;
    }

    [Fact]
    public void OnlineRegistersPairsOpensTheBattleSocketAndShowsTheArenaWithFoodsAndRanking()
    {
        using (Server server = new Server())
        {
            Player game = Run.Game(null, server.Url);
            PlayerPrefs.SetInt("guide", 1);
            game.RealTime();
            string arena, rank;
            try
            {
                game.Do("type UIRoot/LoginPanel/Container/nameInput Tester");
                game.Do("click UIRoot/LoginPanel/unlockobj/startButton");
                arena = Until(game, "", "hp=125/125");
                rank = Until(game, "UIRoot/GameUI", "Tester  0");
            }
            finally { game.Do("quit"); }
            Assert.Contains("Tester (", arena);
            Assert.Contains("mine (0, 0, 0) label=\"1. Tester  0\"", rank);
            Assert.True(Singleton<UserDataManager>.Instance.getUserId() > 0);
            Assert.Equal(GameState.E_Game_In_Game, Singleton<TempNetData>.Instance.gameState);
            Assert.Equal(NetState.E_Connent_Success, Singleton<NetManager>.Instance.netState);
            Assert.Equal(140, Singleton<GameValues>.Instance.ExpObjects.transform.childCount);
            Assert.DoesNotContain("Play Online", game.Do("show UIRoot"));
        }
    }

    [Fact]
    public void OnlineWithNoServerShowsTheTipAndStaysOnTheStartScreen()
    {
        Player game = Run.Game(null, FreeUrl());
        PlayerPrefs.SetInt("guide", 1);
        game.RealTime();
        string shown;
        try
        {
            game.Do("type UIRoot/LoginPanel/Container/nameInput Tester");
            game.Do("click UIRoot/LoginPanel/unlockobj/startButton");
            shown = Until(game, "UIRoot", "Disconnected from the server");
        }
        finally { game.Do("quit"); }
        Assert.Contains("Play Online", shown);
        Assert.DoesNotContain("LoadingPanel", shown);
    }

    [Fact]
    public void TheBattleSocketAskedForBeforeAnyPairReplyShowsTheTip()
    {
        Player game = Run.Game();
        Singleton<NetManager>.Instance.onConnectSocket();
        Assert.Contains("Disconnected from the server", game.Do("show UIRoot/UITipsPanel"));
    }
}
