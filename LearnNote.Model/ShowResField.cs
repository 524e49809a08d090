/*
 * Three strings, resName, fieldStyle and fieldValue, with no logic, each starting null.
 */
namespace LearnNote.Model
{
    public class ShowResField
    {
        public string resName { get; set;}
        public string fieldStyle { get; set;}
        public string fieldValue { get; set;}
    }
}
