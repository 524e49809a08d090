/*
 * Client-side wrappers for the "interactiveAPI.*" calls: each method packs its arguments into an
 * anonymous object, hands the call name and that object to the inherited InvokeAsync, and awaits a
 * typed result, either ApiResult or ResCardViewResult. The methods keep no state of their own and
 * need no call order.
 */
using LearnNote.Model;
using MessageChannel;
using SwitchPlug.Model.Config;
using SwitchPlug.Model.Entity;
using System;
using System.Threading.Tasks;

namespace SwitchPlug.Commom.API
{
	public class InteractiveAPI : BaseAPI
	{
		public InteractiveAPI(Messager _messager) : base(_messager)
		{
		}

		public async Task<ApiResult> PlayText(string noteId, string text)
		{
			return await InvokeAsync<ApiResult>("interactiveAPI.playText", new { noteId = noteId, text = text });
		}

		public async Task<ApiResult> ReviewItem(string bookId, string wordId, string reviewType, string reviewKey)
		{
			return await InvokeAsync<ApiResult>("interactiveAPI.reviewItem", new { bookId = bookId, wordId = wordId, reviewType = reviewType, reviewKey = reviewKey });
		}

		public async Task<ApiResult> SetWordMaster(string wordId)
		{
			return await InvokeAsync<ApiResult>("interactiveAPI.setWordMaster", new { wordId = wordId});
		}

		public async Task<ResCardViewResult> DefaultReview(string noteId, string itemId)
		{
			// The note id goes out under the key "source", not "noteId".
			return await InvokeAsync<ResCardViewResult>("interactiveAPI.defaultReview", new { source = noteId, itemId = itemId });
		}

		public async Task<ResCardViewResult> ShowResCard(NoteItem noteItem, int x, int y, int top)
		{
			// Only BookId, WordId and Word are read from the note item, so a null item throws
			// before any call is made.
			return await InvokeAsync<ResCardViewResult>("interactiveAPI.showResCard", new { bookId = noteItem.BookId, wordId = noteItem.WordId, word = noteItem.Word, x = x, y = y, top = top});
		}

		public async Task<ApiResult> GetResFilePath(string url)
		{
			return await InvokeAsync<ApiResult>("interactiveAPI.getResFilePath", new { url = url});
		}

		public async Task<ApiResult> WatchFocusKey()
		{
			return await InvokeAsync<ApiResult>("interactiveAPI.watchFocusKey", new { });
		}
	}
}
