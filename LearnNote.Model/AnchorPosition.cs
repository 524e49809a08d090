/*
 * Mutable holder for X, Y and Height values, all doubles that start at zero and are never checked.
 */
namespace LearnNote.Model
{
    public class AnchorPosition
    {
        public double X
        {
            get;
            set;
        }
        public double Y
        {
            get;
            set;
        }
        public double Height
        {
            get;
            set;
        }
    }
}
