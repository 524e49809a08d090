using QueryTransPlug.Commom.Cache;
using QueryTransPlug.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QueryTransPlug.Commom.Word
{
    public static class WordHelper
    {
        /// <summary>
        /// The host's suggestions for the keyword; an empty list when it has none or fails.
        /// </summary>
        public static async Task<List<SuggestOption>> GetWordSuggestListAsync(string keyword)
        {
            return await DictCache.GetInstance().WordAPI.GetSuggestList(keyword) ?? new List<SuggestOption>();
        }
    }

    public static class TranslationHelper
    {
        /// <summary>
        /// The host's translation; null when the call failed.
        /// </summary>
        public static async Task<TransResult> TranslateAsync(string text)
        {
            return await DictCache.GetInstance().TranslateAPI.Translate(text);
        }
    }
}
