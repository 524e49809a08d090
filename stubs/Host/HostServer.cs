// Stand-in for the host desktop app, not the app itself: it serves the plug-ins' message channel on
// ws://127.0.0.1:27527, answers each call from data.json, prints every frame it receives and sends
// notices to the plug-ins. The tests start it in-process; Program.cs starts it from the console.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Host
{
    /// <summary>
    /// WebSocket server playing the host's part of the channel.
    /// </summary>
    public class HostServer
    {
        private class Connection
        {
            public string AppKey;
            public WebSocket Socket;
            public SemaphoreSlim SendLock = new SemaphoreSlim(1, 1);
        }

        private WebApplication app;
        private readonly ConcurrentDictionary<Connection, byte> connections = new ConcurrentDictionary<Connection, byte>();

        /// <summary>
        /// Answers by app key, then method; a method missing here gets an error answer.
        /// </summary>
        public JObject Data { get; }

        /// <summary>
        /// Every frame received, in order of arrival.
        /// </summary>
        public ConcurrentQueue<JObject> Received { get; } = new ConcurrentQueue<JObject>();

        /// <summary>
        /// Where each received frame is printed as one line.
        /// </summary>
        public Action<string> Print { get; set; } = Console.WriteLine;

        public HostServer(string dataFile = null)
        {
            Data = JObject.Parse(File.ReadAllText(dataFile ?? Path.Combine(AppContext.BaseDirectory, "data.json")));
        }

        public async Task StartAsync()
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.WebHost.UseUrls("http://127.0.0.1:27527");
            builder.Logging.ClearProviders();
            app = builder.Build();
            app.UseWebSockets();
            app.Run(Serve);
            await app.StartAsync();
        }

        /// <summary>
        /// Drops every connection, as a host that quits does, and stops listening.
        /// </summary>
        public async Task StopAsync()
        {
            // A cancelled token makes the server stop listening and abort its connections at once.
            await app.StopAsync(new CancellationToken(true));
            await app.DisposeAsync();
        }

        public Task WaitForShutdownAsync()
        {
            return app.WaitForShutdownAsync();
        }

        /// <summary>
        /// Sends a notice to every plug-in connected with the app key; returns how many got it.
        /// </summary>
        public async Task<int> SendAsync(string appKey, string cmd, string data)
        {
            var targets = connections.Keys.Where(c => c.AppKey == appKey).ToList();
            string frame = JsonConvert.SerializeObject(new { type = "Notify", cmd = cmd, data = data });
            foreach (var connection in targets)
            {
                await SendText(connection, frame);
            }
            return targets.Count;
        }

        private async Task Serve(HttpContext context)
        {
            if (!context.WebSockets.IsWebSocketRequest)
            {
                context.Response.StatusCode = 400;
                return;
            }
            var connection = new Connection { AppKey = context.Request.Query["appkey"] };
            connection.Socket = await context.WebSockets.AcceptWebSocketAsync();
            connections[connection] = 0;
            try
            {
                string text;
                while ((text = await ReceiveText(connection.Socket)) != null)
                {
                    var frame = JObject.Parse(text);
                    Received.Enqueue(frame);
                    var body = frame["data"] as JObject;
                    string name = (string)(body?["method"] ?? body?["cmd"]);
                    Print($"{frame["appkey"]} {frame["type"]} {name} {body?["data"]?.ToString(Formatting.None)}");
                    if ((string)frame["type"] == "Invoke")
                    {
                        await SendText(connection, Answer(connection.AppKey, name, (string)frame["requestId"]));
                    }
                }
            }
            catch (Exception)
            {
                // the connection was dropped
            }
            finally
            {
                connections.TryRemove(connection, out _);
            }
        }

        private string Answer(string appKey, string method, string requestId)
        {
            var reply = new JObject { ["type"] = "Invoke", ["requestId"] = requestId, ["data"] = "" };
            JToken answer = Data[appKey ?? ""]?[method ?? ""];
            if (answer == null)
            {
                reply["error"] = "unknown method " + method;
            }
            else
            {
                reply["data"] = answer.DeepClone();
            }
            return reply.ToString(Formatting.None);
        }

        private static async Task<string> ReceiveText(WebSocket socket)
        {
            var buffer = new byte[8192];
            using (var message = new MemoryStream())
            {
                WebSocketReceiveResult result;
                do
                {
                    result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        return null;
                    }
                    message.Write(buffer, 0, result.Count);
                }
                while (!result.EndOfMessage);
                return Encoding.UTF8.GetString(message.ToArray());
            }
        }

        private static async Task SendText(Connection connection, string text)
        {
            await connection.SendLock.WaitAsync();
            try
            {
                await connection.Socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text, true, CancellationToken.None);
            }
            catch (WebSocketException)
            {
            }
            finally
            {
                connection.SendLock.Release();
            }
        }
    }
}
