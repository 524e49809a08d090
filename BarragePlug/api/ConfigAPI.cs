/*
 * Configuration calls over the Messager: fetching review options for a note, and saving the
 * controller position.
 */
using BarragePlug.api.responses;
using LearnNote.Model;
using MessageChannel;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BarragePlug.api
{
    public class ConfigAPI : BaseAPI
    {
        public ConfigAPI(Messager _messager) : base(_messager) { }

        public async Task<List<ReviewOption>> GetReviewOption(string noteId)
        {
            return await InvokeAsync<List<ReviewOption>>("configAPI.getReviewOption", new { noteId = noteId });
        }

        public async Task<ApiResult> UpdateControllerPosition(double x, double y)
        {
            // Coordinates are cast to int, which truncates toward zero, so 10.9 is sent as 10.
            return await InvokeAsync<ApiResult>("barrageConfigAPI.updateControllerPosition", new { x = (int)x, y = (int)y });
        }

    }
}
