/*
 * Lists the reasons a CMS gateway project creation can fail, numbered 0 to 33 with no gaps.
 */
namespace RentaZo.Networking.Common.CMSGateway.Events
{
    public enum CGProjectCreationFailureTypes
    {
        /// <summary>
        /// Every member has an explicit number, so values don't depend on member order. The next
        /// new reason takes 34.
        /// </summary>
        ProjectManagerDoesNotExist = 0,
        TemplateDoesNotExist = 1,
        MissingNamingPattern = 2,
        MissingClientMeta = 3,
        DifferentClientMeta = 4,
        MissingProjectMeta = 5,
        MissingDomainMeta = 6,
        MissingSubjectMeta = 7,
        TempalteSourceLanguageIsDifferent = 8,
        MissingTargetLanguage = 9,
        WrongWorkingTMNamingRule = 10,
        WrongMasterTMNamingRule = 11,
        WrongMuseNamingRule = 12,
        ProjectIsNotCMSConnected = 13,
        ProjectIsUsingDifferentConnection = 14,
        TMGeneralProblem = 15,
        TMPermissionProblem = 16,
        TBGeneralProblem = 17,
        TBPermissionProblem = 18,
        TBAddLanguagePermissionProblem = 19,
        TBMissingLangFromQTermTermbaseProblem = 20,
        CorpusGeneralProblem = 21,
        CorpusPermissionProblem = 22,
        LightResourceGeneralProblem = 23,
        LightResourcePermissionProblem = 24,
        CustomCodeExecutionNotAllowed = 25,
        UnexpectedError = 26,
        /// <summary>
        /// Reasons after FailureFromTheFuture still continue the numbering, from 28 to 33.
        /// </summary>
        FailureFromTheFuture = 27,
        TBMissingLangProblem = 28,
        PackageWorkflowNotSupported = 29,
        DifferentProjectMetaInOrder = 30,
        DifferentClientMetaInOrder = 31,
        DifferentDomainMetaInOrder = 32,
        DifferentSubjectMetaInOrder = 33
    }
}
