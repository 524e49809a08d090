// Small working replacement of the outside WPF toolkit Nick.WPF.UIControls, not the toolkit itself:
// only the controls and members that the plug-ins call. The icons are placeholder shapes with no art.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Nick.WPF.UIControls.Component.Controls
{
    /// <summary>
    /// An icon; its art is a placeholder circle painted with Fill, grey while no Fill is set.
    /// </summary>
    public class SvgIcon : Border
    {
        private readonly Ellipse shape = new Ellipse { Fill = Brushes.Gray };
        private Brush fill;

        public SvgIcon()
        {
            Width = 16;
            Height = 16;
            // Transparent rather than null, so the whole icon square takes the mouse.
            Background = Brushes.Transparent;
            Child = shape;
        }

        public Brush Fill
        {
            get { return fill; }
            set
            {
                fill = value;
                shape.Fill = value ?? Brushes.Gray;
            }
        }
    }

    /// <summary>
    /// An icon that is clicked like a button.
    /// </summary>
    public class SvgButton : SvgIcon
    {
        public SvgButton()
        {
            Cursor = Cursors.Hand;
        }
    }

    /// <summary>
    /// A text block that draws the first occurrence of HiText inside Text in HiBrush.
    /// </summary>
    public class HighTextBlack : TextBlock
    {
        private string text = "";
        private string hiText = "";

        public new string Text
        {
            get { return text; }
            set
            {
                text = value ?? "";
                UpdateForeColor();
            }
        }

        public string HiText
        {
            get { return hiText; }
            set
            {
                hiText = value ?? "";
                UpdateForeColor();
            }
        }

        /// <summary>
        /// Shown as the tip of the text.
        /// </summary>
        public string HiTip
        {
            get { return ToolTip as string; }
            set { ToolTip = string.IsNullOrEmpty(value) ? null : value; }
        }

        public Brush HiBrush { get; set; }

        /// <summary>
        /// Draws the text again: the HiText part in HiBrush, the rest in Foreground.
        /// </summary>
        public void UpdateForeColor()
        {
            Inlines.Clear();
            int index = hiText == "" ? -1 : text.IndexOf(hiText, StringComparison.OrdinalIgnoreCase);
            if (index < 0)
            {
                Inlines.Add(new Run(text));
                return;
            }
            Inlines.Add(new Run(text.Substring(0, index)));
            Inlines.Add(new Run(text.Substring(index, hiText.Length)) { Foreground = HiBrush ?? Foreground });
            Inlines.Add(new Run(text.Substring(index + hiText.Length)));
        }
    }

    /// <summary>
    /// A text box with key events: Enter, Ctrl+Enter, every key, and each change of the text.
    /// </summary>
    public class Input : UserControl
    {
        private TextBox txtBox;

        public new event EventHandler OnKeyDown;
        public event Action OnEnterKey;
        public event Action OnCtrlEnterKey;
        public event Action<string> OnTextChange;

        public Input()
        {
            txtBox = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };
            txtBox.PreviewKeyDown += TxtBox_PreviewKeyDown;
            txtBox.TextChanged += (s, e) => OnTextChange?.Invoke(txtBox.Text);
            Content = txtBox;
        }

        public string Text
        {
            get { return txtBox.Text; }
            set { txtBox.Text = value; }
        }

        public void SetFocus()
        {
            txtBox.Focus();
            Keyboard.Focus(txtBox);
            txtBox.CaretIndex = txtBox.Text.Length;
        }

        private void TxtBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            OnKeyDown?.Invoke(this, e);
            if (e.Key != Key.Enter)
            {
                return;
            }
            if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
            {
                if (OnCtrlEnterKey != null)
                {
                    e.Handled = true;
                    OnCtrlEnterKey();
                }
            }
            else if (OnEnterKey != null)
            {
                e.Handled = true;
                OnEnterKey();
            }
        }
    }
}
