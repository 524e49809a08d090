/*
 * Style data for sticky notes. A StickyStyle sets the background, corner radius, padding and text
 * styles for the word, symbol and translation lines. StickyStyleGroup is the grouped input that
 * StickyStyleManager.InitStyle flattens. MenuStyleGroup and MenuStyleItem are the menu form it
 * builds, where index points into the flat style list.
 */
using System.Collections.Generic;

namespace StickyPlug.Model
{
    public class StickyStyle
    {
        public string name { get; set; }
        public string backColor { get; set; }
        public double radius { get; set; }
        public string padding { get; set; }

        public TextStyle wordStyle { get; set; }
        public TextStyle symoblStyle { get; set; }
        public TextStyle translateStyle { get; set; }

    }
    public class TextStyle
    {
        public string textColor { get; set; }
        public double textSize { get; set; }
        public bool fontBold { get; set; }
        public string fontFamily { get; set; }

        public string shadowColor { get; set; }
        public bool enableShadow { get; set; }
    }

    public class StickyStyleGroup
    {
        public string name { get; set; }

        public List<StickyStyle> items { get; set; }
    }

    public class MenuStyleGroup
    {
        public string name { get; set; }

        public List<MenuStyleItem> items { get; set; }
    }
    public class MenuStyleItem
    {
        public string name { get; set; }

        public int index { get; set; }
    }
}
