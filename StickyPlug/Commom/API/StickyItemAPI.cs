/*
 * Client for sticky-note commands. One call fetches the list of stickies; the others each target
 * one sticky by its id to move, delete, hide or restyle it, or to replace its extend text. Every
 * method forwards a command name and an anonymous argument object to the inherited invoke helper
 * and returns the reply unchanged, so callers check success themselves.
 */
using MessageChannel;
using StickyPlug.Commom.APIResult;
using StickyPlug.Model;
using System;
using System.Threading.Tasks;

namespace StickyPlug.Commom.API
{
    public class StickyItemAPI : BaseAPI
    {
        public StickyItemAPI(Messager _messager) : base(_messager)
        {
        }


        /// <summary>
        /// Takes no arguments; the reply's listItem holds the StickyItem records.
        /// </summary>
        public async Task<StickyListResponse> GetListSticky()
        {
            var result = await base.InvokeAsync<StickyListResponse>("stickyItemAPI.getListSticky", new
            {
                
            });

            return result;
        }

        /// <summary>
        /// x and y are whole-number coordinates, matching the int PointX and PointY of StickyItem.
        /// </summary>
        public async Task<InvokeApiResult> UpdateStickyPosition(string stickyId , int x , int y)
        {
            var result = await base.InvokeAsync<InvokeApiResult>("stickyItemAPI.updateStickyPosition", new
            {
               stickyId = stickyId,
               x = x,
               y = y
            });

            return result;
        }

        public async Task<InvokeApiResult> DeleteSticky(string stickyId)
        {
            var result = await base.InvokeAsync<InvokeApiResult>("stickyItemAPI.deleteSticky", new
            {
                stickyId = stickyId
            });

            return result;
        }
        public async Task<InvokeApiResult> HideSticky(string stickyId)
        {
            var result = await base.InvokeAsync<InvokeApiResult>("stickyItemAPI.hideSticky", new
            {
                stickyId = stickyId
            });

            return result;
        }

        /// <summary>
        /// index is sent as given; StickyStyleManager.GetStyleItem returns the default style for an
        /// index past the end of its list.
        /// </summary>
        public async Task<InvokeApiResult> UpdateStyleIndex(string stickyId, int index)
        {
            var result = await base.InvokeAsync<InvokeApiResult>("stickyItemAPI.updateStyleIndex", new
            {
                stickyId = stickyId,
                index = index
            });

            return result;
        }

        /// <summary>
        /// extend replaces the whole text; StickyItem parses its Extend text as JSON in
        /// GetExtendAttribute.
        /// </summary>
        public async Task<InvokeApiResult> UpdateStickyExtend(string stickyId, string extend)
        {
            var result = await base.InvokeAsync<InvokeApiResult>("stickyItemAPI.updateStickyExtend", new
            {
                stickyId = stickyId,
                extend = extend
            });

            return result;
        }
    }
}
