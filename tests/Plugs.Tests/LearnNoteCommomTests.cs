/*
 * Checks two shared helpers. The process-wide event bus must deliver a published value to every
 * listener of that event name and to no other, and a second registration of the same delegate must
 * be ignored. The Chinese-word check must accept any text containing Chinese characters.
 */
using LearnNote.Commom.Data;
using LearnNote.Commom.Event;
using System;
using System.Collections.Generic;
using Xunit;

namespace Plugs.Tests
{
    public class LearnNoteCommomTests
    {
        [Fact]
        public void EventBusDeliversToEveryListenerOfTheNameOnly()
        {
            var got = new List<string>();
            // The bus is one instance for the whole run, so these event names carry a Test_ prefix
            // to keep other tests' listeners apart.
            EventBus.GetInstance().ListenEvent("Test_EntryTrans", data => got.Add("first " + data));
            EventBus.GetInstance().ListenEvent("Test_EntryTrans", data => got.Add("second " + data));
            EventBus.GetInstance().ListenEvent("Test_Other", data => got.Add("other " + data));

            EventBus.GetInstance().PublishEvent("Test_EntryTrans", "curious");
            // Publishing a name nobody listens on does nothing and doesn't throw.
            EventBus.GetInstance().PublishEvent("Test_Nobody", "x");

            Assert.Equal(new[] { "first curious", "second curious" }, got);

            // A view that listens again on each Loaded or reopen is still called once.
            Action<object> view = data => got.Add("view " + data);
            EventBus.GetInstance().ListenEvent("Test_DragMoved", view);
            EventBus.GetInstance().ListenEvent("Test_DragMoved", view);
            EventBus.GetInstance().PublishEvent("Test_DragMoved", "moved");
            Assert.Equal(new[] { "first curious", "second curious", "view moved" }, got);
        }

        [Fact]
        public void ChineseInputIsRecognisedForTheSaveSwap()
        {
            Assert.False(RegexEx.IsChineseWord("curiosity"));
            Assert.True(RegexEx.IsChineseWord("好奇心"));
            // Mixed text counts as Chinese as soon as one Chinese character is present.
            Assert.True(RegexEx.IsChineseWord("好奇 curiosity"));
        }
    }
}
