/*
 * Lazily creates one WPF window that covers the working area of the monitor under the mouse
 * cursor. GetInstance builds and shows it on first use, and Window_Loaded then creates ScreenMenu,
 * so InitScreen, which sizes the window and calls ScreenMenu.Init, can only run after loading.
 * GetResTipView returns a view element declared in the XAML.
 */
using LearnNote.Commom.System;
using LearnNote.Model;
using System.Windows;
using Screen = System.Windows.Forms.Screen;

namespace BarragePlug.SystemWindows.Container
{
    /// <summary>
    /// Interaction logic for ContainerWindow.xaml
    /// </summary>
    public partial class ContainerWindow : Window
    {
        private static ContainerWindow _this;

        public ScreenMenuSupport ScreenMenu;            //菜单支持    ContainerWindow初始化后创建
        WindowPositionSupport positionSupport;
        

        private ContainerWindow()
        {
            InitializeComponent();
        }

        public static ContainerWindow GetInstance()
        {
            if (_this == null) {
                _this = new ContainerWindow();
                // Show runs only when the instance is first created, so later calls just return
                // the existing window.
                _this.Show();
            }
            return _this;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.ScreenMenu = new ScreenMenuSupport(this);
        }

        //初始化区域
        public void InitScreen()
        {
            //获取鼠标所在屏幕工作区大小
            POINT point = WindowsAPI.GetMousePoint();
            Screen screen = ScreenHelper.GetMouseScreenRectangle(point.X, point.Y);
            // The +1 offset and the -2 on the size leave a one-unit margin on every side: a
            // converted width of 1920 gives a window 1918 wide starting one unit in.
            this.Left = ScreenHelper.CalcRealSize(screen.WorkingArea.Left) + 1; this.Top = ScreenHelper.CalcRealSize(screen.WorkingArea.Top) + 1;
            this.Width = ScreenHelper.CalcRealSize(screen.WorkingArea.Width) - 2; this.Height = ScreenHelper.CalcRealSize(screen.WorkingArea.Height) - 2;

            //初始化功能菜单列表
            this.ScreenMenu.Init();
        }

        ////////////////////////////////////////////

        public Views.TipView.ResTipView GetResTipView()
        {
            return this.resTipView;
        }
    }
}
