/*
 * Minimal word entry with only WordId and Word, both strings that start null.
 */
namespace LearnNote.Model
{
    public class SimpleNoteItem
    {
        public string WordId
        {
            get;
            set;
        }

        public string Word
        {
            get;
            set;
        }
    }
}
