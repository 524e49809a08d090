/*
 * Holds the sticky styles as one flat list alongside a menu tree of named groups. InitStyle walks
 * the groups in order, appending each style together with a menu entry that records its position,
 * so menu index n maps to listStyle[n]. GetStyleItem returns the style at an index, or a shared
 * fallback when the index is past the end.
 */
using StickyPlug.Model;
using System.Collections.Generic;

namespace StickyPlug.Commom.Cache
{
    public class StickyStyleManager
    {
        private static StickyStyleManager _this;
        private  StickyStyleManager()
        {

        }
        public static StickyStyleManager GetInstance()
        {
            if (_this == null)
            {
                _this = new StickyStyleManager();
            }
            return _this;
        }
        private List<StickyStyle> listStyle = new List<StickyStyle>();

        private StickyStyle defaultStyle;

        private List<MenuStyleGroup> listMenuGroups = new List<MenuStyleGroup>();

        public void InitStyle(List<StickyStyleGroup> listGroup)
        {
            // The counter runs across groups rather than per group: groups of 2 and 3 styles give
            // menu indexes 0,1 then 2,3,4.
            int showIndex = 0;
            foreach (var group in listGroup)
            {
                MenuStyleGroup menuGroup = new MenuStyleGroup();
                menuGroup.name = group.name;
                menuGroup.items = new List<MenuStyleItem>();
                foreach (var item in group.items)
                {
                    listStyle.Add(item);
                    menuGroup.items.Add(new MenuStyleItem {  name=item.name, index= showIndex });
                    showIndex++;
                }

                listMenuGroups.Add(menuGroup);

            }
        }

        public StickyStyle GetStyleItem(int index)
        {
            // With 3 styles loaded, an index of 3 or more yields the default style. Before
            // InitStyle runs, every non-negative index does.
            if (index > listStyle.Count - 1)
            {
                return  CreateDefaultStyle();
            }
            return listStyle[index];
        }

        private StickyStyle CreateDefaultStyle()
        {  
            // The default is built once and the same object is returned afterwards, so any change
            // made to it is seen by every later caller.
            if (defaultStyle != null)
            {
                return defaultStyle;
            }
            defaultStyle = new StickyStyle();
            defaultStyle.backColor = "#01000000";

            defaultStyle.radius = 0 ;
            defaultStyle.padding = "0,0,0,0";

            defaultStyle.wordStyle = new TextStyle { textColor= "#FFFFFF" , textSize = 30 ,fontBold = true , fontFamily = "微软雅黑", shadowColor = "#000000" , enableShadow =true };
            defaultStyle.symoblStyle = new TextStyle { textColor = "#FFFFFF", textSize = 16, fontBold = true, fontFamily = "微软雅黑", shadowColor = "#000000", enableShadow = true };
            defaultStyle.translateStyle = new TextStyle { textColor = "#FFFFFF", textSize = 16, fontBold = true, fontFamily = "微软雅黑", shadowColor = "#000000", enableShadow = true };

            return defaultStyle;
        }

        public List<MenuStyleGroup> GetListMenuGroup()
        {
            return listMenuGroups;
        }
    }
}
