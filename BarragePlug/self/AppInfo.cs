/*
 * Holds the barrage plug-in's application key as a static field.
 */
namespace BarragePlug.self
{
    //应用程序配置信息
    public class AppInfo
    {
        public static string AppKey = "BarragePlugForWindows";
    }
}
