using LearnNote.Commom.System;
using SwitchPlug.Commom.Cache;
using SwitchPlug.Model.Config;
using System;
using System.Windows;
using System.Windows.Input;

namespace SwitchPlug.SystemWindows.Container
{
	/// <summary>
	/// Places the carousel window where it was saved, moves it with a left-button drag and saves
	/// where it is dropped. A press that moves no more than 10 units stays a click.
	/// </summary>
	internal class WindowPositionSupport
	{
		private MainWindow window;
		private bool pressed;
		private bool dragging;
		private Point startMouse;
		private double startLeft;
		private double startTop;

		public WindowPositionSupport(MainWindow _window)
		{
			window = _window;
			window.switchView.MouseMove += SwitchView_MouseMove;
			window.switchView.PreviewMouseLeftButtonUp += SwitchView_PreviewMouseLeftButtonUp;
		}

		/// <summary>
		/// The saved position, or the top centre of the work area before one is saved.
		/// </summary>
		public void InitPosition()
		{
			WindowPosition position = DictCache.GetInstance().config.window;
			if (position == null)
			{
				window.Left = SystemParameters.WorkArea.Left + (SystemParameters.WorkArea.Width - window.Width) / 2;
				window.Top = SystemParameters.WorkArea.Top + 40;
				return;
			}
			window.Left = position.x;
			window.Top = position.y;
		}

		/// <summary>
		/// Called on a left press: the window follows the pointer once it has moved past 10 units.
		/// </summary>
		public void StartDragMove()
		{
			startMouse = GetMousePoint();
			startLeft = window.Left;
			startTop = window.Top;
			pressed = true;
			dragging = false;
		}

		private void SwitchView_MouseMove(object sender, MouseEventArgs e)
		{
			if (!pressed || e.LeftButton != MouseButtonState.Pressed)
			{
				return;
			}
			Point now = GetMousePoint();
			double dx = now.X - startMouse.X;
			double dy = now.Y - startMouse.Y;
			if (!dragging)
			{
				if (Math.Abs(dx) + Math.Abs(dy) <= 10)
				{
					return;
				}
				dragging = true;
				window.switchView.CaptureMouse();
			}
			window.Left = startLeft + dx;
			window.Top = startTop + dy;
		}

		private void SwitchView_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			pressed = false;
			if (!dragging)
			{
				return;
			}
			dragging = false;
			window.switchView.ReleaseMouseCapture();
			// A drag is not a click, so the view's click handling never sees this release.
			e.Handled = true;
			var config = DictCache.GetInstance().config;
			if (config != null)
			{
				config.window = new WindowPosition { x = (int)window.Left, y = (int)window.Top };
				DictCache.GetInstance().configAPI.UpdateWindowPosition((int)window.Left, (int)window.Top);
			}
		}

		private static Point GetMousePoint()
		{
			POINT point = WindowsAPI.GetMousePoint();
			return new Point(ScreenHelper.CalcRealSize(point.X), ScreenHelper.CalcRealSize(point.Y));
		}
	}
}
