/*
 * Drives the in-process speech server through the shared test host, sending commands under the key
 * the server announces and reading its answers back as frames. The server is started once for the
 * whole class and writes each utterance as a WAV file into a temporary directory. The newest
 * file's size shows how long the speech was. Because frames pile up across tests, every check
 * first counts the frames already seen for a method, then waits for the ones after that count.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SpeechEngine;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace Plugs.Tests
{
    [Collection("host")]
    public class SpeechEngineTests
    {
        /// <summary>
        /// The engine's app key, as its first frame gives it.
        /// </summary>
        private static string Key;
        private const string Voice = "English_(America)";
        /// <summary>
        /// Created once per run so the directory holds only this server's WAV files.
        /// </summary>
        private static readonly string OutputDir = Directory.CreateTempSubdirectory("speech").FullName;
        private static MainServer server;
        private readonly HostFixture fixture;

        public SpeechEngineTests(HostFixture fixture)
        {
            this.fixture = fixture;
            // xUnit makes a new instance for every test, so the static field keeps the server from
            // being started twice.
            if (server == null)
            {
                // Must be set before the server is built so its WAV files land in the temporary
                // directory.
                Environment.SetEnvironmentVariable("SPEECH_OUTPUT_DIR", OutputDir);
                server = new MainServer();
                server.Start();
                JObject initOver = null;
                Assert.True(HostFixture.WaitUntil(() => (initOver = fixture.Host.Received.FirstOrDefault(f => (string)f["data"]?["method"] == "tts.initOver")) != null));
                // The key isn't fixed here; it is taken from the first tts.initOver frame the host
                // received.
                Key = (string)initOver["appkey"];
            }
        }

        private string Send(string cmd, string data = "")
        {
            // Returns the command so it can double as the method name of the answer frame.
            Assert.Equal(1, fixture.Host.SendAsync(Key, cmd, data).Result);
            return cmd;
        }

        private string Play(string text, int speed = 100)
        {
            return Send("tts.playText", JsonConvert.SerializeObject(new { playerName = Voice, text = text, speed = speed }));
        }

        /// <summary>
        /// Waits for the next answer of the method after the count of them seen before.
        /// </summary>
        private string Answer(string method, int before, int timeoutMs = 20000)
        {
            Assert.True(HostFixture.WaitUntil(() => fixture.Frames(Key, method).Length > before, timeoutMs), "no answer " + method);
            // With before answers already seen, index before is the first new one; its data.data
            // holds the answer text.
            return (string)fixture.Frames(Key, method)[before]["data"]["data"];
        }

        private int Count(string method)
        {
            return fixture.Frames(Key, method).Length;
        }

        private long LatestWavSamples()
        {
            // Takes the newest file by write time; on equal times the longer name, then the later
            // name in order, wins. Subtracting the 44 bytes of a WAV header leaves the length of
            // the audio data alone.
            return new DirectoryInfo(OutputDir).GetFiles("*.wav").OrderBy(f => f.LastWriteTimeUtc).ThenBy(f => f.Name.Length).ThenBy(f => f.Name).Last().Length - 44;
        }

        [Fact]
        public void StartAnnouncesInitOver()
        {
            Assert.Equal("1", (string)fixture.WaitFrame(Key, "tts.initOver")["data"]["data"]);
        }

        [Fact]
        public void GetVoicesAnswersEspeakVoices()
        {
            int before = Count("tts.getVoices");
            Send("tts.getVoices");
            var voices = JArray.Parse(Answer("tts.getVoices", before));

            var espeak = Process.Start(new ProcessStartInfo("espeak-ng", "--voices") { RedirectStandardOutput = true });
            // The listing starts with a header line, so the server must report one voice fewer
            // than the lines printed.
            int lines = espeak.StandardOutput.ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries).Length;
            Assert.Equal(lines - 1, voices.Count);
            Assert.Contains(voices, v => (string)v["playerName"] == Voice && (string)v["locale"] == "en");
        }

        [Fact]
        public void PlayTextReportsProgressAnswersOneAndWritesAudio()
        {
            int before = Count("tts.playText");
            int progressBefore = Count("tts.speakProgress");
            int files = Directory.GetFiles(OutputDir, "*.wav").Length;
            Play("hello brave world", 125);

            Assert.Equal("1", Answer("tts.playText", before));
            var progress = fixture.Frames(Key, "tts.speakProgress").Skip(progressBefore)
                .Select(f => JObject.Parse((string)f["data"]["data"])).Select(p => (int)p["pos"] + ":" + (int)p["len"]);
            // Progress gives each word's character position and length: hello at 0, brave at 6 and
            // world at 12, each five long.
            Assert.Equal(new[] { "0:5", "6:5", "12:5" }, progress);
            Assert.Equal(files + 1, Directory.GetFiles(OutputDir, "*.wav").Length);
            Assert.True(LatestWavSamples() > 10000);

            // Two texts at once: each answers when its own text ends, so all seven words have
            // reported progress before the last answer.
            Play("one two three");
            Play("four five six seven");
            Answer("tts.playText", before + 2);
            var frames = fixture.Host.Received.Where(f => (string)f["appkey"] == Key).ToList();
            int answered = frames.FindLastIndex(f => (string)f["data"]["method"] == "tts.playText");
            // Three progress frames from hello brave world plus seven from the two texts make ten,
            // and all of them must come before the last answer.
            Assert.Equal(progressBefore + 10, frames.Take(answered).Count(f => (string)f["data"]["cmd"] == "tts.speakProgress"));
            Assert.Equal(new[] { "1", "1" }, fixture.Frames(Key, "tts.playText").Skip(before + 1).Select(f => (string)f["data"]["data"]));
        }

        [Fact]
        public void StopDuringLongTextAnswersZero()
        {
            int before = Count("tts.playText");
            int progressBefore = Count("tts.speakProgress");
            Play(string.Join(" ", Enumerable.Repeat("a long sentence that keeps going", 10)));
            // Stopping only after the first progress frame makes sure the text is already being
            // spoken.
            Assert.True(HostFixture.WaitUntil(() => Count("tts.speakProgress") > progressBefore));
            Send("tts.stop");

            Assert.Equal("0", Answer("tts.playText", before, 3000));
        }

        [Fact]
        public void PauseHoldsAndResumeStillEndsInOne()
        {
            int before = Count("tts.playText");
            int progressBefore = Count("tts.speakProgress");
            Play("one two three four five six");
            Assert.True(HostFixture.WaitUntil(() => Count("tts.speakProgress") > progressBefore));
            Send("tts.pause");
            // The count taken after 1.5 seconds must not grow in the next second, and no answer
            // may arrive while paused.
            Thread.Sleep(1500);
            int held = Count("tts.speakProgress");
            Thread.Sleep(1000);
            Assert.Equal(held, Count("tts.speakProgress"));
            Assert.Equal(before, Count("tts.playText"));

            Send("tts.resume");
            Assert.Equal("1", Answer("tts.playText", before));
            // After resuming, all six words report progress, none lost to the pause.
            Assert.Equal(progressBefore + 6, Count("tts.speakProgress"));
        }

        [Fact]
        public void SetRateChangesTheNextUtteranceAndUnreadableRateIsNormal()
        {
            long Speak()
            {
                // Notices are handled concurrently, so the rate is given time to land first.
                Thread.Sleep(300);
                int before = Count("tts.playText");
                Play("remarkable conversation", 0);
                Assert.Equal("1", Answer("tts.playText", before));
                return LatestWavSamples();
            }

            Send("tts.setRate", "2");
            long fast = Speak();
            Send("tts.setRate", "not a rate");
            long normal = Speak();
            Send("tts.setRate", "1");
            Assert.Equal(normal, Speak());
            // Rate 2 must shorten the audio by more than a fifth, and an unreadable rate gives
            // exactly the same length as rate 1.
            Assert.True(fast < normal * 0.8, fast + " vs " + normal);

            // The host writes rates with a dot, whatever the machine's culture.
            var culture = System.Globalization.CultureInfo.DefaultThreadCurrentCulture;
            // German writes decimals with a comma, so reading 0.5 by culture would misread it; it
            // must still slow the speech.
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Send("tts.setRate", "0.5");
                Assert.True(Speak() > normal * 1.2);
            }
            finally
            {
                System.Globalization.CultureInfo.DefaultThreadCurrentCulture = culture;
                // Restores rate 1 so later tests speak at normal speed.
                Send("tts.setRate", "1");
            }
        }

        [Fact]
        public void UnreadablePlayTextAnswersZero()
        {
            int before = Count("tts.playText");
            Send("tts.playText", "{not json");
            // Text that isn't JSON is answered with 0 rather than left without an answer.
            Assert.Equal("0", Answer("tts.playText", before));
        }
    }
}
