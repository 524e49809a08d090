using LearnNote.Commom.Image;
using LearnNote.Model;
using BarragePlug.commom;
using BarragePlug.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace BarragePlug.SystemWindows.Container.Views.TipView
{
	/// <summary>
	/// ResTipView.xaml 的交互逻辑
	/// </summary>
	public partial class ResTipView : UserControl
	{
		private AnchorPosition anchorPosition;
		private List<ExampleSentence> listResTip = new List<ExampleSentence>();
		/// <summary>
		/// -1 means no item shown; MoveNextItem raises it to 0 for the first sentence.
		/// </summary>
		private int index = -1;
		private string playText = "";
		private Brush highColor = Brushes.Yellow;

		public ResTipView()
		{
			InitializeComponent();
		}

		public void LoadResTip(List<ExampleSentence> _listResTip, AnchorPosition _anchorPosition)
		{
			this.listResTip = _listResTip;
			this.anchorPosition = _anchorPosition;
			// The list is used as given; a null list throws here.
			if (listResTip.Count == 0)
			{
				this.Visibility = Visibility.Hidden;
				return;
			}

			index = -1;
			MoveNextItem();

			// Asks the main app to watch the focus key, which is later delivered as
			// TriggleFocusCommomKey.
			DictCache.GetInstance().InteractiveAPI.WatchFocusKey();
		}

		/// <summary>
		/// 载入例句
		/// </summary>
		/// <param name="_listResTip"></param>
		public void ShowView(List<ExampleSentence> _listResTip, AnchorPosition _anchorPosition)
		{
			//载入例句为空，说明不需要显示提示
			if (_listResTip.Count == 0)
			{
				//上次提示是打开的
				//该隐藏了
				if (this.Visibility != Visibility.Collapsed)
				{
					this.Visibility = Visibility.Hidden;
				}
				return;
			}

			this.Visibility = Visibility.Visible;
			LoadResTip(_listResTip, _anchorPosition);
		}

		/// <summary>
		/// 隐藏提示界面
		/// </summary>
		public void HideView()
		{
			playText = "";

			this.Visibility = Visibility.Hidden;
		}

		public async void MoveNextItem()
		{
			// Wraps from the last sentence back to the first; with three items, index 2 goes to 0.
			if (index + 1 > listResTip.Count - 1)
			{
				index = -1;
			}
			index++;

			var item = listResTip[index];

			ParseText(item);

			MoveComplate();
		}

		public async void MoveLastItem()
		{
			// Wraps from the first sentence to the last; with three items, index 0 goes to 2.
			if (index - 1 < 0)
			{
				index = listResTip.Count;
			}
			index--;

			var item = listResTip[index];

			ParseText(item);

			MoveComplate();
		}

		private void MoveComplate()
		{
			// Page text is one-based, e.g. index 0 of 3 shows "1/3".
			lbPage.Text = string.Format("{0}/{1}", index + 1, listResTip.Count);

			//延迟更新位置
			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				UpdatePosition();
			}));
		}

		private void ParseText(ExampleSentence sentence)
		{
			lbAmp.FormattedText = sentence.amp;
			lbTrans.FormattedText = sentence.trans;

			// The unformatted amp string is kept as the text to read aloud.
			playText = sentence.amp;

			//通知布局更新
			UpdateTextLayout();

			//展示操作提示
			lbPlayTip.Visibility = Visibility.Visible;
		}


		private void UpdateTextLayout()
		{
			// 确保在滚动/偏移场景下允许换行
			lbAmp.TextWrapping = TextWrapping.Wrap;
			lbTrans.TextWrapping = TextWrapping.Wrap;

			// 将子控件的可用宽度约束到父容器的可用宽度（考虑padding）
			double availableWidth = this.MaxWidth;
			// Infinity is what UpdateConfig sets when the configured max width is zero or less.
			if (double.IsPositiveInfinity(availableWidth) || availableWidth <= 0)
			{
				// 如果 MaxWidth 无效，退回到合理的默认值，避免为无限宽
				availableWidth = 600;
			}

			var innerPadding = borderBack.Padding;
			double childWidth = availableWidth - innerPadding.Left - innerPadding.Right;
			// Padding wider than the available width leaves the previous max widths unchanged.
			if (childWidth > 0)
			{
				lbAmp.MaxWidth = childWidth;
				lbTrans.MaxWidth = childWidth;
			}
		}

		/// <summary>
		/// 更新组件位置
		/// </summary>
		private void UpdatePosition()
		{
			this.UpdateLayout();

			//控制器设置
			string showPosition = DictCache.GetInstance().LocalConfig.tipView.showPosition;
			//组件消息区域
			double x = 0, y = 0;
			switch (showPosition)
			{
				case "top":
					// Centres horizontally on the hosting window; it must already be inside a
					// window or GetWindow returns null.
					x = Window.GetWindow(this).Width / 2 - this.ActualWidth / 2;
					y = 30;
					break;
				case "bottom":
					x = Window.GetWindow(this).Width/2-this.ActualWidth/2;
					y = Window.GetWindow(this).Height - this.ActualHeight -30;
					break;
				case "follow":
					//放置在锚定位置的下方
					x = anchorPosition.X;
					y = anchorPosition.Y + anchorPosition.Height + 10;

					//弹出菜单超出容器右边界，则向左移动
					if (x + this.ActualWidth > Window.GetWindow(this).Width)
					{
						x = Window.GetWindow(this).Width - this.ActualWidth;
					}
					//弹出菜单在容器下边界之下，则放在锚定位置的上方
					if (y + this.ActualHeight > Window.GetWindow(this).Height -70)
					{
						y = anchorPosition.Y - this.ActualHeight - 10;
					}
					break;
			}
			this.SetValue(Canvas.LeftProperty, x);
			this.SetValue(Canvas.TopProperty, y);

			//第一次时透明度为0，不给显示
			//这可以避免切换通知时字体渲染的时候界面抖动的Bug
			if (this.Opacity == 0)
			{
				this.Opacity = 1;
			}
		}

		public void TriggleFocusCommomKey()
		{
			Console.WriteLine("触发公共快捷键");

			//提示没有显示
			if (Visibility != Visibility.Visible)
			{
				return;
			}

			//无效内容不触发
			if (string.IsNullOrEmpty(playText))
			{
				return;
			}

			//读出当前字符串
			NoteDataSource noteDataSource = DictCache.GetInstance().DataSource;
			DictCache.GetInstance().InteractiveAPI.PlayText(noteDataSource.source.SourceId, playText);
		}

		public void UpdateConfig()
		{
			TipViewSetting setting = DictCache.GetInstance().LocalConfig.tipView;
			borderBack.Background = ColorUtils.GetColor(setting.backColor);
			this.Foreground = ColorUtils.GetColor(setting.textColor);
			this.highColor = ColorUtils.GetColor(setting.highColor);
			this.FontSize = setting.fontSize;
			this.FontWeight = setting.fontBold ? FontWeights.Bold : FontWeights.Normal;
			borderBack.CornerRadius = new CornerRadius(setting.radius);

			//释义来源显示模式
			borderResName.Visibility = setting.showResName ? Visibility.Visible : Visibility.Collapsed;

			//更新边距
			borderBack.Padding = new Thickness(
					setting.padding.left,
					setting.padding.top,
					setting.padding.right,
					setting.padding.bottom);

			// A max width of zero or less means unlimited.
			this.MaxWidth = setting.maxWidth <= 0 ? double.PositiveInfinity : setting.maxWidth;

			//通知控件内的文本换行以贴合新的边距
			UpdateTextLayout();
		}

		protected override void OnMouseWheel(MouseWheelEventArgs e)
		{
			base.OnMouseWheel(e);

			//提示没有显示
			if (Visibility != Visibility.Visible)
			{
				return;
			}

			//滚动切换
			if (e.Delta > 0)
			{
				//上一个
				MoveLastItem();
			}
			else if (e.Delta < 0)
			{
				//下一个
				MoveNextItem();
			}
		}
	}
}
