/*
 * Checks the barrage plug's API wrappers against the shared test host. Each test connects a
 * Messager under the plug's app key and calls a wrapper method. It then compares the typed answer
 * with the exact JSON the call sent, which is read back through the fixture by method name. Two
 * tests use only the config model, checking how a style index is counted across groups and when an
 * area counts as set by the user.
 */
using BarragePlug.api;
using BarragePlug.Model;
using LearnNote.Model;
using MessageChannel;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using AppInfo = BarragePlug.self.AppInfo;

namespace Plugs.Tests
{
    /// <summary>
    /// Classes in the "host" collection share one HostFixture, and xUnit runs them one at a time,
    /// so their calls on the one host never interleave.
    /// </summary>
    [Collection("host")]
    public class BarragePlugTests
    {
        private readonly HostFixture fixture;
        private readonly Messager messager;

        public BarragePlugTests(HostFixture fixture)
        {
            this.fixture = fixture;
            // xUnit builds a new instance for every test, so each test gets its own connection
            // under the same app key.
            messager = fixture.Connect(AppInfo.AppKey);
        }

        /// <summary>
        /// Gives back what the fixture holds as sent under this plug's key for the method. The
        /// asserts compare it character for character with serialised arguments, so property names,
        /// their order and number formatting all matter.
        /// </summary>
        private string Sent(string method)
        {
            return fixture.Sent(AppInfo.AppKey, method);
        }

        [Fact]
        public async Task ConfigArrivesWithEveryPartTheCodeReads()
        {
            // Reads one field from each config section the plug uses, so a section that arrives
            // unbound fails here.
            BarrageConfig config = await new BarrageAPI(messager).GetBarrageConfig();
            Assert.Equal(3, config.basic.barrageRowCount);
            Assert.Equal("horizontal", config.basic.flowLayout);
            Assert.Equal("暖阳", config.style.GetStyleItem().name);
            Assert.True(config.area.IsUserSetting());
            Assert.Equal(200, config.controller.x);
            Assert.Equal("review", config.mouseInteractive.rightDrag);
            Assert.Equal("PlaySound", config.triggle.triggles[0].value);
            Assert.Equal(70, config.triggle.triggles[0].position);
            Assert.Equal(10, config.tipView.padding.left);
            Assert.Equal("follow", config.tipView.showPosition);
        }

        [Fact]
        public async Task BarrageApiCallsSendTheirValues()
        {
            var api = new BarrageAPI(messager);
            NoteDataSource source = await api.GetDataSource();
            Assert.Equal("book-1", source.source.SourceId);
            Assert.Equal(4, source.listData.Count);
            Assert.NotNull(source.listResItem);

            var items = await api.GetResItems("book-1", new List<SimpleNoteItem> { new SimpleNoteItem { WordId = "w1", Word = "abandon" } });
            Assert.Equal(2, items.Single(i => i.WordId == "w1").ListExamples.Count);
            // The list items keep their declared property names, WordId and Word, while the other
            // arguments go out in camel case.
            Assert.Equal("{\"bookId\":\"book-1\",\"listItem\":[{\"WordId\":\"w1\",\"Word\":\"abandon\"}]}", Sent("dataSourceAPI.getResItems"));

            Assert.True((await api.UpdateAreaSetting(10, 20, 800, 300)).success);
            Assert.Equal("{\"x\":10,\"y\":20,\"width\":800,\"height\":300}", Sent("barrageConfigAPI.updateAreaSetting"));
            Assert.True((await api.UpdateControllerPosition(5, 6)).success);
            Assert.Equal("{\"x\":5,\"y\":6}", Sent("barrageConfigAPI.updateControllerPosition"));
        }

        [Fact]
        public async Task ConfigApiCallsSendTheirValues()
        {
            var api = new ConfigAPI(messager);
            var options = await api.GetReviewOption("book-1");
            Assert.Equal(new[] { "forget", "vague", "know" }, options.Select(o => o.key));
            Assert.Equal("{\"noteId\":\"book-1\"}", Sent("configAPI.getReviewOption"));

            // 12.7 and 40.2 arrive as 12 and 40: the fractions are cut off, not rounded, since
            // rounding would have sent 13 for x.
            Assert.True((await api.UpdateControllerPosition(12.7, 40.2)).success);
            Assert.Equal("{\"x\":12,\"y\":40}", Sent("barrageConfigAPI.updateControllerPosition"));
        }

