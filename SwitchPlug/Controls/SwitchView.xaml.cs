using LearnNote.Model;
using Nick.WPF.UIControls.Utils;
using SwitchPlug.Commom.Cache;
using SwitchPlug.Controls.Support;
using SwitchPlug.SystemWindows.Container;
using SwitchPlug.SystemWindows.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SwitchPlug.Controls
{
    /// <summary>
    /// The word carousel: shows one word of the data source at a time and switches on the timer,
    /// the mouse, the controller bar and the host's commands.
    /// </summary>
    public partial class SwitchView : UserControl
    {
        /// <summary>
        /// Holds the automatic switch while a card or the hidden mode has it paused.
        /// </summary>
        public bool keepPause = false;
        public bool mouseHovering = false;
        public NoteDataSource dataSource;
        public AppearnceSupport appearnceSupport;
        private AutoSwitchSupport autoSwitchSupport;
        private SwitchMouseSupport mouseSupport;
        private int index = 0;

        public SwitchView()
        {
            InitializeComponent();
            MouseEnter += (s, e) => SetHover(true);
            MouseLeave += (s, e) => SetHover(false);
        }

        /// <summary>
        /// Called once the config has arrived: applies it and loads the words.
        /// </summary>
        public void LoadData()
        {
            if (appearnceSupport == null)
            {
                appearnceSupport = new AppearnceSupport(this);
                appearnceSupport.UpdateAlignType();
                autoSwitchSupport = new AutoSwitchSupport(this);
                mouseSupport = new SwitchMouseSupport(this);
                ContainerWindow.GetInstance().GetResTipView().UpdateConfig();
            }
            RestartSwitch();
        }

        /// <summary>
        /// Loads the data source, its review options and its words' resources, then starts at the
        /// first word.
        /// </summary>
        public async void RestartSwitch()
        {
            var cache = DictCache.GetInstance();
            var controller = ControllerWindow.GetInstance(this);
            NoteDataSource source = await cache.dataSourceAPI.GetDataSource();
            if (source == null)
            {
                return;
            }
            source.listData = source.listData ?? new List<NoteItem>();
            source.listResItem = source.listResItem ?? new List<WordResItem>();
            source.listData.ForEach(p => p.BookId = source.source.SourceId);
            cache.ReviewOptions = await cache.configAPI.GetReviewOption(source.source.SourceId);
            if (source.listData.Count > 0)
            {
                var simple = source.listData.Select(p => new SimpleNoteItem { WordId = p.WordId, Word = p.Word }).ToList();
                var listRes = await cache.dataSourceAPI.GetResItems(source.source.SourceId, simple) ?? new List<WordResItem>();
                foreach (var res in listRes)
                {
                    var word = source.listData.FirstOrDefault(p => p.WordId == res.WordId);
                    if (word != null)
                    {
                        word.Translate = res.Translate;
                        word.Symbol = res.Symbol;
                        word.isLoadedRes = true;
                    }
                }
                source.listResItem.AddRange(listRes);
            }
            dataSource = source;
            cache.dataSource = source;
            controller.UpdateSource(source.source.SourceName);
            index = 0;
            ShowCurrent();
        }

        public NoteItem GetNoteItem()
        {
            if (dataSource == null || dataSource.listData.Count == 0)
            {
                return null;
            }
            return dataSource.listData[index];
        }

        public void MoveNext()
        {
            Move(1);
        }

        public void MoveLast()
        {
            Move(-1);
        }

        /// <summary>
        /// Shows the current word again, as a switch that stays.
        /// </summary>
        public void MoveSelf()
        {
            Move(0);
        }

        private void Move(int step)
        {
            if (dataSource == null || dataSource.listData.Count == 0)
            {
                return;
            }
            int count = dataSource.listData.Count;
            index = ((index + step) % count + count) % count;
            ShowCurrent();
        }

        /// <summary>
        /// The old word fades out on the second card while the new one fades in on the main card.
        /// </summary>
        private void ShowCurrent()
        {
            autoSwitchSupport?.ZeroTime();
            NoteItem item = GetNoteItem();
            int count = dataSource.listData.Count;
            ControllerWindow.GetInstance().UpdateProgress(count == 0 ? "0/0" : $"{index + 1}/{count}");
            if (viewMain.Item != null && item != null)
            {
                viewSecond.ShowItem(viewMain.Item);
                viewSecond.Visibility = Visibility.Visible;
                AnimationUtils.OpacityAnimation(viewSecond, 1, 0, TimeSpan.FromMilliseconds(300), () => viewSecond.Visibility = Visibility.Hidden);
            }
            viewMain.ShowItem(item);
            AnimationUtils.OpacityAnimation(viewMain, 0, 1, TimeSpan.FromMilliseconds(300));
            if (mouseHovering)
            {
                ShowTip();
            }
            if (item != null && DictCache.GetInstance().config.basic.autoPlay)
            {
                PlaySound();
            }
        }

        public async void PlaySound()
        {
            NoteItem item = GetNoteItem();
            if (item == null)
            {
                return;
            }
            await DictCache.GetInstance().interactiveAPI.PlayText(dataSource.source.SourceId, item.Word);
        }

        /// <summary>
        /// Marks the word as known; it leaves the carousel and the next word shows.
        /// </summary>
        public async void SetMaster()
        {
            NoteItem item = GetNoteItem();
            if (item == null)
            {
                return;
            }
            var result = await DictCache.GetInstance().interactiveAPI.SetWordMaster(item.WordId);
            dataSource.listData.Remove(item);
            if (index >= dataSource.listData.Count)
            {
                index = 0;
            }
            ShowCurrent();
            if (result != null && result.success)
            {
                ContainerWindow.GetInstance().Success($"{item.Word} - 已标记为熟词");
            }
        }

        /// <summary>
        /// A click switches to the next word when switchEvent is "click", and plays the word
        /// otherwise.
        /// </summary>
        public void MouseLeftClick()
        {
            if (DictCache.GetInstance().config.basic.switchEvent == "click")
            {
                MoveNext();
            }
            else
            {
                PlaySound();
            }
        }

        /// <summary>
        /// The host's tip command: shows the example sentences as a hover does, or hides them.
        /// </summary>
        public void TriggleMouseHover()
        {
            var tipView = ContainerWindow.GetInstance().GetResTipView();
            if (tipView.Visibility == Visibility.Visible)
            {
                tipView.HideView();
            }
            else
            {
                ShowTip();
            }
        }

        public void UpdateView(string key)
        {
            appearnceSupport.UpdateView(key);
        }

        private void SetHover(bool hover)
        {
            mouseHovering = hover;
            if (appearnceSupport == null)
            {
                return;
            }
            viewMain.UpdateFieldShow(hover);
            if (hover)
            {
                ShowTip();
            }
            else
            {
                ContainerWindow.GetInstance().GetResTipView().HideView();
            }
        }

        /// <summary>
        /// Shows the current word's example sentences under the view.
        /// </summary>
        private void ShowTip()
        {
            NoteItem item = GetNoteItem();
            if (item == null)
            {
                return;
            }
            WordResItem res = dataSource.listResItem.FirstOrDefault(p => p.WordId == item.WordId);
            Point point = mouseSupport.GetPointForScreen();
            var anchor = new AnchorPosition { X = point.X, Y = point.Y, Height = ActualHeight };
            ContainerWindow.GetInstance().InitScreen();
            ContainerWindow.GetInstance().GetResTipView().ShowView(res?.ListExamples ?? new List<ExampleSentence>(), anchor);
        }
    }
}
