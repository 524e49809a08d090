/*
 * Data record for one sticky: its position, visibility, style index, word texts and a free-form
 * Extend string. GetExtendAttribute parses Extend as JSON into StickyExtendAttribute on first call
 * and caches the result, so later edits to Extend are not reflected.
 */
using Newtonsoft.Json;

namespace StickyPlug.Model
{
    //数据实体对象
    public class StickyItem
    {

        public string StickyId { get; set; } = "";
        public int PointX { get; set; }
        public int PointY { get; set; }
        public int Visible { get; set; }
        public int StyleIndex { get; set; }

        public string Word { get; set; } = "";

        public string Symbol { get; set; } = "";
        public string Translate { get; set; } = "";
        public string Language { get; set; } = "";
        public string Source { get; set; }

        public string Extend { get; set; } = "";

        public string CreateTime { get; set; } = "";
        public string StateGuid { get; set; } = "";

        private StickyExtendAttribute extendAttribute { get; set; }
        public StickyExtendAttribute GetExtendAttribute()
        {
            if (extendAttribute != null)
            {
                return extendAttribute;
            }
            // An empty Extend, which is also its default value, yields a fresh empty attribute
            // without any parsing.
            if (Extend == "")
            {
                extendAttribute = new StickyExtendAttribute();
                return extendAttribute;
            }


            // If the text is the JSON literal null, the result is null and is not cached, so
            // parsing repeats on the next call.
            extendAttribute = JsonConvert.DeserializeObject<StickyExtendAttribute>(Extend);
            return extendAttribute;
        }
    }

    /// <summary>
    /// Parsed form of StickyItem.Extend; nothing reads a member of it yet, so it holds none.
    /// </summary>
    public class StickyExtendAttribute
    {
    }
}
