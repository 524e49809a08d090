/*
 * Thin wrappers that each send one named command with an anonymous argument object through
 * BaseAPI.InvokeAsync, sharing the Messager given to their constructors, and return the answer as
 * the requested type.
 */
using MessageChannel;
using QueryTransPlug.APIResult;
using QueryTransPlug.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QueryTransPlug.Commom.API
{
    /// <summary>
    /// Word suggestions from the host's dictionary.
    /// </summary>
    public class WordAPI : BaseAPI
    {
        public WordAPI(Messager _messager) : base(_messager)
        {
        }

        public async Task<List<SuggestOption>> GetSuggestList(string keyword)
        {
            // Results come back as SuggestOption items, the models that SuggestItem rows display.
            return await InvokeAsync<List<SuggestOption>>("wordAPI.getSuggestList", new { keyword = keyword });
        }
    }

    /// <summary>
    /// Translation by the host.
    /// </summary>
    public class TranslateAPI : BaseAPI
    {
        public TranslateAPI(Messager _messager) : base(_messager)
        {
        }

        /// <summary>
        /// The whole text goes in one call; the answer is read as a TransResult.
        /// </summary>
        public async Task<TransResult> Translate(string text)
        {
            return await InvokeAsync<TransResult>("translateAPI.translate", new { text = text });
        }
    }

    /// <summary>
    /// The notebooks and saving a word into one.
    /// </summary>
    public class NoteItemAPI : BaseAPI
    {
        public NoteItemAPI(Messager _messager) : base(_messager)
        {
        }

        public async Task<NoteListResponse> GetBookList()
        {
            // Commands without arguments still get an empty argument object.
            return await InvokeAsync<NoteListResponse>("noteItemAPI.getBookList", new { });
        }

        public async Task<ApiResult> AddWordItem(string bookId, string word, string symbol, string translate)
        {
            // All four values go in one object; only the success flag comes back.
            return await InvokeAsync<ApiResult>("noteItemAPI.addWordItem", new { bookId = bookId, word = word, symbol = symbol, translate = translate });
        }
    }
}
