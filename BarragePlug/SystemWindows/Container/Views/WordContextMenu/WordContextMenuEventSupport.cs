/*
 * Handles the two buttons of the word context menu. Position hides the menu, then asks the
 * interactive API to locate the word in the current data source. Collect flips the word's
 * Collected flag, redraws the icon and sends the new flag to the API.
 */
using BarragePlug.commom;
using LearnNote.Model;
using System.Windows.Input;

namespace BarragePlug.SystemWindows.Container.Views.WordContextMenu
{
    public class WordContextMenuEventSupport
    {
        private WordContextMenuView menuView;

        public WordContextMenuEventSupport(WordContextMenuView _view)
        {
            menuView = _view;
            menuView.btnCollect.MouseLeftButtonUp += BtnCollect_MouseLeftButtonUp;
            menuView.btnPosition.MouseLeftButtonUp += BtnPosition_MouseLeftButtonUp;
        }

        private void BtnPosition_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Hiding first completes the pending ShowContextMenu task before the positioning call
            // is made.
            menuView.HideView();

            NoteDataSource source = DictCache.GetInstance().DataSource;
            DictCache.GetInstance().InteractiveAPI.PositionWord(source.source.SourceId, menuView.wordItem.WordId, menuView.wordItem.Word);
        }

        private void BtnCollect_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // 1 becomes 0, and any other value becomes 1.
            menuView.wordItem.Collected = menuView.wordItem.Collected == 1 ? 0 : 1;
            menuView.UpdateView();

            DictCache.GetInstance().InteractiveAPI.UpdateCollected(menuView.wordItem.WordId, menuView.wordItem.Collected);
        }
    }
}
