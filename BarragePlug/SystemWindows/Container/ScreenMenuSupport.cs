/*
 * Positions and drives a gesture menu drawn on the container window's canvas. ShowScreenMenu turns
 * a screen point into a window-relative one, loads the options and keeps the menu inside the
 * window width. UpdatePointLine then redraws the line from start to current point, fades the menu
 * in with drag distance and highlights the item under the point. lastMenuItem holds the one
 * highlighted item; GetHitMenuKey reads it and HideScreenMenu clears it.
 */
using LearnNote.Commom.Controls;
using LearnNote.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace BarragePlug.SystemWindows.Container
{
    public class ScreenMenuSupport
    {
        private ContainerWindow window;
        private ScreenMenuItem lastMenuItem;
        public ScreenMenuSupport(ContainerWindow _window)
        {
            window = _window;
        }

        public void Init()
        {
            window.screenMenu.Visibility = Visibility.Collapsed;
            window.screenMenuPath.Visibility = Visibility.Collapsed;
        }

        public void ShowScreenMenu(Point point, List<ReviewOption> listOption)
        {
            //计算坐标
            point.X -= window.Left;
            // Subtracting the window's Left and Top makes the point relative to the window, which
            // is what the Canvas.Left and Canvas.Top values below use.
            point.Y -= window.Top;

            window.screenMenu.SetValue(Canvas.LeftProperty, point.X);
            window.screenMenu.SetValue(Canvas.TopProperty, point.Y);
            window.screenMenu.LoadMenu(listOption);
            window.screenMenu.Visibility = Visibility.Visible;
            window.screenMenuPath.Visibility = Visibility.Visible;
            // Two default points collapse the line and give length 0, so opacity starts at 0 and
            // any previous highlight is re-matched against (0,0).
            UpdatePointLine(new Point(), new Point());
            // Forces a layout pass so ActualWidth reflects the options just loaded before the
            // overflow check.
            window.screenMenu.UpdateLayout();

            //调整菜单位置  使得不超出屏幕
            if (point.X + window.screenMenu.ActualWidth > window.Width)
            {
                // Example: window width 1000, menu width 200, point.X 900 gives 1100 > 1000, so
                // left = 1000 - 220 = 780, leaving a 20-unit margin.
                double left = window.Width - (window.screenMenu.ActualWidth + 20);
                window.screenMenu.SetValue(Canvas.LeftProperty, left);
            }
            // The menu stays invisible until UpdatePointLine raises opacity as the pointer moves
            // away.
            window.screenMenu.Opacity = 0;
        }

        public Task ShowContextMenu(Point point, NoteItem wordItem)
        {
            TaskCompletionSource<bool> asyncTask = new TaskCompletionSource<bool>();
            window.contextMenu.ShowView(asyncTask, point, wordItem);
            // The task completes when WordContextMenuView.HideView sets the result, so callers can
            // await the menu closing.
            return asyncTask.Task;
        }

        public void UpdatePointLine(Point point1, Point point2)
        {
            window.lineStart.StartPoint = point1;
            window.lineEnd.Point = point2;
            window.linePointRound.Center = point2;

            // Manhattan distance between the points. For (0,0) to (30,40) it is 70, and opacity is
            // min(1, 70/50) = 1; a distance of 20 gives 0.4.
            double length = Math.Abs(point2.X - point1.X) + Math.Abs(point2.Y - point1.Y);
            double opacity = Math.Min(1, Math.Max(0, length / 50));
            window.screenMenu.Opacity = opacity;

            this.MatchOption(point2);
        }

        public void HideScreenMenu()
        {
            window.screenMenu.Visibility = Visibility.Collapsed;
            window.screenMenuPath.Visibility = Visibility.Collapsed;
            if(lastMenuItem != null)
            {
                lastMenuItem.Selected = false;
                lastMenuItem = null;
            }
        }

        private void MatchOption(Point point)
        {
            ScreenMenuItem item = window.screenMenu.MatchItem(point);
            if(item == null)
            {
                if(lastMenuItem != null)
                {
                    lastMenuItem.Selected = false;
                    lastMenuItem = null;
                }
            }
            else
            {
                if (lastMenuItem != null)
                {
                    // Items are compared by key, so hovering the same option again leaves its
                    // selection untouched.
                    if (lastMenuItem.DataModel.key == item.DataModel.key)
                    {
                        return;
                    }
                    lastMenuItem.Selected = false;
                }
                lastMenuItem = item;
                lastMenuItem.Selected = true;
            }
        }

        public string GetHitMenuKey()
        {
            if(lastMenuItem == null)
            {
                // An empty string means no option is highlighted.
                return "";
            }
            return lastMenuItem.DataModel.key;
        }
    }
}
