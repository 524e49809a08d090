using LearnNote.Commom.Image;
using LearnNote.Commom.System;
using Nick.WPF.UIControls.Utils;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace BarragePlug.SystemWindows.Toast
{
    /// <summary>
    /// ToastWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ToastWindow : Window
    {

        private static ToastWindow _this;
        /// <summary>
        /// Bumped by every toast, so only the newest one fades the window out.
        /// </summary>
        private int showVersion;
        private ToastWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Created and shown once, on first use, and reused by later calls. It is placed at the
        /// primary screen's left edge, 100 px above the bottom, across the full width.
        /// </summary>
        public static ToastWindow GetInstance()
        {
            if (_this == null)
            {
                _this = new ToastWindow();
                _this.Left = ScreenHelper.GetPrimaryScreenLeft();//屏幕左上角坐标
                // Uses the Height from XAML, since only Width is set afterwards.
                _this.Top = SystemParameters.PrimaryScreenHeight - _this.Height - 100;
                _this.Width = SystemParameters.PrimaryScreenWidth;
                _this.Show();
            }
            return _this;
        }

        public void Normal(string msg)
        {
            lbText.Text = msg;
            borderBack.Background = ColorUtils.GetColor("#000000");
            AnimationShow();
        }

        public void Success(string msg)
        {
            lbText.Text = msg;
            borderBack.Background = ColorUtils.GetColor("#1FCB27");
            AnimationShow();
        }

        public void Error(string msg)
        {
            lbText.Text = msg;
            borderBack.Background = ColorUtils.GetColor("#E24519");
            AnimationShow();
        }

        /// <summary>
        /// Fades in over 100 ms, holds 1.5 s, then fades out over 300 ms; a newer toast during
        /// the hold takes over the fade-out.
        /// </summary>
        private async void AnimationShow()
        {
            int version = ++showVersion;
            AnimationUtils.OpacityAnimation(borderBack, 0, 1, TimeSpan.FromMilliseconds(100));
            await Task.Delay(1500);
            if (version != showVersion) return;
            AnimationUtils.OpacityAnimation(borderBack, 1, 0, TimeSpan.FromMilliseconds(300));
        }
    }
}
