/*
 * Declares the balloon tip manager that the host window drives. It shows and closes tips by object
 * id, and it is told when the host form is activated, deactivated, moved or resized. CleanUp
 * releases its timers and handlers. IActiveDocumentAccessor supplies the active translation
 * document's guid, or null.
 */
using System;
using System.Windows;
using RentaZo.Utils;
using System.Windows.Forms;

namespace RentaZo.Controls.WPF.BalloonTip
{
    public interface IActiveDocumentAccessor
    {
        Guid? ActiveTranslationDocumentGuid { get; }
    }

    public interface IBalloonTipManager
    {
        Guid ObjectId { get; }

        /// <summary>
        /// Closes components, brordercolor timer components, event handlers etc.
        /// </summary>
        void CleanUp();

        void Close(Guid objectId);

        void HandleWindowActivated(System.Windows.Forms.Form form);

        void HandleWindowDeactivated();

        void HandleWindowLocationChange();

        void HandleWindowResize(System.Windows.Forms.Form form);

        void Show(Guid objectId);
    }
}
