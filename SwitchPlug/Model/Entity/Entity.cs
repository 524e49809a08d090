namespace SwitchPlug.Model.Entity
{
    /// <summary>
    /// 所有接口均返回这个格式的JSON
    /// </summary>
    public class ApiResult
    {
        public bool success { get; set; }
        public string data { get; set; }
    }

    /// <summary>
    /// The host's answer once its card closes: remove is true when the word leaves the list.
    /// </summary>
    public class ResCardViewResult
    {
        public bool remove { get; set; }
    }
}
