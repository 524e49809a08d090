/*
 * One enabled voice and its two-letter language code, sent for tts.getVoices.
 */
namespace SpeechEngine.Model
{
    public class TTSVoice
    {
        public string playerName { get; set; }
        public string locale { get; set; }
    }
}
