/*
 * A console program that drives the sticky plug-in's host API end to end. Main gives one Messager
 * to the config, sticky and interactive APIs held in DictCache and waits for the host to call
 * Connected. It then loads the config, registers three sample styles, lists the stickies and calls
 * every edit and interactive command once, printing each answer through Print. The
 * ManualResetEventSlim is the only state shared by the Messager's callback and Main.
 */
using MessageChannel;
using StickyPlug.Commom.API;
using StickyPlug.Commom.Cache;
using StickyPlug.Model;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace StickyExample
{
    /// <summary>
    /// Does the sticky plug-in window's part: connects, fills DictCache, loads the config and the
    /// stickies, and calls each sticky edit, printing what the host answers.
    /// </summary>
    class Program : IMessageEvent
    {
        /// <summary>
        /// Starts unset; Connected sets it and so releases the wait in Main.
        /// </summary>
        private readonly ManualResetEventSlim connected = new ManualResetEventSlim(false);

        public void Connected()
        {
            connected.Set();
        }

        public void NotifyMessage(string cmd, string data)
        {
            Console.WriteLine("notice " + cmd + " " + data);
        }

        public void ConnectDiscount()
        {
        }

        static async Task Main(string[] args)
        {
            var program = new Program();
            var messager = new Messager(AppInfo.AppKey, program);
            var cache = DictCache.GetInstance();
            cache.ConfigAPI = new ConfigAPI(messager);
            cache.StickyItemAPI = new StickyItemAPI(messager);
            cache.InteractiveAPI = new InteractiveAPI(messager);
            // Waits at most 10000 ms; without a Connected call in that time, it prints where it
            // expected the host and exits.
            if (!program.connected.Wait(10000))
            {
                Console.WriteLine("no host on ws://127.0.0.1:27527");
                return;
            }

            cache.LocalConfig = await cache.ConfigAPI.GetPlugConfig();
            var basic = cache.LocalConfig.basic;
            Console.WriteLine($"config: space {cache.LocalConfig.currentSpaceId}, layer {basic.windowLayer}, opacity {basic.opacity}, symbol {basic.symbolVisible}, translate {basic.translateVisible}");

            var styles = StickyStyleManager.GetInstance();
            styles.InitStyle(new List<StickyStyleGroup>
            {
                new StickyStyleGroup { name = "Light", items = new List<StickyStyle>
                {
                    new StickyStyle { name = "Paper", backColor = "#FFFDF5C4", radius = 6, padding = "8,6,8,6" },
                    new StickyStyle { name = "Mint", backColor = "#FFD8F3E3", radius = 6, padding = "8,6,8,6" }
                } },
                new StickyStyleGroup { name = "Dark", items = new List<StickyStyle>
                {
                    new StickyStyle { name = "Night", backColor = "#FF263238", radius = 10, padding = "10,8,10,8" }
                } }
            });

            var list = (await cache.StickyItemAPI.GetListSticky()).listItem;
            foreach (var item in list)
            {
                var style = styles.GetStyleItem(item.StyleIndex);
                // A style with no name prints as "default".
                Console.WriteLine($"{item.StickyId} {item.Word} {item.Symbol} {item.Translate} at ({item.PointX},{item.PointY}) style {item.StyleIndex}: {style.name ?? "default"} {style.backColor}");
            }

            // list[0], list[1] and the last item are indexed directly, so fewer than two stickies
            // throws here; with exactly two, the second is hidden and then deleted.
            var first = list[0];
            // Moves the first sticky 40 right and 20 down from its listed position.
            Print("updateStickyPosition", await cache.StickyItemAPI.UpdateStickyPosition(first.StickyId, first.PointX + 40, first.PointY + 20));
            Print("updateStyleIndex", await cache.StickyItemAPI.UpdateStyleIndex(first.StickyId, 2));
            // The extend attributes are sent as a JSON string made by Newtonsoft.Json.
            Print("updateStickyExtend", await cache.StickyItemAPI.UpdateStickyExtend(first.StickyId, Newtonsoft.Json.JsonConvert.SerializeObject(first.GetExtendAttribute())));
            Print("hideSticky", await cache.StickyItemAPI.HideSticky(list[1].StickyId));
            Print("deleteSticky", await cache.StickyItemAPI.DeleteSticky(list[list.Count - 1].StickyId));
            Print("playLanText", await cache.InteractiveAPI.PlayText(first.Language, first.Word));
            Print("positionWord", await cache.InteractiveAPI.PositionWord(first.Source, first.StickyId, first.Word));
        }

        private static void Print(string name, StickyPlug.Commom.APIResult.InvokeApiResult result)
        {
            // A null result prints "no answer"; otherwise the success flag and the data are
            // printed.
            Console.WriteLine(name + ": " + (result == null ? "no answer" : "success " + result.success + " " + result.data));
        }
    }
}
