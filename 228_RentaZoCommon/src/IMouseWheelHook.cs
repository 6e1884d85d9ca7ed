/*
 * Declares a disposable source of mouse wheel events that use the WinForms mouse handler.
 */
using System;
using System.Windows.Forms;

namespace RentaZo.Common
{
	public interface IMouseWheelHook: IDisposable
	{
		event MouseEventHandler MouseWheel;
	}
}
