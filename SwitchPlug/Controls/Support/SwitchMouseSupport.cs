/*
 * Turns mouse input on a SwitchView into actions. Ctrl with a left click calls SetMaster. Plain
 * left clicks are grouped into single or multiple clicks with a short timer. A right-button drag
 * over a screen menu picks a review option. A right-button press and release without moving opens
 * a resource card. The right-button handlers share the press coordinates and the mouseRightDown
 * flag and must run in order: press, then any moves, then release. Review results are turned into
 * a next-review-time message shown on the ContainerWindow.
 */
using LearnNote.Commom.System;
using LearnNote.Model;
using Newtonsoft.Json;
using SwitchPlug.SystemWindows.Container;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SwitchPlug.Controls.Support
{
    public class SwitchMouseSupport
    {
        SwitchView switchView;
        //右键
        bool mouseRightDown = false;
        /// <summary>
        /// pressX and pressY are in the view's own coordinates and are used to measure how far the
        /// mouse moved; pressMouseX and pressMouseY hold the screen cursor position at the press,
        /// converted with ScreenHelper.CalcRealSize.
        /// </summary>
        double pressX; //按下时的坐标
        double pressY;
        double pressMouseX; // 按下时的鼠标坐标
        double pressMouseY ;

        //左键
        double pressLeftX { get; set; } = 0;
        double pressLeftY { get; set; } = 0;
        /// <summary>
        /// Left-button releases counted inside the current 200 ms window; reset to 0 when the
        /// window closes or a release turns out to be a drag.
        /// </summary>
        int clickCount { get; set; } = 0;
        /// <summary>
        /// Non-null only while a click window is open. That is how a release can tell whether a
        /// window is already running.
        /// </summary>
        System.Windows.Threading.DispatcherTimer timer = null;

        public SwitchMouseSupport(SwitchView _view)
        {
            switchView = _view;
            switchView.MouseRightButtonDown += SwitchView_MouseRightButtonDown;
            switchView.MouseRightButtonUp += SwitchView_MouseRightButtonUp;
            switchView.MouseMove += SwitchView_MouseMove;
            switchView.MouseLeftButtonDown += SwitchView_MouseLeftButtonDown;
            switchView.MouseLeftButtonUp += SwitchView_MouseLeftButtonUp;
            switchView.PreviewMouseLeftButtonDown += SwitchView_PreviewMouseLeftButtonDown;

        }

        private void SwitchView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                // Marking the event handled stops the normal MouseLeftButtonDown handler from
                // running, so a Ctrl click is neither recorded as a press nor counted as a click.
                e.Handled = true;
                switchView.SetMaster();
            }
        }

        private void SwitchView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var point = e.GetPosition(switchView);
            pressLeftX = point.X;
            pressLeftY = point.Y;

        }

        /// <summary>
        /// 左键单击和双击事件
        /// </summary>
        private void SwitchView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var point = e.GetPosition(switchView);
            var dx = point.X - pressLeftX;
            var dy = point.Y - pressLeftY;
            // The distance is |dx| + |dy|. A release more than 10 units from the press counts as a
            // drag, not a click, and clears any clicks already counted. For example, moving 8
            // right and 4 down gives 12, so it is not a click.
            if (Math.Abs(dx) + Math.Abs(dy) > 10)
            {
                clickCount = 0;
                return;
            }
            clickCount++;

            // Only the first click in a window starts the timer; later clicks inside the 200 ms
            // only raise clickCount.
            if (timer != null)
            {
                return;
            }
            timer = new System.Windows.Threading.DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(200);
            timer.Tick += Timer_Click_Tick;
            timer.Start();
        }

        private void Timer_Click_Tick(object sender, EventArgs e)
        {
            timer.Stop();
            timer = null;
            // The count is copied and cleared before acting, so clicks arriving during the action
            // start a fresh window. One click means a normal click, two or more run the default
            // review, and 0 (after a drag reset) does nothing.
            var realClickCount = clickCount;
            clickCount = 0;
            if (realClickCount == 1)
            {
                switchView.MouseLeftClick();
            }
            else if (realClickCount > 1)
            {
                DefaultReview();
            }
        }

        /// <summary>
        /// 标记过程
        /// 实 现右键点击显示复习菜单
        /// </summary>
        private void SwitchView_MouseMove(object sender, MouseEventArgs e)
        {
            if (mouseRightDown)
            {
                StartDragReview(e);
            } 
        }

        private void StartDragReview(MouseEventArgs e)
        {
            //相对于按下点的位置，也就是移动的大小
            var point = e.GetPosition(switchView);
            var dx = point.X - pressX;
            var dy = point.Y - pressY;
            //相对于开始的点的相对位置
            ContainerWindow window = ContainerWindow.GetInstance();
            // The line starts at the screen position of the press, made relative to the
            // ContainerWindow, and ends offset by the distance moved inside the view. For example,
            // a press at screen (500, 300) with the window at (100, 0), moved by (40, -10), draws
            // from (400, 300) to (440, 290).
            var lineStartX = pressMouseX - window.Left;
            var lineStartY = pressMouseY - window.Top;
            var pStart = new Point(lineStartX, lineStartY);
            var pEnd = new Point(lineStartX + dx, lineStartY + dy);
            window.ScreenMenu.UpdatePointLine(pStart, pEnd);
        }

        private void EndDragReview(MouseButtonEventArgs e)
        {
            // The hit key is read before the menu is hidden. An empty result means the drag ended
            // outside every option, and nothing runs.
            var hitMenuKey = ContainerWindow.GetInstance().ScreenMenu.GetHitMenuKey();
            ContainerWindow.GetInstance().ScreenMenu.HideScreenMenu();
            if (!string.IsNullOrEmpty(hitMenuKey))
            {
                ExcuteMenuKey(hitMenuKey);
            }
        }

        private void SwitchView_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            //缓存按下时的位置<坐标>
            var point = e.GetPosition(switchView);

            var mousePoint = WindowsAPI.GetMousePoint();
            pressMouseX = ScreenHelper.CalcRealSize(mousePoint.X);
            pressMouseY = ScreenHelper.CalcRealSize(mousePoint.Y);
            var basePoint = GetPointForScreen();
            // The menu is anchored 50 units below the view's bottom edge, measured from its
            // top-left corner on screen.
            basePoint.Y += switchView.ActualHeight + 50;
            //显示菜单
           ContainerWindow.GetInstance().InitScreen();
            ContainerWindow.GetInstance().ScreenMenu.ShowScreenMenu(basePoint, Commom.Cache.DictCache.GetInstance().ReviewOptions);
            pressX = point.X;
            pressY = point.Y;
            Console.WriteLine("按下位置x=" + point.X.ToString()+ "--按下位置=" + point.Y.ToString());
            mouseRightDown = true;
            // Capturing the mouse keeps move and up events coming to this view when the pointer
            // leaves it during a drag, so the release is always seen here.
            switchView.CaptureMouse();
        }

        private void SwitchView_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            var point = e.GetPosition(switchView);
            var dx = point.X - pressX;
            var dy = point.Y - pressY;
            Console.WriteLine("鼠标放开x=" + point.X.ToString() + "--y=" + point.Y.ToString() + "---dw=" + pressX.ToString() + "---dy=" + pressY.ToString());
            mouseRightDown = false;
            // Movement over 5 (|dx| + |dy|) counts as a drag onto the menu. Anything less is
            // treated as a plain right click, which hides the menu without picking an option.
            var isDrag = (Math.Abs(dx) + Math.Abs(dy)) > 5;
            switchView.ReleaseMouseCapture();
            if (!isDrag)
            {
                ContainerWindow.GetInstance().ScreenMenu.HideScreenMenu();
                RightClick(e);
            }
            else
            {
                EndDragReview(e);
            }
        }

        /// <summary>
        /// 右击
        /// </summary>
        private void RightClick(MouseButtonEventArgs e)
        {
            ShowResCard();
        }


        //显示删除面板
        private async void ShowResCard()
        {
            var point = GetPointForScreen();
            var baseHeight = point.Y;
            point.Y += switchView.ActualHeight;
            // Pausing stops AutoSwitchSupport from switching items while the card is open. The
            // pause is lifted once the awaited call returns.
            switchView.keepPause = true;
            ContainerWindow.GetInstance().GetResTipView().HideView();

            // The card is placed just below the view, and baseHeight passes the view's top edge.
            var viewResult = await Commom.Cache.DictCache.GetInstance().interactiveAPI.ShowResCard(switchView.GetNoteItem(), (int)point.X, (int)point.Y, (int)baseHeight);

            switchView.keepPause = false;
            // When the card reports the item was removed, the view moves on so the removed item is
            // no longer shown.
            if (viewResult.remove)
            {
                switchView.MoveNext();
            }
        }



        /// <summary>
        /// 执行屏幕菜单
        /// </summary>
        public async void ExcuteMenuKey(string key)
        {
            Console.WriteLine("执行屏幕菜单",key);
            var result = await Commom.Cache.DictCache.GetInstance().interactiveAPI.ReviewItem(switchView.dataSource.source.SourceId, switchView.GetNoteItem().WordId, switchView.dataSource.source.ReviewAlgorithmName,key);
            // The view advances after the awaited review call whatever the result is. The message
            // is shown only when the call succeeded and returned a time.
            switchView.MoveNext();
            //復習結果
            if (result.success && !string.IsNullOrEmpty(result.data))
            {
                ContainerWindow.GetInstance().Success(FormatNextReviewTime(result.data));
            }
        }

        public async void DefaultReview()
        {
            var reviewOptions = Commom.Cache.DictCache.GetInstance().ReviewOptions;
            // With no review options there is nothing to default to, so the view does not move
            // either.
            if (reviewOptions == null || reviewOptions.Count == 0)
            {
                return;
            }
            // A multi-click review uses the first configured option.
            var reviewOption = reviewOptions[0];
            var result = await Commom.Cache.DictCache.GetInstance().interactiveAPI.ReviewItem(switchView.dataSource.source.SourceId, switchView.GetNoteItem().WordId, switchView.dataSource.source.ReviewAlgorithmName, reviewOption.key);
            switchView.MoveNext();
            //復習結果
            if (result.success && !string.IsNullOrEmpty(result.data))
            {
                ContainerWindow.GetInstance().Success(FormatNextReviewTime(result.data));
            }
        }

        private string FormatNextReviewTime(string nextReviewTime)
        {
            // Text that does not match exactly "yyyy-MM-dd HH:mm:ss" is shown unchanged after the
            // prefix.
            if (!DateTime.TryParseExact(nextReviewTime, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime nextDate))
            {
                return "下次复习 - " + nextReviewTime;
            }
            var showTime = nextDate.ToString("MM-dd HH:mm");
            var now = DateTime.Now;
            var diff = nextDate - now;
            string showRelative;
            // Whole days are shown from one day up, then whole hours, then minutes. For example,
            // 1.5 days gives 1 day and 3.2 hours gives 3 hours. Anything under a minute, including
            // a time already past, shows as 1 minute because of Math.Max.
            if (diff.TotalDays >= 1)
            {
                showRelative = $"{(int)diff.TotalDays}天之后";
            }
            else if (diff.TotalHours >= 1)
            {
                showRelative = $"{(int)diff.TotalHours}小时之后";
            }
            else
            {
                showRelative = $"{(int)Math.Max(1, diff.TotalMinutes)}分钟之后";
            }
            return "下次复习 - " + showTime + "(" + showRelative + ")";
        }

        //计算自身相对于屏幕的位置
        public Point GetPointForScreen()
        {
            Window window = Window.GetWindow(switchView);
            // The view's top-left corner is converted to window coordinates, then the window's
            // Left and Top are added to give a screen position.
            Point point = switchView.TranslatePoint(new Point(0, 0),window);
            point.X += window.Left;
            point.Y += window.Top;

            return point;
        }
    }
}
