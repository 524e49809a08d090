/*
 * Checks the switch plug's ConfigAPI, DataSourceAPI and InteractiveAPI against the shared host
 * fixture. Each test checks two things: the typed value a call builds from the host's canned
 * reply, and, through Sent, the exact JSON text the host recorded for that method under the switch
 * plug's app key.
 */
using LearnNote.Model;
using MessageChannel;
using SwitchPlug.Commom.API;
using SwitchPlug.Model.Config;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using AppInfo = SwitchPlug.Commom.Self.AppInfo;

namespace Plugs.Tests
{
    [Collection("host")]
    public class SwitchPlugTests
    {
        private readonly HostFixture fixture;
        private readonly Messager messager;

        public SwitchPlugTests(HostFixture fixture)
        {
            this.fixture = fixture;
            messager = fixture.Connect(AppInfo.AppKey);
        }

        private string Sent(string method)
        {
            // Returns the recorded payload as text, so the assertions below fix key names, key
            // order and number formatting.
            return fixture.Sent(AppInfo.AppKey, method);
        }

        [Fact]
        public async Task ConfigArrivesWithEverySectionTheCodeReads()
        {
            PlugConfig config = await new ConfigAPI(messager).GetPlugConfig();
            Assert.Equal(8, config.basic.switchTime);
            Assert.Equal("loop2", config.basic.switchType);
            Assert.Equal("delay", config.basic.translateVisible);
            Assert.Equal(360, config.appearnce.boxSize.width);
            Assert.Equal(12, config.appearnce.padding.left);
            Assert.Equal(28, config.appearnce.wordTextStyle.textSize);
            Assert.Equal("#FFEB3B", config.appearnce.translateTextStyle.textColor);
            Assert.Equal(420, config.tipView.maxWidth);
            Assert.Equal(300, config.controller.x);
            Assert.Equal(90, config.window.y);
        }

        [Fact]
        public async Task ConfigAndDataSourceCallsSendTheirValues()
        {
            var config = new ConfigAPI(messager);
            Assert.Equal("know", (await config.GetReviewOption("book-1")).Last().key);
            Assert.Equal("{\"noteId\":\"book-1\"}", Sent("configAPI.getReviewOption"));
            Assert.True((await config.UpdateControllerPosition(30, 40)).success);
            // One ConfigAPI object sends under two prefixes: the review options go to configAPI,
            // the position updates to switchConfigAPI.
            Assert.Equal("{\"x\":30,\"y\":40}", Sent("switchConfigAPI.updateControllerPosition"));
            Assert.True((await config.UpdateWindowPosition(600, 90)).success);
            Assert.Equal("{\"x\":600,\"y\":90}", Sent("switchConfigAPI.updateWindowPosition"));

            var data = new DataSourceAPI(messager);
            NoteDataSource source = await data.GetDataSource();
            Assert.Equal("四级词汇", source.source.SourceName);
            var res = await data.GetResItems("book-1", new List<SimpleNoteItem> { new SimpleNoteItem { WordId = "w3", Word = "curious" } });
            Assert.Equal("adj. 好奇的", res.Single(r => r.WordId == "w3").Translate);
            // The SimpleNoteItem list is sent with its property names as written, WordId and Word,
            // while the surrounding keys are camel case.
            Assert.Equal("{\"bookId\":\"book-1\",\"listItem\":[{\"WordId\":\"w3\",\"Word\":\"curious\"}]}", Sent("dataSourceAPI.getResItems"));
        }

        [Fact]
        public async Task InteractiveCallsSendTheirValues()
        {
            var api = new InteractiveAPI(messager);
            Assert.True((await api.PlayText("book-1", "curious")).success);
            Assert.Equal("{\"noteId\":\"book-1\",\"text\":\"curious\"}", Sent("interactiveAPI.playText"));
            Assert.Equal("2026-12-16 09:30:00", (await api.ReviewItem("book-1", "w3", "ebbinghaus", "vague")).data);
            Assert.Equal("{\"bookId\":\"book-1\",\"wordId\":\"w3\",\"reviewType\":\"ebbinghaus\",\"reviewKey\":\"vague\"}", Sent("interactiveAPI.reviewItem"));
            Assert.True((await api.SetWordMaster("w3")).success);
            Assert.Equal("{\"wordId\":\"w3\"}", Sent("interactiveAPI.setWordMaster"));
            Assert.True((await api.DefaultReview("book-1", "w3")).remove);
            // DefaultReview sends the book as source and the word as itemId, unlike the bookId and
            // wordId keys of the other calls.
            Assert.Equal("{\"source\":\"book-1\",\"itemId\":\"w3\"}", Sent("interactiveAPI.defaultReview"));
            var word = new NoteItem { BookId = "book-1", WordId = "w3", Word = "curious" };
            // The remove flag is read from the reply; here the host answers false, where
            // DefaultReview above got true.
            Assert.False((await api.ShowResCard(word, 1, 2, 3)).remove);
            Assert.Equal("{\"bookId\":\"book-1\",\"wordId\":\"w3\",\"word\":\"curious\",\"x\":1,\"y\":2,\"top\":3}", Sent("interactiveAPI.showResCard"));
            Assert.Equal("/tmp/res/abandon.mp3", (await api.GetResFilePath("u")).data);
            Assert.True((await api.WatchFocusKey()).success);
            // A call without arguments still sends an empty object rather than nothing.
            Assert.Equal("{}", Sent("interactiveAPI.watchFocusKey"));
        }
    }
}
