/*
 * Typed wrappers over the inherited InvokeAsync: each method passes a fixed command name and an
 * anonymous argument object, then awaits the result as the requested type. The two reads use the
 * configAPI prefix and the two position updates use the switchConfigAPI prefix.
 */
using LearnNote.Model;
using MessageChannel;
using SwitchPlug.Model.Config;
using SwitchPlug.Model.Entity;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SwitchPlug.Commom.API
{
    public class ConfigAPI : BaseAPI
    {
        public ConfigAPI(Messager _messager) : base(_messager)
        {
        }

        public async Task<PlugConfig> GetPlugConfig()
        {
            // An empty anonymous object is passed for a command that takes no arguments.
            return await InvokeAsync<PlugConfig>("configAPI.getConfig", new { });
        }

        public async Task<List<ReviewOption>> GetReviewOption(string noteId)
        {
            return await InvokeAsync<List<ReviewOption>>("configAPI.getReviewOption", new { noteId = noteId });
        }

        public async Task<ApiResult> UpdateControllerPosition(int x, int y)
        {
            return await InvokeAsync<ApiResult>("switchConfigAPI.updateControllerPosition", new { x = x, y = y });
        }

        public async Task<ApiResult> UpdateWindowPosition(int x, int y)
        {
            return await InvokeAsync<ApiResult>("switchConfigAPI.updateWindowPosition", new { x = x, y = y });
        }
    }
}
