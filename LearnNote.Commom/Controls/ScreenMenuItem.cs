/*
 * A menu entry that shows a ReviewOption's name and swaps colours with its Selected state.
 * Unselected, the name is drawn in the option's colour on translucent black; selected, the entry
 * fills with that colour and the name turns white.
 */
using LearnNote.Commom.Image;
using LearnNote.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace LearnNote.Commom.Controls
{
    /// <summary>
    /// One review option of the screen menu: its name in its colour, filled with that colour
    /// while selected.
    /// </summary>
    public class ScreenMenuItem : Border
    {
        private readonly TextBlock lbName = new TextBlock { FontSize = 14, Margin = new Thickness(16, 8, 16, 8) };
        private bool selected;
        private CornerType corType;

        public ScreenMenuItem()
        {
            Child = lbName;
            Background = ColorUtils.GetColor("#CC000000");
        }

        public ReviewOption DataModel { get; private set; }

        public void BindModel(ReviewOption option)
        {
            DataModel = option;
            lbName.Text = option.name;
            // Re-applies the current selection so the new option's colour shows; before any model
            // is bound, the setter uses white.
            Selected = selected;
        }

        public bool Selected
        {
            get { return selected; }
            set
            {
                selected = value;
                Brush color = ColorUtils.GetColor(DataModel?.color ?? "#FFFFFF");
                Background = value ? color : ColorUtils.GetColor("#CC000000");
                lbName.Foreground = value ? Brushes.White : color;
            }
        }

        public CornerType CorType
        {
            get { return corType; }
            set
            {
                corType = value;
                // HaveLeftCorner rounds only the left corners by 6, HaveRightCorner only the right
                // ones, and any other value none.
                CornerRadius = value == CornerType.HaveLeftCorner ? new CornerRadius(6, 0, 0, 6) :
                    value == CornerType.HaveRightCorner ? new CornerRadius(0, 6, 6, 0) : new CornerRadius(0);
            }
        }
    }
}
