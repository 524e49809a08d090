/*
 * Hosts one overlay window that fits the working area of the monitor under the mouse and shows
 * short colored toast messages. GetInstance creates and shows it once. Its Loaded handler builds
 * the ScreenMenuSupport that InitScreen initializes, so InitScreen must run only after the window
 * has loaded. The three toast methods share one border and one text block, so each new message
 * replaces the one before it.
 */
using LearnNote.Commom.Image;
using LearnNote.Commom.System;
using Nick.WPF.UIControls.Utils;
using SwitchPlug.Commom.Cache;
using SwitchPlug.SystemWindows.Controller;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace SwitchPlug.SystemWindows.Container
{
    /// <summary>
    /// ContainerWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ContainerWindow : Window
    {
        /// <summary>
        /// The single shared instance, created on the first GetInstance call and returned by every
        /// later one.
        /// </summary>
        private static ContainerWindow _this;
        private WindowPositionSupport positionSupport;
        /// <summary>
        /// Bumped by every toast, so only the newest one fades the toast out.
        /// </summary>
        private int toastVersion;

        /// <summary>
        /// 屏幕菜单
        /// </summary>
        public ScreenMenuSupport ScreenMenu;
        

        private ContainerWindow()
        {
            InitializeComponent();
        }
        public static ContainerWindow GetInstance()
        {
            if (_this == null)
            {
                _this = new ContainerWindow();
                _this.Show();
            }
            return _this;
        }

     
        /// <summary>
        /// 窗口已经被加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ScreenMenu = new ScreenMenuSupport(this);
        }

        /// <summary>
        /// 初始化屏幕内容
        /// </summary>
        public void InitScreen()
        {
            // Places the window one unit inside the working area on every side, which is why width
            // and height each lose two; e.g. a CalcRealSize width of 1920 gives a 1918-wide window
            // starting at Left + 1.
            POINT point = WindowsAPI.GetMousePoint();
            System.Windows.Forms.Screen screen = ScreenHelper.GetMouseScreenRectangle(point.X, point.Y);

            this.Left = ScreenHelper.CalcRealSize(screen.WorkingArea.Left) + 1;
            this.Top = ScreenHelper.CalcRealSize(screen.WorkingArea.Top) + 1;

            this.Width = ScreenHelper.CalcRealSize(screen.WorkingArea.Width) - 2;
            this.Height = ScreenHelper.CalcRealSize(screen.WorkingArea.Height) - 2;
            // ScreenMenu is assigned only in Window_Loaded, so calling InitScreen before that
            // dereferences null.
            ScreenMenu.Init();
        }


        public Views.TipView.ResTipView GetResTipView()
        {
            return resTipView;
        }

        public void Normal(string msg)
        {
            lbText.Text = msg;
            toastBorderBack.Background = ColorUtils.GetColor("#000000");
            AnimationShow();
        }
        public void Success(string msg)
        {
            lbText.Text = msg;
            toastBorderBack.Background = ColorUtils.GetColor("#1FCB27");
            AnimationShow();
        }
        public void Error(string msg)
        {
            lbText.Text = msg;
            toastBorderBack.Background = ColorUtils.GetColor("#E24519");
            AnimationShow();
        }

        /// <summary>
        /// Fades in over 100 ms, holds 1.5 s, then fades out over 300 ms; a newer toast during
        /// the hold takes over the fade-out.
        /// </summary>
        private async void AnimationShow()
        {
            int version = ++toastVersion;
            AnimationUtils.OpacityAnimation(toastBorderBack, 0, 1, TimeSpan.FromMilliseconds(100), null);
            await Task.Delay(1500);
            // E.g. toast A takes version 1, and toast B arrives one second later, takes 2 and
            // restarts the fade-in. When A resumes at 1.5 s it sees 1 ≠ 2 and returns, so B fades
            // out at 2.5 s. The await resumes on the UI thread, so the counter is only touched
            // from one thread.
            if (version != toastVersion) return;
            AnimationUtils.OpacityAnimation(toastBorderBack, 1, 0, TimeSpan.FromMilliseconds(300), null);
        }
    }
}
