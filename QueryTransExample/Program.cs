/*
 * Runs a standalone WPF window that puts the query and translation views side by side and links
 * them to the host. The constructor lays out both views and a toast, gives one Messager to the
 * word, translate and notebook APIs stored in DictCache, and connects events. A chosen suggestion
 * is republished as EntryTrans, while GotoQueryWord, HideWindow and EventShowToast are handled on
 * the window's thread through Dispatcher.BeginInvoke, whatever thread publishes them. Connected
 * later loads the notebook list into DictCache and reinitialises the query view.
 */
using LearnNote.Commom.Event;
using MessageChannel;
using Nick.WPF.UIControls.Component.Controls;
using QueryTransPlug.Commom.API;
using QueryTransPlug.Commom.Cache;
using QueryTransPlug.Views.Query;
using QueryTransPlug.Views.Trans;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QueryTransExample
{
    /// <summary>
    /// Does the query/translate window's part for the two views: connects, fills DictCache, shows
    /// both views and answers the events they publish.
    /// </summary>
    class Program : Window, IMessageEvent
    {
        private readonly QueryInputView queryView = new QueryInputView();
        private readonly TranslationView transView = new TranslationView();
        /// <summary>
        /// Spans both columns at the bottom centre and stays collapsed except while ShowToast runs.
        /// </summary>
        private readonly TextBlock toast = new TextBlock { Foreground = Brushes.White, Background = Brushes.Black, Padding = new Thickness(12, 6, 12, 6), HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Bottom, Margin = new Thickness(0, 0, 0, 20), Visibility = Visibility.Collapsed };

        /// <summary>
        /// WPF needs its UI thread to be a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main()
        {
            new Application().Run(new Program());
        }

        private Program()
        {
            Title = "QueryTrans";
            Width = 960;
            Height = 420;
            // Both views are shown side by side, so each loads once and listens from the start.
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            Grid.SetColumn(transView, 1);
            Grid.SetColumnSpan(toast, 2);
            grid.Children.Add(queryView);
            grid.Children.Add(transView);
            grid.Children.Add(toast);
            Content = grid;

            // The window itself is the Messager's IMessageEvent, so its Connected method below is
            // what the Messager calls.
            var messager = new Messager("QueryTransPlugForWindows", this);
            DictCache.GetInstance().WordAPI = new WordAPI(messager);
            DictCache.GetInstance().TranslateAPI = new TranslateAPI(messager);
            DictCache.GetInstance().NoteItemAPI = new NoteItemAPI(messager);

            // A chosen suggestion is translated, as the window opens a word from the list.
            queryView.OnEntryQuery += option =>
            {
                EventBus.GetInstance().PublishEvent("EntryTrans", option.word);
            };
            EventBus.GetInstance().ListenEvent("GotoQueryWord", word => Dispatcher.BeginInvoke(new Action(() =>
            {
                // Typing the word into the query view's input fetches its suggestions.
                ((Input)queryView.FindName("inputName")).Text = word.ToString();
            })));
            EventBus.GetInstance().ListenEvent("HideWindow", _ => Dispatcher.BeginInvoke(new Action(() => WindowState = WindowState.Minimized)));
            EventBus.GetInstance().ListenEvent("EventShowToast", message => Dispatcher.BeginInvoke(new Action(() => ShowToast(message.ToString()))));
        }

        /// <summary>
        /// Nothing awaits this method; a second toast within 1.5 s replaces the text, but the first
        /// call's delay still hides it, e.g. a toast sent at 1 s shows for only 0.5 s.
        /// </summary>
        private async void ShowToast(string message)
        {
            toast.Text = message;
            toast.Visibility = Visibility.Visible;
            await Task.Delay(1500);
            toast.Visibility = Visibility.Collapsed;
        }

        public void Connected()
        {
            Dispatcher.BeginInvoke(new Action(async () =>
            {
                // A null answer leaves NoteBooks null through the ?. operator; Reinit runs after
                // it on the UI thread either way.
                DictCache.GetInstance().NoteBooks = (await DictCache.GetInstance().NoteItemAPI.GetBookList())?.listBook;
                queryView.Reinit();
            }));
        }

        public void NotifyMessage(string cmd, string data)
        {
        }

        public void ConnectDiscount()
        {
        }
    }
}
