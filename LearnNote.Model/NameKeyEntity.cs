/*
 * Two plain holders: NameKeyEntity with name and key strings, and ReviewOption, which adds a color
 * string.
 */
namespace LearnNote.Model
{
    public class NameKeyEntity
    {
        public string name { get; set; }
        public string key { get; set;}
    }

    /// <summary>
    /// 复习选项
    /// </summary>
    public class ReviewOption 
    { 
        public string name { get; set; }
        public string key { get; set; }
        public string color { get; set; }
    }
}
