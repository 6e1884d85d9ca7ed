/*
 * A document whose tab name is the localized "Communication.TabName" text on open or new; saving
 * reports success without writing anything, and close and cleanup do nothing.
 */
using System.Text;
using RentaZo.Common;
using RentaZo.ApplicationFramework;

namespace RentaZo.Project.Discussion
{
	internal class DiscussionDocument : Document
	{
		public override bool OnSaveDocument(string filePath)
		{
			return true;
		}

		public override void OnOpenDocument(object openParam)
		{
			this.Name = RentaZoResourceManager.Instance.GetString("Communication.TabName");
		}

		public override bool OnNewDocument(string name)
		{
			this.Name = RentaZoResourceManager.Instance.GetString("Communication.TabName");
			return true;
		}

		public override void OnCloseDocument()
		{
		}

		public override void OnCleanup(string workingDirectory)
		{
		}
	}
}
