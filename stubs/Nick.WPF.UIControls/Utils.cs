// Part of the Nick.WPF.UIControls replacement (see Controls.cs): the helpers the plug-ins call.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Nick.WPF.UIControls.Utils
{
    public static class AnimationUtils
    {
        /// <summary>
        /// Animates the element's opacity from one value to another, then calls completed.
        /// </summary>
        public static void OpacityAnimation(UIElement element, double from, double to, TimeSpan duration, Action completed = null)
        {
            var animation = new DoubleAnimation(from, to, duration);
            if (completed != null)
            {
                animation.Completed += (s, e) => completed();
            }
            element.BeginAnimation(UIElement.OpacityProperty, animation);
        }
    }

    public static class PanelExtensions
    {
        /// <summary>
        /// Makes the panel hold exactly count children of T: extra ones are removed from the end,
        /// missing ones are created and handed to onCreate once, so reused children keep their set-up.
        /// </summary>
        public static void SetChildrenElem<T>(this Panel panel, int count, Action<T> onCreate) where T : UIElement, new()
        {
            while (panel.Children.Count > count)
            {
                panel.Children.RemoveAt(panel.Children.Count - 1);
            }
            while (panel.Children.Count < count)
            {
                var child = new T();
                onCreate?.Invoke(child);
                panel.Children.Add(child);
            }
        }
    }
}
