/*
 * Checks the query-translate helpers against the shared test host. The constructor wires the three
 * API wrappers into the DictCache singleton. Each test then calls a helper that reaches the host
 * through them and checks both the answer and the JSON arguments sent.
 */
using QueryTransPlug.Commom.API;
using QueryTransPlug.Commom.Cache;
using QueryTransPlug.Commom.Word;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Plugs.Tests
{
    [Collection("host")]
    public class QueryTransTests
    {
        private const string Key = "QueryTransPlugForWindows";
        private readonly HostFixture fixture;

        public QueryTransTests(HostFixture fixture)
        {
            this.fixture = fixture;
            var messager = fixture.Connect(Key);
            // The helpers find the APIs through the singleton, so every test sets them again with
            // its own connection.
            DictCache.GetInstance().WordAPI = new WordAPI(messager);
            DictCache.GetInstance().TranslateAPI = new TranslateAPI(messager);
            DictCache.GetInstance().NoteItemAPI = new NoteItemAPI(messager);
        }

        [Fact]
        public async Task SuggestionsForTheTypedWord()
        {
            var list = await WordHelper.GetWordSuggestListAsync("curi");
            Assert.Equal(new[] { "curious", "curiosity", "curiously" }, list.Select(o => o.word));
            Assert.Equal("n. 好奇心", list[1].translate);
            Assert.Equal("{\"keyword\":\"curi\"}", fixture.Sent(Key, "wordAPI.getSuggestList"));
        }

        [Fact]
        public async Task TranslationOfTheInput()
        {
            Assert.Equal("好奇心害死猫。", (await TranslationHelper.TranslateAsync("Curiosity killed the cat.")).Target);
            Assert.Equal("{\"text\":\"Curiosity killed the cat.\"}", fixture.Sent(Key, "translateAPI.translate"));
        }

        [Fact]
        public async Task BookListAndAddWord()
        {
            var books = (await DictCache.GetInstance().NoteItemAPI.GetBookList()).listBook;
            // Only book-2 is looked up by id, so the test doesn't depend on the order or count of
            // the books returned.
            Assert.Equal("生词本", books.Single(b => b.BookId == "book-2").BookName);
            Assert.True((await DictCache.GetInstance().NoteItemAPI.AddWordItem("book-2", "curiosity", "", "好奇心")).success);
            // An empty symbol is still sent as an empty string, not left out.
            Assert.Equal("{\"bookId\":\"book-2\",\"word\":\"curiosity\",\"symbol\":\"\",\"translate\":\"好奇心\"}", fixture.Sent(Key, "noteItemAPI.addWordItem"));
        }
    }
}
