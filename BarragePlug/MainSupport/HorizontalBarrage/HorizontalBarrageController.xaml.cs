/*
 * Horizontal scrolling barrage: rows are 50000-px-wide Canvas "pipes", each moved left forever by
 * its own paused-or-running storyboard. AddBarrage only enqueues items under a lock, so it can be
 * called from the data thread. A 200 ms DispatcherTimer does the rest on the UI thread. It
 * preloads translations for queued words, places up to two items per tick at the right edge of
 * pipes with room, and every 15th tick removes off-screen items and rewinds emptied pipes.
 * Animation time callbacks drive trigger checks as items cross configured screen positions.
 * InitBarrage reads ActualWidth/ActualHeight, so it needs a laid-out control, and IsInitOver
 * reports when it is done.
 */
using BarragePlug.Commom;
using BarragePlug.commom;
using BarragePlug.Entity;
using BarragePlug.Interfaces;
using BarragePlug.Model;
using BarragePlug.SystemWindows.Controller;
using LearnNote.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace BarragePlug.MainSupport.HorizontalBarrage
{
    /// <summary>
    /// 横向滚动栏目的弹幕控制器
    /// 滚动是通过Canvas的左右进行滚动，增加弹幕方式适合：从最下方添加(垂直方向)
    /// </summary>
    public partial class HorizontalBarrageController : UserControl,IBarrageController
    {
        /// <summary>
        /// 弹幕管道
        /// </summary>
        private double pipeWidth = 50000;
        /// <summary>
        /// 弹幕管道的高度
        /// </summary>
        private double pipeHeight;
        /// <summary>
        /// 滚动一屏宽度的动画速度
        /// </summary>
        private int moveSpeed = 10;
        /// <summary>
        /// 弹幕中间距离
        /// </summary>
        private int spaceHorizon = 50;
        /// <summary>
        /// 弹幕容器的宽度
        /// </summary>
        private double containerWidth;
        /// <summary>
        /// 准备放置到弹幕控件上的等待队列
        /// </summary>
        private List<NoteItem> listWaitQueue = new List<NoteItem>();
        /// <summary>
        /// Guards listWaitQueue, which AddBarrage and TransferPendingData may touch from other
        /// threads while the timer reads it on the UI thread.
        /// </summary>
        private object listWaitQueueLock = new object();
        /// <summary>
        /// 弹幕管道
        /// </summary>
        private Dictionary<string, BarragePipe> dictPipe = new Dictionary<string, BarragePipe>();
        /// <summary>
        /// 是否停止
        /// </summary>
        private bool isDestory;
        /// <summary>
        /// 主线程处理计时器
        /// </summary>
        private DispatcherTimer timerProcess;
        /// <summary>
        /// Counts timer ticks; at 200 ms per tick, every 15th tick (about 3 seconds) runs the
        /// cleanup.
        /// </summary>
        private int tickCount;
        /// <summary>
        /// 设定弹幕执行状态的频率开关，管道平均运行多少像素才判断一次
        /// </summary>
        private int frequency = 50;
        /// <summary>
        /// 记录时钟数
        /// </summary>
        private int timeClock;
        /// <summary>
        /// 初始化是否完全
        /// </summary>
        private bool isInitOver;
        /// <summary>
        /// 配置内容
        /// </summary>
        private BarrageConfig localConfig;

        public HorizontalBarrageController()
        {
            InitializeComponent();

            localConfig = DictCache.GetInstance().LocalConfig;
        }

        #region ========== 公共模块 ==========

        /// <summary>
        /// 初始弹幕的核心参数
        /// </summary>
        public void InitBarrage()
        {
            // Pipes must exist before the timer starts, because every tick enumerates dictPipe.
            InitBarragePipe();
            StartProcessThread();
        }

        /// <summary>
        /// 增加弹幕
        /// </summary>
        /// <param name="barrageData"></param>
        public void AddBarrage(NoteItem barrageData)
        {
            lock (listWaitQueueLock)
            {
                //加入弹幕弹幕只能排队
                listWaitQueue.Add(barrageData);
            }

        }

        /// <summary>
        /// 暂停并绘制所有的弹幕
        /// </summary>
        public void PauseAll()
        {
            // Every pipe is paused, including empty ones; ResumeAll later sorts out which pipes
            // should actually move.
            foreach (var v in dictPipe.Values)
            {
                v.AnimationController.Pause(v.PipeView);

                v.RunState = PipeRunState.Pause;
            }
            Console.WriteLine("暂停弹幕");
        }

        public void ResumeAll()
        {
            foreach (var v in dictPipe.Values)
            {
                // An empty pipe stays paused and is flagged Invalid, so PutdownBarrageView resumes
                // it when its first item arrives.
                if (v.BarrageCount == 0 && v.PipeView.Children.Count == 0)
                {
                    //没有弹幕的管道不工作
                    v.RunState = PipeRunState.Invalid;
                    continue;
                }
                v.AnimationController.Resume(v.PipeView);
                v.RunState = PipeRunState.Running;
            }
        }

        #endregion

        #region ========== 初始化 ==========
        /// <summary>
        /// 初始化弹幕管道
        /// </summary>
        private void InitBarragePipe()
        {
            // Tearing down earlier pipes first lets InitBarrage be called again without stacking
            // extra canvases in the container.
            DestoryBarragePipe();

            lock (listWaitQueueLock)
            {
                listWaitQueue.Clear();
            }
            dictPipe.Clear();

            //获取管道配置的核心信息
            pipeHeight = DictCache.GetInstance().LocalConfig.basic.verticalSpace;//控件的高度，管道高度按照控件高度计算
            spaceHorizon = DictCache.GetInstance().LocalConfig.basic.horizontalSpace;//留的间距数量
            moveSpeed = DictCache.GetInstance().LocalConfig.basic.moveSpeed;

            // A row count of 0 means fit to height, e.g. ActualHeight 300 and verticalSpace 40
            // give 7 pipes (truncated); a control shorter than one pipe still gets 1.
            var pipeCount = DictCache.GetInstance().LocalConfig.basic.barrageRowCount;
            if (pipeCount == 0)
            {
                pipeCount = (int)(this.ActualHeight / pipeHeight);
                if (pipeCount == 0)
                {
                    pipeCount = 1;
                }
            }
            
            // This is how many screen widths fit in one pipe, e.g. 50000 / 1000 = 50.
            var widthRatio = pipeWidth / this.ActualWidth;

            containerWidth = this.ActualWidth;
            for (int i = 0; i < pipeCount; i++)
            {
                var pipeCanvas = new Canvas();//一个弹幕管道就是一个Canvas，担负两个任务：存放子弹幕以及移动轨道
                pipeCanvas.Width = pipeWidth;
                pipeCanvas.Height = pipeHeight;

                var trans = new TranslateTransform();
                pipeCanvas.RenderTransform = trans;

                container.Children.Add(pipeCanvas);

                var storyboard = new Storyboard();
                var animation = new DoubleAnimation();
                animation.From = 0;
                animation.To = -pipeWidth;
                // The duration is moveSpeed seconds per screen width; even rows take 0.7 of that
                // and so scroll faster. For example, moveSpeed 10 on a 1000-px screen gives 350 s
                // for even rows and 500 s for odd rows over the full pipe.
                if (i % 2 == 0)
                {
                    animation.Duration = TimeSpan.FromSeconds(moveSpeed * 0.7 * widthRatio);
                }
                else
                {
                    animation.Duration = TimeSpan.FromSeconds(moveSpeed * widthRatio);//以速度值除以宽度作为时长
                }

                animation.RepeatBehavior = RepeatBehavior.Forever;
                // This handler fires as the animation clock advances, and it is the only place
                // that drives trigger checks.
                animation.CurrentTimeInvalidated += Animation_CurrentTimeInvalidated;

                var propertyChain = new DependencyProperty[] { Canvas.RenderTransformProperty, TranslateTransform.XProperty };
                storyboard.Children.Add(animation);
                Storyboard.SetTarget(animation, pipeCanvas);
                // The path resolves to the canvas's RenderTransform and then to its
                // TranslateTransform.X, so the whole pipe slides left from 0 to -pipeWidth.
                Storyboard.SetTargetProperty(animation, new PropertyPath("(0).(1)", propertyChain));//0：管道 1：x偏移

                var pipe = new BarragePipe();
                pipe.PipeView = pipeCanvas;
                pipe.TransX = 0;
                pipe.Trans = trans;
                pipe.RunState = PipeRunState.Invalid;
                pipe.AnimationController = storyboard;

                // The key only has to be distinct per pipe; Dictionary.Add throws if two
                // animations report the same hash code.
                dictPipe.Add(animation.GetHashCode().ToString(), pipe);

                //初始状态是暂停的
                storyboard.Begin(pipeCanvas, true);//开启动画工作，设置状态为OK
                // Begun controllable on pipeCanvas, so Pause, Resume and Stop must name pipeCanvas;
                // pipes stay paused until a word is placed.
                storyboard.Pause(pipeCanvas);//先停止
            }

            // The data thread polls this flag and only starts feeding items once the pipes exist.
            isInitOver = true;
        }

        /// <summary>
        /// 管道Canvas动画时间变化时触发的方法，管道检查触发器工作状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Animation_CurrentTimeInvalidated(object sender, EventArgs e)
        {
            // The wrap keeps the counter bounded while the modulo check keeps working; callbacks
            // from every pipe's animation all advance this one shared counter.
            timeClock++;
            if (timeClock > 1000000)
            {
                timeClock = 0;
            }

            if (timeClock % frequency == 0)
            {
                CheckInvokeTrigger();
            }
        }

        private void CheckInvokeTrigger()
        {
            // With no usable triggers, the check runs only every 1000th callback instead of every
            // 50th.
            if (localConfig.triggle == null || localConfig.triggle.triggles == null || localConfig.triggle.triggles.Count == 0 || !localConfig.triggle.enable)
            {
                frequency = 1000;
                return;
            }

            // Enabled triggers are tested from right to left, which matters because each hit
            // lowers the item's ExcuteTriggerX.
            var listTrigger = localConfig.triggle.triggles.Where(p => p.enable).OrderByDescending(p => p.position).ToList();
            if (listTrigger.Count == 0)
            {
                frequency = 1000;
                return;
            }
            frequency = 50;

            foreach (var v in dictPipe.Values)
            {
                if (v.RunState != PipeRunState.Running)
                {
                    continue;
                }
                // The pipe's X offset is zero or negative as it scrolls, so adding an item's
                // Canvas.Left gives its on-screen X.
                var pipeX = v.Trans.X;
                foreach (BarrageItem.BarrageItemView bt in v.PipeView.Children)
                {                    
                    var x = (double)bt.GetValue(Canvas.LeftProperty);

                    var itemX = pipeX + x;//子弹幕在主窗口位置上的X

                    foreach (var tPoint in listTrigger)
                    {
                        var tPosition = containerWidth * (tPoint.position / 100.0d);//触发器在容器中的位置
                        
                        // A trigger fires once the item has reached or passed its position,
                        // provided ExcuteTriggerX is still at or right of it. For example, with
                        // width 1000 and triggers at 80% and 30% (800 and 300), an item at 250
                        // fires 800 first and drops ExcuteTriggerX to 799. It then fires 300 in
                        // the same pass and drops to 299, so neither fires again.
                        if (bt.ExcuteTriggerX >= tPosition && itemX <= tPosition)
                        {
                            //只判断弹幕子在管道上首次位于位置范围内的时候判断触发内容，只触发一次，之后这个弹幕不再判断
                            bt.ExcuteTriggerX = tPosition - 1;//屏幕右侧的时候设置弹幕状态为完成
                            bt.ExcuteTrigger(tPoint.value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 销毁所有的弹幕管道
        /// </summary>
        private void DestoryBarragePipe()
        {
            // Each storyboard is stopped by the canvas it was begun on. The storyboard itself is
            // cleared and the canvases are removed, but dictPipe is left for callers to clear.
            foreach (var v in dictPipe.Keys)
            {
                var pipe = dictPipe[v];
                pipe.AnimationController.Stop(pipe.PipeView);
                pipe.AnimationController.Children.Clear();//清空动画
            }

            container.Children.Clear();
        }
        #endregion

        #region ========== 主线程处理 ==========
        private void StartProcessThread()
        {
            if (timerProcess != null)
            {
                return;
            }

            // DispatcherTimer raises Tick on the UI thread, so adding and removing child views
            // here runs where WPF requires it.
            timerProcess = new DispatcherTimer();
            timerProcess.Interval = TimeSpan.FromMilliseconds(200);
            timerProcess.Tick += TimerProcess_Tick;
            timerProcess.Start();
        }

        private async void TimerProcess_Tick(object sender, EventArgs e)
        {
            if (isDestory)
            {
                return;
            }
            try
            {//任何情况下不能有异常，防止主线程中断
                tickCount++;
                // Because this await yields, later ticks can run while a request is in flight;
                // placement and cleanup in those ticks go on regardless.
                await PreloadNoteResItem();
                PutdownBarrage(2);//放置弹幕动作，两个弹幕
                // Cleanup runs on every 15th tick, roughly every 3 seconds.
                if (tickCount % 15 == 0)
                {
                    ClearInvoidBarrage();
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 预先加载最新的单词列表
        /// </summary>
        /// <returns></returns>
        private async Task PreloadNoteResItem()
        {
            List<SimpleNoteItem> listSimple = null;
            string bookId = null;
            List<NoteItem> listTakeItem;
            lock (listWaitQueueLock)
            {
                if (listWaitQueue.Count == 0)
                {//没有数据
                    return;
                }

                var preNum = 20;
                // Preloading happens only when the first unloaded item is within the first six
                // queue entries, e.g. index 5 proceeds and 6 waits. When every item is already
                // loaded, FindIndex returns -1 and the empty take below returns.
                var index = listWaitQueue.FindIndex(p => p.isLoadedRes == false);//第一个没有加载过的index
                if (index > 5)
                {
                    return;
                }
                // At most 20 unloaded items are taken per request, in queue order.
                listTakeItem = listWaitQueue.Where(p => p.isLoadedRes == false).Take(preNum).ToList();
                if (listTakeItem.Count == 0)
                {
                    return;
                }

                // Marked loaded before the awaited call so the next tick does not request the same
                // words again; a failed request marks them unloaded again below.
                listTakeItem.ForEach(p => p.isLoadedRes = true);

                listSimple = listTakeItem.Select(p => new SimpleNoteItem() { WordId = p.WordId, Word = p.Word }).ToList();
                // bookId comes from the batch the data thread last stored in DictCache.
                bookId = DictCache.GetInstance().DataSource.source.SourceId;
            }
            
            var itemRes = await DictCache.GetInstance().BarrageAPI.GetResItems(bookId, listSimple);
            if (itemRes == null)
            {
                listTakeItem.ForEach(p => p.isLoadedRes = false);
                return;
            }

            //从管理器中找到对应的元素，赋值词语资料
            var wordsById = listTakeItem.ToLookup(p => p.WordId);
            foreach (var v in itemRes)
            {
                foreach (var wordItem in wordsById[v.WordId])
                {
                    wordItem.Translate = v.Translate;
                    wordItem.Symbol = v.Symbol;
                }
            }

            // The returned resources are also appended to the shared list on the current data
            // source.
            DictCache.GetInstance().DataSource.listResItem.AddRange(itemRes);
        }

        /// <summary>
        /// 更新管道的数据
        /// </summary>
        private void UpdateTransValue()
        {
            // This snapshots each pipe's offset and its newest child, which PutdownBarrageView
            // appends last. IsSuitablePutdown and the cleanup both read these snapshots instead of
            // live values.
            foreach (var v in dictPipe.Keys)
            {
                var p = dictPipe[v];
                p.TransX = p.Trans.X;
                p.BarrageCount = p.PipeView.Children.Count;
                if (p.BarrageCount > 0)
                {//计算管道里面的关键弹幕的位置
                    var lastBarrage = p.PipeView.Children[p.PipeView.Children.Count - 1] as BarrageItem.BarrageItemView;//获取管道中最后一条数据，目前设定为最后一条数据
                    p.LastBarrageLeft = (double)lastBarrage.GetValue(Canvas.LeftProperty);
                    // This width is valid because PutdownBarrageView forces a layout right after
                    // adding the view.
                    p.LastBarrageWidth = lastBarrage.ActualWidth;
                }
                else
                {
                    p.LastBarrageLeft = 0;
                    p.LastBarrageWidth = 0;
                }
            }
        }
        #endregion

        #region ========== 弹幕功能 ==========

        /// <summary>
        /// 放置弹幕
        /// </summary>
        private void PutdownBarrage(int maxCount = 1)
        {
            NoteItem noteItem = null;
            lock (listWaitQueueLock)
            {
                if (listWaitQueue.Count == 0)
                {
                    return;
                }
                // The head is only peeked here; it leaves the queue after a pipe with room is
                // found, so items keep waiting while every pipe is full.
                noteItem = listWaitQueue[0];
            }
            
            BarragePipe furthest = null;
            for (int i = 0; i < maxCount; i++)
            {
                // The snapshot is refreshed on each iteration, so the second placement sees the
                // item the first one just added.
                UpdateTransValue();//更新所有的管道的值
                furthest = null;
                foreach (var v in dictPipe.Keys)
                {//获取最顶端的管道,删除的时候一定不能遍历字典，否则会瞬间C#无异常中断
                    var p = dictPipe[v];

                    if (IsSuitablePutdown(p))
                    {
                        furthest = p;
                        break;
                    }
                }

                if (furthest == null)
                {//所有管道都已经塞满弹幕了,不予处理
                    return;
                }

                lock (listWaitQueueLock)
                {
                    // The first iteration uses the item peeked above, and later iterations re-read
                    // the head because the queue may have changed.
                    if (i != 0)
                    {//隔夜，情况可能变化了，重新检查
                        if (listWaitQueue.Count == 0)
                        {
                            break;
                        }
                        noteItem = listWaitQueue[0];
                    }
                    
                    listWaitQueue.RemoveAt(0);
                }

                PutdownBarrageView(furthest, noteItem);
            }
        }
        
        /// <summary>
        /// 是否适合放置弹幕
        /// </summary>
        /// <param name="pipe"></param>
        /// <returns></returns>
        private bool IsSuitablePutdown(BarragePipe pipe)
        {
            // This rejects a pipe nearly at the end of its run, e.g. containerWidth 1000 and
            // TransX -48900 leave 1100 px, which is less than 1150.
            if (pipe.TransX + pipeWidth < containerWidth + 150)
            {//如何管道的位置已经超屏幕150差不多的缓存之外了
                return false;
            }

            if (localConfig.basic.showNum > 0)
            {
                // showNum caps the total across all pipes, based on the last snapshot counts.
                if (dictPipe.Values.Sum(p => p.BarrageCount) >= localConfig.basic.showNum)
                {//超过了设定的最大容量
                    return false;
                }
            }

            if (pipe.BarrageCount == 0)
            {//如果管道里面没有弹幕，则直接返回
                return true;
            }

            //最后一条弹幕的左侧位置+宽度+间距小于屏幕则认为是可以在该管道放置弹幕
            if (pipe.LastBarrageLeft + pipe.TransX + pipe.LastBarrageWidth < containerWidth - spaceHorizon)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 放置弹幕到指定的管道上
        /// </summary>
        /// <param name="pipe"></param>
        /// <param name="noteItem"></param>
        private void PutdownBarrageView(BarragePipe pipe, NoteItem noteItem)
        {
            var barrageItemView = new BarrageItem.BarrageItemView();
            barrageItemView.BindModel(noteItem);

            // In pipe coordinates this places the item just past the screen's right edge, e.g.
            // width 1000 and TransX -2500 give left 3500, which is screen X 1000.
            var x = container.ActualWidth + Math.Abs(pipe.TransX);//计算出需要放置的位置

            var y = pipeHeight / 2;//放置在管道上中央

            barrageItemView.SetValue(Canvas.LeftProperty, x);
            barrageItemView.SetValue(Canvas.TopProperty, y);

            pipe.PipeView.Children.Add(barrageItemView);
            pipe.BarrageCount++;

            //调整位置
            barrageItemView.UpdateLayout();
            // UpdateLayout makes ActualHeight available so the item can be centred, e.g.
            // pipeHeight 40 and item height 24 give top 20 - 12 = 8.
            y -= barrageItemView.ActualHeight / 2;//放置在管道上中央
            barrageItemView.SetValue(Canvas.TopProperty, y);

            // Only Invalid (empty, idle) pipes are started here; a pipe paused by PauseAll stays
            // paused until ResumeAll.
            if (pipe.RunState == PipeRunState.Invalid)
            {//暂停的继续开工
                pipe.AnimationController.Resume(pipe.PipeView);
                pipe.RunState = PipeRunState.Running;
            }
            ControllerWindow.GetInstance().UpdateCount();
        }
        #endregion

        #region ========== 删除过时无用的弹幕 ==========
        /// <summary>
        /// 删除过时无用的弹幕
        /// </summary>
        private void ClearInvoidBarrage()
        {
            foreach (var v in dictPipe.Keys)
            {
                var pipe = dictPipe[v];
                List<BarrageItem.BarrageItemView> listRemove = new List<BarrageItem.BarrageItemView>();
                foreach (BarrageItem.BarrageItemView bt in pipe.PipeView.Children)
                {
                    var x = (double)bt.GetValue(Canvas.LeftProperty);

                    // This uses the TransX snapshot from the last UpdateTransValue, not the live
                    // transform.
                    var screenX = pipe.TransX + x;
                    var width = bt.ActualWidth;

                    // Items are removed once entirely left of the screen, or more than 1.5 screen
                    // widths to its right.
                    if (screenX + width < 0/*移除屏幕上的弹幕*/ || screenX > containerWidth * 1.5/*移除屏幕前方的弹幕*/)
                    { //这个是移除位置的问题，不会影响位置内容
                        bt.EndedBarrage();
                        listRemove.Add(bt);
                    }
                }

                for (int i = 0; i < listRemove.Count; i++)
                {
                    // Removal happens after the enumeration because changing Children inside the
                    // foreach above would break it.
                    pipe.PipeView.Children.Remove(listRemove[i]);
                }
                pipe.BarrageCount = pipe.PipeView.Children.Count;
                // An emptied pipe is rewound to offset 0, begun and immediately paused, and
                // flagged Invalid. The next placement then starts it from the beginning of its
                // run.
                if (pipe.PipeView.Children.Count == 0 && pipe.RunState != PipeRunState.Invalid)
                {//管道内没有弹幕了,从头开始，销毁控件，速度会快
                    pipe.AnimationController.Stop(pipe.PipeView);
                    pipe.TransX = 0;
                    pipe.Trans.X = 0;
                    pipe.AnimationController.Begin(pipe.PipeView, true);
                    pipe.AnimationController.Pause(pipe.PipeView);//立刻停止
                    pipe.RunState = PipeRunState.Invalid;
                }
            }
        }
        #endregion

        #region ========== IBarrageController  ==========
        /// <summary>
        /// 是否已经初始化OK
        /// </summary>
        /// <returns></returns>
        public bool IsInitOver()
        {
            return isInitOver;
        }

        public bool IsFreeStatus()
        {
            lock (listWaitQueueLock)
            {
                if (listWaitQueue.Count > 0)
                {//没有数据需要缓存，待展示队列计入空闲条件
                    return false;
                }
            }
            // The controller is idle only when nothing is queued and the last snapshot counts no
            // items in any pipe.
            return dictPipe.Values.Sum(p => p.BarrageCount) == 0;
        }

        /// <summary>
        /// 更新弹幕，展示内容变更
        /// </summary>
        public void UpdateBarrage(string type = "")
        {
            foreach (var v in dictPipe.Values)
            {
                foreach (BarrageItem.BarrageItemView bt in v.PipeView.Children)
                {
                    bt.UpdateView(type);
                }
            }
        }

        /// <summary>
        /// 更新弹幕Alpha参数
        /// </summary>
        public void UpdateBarrageAlpha(double alpha)
        {
            foreach (var v in dictPipe.Values)
            {
                foreach (BarrageItem.BarrageItemView bt in v.PipeView.Children)
                {
                    bt.Opacity = alpha;
                }
            }
        }

        /// <summary>
        /// 移除弹幕
        /// </summary>
        /// <param name="hashcode"></param>
        public void RemoveBarrage(int hashcode)
        {
            foreach (var v in dictPipe.Values)
            {
                // The scan goes from newest to oldest and returns after the first match, so at
                // most one item is removed.
                for (int i = v.PipeView.Children.Count - 1; i > -1; i--)
                {
                    var bt = v.PipeView.Children[i] as BarrageItem.BarrageItemView;
                    if (bt.GetHashCode() == hashcode)
                    {
                        bt.EndedBarrage();
                        v.PipeView.Children.Remove(bt);
                        v.BarrageCount--;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 转移待处理数据
        /// </summary>
        public List<NoteItem> TransferPendingData()
        {
            lock (listWaitQueueLock)
            {
                // Copying and clearing under the same lock means an item added concurrently is
                // either returned here or left in the queue, never lost or duplicated.
                var dataList = listWaitQueue.ToList();
                listWaitQueue.Clear();

                return dataList;
            }
        }

        /// <summary>
        /// 销毁资源
        /// </summary>
        public void Destory()
        {
            // Setting this flag first makes any tick that is still pending return immediately.
            isDestory = true;

            if (timerProcess != null)
            {
                timerProcess.Stop();
                timerProcess.Tick -= TimerProcess_Tick;
                timerProcess = null;
            }

            DestoryBarragePipe();

            lock (listWaitQueueLock)
            {
                listWaitQueue.Clear();
            }
            dictPipe.Clear();
        }

        public List<BarrageItem.BarrageItemView> FindBarrage(string keyword)
        {
            List<BarrageItem.BarrageItemView> listResult = new List<BarrageItem.BarrageItemView>();
            foreach (var v in dictPipe.Values)
            {
                for (int i = 0; i < v.PipeView.Children.Count; i++)
                {
                    var bt = v.PipeView.Children[i] as BarrageItem.BarrageItemView;
                    // Only the word is lowercased, so a keyword containing uppercase letters never
                    // matches.
                    if (bt.DataModel.Word.ToLower().StartsWith(keyword))
                    {
                        listResult.Add(bt);
                    }
                }
            }

            return listResult;
        }
        #endregion
    }
}
