using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace LearnNote.Commom.Controls
{
    /// <summary>
    /// A text block whose FormattedText draws the spans between pairs of "**" bold, e.g.
    /// "a **b** c" gives "a ", bold "b", " c"; an unpaired "**" stays as text.
    /// </summary>
    public class FormattedTextBlock : TextBlock
    {
        private string formattedText = "";

        public string FormattedText
        {
            get { return formattedText; }
            set
            {
                formattedText = value ?? "";
                Inlines.Clear();
                int lastIndex = 0;
                while (lastIndex < formattedText.Length)
                {
                    int start = formattedText.IndexOf("**", lastIndex);
                    int end = start < 0 ? -1 : formattedText.IndexOf("**", start + 2);
                    if (end < 0)
                    {
                        Inlines.Add(new Run(formattedText.Substring(lastIndex)));
                        break;
                    }
                    if (start > lastIndex)
                    {
                        Inlines.Add(new Run(formattedText.Substring(lastIndex, start - lastIndex)));
                    }
                    Inlines.Add(new Run(formattedText.Substring(start + 2, end - start - 2)) { FontWeight = FontWeights.Bold });
                    lastIndex = end + 2;
                }
            }
        }
    }
}
