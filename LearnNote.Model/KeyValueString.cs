/*
 * A key and value pair of strings with no validation, both starting null.
 */
namespace LearnNote.Model
{
    public class KeyValueString
    {
        public string key
        {
            get;
            set;
        }
        public string value
        {
            get;
            set;
        }
    }
}
