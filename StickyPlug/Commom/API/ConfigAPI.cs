/*
 * Fetches the plug configuration by sending one named command through the inherited invoke helper
 * and returning its typed reply.
 */
using MessageChannel;
using StickyPlug.Commom.APIResult;
using StickyPlug.Model;
using System;
using System.Threading.Tasks;

namespace StickyPlug.Commom.API
{
    public class ConfigAPI: BaseAPI
    {
        public ConfigAPI(Messager _messager) : base(_messager)
        {
        }

        public async Task<PlugConfig> GetPlugConfig()
        {
            // The command takes no arguments, so an empty anonymous object is sent.
            var result = await base.InvokeAsync<PlugConfig>("configAPI.getConfig", new
            {
               
            });

            return result;
        }
    }
}
