/*
 * Carries speech transcriptions exactly as passed in, with no copying or null check.
 */
namespace RentaZo.Controls.Dictation.Entities
{
    public class RecognizedSpeech
    {
        public readonly string[] Transcriptions;
        public RecognizedSpeech(string[] transcriptions)
        {
            this.Transcriptions = transcriptions;
        }
    }
}
