/*
 * Two plain holders, each carrying one text string: result and input.
 */
namespace RentaZo.AmazonMT
{
  public class Response
  {
    public string TranslatedText { get; set; }
  }

  public class TextToTranslate
  {
    public string Text { get; set; }
    public TextToTranslate ( string text ) { Text = text; }
  }
}
