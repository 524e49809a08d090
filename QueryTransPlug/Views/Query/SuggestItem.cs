/*
 * A suggestion row that shows a SuggestOption's word in bold with its translation in grey beside
 * it, and keeps the option in Model for the code that reacts to a chosen row.
 */
using QueryTransPlug.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QueryTransPlug.Views.Query
{
    /// <summary>
    /// One suggestion row: the word and its translation, highlighted while Selected.
    /// </summary>
    public class SuggestItem : Border
    {
        private readonly TextBlock lbWord = new TextBlock { FontWeight = FontWeights.Bold };
        private readonly TextBlock lbTranslate = new TextBlock { Foreground = Brushes.Gray, Margin = new Thickness(10, 0, 0, 0), TextTrimming = TextTrimming.CharacterEllipsis };
        private bool selected;

        public SuggestItem()
        {
            var stack = new StackPanel { Orientation = Orientation.Horizontal };
            stack.Children.Add(lbWord);
            stack.Children.Add(lbTranslate);
            Child = stack;
            Padding = new Thickness(10, 6, 10, 6);
            // A transparent, not null, background lets clicks anywhere in the row reach it.
            Background = Brushes.Transparent;
        }

        public SuggestOption Model { get; private set; }

        /// <summary>
        /// Only the texts change; Selected keeps its value, so a reused row stays highlighted until
        /// reset.
        /// </summary>
        public void BindModel(SuggestOption option)
        {
            Model = option;
            lbWord.Text = option.word;
            lbTranslate.Text = option.translate;
        }

        public bool Selected
        {
            get { return selected; }
            set
            {
                selected = value;
                // Same faint blue as IconMenu.
                Background = value ? new SolidColorBrush(Color.FromArgb(0x30, 0x1F, 0x8F, 0xFF)) : Brushes.Transparent;
            }
        }
    }
}
