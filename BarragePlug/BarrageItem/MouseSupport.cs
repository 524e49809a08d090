/*
 * Turns mouse input on one barrage item into actions: dragging it, a review menu, hover tips and
 * configured click events. A left or right press starts either a drag-move on the parent Canvas or
 * a review drag, according to the leftDrag/rightDrag config. The review drag shows a screen menu
 * and a line to the pointer. The press point, the isLeftDown/isRightDown flags and mouse capture
 * are set when the press starts, read by MouseMove and cleared on release. A short release counts
 * as a click, and a 200 ms timer groups left clicks into a single or double click. Hover pauses
 * and dims the other barrages and shows example sentences until the pointer leaves.
 */
using BarragePlug.api.responses;
using BarragePlug.commom;
using BarragePlug.SystemWindows.Container;
using BarragePlug.SystemWindows.Container.Views.TipView;
using BarragePlug.SystemWindows.Toast;
using LearnNote.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using LearnNote.Commom.System;
using BarragePlug.SystemWindows.Controller;

namespace BarragePlug.BarrageItem
{
    public class MouseSupport
    {
        private BarrageItemView barrage;
        /// <summary>
        /// Pointer position at press, in the coordinates of the item's parent Canvas; every drag
        /// delta is measured from it.
        /// </summary>
        private double pressX = 0;
        private double pressY = 0;
        /// <summary>
        /// Screen mouse position recorded by StartDragReview through WindowsAPI and
        /// ScreenHelper.CalcRealSize; it is the start of the review line.
        /// </summary>
        private double pressMouseX = 0;  // 初始化窗口坐标的值  
        private double pressMouseY = 0;  // 初始化窗口坐标的值  
        /// <summary>
        /// Canvas.Left/Top of the item at press; a drag-move adds the pointer delta to these.
        /// </summary>
        private double pressLeft = 0;
        private double pressTop = 0;
        private double lastDiffY = 0;
        /// <summary>
        /// True while a drag-move is active; StartDragMove sets it for whichever button started the
        /// drag.
        /// </summary>
        private bool isLeftDown = false;
        /// <summary>
        /// True while a review drag is active; MouseMove then redraws the line from the press point
        /// to the pointer.
        /// </summary>
        private bool isRightDown = false;
        private bool downDragMove = false;
        /// <summary>
        /// Set while ShowResCard's card is open, so hover enter and leave do not change pause or
        /// opacity.
        /// </summary>
        private bool isKeepPause = false;
        /// <summary>
        /// Clicks counted in the current 200 ms window; Timer_Click_Tick reads it and resets it to
        /// 0.
        /// </summary>
        private int clickCount = 0;
        /// <summary>
        /// Non-null only while a click window is open; a further click in that window only raises
        /// clickCount.
        /// </summary>
        private DispatcherTimer timer;
        public MouseSupport(BarrageItemView _barrage)
        {
            barrage = _barrage;
            barrage.MouseLeftButtonDown += Barrage_MouseLeftButtonDown;
            barrage.MouseLeftButtonUp += Barrage_MouseLeftButtonUp;
            barrage.MouseUp += Barrage_MouseUp;
            barrage.MouseMove += Barrage_MouseMove;
            // Preview handlers run before the bubbling ones, so a middle release or a Ctrl+left
            // press is consumed here before any drag or click logic.
            barrage.PreviewMouseUp += Barrage_PreviewMouseUp;
            barrage.PreviewMouseLeftButtonDown += Barrage_PreviewMouseLeftButtonDown;

            barrage.MouseEnter += Barrage_MouseEnter;
            barrage.MouseLeave += Barrage_MouseLeave;

            barrage.MouseWheel += Barrage_MouseWheel;

            barrage.MouseRightButtonDown += Barrage_MouseRightButtonDown;
            barrage.MouseRightButtonUp += Barrage_MouseRightButtonUp;
        }

