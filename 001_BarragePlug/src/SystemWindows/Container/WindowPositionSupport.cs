using BarragePlug.Model;
using BarragePlug.SystemWindows.Construct;
using BarragePlug.SystemWindows.Container.Views;
using BarragePlug.SystemWindows.Loading;
using System.Windows;

namespace BarragePlug.SystemWindows.Container
{
    class WindowPositionSupport
    {
        /// <summary>
        /// Private constructor and no members, so this class cannot be created.
        /// </summary>
        private WindowPositionSupport()
        {

        }
    }
}
