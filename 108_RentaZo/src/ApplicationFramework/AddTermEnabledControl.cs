/*
 * Document control that takes its secure session from the current project document if that
 * document implements the add-term interface, else null.
 */
namespace RentaZo.ApplicationFramework.Legacy
{
    public class AddTermEnabledControl : DocumentControl, IAddTermSource
    {
        public object QTermSecureSession
        {
            get
            {
                IAddTermSource source = WindowManager.Instance.ProjectDocument as IAddTermSource;
                return source == null ? null : source.QTermSecureSession;
            }
        }

        public bool QuickAddTermWasSuccessful { get; set; }
    }
}
