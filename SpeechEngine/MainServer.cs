/*
 * Serves tts.* commands that arrive over a message channel, hands them to one VoiceSpeech
 * instance, and sends results and progress back over the same Messager. Start must run first,
 * since it creates both the Messager and the speech engine. Playback blocks, so each tts.playText
 * request runs on a thread-pool thread. A counter of plays in flight ensures the progress callback
 * is cleared only when the last one ends, while a stop command clears it at once.
 */
using MessageChannel;
using Newtonsoft.Json;
using SpeechEngine.Commom;
using SpeechEngine.Model;
using System;
using System.Globalization;
using System.Threading;

namespace SpeechEngine
{
    public class MainServer : IMessageEvent
    {
        private Messager messager;

        VoiceSpeech tts;

        /// <summary>
        /// Texts being played now; the progress callback is cleared only when the last one ends,
        /// so a text that ends never takes the callback from one that plays on.
        /// </summary>
        private int playing;
        private readonly object playingLock = new object();

        public void Start()
        {
            // This instance is passed as the IMessageEvent for the channel.
            messager = new Messager("WordMomoSpeechEngine", this);

            // The engine is created once, so calling Start again keeps the selected voice and
            // rate.
            if(tts == null)
            {
                tts = new VoiceSpeech();
            }
        }
        public void ConnectDiscount()
        {
            Console.WriteLine("连接断开");
        }

        public void Connected()
        {
            Console.WriteLine("连接成功");
            // Reports readiness with "1" once the connection is made.
            messager.InvokeAsync("tts.initOver", "1");
        }

        public void NotifyMessage(string cmd, string data)
        {
            Console.WriteLine("收到消息="+cmd);

            // Commands are matched exactly; any other command is ignored.
            if(cmd == "tts.getVoices")
            {
                this.GetVoices();
                return;
            }

            if(cmd == "tts.playText")
            {
                this.PlayText(data);
                return;
            }

            if (cmd == "tts.stop")
            {
                this.StopSpeak();
                return;
            }

            if (cmd == "tts.pause")
            {
                this.PauseSpeak();
                return;
            }

            if (cmd == "tts.resume")
            {
                this.ResumeSpeak();
                return;
            }

            if (cmd == "tts.setRate")
            {
                this.SetSpeakRate(data);
                return;
            }
        }

        //获取发音人列表
        private void GetVoices()
        {
            //获取系统发音人
            var list = this.tts.GetInstalledPlayers();

            string jsonStr = JsonConvert.SerializeObject(list);

            messager.InvokeAsync("tts.getVoices", jsonStr);
        }

        //使用TTS播放文本,注意:这个是一个同步api，需要声明为异步执行
        private void PlayText(string data)
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                lock (playingLock)
                {
                    // Counted before any work, so a failing request still balances through
                    // EndPlaying in the catch.
                    playing++;
                }
                try
                {
                    // Invalid JSON, or a null result, throws inside the try, and the request is
                    // answered with "0".
                    TTSPlayModel model = JsonConvert.DeserializeObject<TTSPlayModel>(data);
                    Console.WriteLine(model.playerName + " - " + model.text);
                    // The result is ignored; if no voice matches, the previously selected voice is
                    // used.
                    tts.SetPlayerName(model.playerName);
                    // Speed is a percentage: 100 gives multiplier 1.0 (Rate 0) and 150 gives 1.5
                    // (Rate 5); zero or less leaves the current rate unchanged.
                    if (model.speed > 0)
                    {
                        tts.SetSpeechRate(model.speed / 100.0);
                    }

                    // Progress is reported only while text is playing; it is cleared once the
                    // last text ends, so a later stop or request never reports for this text.
                    tts.OnSpeakProgress = (pos, len) =>
                    {
                        var json = JsonConvert.SerializeObject(new { pos, len });
                        messager.NotifyFlutter("tts.speakProgress", json);
                    };

                    // Blocks this pool thread until the text finishes, errors, or is cancelled by
                    // Stop.
                    bool success = tts.Speak(model.text);
                    // The count is lowered before the result is sent, so the callback is cleared
                    // before the reply.
                    EndPlaying();

                    Console.WriteLine("播放结束");
                    messager.InvokeAsync("tts.playText", success ? "1" : "0");
                }
                catch (Exception ex)
                {
                    Console.WriteLine("PlayText 异常: " + ex.Message);
                    EndPlaying();
                    messager.InvokeAsync("tts.playText", "0");
                }
            });
        }

        private void EndPlaying()
        {
            lock (playingLock)
            {
                // Only the play that brings the count to zero clears the callback; earlier
                // finishers leave it for the ones still playing.
                if (--playing == 0)
                {
                    tts.OnSpeakProgress = null;
                }
            }
        }

        private void StopSpeak()
        {
            // Cleared before the cancel, so no progress is sent for the stopped text.
            tts.OnSpeakProgress = null;
            tts.Stop();
        }

        private void PauseSpeak()
        {
            tts.Pause();
        }

        private void ResumeSpeak()
        {
            tts.Resume();
        }

        private void SetSpeakRate(string data)
        {
            double rate;
            // The app writes the rate with a dot, whatever this machine's culture.
            if (!double.TryParse(data, NumberStyles.Float, CultureInfo.InvariantCulture, out rate))
            {
                // Unparsable input resets to normal speed; e.g. "1.25" parses to Rate 2, and "abc"
                // gives Rate 0.
                rate = 1.0;
            }
            tts.SetSpeechRate(rate);
        }

    }
}
