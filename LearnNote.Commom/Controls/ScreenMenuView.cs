/*
 * Lays review options out as a row of ScreenMenuItem controls and finds the item under a point.
 * LoadMenu fills and styles the row, and MatchItem then works out each item's span from the
 * control's Canvas position and the items' widths.
 */
using LearnNote.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace LearnNote.Commom.Controls
{
    /// <summary>
    /// The review options in a horizontal strip; built in code, since generated XAML code cannot
    /// name System inside LearnNote.Commom.
    /// </summary>
    public class ScreenMenuView : UserControl
    {
        private readonly StackPanel stackPanel = new StackPanel { Orientation = Orientation.Horizontal };

        public ScreenMenuView()
        {
            Content = stackPanel;
        }

        public void LoadMenu(List<ReviewOption> listMenu)
        {
            stackPanel.SetChildrenElemEx<ScreenMenuItem>(listMenu.Count, (p) =>
            {
               
            });

            for (int i = 0; i < listMenu.Count; i++)
            {
                var item = listMenu[i];
                var model = stackPanel.Children[i] as ScreenMenuItem;
                model.BindModel(item);
                // The first item gets the left corner, the last the right, and the rest none;
                // three options give Left, Not, Right, while a single option gets only the left
                // corner.
                model.CorType = i == 0 ? CornerType.HaveLeftCorner :
                                     (i < listMenu.Count - 1 ? CornerType.NotCorner : CornerType.HaveRightCorner);
            }
        }

       

        /// <summary>
        /// 匹配命中当前次的位置
        /// </summary>
        public ScreenMenuItem MatchItem(Point point)
        {
            // An unset Canvas.Left or Canvas.Top is NaN, which fails every comparison below, so
            // nothing matches.
            var left = (double)GetValue(Canvas.LeftProperty);
            var top = (double)GetValue(Canvas.TopProperty);

            var itemX = left;
            var itemRect = new Rect();

            foreach (ScreenMenuItem item in stackPanel.Children)
            {

                // Hidden items end the search, so items after one are never matched.
                if (item.Visibility != Visibility.Visible)
                    break;

                itemRect.X = itemX;
                itemRect.Y = top;
                itemRect.Width = item.ActualWidth;
                itemRect.Height = item.ActualHeight;

                // The comparisons are strict, so a point exactly on an edge matches no item.
                if (point.X > itemRect.X && point.X < itemRect.X + itemRect.Width && point.Y > itemRect.Y && point.Y < itemRect.Y + itemRect.Height)
                {
                    return item;
                }

                // Spans sit edge to edge: from left 100, widths 40 and 60 give spans 100–140 and
                // 140–200.
                itemX += itemRect.Width;
            }

            return null;
        }
    }
}
