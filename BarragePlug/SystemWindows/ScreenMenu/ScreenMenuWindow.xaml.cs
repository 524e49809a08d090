/*
 * Code-behind for a screen menu window that only loads its XAML layout and adds no behavior of its
 * own.
 */
using LearnNote.Commom.System;
using System.Windows;
using System.Windows.Controls;

namespace BarragePlug.SystemWindows.ScreenMenu
{
    /// <summary>
    /// ScreenMenuWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ScreenMenuWindow : Window
    {
        public ScreenMenuWindow()
        {
            InitializeComponent();
            
        }

    }
}
