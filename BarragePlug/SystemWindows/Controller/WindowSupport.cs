/*
 * Restores the controller window from saved config and docks it to screen edges. When the window
 * touches the left, top or right edge, it slides almost off-screen, leaving a thin strip. On mouse
 * enter it slides fully back in, and on mouse leave it docks again. attchMode is recomputed on
 * every location change and after each drag. A drag saves the dropped position to the local config
 * and through ConfigAPI.
 */
using BarragePlug.commom;
using BarragePlug.Model;
using LearnNote.Commom.System;
using System;
using System.Windows;
using System.Windows.Input;

namespace BarragePlug.SystemWindows.Controller
{
    public class WindowSupport
    {
        private ControllerWindow window;
        private int attchMode; //贴附模式 0 - 正常模式 1左侧边贴附 2顶部边贴附 3右侧边贴附

        public WindowSupport(ControllerWindow _window)
        {
            window = _window;
            window.borderBack.MouseLeftButtonDown += BorderBack_PreviewMouseLeftButtonDown;
            window.borderBack.MouseEnter += BorderBack_MouseEnter;
            window.borderBack.MouseLeave += BorderBack_MouseLeave;
            window.LocationChanged += Window_LocationChanged;
            BarragePlug.Model.Controller controller = DictCache.GetInstance().LocalConfig.controller;
            window.Left = controller.x;
            window.Top = controller.y;
            // The mode is computed before docking, so a saved edge position starts docked.
            attchMode = GetAttchDirection();
            UpdateAttchMode();
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            // Docking moves keep the mode. Example: a left dock sets Left to -Width+10, and mouse
            // enter sets Left to 0; both are <= 0, so the mode stays 1.
            attchMode = GetAttchDirection();
        }

        private void BorderBack_MouseLeave(object sender, MouseEventArgs e)
        {
            UpdateAttchMode();
        }

        private void UpdateAttchMode()
        {
            switch (attchMode)
            {
                case 1: //左
                    // Example: width 370 gives Left = -360, leaving a 10-unit strip on screen.
                    window.Left = -window.Width + 10;
                    break;
                case 2: //上
                    // Leaves a 5-unit strip visible at the top.
                    window.Top = -window.Height + 5;
                    break;
                case 3: //右
                    window.Left = ScreenHelper.GetScreenTotalWidth() - 10;
                    break;
            }
        }

        private void BorderBack_MouseEnter(object sender, MouseEventArgs e)
        {
            switch (attchMode)
            {
                case 1: //左
                    window.Left = 0;
                    break;
                case 2: //上
                    window.Top = 0;
                    break;
                case 3: //右
                    // Right-aligns the window so it is fully visible against the right edge.
                    window.Left = ScreenHelper.GetScreenTotalWidth() - window.Width;
                    break;
            }
        }

        private void BorderBack_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement element = e.OriginalSource as FrameworkElement;
            // Only elements tagged "Move" start a drag; clicks on other elements reach their own
            // handlers.
            if (element != null && element.Tag != null && element.Tag.ToString() == "Move")
            {
                e.Handled = true;
                // DragMove returns after the button is released, so the lines below see the
                // dropped position.
                window.DragMove();

                //更新贴附模式并保存位置信息
                int x = (int)window.Left;
                int y = (int)window.Top;
                attchMode = GetAttchDirection();
                switch (attchMode)
                {
                    case 1: //左
                        window.Left = -window.Width + 10;
                        break;
                    case 2: //上
                        window.Top = -window.Height + 5;
                        break;
                    case 3: //右
                        window.Left = ScreenHelper.GetScreenTotalWidth() - 10;
                        break;
                }
                BarragePlug.Model.Controller controller = DictCache.GetInstance().LocalConfig.controller;
                controller.x = x;
                controller.y = y;
                DictCache.GetInstance().ConfigAPI.UpdateControllerPosition(x, y);
            }
        }

        public int GetAttchDirection()
        {
            // The checks run in order left, top, right. A window at the top-left corner therefore
            // counts as left (1), and one past the right edge with Top <= 0 counts as top (2).
            if (window.Left <= 0)
            {
                return 1;
            }
            else if (window.Top <= 0)
            {
                return 2;
            }
            else if (window.Left + window.Width >= ScreenHelper.GetScreenTotalWidth())
            {
                return 3;
            }
            return 0;
        }
    }
}
