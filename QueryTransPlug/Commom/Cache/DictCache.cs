using QueryTransPlug.Commom.API;
using QueryTransPlug.Model;
using System.Collections.Generic;

namespace QueryTransPlug.Commom.Cache
{
    /// <summary>
    /// Shared holder for the notebooks and the API clients; the window that hosts the views fills it.
    /// </summary>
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

        public List<WordBook> NoteBooks { get; set; }

        public WordAPI WordAPI { get; set; }

        public TranslateAPI TranslateAPI { get; set; }

        public NoteItemAPI NoteItemAPI { get; set; }
    }
}
