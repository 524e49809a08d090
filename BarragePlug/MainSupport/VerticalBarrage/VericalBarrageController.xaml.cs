/*
 * Runs a vertical scrolling stream of word cards. Notes queued by AddBarrage wait in a locked
 * list. A 200 ms dispatcher timer fetches their translations and then places at most one card per
 * tick on a canvas. One long, forever-repeating storyboard drives that canvas's TranslateTransform
 * upward, so each card is placed in canvas coordinates offset by the current translation, just
 * below the visible bottom. Every 15 ticks, cards that have scrolled out of range are removed;
 * when none remain, the storyboard is rewound to 0 and paused (runState 2), and the next placed
 * card resumes it (runState 1). InitBarrage computes the pipe's size and duration from
 * ActualHeight at the moment it runs.
 */
using BarragePlug.BarrageItem;
using BarragePlug.commom;
using BarragePlug.Interfaces;
using BarragePlug.Model;
using BarragePlug.SystemWindows.Controller;
using LearnNote.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace BarragePlug.MainSupport.VerticalBarrage
{
    /// <summary>
    /// 竖版弹幕控制器
    /// </summary>
    public partial class VericalBarrageController : UserControl, IBarrageController
    {
        /// <summary>
        /// Animates the container's RenderTransform Y from 0 to -pipeHeight. It is begun
        /// controllable on container, so every Pause, Resume and Stop call must name container.
        /// </summary>
        private Storyboard animationController;
        /// <summary>
        /// 弹幕间距垂直
        /// </summary>
        private double vericalSpace = 50;
        /// <summary>
        /// Visible height captured in InitBarragePipe; IsSuitablePutdown and ClearInvoidBarrage use
        /// it as the on-screen range.
        /// </summary>
        private double containerHeight;
        private bool isInitOver;
        /// <summary>
        /// First-in, first-out queue of notes waiting to be shown; every access in this class takes
        /// listWaitQueueLock.
        /// </summary>
        private List<NoteItem> listWaitQueue = new List<NoteItem>();
        private object listWaitQueueLock = new object();
        /// <summary>
        /// 已添加的弹幕数量
        /// </summary>
        private int barrageCount;
        /// <summary>
        /// curTransY and the two lastBarrage fields are a snapshot that UpdateTransValue refreshes
        /// before each placement decision.
        /// </summary>
        private double curTransY;
        private double lastBarrageTop;
        private double lastBarrageHeight;
        private bool isDestory;
        /// <summary>
        /// A DispatcherTimer raises Tick on the UI thread, so the tick may touch container and
        /// trans directly.
        /// </summary>
        private DispatcherTimer timerProcess;
        /// <summary>
        /// With a 200 ms interval, 15 ticks is 3 seconds.
        /// </summary>
        private int tickCount;                      //用于控制清除无效弹幕的间隔周期
        /// <summary>
        /// Seconds the pipe takes to scroll one container height; InitBarragePipe replaces the
        /// default with the configured value.
        /// </summary>
        private int moveSpeed = 10;
        BarrageConfig localConfig;
        /// <summary>
        /// 运行状态
        /// 1.表示正在滚动状态
        /// 2.表示空闲状态
        /// </summary>
        private int runState;
        /// <summary>
        /// Total upward travel of the pipe in pixels. For example, a 1000 px view with moveSpeed 10
        /// gives rate 50 and a 500 s duration, so the pipe moves 100 px/s.
        /// </summary>
        private double pipeHeight = 50000;
        /// <summary>
        /// 竖版弹幕构造器
        /// </summary>
        public VericalBarrageController()
        {
            InitializeComponent();
            // The configuration object is kept by reference, so showNum and barrageRowCount are
            // read as they are at each placement.
            localConfig = DictCache.GetInstance().LocalConfig;
        }
        /// <summary>
        /// 初始化弹幕
        /// </summary> 
        public void InitBarrage()
        {
            // The pipe is rebuilt, which clears shown cards and the queue, before the timer
            // starts; an existing timer is reused.
            InitBarragePipe();
            /**启动定时器*/
            StartProcessThread();
        }

        /// <summary>
        /// 启动线程
        /// </summary>
        private void StartProcessThread()
        {
            // Prevents a second timer and a duplicate Tick handler when InitBarrage is called
            // again.
            if(timerProcess!=null)
            {
                return;
            }
            timerProcess = new DispatcherTimer();
            timerProcess.Interval = TimeSpan.FromMilliseconds(200);
            timerProcess.Tick += TimerProcess_Tick;
            timerProcess.Start();
        }
        /// <summary>
        /// 周期性执行的逻辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void TimerProcess_Tick(object sender, EventArgs e)
        {
            // Destory sets this flag, so a tick already queued on the dispatcher does nothing.
            if(isDestory)
            {
                return;
            }
            // Exceptions from preload, placement or cleanup are swallowed here, because one
            // escaping an async void handler would be rethrown on the dispatcher.
            try
            {
                // Placement runs only after the preload request completes. Meanwhile further ticks
                // can run, and the isLoadedRes marks keep them from requesting the same words
                // again.
                tickCount++;
                /**预加载单词API*/
                await PreloadNoteResItem();
                /**处理播放列表中的弹幕*/
                PutdownBarrage(1);
                /**每3秒处理一次定时任务*/
                if(tickCount%15==0)
                {
                    /**清除无效的弹幕*/
                    ClearInvoidBarrage();
                }
            }
            catch(Exception)
            {

            }
        }
        /// <summary>
        /// 清除无效的弹幕
        /// </summary>
        private void ClearInvoidBarrage()
        {
            // Items are collected first and removed afterwards, since removing from Children while
            // enumerating it would break the enumeration.
            List<BarrageItemView> listWillRemove = new List<BarrageItemView>();
            //显示区域的高度范围
            foreach (BarrageItemView item in this.container.Children)
            {
                // Canvas top plus the translation gives the on-screen top. For example, top 1200
                // with trans.Y -1500 is -300; with a 250 px card the bottom is at -50, so the card
                // is removed.
                double top = (double)item.GetValue(Canvas.TopProperty);
                double topTrans = this.trans.Y + top;
                double bottom = item.ActualHeight;
                if(topTrans+bottom < 0 || topTrans > containerHeight*1.5)
                {
                    listWillRemove.Add(item);
                }
            }
            for(int i=0;i<listWillRemove.Count;i++)
            {
                this.container.Children.Remove(listWillRemove[i]);
            }
            // Resynchronizes the counter with the real child count after removals and any
            // RemoveBarrage calls.
            barrageCount = container.Children.Count;
            /**检测动画播放*/          
            if(container.Children.Count == 0 && runState!=2)
            {
                if (animationController != null)
                {
                    // Stop clears the animated value so the local value of 0 shows. Restarting and
                    // pausing at 0 lets new cards begin from an unscrolled pipe.
                    animationController.Stop(container);
                    trans.Y = 0;
                    curTransY = 0;
                    // Begun controllable on container, so the later Pause and Resume calls must
                    // name container.
                    animationController.Begin(container, true);
                    animationController.Pause(container);
                }
                // The idle state stops PutdownBarrageView and ResumeAll from resuming twice.
                runState = 2;           //已空闲状态为准
            }
        }
      
        /// <summary>
        /// 更新容器的高度/Y偏移量等
        /// </summary>
        private void UpdateTransValue()
        {
            // Reads the current animated offset, which is 0 or negative while the pipe scrolls
            // upward.
            curTransY = trans.Y;
            barrageCount = container.Children.Count;
            if (barrageCount > 0)
            {
                // The last child is the most recently placed card, because PutdownBarrageView
                // appends; the spacing check measures against it.
                BarrageItemView lastBarrage = this.container.Children[this.container.Children.Count - 1] as BarrageItemView;
                lastBarrageTop = (double)lastBarrage.GetValue(Canvas.TopProperty);
                lastBarrageHeight = lastBarrage.ActualHeight;
            }
            else
            {
                lastBarrageTop = 0;
                lastBarrageHeight = 0;
            }
        }
        /// <summary>
        /// 当没有在滚动的弹幕时才触发该操作
        /// </summary>
        private void PutdownBarrage(int maxCount = 1)
        {
            //要处理的列表;
            NoteItem noteItem = null;
            // The head is only peeked here, so an empty queue skips the layout snapshot entirely.
            lock (listWaitQueueLock)
            {
                if (listWaitQueue.Count == 0)
                {
                    return;
                }
                noteItem = listWaitQueue[0];
            }
            UpdateTransValue();
            /**控制上弹1-2个*/
            for (int i = 0; i < maxCount; i++)
            {
                // barrageCount rises with each placement in this loop, while lastBarrageTop and
                // lastBarrageHeight keep the snapshot taken before it.
                if(IsSuitablePutdown()==false)
                {
                    break;
                }
                // The lock is released between iterations, so later iterations read the head
                // again.
                lock (listWaitQueueLock)
                {
                    /**多数循环，需要重新获取*/
                    if (i != 0)
                    {
                        if (listWaitQueue.Count == 0)
                        {
                            break;
                        }
                        noteItem = listWaitQueue[0];
                    }

                    // Removal happens only after the slot check passes, so an unsuitable tick
                    // leaves the note at the head for a later tick.
                    listWaitQueue.RemoveAt(0);
                }
                PutdownBarrageView(noteItem);
            } 
        }
        /// <summary>
        /// 是否合适上弹
        /// </summary>
        /// <returns></returns>
        private bool IsSuitablePutdown()
        {
            /**1.检测Trans*/
            if (curTransY + pipeHeight < containerHeight+10)
            {
                // The pipe is nearly used up. With pipeHeight 50000, containerHeight 1000 and
                // curTransY -49000, 1000 < 1010, so nothing is placed until the offset returns
                // toward 0.
                return false;
            }
            // A showNum of 0 or less means no limit on cards on screen.
            if (localConfig.basic.showNum > 0 && this.barrageCount >= localConfig.basic.showNum)
            {
                return false;
            }
            if (barrageCount == 0)
            {
                return true;
            }
            /**2.检测弹幕间距*/
            if (lastBarrageTop + curTransY + lastBarrageHeight < containerHeight - vericalSpace + 30)
            {
                // The last card's on-screen bottom must be above containerHeight - vericalSpace +
                // 30. With 1000 and 50, it must be above 980, while new cards enter at 1000.
                return true;
            }
            return false;
        }
        /// <summary>
        /// 上弹
        /// </summary>
        private void PutdownBarrageView(NoteItem noteItem)
        {
            BarrageItemView itemView = new BarrageItemView();
            itemView.BindModel(noteItem);
            
            // trans.Y is 0 or negative, so adding its absolute value to the height puts the card
            // at the bottom edge of the view whatever distance the pipe has scrolled.
            double cardTop = (this.ActualHeight + Math.Abs(trans.Y));
            double cardLeft = 10;
            // With more than one row and more than 100 px of width beyond 350, the left edge is
            // RandomInt(0, width - 350); an 800 px width gives a bound of 450.
            if (localConfig.basic.barrageRowCount != 1 && this.ActualWidth - 350 > 100)
            {
                cardLeft = LearnNote.Commom.Data.RandomUtils.RandomInt(0, (int)this.ActualWidth - 350);
            }
            itemView.SetValue(Canvas.LeftProperty, cardLeft);
            itemView.SetValue(Canvas.TopProperty, cardTop);

            this.container.Children.Add(itemView);
            // Keeps the counter current so the next showNum check counts this card before cleanup
            // resyncs it.
            this.barrageCount = this.barrageCount + 1;

            // Forces layout so the new card's ActualHeight is available to the spacing check on
            // the next tick.
            itemView.UpdateLayout();
            // A paused, empty pipe starts moving again once it holds a card.
            if (runState == 2)
            {
                if (animationController != null)
                {
                    animationController.Resume(container);
                }
                runState = 1;
            }
            /**刷新查词页面的单词数量*/
            ControllerWindow.GetInstance().UpdateCount();
        }
        /// <summary>
        /// 初始化动画管道
        /// </summary>
        private void InitBarragePipe()
        {
            // Stops any previous storyboard and clears cards so a repeated init starts empty.
            DestoryBarragePipe();
            lock(listWaitQueueLock)
            {
                listWaitQueue.Clear();
            }
            this.vericalSpace = DictCache.GetInstance().LocalConfig.basic.verticalSpace;
            this.moveSpeed = DictCache.GetInstance().LocalConfig.basic.moveSpeed;
            // Scales the duration so the speed equals one view height per moveSpeed seconds over
            // the full pipe length.
            double rate = pipeHeight / this.ActualHeight;
            containerHeight = this.ActualHeight;
            // 向上移动
            animationController = new Storyboard();
            DoubleAnimation animationY = new DoubleAnimation();
            animationY.From = 0;
            animationY.To = -pipeHeight;
            animationY.Duration = TimeSpan.FromSeconds(this.moveSpeed * rate);
            animationY.RepeatBehavior = RepeatBehavior.Forever;
            Storyboard.SetTarget(animationY, this.container);
            // The path resolves to the container's RenderTransform, cast to TranslateTransform,
            // property Y, which is the same object the code reads as trans.
            Storyboard.SetTargetProperty(animationY,
                new PropertyPath("(0).(1)", UIElement.RenderTransformProperty, TranslateTransform.YProperty));
            this.animationController.Children.Add(animationY);
            // The pipe starts paused at 0 and only scrolls once the first card is placed.
            runState = 2;
            this.animationController.Begin(this.container, true);
            this.animationController.Pause(this.container);
            /**初始化完成*/
            this.isInitOver = true;
        }
        /// <summary>
        /// 销毁动画管道
        /// </summary>
        private void DestoryBarragePipe()
        {
            if (this.animationController != null)
            {
                this.animationController.Stop(this.container);
                this.animationController.Children.Clear();
            }
            // The view objects are dropped from the canvas; notes still queued are handled by the
            // callers.
            this.container.Children.Clear();
        }

        /// <summary>
        ///  添加弹幕 处于等待状态
        /// </summary>
        /// <param name="barrageData">弹幕数据</param>
        public void AddBarrage(NoteItem barrageData)
        {
            // Only queues the note; the timer fetches its translation and places it later.
            lock (listWaitQueueLock)
            {
                listWaitQueue.Add(barrageData);
            }
        }

        /// <summary>
        /// 是否处于空闲状态
        /// </summary>
        /// <returns>true 空闲 false 忙碌</returns>
        public bool IsFreeStatus()
        {
            // The control counts as free only when nothing is queued and the card counter is 0.
            // The counter is resynchronized only by cleanup and UpdateTransValue.
            lock (listWaitQueueLock)
            {
                if (listWaitQueue.Count > 0)
                {
                    return false;
                }
            }
            return barrageCount == 0;
        }

        /// <summary>
        /// 是否完成初始化
        /// </summary>
        /// <returns>true 完成 false 未完成</returns>
        public bool IsInitOver()
        {
            // Set at the end of InitBarragePipe and never cleared in this class.
            return this.isInitOver;
        }

        /// <summary>
        /// 暂停指定容器内所有动画
        /// </summary>
        public void PauseAll()
        {
            // Pauses the shared pipe, which stops every card at once since they all move with the
            // container.
            if (this.animationController != null)
            {
                this.animationController.Pause(this.container);
            }
        }

        /// <summary>
        /// 恢复指定容器内所有动画
        /// </summary>
        public void ResumeAll()
        {
            // With nothing on screen, the pipe stays paused in the idle state instead of scrolling
            // empty.
            if (barrageCount == 0 && container.Children.Count==0)
            {
                runState = 2;
                return;
            }
            if (this.animationController != null)
            {
                this.animationController.Resume(this.container);
            }
            this.runState = 1;
        }

        /// <summary>
        /// 移除指定弹幕
        /// </summary>
        /// <param name="hashcode">弹幕序号 hashcode</param>
        public void RemoveBarrage(int hashcode)
        {
            // Matches by the view's GetHashCode, so the caller passes a value taken from a view it
            // holds, for example one returned by FindBarrage. Only the first match from the end is
            // removed.
            for (int i=container.Children.Count-1;i>-1;i--)
            {
                BarrageItemView target = container.Children[i] as BarrageItemView;
                if (target.GetHashCode() == hashcode)
                {
                    this.container.Children.Remove(target);
                    // Decremented directly here; the next cleanup resyncs it with Children.
                    barrageCount--;
                    break;
                }
            }
        }

        /// <summary>
        /// 更新弹幕
        /// </summary>
        /// <param name="type">弹幕组类型</param>
        public void UpdateBarrage(string type = "")
        {
            // Each card re-renders itself for the given group type; an empty string is passed
            // through unchanged.
            foreach (BarrageItemView child in this.container.Children)
            {
                child.UpdateView(type);
            }
        }

        /// <summary>
        /// 设置弹幕透明度
        /// </summary>
        /// <param name="alpha">透明度</param>
        public void UpdateBarrageAlpha(double alpha)
        {
            // Sets opacity only on current cards; cards placed later keep their own default.
            foreach (BarrageItemView child in this.container.Children)
            {
                child.Opacity = alpha;
            }
        }

        /// <summary>
        /// 查找弹幕元素
        /// </summary>
        /// <param name="keyword">搜索关键字</param>
        /// <returns>匹配的控件列表</returns>
        public List<BarrageItemView> FindBarrage(string keyword)
        {
            List<BarrageItemView> listResult = new List<BarrageItemView>();
            for (int i = 0; i < this.container.Children.Count; i++)
            {
                BarrageItemView itemView = this.container.Children[i] as BarrageItemView;
                // Only the word is lowercased, so the keyword is compared as passed.
                if (itemView.DataModel.Word.ToLower().StartsWith(keyword))
                {
                    listResult.Add(itemView);
                }
            }
            return listResult;
        }

        /// <summary>
        /// 预加载单词翻译,词源等信息
        /// </summary>
        private async Task PreloadNoteResItem()
        {
            List<SimpleNoteItem> listSimple = null;
            string bookId = null;
            /**根据数据库服务器返回的单词处理*/
            List<NoteItem> listTakeItem;
            /**1.不要一次加载太多,可能过期了*/
            lock (listWaitQueueLock)
            {
                // With nothing queued, no request is made.
                if (this.listWaitQueue.Count == 0)
                {
                    return;
                }
                // If more than 5 loaded words are already queued ahead of the first unloaded one,
                // skip this tick. Translations are then not fetched too far ahead and do not go
                // stale.
                int firstUnloadedIndex = this.listWaitQueue.FindIndex(p => p.isLoadedRes == false);
                // For example, if items 0 to 6 are loaded and the first unloaded is at index 7,
                // this tick is skipped. When all are loaded, FindIndex gives -1 and the empty
                // check below returns.
                if (firstUnloadedIndex > 5)
                {
                    return;
                }
                // At most 20 unloaded words are sent in one request, in queue order.
                listTakeItem = this.listWaitQueue.Where(p => p.isLoadedRes == false).Take(20).ToList();
                if (listTakeItem.Count == 0)
                {
                    return;
                }
                //准备要读取的单词
                listTakeItem.ForEach(p => p.isLoadedRes = true);
                // Only the id and word are sent, copied while still holding the lock.
                listSimple = listTakeItem.Select(p => new SimpleNoteItem()
                {
                    WordId = p.WordId,
                    Word = p.Word
                }).ToList();

                // The book id is read inside the lock so it is paired with the words taken in the
                // same step.
                bookId = DictCache.GetInstance().DataSource.source.SourceId;
            }

            // The request runs outside the lock, so AddBarrage and other ticks are not blocked
            // while it is pending.
            List<WordResItem> itemRes = await DictCache.GetInstance().BarrageAPI.GetResItems(bookId, listSimple);
            // A failed request answers null; the words are marked unloaded so a later tick asks again.
            if (itemRes == null)
            {
                listTakeItem.ForEach(p => p.isLoadedRes = false);
                return;
            }

            // A lookup, so words queued twice with the same WordId all get the translation.
            ILookup<string, NoteItem> wordsById = listTakeItem.ToLookup(p => p.WordId);
            /**更新翻译*/
            foreach(var item in itemRes)
            {
                // A WordId in the response with no queued note yields an empty group and updates
                // nothing.
                foreach (NoteItem mapItem in wordsById[item.WordId])
                {
                    mapItem.Translate = item.Translate;
                    mapItem.Symbol = item.Symbol;
                }
            }
            /**更新数据*/
            DictCache.GetInstance().DataSource.listResItem.AddRange(itemRes);

        }
        /// <summary>
        /// 返回等待队列用于关闭时.持久化
        /// </summary>
        /// <returns></returns>
        public List<NoteItem> TransferPendingData()
        {
            // Copying and clearing under one lock ensures that a note added concurrently is
            // neither lost nor returned twice.
            lock (listWaitQueueLock)
            {
                List<NoteItem> listResult = this.listWaitQueue.ToList();
                this.listWaitQueue.Clear();
                return listResult;
            }
        }
        /// <summary>
        /// 销毁竖版弹幕控制器
        /// </summary>
        public void Destory()
        {
            // Set first so any tick still queued exits before touching the cleared state.
            this.isDestory = true;
            if(this.timerProcess!=null)
            {
                this.timerProcess.Stop();
                // Unhooking the handler releases the timer's reference to this control.
                this.timerProcess.Tick -= TimerProcess_Tick;
                this.timerProcess = null;
            }
            lock (listWaitQueueLock)
            {
                this.listWaitQueue.Clear();
            }
            if (this.animationController != null)
            {
                // Stopping on container removes the animated value from the transform before the
                // cards are cleared.
                this.animationController.Stop(this.container);
                this.animationController.Children.Clear();
            }
            this.container.Children.Clear();
        }
    }
}
