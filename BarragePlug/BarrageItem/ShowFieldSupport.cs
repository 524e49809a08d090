/*
 * Builds the barrage text from the data source's enabled showFields in order. The first enabled
 * field is the primary value, and the rest are joined with single spaces as the sub value. A field
 * with condition "mouseEnter" gives an empty string unless mouseEnter is true.
 */
using BarragePlug.commom;
using LearnNote.Model;
using System.Linq;
using System.Text;

namespace BarragePlug.BarrageItem
{
    /// <summary>
    /// 用于展示文本字段处理
    /// </summary>
    public class ShowFieldSupport
    {
        private BarrageItemView barrage;

        public ShowFieldSupport(BarrageItemView _barrage)
        {
            barrage = _barrage;
        }

        /// <summary>
        /// 得到主要字段
        /// </summary>
        public string GetPrimaryValue(bool mouseEnter)
        {
            // 弹幕只展示开关状态字段
            NoteField field =  DictCache.GetInstance().DataSource.showFields.Where(p => p.enable).FirstOrDefault();
            // With no enabled field the primary text is empty.
            if (field == null) return "";
            return GetFieldText(field, mouseEnter);
        }

        public string GetSubValue(bool mouseEnter)
        {
            // 弹幕只展示开关状态字段
            NoteField[] fields = DictCache.GetInstance().DataSource.showFields.Where(p => p.enable).Skip(1).ToArray();
            StringBuilder sb = new StringBuilder();
            foreach (var f in fields)
            {
                // A space is added only after text exists, but an empty middle field still adds
                // one, so "A", "", "C" becomes "A  C".
                if (sb.Length > 0) sb.Append(" ");

                sb.Append(GetFieldText(f, mouseEnter));
            }
            return sb.ToString();
        }

        private string GetFieldText(NoteField field, bool mouseEnter)
        {
            if (field.condition == "mouseEnter")
            {
                if (!mouseEnter) return "";
            }
            return DictCache.GetInstance().DataSource.GetFieldContent(field, barrage.DataModel);
        }

    }
}
