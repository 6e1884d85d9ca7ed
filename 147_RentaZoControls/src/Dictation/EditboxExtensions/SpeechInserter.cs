/*
 * Inserts speech recognition results into an edit box. The selection is mapped into plain-text
 * positions and the text is split into left, selection and right parts, which the Latin groomer
 * uses to shape the recognized words. These replace the selection, and accumulation is then
 * broken.
 */
namespace RentaZo.Controls.Dictation.EditboxExtensions
{
	public static class SpeechInserter
	{
        private static TextGroomer textGroomer = new TextGroomerLatin();

        public static void InsertRecognizedText(this Controls.EditBox.IEditBox editBox, string recognizedText)
        {
            var seg = editBox.Segment;

            var plainText = seg.FinalPlainText;

            var selStart = seg.FinalPos2FinalPlainTextPos(editBox.SelStart);
            var selEnd = seg.FinalPos2FinalPlainTextPos(editBox.SelEnd);
            var left = plainText.Substring(0, selStart);
            var selection = plainText.Substring(selStart, selEnd - selStart);
            var right = plainText.Substring(selEnd);

            var textToInsert = textGroomer.Groom(left, selection, right, recognizedText);

            editBox.ReplaceSel(textToInsert);

            editBox.BreakAccumulation();
        }
    }
}
