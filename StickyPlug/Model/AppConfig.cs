/*
 * Configuration data: a fixed application key, and the plug configuration returned by
 * ConfigAPI.GetPlugConfig, holding the current space id and basic window display settings.
 */
namespace StickyPlug.Model
{
    //应用程序配置信息
    public class AppInfo
    {
        public static string AppKey = "StickyPlugForWindows";

    }

    public class PlugConfig
    {
        public string currentSpaceId { get; set; }
        public BasicConfig basic { get; set; }
    }
    public class BasicConfig
    {
        public string windowLayer { get; set; }

        public int opacity { get; set; }

        public bool mousePenetration { get; set; }
        public bool smartAvoidMouse { get; set; }
        public string symbolVisible { get; set; }
        public string translateVisible { get; set; }
    }
}
