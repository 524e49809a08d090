using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SuperSocket.ClientEngine;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Security.Authentication;
using System.Threading;
using System.Threading.Tasks;
using WebSocket4Net;

namespace MessageChannel
{
    /// <summary>
    /// 消息事件
    /// </summary>
    public interface IMessageEvent
    {
        /// <summary>
        /// 通道已打开
        /// </summary>
        void Connected();
        /// <summary>
        /// 通知消息
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="data"></param>
        void NotifyMessage(string cmd, string data);
        /// <summary>
        /// 断开连接
        /// </summary>
        void ConnectDiscount();
    }



    /// <summary>
    /// API管理
    /// </summary>
    public class BaseAPI
    {
        /// <summary>
        /// 消息传递
        /// </summary>
        protected Messager messager;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="_messager"></param>
        public BaseAPI(Messager _messager)
        {
            messager = _messager;
        }

        /// <summary>
        /// 异步请求
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="method"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        protected async Task<T> InvokeAsync<T>(string method, object data) where T : class
        {
            // The reply string is deserialized into T. An empty string from an error reply is
            // passed through here as well.
            return JsonConvert.DeserializeObject<T>(await messager.InvokeAsync(method, data));
        }
    }
    /// <summary>
    /// 消息管理
    /// </summary>
    public class Messager : IWebSocketEvent
    {
        /// <summary>
        /// 消息派发
        /// </summary>
        private IMessageEvent messageEvent;
        /// <summary>
        /// WebSocket连接
        /// </summary>
        private WebSocketClient webSocketClient;
        /// <summary>
        /// 回调列表 (replies are handled on thread-pool tasks while other threads add calls)
        /// </summary>
        private ConcurrentDictionary<string, TaskCompletionSource<string>> callBackes = new ConcurrentDictionary<string, TaskCompletionSource<string>>();

        /// <summary>
        /// 重连次数
        /// </summary>
        private int reconnectCount = 0;
        /// <summary>
        /// 是否已连接
        /// </summary>
        private bool connected = false;
        /// <summary>
        /// Set while an opened connection has not yet been reported closed.
        /// </summary>
        private bool opened = false;
        string appKey = "";
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="_appkey"></param>
        /// <param name="_messageEvent"></param>
        public Messager(string _appkey, IMessageEvent _messageEvent)
        {
            messageEvent = _messageEvent;
            appKey = _appkey;
            webSocketClient = new WebSocketClient(this);
            // The watch thread connects again whenever a retry attempt has hung without an event.
            // It starts before the first connection, so nothing slow stands between that and the
            // caller keeping its reference.
            new Thread(WatchThread) { IsBackground = true }.Start();
            // The first connection starts inside the constructor, as its last step.
            webSocketClient.Connect(appKey);
        }

        /// <summary>
        /// 线程
        /// </summary>
        private void WatchThread()
        {
            while (true)
            {
                Thread.Sleep(3000);
                if (connected)
                {
                    Thread.Sleep(5000);
                }
                else
                {
                    webSocketClient.Connect(appKey);
                }
            }
        }
        /// <summary>
        /// 连接关闭
        /// </summary>
        public void OnClosed()
        {
            Console.WriteLine("连接关闭");
            connected = false;
            // Replies to calls still pending can no longer come; each gets the empty answer.
            foreach (string requestId in callBackes.Keys)
            {
                if (callBackes.TryRemove(requestId, out TaskCompletionSource<string> callback))
                {
                    callback.SetResult("");
                }
            }
            // Only a connection that had opened is reported lost, even when an error came first;
            // failed reconnect attempts also end here and are not.
            if (opened)
            {
                opened = false;
                messageEvent.ConnectDiscount();
            }
        }

        /// <summary>
        /// 开始重连
        /// </summary>
        /// <returns></returns>
        private async void StartReconnect()
        {

        }

        /// <summary>
        /// 连接错误
        /// </summary>
        public void OnError()
        {
            Console.WriteLine("连接错误");
            connected = false;
        }