        [Fact]
        public async Task InteractiveApiCallsSendTheirValues()
        {
            var api = new InteractiveAPI(messager);
            var word = new NoteItem { BookId = "book-1", WordId = "w2", Word = "brilliant" };

            Assert.True((await api.PlayText("book-1", "brilliant|灿烂的")).success);
            Assert.Equal("{\"noteId\":\"book-1\",\"text\":\"brilliant|灿烂的\"}", Sent("interactiveAPI.playText"));
            Assert.Equal("2026-12-16 09:30:00", (await api.ReviewItem("book-1", "w2", "ebbinghaus", "know")).data);
            Assert.Equal("{\"bookId\":\"book-1\",\"wordId\":\"w2\",\"reviewType\":\"ebbinghaus\",\"reviewKey\":\"know\"}", Sent("interactiveAPI.reviewItem"));
            Assert.True((await api.SetWordMaster("w2")).success);
            Assert.Equal("{\"wordId\":\"w2\"}", Sent("interactiveAPI.setWordMaster"));
            Assert.True((await api.UpdateCollected("w2", 1)).success);
            Assert.Equal("{\"wordId\":\"w2\",\"collected\":1}", Sent("interactiveAPI.updateCollected"));
            Assert.True((await api.PositionWord("book-1", "w2", "brilliant")).success);
            Assert.Equal("{\"bookId\":\"book-1\",\"wordId\":\"w2\",\"word\":\"brilliant\"}", Sent("interactiveAPI.positionWord"));
            // Both results carry a remove flag; the review answer sets it and the card answer
            // leaves it false.
            Assert.True((await api.DefaultReview("book-1", "w2")).remove);
            Assert.Equal("{\"noteId\":\"book-1\",\"itemId\":\"w2\"}", Sent("interactiveAPI.defaultReview"));
            Assert.False((await api.ShowResCard(word, 100, 200, 180)).remove);
            Assert.Equal("{\"bookId\":\"book-1\",\"wordId\":\"w2\",\"word\":\"brilliant\",\"x\":100,\"y\":200,\"top\":180}", Sent("interactiveAPI.showResCard"));
            Assert.Equal("/tmp/res/abandon.mp3", (await api.GetResFilePath("http://res/abandon.mp3")).data);
            Assert.Equal("{\"url\":\"http://res/abandon.mp3\"}", Sent("interactiveAPI.getResFilePath"));
            Assert.True((await api.WatchFocusKey()).success);
            // WatchFocusKey takes no arguments, so only the frame count is checked: one call sends
            // exactly one frame.
            Assert.Single(fixture.Frames(AppInfo.AppKey, "interactiveAPI.watchFocusKey"));
        }

        [Fact]
        public void StyleIsCountedFlatAcrossGroupsWithASharedDefault()
        {
            var style = new BarrageStyleConfig
            {
                listGroup = new List<BarrageStyleGroup>
                {
                    new BarrageStyleGroup { items = new List<BarrageStyle> { new BarrageStyle { name = "a" }, new BarrageStyle { name = "b" } } },
                    new BarrageStyleGroup { items = new List<BarrageStyle> { new BarrageStyle { name = "c" } } }
                },
                index = 2
            };
            // Index 2 counts across both groups as one flat list, a and b from the first group and
            // c from the second, so it picks c.
            Assert.Equal("c", style.GetStyleItem().name);
            style.index = 3;
            // Index 3 is past the three styles and yields the default style instead of failing.
            var fallback = style.GetStyleItem();
            Assert.Equal("#01000000", fallback.backColor);
            style.index = 9;
            // Any other index out of range gives back the very same default object, not a new
            // copy.
            Assert.Same(fallback, style.GetStyleItem());
        }

        [Fact]
        public void AreaIsUserSettingOnlyWithASize()
        {
            // Neither an empty area nor one with position and width but no height counts; only
            // width and height together make it a user setting.
            Assert.False(new AreaConfig().IsUserSetting());
            Assert.False(new AreaConfig { left = 20, top = 20, width = 800 }.IsUserSetting());
            Assert.True(new AreaConfig { width = 800, height = 300 }.IsUserSetting());
        }
    }
}
