/*
 * Keeps one preview environment per document guid, built on demand from the data source's preview
 * paths, along with an init state per document. The constructor supplies the factories and the
 * host control, and SetUpPreviewEnviromentCollection must run before any lookup that can create an
 * environment, because creation reads previewDataSource and passes guiContext. Creating an
 * environment makes a control and an operation executer, subscribes the executer's finish event to
 * OnOperationExecutionFinished, registers the control with the host and attaches the document.
 * Finished operations are handled through the host's SyncInvoke, where Init results set the init
 * state and pick which host view the active document shows.
 */
using RentaZo.CoreStructures;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RentaZo.Controls.PreviewFramework.InternalPreview
{
    public class DynamicPreviewEnvironmentCollection
    {
        #region members
        /// <summary>
        /// Entries are added only by AddPreviewEnviroment and are never removed here, so a guid
        /// stays loaded once created.
        /// </summary>
        private Dictionary<Guid, PreviewEnvironment> previewEnvironments;
        /// <summary>
        /// States are set to Pending from outside through AddInitStatesForPending and are then
        /// changed only when an Init operation finishes.
        /// </summary>
        private Dictionary<Guid, InitStates> initStates;
        private IInternalPreviewGuiContext guiContext;
        private IInternalPreviewDataSource previewDataSource;
        private IPreviewControlFactory previewControlFactory;
        private IPreviewHostControl previewHostControl;
        private IPreviewOperationExecuterFactory operationExecuterFactory;
        /// <summary>
        /// Compared with each finished result's document guid, so only the active document changes
        /// what the host displays.
        /// </summary>
        private Guid activeDocumentGuid;
        #endregion members
        #region fields
        public Guid ActiveDocumentGuid
        {
            get { return activeDocumentGuid; }
            set { activeDocumentGuid = value; }
        }

        #endregion fields
        #region methods

        internal enum InitStates
        {
            Pending,
            Initialized,
            Failed,
            LimitExceeded,
        }

        /// <summary>
        /// guiContext and previewDataSource stay null until SetUpPreviewEnviromentCollection is
        /// called.
        /// </summary>
        public DynamicPreviewEnvironmentCollection(IPreviewControlFactory previewControlFactory, IPreviewHostControl previewHostControl, IPreviewOperationExecuterFactory operationExecuterFactory)
        {
            initStates = new Dictionary<Guid, InitStates>();
            previewEnvironments = new Dictionary<Guid, PreviewEnvironment>();
            this.previewHostControl = previewHostControl;
            this.previewControlFactory = previewControlFactory;
            this.operationExecuterFactory = operationExecuterFactory;
        }

        public void SetUpPreviewEnviromentCollection(IInternalPreviewGuiContext guiContext, IInternalPreviewDataSource previewDataSource)
        {
            this.guiContext = guiContext;
            this.previewDataSource = previewDataSource;
        }
        internal bool IsFaildInitState(InitStates initState)
        {
            return initState == InitStates.Failed;
        }

        internal bool IsLimitExceededInitstate(InitStates initState)
        {
            return initState == InitStates.LimitExceeded;
        }

        /// <summary>
        /// An unknown key gives false, so true means a state is recorded and it is Pending or
        /// Initialized.
        /// </summary>
        public bool IsInitStateNotFailed(Guid key)
        {
            InitStates state;
            if (initStates.ContainsKey(key))
            {
                state = initStates[key];
            }
            else
            {
                return false;
            }
            return state != InitStates.Failed && state != InitStates.LimitExceeded;
        }

        /// <summary>
        /// returns if previewEnv exists already
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool IsPreviewEnvLoaded(Guid key)
        {
            return previewEnvironments.ContainsKey(key);
        }

        /// <summary>
        /// Returns if a document supports preview (if we have the initstate for it)
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool DocumentSupportsPreview(Guid key)
        {
            // Any recorded state counts, including Failed and LimitExceeded.
            if (initStates.ContainsKey(key))
            {
                return true;
            }
            //If not, let's try to create one
            if (!previewDataSource.PreviewPaths.ContainsKey(key))
            {
                return false;
            }
            // An environment that is already loaded but has no recorded state gives false. For a
            // key in PreviewPaths with no environment and an existing folder, an environment is
            // created and true is returned, but no init state is added.
            return !previewEnvironments.ContainsKey(key) && AddPreviewEnviroment(key);
        }

        /// <summary>
        /// returns if previewEnv already exist or not (if not try to create and return it), 
        /// for protection before be call getPreviewEnvironmentByKey()
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool IsEnvironmentRegistered(Guid key)
        {
            //Let's see first if we have one already
            if (previewEnvironments.ContainsKey(key))
            {
                return true;
            }
            //If not, let's try to create one
            if (!previewDataSource.PreviewPaths.ContainsKey(key))
            {
                return false;
            }
            // Returns false when the document's preview folder does not exist on disk.
            return AddPreviewEnviroment(key);
        }
        internal PreviewEnvironment GetPreviewEnvironmentByKey(Guid key)
        {
            //Let's see first if we have one already
            if (previewEnvironments.ContainsKey(key))
            {
                return previewEnvironments[key];
            }

            //If not, let's try to create one
            if (previewDataSource.PreviewPaths.ContainsKey(key) && AddPreviewEnviroment(key))
            {
                return previewEnvironments[key];
            }

            //Returning null would be cool
            //but since we already tried everything, I say we should just throw this at this point.
            throw new Exception("Document with this key does not exist in the preview data source!");

        }

        internal InitStates GetInitStatesByKey(Guid key)
        {
            if (initStates.ContainsKey(key))
            {
                return initStates[key];
            }
            // Throws rather than falling back to a default, so callers should confirm the key with
            // DocumentSupportsPreview or IsInitStateNotFailed first.
            throw new Exception("This init state not exist!");
        }

        internal IEnumerable<PreviewEnvironment> GetAllPreviewEnviroments()
        {
            // ToList returns a snapshot, so callers can enumerate it while new environments are
            // being added.
            return previewEnvironments.Values.ToList();
        }
        internal void AddInitStatesForPending(Guid key)
        {
            // The indexer overwrites any earlier state, so Failed or LimitExceeded is reset to
            // Pending here.
            initStates[key] = InitStates.Pending;
        }

        /// <summary>
        /// Creates and registers the preview environment of a document
        /// if its preview folder exists.
        /// </summary>
        /// <param name="documentGuid"></param>
        internal bool AddPreviewEnviroment(Guid documentGuid)
        {
            // The indexer throws if documentGuid is not in PreviewPaths, so every caller checks
            // that key first.
            if (!Directory.Exists(previewDataSource.PreviewPaths[documentGuid]))
                return false;

            // Zero means no special preview type. Only an "easyling" subfolder inside the preview
            // folder sets the Easyling flag.
            PreviewTypes typeFlags = 0;
            if (Directory.Exists(Path.Combine(previewDataSource.PreviewPaths[documentGuid], "easyling")))
                typeFlags = PreviewTypes.Easyling;

            IPreviewControl ctrl = previewControlFactory.CreatePreviewControl(typeFlags);
            // The data source must also hold a data provider for this guid, or the indexer throws
            // here.
            DocumentPreviewDataProvider dataProvider = previewDataSource.DocumentPreviewDataProviders[documentGuid];
            IPreviewOperationExecuter opPerformer = operationExecuterFactory.CreateExecuter(documentGuid, ctrl);
            // The subscription is made before the control is attached, so the handler is already
            // in place for any operation queued from then on.
            opPerformer.OperationExecutionFinished += OnOperationExecutionFinished;
            // Dictionary.Add throws on a duplicate guid, which is why the public callers check
            // previewEnvironments before creating an environment.
            previewEnvironments.Add(documentGuid, new PreviewEnvironment(ctrl, dataProvider, opPerformer));
            previewHostControl.RegisterPreviewControl(documentGuid, ctrl);
            ctrl.OnDocumentAttached(guiContext, dataProvider);
            return true;
        }
        internal void OnOperationExecutionFinished(OperationExecutionResult result)
        {
            // The whole handler runs through the host's SyncInvoke, so state changes and display
            // calls go through the host control.
            previewHostControl.SyncInvoke(() =>
            {
                if (!result.Success)
                {
                    switch (result.Operation.OperationType)
                    {
                        case PreviewOperationType.Init:
                            if (ActiveDocumentGuid == result.DocumentGuid)
                            {
                                // A document that is not active only has its state recorded and
                                // its executer stopped, with no change to the display.
                                previewHostControl.DisplayNoPreviewErrorControl();
                            }
                            //if init was not successful, we need to clean all the updates
                            //(util if preview system has queue of updates for this type of file)
                            previewEnvironments[result.DocumentGuid].OperationExecuter.Stop();
                            //giving the user some feedback about the unsuccessful operation
                            if (result.Exception is PreviewFileSizeExceededException)
                            {
                                // Both LimitExceeded and Failed make IsInitStateNotFailed return
                                // false for this document.
                                initStates[result.DocumentGuid] = InitStates.LimitExceeded;
                                previewHostControl.DisplayNoPreviewControl();
                            }
                            else if (result.Exception is SegPartPreviewInvalidException)
                            {
                                initStates[result.DocumentGuid] = InitStates.Failed;
                                previewHostControl.DisplayNoPreviewControl();
                            }
                            else
                            {
                                initStates[result.DocumentGuid] = InitStates.Failed;
                                // The two known exception types show the plain no-preview control.
                                // Any other exception is passed to the host's HandleException.
                                previewHostControl.HandleException(result.Exception);
                            }
                            break;
                        case PreviewOperationType.Update:
                            // A failed Update leaves the init state unchanged and only shows an
                            // error and a warning.
                            previewHostControl.DisplayPreviewUpdateErrorIfNeeded();
                            previewHostControl.HandleWarning("There was an error during executing a preview operation.", result.Exception);
                            break;
                        default:
                            break;
                    }
                    // Returning here skips the display logic below for every failed operation.
                    return;
                }

                if (result.Operation.OperationType == PreviewOperationType.Init)
                {
                    // Only Init sets Initialized. A successful Update does not change the state.
                    initStates[result.DocumentGuid] = InitStates.Initialized;
                }

                //if we have no more operations for this document, we display the preview
                if (ActiveDocumentGuid == result.DocumentGuid && !previewEnvironments[result.DocumentGuid].OperationExecuter.HasWork)
                {
                    // The preview is shown only after the executer has no work left, so results in
                    // the middle of a queue don't switch the view.
                    previewHostControl.DisplayPreviewControl(result.DocumentGuid);
                }
            });
        }
        internal int GetNumberOfPreviewEnviroments()
        {
            // LINQ Count() on the dictionary gives the same number as its Count property.
            return this.previewEnvironments.Count();
        }
        internal Guid getFirstPreviewEnviromentKey()
        {
            // First() throws InvalidOperationException when no environment exists, so check
            // GetNumberOfPreviewEnviroments first.
            return this.previewEnvironments.Keys.First();
        }
        #endregion methods
    }

}
