/*
 * Hosts the main WPF window that shows switchView and keeps it in line with settings delivered
 * over a Messager channel. Window_Loaded builds the Messager with this window as its IMessageEvent
 * receiver, stores three API objects built on it in the DictCache singleton, and hooks the native
 * message loop. Connected starts LoadConfig, which fetches the plug config into DictCache, sizes
 * the window and hands the config to the view, the helper classes and the controller window.
 * NotifyMessage then applies single-setting changes by command name, writing the shared config at
 * once and queuing visual updates on the dispatcher. The "alwaysLow" window layer is re-applied on
 * focus, on mouse-up and after loading.
 */
using LearnNote.Commom.System;
using MessageChannel;
using Newtonsoft.Json;
using SwitchPlug.Commom.API;
using SwitchPlug.Commom.Cache;
using SwitchPlug.MainSupport;
using SwitchPlug.Model.Config;
using SwitchPlug.SystemWindows.Container;
using SwitchPlug.SystemWindows.Container.Views;
using SwitchPlug.SystemWindows.Controller;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;


namespace SwitchPlug
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window, IMessageEvent
    {
        /// <summary>
        /// Standard Win32 values: WM_SETFOCUS is sent when the window gains keyboard focus,
        /// GWL_EXSTYLE selects the extended style word for GetWindowLong and SetWindowLong, and the
        /// two flags are the transparent (click-through) and layered extended styles.
        /// </summary>
        const int WM_SETFOCUS = 0x0007;
        const int GWL_EXSTYLE = -20;
        const uint WS_EX_TRANSPARENT = 0x00000020;
        const uint WS_EX_LAYERED = 0x00080000;

        /// <summary>
        /// Created in Window_Loaded and shared by the config, data-source and interactive API
        /// objects, so all three work over one channel.
        /// </summary>
        Messager messager;

        AvoidCoverSupport avoidCoverSupport; //避让交互窗口
        WindowPositionSupport positionSupport;

        double pressLeft, pressTop;

        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Snaps layout to whole device pixels.
            this.UseLayoutRounding = true;

            // Passing this makes the window the receiver of the channel's IMessageEvent callbacks,
            // Connected and NotifyMessage.
            messager = new Messager(Commom.Self.AppInfo.AppKey, this);

            // The APIs and this window are kept in the DictCache singleton, which also holds the
            // config; LoadConfig depends on configAPI being set here.
            DictCache.GetInstance().configAPI = new ConfigAPI(messager);
            DictCache.GetInstance().dataSourceAPI = new DataSourceAPI(messager);
            DictCache.GetInstance().interactiveAPI = new InteractiveAPI(messager);
            DictCache.GetInstance().mainWindow = this;

            switchView.MouseDown += SwitchView_MouseDown;

            this.MouseUp += MainWindow_MouseUp;

            // Both helpers must exist before LoadConfig's queued UI block runs, since that block
            // calls UpdateCheck and InitPosition on them.
            avoidCoverSupport = new AvoidCoverSupport(this);
            positionSupport = new WindowPositionSupport(this);

            // The native handle exists by the time Loaded fires, so the hook can be attached here;
            // WndProc then sees the messages sent to this window.
            var handle = new WindowInteropHelper(this).Handle;
            HwndSource.FromHwnd(handle).AddHook(new HwndSourceHook(WndProc));
        }

        private void MainWindow_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The null check matters because UpdateWindowLayer reads config.basic without one, and
            // config stays null until LoadConfig has stored it.
            if (DictCache.GetInstance().config != null && DictCache.GetInstance().config.basic.windowLayer == "alwaysLow")
            {
                UpdateWindowLayer();
            }
        }

        private IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // On focus under "alwaysLow" the layer is re-applied and handled is set, so WPF skips
            // its own processing of the focus message. IntPtr.Zero is returned in every case;
            // while handled is false WPF ignores that value and processes the message normally.
            if (msg == WM_SETFOCUS)
            {
                // Focus can arrive before LoadConfig has stored a config; returning here leaves
                // the message unhandled.
                if (DictCache.GetInstance().config == null)
                    return IntPtr.Zero;
                if (DictCache.GetInstance().config.basic.windowLayer == "alwaysLow")
                {
                    UpdateWindowLayer();
                    handled = true;
                }
            }

            return IntPtr.Zero;
        }
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // RemoveHook receives a new delegate, which still matches because delegates over the
            // same method and target compare equal to the one given to AddHook.
            var handle = new WindowInteropHelper(this).Handle;
            HwndSource.FromHwnd(handle).RemoveHook(new HwndSourceHook(WndProc));
        }

        private void SwitchView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only the left button starts a drag; positionSupport carries out the move.
            if (e.ChangedButton == MouseButton.Left)
            {
                pressLeft = this.Left;
                pressTop = this.Top;
                positionSupport.StartDragMove();
            }
        }

        //滚轮滚动 对提示栏做翻页
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            // While the tip view is visible the wheel pages it and returns early, so switchView
            // does not move as well. Delta is positive when the wheel turns away from the user,
            // and a zero delta moves nothing. The two mappings differ: a positive delta calls
            // MoveLastItem on the tip view but MoveNext on switchView.
            var tipView = ContainerWindow.GetInstance().GetResTipView();
            if (tipView.Visibility == Visibility.Visible)
            {
                if (e.Delta > 0)
                {
                    tipView.MoveLastItem();
                }
                else if (e.Delta < 0)
                {
                    tipView.MoveNextItem();
                }
                return;
            }
            if (e.Delta > 0)
            {
                switchView.MoveNext();
            }
            else if (e.Delta < 0)
            {
                switchView.MoveLast();
            }
        }

        async void LoadConfig()
        {
            // Because LoadConfig is async void, Connected returns at this await and an exception
            // from GetPlugConfig does not reach its caller. A null result leaves the window at its
            // XAML size and skips all further setup.
            DictCache.GetInstance().config = await DictCache.GetInstance().configAPI.GetPlugConfig();

            if (DictCache.GetInstance().config == null)
                return;

            // The await may resume off the UI thread, so all window and view work is queued on the
            // dispatcher: size and Topmost are set first, then the view loads its data, the
            // helpers and controller window are initialised, and click-through and layer are
            // applied last.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.Width = DictCache.GetInstance().config.appearnce.boxSize.width;
                this.Height = DictCache.GetInstance().config.appearnce.boxSize.height;
                // Topmost is true only for "alwaysTop"; "alwaysLow" and any other value give
                // false.
                this.Topmost = DictCache.GetInstance().config.basic.windowLayer == "alwaysTop";

                switchView.LoadData();
                avoidCoverSupport.UpdateCheck();
                positionSupport.InitPosition();
                ControllerWindow.GetInstance(switchView).FirstLoadShow();
                UpdateMousePenetration();
                UpdateWindowLayer();
            }));

            // One second later the layer is applied a second time on the dispatcher;
            // UpdateWindowLayer does nothing unless windowLayer is then "alwaysLow".
            await Task.Delay(1000);
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                UpdateWindowLayer();
            }));
        }

        void UpdateWindowLayer()
        {
            // Every other value, "alwaysTop" included, returns here, leaving those layers to the
            // Topmost flag alone. Config must be non-null: WndProc and MouseUp check it first, and
            // the other callers run after a config is stored.
            if (DictCache.GetInstance().config.basic.windowLayer != "alwaysLow")
                return;
            var handle = new WindowInteropHelper(this).Handle;
            WindowsAPI.SetWindowMostButtomLayer(handle);
        }

        public void Connected()
        {
            LoadConfig();
        }

        /// <summary>
        /// 收到消息
        /// </summary>
        public void NotifyMessage(string cmd, string data)
        {
            // Each case names one setting path, such as "basic.switchTime", and data carries its
            // new value as text or JSON. The config field is written right away on the thread
            // delivering the message, and the refresh is queued with BeginInvoke, so the queued
            // action reads the new value. Parse calls throw on malformed data, the basic.* and
            // appearnce.* cases expect LoadConfig to have stored a config, and unknown commands
            // are ignored.
            switch (cmd)
            {
                // New data sources restart the switch view without touching the config.
                case "dataSources":
                    this.BeginInvoke(() =>
                    {
                        switchView.RestartSwitch();
                    });
                    break;
                case "basic.switchTime":
                    // switchTime and the three fields after it are stored with no UI refresh; the
                    // change takes effect wherever the config is next read.
                    DictCache.GetInstance().config.basic.switchTime = int.Parse(data);
                    break;
                case "basic.autoPlay":
                    DictCache.GetInstance().config.basic.autoPlay = bool.Parse(data);
                    break;
                case "basic.switchEvent":
                    DictCache.GetInstance().config.basic.switchEvent = data;
                    break;
                case "basic.switchType":
                    DictCache.GetInstance().config.basic.switchType = data;
                    break;
                case "basic.windowLayer":
                    DictCache.GetInstance().config.basic.windowLayer = data;
                    // Topmost and the low layer are recomputed together, so leaving "alwaysTop"
                    // clears Topmost and choosing "alwaysLow" applies the layer at once.
                    this.BeginInvoke(() =>
                    {
                        this.Topmost = data == "alwaysTop";
                        UpdateWindowLayer();
                    });
                    break;
                case "basic.mousePenetration":
                    DictCache.GetInstance().config.basic.mousePenetration = bool.Parse(data);
                    this.BeginInvoke(() =>
                    {
                        UpdateMousePenetration();
                    });
                    break;
                case "basic.showController":
                    DictCache.GetInstance().config.basic.showController = bool.Parse(data);
                    this.BeginInvoke(() =>
                    {
                        ControllerWindow.GetInstance().ChangeVisible();
                    });
                    break;
                case "basic.flowLayout":
                    DictCache.GetInstance().config.basic.flowLayout = data;
                    this.BeginInvoke(() =>
                    {
                        // The appearance cases pass cmd unchanged to appearnceSupport.UpdateView
                        // after storing the new value.
                        switchView.appearnceSupport.UpdateView(cmd);
                    });
                    break;
                case "basic.wordVisible":
                    DictCache.GetInstance().config.basic.wordVisible = data;
                    this.BeginInvoke(() =>
                    {
                        switchView.appearnceSupport.UpdateView(cmd);
                    });
                    break;
                case "basic.symbolVisible":
                    DictCache.GetInstance().config.basic.symbolVisible = data;
                    this.BeginInvoke(() =>
                    {
                        switchView.appearnceSupport.UpdateView(cmd);
                    });
                    break;
                case "basic.translateVisible":
                    DictCache.GetInstance().config.basic.translateVisible = data;
                    this.BeginInvoke(() =>
                    {
                        switchView.appearnceSupport.UpdateView(cmd);
                    });
                    break;
                case "basic.delayShowTime":
                    DictCache.GetInstance().config.basic.delayShowTime = int.Parse(data);
                    this.BeginInvoke(() =>
                    {
                        switchView.appearnceSupport.UpdateView(cmd);
                    });
                    break;
                case "appearnce.backgroundImage":
                    DictCache.GetInstance().config.appearnce.backgroundImage = data;
                    this.BeginInvoke(() =>
                    {
                        // backgroundImage is refreshed through switchView.UpdateView rather than
                        // appearnceSupport.
                        switchView.UpdateView(cmd);
                    });
                    break;
                case "appearnce.backgroundColor":
                    DictCache.GetInstance().config.appearnce.backgroundColor = data;
                    this.BeginInvoke(() =>
                    {
                        switchView.appearnceSupport.UpdateView(cmd);
                    });
                    break;
                case "appearnce.radius":
                    DictCache.GetInstance().config.appearnce.radius = double.Parse(data);
                    this.BeginInvoke(() =>
                    {
                        switchView.appearnceSupport.UpdateView(cmd);
                    });
                    break;
                case "appearnce.textColor":
                    this.BeginInvoke(() =>
                    {
                        switchView.appearnceSupport.UpdateView(cmd);
                    });
                    break;
                case "appearnce.opacity":
                    DictCache.GetInstance().config.appearnce.opacity = int.Parse(data);
                    this.BeginInvoke(() =>
                    {
                        switchView.appearnceSupport.UpdateView(cmd);
                    });
                    break;
                case "appearnce.padding":
                    // padding, boxSize and the three text styles arrive as JSON and are
                    // deserialized with Json.NET into their config types, replacing the whole
                    // object.
                    DictCache.GetInstance().config.appearnce.padding = JsonConvert.DeserializeObject<InsetRect>(data);
                    this.BeginInvoke(() =>
                    {
                        switchView.appearnceSupport.UpdateView(cmd);
                    });
                    break;
                case "appearnce.textAlign":
                    DictCache.GetInstance().config.appearnce.textAlign = data;
                    this.BeginInvoke(() =>
                    {
                        switchView.appearnceSupport.UpdateView(cmd);
                    });
                    break;
                case "appearnce.alignType":
                    DictCache.GetInstance().config.appearnce.alignType = data;
                    this.BeginInvoke(() =>
                    {
                        switchView.appearnceSupport.UpdateView(cmd);
                    });
                    break;
                case "appearnce.boxSize":
                    // The window is resized from the stored value, the same way LoadConfig sizes
                    // it.
                    DictCache.GetInstance().config.appearnce.boxSize = JsonConvert.DeserializeObject<BoxSize>(data);
                    this.BeginInvoke(() =>
                    {
                        this.Width = DictCache.GetInstance().config.appearnce.boxSize.width;
                        this.Height = DictCache.GetInstance().config.appearnce.boxSize.height;
                    });
                    break;
                case "appearnce.fontSize":
                    DictCache.GetInstance().config.appearnce.fontSize = double.Parse(data);
                    this.BeginInvoke(() =>
                    {
                        switchView.appearnceSupport.UpdateView(cmd);
                    });
                    break;
                case "appearnce.wordTextStyle":
                    DictCache.GetInstance().config.appearnce.wordTextStyle = JsonConvert.DeserializeObject<CarouselTextStyle>(data);
                    this.BeginInvoke(() =>
                    {
                        switchView.appearnceSupport.UpdateView(cmd);
                    });
                    break;
                case "appearnce.symbolTextStyle":
                    DictCache.GetInstance().config.appearnce.symbolTextStyle = JsonConvert.DeserializeObject<CarouselTextStyle>(data);
                    this.BeginInvoke(() =>
                    {
                        switchView.appearnceSupport.UpdateView(cmd);
                    });
                    break;
                case "appearnce.translateTextStyle":
                    DictCache.GetInstance().config.appearnce.translateTextStyle = JsonConvert.DeserializeObject<CarouselTextStyle>(data);
                    this.BeginInvoke(() =>
                    {
                        switchView.appearnceSupport.UpdateView(cmd);
                    });
                    break;
                case "appearnce.enableShadow":
                    DictCache.GetInstance().config.appearnce.enableShadow = bool.Parse(data);
                    this.BeginInvoke(() =>
                    {
                        switchView.appearnceSupport.UpdateView(cmd);
                    });
                    break;
                case "appearnce.fontWeight":
                    this.BeginInvoke(() =>
                    {
                        switchView.appearnceSupport.UpdateView(cmd);
                    });
                    break;
                case "appearnce.borderColor":
                    DictCache.GetInstance().config.appearnce.borderColor = data;
                    this.BeginInvoke(() =>
                    {
                        switchView.appearnceSupport.UpdateView(cmd);
                    });
                    break;
                case "appearnce.borderWidth":
                    DictCache.GetInstance().config.appearnce.borderWidth = double.Parse(data);
                    this.BeginInvoke(() =>
                    {
                        switchView.appearnceSupport.UpdateView(cmd);
                    });
                    break;
                case "basic.avoidCover":
                    // avoidCoverSupport re-reads the flag through UpdateCheck on the UI thread.
                    DictCache.GetInstance().config.basic.avoidCover = bool.Parse(data);
                    this.BeginInvoke(() =>
                    {
                        avoidCoverSupport.UpdateCheck();
                    });
                    break;
                // The switch* commands change no config and ignore data; each forwards one action
                // to the view or the controller window on the UI thread.
                case "switchMoveNext":
                    this.BeginInvoke(() =>
                    {
                        switchView.MoveNext();
                    });
                    break;
                case "switchMoveLast":
                    this.BeginInvoke(() =>
                    {
                        switchView.MoveLast();
                    });
                    break;
                case "switchPlaySound":
                    this.BeginInvoke(() =>
                    {
                        switchView.PlaySound();
                    });
                    break;
                case "switchSetMaster":
                    this.BeginInvoke(() =>
                    {
                        switchView.SetMaster();
                    });
                    break;
                case "switchRunStatusChange":
                    this.BeginInvoke(() =>
                    {
                        ControllerWindow.GetInstance().ChangeHideMode();
                    });
                    break;
                case "switchTipView":
                    this.BeginInvoke(() =>
                    {
                        switchView.TriggleMouseHover();
                    });
                    break;
                case "tipView":
                    // The tip view settings are replaced as a whole, then the tip view is told to
                    // re-read them.
                    DictCache.GetInstance().config.tipView = JsonConvert.DeserializeObject<TipViewSetting>(data);
                    this.BeginInvoke(() =>
                    {
                        ContainerWindow.GetInstance().GetResTipView().UpdateConfig();
                    });
                    break;
                case "switchPlayTipView":
                    this.BeginInvoke(() =>
                    {
                        ContainerWindow.GetInstance().GetResTipView().TriggleFocusCommomKey();
                    });
                    break;
            }
        }

        public void UpdateMousePenetration()
        {
            // Worked example: with an extended style of 0x00080020 (layered plus transparent),
            // turning penetration on leaves it unchanged, since OR with 0x20 adds nothing, while
            // turning it off gives 0x00080020 & ~0x00080020 = 0. Other style bits are kept either
            // way, and enabling adds only the transparent flag, leaving the layered flag as it
            // was.
            if (DictCache.GetInstance().config.basic.mousePenetration)
            {
                var handle = new WindowInteropHelper(this).Handle;
                uint style = WindowsAPI.GetWindowLong(handle, GWL_EXSTYLE);
                WindowsAPI.SetWindowLong(handle, GWL_EXSTYLE, style | WS_EX_TRANSPARENT);
            }
            else
            {
                var handle = new WindowInteropHelper(this).Handle;
                uint style = WindowsAPI.GetWindowLong(handle, GWL_EXSTYLE);
                WindowsAPI.SetWindowLong(handle, GWL_EXSTYLE, style & (~(WS_EX_TRANSPARENT | WS_EX_LAYERED)));
            }
        }

        /// <summary>
        /// Queues the action on this window's dispatcher and returns without waiting, so
        /// NotifyMessage does not wait for UI updates; each queued lambda captures cmd and data.
        /// </summary>
        void BeginInvoke(Action action)
        {
            this.Dispatcher.BeginInvoke(action);
        }

        public void ConnectDiscount()
        {

        }
    }
}
