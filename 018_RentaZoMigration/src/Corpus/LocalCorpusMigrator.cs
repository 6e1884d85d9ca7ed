/*
 * Migrates one local corpus to data version 3 on the calling thread while a background thread
 * polls its progress. Convert reads the corpus properties XML, rejects versions above 3 and
 * returns success at once for version 3. Otherwise it creates a migrater using the corpus document
 * migrater factory, wires its step events to the text callback and runs it. The callbacks and the
 * migrater live in static fields read by both the event handler and the poller, so they serve one
 * conversion at a time; the finally block clears them and stops the poller.
 */
using System;
using System.Threading;
using Bridarix.Utils;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.Common;
using Bridarix.Utils.Delegates;

namespace RentaZo.Migration.Corpus
{
    /// <summary>
    /// Platform independent interface to do Corpus migration
    /// in local databases.
    /// </summary>
    public class LocalCorpusMigrator
    {
        static ICorpusMigrater _migrator;
        private static SimpleDelegateStringParam _setProgressText;
        private static SimpleDelegateIntParam _setProgress;

        /// <summary>
        /// Volatile so that the polling thread sees the value set in the finally block; the poller
        /// loops until it becomes true.
        /// </summary>
        private static volatile bool finished = false;

        public static CorpusMigrationReport Convert(CorpusInfo cinfo, SimpleDelegateIntParam setProgress, SimpleDelegateStringParam setProgressText)
        {
            Log.WriteVerbose("Try to convert corpus: " + cinfo.Name + ", " + cinfo.Guid.ToString());

            CorpusProperties props = new CorpusProperties();
            props = (CorpusProperties)SerializationHelper.DeserializeXML(typeof(CorpusProperties), ReferenceDocuments.Corpus.GetFullXMLFileName(cinfo.FullPath));

            if (props.DataVersion > 3)
                throw new ReferenceDocuments.Corpus.CorpusVersionException("Corpus from the future.", false);

            if (props.DataVersion == 3)
            {
                cinfo.DataVersion = props.DataVersion;
                Log.WriteVerbose("Corpus has already been converted.");
                CorpusMigrationReport report = new CorpusMigrationReport();
                report.CorpusMigrationResult = CorpusMigrationResult.Success;
                return report;
            }

            _setProgress = setProgress;
            _setProgressText = setProgressText;

            _migrator = ReferenceDocuments.Corpus.CreateMigrater(cinfo.FullPath, new CorpusDocumentMigraterFactory());
            finished = false;

            Thread thread = new Thread(updateProgress);
            thread.Start();

            try
            {
                _migrator.MigrationStepChanged += migrator_MigrationStepChanged;
                _migrator.Migrate();
                Log.WriteVerbose("Corpus converted.");
                return _migrator.GetFinalReport();
            }
            finally
            {
                finished = true;
                _setProgress = null;
                _setProgressText = null;
                _migrator.MigrationStepChanged -= migrator_MigrationStepChanged;
                _migrator.Dispose();
                _migrator = null;
            }
        }

        private static void migrator_MigrationStepChanged(CorpusMigrationStep currentStep)
        {
            if (_setProgressText != null)
                _setProgressText(CorpusMigrationMessenger.TranslateStep(currentStep));
        }

        private static void updateProgress()
        {
            do
            {
                // Copies the fields into locals first, because Convert may null them between the
                // check and the call.
                SimpleDelegateIntParam setProgress = _setProgress;
                ICorpusMigrater migrator = _migrator;
                if (setProgress != null && migrator != null) setProgress(migrator.CurrentProgress);
                // Pushes progress roughly every 250 ms. The body runs at least once, and the
                // thread exits at its first check after finished is set.
                Thread.Sleep(250);
            }
            while (!finished);
        }
    }
}
