/*
 * A carousel card that stacks a note's word, symbol and translation and works out which of them
 * show each time an item is shown or the hover state changes. ShowItem fills the texts and
 * restarts a one-shot DispatcherTimer. Its tick marks the delay as passed and re-evaluates
 * visibility with the last hover state that UpdateFieldShow recorded, so fields in "delay" mode
 * appear delayShowTime seconds after the item. Style, alignment and orientation come from
 * DictCache's config and change only when their methods are called.
 */
using LearnNote.Commom.Image;
using LearnNote.Model;
using SwitchPlug.Commom.Cache;
using SwitchPlug.Model.Config;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Threading;

namespace SwitchPlug.Controls
{
    /// <summary>
    /// One word card of the carousel: the word, its symbol and its translation in a stack.
    /// </summary>
    public class WordCardView : UserControl
    {
        public StackPanel stack = new StackPanel();
        private TextBlock lbWord = new TextBlock();
        private TextBlock lbSymbol = new TextBlock();
        private TextBlock lbTranslate = new TextBlock();
        /// <summary>
        /// A DispatcherTimer ticks on the UI thread, so its handler may touch the labels.
        /// </summary>
        private DispatcherTimer delayTimer = new DispatcherTimer();
        /// <summary>
        /// False from each ShowItem until that item's timer ticks.
        /// </summary>
        private bool delayPassed;
        private bool mouseEnter;

        public WordCardView()
        {
            stack.Children.Add(lbWord);
            stack.Children.Add(lbSymbol);
            stack.Children.Add(lbTranslate);
            Content = stack;
            delayTimer.Tick += (s, e) =>
            {
                // Stopped first so each ShowItem gives one tick.
                delayTimer.Stop();
                delayPassed = true;
                UpdateFieldShow(mouseEnter);
            };
        }

        public NoteItem Item { get; private set; }

        /// <summary>
        /// "left", "center" or "right".
        /// </summary>
        public string TextAlign
        {
            set
            {
                HorizontalAlignment align = value == "center" ? HorizontalAlignment.Center : value == "right" ? HorizontalAlignment.Right : HorizontalAlignment.Left;
                stack.HorizontalAlignment = align;
                // The cast holds because the stack only ever holds the three TextBlocks added by
                // the constructor.
                foreach (TextBlock text in stack.Children)
                {
                    text.TextAlignment = value == "center" ? TextAlignment.Center : value == "right" ? TextAlignment.Right : TextAlignment.Left;
                }
            }
        }

        /// <summary>
        /// Shows the word; a field set to "delay" appears delayShowTime seconds later.
        /// </summary>
        public void ShowItem(NoteItem item)
        {
            Item = item;
            // A null item clears all three texts, so FieldVisible collapses every label.
            lbWord.Text = item?.Word ?? "";
            lbSymbol.Text = item?.Symbol ?? "";
            lbTranslate.Text = item?.Translate ?? "";
            delayPassed = false;
            delayTimer.Stop();
            // Negative settings count as zero; e.g. delayShowTime 3 shows delayed fields three
            // seconds after this call.
            delayTimer.Interval = TimeSpan.FromSeconds(Math.Max(0, DictCache.GetInstance().config.basic.delayShowTime));
            delayTimer.Start();
            UpdateFieldShow(mouseEnter);
        }

        public void UpdateOrientation(Orientation orientation)
        {
            stack.Orientation = orientation;
            Thickness gap = orientation == Orientation.Horizontal ? new Thickness(10, 0, 0, 0) : new Thickness(0, 5, 0, 0);
            lbSymbol.Margin = gap;
            lbTranslate.Margin = gap;
        }

        public void UpdateStyle()
        {
            AppearnceConfig appearnce = DictCache.GetInstance().config.appearnce;
            ApplyStyle(lbWord, appearnce.wordTextStyle, appearnce.enableShadow);
            ApplyStyle(lbSymbol, appearnce.symbolTextStyle, appearnce.enableShadow);
            ApplyStyle(lbTranslate, appearnce.translateTextStyle, appearnce.enableShadow);
        }

        private static void ApplyStyle(TextBlock text, CarouselTextStyle style, bool enableShadow)
        {
            // A missing style leaves that label as it was.
            if (style == null)
            {
                return;
            }
            text.Foreground = ColorUtils.GetColor(style.textColor);
            // A size of zero or less keeps the current font size; an empty family keeps the
            // current font.
            if (style.textSize > 0)
            {
                text.FontSize = style.textSize;
            }
            text.FontWeight = style.fontBold ? FontWeights.Bold : FontWeights.Normal;
            if (!string.IsNullOrEmpty(style.fontFamily))
            {
                text.FontFamily = new FontFamily(style.fontFamily);
            }
            // Shadow colour defaults to black; turning shadows off removes any earlier effect.
            text.Effect = enableShadow ? new DropShadowEffect { Color = ColorUtils.GetColor(style.shadowColor ?? "#000000").Color, ShadowDepth = 1, BlurRadius = 4 } : null;
        }

        /// <summary>
        /// Applies wordVisible, symbolVisible and translateVisible: "hide", "mouseEnter" (only while
        /// the pointer is over the view), "delay" (after delayShowTime), anything else shows.
        /// </summary>
        public void UpdateFieldShow(bool _mouseEnter)
        {
            mouseEnter = _mouseEnter;
            BasicConfig basic = DictCache.GetInstance().config.basic;
            lbWord.Visibility = FieldVisible(basic.wordVisible, lbWord.Text);
            lbSymbol.Visibility = FieldVisible(basic.symbolVisible, lbSymbol.Text);
            lbTranslate.Visibility = FieldVisible(basic.translateVisible, lbTranslate.Text);
        }

        private Visibility FieldVisible(string mode, string text)
        {
            // Example: mode "delay" with delayPassed false and mouseEnter true gives true; "hide"
            // gives false even while hovered.
            bool show = mode == "hide" ? false : mode == "mouseEnter" ? mouseEnter : mode == "delay" ? delayPassed || mouseEnter : true;
            // Blank text collapses the label in every mode.
            return show && text.Trim() != "" ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
