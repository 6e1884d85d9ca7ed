/*
 * When an updated handoff package is imported, copies its per-document segment-locking and
 * source-editing restrictions onto the matching project documents and saves only those documents
 * whose flags changed. Update returns at once unless the package is an update with server package
 * info and at least one of the two GUID lists. It then keeps the documents that the updater
 * reports as part of the earlier package of the same handoff story, as long as the package
 * creator's version meets the server minimum. Both flag helpers run on each kept document, and a
 * helper returns true only when it changed a flag.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Project.HandoffDelivery;

namespace RentaZo.Project.ImportExport.Handoff
{
    public class LockUnlockEnabledStateUpdater
    {
        public static void Update(
            HandoffPackageInfo packageInfo,
            IEnumerable<DocumentInfo> projectDocuments,
            IHandoffImportDocumentUpdater updater)
        {
            if (!packageInfo.UpdatePackage || packageInfo.ServerHandoffPackageInfo == null ||
                (packageInfo.SegmentLockingDisabledDocumentGuids == null && packageInfo.SourceEditingDisabledDocumentGuids == null))
            {
                return;
            }

            IEnumerable<IProjectHandoffPackageDetails> packageDetails = updater.GetHandoffPackageDetails();
            foreach (DocumentInfo doc in projectDocuments.Where(d =>
                         updater.IsDocumentPartOfPreviousPackage(d, packageDetails, packageInfo.ServerHandoffPackageInfo.HandoffStoryId) &&
                         RentaZoVersion.TryParse(packageInfo.CreatorRentaZoVersion).IsVersionMinimum(ServerMinVersions
                             .UpdateSourceEditingOnUpdatePackageImport)))
            {
                // Both the locking and the source-editing updates are evaluated
                // for this document in this call.
                if (UpdateLockUnlockAllowed(packageInfo, doc) | UpdateSourceEditingAllowed(packageInfo, doc))
                {
                    updater.Save(doc);
                }
            }
        }

        /// <summary>
        /// A null list returns false and leaves the flag untouched, so a package without locking
        /// data never resets it.
        /// </summary>
        private static bool UpdateLockUnlockAllowed(HandoffPackageInfo packageInfo, DocumentInfo doc)
        {
            if (packageInfo.SegmentLockingDisabledDocumentGuids == null)
            {
                return false;
            }

            // The list names documents where locking is disabled, but the flag means allowed, so
            // the value is negated: a BirthId found in the list gives SegmentLockingAllowed false.
            var newLockUnlockAllowed = !packageInfo.SegmentLockingDisabledDocumentGuids.Contains(doc.StaticInfo.BirthId);
            if (doc.DynamicInfo.SegmentLockingAllowed != newLockUnlockAllowed)
            {
                doc.DynamicInfo.SegmentLockingAllowed = newLockUnlockAllowed;
                return true;
            }

            return false;
        }

        private static bool UpdateSourceEditingAllowed(HandoffPackageInfo packageInfo, DocumentInfo doc)
        {
            if (packageInfo.SourceEditingDisabledDocumentGuids == null)
            {
                return false;
            }

            // Here the list and the flag have the same sense, so membership maps straight onto
            // SourceEditingDisabled without negation.
            var newSourceEditingDisabled = packageInfo.SourceEditingDisabledDocumentGuids.Contains(doc.StaticInfo.BirthId);
            if (doc.DynamicInfo.SourceEditingDisabled != newSourceEditingDisabled)
            {
                doc.DynamicInfo.SourceEditingDisabled = newSourceEditingDisabled;
                return true;
            }

            return false;
        }
    }
}
