namespace RentaZo.Project
{
    using Bridarix.Utils;

    public partial class TranslationDocDisplayedRecord
    {
        /// <summary>
        /// The full constructor the other overloads chain to (in no file of the first commit). The per-role names and
        /// deadlines fill the local copy columns; Users lists them as "translator / reviewer 1 / reviewer 2" ("--" for
        /// none). The document status is 0 (not started) at 0% confirmed, 2 (completed) at 100%, else 1 (in progress).
        /// </summary>
        public TranslationDocDisplayedRecord(
            ushort workflowStatus, string name, int segmentNumber,
            double statusConfirmedPercent, double statusRev1ConfirmedPercent, double statusRev2ConfirmedPercent,
            TimeStamp deadline,
            string translator, TimeStamp translatorDeadline, byte translatorHoStatus,
            string reviewer1, TimeStamp reviewer1Deadline, byte reviewer1HoStatus,
            string reviewer2, TimeStamp reviewer2Deadline, byte reviewer2HoStatus,
            TimeStamp lastChanged, string targetLanguage, bool hasTopic,
            string importPath, string exportPath, ProjectTranslationDocumentInfo[] translationDocInfos,
            ushort userRole, int majorVersion, int minorVersion)
            : base(name, segmentNumber, statusConfirmedPercent, statusRev1ConfirmedPercent, statusRev2ConfirmedPercent, deadline,
                translator, translatorHoStatus, reviewer1, reviewer1HoStatus, reviewer2, reviewer2HoStatus,
                lastChanged, targetLanguage, hasTopic, translationDocInfos)
        {
            this.workflowStatus = workflowStatus;
            this.importPath = importPath;
            this.exportPath = exportPath;
            this.userRole = userRole;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
            this.localCopyTranslator = translator;
            this.localCopyReviewer1 = reviewer1;
            this.localCopyReviewer2 = reviewer2;
            this.localCopyTrDeadline = translatorDeadline;
            this.localCopyR1Deadline = reviewer1Deadline;
            this.localCopyR2Deadline = reviewer2Deadline;
            this.users = string.Format("{0} / {1} / {2}", string.IsNullOrEmpty(translator) ? "--" : translator,
                string.IsNullOrEmpty(reviewer1) ? "--" : reviewer1, string.IsNullOrEmpty(reviewer2) ? "--" : reviewer2);
            this.translationStatus = (byte)(statusConfirmedPercent <= 0 ? 0 : statusConfirmedPercent >= 100 ? 2 : 1);
        }
    }
}
