/*
 * Reply shape for most interactive calls: a success flag plus a string data payload.
 */
namespace BarragePlug.api.responses
{
    /// <summary>
    /// 所有接口均返回这个格式的JSON
    /// </summary>
    public class ApiResult
    {
        public bool success { get; set; }
        public string data { get; set; }

        public ApiResult() { }
    }
}
