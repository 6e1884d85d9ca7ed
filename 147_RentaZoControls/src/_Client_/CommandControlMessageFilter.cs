using System;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Controls._Client_
{
    /// <summary>
    /// Registers itself as an application-wide message filter on construction; call Release to
    /// detach it, otherwise the filter keeps the parent control and callback alive.
    /// </summary>
    public class CommandControlMessageFilter : IMessageFilter
    {
        private const int WM_MOUSEWHEEL = 0x020A;

        private Control _parentControl;
        private Func<MouseEventArgs, bool> _onFilteredMouseWheelEventAction;

        public CommandControlMessageFilter(Control parentControl, Func<MouseEventArgs, bool> onFilteredMouseWheelEventAction)
        {
            _parentControl = parentControl;
            _onFilteredMouseWheelEventAction = onFilteredMouseWheelEventAction;
            System.Windows.Forms.Application.AddMessageFilter(this);
        }

        public static ushort HIWORD(IntPtr l)
        {
            return (ushort)((l.ToInt64() >> 16) & 0xFFFF);
        }

        public static ushort LOWORD(IntPtr l)
        {
            return (ushort)(l.ToInt64() & 0xFFFF);
        }

        public bool PreFilterMessage(ref Message m)
        {
            var result = false;

            // Check for mouse wheel movement.
            if (m.Msg == WM_MOUSEWHEEL)
            {
                Control rootControl = null;
                for (var current = _parentControl; current != null; current = current.Parent)
                {
                    rootControl = current;
                }

                // Process it only when the top-level parent is the active form
                if (Form.ActiveForm == rootControl)
                {
                    // LParam packs screen coordinates, x in the low word and y in the high word,
                    // so these are screen points, not client points.
                    var pos = new Point((int)m.LParam.ToInt64());

                    // WParam's high word contains the direction (greater than 0 -> away from user)
                    //   but the delta is off.
                    var delta = (short)HIWORD(m.WParam);

                    var args = new MouseEventArgs(MouseButtons.None, 0, pos.X, pos.Y, delta);

                    m.Result = IntPtr.Zero; // This is not necessary to set.

                    // Invoke custom logic via action.
                    result = _onFilteredMouseWheelEventAction(args);
                }
            }
            return result;
        }

        public void Release()
        {
            _parentControl = null; // Release link for the parent control to allow proper clean-up.
            _onFilteredMouseWheelEventAction = null;
            System.Windows.Forms.Application.RemoveMessageFilter(this);
        }
    }
}
