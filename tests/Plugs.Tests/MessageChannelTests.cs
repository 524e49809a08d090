/*
 * Exercises the Messager channel against the shared test host. Each test connects under its own
 * app key, waits for the Connected callback, then checks one kind of traffic. These are host
 * notices reaching NotifyMessage, invoke answers deserialised into a typed result, NotifyFlutter
 * frames reaching the host, and reconnection after the host restarts. Keys differ per test so the
 * frames each one looks up stay apart.
 */
using MessageChannel;
using Newtonsoft.Json.Linq;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Plugs.Tests
{
    [Collection("host")]
    public class MessageChannelTests
    {
        /// <summary>
        /// Records the channel's callbacks; the test thread polls the counters and the queue
        /// through WaitUntil.
        /// </summary>
        private class Events : IMessageEvent
        {
            public int ConnectedCount;
            public int DisconnectCount;
            public ConcurrentQueue<string> Notices = new ConcurrentQueue<string>();
            public void Connected() { ConnectedCount++; }
            public void NotifyMessage(string cmd, string data) { Notices.Enqueue(cmd + "|" + data); }
            public void ConnectDiscount() { DisconnectCount++; }
        }

        private class Probe
        {
            /// <summary>
            /// Lower-case property names match the JSON keys the host answers with, name and count.
            /// </summary>
            public string name { get; set; }
            public int count { get; set; }
        }

        private class ProbeAPI : BaseAPI
        {
            public ProbeAPI(Messager _messager) : base(_messager)
            {
            }

            public Task<Probe> Get(string method)
            {
                // The anonymous argument object is what the host sees as data.data, where the
                // invoke test reads id 7 back.
                return InvokeAsync<Probe>(method, new { id = 7 });
            }
        }

        private readonly HostFixture fixture;

        public MessageChannelTests(HostFixture fixture)
        {
            this.fixture = fixture;
        }

        private (Messager, Events) Connect(string appKey)
        {
            var events = new Events();
            var messager = new Messager(appKey, events);
            // A new connection must report Connected exactly once before any traffic is tested.
            Assert.True(HostFixture.WaitUntil(() => events.ConnectedCount == 1));
            return (messager, events);
        }

        [Fact]
        public async Task HostNoticeReachesNotifyMessage()
        {
            var (_, events) = Connect("ChannelNotice");
            Assert.Equal(1, await fixture.Host.SendAsync("ChannelNotice", "word.next", "{\"index\":2}"));
            Assert.True(HostFixture.WaitUntil(() => events.Notices.Contains("word.next|{\"index\":2}")));
        }

        [Fact]
        public async Task InvokeAnswerIsDeserialisedAndErrorGivesEmptyResult()
        {
            // The host answers by app key and method name; probeAPI.unknown has no entry, and the
            // test expects that call to come back as null.
            fixture.Host.Data["ChannelInvoke"] = JObject.Parse("{\"probeAPI.get\":{\"name\":\"probe\",\"count\":3}}");
            var (messager, _) = Connect("ChannelInvoke");
            var api = new ProbeAPI(messager);

            var probe = await api.Get("probeAPI.get");
            Assert.Equal("probe", probe.name);
            Assert.Equal(3, probe.count);
            Assert.Equal(7, (int)fixture.WaitFrame("ChannelInvoke", "probeAPI.get")["data"]["data"]["id"]);

            Assert.Null(await api.Get("probeAPI.unknown"));
        }

        [Fact]
        public void NotifyFlutterReachesHost()
        {
            var (messager, _) = Connect("ChannelNotify");
            messager.NotifyFlutter("word.known", new { wordId = "w1" });
            Assert.Equal("w1", (string)fixture.WaitFrame("ChannelNotify", "word.known")["data"]["data"]["wordId"]);
        }

        [Fact]
        public async Task ReconnectsAfterHostRestartAndDropsNoticesWhileDown()
        {
            var (messager, events) = Connect("ChannelRestart");
            await fixture.Host.StopAsync();
            Assert.True(HostFixture.WaitUntil(() => events.DisconnectCount > 0));
            messager.NotifyFlutter("while.down", "1");
            // A call that can't be sent gets the empty answer at once instead of waiting forever.
            var call = messager.InvokeAsync("probeAPI.get", null);
            Assert.True(call.Wait(2000));
            Assert.Equal("", call.Result);
            // The one-second pause leaves room for any repeated disconnect callback; the count
            // must still be one.
            System.Threading.Thread.Sleep(1000);
            Assert.Equal(1, events.DisconnectCount);

            await fixture.Host.StartAsync();
            // Reconnecting can take a while after the restart, so this wait allows up to 12
            // seconds.
            Assert.True(HostFixture.WaitUntil(() => events.ConnectedCount == 2, 12000));
            messager.NotifyFlutter("after.up", "1");
            fixture.WaitFrame("ChannelRestart", "after.up");
            // The notice sent while the host was down is dropped rather than queued and replayed
            // after reconnecting.
            Assert.Empty(fixture.Frames("ChannelRestart", "while.down"));
            Assert.Equal(2, events.ConnectedCount);
        }
    }
}
