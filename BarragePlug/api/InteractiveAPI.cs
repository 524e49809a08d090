/*
 * Wraps the interactive messages sent through the Messager: playing text, reviewing an item,
 * marking a word mastered, updating its collected flag, locating a word, default review, showing a
 * resource card, resolving a resource file path and watching the focus key. Each method passes a
 * method name and an anonymous object to BaseAPI.InvokeAsync. Most replies deserialize to
 * ApiResult, and the default review and card calls deserialize to ResCardViewResult.
 */
using BarragePlug.api.responses;
using BarragePlug.Model;
using LearnNote.Model;
using MessageChannel;
using System.Threading.Tasks;

namespace BarragePlug.api
{
    public class InteractiveAPI : BaseAPI
    {
        public InteractiveAPI(Messager _messager) : base(_messager) { }

        /// <summary>
        /// 播放这个单词的发音
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public async Task<ApiResult> PlayText(string noteId, string text)
        {
            return await InvokeAsync<ApiResult>("interactiveAPI.playText", new { noteId = noteId, text = text });
        }

        /// <summary>
        /// 复习某项
        /// </summary>
        /// <param name="reviewKey"></param>
        /// <returns></returns>
        public async Task<ApiResult> ReviewItem(string bookId, string wordId, string reviewType, string reviewKey)
        {
            // The anonymous object's property names are the field names sent with the message, so
            // renaming them changes the request.
            return await InvokeAsync<ApiResult>("interactiveAPI.reviewItem", new
            {
                bookId = bookId,
                wordId = wordId,
                reviewType = reviewType,
                reviewKey = reviewKey
            });
        }

        public async Task<ApiResult> SetWordMaster(string wordId)
        {
            return await InvokeAsync<ApiResult>("interactiveAPI.setWordMaster", new { wordId = wordId });
        }

        public async Task<ApiResult> UpdateCollected(string wordId, int collected)
        {
            return await InvokeAsync<ApiResult>("interactiveAPI.updateCollected", new { wordId = wordId, collected = collected });
        }

        /// <summary>
        /// 定位单词
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResult> PositionWord(string bookId, string wordId, string word)
        {
            return await InvokeAsync<ApiResult>("interactiveAPI.positionWord", new { bookId = bookId, wordId = wordId, word = word});
        }

        /// <summary>
        /// 执行默认的复习选项
        /// </summary>
        /// <returns></returns>
        public async Task<ResCardViewResult> DefaultReview(string noteId, string itemId)
        {
            return await InvokeAsync<ResCardViewResult>("interactiveAPI.defaultReview", new { noteId = noteId, itemId = itemId });
        }

        public async Task<ResCardViewResult> ShowResCard(NoteItem noteItem, int x, int y, int top)
        {
            // Only BookId, WordId and Word are taken from the NoteItem, along with the given
            // position values.
            return await InvokeAsync<ResCardViewResult>("interactiveAPI.showResCard", new { 
                bookId = noteItem.BookId,
                wordId = noteItem.WordId,
                word = noteItem.Word,
                x = x,
                y = y,
                top = top
            });
        }

        public async Task<ApiResult> GetResFilePath(string url)
        {
             return await InvokeAsync<ApiResult>("interactiveAPI.getResFilePath", new { url = url });
        }


        public async Task<ApiResult> WatchFocusKey()
        {
            // An empty object is sent as the message data.
            return await InvokeAsync<ApiResult>("interactiveAPI.watchFocusKey", new { });
        }
    }
}
