/*
 * Applies the saved barrage settings, read afresh from DictCache's LocalConfig on each call, to
 * one BarrageItemView's labels, border and layout. UpdateView maps the name of a changed setting
 * to the updater for that part. UpdateStyle applies the chosen colour style together with size,
 * weight and radius. UpdateContent copies the word, symbol and translation from the view's
 * DataModel before deciding each label's visibility from its mode and the hover flag. ShowAnswer,
 * HideAnswer and OnlyAnswer set the word and translation labels directly, and the next
 * UpdateContent call replaces what they set.
 */
using BarragePlug.commom;
using LearnNote.Commom.Image;
using System;
using System.Windows;
using System.Windows.Controls;

namespace BarragePlug.BarrageItem
{
    /// <summary>
    /// 数据视图支持类
    /// </summary>
    public class DataViewSupport
    {
        /// <summary>
        /// The view every method writes to; it is set once by the constructor and never replaced.
        /// </summary>
        BarrageItemView barrage;

        public DataViewSupport(BarrageItemView _barrage)
        {
            this.barrage = _barrage;
        }


        /// <summary>
        /// 刷新视图
        /// </summary>
        public void UpdateView(string type = "")
        {
            // Each settings key refreshes only its own part; an empty or unknown key refreshes
            // opacity, content and layout, but not the colour style.
            switch (type)
            {
                case "opacity":
                    UpdateOpacity(); break;
                case "fontSize":
                    barrage.lbText.FontSize = DictCache.GetInstance().LocalConfig.style.fontSize;
                    // The translation is always drawn 2 points smaller than the word, e.g. 16
                    // becomes 14.
                    barrage.lbAnswer.FontSize = DictCache.GetInstance().LocalConfig.style.fontSize - 2;
                    break;
                // Set on the whole view so the labels inherit it; the translation does not, once
                // UpdateStyle has given it its own Normal weight.
                case "fontBold":
                    barrage.FontWeight =
                        DictCache.GetInstance().LocalConfig.style.fontBold ?
                        FontWeights.Bold : FontWeights.Normal; break;
                // Only this key re-applies the colours; UpdateStyle also re-applies size, weight
                // and radius.
                case "styleGroup":
                    UpdateStyle(); break;
                case "radius":
                    barrage.border.CornerRadius =
                        new CornerRadius(DictCache.GetInstance().LocalConfig.style.radius);
                    break;
                case "flowLayout":
                    UpdateFlowLayout(); break;
                // All three visibility settings are covered by one full content refresh.
                case "wordVisible":case "symbolVisible":
                case "translateVisible":
                    UpdateContent();break;
                default:
                    UpdateOpacity();
                    UpdateContent();
                    UpdateFlowLayout();
                    break;
            }
           

        }

        /// <summary>
        /// 更新样式
        /// </summary>
        public void UpdateStyle()
        {
            // Each colour string of the chosen style goes through ColorUtils.GetColor, so it must
            // be a form ColorConverter can parse, or this method throws partway through.
            Model.BarrageStyle barrageStyle = DictCache.GetInstance().LocalConfig.style.GetStyleItem();
            barrage.border.Background = ColorUtils.GetColor(barrageStyle.backColor);
            barrage.lbText.Foreground = ColorUtils.GetColor(barrageStyle.textColor);
            barrage.lbText.HiBrush = ColorUtils.GetColor(barrageStyle.textColor);
            // The symbol and the translation share the style's subColor.
            barrage.lbAnswer.Foreground = ColorUtils.GetColor(barrageStyle.subColor);
            barrage.lbSymbol.Foreground = ColorUtils.GetColor(barrageStyle.subColor);
            barrage.border.BorderBrush = ColorUtils.GetColor(barrageStyle.borderColor);
            // One borderWidth value is used for all four sides.
            barrage.border.BorderThickness = new Thickness(barrageStyle.borderWidth);
            barrage.border.CornerRadius =
                    new CornerRadius(DictCache.GetInstance().LocalConfig.style.radius);
            // These steps repeat the fontSize, fontBold and radius cases of UpdateView, so a style
            // change alone leaves the view complete.
            barrage.lbText.FontSize = DictCache.GetInstance().LocalConfig.style.fontSize;
            barrage.FontWeight =
                DictCache.GetInstance().LocalConfig.style.fontBold ?
                FontWeights.Bold : FontWeights.Normal;
            barrage.lbAnswer.FontSize = DictCache.GetInstance().LocalConfig.style.fontSize - 2;
            // A local Normal weight overrides the Bold the view passes down, so the translation
            // stays normal even when fontBold is set.
            barrage.lbAnswer.FontWeight = FontWeights.Normal;

           

            // Called last so it uses the foreground and highlight brushes set just above.
            barrage.lbText.UpdateForeColor();
        }

