using System;
using RentaZo.Project.POVReports;
using RentaZo.TranslationEnvironment;

namespace RentaZo.Project
{
    /// <summary>
    /// Supported button actions for quoting.
    /// </summary>
    internal enum QuotingButtonTypes
    {
        Accept,
        Create,
        Reject
    }

    /// <summary>
    /// Model for quoting. Can be implemented by project and local TMS.
    /// </summary>
    internal interface IQuotingModel
    {
        /// <summary>
        /// The model must be able to report that it holds no project.
        /// </summary>
        bool IsEmpty { get; }
        bool IsLTConnected { get; }
        Guid LTProjectGuid { get; }
        LTConnectedProjectOrigin Origin { get; }
        /// <summary>
        /// Returns the base document type, so any implementation can supply it.
        /// </summary>
        ProjectDocumentBase ProjectDocument { get; }

        void CloseProject();
        void DeleteProject();
        void PrepareQuote();
        /// <summary>
        /// Overload taking report information to base the quote on.
        /// </summary>
        void PrepareQuote(ReportInfo reportInfo);
    }
}
