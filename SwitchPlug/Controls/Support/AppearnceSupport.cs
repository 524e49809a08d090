/*
 * Applies the appearance and layout settings held in the shared DictCache config to one
 * SwitchView: its border, background, opacity, padding, alignment, font size, orientation and the
 * styles of its two inner views. The constructor calls UpdateView with an empty key. That reaches
 * the default branch, which applies most settings at once. Later calls pass the name of one
 * changed setting, so only the matching properties are rewritten. The config is read again on
 * every call rather than kept in a field, so each call sees the current values.
 */
using LearnNote.Commom.Controls;
using LearnNote.Commom.Image;
using LearnNote.Commom.System;
using LearnNote.Model;
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SwitchPlug.Controls.Support
{
    public class AppearnceSupport
    {
        /// <summary>
        /// The view whose border, grid, viewMain and viewSecond are changed; it is set once in the
        /// constructor and never replaced.
        /// </summary>
        SwitchView switchView;
        public AppearnceSupport(SwitchView _view)
        {
            switchView = _view;
            // Runs the full default refresh so the view starts out matching the config before any
            // single-key update arrives.
            UpdateView();
        }

        /// <summary>
        /// 更新配置
        /// </summary>
        public void UpdateView(string key="")
        {
            // Fetched before the switch because most branches read from it; UpdateBackground and
            // UpdateAlignType fetch it again themselves.
            var config = Commom.Cache.DictCache.GetInstance().config;
            switch (key)
            {
                case "appearnce.backgroundImage":
                    UpdateBackground();
                    break;
                case "appearnce.backgroundColor":
                    UpdateBackground();
                    break;
                case "appearnce.textColor":
                    break;
                case "appearnce.opacity":
                    // The config holds opacity as a percentage, and WPF expects 0 to 1, so 80
                    // becomes 0.8. The 100d forces floating-point division; an integer 80 / 100
                    // would give 0 and hide the view.
                    switchView.Opacity = config.appearnce.opacity / 100d;
                    break;
                case "appearnce.radius":
                    switchView.border.CornerRadius = new CornerRadius(config.appearnce.radius);
                    break;
                case "appearnce.padding":
                    switchView.border.Padding = new Thickness(config.appearnce.padding.left, config.appearnce.padding.top, config.appearnce.padding.right, config.appearnce.padding.bottom);
                    break;
                // Alignment is only applied through this key. The default branch does not call
                // UpdateAlignType, so the grid keeps its current alignment after a full refresh.
                case "appearnce.alignType":
                    UpdateAlignType();
                    break;
                case "appearnce.textAlign":
                    switchView.viewMain.TextAlign = config.appearnce.textAlign;
                    switchView.viewSecond.TextAlign = config.appearnce.textAlign;
                    break;
                case "appearnce.fontSize":
                    // Font size is likewise only set here. The default branch leaves FontSize as
                    // it is.
                    switchView.FontSize = config.appearnce.fontSize;
                    break;
                // These two keys hit empty cases. That keeps them out of the default branch, which
                // would otherwise re-apply every setting for a change that needs nothing here.
                case "appearnce.fontWeight":
                    break;
                case "basic.flowLayout":
                    switchView.viewMain.UpdateOrientation(config.basic.flowLayout == "vertical" ? Orientation.Vertical : Orientation.Horizontal);
                    // viewSecond copies the orientation viewMain has just received, so the two
                    // views stay alike. This line must run after the one above it, or it would
                    // copy the old orientation.
                    switchView.viewSecond.UpdateOrientation(switchView.viewMain.stack.Orientation);
                    break;
                case "appearnce.borderColor":
                    switchView.border.BorderBrush = ColorUtils.GetColor(config.appearnce.borderColor);
                    break;
                case "appearnce.borderWidth":
                    switchView.border.BorderThickness = new Thickness(config.appearnce.borderWidth);
                    break;
                case "appearnce.symbolTextStyle":
                case "appearnce.wordTextStyle":
                case "appearnce.translateTextStyle":
                    switchView.viewMain.UpdateStyle();
                    switchView.viewSecond.UpdateStyle();
                    break;
                case "appearnce.enableShadow":
                    switchView.viewMain.UpdateStyle();
                    switchView.viewSecond.UpdateStyle();
                    break;
                case "basic.symbolVisible":
                // A change to any of these four settings makes both views recompute which fields
                // they show.
                case "basic.delayShowTime":
                case "basic.wordVisible":
                case "basic.translateVisible":
                    switchView.viewMain.UpdateFieldShow(false);
                    switchView.viewSecond.UpdateFieldShow(false);
                    break;
                default:
                    // Reached for an empty key or any key not listed above, and re-applies radius,
                    // text alignment, styles, opacity, padding, orientation, border and background
                    // in one pass.
                    switchView.border.CornerRadius = new CornerRadius(config.appearnce.radius);
                    switchView.viewMain.TextAlign = config.appearnce.textAlign;
                    switchView.viewSecond.TextAlign = config.appearnce.textAlign;
                    switchView.viewMain.UpdateStyle();
                    switchView.viewSecond.UpdateStyle();
                    switchView.Opacity = config.appearnce.opacity / 100d;
                    switchView.border.Padding = new Thickness(config.appearnce.padding.left, config.appearnce.padding.top, config.appearnce.padding.right, config.appearnce.padding.bottom);
                    switchView.viewMain.UpdateOrientation(config.basic.flowLayout == "vertical" ? Orientation.Vertical : Orientation.Horizontal);
                    switchView.viewSecond.UpdateOrientation(switchView.viewMain.stack.Orientation);
                    switchView.border.BorderBrush = ColorUtils.GetColor(config.appearnce.borderColor);
                    switchView.border.BorderThickness = new Thickness(config.appearnce.borderWidth);
                    UpdateBackground();
                    break;
            }
        }

        /// <summary>
        /// 设置位置
        /// </summary>
        public void UpdateAlignType()
        {
            // Maps one of nine position names to a horizontal part (start, center, end → Left,
            // Center, Right) and a vertical part (Top, Center, Bottom). For example, "endBottom"
            // places the grid at Right, Bottom. Any other value leaves the current alignment
            // unchanged.
            string alignType = Commom.Cache.DictCache.GetInstance().config.appearnce.alignType;
            switch (alignType)
            {
                case "startTop":
                    switchView.grid.HorizontalAlignment = HorizontalAlignment.Left;
                    switchView.grid.VerticalAlignment = VerticalAlignment.Top;
                    break;
                case "startCenter":
                    switchView.grid.HorizontalAlignment = HorizontalAlignment.Left;
                    switchView.grid.VerticalAlignment = VerticalAlignment.Center;
                    break;
                case "startBottom":
                    switchView.grid.HorizontalAlignment = HorizontalAlignment.Left;
                    switchView.grid.VerticalAlignment = VerticalAlignment.Bottom;
                    break;
                case "centerTop":
                    switchView.grid.HorizontalAlignment = HorizontalAlignment.Center;
                    switchView.grid.VerticalAlignment = VerticalAlignment.Top;
                    break;
                case "centerCenter":
                    switchView.grid.HorizontalAlignment = HorizontalAlignment.Center;
                    switchView.grid.VerticalAlignment = VerticalAlignment.Center;
                    break;
                case "centerBottom":
                    switchView.grid.HorizontalAlignment = HorizontalAlignment.Center;
                    switchView.grid.VerticalAlignment = VerticalAlignment.Bottom;
                    break;
                case "endTop":
                    switchView.grid.HorizontalAlignment = HorizontalAlignment.Right;
                    switchView.grid.VerticalAlignment = VerticalAlignment.Top;
                    break;
                case "endCenter":
                    switchView.grid.HorizontalAlignment = HorizontalAlignment.Right;
                    switchView.grid.VerticalAlignment = VerticalAlignment.Center;
                    break;
                case "endBottom":
                    switchView.grid.HorizontalAlignment = HorizontalAlignment.Right;
                    switchView.grid.VerticalAlignment = VerticalAlignment.Bottom;
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// 更新背景颜色
        /// </summary>
        public void UpdateBackground()
        {
            // A background image takes priority over the background colour, so the colour only
            // shows when no image is set.
            var config = Commom.Cache.DictCache.GetInstance().config;

            if (!string.IsNullOrEmpty(config.appearnce.backgroundImage))
            {
                ImageBrush imageBrush = new ImageBrush();
                // The image is stored in the config as a base64 string and decoded on each call.
                // The brush is created fresh each time and not reused.
                imageBrush.ImageSource = ImageUtils.LoadImageFromBase64(config.appearnce.backgroundImage);
                switchView.border.Background = imageBrush;
            }
            else
            {
                // Used when backgroundImage is null or empty.
                switchView.border.Background = ColorUtils.GetColor(config.appearnce.backgroundColor);
            }
        }
    }
}
