using System.Collections.Generic;

namespace BarragePlug.Model
{
    /// <summary>
    /// The plug-in's config as the host sends it; the lowercase names are its JSON fields.
    /// </summary>
    public class BarrageConfig
    {
        public BasicConfig basic { get; set; }
        public BarrageStyleConfig style { get; set; }
        public AreaConfig area { get; set; }
        public Controller controller { get; set; }
        public MouseInteractive mouseInteractive { get; set; }
        public BarrageTriggle triggle { get; set; }
        public TipViewSetting tipView { get; set; }
    }

    public class BasicConfig
    {
        public int showNum { get; set; }
        public int moveSpeed { get; set; }
        public int opacity { get; set; }
        public int verticalSpace { get; set; }
        public int horizontalSpace { get; set; }
        public int barrageRowCount { get; set; }
        public int renderType { get; set; }
        public int barrageType { get; set; }
        public string flowLayout { get; set; }
        public string statusController { get; set; }
        public string wordVisible { get; set; }
        public string symbolVisible { get; set; }
        public string translateVisible { get; set; }
    }

    public class BarrageStyleConfig
    {
        public double fontSize { get; set; }
        public double subFontSize { get; set; }
        public bool fontBold { get; set; }
        public int index { get; set; }
        public int radius { get; set; }
        public List<BarrageStyleGroup> listGroup { get; set; }

        private static BarrageStyle defaultStyle;

        /// <summary>
        /// The style at index, counted flat across the groups' items (groups of 2 and 3 give
        /// 0,1 and 2,3,4); past the end, one shared default.
        /// </summary>
        public BarrageStyle GetStyleItem()
        {
            int flat = 0;
            foreach (var group in listGroup ?? new List<BarrageStyleGroup>())
            {
                foreach (var item in group.items)
                {
                    if (flat++ == index)
                    {
                        return item;
                    }
                }
            }
            if (defaultStyle == null)
            {
                // Almost transparent back, so only the white text shows.
                defaultStyle = new BarrageStyle { name = "default", backColor = "#01000000", textColor = "#FFFFFF", subColor = "#FFFFFF", borderColor = "#00000000", borderWidth = 0 };
            }
            return defaultStyle;
        }
    }

    public class BarrageStyleGroup
    {
        public string name { get; set; }
        public List<BarrageStyle> items { get; set; }
    }

    public class BarrageStyle
    {
        public string name { get; set; }
        public string backColor { get; set; }
        public string textColor { get; set; }
        public string subColor { get; set; }
        public string borderColor { get; set; }
        public double borderWidth { get; set; }
    }

    /// <summary>
    /// The barrage area the user saved; all zero until then.
    /// </summary>
    public class AreaConfig
    {
        public double left { get; set; }
        public double top { get; set; }
        public double width { get; set; }
        public double height { get; set; }

        public bool IsUserSetting()
        {
            return width > 0 && height > 0;
        }
    }

    /// <summary>
    /// The controller bar's saved position.
    /// </summary>
    public class Controller
    {
        public double x { get; set; }
        public double y { get; set; }
    }

    /// <summary>
    /// What each mouse action does: mouseEvent "penetration" or "normal", the others an action key.
    /// </summary>
    public class MouseInteractive
    {
        public string mouseEvent { get; set; }
        public string leftClick { get; set; }
        public string midClick { get; set; }
        public string rightClick { get; set; }
        public string leftDoubleClick { get; set; }
        public string leftDrag { get; set; }
        public string rightDrag { get; set; }
    }

    public class BarrageTriggle
    {
        public bool enable { get; set; }
        public bool showPreviewLine { get; set; }
        public List<TriggleItem> triggles { get; set; }
    }

    /// <summary>
    /// A line at position percent of the width; a word passing it runs value ("PlaySound" or
    /// "PlayWordWithTrans").
    /// </summary>
    public class TriggleItem
    {
        public bool enable { get; set; }
        public double position { get; set; }
        public string value { get; set; }
    }

    public class TipViewSetting
    {
        public string showPosition { get; set; }
        public string backColor { get; set; }
        public string textColor { get; set; }
        public string highColor { get; set; }
        public double fontSize { get; set; }
        public bool fontBold { get; set; }
        public double radius { get; set; }
        public bool showResName { get; set; }
        public double maxWidth { get; set; }
        public TipPadding padding { get; set; }
    }

    public class TipPadding
    {
        public double left { get; set; }
        public double top { get; set; }
        public double right { get; set; }
        public double bottom { get; set; }
    }
}
