/*
 * Reply shape of getListSticky, carrying the returned sticky items in listItem.
 */
using StickyPlug.Model;
using System.Collections.Generic;

namespace StickyPlug.Commom.APIResult
{
    public class StickyListResponse
    {
        public List<StickyItem> listItem { get; set; }
    }
}
