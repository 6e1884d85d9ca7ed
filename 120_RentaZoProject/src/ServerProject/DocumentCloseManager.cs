using RentaZo.Application;
using RentaZo.ApplicationFramework;
using RentaZo.Project.LogicAndData.LanguageTerminal.LocalCopy;
using RentaZo.Project.LTTimeLogging;
using RentaZo.Translation;

using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.ServerProject
{
	/// <summary>
	/// Single shared instance that remembers which documents a close batch covers, so time logging
	/// is asked once per batch rather than once per document.
	/// </summary>
	public class DocumentCloseManager
	{
		#region Constructor, Init
		public static readonly DocumentCloseManager Instance;

		private HashSet<Guid> docIDsBeingClosed = new HashSet<Guid>();

		static DocumentCloseManager()
        {
			Instance = new DocumentCloseManager();
		}
		#endregion

		#region Public interface
		public bool CanCloseDocument(Guid docGuid)
		{
			HashSet<Guid> docsToBeClosed = new HashSet<Guid>();
			docsToBeClosed.Add(docGuid);

			return Instance.CanCloseDocuments(docsToBeClosed);
		}
		
		public bool CanCloseDocuments(HashSet<Guid> docsToBeClosed)
        {
			// activities are not logged when LT popups are turned off
			if (!IsTimeLoggingPopupsEnabled())
            {
				return true;
			}

			if (docsToBeClosed.Count == 0)
            {
				return true;
			}

			// This is the first request of a batch: remember its ids and ask for time logging
			// once.
			if (docIDsBeingClosed.Count == 0)
			{
				// This keeps the caller's own set, not a copy, so the Clear and Remove calls below
				// change the caller's set too.
				docIDsBeingClosed = docsToBeClosed;

                bool isOk = doClosePreparations(docsToBeClosed);

				if (!isOk)
				{
					// popup dialog was cancelled by user so we indicate
					// we're not closing this document anymore
					docIDsBeingClosed.Clear();
				}
				return isOk;
			}
			else
			{
                // this can happen when MainWindow is closing and all documents are closed
                if (RentaZoApp.Instance.IsClosing)
                {
					return true;
				}

				// here we can start counting on that each document is closed once LT Login dialog opens
				
				if (docsToBeClosed.Count != 1)
                {
					throw new ArgumentException("Previous CloseDocumentsSession was not properly closed.");
				}

				Guid docId = docsToBeClosed.First();

                // A document outside the pending batch starts a new batch containing only this
                // document.
                if (!docIDsBeingClosed.Contains(docId))
                {
					// this might be the other way around, i.e. one document id is being closed
					// so we hope that everything is OK updating docsToBeClosed
					docIDsBeingClosed.Clear();

                    if (!doClosePreparations(docsToBeClosed))
                    {
                        return false;
                    }
					
					// must not confuse with docsToBeClosed! it might contain more ids at this point
					docIDsBeingClosed.Add(docId);
				}
			}

			return true;
		}

		public void MarkDocumentAsClosed(Guid docID)
		{
			// Removing an unknown id does nothing. Once the set is empty, the next request starts
			// a new batch.
			docIDsBeingClosed.Remove(docID);
		}
		#endregion

		public bool IsTimeLoggingPopupsEnabled()
        {
			var doc = RentaZoApp.Instance.CurrentProject;

            if (doc != null && doc.ProjectInfo.TimeLoggingPopupsIsDisabled)
            {
				return false;
            }

			// With no open project, this returns false and closing is never gated.
			return doc != null && doc.IsLocalCopyProject && doc.CanUserLogTimeOnProject();
		}

		public bool CanCloseAllOpenTranslationDocuments()
        {
			// activities are not logged when LT popups are turned off
			if (!IsTimeLoggingPopupsEnabled())
			{
				return true;
			}

			List<Document> allOpenedDocuments = MainWindowManager.Instance.GetAllMatchingOpenedDocuments(doc => doc is TranslationDocument);
			HashSet<Guid> translationDocIDs = new HashSet<Guid>();
			foreach (Document document in allOpenedDocuments)
			{
				translationDocIDs.Add((document as TranslationDocument).DocumentGuid);
			}
			return CanCloseDocuments(translationDocIDs);
		}

		private bool doClosePreparations(HashSet<Guid> docsToBeClosed)
        {
			return TimeLoggingManager.LogTimeForDocuments(docsToBeClosed.ToArray());
		}
	}
}
