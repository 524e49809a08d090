/*
 * Payload of tts.playText: voice name, text to speak, and speed in percent.
 */
namespace SpeechEngine.Model
{
    public class TTSPlayModel
    {
        public string playerName { get; set; }
        public string text { get; set; }
        public int speed { get; set; }
        public int volume { get; set; }
    }
}
