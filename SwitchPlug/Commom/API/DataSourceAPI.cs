/*
 * Asks the host, through BaseAPI.InvokeAsync, for the note data source and for the word resources
 * of a list of notes in one book.
 */
using LearnNote.Model;
using MessageChannel;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SwitchPlug.Commom.API
{
    public class DataSourceAPI : BaseAPI
    {
        public DataSourceAPI(Messager _messager) : base(_messager)
        {
        }

        public async Task<NoteDataSource> GetDataSource()
        {
            return await InvokeAsync<NoteDataSource>("dataSourceAPI.getDataSource", new { });
        }

        public async Task<List<WordResItem>> GetResItems(string bookId, List<SimpleNoteItem> listItem)
        {
            // The book id and the note list travel together in one argument object.
            return await InvokeAsync<List<WordResItem>>("dataSourceAPI.getResItems", new { bookId = bookId, listItem = listItem });
        }
    }
}
