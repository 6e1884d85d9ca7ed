/*
 * Writes XLIFF rows for a handoff with read-only reasons adjusted by SetReadOnlyReasonsOnHandoff.
 * Each row's reasons are put back as they were once that row is written.
 */
using System.Xml;
using RentaZo.CoreStructures;
using RentaZo.Translation;
using RentaZo.Common;
using RentaZo.Activator.Common;
using System;
using System.Collections.Generic;

namespace RentaZo.Project.HandoffDelivery
{
    public class HandoffXliffExportPolicy : XliffExportPolicy
    {
        private readonly ushort translationStateForRole;

        public HandoffXliffExportPolicy(ushort translationStateForRole, ReadOnlyDocumentCore doc, string projectSourceLangCode, string previewDirectory, 
            string skeletonDirectory, ConfigMetaDataForContextMenu configMetaData,
            IProgressContext progressContext, Guid projectGuid)
            : base(doc, projectSourceLangCode, previewDirectory, skeletonDirectory, configMetaData, progressContext, projectGuid, null) 
        {
            this.translationStateForRole = translationStateForRole;
        }

        protected override void doWriteRow(XmlTextWriter xliff, bool isTransUnit, bool writeHistory, TranslationRow row, int segIdx, int endMinorVersion, int startMinorVersion)
        {
            // Rows for which no reason would change are written untouched, which skips the copy
            // and restore.
            if (!row.Decoration.RequiresReadOnlyReasonsModified(translationStateForRole))
            {
                base.doWriteRow(xliff, isTransUnit, writeHistory, row, segIdx, endMinorVersion, startMinorVersion);
                return;
            }

            // SetReadOnlyReasonsOnHandoff edits the row's reason set in place, so a copy is taken
            // first and put back after writing. The restore requires the row to be a
            // TranslationRowImpl.
            var origReadonlyReasons = new HashSet<byte>(row.Decoration.ReadOnlyReasons);
            row.Decoration.SetReadOnlyReasonsOnHandoff(translationStateForRole);
            base.doWriteRow(xliff, isTransUnit, writeHistory, row, segIdx, endMinorVersion, startMinorVersion);
            ((TranslationRowImpl)row).__Decoration.SetReadOnlyReasons(origReadonlyReasons, false);
        }
    }
}
