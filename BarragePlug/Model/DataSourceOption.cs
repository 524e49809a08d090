namespace BarragePlug.Model
{
    /// <summary>
    /// The note options held as JSON in DataSource.Data; nothing reads a member of it yet, so it
    /// holds none.
    /// </summary>
    public class DataSourceOption
    {
    }

    /// <summary>
    /// The host's answer once its review or resource card closes: remove is true when the word
    /// leaves the list.
    /// </summary>
    public class ResCardViewResult
    {
        public bool remove { get; set; }
    }
}
