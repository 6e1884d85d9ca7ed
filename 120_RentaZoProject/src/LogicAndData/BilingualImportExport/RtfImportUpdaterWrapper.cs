/*
 * Wraps two RTF importers built over the same file and, in Prepare, picks the one the file fits.
 * The two-column importer is tried first, and the other importer is prepared only when the
 * two-column one marks the RTF invalid. CreateReport then delegates according to the chosen
 * RtfType, so Prepare must run first. Only preparing and reporting are supported; Import and
 * HasMoreFiles throw NotSupportedException.
 */
using System;
using RentaZo.Common;
using RentaZo.ApplicationFramework;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Translation;
using RentaZo.Project.Dialogs.BiLingImportExport;
using RentaZo.Common.ResFx;

namespace RentaZo.Project.LogicAndData.BilingualImportExport
{
    class RtfImportUpdaterWrapper : BilingualImporterSupportsUpdateBase
    {
        public BilingRTFUpdateImporter BilingRtf { get; private set; }
        public TwoColumnRtfImporterUpdater TwoColumnRtf { get; private set; }

        public enum RtfTypes { BilingRtf, TwoColumnRtf, None }
        /// <summary>
        /// Stays None until Prepare runs, and remains None when neither format fits.
        /// </summary>
        public RtfTypes RtfType = RtfTypes.None;

        public RtfImportUpdaterWrapper(string fileName, string projectDirectory, ProgressForm progressForm, IProgressListener progressListener, ProjectDocument projectDocument, ServerProjectDocument serverProjectDocument, ServerProjectDetailedInfo serverProjectDetailedInfo, ServerProjectInfo serverProjectInfo)
        {
            BilingRtf = new BilingRTFUpdateImporter(fileName, projectDirectory, progressForm, projectDocument, serverProjectDocument, serverProjectDetailedInfo);
            // The project info passed on is the local project document when one is given,
            // otherwise the explicit server project info, otherwise the one carried by the server
            // project document.
            TwoColumnRtf = new TwoColumnRtfImporterUpdater(fileName, progressListener, projectDocument != null ? (IProjectInfo)projectDocument : (serverProjectInfo == null ? serverProjectDocument.ServerProjectInfo : serverProjectInfo)); // the project and the server project info are the current IProjectInfo (the older ProjInfo/ProjectDetailsInfo.ProjInfo)
        }

        public override void Prepare()
        {
            this.TwoColumnRtf.Prepare();
            if (!this.TwoColumnRtf.InvalidRtf)
            {
                this.RtfType = RtfTypes.TwoColumnRtf;
            }
            else
            {
                this.BilingRtf.Prepare();
                if (BilingRtf.OriginalDocumentGuid != Guid.Empty) // the Word file names its original document (the older record of that guid)
                {
                    this.RtfType = RtfTypes.BilingRtf;
                }
                else
                {
                    // Neither format was recognised; CreateReport then still falls back to the
                    // two-column importer's report.
                    this.RtfType = RtfTypes.None;
                }
            }
        }

        public override BilingualImportUpdateReportItem CreateReport()
        {
            // Both TwoColumnRtf and None take the else branch.
            if (this.RtfType == RtfTypes.BilingRtf)
            {
                return this.BilingRtf.CreateReport();
            }
            else
            {
                return this.TwoColumnRtf.CreateReport();
            }
        }

        public override bool HasMoreFiles
        {
            get { throw new NotSupportedException("This function should not be called on this type. This type should not be alive when this function is called."); }
        }

        public override void Import()
        {
            throw new NotSupportedException("This function should not be called on this type. This type should not be alive when this function is called.");
        }
        
    }
}
