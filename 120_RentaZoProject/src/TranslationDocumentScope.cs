/*
 * Gives scoped access to a project translation document: the constructor opens it only if the info
 * holds none, and Dispose closes it and clears the reference only in that case. A document that
 * was already open is left open, so the scope suits a using block around temporary work.
 */
using System;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Translation;
using Control = System.Windows.Controls.Control;

namespace RentaZo.Project
{
	/// <summary>
	/// Wraps a TranslationDocument in a simple Dispose pattern.
	/// </summary>
	public class TranslationDocumentScope
		: IDisposable
	{
		public TranslationDocument Document { get => tdi.Document; set => tdi.Document = value; }
		
		/// <summary>
		/// True only when this scope opened the document, which makes it responsible for closing
		/// it.
		/// </summary>
		private bool opennedHere = false;
		private ProjectTranslationDocumentInfo tdi = null;
		private ProjectDocument projectDoc = null;
		/// <summary>
		/// Multiple <see cref="Dispose"/> calls confirmed, for example in delete TBU from project.
		/// </summary>
		private bool disposed;

		public TranslationDocumentScope(ProjectTranslationDocumentInfo tdi, ProjectDocument projectDoc
			, bool skipSetupMT = false
			)
		{
			this.tdi = tdi;
			this.projectDoc = projectDoc;
			
			if (tdi.Document == null)
			{
				opennedHere = true;
				tdi.Document = projectDoc.OpenTranslationDocument(tdi, skipSetupMT);
				// A failed open ends construction with an exception, and tdi.Document stays null.
				if(tdi.Document == null)
				{
					throw new ApplicationException("Could not open document.");
				}
			}
		}


		public void Dispose()
		{
			// Later calls return here, so the document is closed at most once.
			if (disposed) return;

			if (opennedHere)
			{
				projectDoc.CloseDocument(tdi.Document);
				tdi.Document = null;
			}
			disposed = true;
		}
	}
}
