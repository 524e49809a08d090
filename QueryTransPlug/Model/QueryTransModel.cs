namespace QueryTransPlug.Model
{
    /// <summary>
    /// One suggestion for the typed word; the lowercase names are the host's JSON fields.
    /// </summary>
    public class SuggestOption
    {
        public string word { get; set; }
        public string translate { get; set; }
    }

    public class TransResult
    {
        public string Target { get; set; }
    }

    /// <summary>
    /// A notebook a word can be saved to.
    /// </summary>
    public class WordBook
    {
        public string BookId { get; set; }
        public string BookName { get; set; }
    }
}
