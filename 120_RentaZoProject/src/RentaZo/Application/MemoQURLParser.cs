/*
 * Turns a rentazo link passed on the command line into one action in the client, such as opening a
 * server administration page or checking out, downloading, managing or opening a document of a
 * server project. MemoQURLParser gets the server address and the remaining path from the link,
 * splits that path into a category and a function, and looks the pair up in a fixed table of
 * FunctionUnit entries. For project functions it also reads the query into ParameterUnit
 * name/value pairs. It then finds the public Handle* method named in the table by reflection and
 * calls it with the query values bound by parameter name. The server address found while parsing
 * is kept in a field that every handler reads, so handlers only work after ProcessRawString has
 * set it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;

using Bridarix.Utils;

using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.WCFCommunication;
using RentaZo.Controls;
using RentaZo.Controls.ServerSelector;
using RentaZo.Project;
using RentaZo.Project.ServerProject.ConnectServerProject;
using RentaZo.Security;
using RentaZo.Security.Client;
using RemotingObjectFactory = RentaZo.Controls.RemotingObjectFactory;



#pragma warning disable CC0022 // Should dispose object
namespace RentaZo.Application
{ 
    /// <summary>
    /// One name/value pair read from the query of a link; both strings are stored as they appear
    /// between '&amp;' and '=', with no unescaping here.
    /// </summary>
    public class ParameterUnit
    {
        public string ParamName { get; private set; }
        public string ParamValue { get; private set; }

        public ParameterUnit(string nameOfTheParan, string valueOfTheParam)
        {
            this.ParamName = nameOfTheParan;
            this.ParamValue = valueOfTheParam;
        }
    }

    /// <summary>
    /// One entry of the supported-command table: the key it is stored under, the public handler
    /// method to call, and whether the query has to be read.
    /// </summary>
    public class FunctionUnit
    {
        public string CommandName { get; private set; }
        /// <summary>
        /// Must match the name of a public instance method of MemoQURLParser exactly, because
        /// ProcessRawString looks it up with GetMethod.
        /// </summary>
        public string FunctionName { get; private set; }
        /// <summary>
        /// When true, ProcessRawString parses the query into currentParams; when false the query is
        /// ignored and the handler gets no arguments.
        /// </summary>
        public bool ParamsRequired { get; private set; }
        public List<ParameterUnit> Parameters { get; private set; }
        
        public FunctionUnit(string nameOfTheCommand, string nameOfTheFunction, bool paramsReq, List<ParameterUnit> actParams)
        {
            this.CommandName = nameOfTheCommand;
            this.FunctionName = nameOfTheFunction;
            this.ParamsRequired = paramsReq;
            this.Parameters = actParams;
        }
    }

    /// <summary>
    /// Parses a rentazo link of the form category/function[?name=value&amp;...] and dispatches to
    /// the matching Handle* method. Handlers must stay public, because GetMethod looks up public
    /// members only.
    /// </summary>
    public class MemoQURLParser
    {
        /// <summary>
        /// The unparsed link as given to the constructor; read by ProcessRawString and
        /// CanBeInterpretedAsAnURL.
        /// </summary>
        private readonly string rawString;
        /// <summary>
        /// Keyed by category plus function name with no separator, e.g. "global" + "manage_server"
        /// gives "globalmanage_server".
        /// </summary>
        private readonly Dictionary<string, FunctionUnit> supportedFunctions;
        /// <summary>
        /// Filled only by ParseParamsIfNeeded; stays null when the command needs no parameters or
        /// the query is empty.
        /// </summary>
        private List<ParameterUnit> currentParams;
        /// <summary>
        /// Set at the start of ProcessRawString and used by every handler as the target server, and
        /// by the message boxes as the text inserted into {0}.
        /// </summary>
        private string serverAddress;
        /// <summary>
        /// The allowed first path segments; the check is case-sensitive, so "Project/checkout" is
        /// rejected.
        /// </summary>
        private readonly HashSet<string> supportedCategoryNames;

        public MemoQURLParser(string cmdLineArg)
        {
            this.rawString = cmdLineArg;
            this.supportedCategoryNames = new HashSet<string> { "global", "project" };
            this.supportedFunctions = InitializeSupportedFunctions();
        }
        
        /// <summary>
        /// Every global entry takes no parameters and every project entry requires them; the
        /// handler's own parameter list decides which names must be present.
        /// </summary>
        private Dictionary<string, FunctionUnit> InitializeSupportedFunctions()
        {
            Dictionary<string, FunctionUnit> listOfSupportedFunctions = new Dictionary<string, FunctionUnit>
            {
                { "globalmanage_asiaonline", new FunctionUnit("globalmanage_asiaonline", "HandleAO", false, null) },
                { "globalmanage_configurationandlogging", new FunctionUnit("globalmanage_configurationandlogging", "HandleConfig", false, null) },
                { "globalmanage_corpusindexing", new FunctionUnit("globalmanage_corpusindexing", "HandleCorpusIndexing", false, null) },
                { "globalmanage_defaultserverresources", new FunctionUnit("globalmanage_defaultserverresources", "HandleDefaultServerResources", false, null) },
                { "globalmanage_elmlicenses", new FunctionUnit("globalmanage_elmlicenses", "HandleELMLicenses", false, null) },
                { "globalmanage_groupmanagement", new FunctionUnit("globalmanage_groupmanagement", "HandleGroupManagement", false, null) },
                { "globalmanage_performancecounter", new FunctionUnit("globalmanage_performancecounter", "HandlePerfCounters", false, null) },
                { "globalmanage_server", new FunctionUnit("globalmanage_server", "HandleServerManage", false, null) },
                { "globalmanage_singlesignon", new FunctionUnit("globalmanage_singlesignon", "HandleSSO", false, null) },
                { "globalmanage_tmrepositoryintegration", new FunctionUnit("globalmanage_tmrepositoryintegration", "HandleTMRepo", false, null) },
                { "globalmanage_usermanagement", new FunctionUnit("globalmanage_usermanagement", "HandleUserManage", false, null) },
                { "globalmanage_webinterface", new FunctionUnit("globalmanage_webinterface", "HandleWebInterface", false, null) },
                { "projectcheckout", new FunctionUnit("projectcheckout", "HandleProjectCheckout", true, new List<ParameterUnit>()) },
                { "projectcheckoutandopendocument", new FunctionUnit("projectcheckoutandopendocument", "HandleDocCheckoutAndOpen", true, new List<ParameterUnit>()) },
                { "projectdownload", new FunctionUnit("projectdownload", "HandleProjectDownload", true, new List<ParameterUnit>()) },
                { "projectmanage", new FunctionUnit("projectmanage", "HandleProjectManage", true, new List<ParameterUnit>()) }
            };
            return listOfSupportedFunctions;
        }

        /// <summary>
        /// Returns true only when a handler was invoked and returned without throwing; every
        /// rejection shows a message and returns false.
        /// </summary>
        public bool ExecuteCommand()
        {
            return ProcessRawString();
        }

        private bool ProcessRawString()
        {
            string urlWithoutProtocol;
            // The helper supplies the server address with instance name and, through the out
            // parameter, the part of the link after it, which is what the rest of this method
            // parses.
            serverAddress = ClientAddressHelper.GetServerAddressWithInstanceNameFromRentaZoUrl(rawString, out urlWithoutProtocol);

            // Leading slashes are dropped so that the first split part is the category rather than
            // an empty string.
            urlWithoutProtocol = urlWithoutProtocol.TrimStart(new[] { '/' });
            
            string[] urlParts = urlWithoutProtocol.Split('/');

            // Accepted shapes are exactly two parts, e.g. "project/checkout?projectid=x", or three
            // where the third begins with '?', e.g. "project/checkout/?projectid=x";
            // "project/checkout/extra" or "project" alone is rejected.
            if (urlParts.Length != 2 && !(urlParts.Length == 3 && urlParts[2].Length > 0 && urlParts[2][0] == '?'))
            {
                ShowNotSupportedOperationMessageBox();
                return false;
            }
              
            // first part extracted e.g.: project
            string firstCommandString = urlParts[0];

            // checking that it is a valid category
            if (!supportedCategoryNames.Contains(firstCommandString))
            {
                ShowNotSupportedOperationMessageBox();
                return false;
            }

            // function found for the whole command e.g.: projectcheckout
            string wholeCommandString = urlParts[0] + urlParts[1].Split('?')[0];

            // Splitting on '?' cuts off a query written straight after the function, so
            // "project/checkout?projectid=x" yields "projectcheckout"; the lookup is
            // case-sensitive against the lowercase keys.
            if (!supportedFunctions.ContainsKey(wholeCommandString))
            {
                ShowNotSupportedOperationMessageBox();
                return false;
            }

            // in some functions parameters are required e.g.: projectcheckout?projectid=797d3241-d588-4bc3-9075-5af884dfa37c
            if (supportedFunctions[wholeCommandString].ParamsRequired && !ParseParamsIfNeeded(new Uri("http://localhost" + (urlWithoutProtocol.StartsWith("/", StringComparison.Ordinal) ? "" : "/") + urlWithoutProtocol)))
            {
                return false;
            }

            // parameters are stored in a dictionary, with their name as a key (e.g.: parameters[projectid])
            Dictionary<string, object> paramDictionary = new Dictionary<string, object>();
            
            // currentParams is null when the query was not parsed, leaving the dictionary empty,
            // which is enough for the parameterless global handlers.
            if (currentParams != null)
            {
                foreach (ParameterUnit unit in currentParams)
                {
                    // A name that appears twice in the query rejects the whole link, e.g.
                    // "?projectid=a&projectid=b".
                    if (paramDictionary.ContainsKey(unit.ParamName))
                    {
                        ShowNotSupportedOperationMessageBox();
                        return false;
                    }
                    // Values are stored as strings; every handler that takes parameters declares
                    // them as string, so Invoke receives matching types.
                    paramDictionary.Add(unit.ParamName, unit.ParamValue);
                }
            }
            
            // determine function based on the command
            var functionToInvoke = this.GetType().GetMethod(supportedFunctions[wholeCommandString].FunctionName);

            // add named parameters to the function (based on the dictionary)
            if (functionToInvoke.GetParameters().Any(p => !paramDictionary.ContainsKey(p.Name)))
            {
                ShowNotSupportedOperationMessageBox();
                return false;
            }
            // Arguments are ordered by the method's declared parameters, not by their order in the
            // query.
            var parameters = functionToInvoke.GetParameters().Select(p => paramDictionary[p.Name]).ToArray();

            // invocation of the necesssary function 
            try
            {
                // Compares the raw first segment, which the category check above limits to
                // "global" or "project".
                bool isProjectCommand = urlParts[0] == "project";
                
                // A global command with neither a dashboard nor a project open first records the
                // server among the recent servers and shows the dashboard, so the administration
                // page opens on top of it.
                if (!isProjectCommand && MainWindowManager.Instance.DashboardDocument == null && (ClientApplication.Instance as IClientApplication).CurrentProjectDocument == null)
                {
                    RecentServerManager.Instance.AddServer(serverAddress);
                    (ClientApplication.Instance as IClientApplication).ShowDashboard();
                }
               
                // A project command replaces an open project only after the user answers Yes; No
                // returns false, and the finally block still runs.
                if (isProjectCommand && (ClientApplication.Instance as IClientApplication).CurrentProjectDocument != null
                    && MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm, RentaZoResourceManager.Instance.GetString("CustomURLProtocol.AnotherInstance.CloseAndExecute.Text"), RentaZoResourceManager.Instance.GetString("CustomURLProtocol.AnotherInstance.CloseAndExecute.Caption"),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.No)
                {
                    return false;
                }

                // Exceptions thrown inside the handler reach the catch below wrapped by
                // reflection, including the exception ShowCheckoutWindow throws for an unknown
                // local-copy option and failures of the server call in HandleELMLicenses.
                functionToInvoke.Invoke(this, parameters);
                return true;
            }
            catch (Exception ex)
            {
                // matching error message
                Controls.Application.ExceptionHandler.Instance.ProcessException(ex, true);
                // The exception goes to the application exception handler instead of propagating,
                // so the caller only sees false.
                return false;
            }
            finally
            {
                // Runs after every outcome of the try block, including the No answer and
                // exceptions, so the client is not left with neither a project nor a dashboard;
                // rejections before the try do not reach it.
                if ((ClientApplication.Instance as IClientApplication).CurrentProjectDocument == null &&
                    MainWindowManager.Instance.DashboardDocument == null)
                {
                    (ClientApplication.Instance as IClientApplication).ShowDashboard();
                }
            }
        }

        /// <summary>
        /// Returns false, after showing the error, as soon as any '&amp;'-separated piece does not
        /// split into exactly two parts on '='; e.g. "a=1&amp;b" fails on "b", "a=1=2" fails with
        /// three parts, and a trailing '&amp;' fails on its empty piece. An empty query returns
        /// true without setting currentParams.
        /// </summary>
        private bool ParseParamsIfNeeded(Uri currURI)
        {
            if (currURI.Query != null && currURI.Query != "")
            {
                currentParams = new List<ParameterUnit>();

                // Uri.Query includes the leading '?', which is removed before splitting.
                string queryWithoutQuestionMark = currURI.Query.Substring(1);

                string[] queryParameterPairs = queryWithoutQuestionMark.Split('&');

                foreach (string qPair in queryParameterPairs)
                {
                    string[] couple = qPair.Split('=');
                    if (couple.Length == 2)
                    {
                        ParameterUnit unit = new ParameterUnit(couple[0], couple[1]);
                        currentParams.Add(unit);
                    }
                    else
                    {
                        ShowNotSupportedOperationMessageBox();
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Uses the current thread's parent form as owner, while the handlers' message boxes use
        /// the application main form through MyOwnerForm.
        /// </summary>
        private void ShowNotSupportedOperationMessageBox()
        {
            MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm, String.Format(RentaZoResourceManager.Instance.GetString("CustomURL.NotSupportedOperationMessageBox.Text"), serverAddress), RentaZoResourceManager.Instance.GetString("CustomURL.NotSupportedOperationMessageBox.Caption"),
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Accepts only a non-empty absolute URI whose scheme is rentazo in any letter case; it
        /// does not look at the path, so ExecuteCommand can still reject a link that passes here.
        /// </summary>
        public bool CanBeInterpretedAsAnURL()
        {
            if (rawString == null || rawString == "")
            {
                return false;
            }

            Uri url;
            if (!Uri.TryCreate(rawString, UriKind.Absolute, out url))
            {
                return false;
            }
            if (url.Scheme == null || url.Scheme == "" || url.Scheme.ToLower() != "rentazo")
            {
                return false;
            }
            
            return true;
        }

        // commands implementation 
        #region commands
        #region globalmanage
        public void HandleAO()
        {
            (ClientApplication.Instance as IClientApplication).SelectServerAdministratorAndSelectPage(serverAddress, "AsiaOnline");
        }

        /// <summary>
        /// Each page-based handler passes a fixed page key with serverAddress to
        /// SelectServerAdministratorAndSelectPage; only the key differs between them.
        /// </summary>
        public void HandleConfig()
        {
           (ClientApplication.Instance as IClientApplication).SelectServerAdministratorAndSelectPage(serverAddress, "ServerConfiguration");
        }

        public void HandleCorpusIndexing()
        {
            (ClientApplication.Instance as IClientApplication).SelectServerAdministratorAndSelectPage(serverAddress, "CorpusIndexingConfiguration");
        }

        public void HandleDefaultServerResources()
        {
            (ClientApplication.Instance as IClientApplication).SelectServerAdministratorAndSelectPage(serverAddress, "DefaultServerResources");
        }

        public void HandleELMLicenses()
        {
            // Asks the server for its configuration and shows the ELMAdmin page when licensing
            // uses key protection, otherwise the CAL page.
            if (RemotingObjectFactory.GetServerMainConfigManager(serverAddress).GetServerConfig().LicensingType == Networking.Common.ServerConfig.ServerLicensingTypes.LicenseKeyProtection)
            {
                (ClientApplication.Instance as IClientApplication).SelectServerAdministratorAndSelectPage(serverAddress, "ELMAdmin");
            }
            else
            {
                (ClientApplication.Instance as IClientApplication).SelectServerAdministratorAndSelectPage(serverAddress, "CAL");
            }
        }

        public void HandleGroupManagement()
        {
            (ClientApplication.Instance as IClientApplication).SelectServerAdministratorAndSelectPage(serverAddress, "GroupManagement");
        }

        public void HandlePerfCounters()
        {
            (ClientApplication.Instance as IClientApplication).SelectServerAdministratorAndSelectPage(serverAddress, "PerformanceCounters");
        }

        /// <summary>
        /// Opens the server administrator without selecting a page.
        /// </summary>
        public void HandleServerManage()
        {
            (ClientApplication.Instance as IClientApplication).SelectServerAdministrator(serverAddress);
        }

        public void HandleSSO()
        {
            (ClientApplication.Instance as IClientApplication).SelectServerAdministratorAndSelectPage(serverAddress, "SSOConfiguration");
        }

        public void HandleTMRepo()
        {
            (ClientApplication.Instance as IClientApplication).SelectServerAdministratorAndSelectPage(serverAddress, "TMRepository");
        }

        public void HandleUserManage()
        {
            (ClientApplication.Instance as IClientApplication).SelectServerAdministratorAndSelectPage(serverAddress, "UserManagement");
        }

        public void HandleWebInterface()
        {
            (ClientApplication.Instance as IClientApplication).SelectServerAdministratorAndSelectPage(serverAddress, "WsIfConfiguration");
        }
        #endregion

        #region projectcheckout

        /// <summary>
        /// Checkout link: the connect dialog shows the checkout option but not the download option,
        /// and no document is opened.
        /// </summary>
        public void HandleProjectCheckout(string projectid)
        {
            this.ShowCheckoutWindow(projectid, false, "", true, false);
        }

        /// <summary>
        /// Download link: the same path as checkout, but with only the download option shown.
        /// </summary>
        public void HandleProjectDownload(string projectid)
        {
            this.ShowCheckoutWindow(projectid, false, "", false, true);
        }

        /// <summary>
        /// Checkout-and-open link: the document id must parse as a Guid, and the document is opened
        /// once the project is available.
        /// </summary>
        public void HandleDocCheckoutAndOpen(string projectid, string documentid)
        {
            this.ShowCheckoutWindow(projectid, true, documentid, true, false);
        }

        /// <summary>
        /// Runs its checks in order: edition rights, document id (only when openDoc), project id,
        /// then a valid user session for serverAddress, and each failure stops before any checkout.
        /// The local-copy check then picks one of four branches, and any other option throws.
        /// </summary>
        private void ShowCheckoutWindow(string projectid, bool openDoc, string docid, bool showCheckout, bool showDownload)
        {
            if (!CheckEditionRights())
            {
                ShowRightsIssueMessageBox();
                return;
            }

            Guid docGuid = Guid.Empty;
            // docGuid stays Guid.Empty when openDoc is false, and is then never used.
            if (openDoc && !Guid.TryParse(docid, out docGuid))
            {
                MessageBox.Show(MyOwnerForm, String.Format(RentaZoResourceManager.Instance.GetString("CustomURL.DocumentNotFound.Text"), serverAddress),
                                            RentaZoResourceManager.Instance.GetString("CustomURL.DocumentNotFound.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            Guid projectGuid;
            if (Guid.TryParse(projectid, out projectGuid))
            {
                // An invalid session ends the command here without a message from this method.
                if (!ClientSessionManager.Instance.ValidateAndGetUserSession(serverAddress).IsValid())
                {
                    return;
                }

                string activeUser = ClientSessionManager.Instance.GetActiveLoginName(serverAddress);

                ExistingLocalCopyOptions existingProjects = (ClientApplication.Instance as IClientApplication).CheckExistingLocalCopyProjects(serverAddress, projectGuid, activeUser, false);

                if (existingProjects == ExistingLocalCopyOptions.AnyOutcomeWillCancelTheProcess)
                {
                    return;
                }

                // An existing local copy is used as it is; nothing is checked out, and only the
                // document is opened if asked.
                if (existingProjects == ExistingLocalCopyOptions.OpenExisting)
                {
                    if (openDoc)
                    {
                        OpenDocument(docGuid);
                    }
                }
                else if (existingProjects == ExistingLocalCopyOptions.CheckoutNew_NoProjectExists)
                {
                    // Both checkout branches close the open project first and stop if closing is
                    // refused.
                    if (!(ClientApplication.Instance as IClientApplication).TryCloseCurrentlyOpenProject())
                    {
                        return;
                    }

                    (ClientApplication.Instance as IClientApplication).AutomaticCheckOutCopy(serverAddress, projectGuid);
                    
                    if (openDoc)
                    {
                        OpenDocument(docGuid);
                    }
                }
                else if (existingProjects == ExistingLocalCopyOptions.CheckoutNew_ProjectExistsButUserWantsCheckout)
                {
                    if (!(ClientApplication.Instance as IClientApplication).TryCloseCurrentlyOpenProject())
                    {
                        return;
                    }

                    // Unlike the automatic checkout above, this shows the connect dialog, with the
                    // checkout and download options set by the calling handler.
                    ConnectServerProjectFormParams connectParams = new ConnectServerProjectFormParams(serverAddress, projectGuid, activeUser, false, showCheckout, false, showDownload);
                    bool success = (ClientApplication.Instance as IClientApplication).ConnectServerProjectWithResult(connectParams);

                    if (success && openDoc)
                    {
                        string currProjectPath = "";
                        
                        // if the project is not open, we have to find the correct path for it
                        if (ClientApplication.Instance.WindowManager.ProjectDocument == null)
                        {
                            foreach (ProjectAdminInfoBlock item in ProjectRegisty.projectList)
                            {
                                if (item.LocalCopyInfo != null && item.LocalCopyInfo.ServerProjectGuid == projectGuid)
                                {
                                    currProjectPath = item.ProjectFolderFullPath;
                                }
                            }

                            if (currProjectPath != "")
                            {
                                (ClientApplication.Instance as IClientApplication).OpenProject(currProjectPath);

                            }
                            else
                            {
                                MessageBox.Show(MyOwnerForm, RentaZoResourceManager.Instance.GetString("CustomURL.Error.Text"),
                                    RentaZoResourceManager.Instance.GetString("CustomURL.Error.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                        }

                        // and open the document. here the path doesn't matter -> looking up already open projects in the program
                        OpenDocument(docGuid);
                    }
                }
                else
                {
                    throw new Exception("Unsupoported case.");
                }

                // Reached only when a branch ran to its end; it re-enables command UI updates and
                // refreshes the command UI.
                GuiPerformanceHelper.AllowCommandUpdateInRentaZoApp = true;
                ClientApplication.Instance.AppLevelCommandHandler.UpdateCommandUI();
            }
            else
            {
                // A project id that is not a Guid shows the project-not-found message.
                ShowNotFoundMessageBox();
            }
        }

        /// <summary>
        /// Owner for the handlers' message boxes: the application main form.
        /// </summary>
        private static IParentForm MyOwnerForm
        {
            get { return ThreadParentFormHelper.ApplicationMainForm; }
        }

        /// <summary>
        /// Searches only the first open ProjectDocument, matching its translation documents by
        /// DocumentGuid; with no open project or no match, an error box is shown and nothing opens.
        /// </summary>
        private void OpenDocument(Guid docID)
        {
            // if there isn't a project open, we error out -> we can't open  it from here
            var projectDoc = ClientApplication.Instance.WindowManager.OpennedDocuments.OfType<ProjectDocument>().FirstOrDefault();
            if (projectDoc == null)
            {
                MessageBox.Show(MyOwnerForm, RentaZoResourceManager.Instance.GetString("CustomURL.Error.Text"),
                               RentaZoResourceManager.Instance.GetString("CustomURL.Error.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // looking up the document based on its id
            ProjectTranslationDocumentInfo doc = null;
            foreach (ProjectTranslationDocumentInfo info in projectDoc.TranslationInfos)
            {
                if (info.DocumentGuid == docID)
                {
                    doc = info;
                    break;
                }
            }

            if (doc == null)
            {
                MessageBox.Show(MyOwnerForm, RentaZoResourceManager.Instance.GetString("CustomURL.DocumentNotFound.Text"),
                               RentaZoResourceManager.Instance.GetString("CustomURL.DocumentNotFound.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            projectDoc.ShowTranslationDocument(doc);
        }

        /// <summary>
        /// Passes only when the strongest activated RentaZo edition is Professional or Enterprise;
        /// having no edition at all fails.
        /// </summary>
        private bool CheckEditionRights()
        {
            Activator.Common.Edition edition = Common.Activation.ActivationHandler.GetStrongestEdition(new Activator.Common.Product(Activator.Common.Product.ProductTypes.prRentaZo));
            if (edition == null)
            {
                return false;
            }
            else if (edition.EditionType != Activator.Common.Edition.EditionTypes.Professional && edition.EditionType != Activator.Common.Edition.EditionTypes.Enterprise)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region projectmanage

        /// <summary>
        /// Opens the server project by Guid without a rights check or checkout; a non-Guid id shows
        /// the not-found message.
        /// </summary>
        public void HandleProjectManage(string projectid)
        {
            Guid projectGuid;
            if (Guid.TryParse(projectid, out projectGuid))
            {
                (ClientApplication.Instance as IClientApplication).OnOpenServerProject(serverAddress, projectGuid);
            }
            else
            {
                ShowNotFoundMessageBox();
            }
        }
        #endregion

        #region messageboxes
        /// <summary>
        /// Both boxes insert serverAddress into the {0} of the resource text.
        /// </summary>
        private void ShowNotFoundMessageBox()
        {
            MessageBox.Show(MyOwnerForm, String.Format(RentaZoResourceManager.Instance.GetString("CustomURL.PorjectNotFoundMessageBox.Text"), serverAddress),
                RentaZoResourceManager.Instance.GetString("CustomURL.PorjectNotFoundMessageBox.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void ShowRightsIssueMessageBox()
        {
            MessageBox.Show(MyOwnerForm, string.Format(RentaZoResourceManager.Instance.GetString("CustomURL.RightsIssuesMessageBox.Text"), serverAddress),
                RentaZoResourceManager.Instance.GetString("CustomURL.RightsIssuesMessageBox.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        #endregion
        #endregion
    }
}
#pragma warning restore CC0022 // Should dispose object
