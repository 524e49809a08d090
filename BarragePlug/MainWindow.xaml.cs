/*
 * Hosts the barrage overlay and ties it to a message channel. On load it builds a messenger plus
 * the barrage, interactive and config APIs, and publishes them through DictCache. When the channel
 * reports a connection, the config is fetched with retries and stored in DictCache. Init then
 * builds the display controller, the support helpers and the controller window on the UI thread.
 * After that, NotifyMessage writes incoming commands and setting changes into the shared
 * LocalConfig and queues the matching refresh, restart or controller swap on the dispatcher.
 */
using LearnNote.Commom.System;
using LearnNote.Model;
using MessageChannel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace BarragePlug
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window, IMessageEvent
    {
        /// <summary>
        /// Built in Window_Loaded with the app key and this window as the event receiver; all three
        /// API objects created there share this one messenger.
        /// </summary>
        private Messager messager;

        /// <summary>
        /// Created on the first Init and kept across reconnects. Init creates it before publishing
        /// BarrageWindow, so any command that passes NotifyMessage's gate finds it set.
        /// </summary>
        public MainSupport.BarrageWindowSupport.WindowResizeSupport resizeSupport;

        private MainSupport.BarrageWindowSupport.DataAdapterSupport dataAdapterSupport;

        /// <summary>
        /// Unlike the two helpers above, this one is rebuilt on every Init. UpdateTriggerPreview
        /// and the barrageTriggle command both call it only after Init has run.
        /// </summary>
        private MainSupport.BarrageWindowSupport.TriggerPreivewSupport triggerPreviewSupport;

        /// <summary>
        /// The current display control. It is null before the first config load and while display
        /// type 2 is selected, and only UpdateBarrageType replaces it.
        /// </summary>
        public BarragePlug.Interfaces.IBarrageController barrageController;

        /// <summary>
        /// Singleton controller window, owned by this window from Init; UpdateBarrageType reads its
        /// pause state when a new controller starts.
        /// </summary>
        private SystemWindows.Controller.ControllerWindow controllerWindow;

        public api.BarrageAPI barrageAPI;

        /// <summary>
        /// Static counter. Each UpdateBarrageType call takes the next number, and only the call
        /// still holding the latest number initializes its controller.
        /// </summary>
        private static int barrageTypeVersion = 0;

        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Creates the channel and the API objects and stores them in DictCache for the other
        /// windows, and creates the container window singleton; the barrage itself waits until
        /// Connected delivers a config.
        /// </summary>
        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            messager = new Messager(self.AppInfo.AppKey, this);
            barrageAPI = new api.BarrageAPI(messager);
            commom.DictCache.GetInstance().BarrageAPI = barrageAPI;
            commom.DictCache.GetInstance().InteractiveAPI = new api.InteractiveAPI(messager);
            commom.DictCache.GetInstance().ConfigAPI = new api.ConfigAPI(messager);
            SystemWindows.Container.ContainerWindow.GetInstance();
        }

        /// <summary>
        /// Runs on the UI thread after each successful config load. The barrage controller is
        /// chosen first, and DictCache.BarrageWindow is published only after the helpers exist;
        /// that publication is what opens NotifyMessage to commands.
        /// </summary>
        private void Init()
        {
            UpdateBarrageType();

            // Each reconnect runs Init again; the resize handles and the data thread are set up
            // once, or every drag would resize twice and two threads would fetch batches.
            resizeSupport = resizeSupport ?? new MainSupport.BarrageWindowSupport.WindowResizeSupport(this);
            dataAdapterSupport = dataAdapterSupport ?? new MainSupport.BarrageWindowSupport.DataAdapterSupport(this);
            triggerPreviewSupport = new MainSupport.BarrageWindowSupport.TriggerPreivewSupport(this);
            triggerPreviewSupport.UpdateTriggerPreview();

            commom.DictCache.GetInstance().BarrageWindow = this;

            controllerWindow = SystemWindows.Controller.ControllerWindow.GetInstance();
            // The controller window is always shown; "show" makes it opaque, and any other value
            // keeps it at opacity 0 rather than hiding it.
            controllerWindow.Opacity = commom.DictCache.GetInstance().LocalConfig.basic.statusController == "show" ? 1 : 0;
            // As an owned window it stays above this window and closes along with it.
            controllerWindow.Owner = this;
            controllerWindow.Show();

            // The window style bits and render mode are reapplied from the freshly loaded config
            // on every Init.
            UpdateMousePenetration();
            UpdateRenderType();

            
            SystemWindows.Container.ContainerWindow.GetInstance().GetResTipView().UpdateConfig();
        }

        private void UpdateRenderType()
        {
            // This is a process-wide setting. renderType 1 allows hardware rendering, and any
            // other value, 0 included, forces software rendering for every window in the process.
            RenderOptions.ProcessRenderMode = commom.DictCache.GetInstance().LocalConfig.basic.renderType == 1 ? System.Windows.Interop.RenderMode.Default : System.Windows.Interop.RenderMode.SoftwareOnly;
        }

        private void btnTest_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnpause_Click(object sender, RoutedEventArgs e)
        {
            barrageController.PauseAll();
        }

        private void btnresume_Click(object sender, RoutedEventArgs e)
        {
            barrageController.ResumeAll();
        }

        /// <summary>
        /// Used by hideAndPause: it stops motion, hides the overlay and switches the controller
        /// window's tools to pause mode. ResumeBarrageWindow reverses the same three steps.
        /// </summary>
        public void PauseBarrageWindow()
        {
            PauseBarrage();
            Hide();
            controllerWindow.toolSupport.PauseMode();
        }

        public void ResumeBarrageWindow()
        {
            ResumeBarrage();
            Show();
            controllerWindow.toolSupport.RunMode();
        }

        public void PauseBarrage()
        {
            // The null-conditional call lets pause and resume run while display type 2 leaves no
            // controller.
            barrageController?.PauseAll();
        }

        public void ResumeBarrage()
        {
            barrageController?.ResumeAll();
        }

        /// <summary>
        /// Used for layout-changing settings, dataSources and disconnects. Without a controller
        /// (config not loaded yet, or display type 2) there is no barrage to restart.
        /// </summary>
        public void RestartBarrage()
        {
            SystemWindows.Controller.ControllerWindow.GetInstance().UpdateSource(null);
            barrageController?.InitBarrage();
        }

        public void UpdateBarrage()
        {
            // Passes an empty key, unlike the named keys NotifyMessage uses for single settings.
            barrageController?.UpdateBarrage("");
        }

        public void UpdateBarrageAlpha(double alpha)
        {
            barrageController.UpdateBarrageAlpha(alpha);
        }

        public void RemoveBarrage(int hashcode)
        {
            barrageController.RemoveBarrage(hashcode);
        }

        public void UpdateTriggerPreview()
        {
            triggerPreviewSupport.UpdateTriggerPreview();
        }

        /// <summary>
        /// Applies mouseInteractive.mouseEvent to the native window. "penetration" adds
        /// WS_EX_TRANSPARENT to the current extended style, and any other value strips it. The
        /// style is read first so the other bits survive.
        /// </summary>
        public void UpdateMousePenetration()
        {
            if (commom.DictCache.GetInstance().LocalConfig.mouseInteractive.mouseEvent == "penetration")
            {
                // The interop handle is zero until the native window exists; Init runs only after
                // the window has loaded.
                IntPtr windowHandle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
                uint exStyle = WindowsAPI.GetWindowLong(windowHandle, WindowsAPI.GWL_EXSTYLE);
                WindowsAPI.SetWindowLong(windowHandle, WindowsAPI.GWL_EXSTYLE, exStyle | WindowsAPI.WS_EX_TRANSPARENT);
            }
            else
            {
                IntPtr windowHandle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
                uint exStyle = WindowsAPI.GetWindowLong(windowHandle, WindowsAPI.GWL_EXSTYLE);
                // Clears the transparent bit together with the layered bit.
                WindowsAPI.SetWindowLong(windowHandle, WindowsAPI.GWL_EXSTYLE, exStyle & ~(WindowsAPI.WS_EX_TRANSPARENT | WindowsAPI.WS_EX_LAYERED));
            }
        }

        /// <summary>
        /// Flips the mode: any value other than "penetration" becomes "penetration", and
        /// "penetration" becomes "normal". Only the local LocalConfig changes; nothing here reports
        /// the switch over the messenger.
        /// </summary>
        public void SwitchMousePenetration()
        {
            string mouseEvent = commom.DictCache.GetInstance().LocalConfig.mouseInteractive.mouseEvent;
            commom.DictCache.GetInstance().LocalConfig.mouseInteractive.mouseEvent = mouseEvent == "penetration" ? "normal" : "penetration";
            UpdateMousePenetration();
            if (commom.DictCache.GetInstance().LocalConfig.mouseInteractive.mouseEvent == "penetration")
            {
                // The toast text announces the new state, on or off.
                SystemWindows.Toast.ToastWindow.GetInstance().Normal("鼠标穿透已开启");
            }
            else
            {
                SystemWindows.Toast.ToastWindow.GetInstance().Normal("鼠标穿透已关闭");
            }
        }

        public Interfaces.IBarrageController GetBarrageController()
        {
            return barrageController;
        }

        /// <summary>
        /// Swaps the display control according to basic.barrageType: 0 horizontal, 1 vertical,
        /// anything else none. The old controller hands over its pending items before it is
        /// destroyed. The new one is initialized a second later on the dispatcher, gets those items
        /// back, and is paused if the controller window is paused.
        /// </summary>
        public async void UpdateBarrageType()
        {
            // Example: switching 0 to 1 to 0 within a second takes, say, versions 5 and 6. When
            // the first delay ends, 5 != 6, so that call returns and only version 6 initializes. A
            // switch to type 2 also bumps the number, which cancels any init still pending.
            int version = ++barrageTypeVersion;
            List<NoteItem> listPending = null;
            if (this.barrageController != null)
            {
                // Items are taken before Destory so they survive the swap. When the new type is 2,
                // the early return drops them.
                listPending = this.barrageController.TransferPendingData();
                this.barrageController.Destory();
                this.barrageController = null;
            }
            Interfaces.IBarrageController barrageController = null;
            switch (commom.DictCache.GetInstance().LocalConfig.basic.barrageType)
            {
                case 0:
                    barrageController = new MainSupport.HorizontalBarrage.HorizontalBarrageController();
                    break;
                case 1:
                    barrageController = new MainSupport.VerticalBarrage.VericalBarrageController();
                    break;
                case 2:
                    break;
            }
            // Type 2 or an unknown type leaves the field null and the border empty; NotifyMessage
            // still takes config changes, a switch back included.
            if (barrageController == null)
            {
                borderBarrage.Child = null;
                return;
            }
            this.barrageController = barrageController;
            borderBarrage.Child = this.barrageController as System.Windows.Controls.UserControl;

            await Task.Delay(1000);
            // Checked here and again inside the queued action, because another call can run on the
            // dispatcher between queueing and execution.
            if (version != barrageTypeVersion)
            {
                return;
            }
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (version == barrageTypeVersion)
                {
                    this.barrageController.InitBarrage();
                    if (listPending != null && listPending.Count > 0)
                    {
                        foreach (var noteItem in listPending)
                        {
                            this.barrageController.AddBarrage(noteItem);
                        }
                    }
                    // A new controller starts out running, so a pause already set in the
                    // controller window has to be reapplied.
                    if (SystemWindows.Controller.ControllerWindow.GetInstance().IsControllPause())
                    {
                        this.barrageController.PauseAll();
                    }
                }
            }));
        }

        /// <summary>
        /// Tries up to six requests (count 0 to 5), with 3 s between them, or about 15 s of
        /// waiting. If every request returns null, the method returns silently, Init never runs,
        /// and NotifyMessage keeps dropping commands.
        /// </summary>
        private async void LoadConfig()
        {
            int count = 0;
            Model.BarrageConfig config;
            while (true)
            {
                LogHelper.WriteLog("请求加载配置文件");
                config = await barrageAPI.GetBarrageConfig();
                if (config != null)
                {
                    break;
                }
                if (count >= 5)
                {
                    return;
                }
                await Task.Delay(3000);
                ++count;
            }
            commom.DictCache.GetInstance().LocalConfig = config;
            // Init is queued on the dispatcher because it creates, shows and styles windows.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                Init();
            }));
        }

        public void Connected()
        {
            // LoadConfig is not awaited. It runs until its first await, so the success log follows
            // the request log but comes before the config arrives.
            LoadConfig();
            LogHelper.WriteLog("服务端连接成功");
        }

        private void BeginInvoke(Action action)
        {
            // Queues the action instead of waiting for it, so NotifyMessage returns before any UI
            // work has happened.
            this.Dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Each config field is written on the calling thread before its UI action is queued, so
        /// the queued action reads the new value. Layout values restart the barrage, appearance
        /// values pass their own key to UpdateBarrage, and some values are only stored.
        /// </summary>
        public void NotifyMessage(string cmd, string data)
        {
            // Until Init has run, every command is dropped, config changes included; afterwards
            // they are taken even while display type 2 leaves no controller.
            if (commom.DictCache.GetInstance().BarrageWindow == null)
            {
                return;
            }
            switch (cmd)
            {
                case "hideAndPause":
                    BeginInvoke(() =>
                    {
                        // Decides from the current visibility: a visible overlay is paused and
                        // hidden, and a hidden one is resumed and shown.
                        if (this.Visibility == Visibility.Visible)
                        {
                            PauseBarrageWindow();
                        }
                        else
                        {
                            ResumeBarrageWindow();
                        }
                    });
                    break;
                case "pauseOrResume":
                    BeginInvoke(() =>
                    {
                        SystemWindows.Controller.ControllerWindow.GetInstance().ChangeOnlyPause();
                    });
                    break;
                case "switchMousePass":
                    BeginInvoke(() =>
                    {
                        SwitchMousePenetration();
                    });
                    break;

                // Stored without any refresh or restart being queued.
                case "basic.showNum":
                    // Here and below, int.Parse throws FormatException on non-numeric data before
                    // the field changes, and the exception leaves NotifyMessage.
                    commom.DictCache.GetInstance().LocalConfig.basic.showNum = int.Parse(data);
                    break;
                case "basic.moveSpeed":
                    // Like the two spacing settings and the row count, speed goes through
                    // RestartBarrage rather than UpdateBarrage.
                    commom.DictCache.GetInstance().LocalConfig.basic.moveSpeed = int.Parse(data);
                    BeginInvoke(() =>
                    {
                        RestartBarrage();
                    });
                    break;
                case "basic.opacity":
                    commom.DictCache.GetInstance().LocalConfig.basic.opacity = int.Parse(data);
                    // Same as the BeginInvoke helper, written out in full.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        barrageController?.UpdateBarrage("opacity");
                    }));
                    break;
                case "basic.verticalSpace":
                    commom.DictCache.GetInstance().LocalConfig.basic.verticalSpace = int.Parse(data);
                    BeginInvoke(() =>
                    {
                        RestartBarrage();
                    });
                    break;
                case "basic.horizontalSpace":
                    commom.DictCache.GetInstance().LocalConfig.basic.horizontalSpace = int.Parse(data);
                    BeginInvoke(() =>
                    {
                        RestartBarrage();
                    });
                    break;
                case "basic.barrageRowCount":
                    commom.DictCache.GetInstance().LocalConfig.basic.barrageRowCount = int.Parse(data);
                    BeginInvoke(() =>
                    {
                        RestartBarrage();
                    });
                    break;
                case "basic.renderType":
                    commom.DictCache.GetInstance().LocalConfig.basic.renderType = int.Parse(data);
                    BeginInvoke(() =>
                    {
                        UpdateRenderType();
                    });
                    break;
                case "basic.barrageType":
                    // UpdateBarrageType carries the pending items across the swap.
                    commom.DictCache.GetInstance().LocalConfig.basic.barrageType = int.Parse(data);
                    BeginInvoke(() =>
                    {
                        UpdateBarrageType();
                    });
                    break;
                case "basic.flowLayout":
                    commom.DictCache.GetInstance().LocalConfig.basic.flowLayout = data;
                    BeginInvoke(() =>
                    {
                        barrageController?.UpdateBarrage("flowLayout");
                    });
                    break;
                case "basic.statusController":
                    commom.DictCache.GetInstance().LocalConfig.basic.statusController = data;
                    BeginInvoke(() =>
                    {
                        SystemWindows.Controller.ControllerWindow.GetInstance().Opacity = commom.DictCache.GetInstance().LocalConfig.basic.statusController == "show" ? 1 : 0;
                    });
                    break;
                case "basic.wordVisible":
                    commom.DictCache.GetInstance().LocalConfig.basic.wordVisible = data;
                    BeginInvoke(() =>
                    {
                        barrageController?.UpdateBarrage("wordVisible");
                    });
                    break;
                case "basic.symbolVisible":
                    commom.DictCache.GetInstance().LocalConfig.basic.symbolVisible = data;
                    BeginInvoke(() =>
                    {
                        barrageController?.UpdateBarrage("symbolVisible");
                    });
                    break;
                case "basic.translateVisible":
                    commom.DictCache.GetInstance().LocalConfig.basic.translateVisible = data;
                    BeginInvoke(() =>
                    {
                        barrageController?.UpdateBarrage("translateVisible");
                    });
                    break;
                case "style.fontSize":
                    // double.Parse uses the current culture, so "14.5" throws where the decimal
                    // separator is a comma.
                    commom.DictCache.GetInstance().LocalConfig.style.fontSize = double.Parse(data);
                    BeginInvoke(() =>
                    {
                        barrageController?.UpdateBarrage("fontSize");
                    });
                    break;
                case "style.subFontSize":
                    commom.DictCache.GetInstance().LocalConfig.style.subFontSize = double.Parse(data);
                    BeginInvoke(() =>
                    {
                        barrageController?.UpdateBarrage("subFontSize");
                    });
                    break;
                case "style.fontBold":
                    // bool.Parse accepts "true" or "false" in any letter case; "1" throws
                    // FormatException.
                    commom.DictCache.GetInstance().LocalConfig.style.fontBold = bool.Parse(data);
                    BeginInvoke(() =>
                    {
                        barrageController?.UpdateBarrage("fontBold");
                    });
                    break;
                case "style.listGroup":
                    // Replacing the group list queues no refresh.
                    commom.DictCache.GetInstance().LocalConfig.style.listGroup = JsonConvert.DeserializeObject<List<Model.BarrageStyleGroup>>(data);
                    break;
                case "config_update_style_all":
                    // Replaces the whole style object, so fontSize, index and radius all come from
                    // this JSON, and no refresh is queued.
                    commom.DictCache.GetInstance().LocalConfig.style = JsonConvert.DeserializeObject<Model.BarrageStyleConfig>(data);
                    break;
                case "style.index":
                    commom.DictCache.GetInstance().LocalConfig.style.index = int.Parse(data);
                    BeginInvoke(() =>
                    {
                        // The index change is refreshed under the key "styleGroup".
                        barrageController?.UpdateBarrage("styleGroup");
                    });
                    break;
                case "style.radius":
                    commom.DictCache.GetInstance().LocalConfig.style.radius = int.Parse(data);
                    BeginInvoke(() =>
                    {
                        barrageController?.UpdateBarrage("radius");
                    });
                    break;

                case "config_open_area_setting":
                    BeginInvoke(() =>
                    {
                        resizeSupport.OpenResize();
                    });
                    break;
                case "dataSources":
                    BeginInvoke(() =>
                    {
                        // A data-source change carries no data of its own; it only restarts the
                        // display.
                        RestartBarrage();
                    });
                    break;
                case "sentenceTipView":
                    commom.DictCache.GetInstance().LocalConfig.tipView = JsonConvert.DeserializeObject<Model.TipViewSetting>(data);
                    BeginInvoke(() =>
                    {
                        SystemWindows.Container.ContainerWindow.GetInstance().GetResTipView().UpdateConfig();
                    });
                    break;
                case "mouseInteractive.mouseEvent":
                    // The value is applied only when it differs, so a repeated message leaves the
                    // window style untouched.
                    if (commom.DictCache.GetInstance().LocalConfig.mouseInteractive.mouseEvent != data)
                    {
                        commom.DictCache.GetInstance().LocalConfig.mouseInteractive.mouseEvent = data;
                        BeginInvoke(() =>
                        {
                            UpdateMousePenetration();
                        });
                    }
                    break;
                case "mouseInteractive.leftClick":
                    // The click and drag actions are only stored; none of them queues UI work.
                    commom.DictCache.GetInstance().LocalConfig.mouseInteractive.leftClick = data;
                    break;
                case "mouseInteractive.midClick":
                    commom.DictCache.GetInstance().LocalConfig.mouseInteractive.midClick = data;
                    break;
                case "mouseInteractive.rightClick":
                    commom.DictCache.GetInstance().LocalConfig.mouseInteractive.rightClick = data;
                    break;
                case "mouseInteractive.leftDoubleClick":
                    commom.DictCache.GetInstance().LocalConfig.mouseInteractive.leftDoubleClick = data;
                    break;
                case "mouseInteractive.leftDrag":
                    commom.DictCache.GetInstance().LocalConfig.mouseInteractive.leftDrag = data;
                    break;
                case "mouseInteractive.rightDrag":
                    commom.DictCache.GetInstance().LocalConfig.mouseInteractive.rightDrag = data;
                    break;
                case "barrageTriggle":
                    // Replaces the whole trigger config, then rebuilds the preview from it.
                    commom.DictCache.GetInstance().LocalConfig.triggle = JsonConvert.DeserializeObject<Model.BarrageTriggle>(data);
                    BeginInvoke(() =>
                    {
                        triggerPreviewSupport.UpdateTriggerPreview();
                    });
                    break;
                case "playCurrentTipSentence":
                    BeginInvoke(() =>
                    {
                        SystemWindows.Container.ContainerWindow.GetInstance().GetResTipView().TriggleFocusCommomKey();
                    });
                    break;
                // Unknown commands are ignored but still reach the console line below.
                default:
                    break;
            }
            Console.WriteLine("收到消息");
        }

        /// <summary>
        /// The display restarts with the config it already holds. A later Connected loads the
        /// config again and reruns Init.
        /// </summary>
        public void ConnectDiscount()
        {
            LogHelper.WriteLog("连接断开");
            BeginInvoke(() =>
            {
                RestartBarrage();
            });
        }
    }
}
