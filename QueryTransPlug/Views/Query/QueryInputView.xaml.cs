/*
 * Shows a search box with a list of word suggestions. Typing starts a 300 ms debounced lookup
 * through WordHelper, and the results appear as SuggestItem rows in stackList, or the empty view
 * appears if there are none. The fields listOption and selectItem carry the current results and
 * the highlighted row between rendering, arrow-key moves and entry. Clicking a row raises
 * OnEntryQuery with that row's model. Reinit clears the box, loads suggestions for the empty
 * keyword and refocuses the input, which is refocused again after each window drag.
 */
using LearnNote.Commom.Controls;
using LearnNote.Commom.Event;
using QueryTransPlug.Commom.Word;
using QueryTransPlug.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace QueryTransPlug.Views.Query
{
    /// <summary>
    /// QueryInputView.xaml 的交互逻辑
    /// </summary>
    public partial class QueryInputView : UserControl
    {
        /// <summary>
        /// Cancelling the previous source stops its pending delay, so only a keystroke followed by
        /// 300 ms of quiet triggers a lookup.
        /// </summary>
        CancellationTokenSource _debounceTokenSource;

        /// <summary>
        /// Results of the last lookup allowed to render; index i here matches child i of stackList.
        /// </summary>
        private List<SuggestOption> listOption = new List<SuggestOption>();

        /// <summary>
        /// Bumped by every lookup, so only the newest lookup's result is shown.
        /// </summary>
        private int fetchVersion;

        /// <summary>
        /// Highlighted row, a child of stackList, moved to row 0 on each render.
        /// </summary>
        private SuggestItem selectItem;

        /// <summary>
        /// Raised with the model of a clicked row, or of the highlighted row from EntryOption.
        /// </summary>
        public event Action<SuggestOption> OnEntryQuery;

        public QueryInputView()
        {
            InitializeComponent();
        }

        private void iconClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Example: typing "a" then "ab" 100 ms apart cancels the first delay; only "ab" is
        /// fetched, 300 ms after the second keystroke.
        /// </summary>
        private void inputName_OnTextChange(string keyword)
        {
            _debounceTokenSource?.Cancel();
            _debounceTokenSource = new CancellationTokenSource();
            var token = _debounceTokenSource.Token;
            // The continuation runs on the captured UI synchronization context so FetchSuggestions
            // can touch controls; it runs even for a cancelled delay, hence the IsCanceled check.
            Task.Delay(300, token).ContinueWith(t =>
            {
                if (t.IsCanceled) return;
                FetchSuggestions(keyword);
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Async void: an exception from the lookup is not observed by any caller. A lookup that
        /// ends after a newer one has started shows nothing.
        /// </summary>
        private async void FetchSuggestions(string keyword)
        {
            // Example: "a" takes version 1 and "ab" takes 2; if "a" returns last, 1 != 2 and the
            // view is left alone.
            int version = ++fetchVersion;
            var result = await WordHelper.GetWordSuggestListAsync(keyword);
            if (version != fetchVersion)
            {
                return;
            }
            this.listOption = result;
            if (this.listOption.Count == 0)
            {
                stackList.Visibility = Visibility.Collapsed;
                emptyView.Visibility = Visibility.Visible;
                return;
            }
            emptyView.Visibility = Visibility.Collapsed;
            stackList.Visibility = Visibility.Visible;
            // The loop below casts children 0..Count-1 to SuggestItem, so this call must leave at
            // least Count such children in stackList.
            stackList.SetChildrenElemEx<SuggestItem>(this.listOption.Count, item =>
            {
                item.MouseLeftButtonUp += Item_MouseLeftButtonUp;
            });
            for (int i = 0; i < this.listOption.Count; i++)
            {
                var item = this.listOption[i];
                (stackList.Children[i] as SuggestItem).BindModel(item);
            }
            // Clear the old highlight first, since that row may still be a child and would
            // otherwise stay marked.
            if (selectItem != null)
            {
                selectItem.Selected = false;
            }
            // Index 0 exists because an empty result returned earlier.
            selectItem = (stackList.Children[0] as SuggestItem);
            selectItem.Selected = true;
            Console.WriteLine("结果数量=" + this.listOption.Count);
        }

        private void Item_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The sender is a row whose handler was attached in FetchSuggestions.
            var item = sender as SuggestItem;
            if (OnEntryQuery != null)
            {
                OnEntryQuery(item.Model);
            }
        }

        /// <summary>
        /// The step is -1 to move up and 1 to move down. A move past either end is ignored, so the
        /// highlight never wraps.
        /// </summary>
        private void MoveCurrentSelection(int step)
        {
            if (stackList.Visibility != Visibility.Visible)
            {
                return;
            }
            // Example: with 3 rows and row 2 highlighted, step 1 gives 3, which is past Count-1=2,
            // so nothing changes.
            var index = stackList.Children.IndexOf(this.selectItem) + step;
            if (index < 0 || index > this.listOption.Count - 1)
            {
                return;
            }
            selectItem.Selected = false;
            selectItem = (stackList.Children[index] as SuggestItem);
            selectItem.Selected = true;
        }

        private void EntryOption()
        {
            // When the empty view is showing, selectItem may point at a row from an older result,
            // so nothing is raised.
            if (stackList.Visibility != Visibility.Visible || this.listOption.Count == 0)
            {
                return;
            }
            if (OnEntryQuery != null)
            {
                OnEntryQuery(this.selectItem.Model);
            }
        }

        public void Reinit()
        {
            inputName.Text = "";
            // Calling FetchSuggestions directly skips the debounce. It also bumps fetchVersion, so
            // any older lookup still pending is discarded.
            FetchSuggestions("");
            // Focus is queued on the dispatcher so it runs after work already queued there rather
            // than inside this call.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.inputName.SetFocus();
            }));
            EventBus.GetInstance().ListenEvent("Window_DragMoved", WindowDragMoved);
        }

        /// <summary>
        /// Refocuses the input after a window drag, but only while this view is visible.
        /// </summary>
        private void WindowDragMoved(object obj)
        {
            if (this.Visibility == Visibility.Visible)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.inputName.SetFocus();
                }));
            }
        }

        /// <summary>
        /// Up and Down move the highlight, and Escape publishes "HideWindow" with no payload.
        /// </summary>
        private void inputName_OnKeyDown(object sender, EventArgs e)
        {
            if (e is KeyEventArgs keyArgs)
            {
                switch (keyArgs.Key)
                {
                    case Key.Return:
                        break;
                    case Key.Up:
                        MoveCurrentSelection(-1);
                        break;
                    case Key.Down:
                        MoveCurrentSelection(1);
                        break;
                    case Key.Escape:
                        EventBus.GetInstance().PublishEvent("HideWindow", null);
                        break;

                    default:
                        break;
                }
            }

        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribes to the same event name that Reinit also subscribes to.
            EventBus.GetInstance().ListenEvent("Window_DragMoved", WindowDragMoved);
        }
    }
}
