/*
 * Contract for a disposable source that raises mouse wheel events.
 */
using System;
using System.Windows.Forms;


namespace RentaZo.Controls
{
    public interface IMouseWheelHook : IDisposable
    {
        event MouseEventHandler MouseWheel;
    }
}
