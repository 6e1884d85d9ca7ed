using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Bridarix.Utils.Threading;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Security;
using RentaZo.Termbase.Common;
using Bitmap = System.Drawing.Bitmap;

namespace RentaZo.Termbase.GUI.Edit
{
    /// <summary>
    /// A class that provides basic validation for the new or editable TB entry form.
    /// This class was created because the cs file of the directly editable entry form (BlockViewForm) was too long.
    /// </summary>
    public class TBEntryEditFormValidator
    {
        /// <summary>
        /// the form for which the validation should be done
        /// </summary>
        private Form ownerForm;
        /// <summary>
        /// the mode of the dialog
        /// </summary>
        private TBEntryEditFormMode mode;

        public TBEntryEditFormValidator(Form form, TBEntryEditFormMode mode)
        {
            ownerForm = form;
            this.mode = mode;
        }

        #region language problem rules and validation logic

        /// <summary>
        /// checks which of the selected TBs don't contain the source or target language in the project (if these langs are not null)
        /// and adds them to the given <paramref name="problematicLocalTBs"/>, <paramref name="problematicOfflineTBs"/> and <paramref name="problematicRemoteTBs"/>
        /// parameter accordingly to the type of the TB
        /// </summary>
        /// <param name="selectedTBs">the TBs that should be checked</param>
        /// <param name="projectLP">the source and target language of the current project</param>
        /// <param name="problematicLocalTBs">a collection which should be filled with problematic local TBs</param>
        /// <param name="problematicOfflineTBs">a collection which should be filled with problematic offline TBs</param>
        /// <param name="problematicRemoteTBs">a collection which should be filled with problematic remote TBs</param>
        /// <returns>adds the problematic TBs to the parameter collections,
        /// returns true if all TBs contain the languages simultaneously or if these languages are null. Returns false otherwise</returns>
        private static bool projContainsSourceTarget(TBProjectInfoCollection selectedTBs, LanguagePair projectLP,
            ref TBProjectInfoCollection problematicLocalTBs, ref TBProjectInfoCollection problematicOfflineTBs, ref TBProjectInfoCollection problematicRemoteTBs)
        {
            // Stays true unless at least one local or remote collection lacks a project language.
            // A null selection gives true with no problems.
            bool res = true;
            TBProjectInfoCollection localTBsCol = new TBProjectInfoCollection();
            TBProjectInfoCollection remoteTBsCol = new TBProjectInfoCollection();
            if (selectedTBs != null)
            {
                foreach (TBProjectInfo projInfo in selectedTBs)
                {
                    // Collections that are neither local nor remote go in neither list, so they
                    // are never reported and never affect the result.
                    if (projInfo.GlobalInfo.IsLocal())//local
                    {
                        localTBsCol.Add(projInfo);
                    }
                    else if (projInfo.GlobalInfo.IsRemote())
                    {
                        remoteTBsCol.Add(projInfo);
                    }
                }
            }
            // local tbs
            foreach (TBProjectInfo localPinfo in localTBsCol)
            {
                // A local collection is a problem when it lacks either the project source or the
                // project target language. A null side of the pair is skipped, so a pair with only
                // a source checks just the source.
                if (projectLP.Source != null && !localPinfo.GlobalInfo.ContainsLanguage(projectLP.Source.LangCode) ||
                    projectLP.Target != null && !localPinfo.GlobalInfo.ContainsLanguage(projectLP.Target.LangCode))//problematic local tb
                {
                    res = false;
                    // Offline collections are local ones, but they are reported apart because they
                    // are only dropped, never extended with the missing languages.
                    if (localPinfo.GlobalInfo.TBType == TBType.Offline)
                    {
                        problematicOfflineTBs.Add(localPinfo);
                    }
                    else
                    {
                        problematicLocalTBs.Add(localPinfo);
                    }
                }
            }
            //remote tbs
            foreach (TBProjectInfo remotePinfo in remoteTBsCol)
            {
                if (projectLP.Source != null && !remotePinfo.GlobalInfo.ContainsLanguage(projectLP.Source.LangCode) ||
                    projectLP.Target != null && !remotePinfo.GlobalInfo.ContainsLanguage(projectLP.Target.LangCode))//problematic remote tb
                {
                    res = false;
                    problematicRemoteTBs.Add(remotePinfo);
                }
            }
            return res;
        }

