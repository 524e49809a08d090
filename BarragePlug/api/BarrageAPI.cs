/*
 * Wraps five host calls. Each sends a dotted method name and an anonymous argument object through
 * the inherited InvokeAsync, then returns the result typed as the caller asks. The Messager is
 * handed to the base class, and this class keeps no state of its own, so its calls need no set
 * order.
 */
using BarragePlug.api.responses;
using BarragePlug.Model;
using LearnNote.Model;
using MessageChannel;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BarragePlug.api
{
    /// <summary>
    /// 接受外界传入的数据 弹幕开启悬浮、复习、收录等操作均需频繁与嵌入模块交互
    /// 提高接收数据的效率、避免频繁跨平台调用
    /// 这部分API共享
    /// </summary>
    public class BarrageAPI : BaseAPI
    {
        public BarrageAPI(Messager _messager) : base(_messager) {}

        // 获取配置参数
        public async Task<BarrageConfig> GetBarrageConfig()
        {
            // An empty anonymous object is sent when the call takes no arguments.
            return await InvokeAsync<BarrageConfig>("configAPI.getConfig", new { });
        }

        public async Task<NoteDataSource> GetDataSource()
        {
            return await InvokeAsync<NoteDataSource>("dataSourceAPI.getDataSource", new { });
        }

        public async Task<List<WordResItem>> GetResItems(string bookId, List<SimpleNoteItem> listItem)
        {
            return await InvokeAsync<List<WordResItem>>("dataSourceAPI.getResItems", new { bookId = bookId, listItem = listItem });
        }

        public async Task<ApiResult> UpdateControllerPosition(int x, int y)
        {
            return await InvokeAsync<ApiResult>("barrageConfigAPI.updateControllerPosition", new { x = x, y = y});
        }

        public async Task<ApiResult> UpdateAreaSetting(int x, int y, int width, int height)
        {
            // The area is sent as x, y, width and height, all whole numbers.
            return await InvokeAsync<ApiResult>("barrageConfigAPI.updateAreaSetting", new { x = x, y = y, width = width, height = height });
        }


    }
}
