/*
 * Exposes the GUID of the main window's active document when it is a translation document, and
 * null when the active document is of another type or absent.
 */
using System;
using RentaZo.Controls.WPF.BalloonTip;
using RentaZo.ApplicationFramework;
using RentaZo.Translation;

namespace RentaZo.Project
{
    public class ActiveDocumentAccessor : IActiveDocumentAccessor
    {
        public Guid? ActiveTranslationDocumentGuid
        {
            get
            {
                var translationDocument = MainWindowManager.Instance.ActiveDocument as TranslationDocument;

                if (translationDocument == null)
                {
                    return null;
                }

                return translationDocument.DocumentGuid;
            }
        }
    }
}
