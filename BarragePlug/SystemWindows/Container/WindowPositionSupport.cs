using BarragePlug.Model;
using BarragePlug.SystemWindows.Container.Views;
using System.Windows;

namespace BarragePlug.SystemWindows.Container
{
    /// <summary>
    /// Has no members, and its private constructor blocks creating an instance from outside.
    /// </summary>
    class WindowPositionSupport
    {
        private WindowPositionSupport()
        {

        }
    }
}
