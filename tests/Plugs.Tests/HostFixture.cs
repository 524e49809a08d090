using Host;
using Newtonsoft.Json.Linq;
using System;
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
        public HostServer Host { get; } = new HostServer();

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
