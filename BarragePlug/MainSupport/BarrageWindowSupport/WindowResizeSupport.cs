/*
 * Lets the user move and resize the barrage window through an adjust panel on the window, then
 * saves the result. The constructor attaches handlers to the position border and to the border and
 * icon handles for height and width. It then places the window from the saved config or from
 * defaults. Pressing a handle records the pointer position in the handle's parent and the window
 * size, then captures the mouse. Each move sets the size to the start size plus the pointer
 * offset, with a minimum. OpenResize shows the panel and pauses the barrage; CloseResize, also
 * reached from the finish button, reverses this and sends the whole-number bounds to the API.
 */
using LearnNote.Commom.System;
using System.Windows;
using System.Windows.Input;
using BarragePlug.commom;

namespace BarragePlug.MainSupport.BarrageWindowSupport
{
    /// <summary>
    /// 窗口大小调整辅助类
    /// </summary>
    public class WindowResizeSupport
    {
        MainWindow barrageWindow;
        public WindowResizeSupport(MainWindow _barrageWindow)
        {
            this.barrageWindow = _barrageWindow;
            barrageWindow.border_area_position.MouseLeftButtonDown += Border_area_position_MouseLeftButtonDown;
            barrageWindow.border_area_scrollHeight.MouseLeftButtonDown += Border_area_scrollHeight_MouseLeftButtonDown;
            barrageWindow.border_area_scrollHeight.MouseLeftButtonUp += Border_area_scrollHeight_MouseLeftButtonUp;
            barrageWindow.border_area_scrollHeight.MouseMove += Border_area_scrollHeight_MouseMove;

            // The icon handles reuse the border handles' handlers, so either one can start,
            // continue and end the same drag.
            barrageWindow.icon_area_scrollHeight.MouseLeftButtonDown += Border_area_scrollHeight_MouseLeftButtonDown;
            barrageWindow.icon_area_scrollHeight.MouseLeftButtonUp += Border_area_scrollHeight_MouseLeftButtonUp;
            barrageWindow.icon_area_scrollHeight.MouseMove += Border_area_scrollHeight_MouseMove;

            barrageWindow.border_area_scrollWidth.MouseLeftButtonDown += Border_area_scrollWidth_MouseLeftButtonDown;
            barrageWindow.border_area_scrollWidth.MouseLeftButtonUp += Border_area_scrollWidth_MouseLeftButtonUp;
            barrageWindow.border_area_scrollWidth.MouseMove += Border_area_scrollWidth_MouseMove;

            barrageWindow.icon_area_scrollWidth.MouseLeftButtonDown += Border_area_scrollWidth_MouseLeftButtonDown;
            barrageWindow.icon_area_scrollWidth.MouseLeftButtonUp += Border_area_scrollWidth_MouseLeftButtonUp;
            barrageWindow.icon_area_scrollWidth.MouseMove += Border_area_scrollWidth_MouseMove;

            barrageWindow.btnFinishSet.MouseUp += BtnFinishSet_MouseUp;
            // Placement runs once, after all handlers are attached.
            InitPosition();
        }

        private void InitPosition()
        {
            // Without a user setting, the window sits at (0,0), is 500 high and spans the width
            // ScreenHelper reports as the total screen width.
            if (!DictCache.GetInstance().LocalConfig.area.IsUserSetting())
            {
                barrageWindow.Left = 0;
                barrageWindow.Top = 0;
                barrageWindow.Height = 500;
                barrageWindow.Width = ScreenHelper.GetScreenTotalWidth();
            }else
            {
                // Saved values are applied as they are, with none of the minimum sizes that the
                // drag handlers enforce.
                Model.AreaConfig item = DictCache.GetInstance().LocalConfig.area;
                this.barrageWindow.Left = item.left;
                this.barrageWindow.Top = item.top;
                this.barrageWindow.Height = item.height;
                this.barrageWindow.Width = item.width;
            }
           
        }

        private void BtnFinishSet_MouseUp(object sender, MouseButtonEventArgs e)
        {
            CloseResize();
        }

        //移动大小设定浮窗
        private void Border_area_position_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove moves the window with the pointer until the left button is released, which
            // is why it is called from a left-button-down handler.
            barrageWindow.DragMove();
        }

