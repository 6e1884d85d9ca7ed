using RentaZo.Common.Job;
using RentaZo.Common.Utils.PlaceholderResolver;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using System;
using System.Collections.Generic;

namespace RentaZo.Project
{
    /// <summary>
    /// The base class for automated actions from the project template.
    /// This base object is NOT thread safe.
    /// Note: It runs in the client process.
    /// </summary>
    public abstract class AutomatedActionBase : IDisposable
    {
        /// <summary>
        /// The settings of this automated action.
        /// </summary>
        protected AutomatedActionSettingsBase Settings;

        /// <summary>
        /// The title of the automated action. It will be shown for the user,
        /// for example on the instance review page on the modern client.
        /// </summary>
        /// <remarks>This property is called usually right after the auto lookup is created</remarks>
        public abstract string Title { get; }

        /// <summary>
        /// Does the work of the automated action. It is always called after the Check method has been called and it returned true.
        /// </summary>
        /// <param name="context">Context information for the automated action.</param>
        /// <returns>
        /// True, if the action finished successfully. False, if it didn't, for example because the pretranslation
        /// was canceled by the user.
        /// </returns>
        public abstract bool Run(AutomatedActionContext context);

        /// <summary>
        /// Creates the automated action and sets its settings.
        /// </summary>
        /// <param name="settings">The settings for this automated action.</param>
        public AutomatedActionBase(AutomatedActionSettingsBase settings)
        {
            // The settings are stored as given, with no null check; derived classes read them
            // through the protected field.
            this.Settings = settings;
        }

        /// <summary>
        /// Cleans up the resources and releases the memory allocated in this object.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }

    /// <summary>
    /// Provides the necessary context for the automated actions to run.
    /// </summary>
    public class AutomatedActionContext
    {
        /// <summary>
        /// Empty GUID if the automated actions are working on local documents (i.e for a Create project from documents task),
        /// otherwise it contains the Guid of an existing project
        /// </summary>
        public Guid ProjectGuid { get; private set; }

        /// <summary>
        /// A list of document Guids.
        /// </summary>
        public List<Guid> DocumentGuids { get; private set; }
        
        /// <summary>
        /// Placeholder resolver object to resolve values for the LS file name placeholders in the specified context.
        /// </summary>
        public IPlaceholderResolver PlaceholderResolver { get; private set; }
        
        /// <summary>
        /// Job for pretranslation that has been canceled by the user and is waiting for the time to be aborted.
        /// Can be null!
        /// </summary>
        public IJob EmbeddingJob { get; private set; }

        /// <summary>
        /// Constructor for the context object. Used mostly in the RentaZo.Project.Logic codebase (AutomatedActionsManager class).
        /// </summary>
        /// <param name="projectGuid">The guid of a RentaZo project used for this process. If documents are not part of a project, it returns empty guid.</param>
        /// <param name="documentGuids">List of guids of the documents used in this process.</param>
        /// <param name="placeholderResolver">Method to resolve the placeholder names in automated actions.</param>
        /// <param name="embeddingJob">The topmost job under which the current download is running. If the whole process
        /// gets cancelled, the job will also be cancelled and automated actions should stop working, otherwise the
        /// whole download process might stuck.</param>
        public AutomatedActionContext(
            Guid projectGuid,
            List<Guid> documentGuids,
            IPlaceholderResolver placeholderResolver,
            IJob embeddingJob)
        {
            // All four values are stored as passed and are then fixed through private setters; the
            // list itself is not copied, so later changes to it by the caller stay visible here.
            this.ProjectGuid = projectGuid;
            // An empty ProjectGuid means the documents are local and belong to no existing
            // project, so actions must not look up project data by it.
            this.DocumentGuids = documentGuids;
            this.PlaceholderResolver = placeholderResolver;
            // May be null, so actions must test it before checking for cancellation; when present,
            // a long-running action should watch it and stop once it is cancelled, or the
            // enclosing download may never finish.
            this.EmbeddingJob = embeddingJob;
        }
    }

    /// <summary>
    /// Stores the result of an automated action.
    /// If the action fails, an exception should be stored here.
    /// </summary>
    public class AutomatedActionResult
    {
        /// <summary>
        /// True, if the operation succeeded.
        /// </summary>
        public readonly bool Success;

        /// <summary>
        /// The exception thrown during the operation. Null if the operation was successful.
        /// </summary>
        public readonly Exception Exception;

        /// <summary>
        /// Creates a result object.
        /// </summary>
        /// <param name="success">True, if the operation succeeded.</param>
        /// <param name="exception">The exception thrown during the operation. Null if the operation was successful.</param>
        public AutomatedActionResult(bool success, Exception exception)
        {
            // The constructor does not enforce the documented pairing of success with a null
            // exception, so a caller can build a failed result with no exception or a success that
            // still carries one; readers should check both fields.
            this.Success = success;
            this.Exception = exception;
        }
    }
}
