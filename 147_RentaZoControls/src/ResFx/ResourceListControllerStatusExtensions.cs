/*
 * Turns a listing status into the localized message shown for it, looked up by a fixed ResFx key
 * per status. Any status other than Executing, ReadyOk or ReadyError throws
 * ArgumentOutOfRangeException, so a new status value needs a case here.
 */
using System;
using RentaZo.Common;

namespace RentaZo.Controls.ResFx
{
	internal static class ResourceListControllerStatusExtensions
	{
		public static string GetStatusMessage(this ResourceListControllerStatus status)
		{
			var msg = "";
			switch (status)
			{
				case ResourceListControllerStatus.Executing:
					msg = RentaZoResourceManager.Instance.GetResFxString("ResourceListing.Executing", null);
					break;
				case ResourceListControllerStatus.ReadyOk:
					msg = RentaZoResourceManager.Instance.GetResFxString("ResourceListing.ReadyOk", null);
					break;
				case ResourceListControllerStatus.ReadyError:
					msg = RentaZoResourceManager.Instance.GetResFxString("ResourceListing.ReadyError", null);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
			return msg;
		}
	}
}
