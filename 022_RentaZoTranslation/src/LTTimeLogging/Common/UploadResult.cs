/*
 * Carries an upload outcome and its rejection text. Show displays that text in a WPF error box
 * over the parent window, with a caption taken from the resource strings.
 */
using RentaZo.Common;
using System.Windows;

namespace RentaZo.Translation.LTTimeLogging.Common
{
	public struct UploadResult
	{
		public bool Success;
		public string RejectionMessage;

		public UploadResult(bool success, string message = null)
		{
			Success = success;
			RejectionMessage = message;
		}

		public void Show(Window parent)
		{
			var caption = RentaZoResourceManager.Instance.GetTrickyString("TimeLogging.Error.Caption", null);
			MessageBox.Show(parent, RejectionMessage, caption, MessageBoxButton.OK, MessageBoxImage.Error);
		}
	}
}
