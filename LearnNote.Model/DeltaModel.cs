/*
 * Pairs an insert string with a DeltaAttribute, in which bold defaults to false and the nullable
 * header stays null unless set.
 */
namespace LearnNote.Model
{
    public class DeltaModel
    {
        public string insert
        {
            get;
            set;
        }
        public DeltaAttribute attributes
        {
            get;
            set;
        }
    }

    public class DeltaAttribute
    {
        public bool bold { get; set;}
        public int? header { get; set; }
    }
}
