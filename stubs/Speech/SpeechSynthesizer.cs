// Stand-in for System.Speech.Synthesis off Windows, not the Windows library: only the members that
// SpeechEngine's VoiceSpeech calls, handing the speech itself to Debian's espeak-ng. With no sound card,
// the "default audio device" is a folder of WAV files (setting SPEECH_OUTPUT_DIR, else the temp folder):
// each utterance is written to one file, and it is played out in real time, word by word.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace System.Speech.Synthesis
{
    public enum SynthesizerState
    {
        Ready,
        Speaking,
        Paused
    }

    public class VoiceInfo
    {
        public string Name { get; internal set; }
        public string Description { get; internal set; }
        public CultureInfo Culture { get; internal set; }
        /// <summary>
        /// espeak-ng's voice file, passed to -v.
        /// </summary>
        internal string File { get; set; }
    }

    public class InstalledVoice
    {
        public bool Enabled { get; internal set; } = true;
        public VoiceInfo VoiceInfo { get; internal set; }
    }

    /// <summary>
    /// One utterance: the text, and the object its events name.
    /// </summary>
    public class Prompt
    {
        internal string Text { get; }

        public Prompt(string textToSpeak)
        {
            Text = textToSpeak;
        }
    }

    public class SpeakProgressEventArgs : EventArgs
    {
        public Prompt Prompt { get; }
        public int CharacterPosition { get; }
        public int CharacterCount { get; }

        internal SpeakProgressEventArgs(Prompt prompt, int position, int count)
        {
            Prompt = prompt;
            CharacterPosition = position;
            CharacterCount = count;
        }
    }

    public class SpeakCompletedEventArgs : AsyncCompletedEventArgs
    {
        public Prompt Prompt { get; }

        internal SpeakCompletedEventArgs(Prompt prompt, Exception error, bool cancelled) : base(error, cancelled, null)
        {
            Prompt = prompt;
        }
    }

    public class SpeechSynthesizer
    {
        private static ReadOnlyCollection<InstalledVoice> voices;
        private static int fileCount;

        private readonly object sync = new object();
        private readonly object turn = new object();
        private int generation;
        private int speaking;
        private bool paused;
        private VoiceInfo voice;
        private string outputFolder;

        public event EventHandler<SpeakProgressEventArgs> SpeakProgress;
        public event EventHandler<SpeakCompletedEventArgs> SpeakCompleted;

        /// <summary>
        /// -10 (slowest) to 10 (fastest); 0 is espeak-ng's normal 175 words a minute.
        /// </summary>
        public int Rate { get; set; }

        /// <summary>
        /// 0 to 100, espeak-ng's amplitude.
        /// </summary>
        public int Volume { get; set; } = 100;

        public SynthesizerState State
        {
            get
            {
                lock (sync)
                {
                    return paused ? SynthesizerState.Paused : speaking > 0 ? SynthesizerState.Speaking : SynthesizerState.Ready;
                }
            }
        }

        public void SetOutputToDefaultAudioDevice()
        {
            outputFolder = Environment.GetEnvironmentVariable("SPEECH_OUTPUT_DIR");
            if (string.IsNullOrEmpty(outputFolder))
            {
                outputFolder = Path.GetTempPath();
            }
        }

        /// <summary>
        /// The voices that espeak-ng --voices lists, read once.
        /// </summary>
        public ReadOnlyCollection<InstalledVoice> GetInstalledVoices()
        {
            if (voices == null)
            {
                var list = new List<InstalledVoice>();
                string[] lines = Encoding.UTF8.GetString(RunEspeak(null, "--voices")).Split('\n');
                for (int i = 1; i < lines.Length; i++)
                {
                    // Pty Language Age/Gender VoiceName File [Other Languages]
                    string[] columns = lines[i].Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (columns.Length < 5)
                    {
                        continue;
                    }
                    var info = new VoiceInfo { Name = columns[3], Culture = ToCulture(columns[1]), File = columns[4] };
                    info.Description = info.Name.Replace('_', ' ') + " - " + columns[1];
                    list.Add(new InstalledVoice { VoiceInfo = info });
                }
                voices = list.AsReadOnly();
            }
            return voices;
        }

        private static CultureInfo ToCulture(string language)
        {
            try
            {
                return new CultureInfo(language);
            }
            catch (CultureNotFoundException)
            {
                try
                {
                    return new CultureInfo(language.Split('-')[0]);
                }
                catch (CultureNotFoundException)
                {
                    return CultureInfo.InvariantCulture;
                }
            }
        }

        /// <summary>
        /// Selects the voice of exactly this name; throws as the Windows library does when none has it.
        /// </summary>
        public void SelectVoice(string name)
        {
            foreach (var installed in GetInstalledVoices())
            {
                if (installed.VoiceInfo.Name == name)
                {
                    voice = installed.VoiceInfo;
                    return;
                }
            }
            throw new ArgumentException("Cannot set voice. No matching voice is installed or the voice was disabled.", nameof(name));
        }

        public void Pause()
        {
            lock (sync)
            {
                paused = true;
            }
        }

        public void Resume()
        {
            lock (sync)
            {
                paused = false;
                Monitor.PulseAll(sync);
            }
        }

        public void SpeakAsyncCancelAll()
        {
            lock (sync)
            {
                generation++;
                Monitor.PulseAll(sync);
            }
        }

        /// <summary>
        /// Returns at once; the text is spoken on its own thread, after any text spoken before it.
        /// </summary>
        public void SpeakAsync(Prompt prompt)
        {
            int mine;
            lock (sync)
            {
                mine = generation;
            }
            string voiceFile = voice?.File;
            // Rate and Volume are clamped here without error, unlike the Windows library, whose
            // setters throw ArgumentOutOfRangeException for values out of range.
            int speed = (int)Math.Round(175 * Math.Pow(3, Math.Clamp(Rate, -10, 10) / 10.0));
            int amplitude = Math.Clamp(Volume, 0, 100);
            new Thread(() => Speak(prompt, mine, voiceFile, speed, amplitude)) { IsBackground = true }.Start();
        }

        private void Speak(Prompt prompt, int mine, string voiceFile, int speed, int amplitude)
        {
            lock (turn)
            {
                Exception error = null;
                bool cancelled = false;
                int sampleRate = 22050;
                var audio = new MemoryStream();
                lock (sync)
                {
                    speaking++;
                }
                try
                {
                    foreach (Match word in Regex.Matches(prompt.Text ?? "", @"\S+"))
                    {
                        if (!WaitWhilePaused(mine))
                        {
                            cancelled = true;
                            break;
                        }
                        // SpeakProgress, and SpeakCompleted below, are raised on this background
                        // thread in this stub, unlike the Windows library, which raises them
                        // through the synchronization context it was created on, such as a WPF UI
                        // thread.
                        SpeakProgress?.Invoke(this, new SpeakProgressEventArgs(prompt, word.Index, word.Length));
                        var args = new List<string> { "--stdin", "--stdout", "-s", speed.ToString(), "-a", amplitude.ToString() };
                        if (voiceFile != null)
                        {
                            args.Add("-v");
                            args.Add(voiceFile);
                        }
                        byte[] wav = RunEspeak(word.Value, args.ToArray());
                        int data = FindData(wav);
                        sampleRate = BitConverter.ToInt32(wav, 24);
                        audio.Write(wav, data, wav.Length - data);
                        if (!Play(wav.Length - data, sampleRate, mine))
                        {
                            cancelled = true;
                            break;
                        }
                    }
                    if (outputFolder != null)
                    {
                        string name = $"speech-{DateTime.Now:yyyyMMdd-HHmmss}-{Interlocked.Increment(ref fileCount)}.wav";
                        WriteWav(Path.Combine(outputFolder, name), audio.ToArray(), sampleRate);
                    }
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                finally
                {
                    lock (sync)
                    {
                        speaking--;
                    }
                }
                SpeakCompleted?.Invoke(this, new SpeakCompletedEventArgs(prompt, error, cancelled && error == null));
            }
        }

        /// <summary>
        /// Holds while paused; false once the utterance is cancelled.
        /// </summary>
        private bool WaitWhilePaused(int mine)
        {
            lock (sync)
            {
                while (paused && generation == mine)
                {
                    Monitor.Wait(sync);
                }
                return generation == mine;
            }
        }

        /// <summary>
        /// Takes as long as the audio lasts, as a sound card would; false once the utterance is cancelled.
        /// </summary>
        private bool Play(int bytes, int sampleRate, int mine)
        {
            var end = DateTime.UtcNow.AddMilliseconds(bytes * 1000.0 / (sampleRate * 2));
            lock (sync)
            {
                TimeSpan left;
                while (generation == mine && (left = end - DateTime.UtcNow) > TimeSpan.Zero)
                {
                    Monitor.Wait(sync, left);
                }
                return generation == mine;
            }
        }

        private static byte[] RunEspeak(string input, params string[] args)
        {
            var info = new ProcessStartInfo("espeak-ng")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            foreach (var arg in args)
            {
                info.ArgumentList.Add(arg);
            }
            using (var process = Process.Start(info))
            {
                process.StandardInput.Write(input ?? "");
                process.StandardInput.Close();
                var output = new MemoryStream();
                var error = process.StandardError.ReadToEndAsync();
                process.StandardOutput.BaseStream.CopyTo(output);
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException("espeak-ng failed: " + error.Result);
                }
                return output.ToArray();
            }
        }

        /// <summary>
        /// Offset of the samples after the "data" chunk header of espeak-ng's 16-bit mono WAV.
        /// </summary>
        private static int FindData(byte[] wav)
        {
            for (int i = 12; i + 8 <= wav.Length; i++)
            {
                if (wav[i] == 'd' && wav[i + 1] == 'a' && wav[i + 2] == 't' && wav[i + 3] == 'a')
                {
                    return i + 8;
                }
            }
            throw new InvalidOperationException("espeak-ng gave no audio");
        }

        private static void WriteWav(string path, byte[] samples, int sampleRate)
        {
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(Encoding.ASCII.GetBytes("RIFF"));
                writer.Write(36 + samples.Length);
                writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(sampleRate);
                writer.Write(sampleRate * 2);
                writer.Write((short)2);
                writer.Write((short)16);
                writer.Write(Encoding.ASCII.GetBytes("data"));
                writer.Write(samples.Length);
                writer.Write(samples);
            }
        }
    }
}
