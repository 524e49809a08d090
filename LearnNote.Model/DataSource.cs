/*
 * Plain container of five string properties describing a source, with its content kept as one
 * string in Data, and every property null until assigned.
 */
namespace LearnNote.Model
{
    public class DataSource
    {
        public string SourceId
        {
            get;
            set;
        }
        public string SourceName
        {
            get;
            set;
        }
        public string SourceType
        {
            get;
            set;
        }
        public string ReviewAlgorithmName
        {
            get;
            set;
        }
        public string Data
        {
            get;
            set;
        }
    }
}