        #endregion

        /// <summary>
        /// checks if the selected contains read-only tbs.
        /// </summary>
        /// <param name="selectedTBs">the TBs that should be checked</param>
        /// <param name="readOnlyTBs">a collection which should be filled with read-only TBs</param>
        /// <returns>true if there is a read-only TB among the selected TBs and adds it to the parameter collection too</returns>
        private static bool areReadOnlyTBs(TBProjectInfoCollection selectedTBs, ref TBProjectInfoCollection readOnlyTBs)
        {
            // Returns true as soon as one read-only collection is found, but still walks the whole
            // selection so every read-only one is collected.
            bool res = false;
            if (selectedTBs != null)
            {
                foreach (TBProjectInfo projInfo in selectedTBs)
                {
                    if (projInfo.GlobalInfo.ReadOnly)
                    {
                        res = true;
                        readOnlyTBs.Add(projInfo);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// checks if there is a remote TB among the selected TBs to which we have no editable permission
        /// </summary>
        /// <param name="selectedTBs">the TBs that should be checked</param>
        /// <param name="noPermissionTBs">a collection which should be filled with TBs that don't contain the required permissions</param>
        /// <returns>true if there is a remote TB among the selected TBs to which we have no editable permission and
        /// adds it to the parameter collection too</returns>
        private static bool permissionToRemoteTBs(TBProjectInfoCollection selectedTBs, ref TBProjectInfoCollection noPermissionTBs)
        {
            bool res = false;
            if (selectedTBs != null)
            {
                foreach (TBProjectInfo projInfo in selectedTBs)
                {
                    // Only remote collections are checked for edit rights. Local collections never
                    // land in the no-permission list.
                    if (projInfo.GlobalInfo.IsRemote()
                        && !PermissionHelper.IsAuthorized(projInfo.Permission, (int)TermbasePCR.Permissions.Modify))
                    {
                        res = true;
                        noPermissionTBs.Add(projInfo);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// shows a messagebox according to the params
        /// </summary>
        /// <param name="ownerForm">the window that owns the messagebox</param>
        /// <param name="text">the messagebox text</param>
        /// <param name="caption">the messagebox caption</param>
        /// <param name="buttons">the buttons that should be shown</param>
        /// <returns>the dialog result of the messagebox</returns>
        private static DialogResult showMsgBox(IWin32Window ownerForm, string text, string caption, MessageBoxButtons buttons)
        {
            // Used as the owner when no form is given. Setting it explicitly avoids MessageBox
            // falling back to whatever window is active.
            IWin32Window owner = ThreadParentFormHelper.CurrentThreadsParentForm; // TThread.ExecuteInMainThread etc. can change currentforminvoker

            // messagebox of winform looks for the owner window if null then it uses the active window which is not the form of the product
            if (ownerForm != null)
            {
                owner = ownerForm;
            }

            DialogResult result = MessageBox.Show(owner, text, caption, buttons);
            return result;
        }

        /// <summary>
        /// checks the chosen TBs' languages and read-only status and gives different messageboxes
        /// about the occuring language or tb problems.
        /// </summary>
        public void CheckSelectedTBs(TBProjectInfoCollection selectedTBs, LanguagePair projectLP)
        {
            // Once set, the read-only and permission prompts are suppressed so the user is not
            // asked again about a form that is closing.
            bool formClosed = false;
            //language check
            TBProjectInfoCollection problematicLocalTB = new TBProjectInfoCollection();
            TBProjectInfoCollection problematicOfflineTB = new TBProjectInfoCollection();
            TBProjectInfoCollection problematicServerTB = new TBProjectInfoCollection();
            bool noLanguageProblem = projContainsSourceTarget(selectedTBs,
                projectLP, ref problematicLocalTB, ref problematicOfflineTB, ref problematicServerTB);

            if (!noLanguageProblem)
            {
                // offline tbs and their language problems
                if (problematicOfflineTB.Count != 0)
                {
                    StringBuilder problematicServerText = new StringBuilder();
                    problematicServerText.Append(RentaZoResourceManager.Instance.GetString("Termbase.GUI.EditTBEntryForm.TextForOfflineTBLangProb"));
                    foreach (TBProjectInfo pinfo in problematicOfflineTB)
                    {
                        problematicServerText.Append(pinfo.GlobalInfo.Name);
                        problematicServerText.Append("\r\n");

                        //remove the tb since source or target is wrong and it shouldn't be used currently
                        selectedTBs.Remove(pinfo.GenericGlobalInfo.Guid);
                    }

                    string problematicServerCaption = RentaZoResourceManager.Instance.GetString("Termbase.GUI.EditTBEntryForm.CaptionForOfflineTBLangProb");
                    showMsgBox(ownerForm, problematicServerText.ToString(), problematicServerCaption,
                        MessageBoxButtons.OK);
                }

                // local tbs and their language problems
                if (problematicLocalTB.Count != 0)
                {
                    StringBuilder problematicLocalText = new StringBuilder();
                    problematicLocalText.Append(RentaZoResourceManager.Instance.GetString("Termbase.GUI.EditTBEntryForm.TextForLocalTBLangProb"));
                    foreach (TBProjectInfo pinfo in problematicLocalTB)
                    {
                        problematicLocalText.Append(pinfo.GlobalInfo.Name);
                        problematicLocalText.Append("\r\n");
                    }

                    string problematicLocalCaption = RentaZoResourceManager.Instance.GetString("Termbase.GUI.EditTBEntryForm.CaptionForLocalTBLangProb");
                    // Yes adds the missing languages to each local collection, No drops them from
                    // the selection, and Cancel closes the form.
                    DialogResult result = showMsgBox(ownerForm, problematicLocalText.ToString(), problematicLocalCaption,
                        MessageBoxButtons.YesNoCancel);
                    if (result == DialogResult.Yes)
                    {
                        try
                        {
                            for (int i = 0;i < problematicLocalTB.Count; i++)
                            {
                                //edit the local tb
                                TBGlobalInfo globalInfo = problematicLocalTB[i].GlobalInfo.Clone();

                                if (projectLP.Source != null && !globalInfo.Languages.Contains(projectLP.Source.LangCode))
                                {
                                    globalInfo.Languages.Add(projectLP.Source.LangCode);
                                }

                                if (projectLP.Target != null && !globalInfo.Languages.Contains(projectLP.Target.LangCode))
                                {
                                    globalInfo.Languages.Add(projectLP.Target.LangCode);
                                }

                                try
                                {
                                    TBFunctions.UpdateLocal(globalInfo, false);
                                }
                                catch (Exception ex)
                                {
                                    // An exclusion conflict, direct or wrapped in an identified
                                    // exception, stops the whole check after the warning. Later
                                    // collections are not updated, and the read-only and
                                    // permission steps do not run.
                                    if (ex is ExclusionException || ex is TBExclusionException || ex is RentaZo.Common.Application.TBIdentifiedException && ex.InnerException is TBExclusionException)
                                    {
                                        string text = RentaZoResourceManager.Instance.GetString("TBProperties.ExclusionError");
                                        string caption = RentaZoResourceManager.Instance.GetString("TBProperties.Caption");
                                        MessageBoxEx.ShowFromUIThread(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                        return;
                                    }
                                    else
                                    {
                                        // Other errors reach the outer catch, which closes the
                                        // owner form.
                                        throw;
                                    }
                                }
                                finally
                                {
                                    // Runs even after a failed update, so the selection always
                                    // holds freshly loaded info for this collection. For example,
                                    // if the second of three updates fails, only the first two
                                    // entries are reloaded.
                                    int problIndex = selectedTBs.IndexOf(problematicLocalTB[i]);
                                    selectedTBs[problIndex] = ProjectTBManager.Instance.GetTBProjectInfo(problematicLocalTB[i].Guid, problematicLocalTB[i].GlobalInfo.Type, problematicLocalTB[i].TargetLanguage);
                                }
                            }
                        }
                        catch (Exception)
                        {
                            formClosed = true;
                            if (ownerForm != null)
                            {
                                ownerForm.Close();
                            }
                        }
                    }
                    else if (result == DialogResult.No)
                    {
                        // The remaining collections keep going into the edit. The languages of
                        // those removed here are left unchanged.
                        foreach (TBProjectInfo pinfo in problematicLocalTB)
                        {
                            selectedTBs.Remove(pinfo.Guid);
                        }
                    }
                    else if (result == DialogResult.Cancel)
                    {
                        formClosed = true;
                        if (ownerForm != null)
                        {
                            ownerForm.Close();
                        }
                    }
                }

                // remote tbs and their language problems
                if (problematicServerTB.Count != 0)
                {
                    string problematicServerCaption = RentaZoResourceManager.Instance.GetString(
                        "Termbase.GUI.EditTBEntryForm.CaptionForRemoteTBLangProb");
                    StringBuilder problematicServerText = new StringBuilder(RentaZoResourceManager.Instance.GetString(
                        "Termbase.GUI.EditTBEntryForm.TextForRemoteTBLangProb"));
                    problematicServerText.Append("\r\n\r\n");
                    foreach (TBProjectInfo pinfo in problematicServerTB)
                    {
                        problematicServerText.Append(pinfo.GlobalInfo.Name);
                        problematicServerText.Append("\r\n");
                    }
                    DialogResult result = showMsgBox(ownerForm, problematicServerText.ToString(), problematicServerCaption,
                        MessageBoxButtons.OK);

                    // Remote collections cannot be extended from here, so they are always removed
                    // after the notice.
                    foreach (TBProjectInfo pinfo in problematicServerTB)
                    {
                        selectedTBs.Remove(pinfo.Guid);
                    }

                    if (result == DialogResult.Cancel)
                    {
                        formClosed = true;
                        if (ownerForm != null)
                        {
                            ownerForm.Close();
                        }
                    }
                }
            }

            //if tbs were removed and no more tb selected close the form
            if (selectedTBs.Count == 0)
            {
                formClosed = true;
                if (ownerForm != null)
                {
                    ownerForm.Close();
                }
            }

            // read-only check
            TBProjectInfoCollection readOnlyTBCol = new TBProjectInfoCollection();
            // Runs on the selection as already trimmed by the language step, so a collection
            // removed there is not reported again.
            bool selectReadOnly = areReadOnlyTBs(selectedTBs, ref readOnlyTBCol);

            if (!formClosed && selectReadOnly)
            {
                string caption = RentaZoResourceManager.Instance.GetString("Termbase.GUI.EditTBEntryForm.CaptionForReadOnlyTBProb");
                StringBuilder text = new StringBuilder();
                text.Append(RentaZoResourceManager.Instance.GetString("Termbase.GUI.EditTBEntryForm.TextForReadOnlyTBProb"));
                foreach (TBProjectInfo pinfo in readOnlyTBCol)
                {
                    text.Append(pinfo.GlobalInfo.Name);
                    text.Append("\r\n");
                }
                DialogResult result = showMsgBox(ownerForm, text.ToString(), caption, MessageBoxButtons.OKCancel);
                // OK keeps the form open without the read-only collections, and Cancel closes the
                // form.
                if (result == DialogResult.OK)
                {
                    foreach (TBProjectInfo pinfo in readOnlyTBCol)
                    {
                        selectedTBs.Remove(pinfo.Guid);
                    }
                }

                if (result == DialogResult.Cancel)
                {
                    formClosed = true;
                    if (ownerForm != null)
                    {
                        ownerForm.Close();
                    }
                }
            }

            //permission check
            TBProjectInfoCollection noEditPermCol = new TBProjectInfoCollection();
            // Runs after the read-only removals, so one collection is reported by at most one of
            // these two prompts.
            bool selectNoPermissionTBs = permissionToRemoteTBs(selectedTBs, ref noEditPermCol);

            if (!formClosed && selectNoPermissionTBs)
            {
                string permissionProblemsCaption = RentaZoResourceManager.Instance.GetString(
                    "Termbase.GUI.EditTBEntryForm.CaptionForPermissionProb");
                StringBuilder permissionProblemsText = new StringBuilder();
                permissionProblemsText.Append(
                    RentaZoResourceManager.Instance.GetString("Termbase.GUI.EditTBEntryForm.TextForPermissionProb"));

                foreach (TBProjectInfo pinfo in noEditPermCol)
                {
                    permissionProblemsText.Append(pinfo.GlobalInfo.Name);
                    permissionProblemsText.Append("\r\n");
                }
                DialogResult result = showMsgBox(ownerForm, permissionProblemsText.ToString(), permissionProblemsCaption,
                    MessageBoxButtons.OKCancel);
                if (result == DialogResult.OK)
                {
                    foreach (TBProjectInfo pinfo in noEditPermCol)
                    {
                        selectedTBs.Remove(pinfo.Guid);
                    }
                }

                if (result == DialogResult.Cancel)
                {
                    formClosed = true;
                    if (ownerForm != null)
                    {
                        ownerForm.Close();
                    }
                }
            }
        }

        public delegate void SetLanguageSettingsDelegate(List<LanguageSettings> langSettings);

        /// <summary>
        /// Takes language settings configured at Termbase level by administrator
        /// </summary>
        /// <param name="selectedTBs">selected termbase(s)</param>
        public void SetLanguageDefaults(LanguagePair langPair, TBProjectInfoCollection selectedTBs, SetLanguageSettingsDelegate setLangSettings)
        {
            if (selectedTBs.Count == 0)
                return;
            // Casts the untyped collection so LINQ can be used on it.
            var acceptableTBs = from TBProjectInfo tb in selectedTBs select tb;
            // The primary collection decides the defaults. Without a primary, the alphabetically
            // first name is used, for example "Alpha" over "Beta".
            TBProjectInfo selectedTB = acceptableTBs.FirstOrDefault(tb => tb.IsPrimary);
            if (selectedTB == null)
                selectedTB = acceptableTBs.OrderBy(tb => tb.GlobalInfo.Name).First();
            TBGlobalInfo gInfo = selectedTB.GlobalInfo;
            List<LanguageSettings> languageSettings = new List<LanguageSettings>();
            // Defaults set on the collection win. Otherwise a setting is built from the project
            // pair, which needs a non-null source, while the target is optional.
            if (gInfo.LanguageNewDefaultOptions != null && gInfo.LanguageNewDefaultOptions.Any())
            {
                languageSettings = gInfo.LanguageNewDefaultOptions;
            }
            else
            {
                languageSettings.Add(new LanguageSettings { languageID = langPair.Source.LangCode });
                if (langPair.Target != null)
                    languageSettings.Add(new LanguageSettings { languageID = langPair.Target.LangCode });
            }
            // Called exactly once unless the selection is empty, in which case the callback is
            // never invoked.
            setLangSettings(languageSettings);
        }

        /// <summary>
        /// Creates a tb string with C# style formating: e.g.: *MyTB [ local ] or *MyTB [ URL ]
        /// </summary>
        /// <param name="pinfo">the project</param>
        /// <returns> the name: and/or "*" and/or "[ server/local ]"</returns>
        public string createStringFromTB(TBProjectInfo pinfo)
        {
            //The URL or address of the accessed tb
            string strServ;
            if (pinfo.GlobalInfo.IsLocal())
            {
                strServ = "local";
            }
            else
            {
                strServ = pinfo.GlobalInfo.Url;
            }

            StringBuilder sbName = new StringBuilder();
            // The asterisk marks the primary collection.
            if (pinfo.IsPrimary)
            {
                sbName.Append("*");
            }
            sbName.Append(pinfo.GlobalInfo.Name);
            sbName.Append(" [");
            sbName.Append(strServ);
            sbName.Append("]");
            return sbName.ToString();
        }

        /// <summary>
        /// checks if the TB is a server one and it has custom prefix or if the TB is a local one
        /// </summary>
        /// <returns></returns>
        public bool serverHasCustomPrefix(TBProjectInfo projectInfo)
        {
            // Local collections always pass. A server collection passes only if its server version
            // is at least 3.5.1.
            return projectInfo.GlobalInfo.IsLocal()
                       || ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(3, 5, 1), projectInfo.GlobalInfo.Url);
        }
    }
}
