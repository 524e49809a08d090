/*
 * Two code-built controls: a grey, centred message for an empty result, and an IconMenu entry that
 * pairs an icon with text and turns a faint blue while Selected.
 */
using Nick.WPF.UIControls.Component.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace QueryTransPlug.Controls
{
    /// <summary>
    /// Shown in place of the suggestion list when nothing matches.
    /// </summary>
    public class EmptyView : UserControl
    {
        public EmptyView()
        {
            Content = new TextBlock
            {
                Text = "没有找到相关单词",
                Foreground = Brushes.Gray,
                HorizontalAlignment = HorizontalAlignment.Center,
                Margin = new Thickness(0, 20, 0, 0)
            };
        }
    }

    /// <summary>
    /// A menu entry: a blank placeholder icon and its text, highlighted while Selected.
    /// </summary>
    public class IconMenu : Border
    {
        private readonly TextBlock lbText = new TextBlock { Margin = new Thickness(4, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center };
        private bool selected;

        public IconMenu()
        {
            var stack = new StackPanel { Orientation = Orientation.Horizontal };
            stack.Children.Add(new SvgIcon());
            stack.Children.Add(lbText);
            Child = stack;
            Padding = new Thickness(8, 4, 8, 4);
            CornerRadius = new CornerRadius(4);
            // The hand cursor is only visual; the entry handles no clicks itself, so its owner
            // attaches them.
            Cursor = Cursors.Hand;
            // Transparent rather than null keeps the whole padded area hit-testable for the mouse.
            Background = Brushes.Transparent;
        }

        public string Text
        {
            get { return lbText.Text; }
            set { lbText.Text = value; }
        }

        public bool Selected
        {
            get { return selected; }
            set
            {
                selected = value;
                // Alpha 0x30 is 48 of 255, about 19%, so the blue tint stays light behind the
                // text; SuggestItem uses the same colour.
                Background = value ? new SolidColorBrush(Color.FromArgb(0x30, 0x1F, 0x8F, 0xFF)) : Brushes.Transparent;
            }
        }
    }
}