        /// <summary>
        /// A Manhattan distance above 5 from the press ends a drag: moving 3 right and 3 down (6)
        /// ends it, while 2 and 2 (4) is a plain right click that dispatches rightClick.
        /// </summary>
        private void Barrage_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            Point p = e.GetPosition(barrage.Parent as Canvas);
            double moveX = p.X - pressX;
            double moveY = p.Y - pressY;
            if (Math.Abs(moveX) + Math.Abs(moveY) > 5)
            {
                // 移动并没有结束，松开了鼠标右键，有一定的移动，判定为结束
                string clickEvent = DictCache.GetInstance().LocalConfig.mouseInteractive.rightDrag;
                if (clickEvent == "move")
                {
                    // In move mode StartDragMove set isLeftDown, so clearing it stops MouseMove
                    // from repositioning the item.
                    isLeftDown = false;
                    barrage.ReleaseMouseCapture();
                }
                else if (clickEvent == "review") {
                    EndDragReview(e);
                }
                
            }
            else  // 单纯就是右击
            {
                // 截取事件
                isLeftDown = false;
                isRightDown = false;
                barrage.ReleaseMouseCapture();
                // Any open review menu is closed before the click event is dispatched.
                ContainerWindow.GetInstance().ScreenMenu.HideScreenMenu();

                // 通知原生插件 弹右键菜单
                DispatchEvent(DictCache.GetInstance().LocalConfig.mouseInteractive.rightClick);
            }
        }

