/*
 * Single shared holder for the loaded plug configuration and the three API clients, created lazily
 * on first access. Its properties stay null until some caller assigns them.
 */
using StickyPlug.Commom.API;
using StickyPlug.Model;

namespace StickyPlug.Commom.Cache
{
    public class DictCache
    {
        private static DictCache _this;
        private DictCache()
        {

        }
        public static DictCache GetInstance()
        {
            if (_this == null)
            {
                _this = new DictCache();
            }
            return _this;
        }

        /// <summary>
        /// 全局配置项
        /// </summary>
        public PlugConfig LocalConfig { get; set; }

        public ConfigAPI ConfigAPI { get; set; }

        public StickyItemAPI StickyItemAPI { get; set; }

        public InteractiveAPI InteractiveAPI { get; set; }
    }
}
