using LearnNote.Commom.Data;
using LearnNote.Commom.Event;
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
            EventBus.GetInstance().ListenEvent("Test_EntryTrans", data => got.Add("first " + data));
            EventBus.GetInstance().ListenEvent("Test_EntryTrans", data => got.Add("second " + data));
            EventBus.GetInstance().ListenEvent("Test_Other", data => got.Add("other " + data));

            EventBus.GetInstance().PublishEvent("Test_EntryTrans", "curious");
            EventBus.GetInstance().PublishEvent("Test_Nobody", "x");

            Assert.Equal(new[] { "first curious", "second curious" }, got);
        }

        [Fact]
        public void ChineseInputIsRecognisedForTheSaveSwap()
        {
            Assert.False(RegexEx.IsChineseWord("curiosity"));
            Assert.True(RegexEx.IsChineseWord("好奇心"));
            Assert.True(RegexEx.IsChineseWord("好奇 curiosity"));
        }
    }
}