        private void UpdateOpacity()
        {
            // The saved opacity is a percentage, e.g. 80 becomes 0.8.
            double opacity = DictCache.GetInstance().LocalConfig.basic.opacity / 100.0;
            barrage.Opacity = opacity;
        }

        /// <summary>
        /// 更新布局
        /// </summary>
        private void UpdateFlowLayout()
        {
            // Any value other than "horizontal" gives the vertical layout.
            if (DictCache.GetInstance().LocalConfig.basic.flowLayout == "horizontal")
            {
                barrage.stackFlowLayout.Orientation = Orientation.Horizontal;
                // In a row the symbol and translation are parted by a 10-unit left margin; in a
                // column they are parted by a 5-unit top margin instead.
                barrage.lbSymbol.Margin = new Thickness(10, 0, 0, 0);
                barrage.lbAnswer.Margin = new Thickness(10, 0, 0, 0);
            }
            else
            {
                barrage.stackFlowLayout.Orientation = Orientation.Vertical;
                barrage.lbSymbol.Margin = new Thickness(0, 5, 0, 0);
                barrage.lbAnswer.Margin = new Thickness(0, 5, 0, 0);
            }
        }

        /// <summary>
        /// 更新文本内容
        /// </summary>
        public void UpdateContent(bool mouseEnter = false)
        {
            Model.BasicConfig config = DictCache.GetInstance().LocalConfig.basic;
            // Texts are copied before visibility is decided, because UpdateSubTextVisible
            // collapses a label by its current text.
            barrage.lbText.Text = barrage.DataModel.Word;
            barrage.lbSymbol.Text = barrage.DataModel.Symbol;
            barrage.lbAnswer.Text = barrage.DataModel.Translate;   
            barrage.lbText.Visibility = GetWordVisible(mouseEnter, config);
            // Example: with symbolVisible "mouseEnter", a call with mouseEnter false collapses the
            // symbol and a call with true shows it, provided its text is not blank.
            UpdateSubTextVisible(barrage.lbSymbol, config.symbolVisible, mouseEnter);
            UpdateSubTextVisible(barrage.lbAnswer, config.translateVisible, mouseEnter);
        }

        /// <summary>
        /// "hide" always hides the word, "mouseEnter" shows it only while hovered, and any other
        /// value shows it.
        /// </summary>
        private Visibility GetWordVisible(bool mouseEnter,Model.BasicConfig basicConfig)
        {
            // Unlike the symbol and translation, the word is not collapsed when its text is blank.
            if (basicConfig.wordVisible == "hide")
            {
               return Visibility.Collapsed;
            }else
            {
                if (basicConfig.wordVisible == "mouseEnter")
                {
                    if (mouseEnter)
                    {
                        return Visibility.Visible;
                    }else
                    {
                        return Visibility.Collapsed;
                    }
                }
            }
            return Visibility.Visible;
        }

        /// <summary>
        /// 更新子文本可见性
        /// </summary>
        private void UpdateSubTextVisible(TextBlock lbText,string showMode, bool mouseEnter)
        {
            // Text that is empty or only spaces is collapsed whatever the mode, so a missing
            // symbol or translation leaves no margin gap.
            if(lbText.Text.Trim() == "")
            {
                lbText.Visibility = Visibility.Collapsed;
                return;
            }
            if(showMode == "hide")
            {
                lbText.Visibility = Visibility.Collapsed;
                return;
            }
            if(showMode == "mouseEnter")
            {
                if (mouseEnter)
                {
                    lbText.Visibility = Visibility.Visible;
                }
                else
                {
                    lbText.Visibility = Visibility.Collapsed;
                }
            }else
            {
                lbText.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 回答模式
        /// </summary>
        public void ShowAnswer()
        {
            // Both labels are shown whatever wordVisible and translateVisible say, and even if the
            // translation text is blank; the symbol label keeps its state.
            barrage.lbText.Visibility = Visibility.Visible;
            barrage.lbAnswer.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Shows the word and collapses only the translation, leaving the symbol as it is.
        /// </summary>
        public void HideAnswer()
        {
            barrage.lbText.Visibility = Visibility.Visible;
            barrage.lbAnswer.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Hides the word and shows the translation; the symbol is again left alone.
        /// </summary>
        public void OnlyAnswer()
        {
            barrage.lbText.Visibility = Visibility.Collapsed;
            barrage.lbAnswer.Visibility = Visibility.Visible;
        }

    }
}
