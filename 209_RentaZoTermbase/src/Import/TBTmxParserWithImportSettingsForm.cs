/*
 * Lets a TMX termbase import take its settings from a dialog shown over an owner form, unless
 * silent mode is on, in which case the base class's own preparation runs. The user's choices
 * overwrite the parser's inherited defaults and fill the language map that the rest of the import
 * reads.
 */
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Termbase.Common;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Languages;
using Bridarix.Utils;

namespace RentaZo.Termbase.Import
{
    public class TBTmxParserWithImportSettingsForm : TermbaseTmxParser
    {
        private readonly bool silentMode;
        private Form owner;

        public TBTmxParserWithImportSettingsForm(Form owner, TBGlobalInfo info, string fileToImport, string logFilePath, bool silentMode)
            : base(info, fileToImport, logFilePath)
        {
            this.silentMode = silentMode;
            this.owner = owner;
        }

        /// <summary>
        /// Returning false stops the import; true means the inherited fields and langmap now hold
        /// the user's choices.
        /// </summary>
        protected override bool prepareImportSettings(string[] nonisoLangs)
        {
            if (silentMode)
                return base.prepareImportSettings(nonisoLangs);

            TBTMXImportSettingsForm sel = new TBTMXImportSettingsForm(info.Languages, new List<string>(nonisoLangs), tmName, tmCreationTool, tmxSourceLang);
            sel.DefaultAuthor = defAuthor;
            sel.DefaultDate = DateTime.Now;

            try
            {
                DialogResult dr = DialogResult.Cancel;
                // The dialog is shown through InvokeHelper.SyncInvoke on the owner form and dr is
                // read only after that call returns. dr starts as Cancel, so any outcome that
                // never assigns it is treated as a cancel.
                InvokeHelper.SyncInvoke(owner, delegate
                {
                    dr = sel.ShowDialog(owner);
                });

                if (dr == DialogResult.Cancel)
                    return false;

                this.defSubject = sel.DefaultSubject;
                this.defDomain = sel.DefaultDomain;
                this.recordLimit = sel.RecordLimit;
                this.useTMXProperties = sel.UseTMXProperties;

                List<string> langs = sel.ISO;
                // Each non-ISO language is mapped by position to the code the user picked, so
                // sel.ISO must hold at least as many entries as nonisoLangs, in the same order.
                for (int i = 0; i < nonisoLangs.Length; i++)
                    langmap[nonisoLangs[i]] = langs[i];

                return true;
            }
            finally
            {
                if (sel != null)
                    sel.Dispose();
            }
        }
    }
}
