/*
 * Docks the controller window to a screen edge. On start or after a drag, it is slid mostly off
 * whichever left, top or right edge it touches. It slides fully back into view when the pointer
 * enters and tucks away again when the pointer leaves. attchMode carries the chosen edge between
 * these handlers and is recomputed whenever the window moves. Dragging starts only from an element
 * tagged "Move".
 */
using LearnNote.Commom.System;
using SwitchPlug.Commom.Cache;
using SwitchPlug.Model.Config;
using System;
using System.Windows;
using System.Windows.Input;

namespace SwitchPlug.SystemWindows.Controller
{
	public class WindowSupport
	{
		private ControllerWindow window;

		private int attchMode;//0不吸附 1吸左 2吸上 3吸右
		public WindowSupport(ControllerWindow _window)
		{
			this.window = _window;

			window.borderBack.MouseLeftButtonDown += BorderBack_PreviewMouseLeftButtonDown;
			window.borderBack.MouseEnter += BorderBack_MouseEnter;
			window.borderBack.MouseLeave += BorderBack_MouseLeave;
			window.LocationChanged += Window_LocationChanged;


			//读取保存的数据来定位窗口
			WindowPosition position = DictCache.GetInstance().config.controller;
			window.Left = position.x;
			window.Top = position.y;
			attchMode = GetAttchDirection();
			UpdateAttchMode();
		}

		private void Window_LocationChanged(object sender, EventArgs e)
		{
			attchMode = GetAttchDirection();
		}

		private void BorderBack_MouseLeave(object sender, MouseEventArgs e)
		{
			UpdateAttchMode();
		}


		/// <summary>
		/// 吸附到边缘
		/// </summary>
		private void UpdateAttchMode()
		{
			switch (attchMode)
			{
				case 1:
					// Leaves 10 units of the window on screen at the left; the top case leaves 5
					// and the right case leaves 10.
					window.Left = -window.Width+10;
					break;
				case 2:
					window.Top = -window.Height+5;
					break;
				case 3:
					window.Left = ScreenHelper.GetScreenTotalWidth()-10;
					break;
			}
		}


		private void BorderBack_MouseEnter(object sender, MouseEventArgs e)
		{
			switch (attchMode)
			{
				case 1:
					window.Left = 0;
					break;
				case 2:
					window.Top = 0;
					break;
				case 3:
					// Revealing on the right puts the right edge exactly at the total width, so
					// GetAttchDirection still returns 3 when LocationChanged fires.
					window.Left = ScreenHelper.GetScreenTotalWidth()-window.Width;
					break;
			}
		}

		private void BorderBack_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			FrameworkElement element = e.OriginalSource as FrameworkElement;
			if (element != null&&element.Tag!=null&&element.Tag.ToString() == "Move")
			{
				e.Handled = true;
				//获取到layout前的窗口位置
				window.DragMove();

				// The drop position is captured before tucking, so the saved position is where the
				// window was dropped, not where it was tucked.
				int x = (int)window.Left;
				int y = (int)window.Top;

				attchMode = GetAttchDirection();//0不吸附 1吸左 2吸上 3吸右
				switch (attchMode)
				{
					case 1:
						window.Left = -window.Width + 10;
						break;
					case 2:
						window.Top = -window.Height + 5;
						break;
					case 3:
						window.Left = ScreenHelper.GetScreenTotalWidth() - 10;
						break;
				}

				//更新窗口位置
				WindowPosition position = DictCache.GetInstance().config.controller;
				position.x = x;
				position.y = y;
				DictCache.GetInstance().configAPI.UpdateControllerPosition(x, y);
			}
		}

		public int GetAttchDirection()
		{
			// The checks run in order, so a window past both the left and top edges counts as left
			// (1).
			if (window.Left <= 0)
			{
				return 1;
			}
			if (window.Top <= 0)
			{
				return 2;
			}
			if (window.Left + window.Width >= ScreenHelper.GetScreenTotalWidth())
			{
				return 3;
			}
			return 0;
		}
	}
}
