/*
 * Wraps a System.Speech SpeechSynthesizer that plays to the default audio device, and offers voice
 * listing, voice and rate selection, and blocking speech that can be paused, resumed and stopped.
 * Each public method that touches the synthesizer takes _synthLock, so calls from different
 * threads never interleave on it. Speak holds the lock only while starting and unhooking a prompt,
 * so Pause, Resume and Stop can run from another thread during playback. If the synthesizer cannot
 * be built, _synth stays null and each public method returns early with an empty list, false, or
 * nothing. The speed is kept as a multiplier and is mapped to the synthesizer's integer Rate by
 * RateFromMultiplier.
 */
using SpeechEngine.Model;
using System;
using System.Collections.Generic;
using System.Speech.Synthesis;
using System.Threading;

namespace SpeechEngine.Commom
{

    public class VoiceSpeech
    {
        /// <summary>
        /// Null only when construction failed; every public method checks this before using it.
        /// </summary>
        private SpeechSynthesizer _synth;
        /// <summary>
        /// Receives the character position and character count of the prompt being spoken; Speak
        /// invokes it from the synthesizer's event, and never when the count is zero.
        /// </summary>
        public Action<int, int> OnSpeakProgress { get; set; }
        private readonly object _synthLock = new object();

        /// <summary>
        /// Speed multiplier where 1.0 is normal; SetSpeechRate and SetPlayerParam write it, and
        /// Speak reapplies it to Rate at the start of every prompt.
        /// </summary>
        private double _rateMultiplier = 1.0;

