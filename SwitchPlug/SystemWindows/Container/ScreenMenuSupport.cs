/*
 * Drives the pop-up review menu in the container window. ShowScreenMenu places and fills the menu.
 * UpdatePointLine then redraws the line from the press point to the pointer, fades the menu in
 * with distance and highlights the item under the pointer. GetHitMenuKey reports that item before
 * HideScreenMenu clears it. lastMenuItem is the only state and holds at most one selected item.
 */
using LearnNote.Model;
using SwitchPlug.Commom.Cache;
using LearnNote.Commom.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SwitchPlug.SystemWindows.Container
{
	public class ScreenMenuSupport
	{
		private ContainerWindow window;

		private ScreenMenuItem lastMenuItem = null;

		public ScreenMenuSupport(ContainerWindow _window)
		{
			this.window = _window;
		}

		public void Init()
		{
			window.screenMenu.Visibility = Visibility.Hidden;
			window.screenMenuPath.Visibility = Visibility.Hidden;
		}

		public void ShowScreenMenu(Point point, List<ReviewOption> listOption)
		{
			// The point is shifted by the window's Left and Top so it can serve as the menu's
			// Canvas position inside the window.
			point.X = point.X - window.Left;
			point.Y = point.Y - window.Top;

			window.screenMenu.SetValue(Canvas.LeftProperty, point.X);
			window.screenMenu.SetValue(Canvas.TopProperty, point.Y);


			window.screenMenu.LoadMenu(listOption);
			window.screenMenu.Visibility = Visibility.Visible;
			window.screenMenuPath.Visibility = Visibility.Visible;
			// Collapsing the line to one point gives a distance of 0, so the menu starts fully
			// transparent.
			UpdatePointLine(new Point(), new Point());
			//计算菜单大小
			window.screenMenu.UpdateLayout();

			//菜单超出屏幕边界
			if (point.X + window.screenMenu.ActualWidth > window.Width)
			{
				// For example, with window width 800, menu width 200 and point X 700, 900 > 800,
				// so Left becomes 800 - 220 = 580, leaving a 20-unit gap.
				double x = window.Width - (window.screenMenu.ActualWidth + 20);
				window.screenMenu.SetValue(Canvas.LeftProperty, x);
			}
			if (point.Y + window.screenMenu.ActualHeight > window.Height)
			{
				// The menu is flipped above the point with a 150-unit offset instead of being
				// clamped to the bottom edge.
				double y = point.Y - (150 + window.screenMenu.ActualHeight);
				window.screenMenu.SetValue(Canvas.TopProperty, y);
			}

			//点击位置与菜单距离为零时不可见
			window.screenMenu.Opacity = 0;
		}

		public void UpdatePointLine(Point point1, Point point2)
		{
			window.lineStart.StartPoint = point1;
			window.lineEnd.Point = point2;
			window.linePointRound.Center = point2;

			//计算菜单透明度
			double distance = Math.Abs(point2.X - point1.X) + Math.Abs(point2.Y - point1.Y);
			// Opacity is the Manhattan distance over 50, clamped to 0..1: an offset of 15,5 gives
			// 0.4, and any distance of 50 or more is fully opaque.
			window.screenMenu.Opacity = Math.Min(1, Math.Max(0, distance / 50));

			MatchOption(point2);
		}

		public void HideScreenMenu()
		{
			window.screenMenu.Visibility = Visibility.Hidden;
			window.screenMenuPath.Visibility = Visibility.Hidden;

			if (lastMenuItem != null)
			{
				lastMenuItem.Selected = false;
				lastMenuItem = null;
			}
		}

		private void MatchOption(Point point)
		{
			ScreenMenuItem matchMenu = window.screenMenu.MatchItem(point);
			//没有匹配到
			if (matchMenu == null)
			{
				//清空上次选中
				if (lastMenuItem != null)
				{
					lastMenuItem.Selected = false;
					lastMenuItem = null;
				}
				return;
			}

			//有匹配
			if (lastMenuItem != null)
			{
				//匹配相同的项
				if (lastMenuItem.DataModel.key == matchMenu.DataModel.key)
				{
					return;
				}

				//与上次匹配的不一样
				//清空上次选中
				lastMenuItem.Selected = false;
			}

			//记录本次匹配的
			lastMenuItem = matchMenu;
			lastMenuItem.Selected = true;
		}

		public string GetHitMenuKey()
		{
			if (lastMenuItem == null)
			{
				return "";
			}
			return lastMenuItem.DataModel.key;
		}
	}
}
