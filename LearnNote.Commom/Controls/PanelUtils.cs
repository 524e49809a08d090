using Nick.WPF.UIControls.Utils;
using System;
using System.Windows;
using System.Windows.Controls;

namespace LearnNote.Commom.Controls
{
    /// <summary>
    /// Corners a menu button rounds: the first button its left ones, the last its right ones.
    /// </summary>
    public enum CornerType
    {
        NotCorner,
        HaveLeftCorner,
        HaveRightCorner
    }

    public static class PanelUtils
    {
        /// <summary>
        /// Makes the panel hold exactly count children of T, handing each new one to onCreate.
        /// </summary>
        public static void SetChildrenElem<T>(Panel panel, int count, Action<T> onCreate) where T : UIElement, new()
        {
            panel.SetChildrenElem(count, onCreate);
        }

        public static void SetChildrenElemEx<T>(this Panel panel, int count, Action<T> onCreate) where T : UIElement, new()
        {
            panel.SetChildrenElem(count, onCreate);
        }
    }
}
