/*
 * Draws the trigger preview: one narrow vertical Border per configured trigger on the window's
 * preview canvas, each placed at the trigger's percentage of the window width. When the preview
 * line or triggers are turned off, it asks for zero borders instead.
 */
using LearnNote.Commom.Image;
using Nick.WPF.UIControls.Utils;
using System.Windows.Controls;

namespace BarragePlug.MainSupport.BarrageWindowSupport
{
    /// <summary>
    /// 触发器预览
    /// </summary>
    public class TriggerPreivewSupport
    {
        /// <summary>
        /// 主窗口
        /// </summary>
        private MainWindow barrageWindow;
        private Model.BarrageConfig localConfig;
        public TriggerPreivewSupport(MainWindow _barrageWindow)
        {
            barrageWindow = _barrageWindow;
            // This keeps the config object that is current at construction; if DictCache later
            // gets a different LocalConfig object, this instance still reads the old one.
            localConfig = commom.DictCache.GetInstance().LocalConfig;
        }

        /// <summary>
        /// 刷新触发器预览
        /// </summary>
        public void UpdateTriggerPreview()
        {
            if (!localConfig.triggle.showPreviewLine || !localConfig.triggle.enable)
            {//不显示预览线或者不支持触发器
                barrageWindow.triggerPreviewCanvas.SetChildrenElem<Border>(0, border =>
                {
                    border.Width = 2;
                });
                return;
            }

            var listTrigger = localConfig.triggle.triggles;

            // The loop below reads Children[i] by index as a Border, so the canvas must hold at
            // least one Border per trigger after this call.
            barrageWindow.triggerPreviewCanvas.SetChildrenElem<Border>(listTrigger.Count, border =>
            {
                border.Width = 2;
            });
            
            for (int i = 0; i < listTrigger.Count; i++)
            {
                var item = listTrigger[i];
                // The trigger position is a percentage of the window width, e.g. width 800 and
                // position 25 give left 200.
                var left = barrageWindow.Width * (item.position / 100.0d);
                var border = barrageWindow.triggerPreviewCanvas.Children[i] as Border;
                border.Background = item.enable ? System.Windows.Media.Brushes.Red : ColorUtils.GetColor(ColorType.Red);
                // Each line spans the full window height at 30% opacity.
                border.Height = barrageWindow.Height;
                border.Opacity = 0.3;
                border.SetValue(Canvas.LeftProperty, left);
            }
        }
    }
}
