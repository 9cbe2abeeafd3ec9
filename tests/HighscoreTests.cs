using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class HighscoreTests
{
    static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    static void RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 500 && !done(); i++)
        {
            Engine.RunFrame();
            Thread.Sleep(10);
        }
        Assert.True(done());
    }

    [Fact]
    public void PostedScoreComesBackInTheTable()
    {
        using (var server = new HighscoreServer(FreePort()))
        {
            Engine.Clear();
            var api = new GameObject("BratalinAPI").AddComponent<BratalinAPI>();
            typeof(BratalinAPI).GetField("_url", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(api, server.Url);

            bool posted = false;
            api.PostHighscores(new HighScore("Tester", 1234, 3), () => posted = true, e => Assert.Fail(e.Message));
            RunUntil(() => posted);

            HighScore[] scores = null;
            api.GetHighscores(12, s => scores = s, e => Assert.Fail(e.Message));
            RunUntil(() => scores != null);

            Assert.Equal("Tester", scores[0].User);
            Assert.Equal(1234, scores[0].Score);
            Assert.Equal(3, scores[0].TimesParked);
        }
    }
}