        private void Barrage_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            string clickEvent = DictCache.GetInstance().LocalConfig.mouseInteractive.rightDrag;
            // The hover tip is hidden first so it does not stay over the drag or review menu.
            ContainerWindow.GetInstance().GetResTipView().HideView();
            if (clickEvent == "move")
            {
                StartDragMove(e);
            }
            else if (clickEvent == "review")
            {
                StartDragReview(e);
            }
        }

        private void Barrage_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // A middle-button release marks the word as mastered; Handled stops further routing of
            // this release.
            if (e.ChangedButton == MouseButton.Middle)
            {
                e.Handled = true;
                SetMaster();
            }
        }

        private void Barrage_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Ctrl+左键点击事件 收录单词
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                // Handling the tunneling event keeps the bubbling MouseLeftButtonDown handler from
                // running, so a Ctrl+click starts no drag and is not counted as a click.
                e.Handled = true;
                SetMaster();
            }
        }

        private void Barrage_MouseUp(object sender, MouseButtonEventArgs e)
        {
            
        }

        private void Barrage_MouseWheel(object sender, MouseWheelEventArgs e)
        {

            ResTipView tipView = ContainerWindow.GetInstance().GetResTipView();
            // The wheel only scrolls the tip list while that list is shown.
            if (tipView.Visibility != Visibility.Visible) return;
            // A positive delta steps back and a negative one steps forward; a zero delta does
            // nothing.
            if (e.Delta > 0)
            {
                tipView.MoveLastItem();
            }
            else if (e.Delta < 0)
            {
                tipView.MoveNextItem();
            }
        }

        /// <summary>
        /// 获取点击屏幕的坐标
        /// </summary>
        /// <returns></returns>
        public Point GetPointForScreen()
        {
            // The item's top-left inside its window, plus the window's Left/Top, gives its
            // position on screen in the window's units.
            Window win = Window.GetWindow(barrage);
            Point p = barrage.TranslatePoint(new Point(0, 0), win);
            p.X += win.Left;
            p.Y += win.Top;
            return p;
        }

        public void Barrage_MouseEnter(object sender, MouseEventArgs e)
        {
            // While a result card is open, hovering must not change pause or opacity.
            if (isKeepPause) return;
            DictCache.GetInstance().BarrageWindow.PauseBarrage();
            DictCache.GetInstance().BarrageWindow.UpdateBarrageAlpha(0.1d); // 悬浮的时候降低弹幕透明度，leave的时候恢复
            barrage.Opacity = 1; // 防止悬浮在弹幕列表上层后loss mouse leave

            // true marks the hover state for the view's content update; MouseLeave passes false.
            barrage.viewSupport.UpdateContent(true);


            // 搞个临时悬浮显示，离开就自动关闭
            Point p = GetPointForScreen();
            // The anchor is the item's screen top-left plus its height, so the tip can be placed
            // relative to the item.
            AnchorPosition pos = new AnchorPosition();
            pos.X = p.X;
            pos.Y = p.Y;
            pos.Height = barrage.ActualHeight;

            
            List<ExampleSentence> listRes = GetTipResItems();
            // InitScreen runs before the view is shown, the same order used before showing the
            // review menu.
            ContainerWindow.GetInstance().InitScreen();
            ContainerWindow.GetInstance().GetResTipView().ShowView(listRes, pos);
            
        }

        private List<ExampleSentence> GetTipResItems()
        {
            // Examples come from the first resource entry whose WordId matches this item; with no
            // match an empty list is returned instead of null.
            WordResItem resItem = DictCache.GetInstance().DataSource.listResItem.Where(p => p.WordId == barrage.DataModel.WordId).FirstOrDefault();
            if (resItem == null) return new List<ExampleSentence>();
            return resItem.ListExamples;
        }

        public void Barrage_MouseLeave(object sender, MouseEventArgs e)
        {
            // The tip is hidden even when isKeepPause makes the handler return early.
            ContainerWindow.GetInstance().GetResTipView().HideView();
            if (isKeepPause) return;
            ControllerWindow controller = ControllerWindow.GetInstance();
            // Barrages resume only if the controller is not in its own paused state, so leaving an
            // item does not undo a pause set there.
            if (!controller.IsControllPause())
            {
                DictCache.GetInstance().BarrageWindow.ResumeBarrage();
            }
            barrage.viewSupport.UpdateContent(false);
            // Configured opacity is a percentage: 80 restores alpha 0.8 after hover dimmed it to
            // 0.1.
            double alpha = DictCache.GetInstance().LocalConfig.basic.opacity / 100d;
            DictCache.GetInstance().BarrageWindow.UpdateBarrageAlpha(alpha); // 悬浮的时候降低弹幕透明度，leave的时候恢复

        }
        private void Barrage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // leftDrag decides what a left press does; with any other value the press records
            // nothing here.
            string clickEvent = DictCache.GetInstance().LocalConfig.mouseInteractive.leftDrag;
            if (clickEvent == "move")
            {
                StartDragMove(e);
            }
            else if (clickEvent == "review")
            {
                StartDragReview(e);
            }
        }

        private void StartDragMove(MouseButtonEventArgs e)
        {
            // Handled stops the press from bubbling further, and capture keeps MouseMove and
            // button-up coming here even after the pointer leaves the item.
            e.Handled = true;
            Point p = e.GetPosition(barrage.Parent as Canvas);
            pressX = p.X;
            pressY = p.Y;

            // 获取当前弹幕所处的canvas 位置
            pressLeft = (double)barrage.GetValue(Canvas.LeftProperty);
            pressTop = (double)barrage.GetValue(Canvas.TopProperty);

            isLeftDown = true;
            barrage.CaptureMouse();
        }

        private void StartDragReview(MouseButtonEventArgs e)
        {
            Point p = e.GetPosition(barrage.Parent as Canvas);
            pressX = p.X;
            pressY = p.Y;

            // 获取当前弹幕所处的canvas 位置
            pressLeft = (double)barrage.GetValue(Canvas.LeftProperty);
            pressTop = (double)barrage.GetValue(Canvas.TopProperty);

            // The screen mouse position is kept separately because the review line is drawn in
            // ContainerWindow coordinates, not in the barrage canvas.
            POINT mousePoint = WindowsAPI.GetMousePoint();
            pressMouseX = ScreenHelper.CalcRealSize(mousePoint.X);  // 记录最初的窗口位置  
            pressMouseY = ScreenHelper.CalcRealSize(mousePoint.Y);  // 记录最初的窗口位置  

            /**
             * 1. 通知ContainerWindow 显示环绕菜单，同时提供数据，
             * 2. ContainerWindow 显示菜单、绘制连线、绘制按钮
             */
            Point menuPosition = GetPointForScreen();
            // The menu sits 50 units below the item's bottom edge.
            menuPosition.Y += barrage.ActualHeight + 50;
            ContainerWindow.GetInstance().InitScreen();
            ContainerWindow.GetInstance().ScreenMenu.ShowScreenMenu(menuPosition, DictCache.GetInstance().ReviewOptions);

            // Unlike StartDragMove, this method does not set Handled.
            isRightDown = true;
            barrage.CaptureMouse();
        }

        private void EndDragReview(MouseButtonEventArgs e)
        {
            // The hit key is read before the menu is hidden; an empty or null key means nothing is
            // reviewed.
            string key = ContainerWindow.GetInstance().ScreenMenu.GetHitMenuKey();
            ContainerWindow.GetInstance().ScreenMenu.HideScreenMenu();
            isRightDown = false;
            barrage.ReleaseMouseCapture();
            if (!string.IsNullOrEmpty(key))
            {
                ExcuteMenuKey(key);
            }
        }

        private void Barrage_MouseMove(object sender, MouseEventArgs e)
        {
            // Both flags are checked separately, and each is set by a different Start method.
            if (isLeftDown)
            {
                BarrageLeftDownMove(e);
            }
            if (isRightDown)
            {
                BarrageRightDownMove(e);
            }
        }

        /// <summary>
        /// 移动弹幕
        /// </summary>
        /// <param name="e"></param>
        private void BarrageLeftDownMove(MouseEventArgs e)
        {
            Point p = e.GetPosition(barrage.Parent as Canvas);

            // 获取偏移量
            double moveX = p.X - pressX;
            double moveY = p.Y - pressY;
            // The new position is the press position plus the pointer delta: pressLeft 100, pressX
            // 50 and the pointer at 80 give left 130.
            double left = pressLeft + moveX;
            double top = pressTop + moveY;

            int barrageType = DictCache.GetInstance().LocalConfig.basic.barrageType;
            // Type 1 clamps both axes to the barrage window, type 2 clamps only the vertical axis,
            // and any other type moves freely.
            if (barrageType == 1)
            {
                // 假如当前有位移 需要把位移考虑进去 控制在弹幕窗口范围内
                double transY = 0;
                // The parent canvas may be shifted by a TranslateTransform, so vertical limits are
                // tested on top+transY. With transY -200 and top 150 the sum is -50, so top
                // becomes 200 and the item rests at the window's top edge.
                FrameworkElement parent = barrage.Parent as FrameworkElement;
                if (parent != null)
                {
                    TranslateTransform translate = parent.RenderTransform as TranslateTransform;
                    if (translate != null)
                    {
                        transY = translate.Y;
                    }
                }
                if (top + transY < 0)
                {
                    top = -transY;
                }
                if (top + transY + barrage.ActualHeight > DictCache.GetInstance().BarrageWindow.Height)
                {
                    top = DictCache.GetInstance().BarrageWindow.Height - barrage.ActualHeight - transY;
                }
                if (left < 0)
                {
                    left = 0;
                }
                // The horizontal clamp ignores any translate X.
                if (left + barrage.ActualWidth > DictCache.GetInstance().BarrageWindow.Width)
                {
                    left = DictCache.GetInstance().BarrageWindow.Width - barrage.ActualWidth;
                }
            }
            else if (barrageType == 2)
            {
                // Type 2 ignores the parent transform and lets left pass either side of the
                // window.
                if (top < 0)
                {
                    top = 0;
                }
                if (top + barrage.ActualHeight > DictCache.GetInstance().BarrageWindow.Height)
                {
                    top = DictCache.GetInstance().BarrageWindow.Height - barrage.ActualHeight;
                }
            }

            barrage.SetValue(Canvas.LeftProperty, left);
            barrage.SetValue(Canvas.TopProperty, top);
        }

        private void BarrageRightDownMove(MouseEventArgs e)
        {
            Point p = e.GetPosition(barrage.Parent as Canvas);
            double moveX = p.X - pressX;
            double moveY = p.Y - pressY;

            ContainerWindow win = ContainerWindow.GetInstance();
            // The line starts at the press screen position relative to ContainerWindow and ends at
            // that point plus the canvas-space delta. With press (500,300), the window at (100,0)
            // and a move of (40,-10), the line runs from (400,300) to (440,290).
            double lineStartX = pressMouseX - win.Left;
            double lineStartY = pressMouseY - win.Top;
            Point lineStart = new Point(lineStartX, lineStartY);
            Point lineEnd = new Point(lineStartX + moveX, lineStartY + moveY);
            ContainerWindow.GetInstance().ScreenMenu.UpdatePointLine(lineStart, lineEnd);
        }

        private void Barrage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Point p = e.GetPosition(barrage.Parent as Canvas);
            double moveX = p.X - pressX;
            double moveY = p.Y - pressY;
            // Left release uses a larger threshold (10) than right release (5).
            if (Math.Abs(moveX) + Math.Abs(moveY) > 10)
            {
                // 移动并没有结束，松开了鼠标，有一定的移动，判定为结束
                string clickEvent = DictCache.GetInstance().LocalConfig.mouseInteractive.leftDrag;
                if (clickEvent == "move")
                {
                    isLeftDown = false;
                    barrage.ReleaseMouseCapture();
                    ContainerWindow.GetInstance().ScreenMenu.HideScreenMenu();
                }
                else if (clickEvent == "review")
                {
                    EndDragReview(e);
                }
            }
            else
            {
                isLeftDown = false;
                isRightDown = false;
                barrage.ReleaseMouseCapture();
                ContainerWindow.GetInstance().ScreenMenu.HideScreenMenu();
                // 计算距离 如果距离在4以內 判定为单击
                int diffX = Math.Abs((int)(p.X - pressX));
                int diffY = Math.Abs((int)(p.Y - pressY));
                if (diffX + diffY < 4)
                {
                    clickCount++;
                    // A second click within 200 ms only raises the count; the running timer
                    // decides between single and double click.
                    if (timer != null) return;
                    timer = new DispatcherTimer();
                    timer.Interval = TimeSpan.FromMilliseconds(200);
                    timer.Tick += Timer_Click_Tick;
                    timer.Start();
                }
            }
        }

        /// <summary>
        /// 执行菜单项的执行
        /// </summary>
        /// <param name="key"></param>
        private async void ExcuteMenuKey(string key)
        {
            NoteDataSource dataSource = DictCache.GetInstance().DataSource;
            // The review sends the data source's algorithm name and the chosen menu key.
            ApiResult result = await DictCache.GetInstance().InteractiveAPI.ReviewItem(barrage.DataModel.BookId, barrage.DataModel.WordId, dataSource.source.ReviewAlgorithmName, key);
            // The item is removed whether or not the call succeeded.
            barrage.animationSupport.Remove();
            // data holds the next review time, and the toast is shown only when it is present.
            if (result.success && !String.IsNullOrEmpty(result.data))
            {
                ToastWindow.GetInstance().Success(FormatNextReviewTime(result.data));
            }
        }

        /// <summary>
        /// 会同时触发doubleClick事件
        /// </summary>
        /// <returns></returns>
        public async Task PlaySound()
        {
            await DictCache.GetInstance().InteractiveAPI.PlayText(barrage.DataModel.BookId, barrage.DataModel.Word);
        }

        public async Task PlayWordWithTrans()
        {
            // The word and translation are joined by '|' into one text, such as
            // "word|translation"; without a translation only the word is played.
            string translate = barrage.DataModel.Translate;
            string playText = barrage.DataModel.Word;
            if (!String.IsNullOrEmpty(translate)) {
                playText = playText + "|" + translate;
            }
            await DictCache.GetInstance().InteractiveAPI.PlayText(barrage.DataModel.BookId, playText);
        }

        public async void SetMaster()
        {
            ApiResult result = await DictCache.GetInstance().InteractiveAPI.SetWordMaster(barrage.DataModel.WordId);
            // The item is removed whatever the result; the toast appears only on success.
            barrage.animationSupport.Remove();
            if (result.success)
            {
                ToastWindow.GetInstance().Success($"{barrage.DataModel.Word} - 已标记为熟词");
            }
        }

        /// <summary>
        /// 执行默认的复习选项，先执行第一个
        /// </summary>
        public async void DefaultReview() {
            List<ReviewOption> options = DictCache.GetInstance().ReviewOptions;
            // A null or empty option list does nothing; otherwise the first option's key is used.
            if (options == null || options.Count == 0) return;
            ReviewOption option = options[0];
            NoteDataSource dataSource = DictCache.GetInstance().DataSource;
            ApiResult result = await DictCache.GetInstance().InteractiveAPI.ReviewItem(barrage.DataModel.BookId, barrage.DataModel.WordId, dataSource.source.ReviewAlgorithmName, option.key);
            barrage.animationSupport.Remove();
            if (result.success && !String.IsNullOrEmpty(result.data))
            {
                ToastWindow.GetInstance().Success(FormatNextReviewTime(result.data));
            }
        }

        private string FormatNextReviewTime(string nextReviewTime)
        {
            // yyyy-MM-dd HH:mm:ss
            DateTime reviewTime;
            // The parse uses this exact invariant-culture format; any other text is shown raw
            // after the prefix.
            bool parsed = DateTime.TryParseExact(
                nextReviewTime, 
                "yyyy-MM-dd HH:mm:ss", 
                CultureInfo.InvariantCulture,
                DateTimeStyles.None,
                out reviewTime
            );

            if (!parsed)
            {
                return $"下次复习 - {nextReviewTime}";
            }
            string timeStr = reviewTime.ToString("MM-dd HH:mm");
            DateTime now = DateTime.Now;
            TimeSpan diff = reviewTime - now;
            string remaining;
            // The largest whole unit is used, truncated: 26.5 hours is TotalDays 1.1, shown as 1
            // day; 90 minutes is 1 hour; 30 seconds or a time already past shows the minimum of 1
            // minute.
            if (diff.TotalDays >= 1)
            {
                remaining = $"{(int)diff.TotalDays}天之后";
            }
            else if (diff.TotalHours >= 1)
            {
                remaining = $"{(int)diff.TotalHours}小时之后";
            }
            else
            {
                remaining = $"{(int)Math.Max(1, diff.TotalMinutes)}分钟之后";
            }

            return $"下次复习 - {timeStr}({remaining})";
        }
        

        /// <summary>
        /// 执行配置单里的click事件
        /// </summary>
        /// <param name="eventName"></param>
        public void DispatchEvent(string eventName)
        {
            // Unknown or null names do nothing; the task from PlaySound is not awaited.
            if (eventName == "playSound")
            {
                PlaySound();
            }
            else if (eventName == "master")
            {
                SetMaster();
            }
            else if (eventName == "defaultReview")
            {
                DefaultReview();
            }
            else if (eventName == "showResCard") {
                ShowResCard();
            }
        }

        private async void ShowResCard()
        {
            // 获取弹幕的屏幕坐标
            Point p = GetPointForScreen();
            p.Y += barrage.ActualHeight;

            // 保持弹幕显示
            isKeepPause = true;
            DictCache.GetInstance().BarrageWindow.GetBarrageController().UpdateBarrageAlpha(0);
            barrage.Opacity = 1;

            // 把其他弹幕与所有提示卡片隐藏
            ContainerWindow.GetInstance().GetResTipView().HideView();

            // 展示卡片
            await ContainerWindow.GetInstance().ScreenMenu.ShowContextMenu(p, barrage.DataModel);

            // 恢复弹幕显示的
            isKeepPause = false;
            // After the awaited card call completes, the flag is cleared and the leave handler
            // restores pause and opacity. That handler ignores its sender and args, so nulls are
            // passed.
            this.Barrage_MouseLeave(null, null);
        }

        /// <summary>
        /// 定时器 处理点击和双击问题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Timer_Click_Tick(object sender, EventArgs e)
        {
            // The timer is stopped and nulled so the next click opens a new window, and the count
            // is copied and reset before dispatching.
            timer.Stop();
            timer = null;
            int clickCount = this.clickCount;
            this.clickCount = 0;
            // One click dispatches leftClick and two or more dispatch leftDoubleClick, each after
            // its animation starts.
            if (clickCount == 1)
            {
                // 通知嵌入模块弹菜单
                barrage.animationSupport.PlayClickAnimation();
                DispatchEvent(DictCache.GetInstance().LocalConfig.mouseInteractive.leftClick);
            }
            else if (clickCount > 1)
            {
                barrage.animationSupport.PlayDoubleClickAnimation();

                // 通知嵌入模块弹菜单
                DispatchEvent(DictCache.GetInstance().LocalConfig.mouseInteractive.leftDoubleClick);
            }
        }
    }
}
