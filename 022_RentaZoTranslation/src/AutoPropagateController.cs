/*
 * Applies a row's translation to its repetitions in a `TranslationDocument`, by supplying the
 * hooks the base propagation logic needs. `ExecuteAutoPropagate` is the only way to create the
 * controller: it reads the user options, builds the settings, runs `Execute` under a wait cursor
 * and reports whether the document was changed. The overrides direct each row read, target write
 * and status change to `document.Accessor`.
 */
using System;
using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.CoreStructures;
using CursorChanger = RentaZo.Common.CursorChanger;
using RentaZo.Translation.AutoPropagate;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Utils.Gui;

namespace RentaZo.Translation
{
    class AutoPropagateController : AutoPropagateControllerBase
    {
        private readonly TranslationDocument document;

        /// <summary>
        /// Returns false without touching the document when propagation is not allowed. A single
        /// index runs synchronously, and more than one runs on a worker delegate while this thread
        /// waits.
        /// </summary>
        public static bool ExecuteAutoPropagate(TranslationDocument doc, int[] index, int[] skipIndexes)
        {
            var userApplicationData = UserApplicationData.Instance;
            if (!userApplicationData.AutoPropagationAllow)
                return false;
            var settings = new AutoPropagateSettings
            {
                IsEnabled = userApplicationData.AutoPropagationAllow,
                IsForwardOnly = userApplicationData.AutoPropagationOnlyForward,
                ChangeStatus = userApplicationData.AutoPropagationChangeStatus,
                ChangeRowStatus = userApplicationData.AutoPropagationChangeRowStatus,
                OverwriteConfirmed = userApplicationData.AutoPropagationOverwriteConfirmed
            };

            using (new CursorChanger(Cursors.WaitCursor))
            {
                var controller = new AutoPropagateController(doc, settings);
                if (index.Length > 1)
                {
                    AutoPropagateWork work = controller.Execute;
                    IAsyncResult result = work.BeginInvoke(index, skipIndexes, null, null);
                    // This thread polls every 100 ms and sets the wait cursor again each time, so
                    // the cursor stays busy until the worker finishes.
                    while (!result.IsCompleted)
                    {
                        System.Threading.Thread.Sleep(100);
                        Cursor.Current = Cursors.WaitCursor;
                    }
                    // `EndInvoke` rethrows any exception raised inside `Execute` on this thread.
                    work.EndInvoke(result);
                }
                else
                {
                    controller.Execute(index, skipIndexes);
                }
                return controller.ModificationIsMadeToDoc;
            }
        }

        /// <summary>
        /// The second base argument repeats the forward-only flag taken from the settings.
        /// </summary>
        private AutoPropagateController(TranslationDocument doc, AutoPropagateSettings settings)
          : base(settings, settings.IsForwardOnly)
        {
            document = doc;
        }

        #region AutoPropagateControllerBase members
        protected override string SourceLangCode { get { return document.SourceLangCode; } }
        protected override string TargetLangCode { get { return document.TargetLangCode; } }
        protected override ushort Role { get { return document.Accessor.UserRoleForDocument; } }
        protected override AutoPropagateHashTable RepetitionTable { get { return document.Accessor.RepetitionTable; } }

        protected override int GetFilteredSortedIndex(int index)
        {
            return document.Accessor.GetCurrentIndex(index);
        }

        protected override TranslationRow GetRow(int index)
        {
            return document.Accessor[index];
        }

        protected override void SetTarget(int index, Segment target)
        {
            document.Accessor.SetTarget(index, target);
        }

        /// <summary>
        /// With status change on, a row is confirmed under the current user when the configured
        /// status is manually confirmed. Otherwise it gets the configured unconfirmed status and
        /// the propagated flag. With status change off, rows already in either confirmed state are
        /// confirmed again and all others only get the propagated flag.
        /// </summary>
        protected override void ChangeRowStatus(int index)
        {
            if (Settings.ChangeStatus)
            {
                if (UserApplicationData.Instance.AutoPropagationChangeRowStatus == TranslationStates.ManuallyConfirmed)
                {
                    document.Accessor.SetTranslationStateConfirmed(index, document.Accessor.UserRoleForConfirmation(index), document.Accessor.UserName, true, false);
                }
                else
                {
                    document.Accessor.SetTranslationStateNotConfirmed(index, UserApplicationData.Instance.AutoPropagationChangeRowStatus);
                    document.Accessor.SetPropagated(index, true);
                }
            }
            else
            {
                if (document.Accessor[index].Decoration.TranslationState == TranslationStates.ManuallyConfirmed || document.Accessor[index].Decoration.TranslationState == TranslationStatus.ConfirmedSignificantChange)
                    document.Accessor.SetTranslationStateConfirmed(index, document.Accessor.UserRoleForConfirmation(index), document.Accessor.UserName, true, false);
                else
                    document.Accessor.SetPropagated(index, true);
            }
        }

        protected override void OnRowPropagated(int index)
        {
            // Error refresh runs only when the document has a control attached.
            if (document.DocumentControl != null)
                document.RefreshErrorsForRowFast(index, false);
        }

        /// <summary>
        /// No row is ever treated as outside the division.
        /// </summary>
        protected override bool IsRowOutsideDivision(int index)
        {
            return false;
        }
        #endregion

        /// <summary>
        /// Its signature matches `Execute`, so the call can be started asynchronously with
        /// `BeginInvoke`.
        /// </summary>
        private delegate void AutoPropagateWork(int[] index, int[] skipIndexes);
    }
}
