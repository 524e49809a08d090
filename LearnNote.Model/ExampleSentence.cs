/*
 * Holds two strings, amp and trans, both null until assigned, with no logic.
 */
namespace LearnNote.Model
{
    public class ExampleSentence
    {
        public string amp
        {
            get;
            set;
        }
        public string trans
        {
            get;
            set;
        }
    }
}
