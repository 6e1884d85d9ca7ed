/*
 * Runs HandoffPackageReader.ReadPackageContent inside a DelayedProgressForm owned by the given
 * form, routes the reader's progress callbacks to that form, and returns the reader's check
 * result.
 */
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Project.HandoffDelivery;
using RentaZo.Project.HandoffDelivery.ResourceImporters;
using System.IO.Abstractions;
using RentaZo.Controls;

namespace RentaZo.Project.LogicAndData.HandoffDelivery
{
    /// <summary>
    /// A static class for reading the content of the handoff packages with a delayed progress form.
    /// </summary>
    internal static class HandoffPackageReaderWithDelayedProgressForm
    {
        public static HandoffPackageCheckResult ReadPackageContent(Form owner, string fileName, IFileSystem fileSystem, IHandoffPackageSourceFactory handoffPackageSourceFactory)
        {
            var progressForm = new DelayedProgressForm(owner, RentaZoResourceManager.Instance.GetString("HandoffPackageImportOnServerController.PreProcessingPackage"));
            HandoffPackageCheckResult checkResult = new HandoffPackageCheckResult();
            // checkResult is assigned inside the delegate and read after Do returns; if the
            // delegate has not run by then, the newly constructed empty result is returned.
            progressForm.Do(delegate
            {
                // The null-conditional calls turn progress reports into no-ops while the delayed
                // form has no ProgressForm to update.
                var setMaxProgress = new System.Action<int>(v => progressForm.ProgressForm?.SafeSetMaxProgressForAll(v));
                var setSubmaxProgress = new System.Action<int, int>((v, s) => progressForm.ProgressForm?.SafeSetBothProgresses(v, s));
                checkResult = HandoffPackageReader.ReadPackageContent(fileName, fileSystem, handoffPackageSourceFactory, setMaxProgress, setSubmaxProgress);
            });

            return checkResult;
        }
    }
}
