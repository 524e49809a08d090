using Host;
using MessageChannel;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Plugs.Tests
{
    /// <summary>
    /// One host stand-in for all tests; every test class that talks to it joins the "host" collection.
    /// </summary>
    public class HostFixture : IDisposable
    {
        private class ConnectedEvent : IMessageEvent
        {
            public bool IsConnected;
            public void Connected() { IsConnected = true; }
            public void NotifyMessage(string cmd, string data) { }
            public void ConnectDiscount() { }
        }

        private readonly Dictionary<string, Messager> messagers = new Dictionary<string, Messager>();

        public HostServer Host { get; } = new HostServer();

        /// <summary>
        /// One connected channel per app key, as a plug-in holds it.
        /// </summary>
        public Messager Connect(string appKey)
        {
            if (!messagers.TryGetValue(appKey, out var messager))
            {
                var events = new ConnectedEvent();
                messager = new Messager(appKey, events);
                Assert.True(WaitUntil(() => events.IsConnected));
                messagers[appKey] = messager;
            }
            return messager;
        }

        /// <summary>
        /// The data of the last call of the method from the app key, as compact JSON.
        /// </summary>
        public string Sent(string appKey, string method)
        {
            return Frames(appKey, method).Last()["data"]["data"].ToString(Newtonsoft.Json.Formatting.None);
        }

        public HostFixture()
        {
            Host.Print = _ => { };
            Host.StartAsync().Wait();
        }

        public void Dispose()
        {
            Host.StopAsync().Wait();
        }

        /// <summary>
        /// The first frame from the app key whose method or cmd is the name, once it has arrived.
        /// </summary>
        public JObject WaitFrame(string appKey, string name, int timeoutMs = 5000)
        {
            JObject frame = null;
            Assert.True(WaitUntil(() => (frame = Frames(appKey, name).FirstOrDefault()) != null, timeoutMs), "no frame " + name);
            return frame;
        }

        public JObject[] Frames(string appKey, string name)
        {
            return Host.Received.Where(f => (string)f["appkey"] == appKey
                && ((string)f["data"]?["method"] == name || (string)f["data"]?["cmd"] == name)).ToArray();
        }

        public static bool WaitUntil(Func<bool> condition, int timeoutMs = 5000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                {
                    return false;
                }
                Thread.Sleep(20);
            }
            return true;
        }
    }

    [CollectionDefinition("host")]
    public class HostCollection : ICollectionFixture<HostFixture>
    {
    }
}
