/*
 * Drives the removal fade and the click and double-click pulse effects for one barrage item view.
 * Remove disables the item, fades its opacity to 0 over half a second, and then asks the shared
 * window from DictCache to remove it. Both click effects show the overlay border and tint it. They
 * then scale the item's scale transform from 1 to 20 while fading the overlay from 1 to 0 over 400
 * ms. When the scale animation completes, Anim_Completed collapses the overlay and sets its
 * opacity back to 1.
 */
using BarragePlug.commom;
using LearnNote.Commom.Image;
using Nick.WPF.UIControls.Utils;
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace BarragePlug.BarrageItem
{
    /// <summary>
    /// 动画效果支持
    /// </summary>
    public class AnimationSupport
    {
        BarrageItemView barrage;
        public AnimationSupport(BarrageItemView _barrage)
        {
            this.barrage = _barrage;
        }

        /// <summary>
        /// 弹幕移除动画
        /// </summary>
        public void Remove()
        {
            // Disabling first means the item stops taking input while it fades out.
            barrage.IsEnabled = false;
            AnimationUtils.OpacityAnimation(barrage, barrage.Opacity, 0, TimeSpan.FromSeconds(0.5), () => {
                // Runs only after the fade completes, and names the item to the window by its
                // GetHashCode value.
                DictCache.GetInstance().BarrageWindow.RemoveBarrage(barrage.GetHashCode());
            });
        }

        /// <summary>
        /// 播放点击动画
        /// </summary>
        public void PlayClickAnimation()
        {
            barrage.borderAnimation.Visibility = System.Windows.Visibility.Visible;
            barrage.borderAnims.Background = ColorUtils.GetColor("#64FFFFFF");
            // The same animation object drives both ScaleX and ScaleY, so the item grows evenly to
            // 20 times its size.
            DoubleAnimation scaleAnim = new DoubleAnimation(1, 20,TimeSpan.FromMilliseconds(400));
            DoubleAnimation fadeAnim = new DoubleAnimation(1, 0, TimeSpan.FromMilliseconds(400));
            // Only the scale animation carries the completion handler; the fade has the same 400
            // ms duration, so both end together.
            scaleAnim.Completed += Anim_Completed;
            barrage.scaleTrans.BeginAnimation(ScaleTransform.ScaleXProperty, scaleAnim);
            barrage.scaleTrans.BeginAnimation(ScaleTransform.ScaleYProperty, scaleAnim);
            barrage.borderAnims.BeginAnimation(DockPanel.OpacityProperty, fadeAnim);
                
        }

        private void Anim_Completed(object sender, EventArgs e)
        {
            barrage.borderAnimation.Visibility = System.Windows.Visibility.Collapsed;
            barrage.borderAnims.Opacity = 1;
        }

        /// <summary>
        /// 播放双击动画
        /// </summary>
        public void PlayDoubleClickAnimation()
        {
            barrage.borderAnimation.Visibility = System.Windows.Visibility.Visible;
            // Same sequence as the click animation; only the overlay tint differs.
            barrage.borderAnims.Background = ColorUtils.GetColor("#64FF0000");
            DoubleAnimation scaleAnim = new DoubleAnimation(1, 20,TimeSpan.FromMilliseconds(400));
            DoubleAnimation fadeAnim = new DoubleAnimation(1, 0, TimeSpan.FromMilliseconds(400));
            scaleAnim.Completed += Anim_Completed;
            barrage.scaleTrans.BeginAnimation(ScaleTransform.ScaleXProperty, scaleAnim);
            barrage.scaleTrans.BeginAnimation(ScaleTransform.ScaleYProperty, scaleAnim);
            barrage.borderAnims.BeginAnimation(DockPanel.OpacityProperty, fadeAnim);
        }

    }
}