        /// <summary>
        /// 连接已开启
        /// </summary>
        public void OnOpened()
        {
            // The flag is set before the Connected callback, so a notification sent from inside
            // that callback passes the check in NotifyFlutter.
            connected = true;
            opened = true;
            messageEvent.Connected();
        }
        /// <summary>
        /// 收到消息
        /// </summary>
        /// <param name="message"></param>
        public void OnReceiveMessage(string message)
        {
            JObject json = JObject.Parse(message);
            // Only the types Invoke and Notify are handled. Messages of any other type are
            // ignored.
            string type = json["type"].ToString();
            switch (type)
            {
                case "Invoke":
                    InvokeCallBack(json);
                    break;
                case "Notify":
                    InvokeNotifyCallBack(json);
                    break;
            }
        }
        /// <summary>
        /// 调用通知消息
        /// </summary>
        /// <param name="json"></param>
        private void InvokeNotifyCallBack(JObject json)
        {
            string cmd = json["cmd"].ToString();
            string data = json["data"].ToString();

            //通知处理
            messageEvent.NotifyMessage(cmd, data);
        }
        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="type"></param>
        /// <param name="data"></param>
        /// <param name="requestId"></param>
        private bool SendMessage(string type, object data, string requestId = "")
        {
            // Notifications pass no id, so each one gets a new GUID. Invoke passes the id its
            // reply will be matched on.
            if (string.IsNullOrEmpty(requestId))
            {
                requestId = Guid.NewGuid().ToString();
            }

            // 消息创建
            var message = new { requestId = requestId, appkey = appKey, type = type, data = data };
            var messageJson = JsonConvert.SerializeObject(message);

            //发送消息
            return webSocketClient.SendMessage(messageJson);
        }

        /// <summary>
        /// 调用回调
        /// </summary>
        /// <param name="json"></param>
        private void InvokeCallBack(JObject json)
        {
            // The reply must contain requestId and data. Indexing a missing key gives null, so the
            // following ToString would throw.
            string requestId = json["requestId"].ToString();
            // A reply whose requestId is not pending is dropped. The entry is taken out in one
            // step, so of two replies with the same id, even at once, only the first gets through.
            if (!callBackes.TryRemove(requestId, out TaskCompletionSource<string> callback))
            {
                return;
            }
            string data = json["data"].ToString();
            // When the reply carries an error field, the caller receives an empty string instead
            // of the data.
            if (json["error"] != null)
            {
                data = "";
            }

            // 处理结果
            callback.SetResult(data);
        }

        /// <summary>
        /// 异步请求
        /// </summary>
        /// <param name="method"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task<string> InvokeAsync(string method, object data)
        {
            TaskCompletionSource<string> completion = new TaskCompletionSource<string>();
            string reqId = Guid.NewGuid().ToString();
            // The entry is registered before sending so that a reply arriving at once still finds
            // its requestId.
            callBackes[reqId] = completion;

            //发送
            var invokeData = new { method = method, data = data };
            if (!SendMessage("Invoke", invokeData, reqId))
            {
                // Nothing was sent, so no reply will come: the caller gets the empty string of an
                // error reply.
                callBackes.TryRemove(reqId, out _);
                return "";
            }

            //返回结果
            return await completion.Task.ConfigureAwait(false);
        }

        /// <summary>
        /// 通知Flutter
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="data"></param>
        public void NotifyFlutter(string cmd, object data)
        {

            // Notifications are dropped, not buffered, while disconnected.
            if (!connected)
            {
                return;
            }
            // 消息创建
            var notifyData = new { cmd = cmd, data = data };
            SendMessage("Notify", notifyData);
        }
    }

    #region WebSocket

