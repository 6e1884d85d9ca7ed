using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;
using Xunit;

namespace RentaZo.Tests
{
    public class RentaZoRichTextBoxTests
    {
        // The alignment row listens to its text boxes' MouseUp to end a mouse multi-selection: the wheel button released over the
        // box, as the mouse gives it to the control, reaches the box's MouseUp listeners.
        [Fact]
        public void MouseUp_ReachesListeners()
        {
            ProgramStart.Resources();
            using (var box = new RentaZoRichTextBox(true))
            {
                int heard = 0;
                box.MouseUp += (s, e) => heard++;
                typeof(Control).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(box, new object[] { new MouseEventArgs(MouseButtons.Middle, 1, 2, 2, 0) });
                Assert.Equal(1, heard);
            }
        }
    }
}