        #region  滚动轴上下（高度）
        /// <summary>
        /// The height and width drags share these fields; mouse capture keeps one handle receiving
        /// the events until its release.
        /// </summary>
        bool isDownMouse = false;
        double downX = 0;
        double downY = 0;
        double downWidth = 0;
        double downHeight = 0;
        //拖动滚动轴（高度）
        private void Border_area_scrollHeight_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement border = sender as FrameworkElement;
            isDownMouse = true;
            Point point = e.GetPosition(border.Parent as FrameworkElement);   //没有获取全局的Position，而是获取父控件的Position
            downX = point.X;
            downY = point.Y;
            downWidth = barrageWindow.Width;
            downHeight = barrageWindow.Height;
            // Capture keeps MouseMove and MouseLeftButtonUp arriving at this handle after the
            // pointer leaves it, so a fast drag still ends and resets isDownMouse.
            border.CaptureMouse();     //重新捕获出现这个事件出现位置的鼠标
        }

        private void Border_area_scrollHeight_MouseMove(object sender, MouseEventArgs e)
        {
            // Pointer moves over the handle without a prior press are ignored.
            if (!isDownMouse)
            {
                return;
            }

            FrameworkElement border = sender as FrameworkElement;
            Point point = e.GetPosition(border.Parent as FrameworkElement);
            double x = point.X;
            double y = point.Y;
            double offsetPositionX = x - downX;
            double offsetPositionY = y - downY;
            // Example: a press at y=40 with height 500, then a move to y=10, gives an offset of
            // -30 and a height of 470; a move to y=-500 gives -40, which is raised to 60.
            double height = downHeight + offsetPositionY;
            if(height < 60)
            {
                height = 60;
            }
            barrageWindow.Height = height;
        }

        private void Border_area_scrollHeight_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isDownMouse = false;
            FrameworkElement border = sender as FrameworkElement;
            border.ReleaseMouseCapture();  //释放鼠标捕获
        }
        #endregion

        #region  滚动轴左右（宽度）
        //滚动条横向
        private void Border_area_scrollWidth_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement border = sender as FrameworkElement;
            // Fills the same start fields as the height drag, so whichever handle was pressed last
            // sets the baseline.
            isDownMouse = true;
            Point point = e.GetPosition(border.Parent as FrameworkElement);   //没有获取全局的Position，而是获取父控件的Position
            downX = point.X;
            downY = point.Y;
            downWidth = barrageWindow.Width;
            downHeight = barrageWindow.Height;
            border.CaptureMouse();     //重新捕获出现这个事件出现位置的鼠标
        }

        private void Border_area_scrollWidth_MouseMove(object sender, MouseEventArgs e)
        {
            if (!isDownMouse)
            {
                return;
            }

            FrameworkElement border = sender as FrameworkElement;
            Point point = e.GetPosition(border.Parent as FrameworkElement);
            double x = point.X;
            double y = point.Y;
            double offsetPositionX = x - downX;
            double offsetPositionY = y - downY;
            // Example: a press at x=780 with width 800, then a move to x=200, gives 220; a move to
            // x=100 gives 120, which is raised to 200.
            double width = downWidth + offsetPositionX;
            if(width < 200)
            {
                width = 200;
            }
            barrageWindow.Width = width;
        }

        private void Border_area_scrollWidth_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isDownMouse = false;
            FrameworkElement border = sender as FrameworkElement;
            border.ReleaseMouseCapture();  //释放鼠标捕获
        }
        #endregion

        #region 大小设定菜单
        public void OpenResize()
        {
            barrageWindow.gridAreaResize.Visibility = Visibility.Visible;
            // Hidden keeps the barrage area's layout space while the resize panel covers the
            // window, unlike the Collapsed used to restore the panel.
            barrageWindow.borderBarrage.Visibility = Visibility.Hidden;
            barrageWindow.PauseBarrage();
        }

        public void CloseResize()
        {
            barrageWindow.gridAreaResize.Visibility = Visibility.Collapsed;
            barrageWindow.borderBarrage.Visibility = Visibility.Visible;
            // The barrage restarts before the bounds are read and saved.
            barrageWindow.RestartBarrage();
            // The casts truncate toward zero, so a Left of 120.7 is saved as 120 and -3.5 as -3.
            int left = (int)barrageWindow.Left;
            int top = (int)barrageWindow.Top;
            int height = (int)barrageWindow.Height;
            int width = (int)barrageWindow.Width;
            // Arguments go in the order left, top, width, height.
            barrageWindow.barrageAPI.UpdateAreaSetting(left, top,width, height);
        }
        #endregion
    }
}
