/*
 * Handles the controller window's toolbar buttons, each forwarding to the barrage window held by
 * DictCache. Pause and resume-pause toggle the barrage and swap which of the two buttons is
 * visible. controlPause records that the last pause came from the toolbar, and ChangeOnlyPause
 * reads it to choose between resuming and pausing. Hide and resume call the window-level pause and
 * resume. PauseMode and RunMode shrink or widen the toolbar itself.
 */
using BarragePlug.commom;
using BarragePlug.SystemWindows.Toast;
using System.Windows;
using System.Windows.Input;
namespace BarragePlug.SystemWindows.Controller
{
    //工具栏里的功能响应
    public class ToolSupport
    {
        private ControllerWindow window;
        /// <summary>
        /// Only BtnPause_MouseUp sets this to true; both resume handlers clear it.
        /// </summary>
        public bool controlPause = false; //该标识表示上一次暂停操作是由toolbar按钮触发的

        public ToolSupport(ControllerWindow _window)
        {
            window = _window;

            window.btnRefresh.MouseUp += BtnRefresh_MouseUp;
            window.btnAreaSetting.MouseUp += BtnAreaSetting_MouseUp;
            window.btnPause.MouseUp += BtnPause_MouseUp;
            window.btnResume.MouseUp += BtnResume_MouseUp;
            window.btnHide.MouseUp += BtnHide_MouseUp;
            window.btnResumePause.MouseUp += BtnResumePause_MouseUp;
        }

        private void BtnHide_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Hide changes no button visibility and leaves controlPause as it was.
            DictCache.GetInstance().BarrageWindow.PauseBarrageWindow();
        }

        private void BtnResume_MouseUp(object sender, MouseButtonEventArgs e)
        {
            DictCache.GetInstance().BarrageWindow.ResumeBarrageWindow();

            window.btnPause.Visibility = Visibility.Visible;
            window.btnResumePause.Visibility = Visibility.Collapsed;
            // Leaves the toolbar in its unpaused state, with the same button swap as resume-pause.
            controlPause = false;
        }

        private void BtnResumePause_MouseUp(object sender, MouseButtonEventArgs e)
        {
            DictCache.GetInstance().BarrageWindow.ResumeBarrage();

            window.btnPause.Visibility = Visibility.Visible;
            window.btnResumePause.Visibility = Visibility.Collapsed;
            controlPause = false;
        }

        public void ChangeOnlyPause()
        {
            if (controlPause)
            {
                // Passing null is fine because the handlers never read sender or args. If the
                // toolbar paused last, this resumes; otherwise it pauses.
                BtnResumePause_MouseUp(null, null);
            }
            else
            {
                BtnPause_MouseUp(null, null);
            }
        }

        private void BtnPause_MouseUp(object sender, MouseButtonEventArgs e)
        {
            DictCache.GetInstance().BarrageWindow.PauseBarrage();

            window.btnPause.Visibility = Visibility.Collapsed;
            window.btnResumePause.Visibility = Visibility.Visible;
            controlPause = true;
        }

        private void BtnAreaSetting_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var barrageWindow = DictCache.GetInstance().BarrageWindow;
            barrageWindow.resizeSupport.OpenResize();
        }

        private void BtnRefresh_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var barrageWindow = DictCache.GetInstance().BarrageWindow;
            barrageWindow.RestartBarrage();
            // The toast is shown after the restart call returns.
            ToastWindow.GetInstance().Normal("刷新弹幕成功");
        }

        public void PauseMode()
        {
            window.stackInfo.Visibility = Visibility.Collapsed;
            window.stackRight.Visibility = Visibility.Collapsed;
            window.btnResume.Visibility = Visibility.Visible;
            // At 40 units wide only the resume button remains visible; RunMode restores 370.
            window.Width = 40;
        }
        public void RunMode()
        {
            window.stackInfo.Visibility = Visibility.Visible;
            window.stackRight.Visibility = Visibility.Visible;
            window.btnResume.Visibility = Visibility.Collapsed;
            window.Width = 370;
        }
    }
}
