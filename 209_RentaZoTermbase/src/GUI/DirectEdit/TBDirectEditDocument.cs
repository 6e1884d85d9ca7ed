using System;
using System.IO;
using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.GUI.DirectEdit
{
	/// <summary>
	/// The document of a termbase open for direct editing (document type ".tb"), in no part: written
	/// from its callers (RentaZoApp, TBDirectEditControl); 239 holds an older form under RentaZo.TBDirectEdit.
	/// It keeps the termbase's global info given to Init, and the direct-edit handler opened for it.
	/// </summary>
	public class TBDirectEditDocument : Document
	{
		private ITBDirectEditHandler tbDirectEditHandler;
		private TBGlobalInfo tbInfo;
		private bool statusStripItemsSet;

		public ITBDirectEditHandler TBDirectEditHandler => tbDirectEditHandler;

		public TBGlobalInfo TBInfo => tbInfo;

		public Guid Guid => tbInfo.Guid;

		public bool Reviewable => tbDirectEditHandler.IsReviewable;

		public override bool OnNewDocument(string name)
		{
			Name = name;
			return true;
		}

		/// <summary>
		/// The parameter is the path of a file in the termbase's folder; the document is named after the folder.
		/// </summary>
		public override void OnOpenDocument(object openParam)
		{
			WorkingDirectory = Path.GetDirectoryName((string)openParam);
			OnNewDocument(Path.GetFileName(WorkingDirectory));
		}

		public override bool OnSaveDocument(string filePath) => true;

		public override void OnCleanup(string workingDirectory)
		{
		}

		public bool Init(TBGlobalInfo tbinfo)
		{
			tbInfo = tbinfo;
			return TBDirectAccessHelper.InitTBDirectEditHandler(tbinfo, out tbDirectEditHandler);
		}

		public void UnInit()
		{
			TBDirectAccessHelper.UnInitTBDirectEditHandler(tbInfo, ref tbDirectEditHandler);
		}

		internal void DoSetStatusStripItems(ToolStripItem[] items)
		{
			if (statusStripItemsSet)
				return;
			SetStatusStripItems(items);
			statusStripItemsSet = true;
		}
	}
}
