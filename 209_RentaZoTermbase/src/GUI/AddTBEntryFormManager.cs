/*
 * Coordinates the two ways to create a termbase entry, a local CreateTBEntryForm and a QTerm web
 * browser form, and keeps the registered instance of each in static fields. Callers first store
 * the texts, languages, project and termbase store with SetFormInitParams. ShowNormalForm and
 * ShowQTermForm then hide the other form and either show the registered one or create a new one
 * from those stored values. CloseAllForms re-enables the parent window and queues both registered
 * forms for closing.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

using Bridarix.Utils.Delegates;

using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Networking.Common.ServerConfig;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI;

namespace RentaZo.Termbase.GUI
{
    public static class AddTBEntryFormManager
    {
        /// <summary>
        /// Type of the public LastDialogOKed field; None is the value ResetLastOpenDialogType puts
        /// back.
        /// </summary>
        public enum CreateEntryDialogType
        {
            None,
            Normal,
            qterm
        }

        public static CreateEntryDialogType LastDialogOKed;

        /// <summary>
        /// The Register methods close any previously registered instance before replacing it, so
        /// each field ends up holding only the newest form.
        /// </summary>
        private static CreateTBEntryForm myNormalEditForm;
        private static QTermWebBrowserForm myQTermEditForm;

        private static string mySrcText;
        private static string myTrgText;
        private static string mySourceLangCode;
        private static string myTargetLangCode;
        private static Guid? myServerProjGuid;
        private static bool myProjectHasMixedTBs;
        private static TargetTBStore myTargetTBStore;

        public static void RegisterNormalTBEntryForm(CreateTBEntryForm form)
        {
            if (myNormalEditForm != null)
            {
                myNormalEditForm.Close();
            }
            myNormalEditForm = form;
        }

        public static void RegisterQTermTBEntryForm(QTermWebBrowserForm form)
        {
            if (myQTermEditForm != null)
            {
                myQTermEditForm.Close();
            }
            myQTermEditForm = form;
        }

        public static void ResetLastOpenDialogType()
        {
            LastDialogOKed = CreateEntryDialogType.None;
        }

        /// <summary>
        /// Stores the inputs that ShowQTermForm, ShowNormalForm and StoreLastSelectedTBs read
        /// later; call it before those, or they see the field defaults (null strings, null store,
        /// false).
        /// </summary>
        public static void SetFormInitParams(string srcText, string trgText, string sourceLangCode, string targetLangCode, Guid? serverProjGuid, TargetTBStore targetTBStore, bool projectHasMixedTBs)
        {
            myServerProjGuid = serverProjGuid;
            mySrcText = srcText;
            myTrgText = trgText;
            mySourceLangCode = sourceLangCode;
            myTargetLangCode = targetLangCode;
            myProjectHasMixedTBs = projectHasMixedTBs;
            myTargetTBStore = targetTBStore;
        }

        public static void ShowQTermForm(TBGlobalInfo tbGlobalInfo, bool? mixesTBs = null)
        {
            // The other form is only hidden, not closed, so the object and its contents remain
            // available to switch back to.
            if (myNormalEditForm != null)
            {
                myNormalEditForm.Visible = false;
            }
            if (myQTermEditForm != null)
            {
                myQTermEditForm.Visible = true;
                myQTermEditForm.TopMost = true;
            }
            else
            {
                // With no registered QTerm form, the server at the termbase URL is asked for its
                // QTerm web address, and a create-entry page opens there with the stored texts and
                // languages.
                IServerMainConfigManager manager = RemotingObjectFactory.GetServerMainConfigManager(tbGlobalInfo.Url);
                // An explicit mixesTBs value wins over the stored project flag: null falls back to
                // myProjectHasMixedTBs, while false forces false even if the project mixes
                // termbases.
                QTermWebBrowserForm.ShowCreateEntryPage(manager.GetServerInfo().QTermWebAddress, tbGlobalInfo.Guid, mySrcText, myTrgText, mySourceLangCode, myTargetLangCode, tbGlobalInfo.Url, myServerProjGuid, mixesTBs.HasValue ? mixesTBs.Value : myProjectHasMixedTBs);
            }
        }

        public static void ShowNormalForm()
        {
            if (myQTermEditForm != null)
            {
                myQTermEditForm.Visible = false;
            }
            if (myNormalEditForm != null)
            {
                myNormalEditForm.Visible = true;
                myNormalEditForm.TopMost = true;
            }
            else
            {
                LanguagePair langPair = new LanguagePair(mySourceLangCode, myTargetLangCode);
                // The target language decides which termbases from the store are offered in the
                // new form.
                using (CreateTBEntryForm form = CreateTBEntryForm.CreateForCreateEntry(mySrcText, myTrgText, langPair, myTargetTBStore.ListTBsForLang(myTargetLangCode)))
                {
                    // Disabling the parent and then polling until the form is disposed makes this
                    // call block like a modal dialog, while Application.DoEvents keeps messages
                    // flowing; the 50 ms sleep stops the loop from spinning the CPU.
                    ThreadParentFormHelper.CurrentThreadsParentForm.Enabled = false;
                    form.Show(ThreadParentFormHelper.CurrentThreadsParentForm);
                    while (!form.IsDisposed)
                    {
                        Application.DoEvents();
                        Thread.Sleep(50);
                    }
                    // Reached only after the form is disposed, so the parent becomes usable again
                    // only once the dialog is gone.
                    ThreadParentFormHelper.CurrentThreadsParentForm.Enabled = true;
                }
            }
        }

        public static void CloseAllForms()
        {
            // The parent is re-enabled first so that it can take focus before the forms close.
            ThreadParentFormHelper.CurrentThreadsParentForm.Enabled = true;
            ThreadParentFormHelper.CurrentThreadsParentForm.Focus();
            if (myQTermEditForm != null)
            {
                // Close is queued with BeginInvoke to run later on the form's thread, and the
                // field is cleared at once so that a new form can be registered in the meantime.
                myQTermEditForm.BeginInvoke(new SimpleDelegate(myQTermEditForm.Close));
                myQTermEditForm = null;
            }
            if (myNormalEditForm != null)
            {
                myNormalEditForm.BeginInvoke(new SimpleDelegate(myNormalEditForm.Close));
                myNormalEditForm = null;
            }
        }

        /// <summary>
        /// Depends on the store passed to SetFormInitParams.
        /// </summary>
        public static void StoreLastSelectedTBs(string lang, List<Guid> tbGuids)
        {
            myTargetTBStore.UpdateTBsForLang(lang, tbGuids);
        }
    }
}
