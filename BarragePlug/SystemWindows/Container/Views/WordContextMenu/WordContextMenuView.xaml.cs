/*
 * Context menu control for a single word. ShowView stores the task source and the word, places the
 * control on the canvas and shifts it left if it would pass the window's right edge. HideView
 * hides it and completes the task; moving the mouse off the control also hides it.
 */
using LearnNote.Model;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using BarragePlug.commom;

namespace BarragePlug.SystemWindows.Container.Views.WordContextMenu
{

    public partial class WordContextMenuView : UserControl
    {
        private TaskCompletionSource<bool> asyncTask;
        public NoteItem wordItem;

        private WordContextMenuEventSupport eventSupport;

        public WordContextMenuView()
        {
            InitializeComponent();
            eventSupport = new WordContextMenuEventSupport(this);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            this.HideView();
        }

        public void ShowView(TaskCompletionSource<bool> _asyncTask, Point point, NoteItem _wordItem)
        {
            // The host window's Width is the bound used for the overflow check below.
            Window window = Window.GetWindow(this);

            asyncTask = _asyncTask;
            wordItem = _wordItem;
            this.SetValue(Canvas.LeftProperty, point.X);
            this.SetValue(Canvas.TopProperty, point.Y);
            this.UpdateView();
            this.Visibility = Visibility.Visible;
            // The layout pass makes ActualWidth valid. Then the same 20-unit right margin as the
            // screen menu applies.
            this.UpdateLayout();

            if(point.X + this.ActualWidth > window.Width)
            {
                double left = window.Width - (this.ActualWidth + 20);
                this.SetValue(Canvas.LeftProperty, left);
            }
        }

        public void UpdateView()
        {
            // The icon is orange when Collected is 1 and white for any other value.
            this.ic_collected.Fill = wordItem.Collected == 1 ? Brushes.Orange : Brushes.White;
        }

        public void HideView()
        {
            // A button click and the following mouse leave can both call HideView. This check
            // makes SetResult run once per show, since a second call on the same source would
            // throw.
            if(this.Visibility != Visibility.Visible)
            {
                return;
            }
            this.Visibility = Visibility.Hidden;
            asyncTask.SetResult(true);
        }
    }
}
