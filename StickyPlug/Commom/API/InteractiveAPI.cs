/*
 * Wraps two interactive commands, one that plays text in a given language and one that locates a
 * word within a book. Each sends its arguments, packed in an anonymous object, through the
 * inherited invoke helper.
 */
using MessageChannel;
using StickyPlug.Commom.APIResult;
using StickyPlug.Model;
using System;
using System.Threading.Tasks;

namespace StickyPlug.Commom.API
{
    public class InteractiveAPI : BaseAPI
    {
        public InteractiveAPI(Messager _messager) : base(_messager)
        {
        }

        public async Task<InvokeApiResult> PlayText(string lan , string text)
        {
            // lan and text are passed on as given, with no check here for null or empty values.
            var result = await base.InvokeAsync<InvokeApiResult>("interactiveAPI.playLanText", new
            {
               lan = lan,
               text = text
            });

            return result;
        }

        /// <summary>
        /// Sends the book id, word id and word text; the reply carries a success flag and an
        /// optional data string.
        /// </summary>
        public async Task<InvokeApiResult> PositionWord(string bookId , string wordId , string word)
        {
            var result = await base.InvokeAsync<InvokeApiResult>("interactiveAPI.positionWord", new
            {
                bookId = bookId,
                wordId = wordId,
                word = word
            });

            return result;
        }
    }
}
