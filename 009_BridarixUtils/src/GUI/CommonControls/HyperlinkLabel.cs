/*
 * Label whose whole text becomes the link area every time the text is set.
 */
using System.Windows.Forms;

namespace Bridarix.Utils.GUI.CommonControls
{
  [NonLocalized]
  public class HyperlinkLabel : LinkLabel
  {
    public override string Text
    {
      get { return base.Text; }
      set
      {
        base.Text = value;
        this.LinkArea = new LinkArea(0, Text.Length + 1);
      }
    }
  }

}
