/*
 * Inserts dictated text into a WinForms TextBox in place of its current selection, after the
 * shared Latin TextGroomer adjusts spacing and first-letter case against the text on either side
 * of the selection.
 */
using System.Windows.Forms;

namespace RentaZo.Controls.Dictation
{
  public static class SpeechInserter
  {
    public static void InsertRecognizedText(this TextBox textBox, string recognizedText)
    {
      int selStart = textBox.SelectionStart;
      int selEnd = selStart + textBox.SelectionLength;

      string prefix = textBox.Text.Substring(0, selStart);
      string selected = textBox.SelectedText;
      string postfix = textBox.Text.Substring(selEnd);

      string groomed = textGroomer.Groom(prefix, selected, postfix, recognizedText);
      textBox.Paste(groomed);
    }

    private static TextGroomer textGroomer = new TextGroomerLatin();
  }
}