    /// <summary>
    /// WebSocket事件
    /// </summary>
    public interface IWebSocketEvent
    {
        /// <summary>
        /// 已打开
        /// </summary>
        void OnOpened();
        /// <summary>
        /// 已错误
        /// </summary>
        void OnError();
        /// <summary>
        /// 已关闭
        /// </summary>
        void OnClosed();
        /// <summary>
        /// 消息接收事件
        /// </summary>
        /// <param name="message"></param>
        void OnReceiveMessage(string message);
    }
    /// <summary>
    /// WebSocket服务
    /// </summary>
    public class WebSocketClient
    {
        private WebSocket websocket;
        private const int ReconnectDelayMs = 200;
        private IWebSocketEvent webSocketEvent;
        private string appKey = "";
        private volatile bool autoReconnect = true;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="_webSocketEvent"></param>
        public WebSocketClient(IWebSocketEvent _webSocketEvent)
        {
            webSocketEvent = _webSocketEvent;
        }
        public void Connect(string appkey)
        {
            appKey = appkey;
            // Calling Connect again turns automatic reconnection back on after an earlier Close.
            autoReconnect = true;
            OpenInternal();
        }

        private void OpenInternal()
        {
            // The previous socket is detached first, so an attempt left hanging or finishing late
            // neither reports nor schedules another retry; one socket at a time drives the events.
            if (websocket != null)
            {
                websocket.Opened -= websocket_Opened;
                websocket.Error -= websocket_Error;
                websocket.Closed -= websocket_Closed;
                websocket.MessageReceived -= Websocket_MessageReceived;
            }
            // A fresh socket is built on every attempt, and the appkey goes into the query string.
            websocket = new WebSocket("ws://127.0.0.1:27527/?appkey=" + appKey);
            // An interval of 0 turns off automatic pings. Any exception from setting it is ignored
            // so that the connection attempt still goes ahead.
            try { websocket.AutoSendPingInterval = 0; } catch { }
            websocket.Opened += websocket_Opened;
            websocket.Error += websocket_Error;
            websocket.Closed += websocket_Closed;
            websocket.MessageReceived += Websocket_MessageReceived;
            // A synchronous failure in Open enters the same retry path as a Closed event.
            try { websocket.Open(); } catch { ScheduleReconnect(); }
        }

        private void ScheduleReconnect()
        {
            if (!autoReconnect) return;
            // Retries run every 200 ms without limit until Close clears autoReconnect.
            Task.Delay(ReconnectDelayMs)
                .ContinueWith(t =>
                {
                    // The flag is checked again because Close may have run during the delay.
                    if (!autoReconnect) return;
                    try { OpenInternal(); }
                    catch { ScheduleReconnect(); }
                });
        }

        /// <summary>
        /// Permanently stop reconnect and close current socket.
        /// </summary>
        public void Close()
        {
            // The flag is cleared before closing. The Closed event that follows then schedules no
            // reconnect.
            autoReconnect = false;
            try { websocket?.Close(); } catch { }
        }
        /// <summary>
        /// 收到消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Websocket_MessageReceived(object sender, MessageReceivedEventArgs e)
        {
            Console.WriteLine(e.Message);
            // Each message is handed to the thread pool so handlers do not run on the socket's
            // receive thread. Two messages can therefore be handled in either order, and
            // concurrently.
            Task.Factory.StartNew(() =>
            {
                webSocketEvent.OnReceiveMessage(e.Message);
            });
        }
        /// <summary>
        ///  连接开启
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void websocket_Opened(object sender, EventArgs e)
        {
            webSocketEvent.OnOpened();
        }

        /// <summary>
        ///  连接错误
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void websocket_Error(object sender, EventArgs e)
        {
            webSocketEvent.OnError();
        }
        /// <summary>
        ///  连接关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void websocket_Closed(object sender, EventArgs e)
        {
            webSocketEvent.OnClosed();
            // OnClosed runs first, so the Messager is already marked disconnected when the retry
            // is scheduled.
            ScheduleReconnect();
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="content"></param>
        /// <returns>false when the message was discarded</returns>
        public bool SendMessage(string content)
        {

            try
            {
                // A message sent while the socket is not open is discarded. Nothing is queued, and
                // send exceptions are swallowed; the caller learns of both from the result.
                if (websocket != null && websocket.State == WebSocketState.Open)
                {
                    websocket.Send(content);
                    return true;
                }
            }
            catch { }
            return false;
        }

    }

    #endregion
}
