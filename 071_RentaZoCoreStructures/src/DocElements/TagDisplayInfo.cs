/*
 * Holds display text and a special flag, both set only by the constructor; the flag defaults to
 * false.
 */
namespace RentaZo.CoreStructures.DocElements
{
    public class TagDisplayInfo
    {
        public string Text { get; private set; }

        public bool IsSpecial { get; private set; }

        public TagDisplayInfo(string text, bool isSpecial = false)
        {
            this.Text = text;
            this.IsSpecial = isSpecial;
        }
    }
}
