/*
 * Defines NoteItem, a note entry with word text, symbol, translation, book id, a Collected integer
 * and an isLoadedRes flag, and WordResItem, which holds word details plus a list of
 * ExampleSentence objects.
 */
using System.Collections.Generic;

namespace LearnNote.Model
{
    public class NoteItem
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
        public string Symbol
        {
            get;
            set;
        }
        public string Translate
        {
            get;
            set;
        }
        public string BookId
        {
            get;
            set;
        }
        /// <summary>
        /// Held as an int rather than a bool, and the shown code puts no limit on its range.
        /// </summary>
        public int Collected
        {
            get;
            set;
        }
        public bool isLoadedRes { get; set; }
    }

    public class WordResItem {
        public string WordId { get; set; }
        public string Word { get; set; }
        public string Translate { get; set; }
        public string Symbol { get; set; }
        /// <summary>
        /// Starts null, not empty, so callers must create the list before adding examples.
        /// </summary>
        public List<ExampleSentence> ListExamples { get; set; }
    }
}
