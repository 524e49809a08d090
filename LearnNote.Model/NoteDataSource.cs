/*
 * Groups one DataSource with lists of NoteItem, WordResItem and NoteField entries, and every list
 * starts null, so callers must assign them before use.
 */
using System.Collections.Generic;

namespace LearnNote.Model
{
    public class NoteDataSource
    {
        public DataSource source { get; set; }
        public List<NoteItem> listData
        {
            get;
            set;
        }
        public List<WordResItem> listResItem { get; set; }
        public List<NoteField> showFields { get; set; }
        public List<NoteField> tipFields { get; set; }

        /// <summary>
        /// Ignores both arguments and always returns an empty string, never null.
        /// </summary>
        public string GetFieldContent(NoteField field, NoteItem noteItem)
        {
            return "";
        }
    }

    public class NoteField{
        public string fieldName { get; set; }
        public bool enable { get; set; }
        public string fieldStyle { get; set; }
        public string condition { get; set; }
    }
}
