/*
 * Exercises the sticky plug's API wrappers against a host fixture that answers with canned data
 * and records every frame it receives. Each test connects a Messager under the plug's app key and
 * calls a ConfigAPI, StickyItemAPI or InteractiveAPI method. It then checks either the typed
 * result or, through Sent, the payload the host saw for that method. Two tests need no host: they
 * check how StickyStyleManager numbers styles and how StickyItem caches its parsed Extend.
 */
using MessageChannel;
using Newtonsoft.Json.Linq;
using StickyPlug.Commom.API;
using StickyPlug.Commom.APIResult;
using StickyPlug.Commom.Cache;
using StickyPlug.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Plugs.Tests
{
    /// <summary>
    /// Classes in the host collection share one HostFixture and run one after another, so the
    /// frames Sent reads are not interleaved with another test's calls.
    /// </summary>
    [Collection("host")]
    public class StickyPlugTests
    {
        private readonly HostFixture fixture;
        private readonly Messager messager;

        public StickyPlugTests(HostFixture fixture)
        {
            this.fixture = fixture;
            // Frames are later looked up by app key and method, not by this Messager, so only the
            // latest call to each method can be told apart.
            messager = fixture.Connect(AppInfo.AppKey);
        }

        /// <summary>
        /// The data of the last call of the method that the host received.
        /// </summary>
        private JToken Sent(string method)
        {
            // Takes the last frame for the method and unwraps two data levels; it throws if the
            // host has received no call to that method yet, since Last fails on an empty sequence.
            return fixture.Frames(AppInfo.AppKey, method).Last()["data"]["data"];
        }

        [Fact]
        public async Task ConfigArrivesAsPlugConfig()
        {
            var config = await new ConfigAPI(messager).GetPlugConfig();
            Assert.Equal("space-1", config.currentSpaceId);
            Assert.Equal("top", config.basic.windowLayer);
            Assert.Equal(90, config.basic.opacity);
            Assert.True(config.basic.smartAvoidMouse);
            Assert.Equal("hover", config.basic.translateVisible);
        }

        [Fact]
        public async Task StickyListArrivesAsItems()
        {
            var list = (await new StickyItemAPI(messager).GetListSticky()).listItem;
            Assert.Equal(new[] { "s1", "s2", "s3" }, list.Select(i => i.StickyId));
            Assert.Equal(400, list[1].PointX);
            Assert.Equal(2, list[1].StyleIndex);
            Assert.Equal("journey", list[1].Word);
        }

        [Fact]
        public async Task EachEditSendsItsMethodAndValues()
        {
            var api = new StickyItemAPI(messager);
            var results = new List<InvokeApiResult>
            {
                await api.UpdateStickyPosition("s1", 160, 100),
                await api.UpdateStyleIndex("s1", 2),
                await api.UpdateStickyExtend("s2", "{\"pinned\":1}"),
                await api.HideSticky("s2"),
                await api.DeleteSticky("s3")
            };
            Assert.All(results, r => Assert.True(r.success));
            // Compared in compact form, so the payload must carry exactly these keys in this
            // order, with x and y sent as numbers.
            Assert.Equal("{\"stickyId\":\"s1\",\"x\":160,\"y\":100}", Sent("stickyItemAPI.updateStickyPosition").ToString(Newtonsoft.Json.Formatting.None));
            Assert.Equal(2, (int)Sent("stickyItemAPI.updateStyleIndex")["index"]);
            Assert.Equal("{\"pinned\":1}", (string)Sent("stickyItemAPI.updateStickyExtend")["extend"]);
            Assert.Equal("s2", (string)Sent("stickyItemAPI.hideSticky")["stickyId"]);
            Assert.Equal("s3", (string)Sent("stickyItemAPI.deleteSticky")["stickyId"]);
        }

        [Fact]
        public async Task PlayTextAndPositionWordSendTheirs()
        {
            var api = new InteractiveAPI(messager);
            Assert.True((await api.PlayText("en", "apple")).success);
            Assert.True((await api.PositionWord("book-1", "w9", "apple")).success);
            Assert.Equal("apple", (string)Sent("interactiveAPI.playLanText")["text"]);
            Assert.Equal("en", (string)Sent("interactiveAPI.playLanText")["lan"]);
            Assert.Equal("{\"bookId\":\"book-1\",\"wordId\":\"w9\",\"word\":\"apple\"}", Sent("interactiveAPI.positionWord").ToString(Newtonsoft.Json.Formatting.None));
        }

        [Fact]
        public void StyleManagerNumbersFlatAndSharesItsDefault()
        {
            var paper = new StickyStyle { name = "Paper", backColor = "#FFFDF5C4" };
            var night = new StickyStyle { name = "Night", backColor = "#FF263238" };
            var manager = StickyStyleManager.GetInstance();
            manager.InitStyle(new List<StickyStyleGroup>
            {
                new StickyStyleGroup { name = "Light", items = new List<StickyStyle> { paper, new StickyStyle { name = "Mint" } } },
                new StickyStyleGroup { name = "Dark", items = new List<StickyStyle> { night } }
            });

            // Indices run flat across groups: Light holds 0 and 1, so Dark's first item gets 2,
            // which GetStyleItem maps back to the very night instance.
            Assert.Equal(new[] { 0, 1 }, manager.GetListMenuGroup()[0].items.Select(i => i.index));
            Assert.Equal(new[] { 2 }, manager.GetListMenuGroup()[1].items.Select(i => i.index));
            Assert.Same(night, manager.GetStyleItem(2));
            // Index 3 is past the three styles, so a fallback style comes back; asking for 50
            // returns that same object, one shared default rather than a new one per call.
            var fallback = manager.GetStyleItem(3);
            Assert.Equal("#01000000", fallback.backColor);
            Assert.Same(fallback, manager.GetStyleItem(50));
        }

        [Fact]
        public void ExtendAttributeIsEmptyForEmptyExtendAndParsedOnce()
        {
            // An item whose Extend was never set still yields a non-null attribute object.
            Assert.NotNull(new StickyItem().GetExtendAttribute());

            var item = new StickyItem { Extend = "{}" };
            var parsed = item.GetExtendAttribute();
            // Changing Extend after the first read has no effect, because the cached result is
            // returned without reparsing; a new item with the same bad text throws on its first
            // read.
            item.Extend = "not json";
            Assert.Same(parsed, item.GetExtendAttribute());
            Assert.ThrowsAny<Exception>(() => new StickyItem { Extend = "not json" }.GetExtendAttribute());
        }
    }
}
