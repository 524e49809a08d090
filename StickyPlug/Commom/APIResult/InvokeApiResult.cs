/*
 * Generic command reply: a success flag plus an optional data string.
 */
namespace StickyPlug.Commom.APIResult
{
    public class InvokeApiResult
    {
        public bool success { get; set; }
        public string data { get; set; }
    }
}