        public VoiceSpeech()
        {
            try
            {
                _synth = new SpeechSynthesizer();
                _synth.SetOutputToDefaultAudioDevice();
            }
            catch (Exception ex)
            {
                // The failure is only logged, so callers get a working object whose methods all do
                // nothing.
                _synth = null;
                Console.WriteLine("初始化语音引擎失败: " + ex.Message);
            }
        }
        /// <summary>
        /// 获取所有发音人
        /// </summary>
        /// <returns></returns>
        public List<TTSVoice> GetInstalledPlayers()
        {
            if (_synth == null) return new List<TTSVoice>();

            lock (_synthLock)
            {
                var list = new List<TTSVoice>();
                var voices = _synth.GetInstalledVoices();
                foreach (var voice in voices)
                {
                    // Disabled voices are left out, so the list holds only voices that can be
                    // selected.
                    if (voice.Enabled)
                    {
                        var info = voice.VoiceInfo;
                        TTSVoice ttsVoice = new TTSVoice();
                        ttsVoice.playerName = info.Name;
                        // Only the language part of the culture is kept, e.g. a voice for en-US is
                        // reported as "en".
                        ttsVoice.locale = info.Culture.TwoLetterISOLanguageName;
                        list.Add(ttsVoice);
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// 停止朗读
        /// </summary>
        public void Stop()
        {
            if (_synth == null) return;
            lock (_synthLock)
            {
                try
                {
                    // A paused synthesizer is resumed first, then all current and queued prompts
                    // are cancelled; a blocked Speak then sees Cancelled and returns false.
                    if (_synth.State == SynthesizerState.Paused)
                        _synth.Resume();
                    _synth.SpeakAsyncCancelAll();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("停止朗读失败: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// 暂停朗读
        /// </summary>
        public void Pause()
        {
            if (_synth == null) return;
            lock (_synthLock)
            {
                try
                {
                    // Only speech in progress is paused; calling this while idle or already paused
                    // does nothing.
                    if (_synth.State == SynthesizerState.Speaking)
                        _synth.Pause();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("暂停朗读失败: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// 继续朗读
        /// </summary>
        public void Resume()
        {
            if (_synth == null) return;
            lock (_synthLock)
            {
                try
                {
                    if (_synth.State == SynthesizerState.Paused)
                        _synth.Resume();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("继续朗读失败: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// 设置速度
        /// </summary>
        /// <param name="rate"></param>
        public void SetSpeechRate(double rate)
        {
            if (_synth == null) return;
            // The multiplier is stored before the lock and before Rate is set, so even if setting
            // Rate fails, the next Speak applies it.
            _rateMultiplier = rate;
            lock (_synthLock)
            {
                try
                {
                    _synth.Rate = RateFromMultiplier(rate);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("设置语速失败: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Maps a multiplier onto five fixed Rate steps; e.g. 0.3 gives -5, 0.8 gives 0, 1.1 gives
        /// 2, and 1.5 gives 5, and zero or negative values fall into the slowest step.
        /// </summary>
        private static int RateFromMultiplier(double rate)
        {
            if (rate <= 0.5) return -5;
            if (rate <= 0.75) return -2;
            if (rate <= 1.0) return 0;
            if (rate <= 1.25) return 2;
            return 5;
        }

        /// <summary>
        /// 朗读文本（同步，阻塞直到朗读完成或外部中断）
        /// </summary>
        /// <param name="text"></param>
        /// <returns>true=播放成功, false=异常/中断</returns>
        public bool Speak(string text)
        {
            if (_synth == null) return false;

            // Signalled by SpeakCompleted; SpeakAsync runs the speech so that pause and cancel can
            // reach it. Utterances can overlap, so each call keeps its own prompt and result, and
            // its handlers answer only to events of that prompt.
            var completed = new ManualResetEventSlim(false);
            var prompt = new Prompt(text);
            // Written by the completion handler on the synthesizer's event thread and read only
            // after the wait below, once that handler has set the event.
            bool speakSuccess = true;

            EventHandler<SpeakProgressEventArgs> progressHandler = (s, e) =>
            {
                // Comparing against this call's own Prompt keeps the progress of other,
                // overlapping calls out of this one.
                if (e.Prompt != prompt || e.CharacterCount <= 0) return;
                OnSpeakProgress?.Invoke(e.CharacterPosition, e.CharacterCount);
            };

            EventHandler<SpeakCompletedEventArgs> handler = (s, e) =>
            {
                if (e.Prompt != prompt) return;
                if (e.Error != null)
                {
                    Console.WriteLine("朗读异常: " + e.Error.Message);
                    speakSuccess = false;
                }
                else if (e.Cancelled)
                {
                    speakSuccess = false;
                }
                // Set on success, error and cancel alike, so the waiting caller is always released
                // once this prompt completes.
                completed.Set();
            };

            lock (_synthLock)
            {
                try
                {
                    // Reapplied because SetPlayerParam or SetSpeechRate may have changed Rate
                    // since the last prompt.
                    _synth.Rate = RateFromMultiplier(_rateMultiplier);
                    _synth.SpeakProgress += progressHandler;
                    _synth.SpeakCompleted += handler;
                    // SpeakAsync returns at once; the prompt is queued and played while the caller
                    // waits below.
                    _synth.SpeakAsync(prompt);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("朗读失败: " + ex.Message);
                    // Handlers are removed on failure so they do not pile up on the shared
                    // synthesizer.
                    _synth.SpeakProgress -= progressHandler;
                    _synth.SpeakCompleted -= handler;
                    return false;
                }
            }

            // Waiting outside the lock lets Pause, Resume and Stop take it while this prompt
            // plays.
            completed.Wait();

            lock (_synthLock)
            {
                // Unhooked after completion so each finished call leaves no handler behind.
                _synth.SpeakProgress -= progressHandler;
                _synth.SpeakCompleted -= handler;
            }

            return speakSuccess;
        }

        /// <summary>
        /// 设置发音人
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool SetPlayerName(string name)
        {
            if (_synth == null) return false;
            lock (_synthLock)
            {
                // An exact name is tried first; otherwise the first enabled voice in installed
                // order whose name or description contains the request, or whose name is contained
                // in it, ignoring case, is chosen, e.g. "anna" matches "Voice Anna Desktop".
                if (TrySelectVoice(name)) return true;

                var voices = _synth.GetInstalledVoices();
                foreach (var voice in voices)
                {
                    if (!voice.Enabled) continue;
                    var info = voice.VoiceInfo;
                    if (info.Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0 ||
                        info.Description.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0 ||
                        name.IndexOf(info.Name, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        if (TrySelectVoice(info.Name)) return true;
                    }
                }

                Console.WriteLine("选择发音人失败: " + name);
                return false;
            }
        }

        /// <summary>
        /// Swallows any selection error and reports it as false; callers hold _synthLock while
        /// calling it.
        /// </summary>
        private bool TrySelectVoice(string voiceName)
        {
            try
            {
                _synth.SelectVoice(voiceName);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 设置发音人参数
        /// </summary>
        /// <param name="libName"></param>
        /// <param name="speed"></param>
        /// <param name="volume"></param>
        /// <returns></returns>
        public bool SetPlayerParam(string libName, double? speed, double? volume)
        {
            if (_synth == null) return false;
            lock (_synthLock)
            {
                try
                {
                    // Unlike SetPlayerName, only an exact voice name is accepted; on failure speed
                    // and volume are left unchanged.
                    _synth.SelectVoice(libName);
                }
                catch
                {
                    return false;
                }
                if (speed.HasValue)
                {
                    // Speed is a multiplier here too, stored so later Speak calls keep it.
                    _rateMultiplier = speed.Value;
                    _synth.Rate = RateFromMultiplier(speed.Value);
                }
                // The fractional part of the volume is dropped by the cast, e.g. 55.9 becomes 55.
                if (volume.HasValue) _synth.Volume = (int)volume.Value;
                return true;
            }
        }
    }
}
