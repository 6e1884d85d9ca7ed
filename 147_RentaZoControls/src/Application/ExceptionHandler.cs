using System;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Application;

namespace RentaZo.Controls.Application
{
	/// <summary>
	/// The desktop program's exception handler, installed by Main: shows each processed exception as
	/// its display type says.
	/// </summary>
	public class ExceptionHandler : RentaZo.Common.Application.ExceptionHandler
	{
		public static new ExceptionHandler Instance
		{
			get { return (ExceptionHandler)Bridarix.Utils.Application.ExceptionHandler.Instance; }
		}

		public static void ShowExceptionHandlerForm(string friendlyMessage, string detailsForSupport, bool userFriendly)
		{
			string text = string.IsNullOrEmpty(detailsForSupport) ? friendlyMessage : friendlyMessage + "\r\n\r\n" + detailsForSupport;
			MessageBoxEx.ShowFromUIThread(text, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		protected override void ShowError(Exception exception, string message, string detailedMessage, bool userFriendly)
		{
			ErrorDisplayType displayType = ExceptionHandlerHelper.GetErrorDisplayType(exception);
			if (displayType == ErrorDisplayType.NoDisplay)
				return;
			if (displayType == ErrorDisplayType.WithDetails || !userFriendly)
				ShowExceptionHandlerForm(message, detailedMessage, userFriendly);
			else
				MessageBoxEx.ShowFromUIThread(message, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
