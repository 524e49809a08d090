using LearnNote.Commom.System;
using SwitchPlug.Commom.Cache;
using System;
using System.Windows;
using System.Windows.Threading;

namespace SwitchPlug.MainSupport
{
    /// <summary>
    /// Avoid-cover: while basic.avoidCover is on, the window turns invisible, and so lets clicks
    /// through, whenever the pointer is over it, and comes back once the pointer leaves.
    /// </summary>
    public class AvoidCoverSupport
    {
        private MainWindow window;
        private DispatcherTimer timer;

        public AvoidCoverSupport(MainWindow _window)
        {
            window = _window;
            timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };
            timer.Tick += Timer_Tick;
        }

        /// <summary>
        /// Starts or stops watching the pointer as the config says.
        /// </summary>
        public void UpdateCheck()
        {
            if (DictCache.GetInstance().config.basic.avoidCover)
            {
                timer.Start();
            }
            else
            {
                timer.Stop();
                window.Opacity = 1;
            }
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            POINT point = WindowsAPI.GetMousePoint();
            var rect = new Rect(window.Left, window.Top, window.ActualWidth, window.ActualHeight);
            bool covered = rect.Contains(new Point(ScreenHelper.CalcRealSize(point.X), ScreenHelper.CalcRealSize(point.Y)));
            window.Opacity = covered ? 0 : 1;
        }
    }
}
