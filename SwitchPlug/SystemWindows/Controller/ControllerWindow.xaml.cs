/*
 * Drives one small control window whose buttons forward to a SwitchView for refresh, previous and
 * next, and which can shrink to a narrow strip that also hides the main window. GetInstance
 * creates the window without showing it. FirstLoadShow and ChangeVisible show or hide it according
 * to the showController setting in DictCache, while ShowView shows it regardless of that setting.
 * The SwitchView is captured only on the first GetInstance call, so that call must supply it for
 * the button handlers to work.
 */
using LearnNote.Commom.System;
using Nick.WPF.UIControls.Utils;
using SwitchPlug.Controls;
using SwitchPlug.Commom.Cache;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SwitchPlug.SystemWindows.Controller
{
    /// <summary>
    /// ControllerWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ControllerWindow : Window
    {
        private static ControllerWindow _this;
        private WindowSupport windowSupport;
        private SwitchView switchView;
        private ControllerWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 获取控制窗口的唯一实例
        /// </summary>
        /// <returns></returns>
        public static ControllerWindow GetInstance(SwitchView _switchView = null)
        {
            if (_this == null)
            {
                _this = new ControllerWindow();
                // Later calls ignore their argument, so the SwitchView cannot be replaced after
                // the window is created.
                _this.switchView = _switchView;
            }
            return _this;
        }

        public void FirstLoadShow()
        {
            if (DictCache.GetInstance().config.basic.showController)
            {
                ShowView();
            }
        }
        /// <summary>
        /// 左上角改变窗口的可见模式
        /// </summary>
        public void ChangeVisible()
        {
            // The setting is read at call time, so the window follows whatever value the config
            // holds when this runs.
            if (DictCache.GetInstance().config.basic.showController)
            {
                //显示控制窗口
                ShowView();
            }
            else
            {
                //隐藏控制窗口
                Hide();
            }
        }

        /// <summary>
        /// 纯展示逻辑，不会关联任何配置
        /// </summary>
        public void ShowView()
        {
            Show();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            windowSupport = new WindowSupport(this);
        }


        /// <summary>
        /// 更新当前源
        /// </summary>
        /// <param name="sourceName"></param>
        public void UpdateSource(string sourceName)
        {
            lbSourceName.Text = sourceName;
        }

        public void UpdateProgress(string progress)
        {
            lbProgress.Text = progress;
        }

        /// <summary>
        /// The hide and resume buttons both go through ChangeHideMode, which picks the direction
        /// from the current width.
        /// </summary>
        private void btnHide_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ChangeHideMode();
        }
        private void btnRefresh_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            switchView.RestartSwitch();
        }

        private void btnMoveLast_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            switchView.MoveLast();
        }

        private void btnMoveNext_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            switchView.MoveNext();
        }
        private void btnResume_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ChangeHideMode();
        }
        /// <summary>
        /// 改变隐藏模式，顺便弹出主窗口
        /// </summary>
        public void ChangeHideMode()
        {
            // The window width is the only record of the mode. At 450, which is above 100, the
            // window collapses to a 40-wide strip that shows gridLayerRun. At 40, the next call
            // restores 450 and gridLayer1. The keepPause flag and the main window's visibility
            // switch along with it.
            if (this.Width > 100)
            {
                switchView.keepPause = true;
                DictCache.GetInstance().mainWindow.Hide();

                gridLayer1.Visibility = Visibility.Collapsed;
                gridLayerRun.Visibility = Visibility.Visible;

                this.Width = 40;
            }
            else
            {
                switchView.keepPause = false;
                gridLayer1.Visibility = Visibility.Visible;
                gridLayerRun.Visibility = Visibility.Collapsed;

                this.Width = 450;
                DictCache.GetInstance().mainWindow.Show();
            }
        }
    }
}
