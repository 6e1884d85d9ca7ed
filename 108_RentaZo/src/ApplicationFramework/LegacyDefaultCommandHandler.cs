using System.Reflection;

namespace RentaZo.ApplicationFramework.Legacy
{
    /// <summary>
    /// The older application-wide command handler: the commands bound with a default handler
    /// (CommandBinding.CreateWithDefaultHandler) run its "handle&lt;command id&gt;" method, and the older
    /// CommandControl has it bring its edit and format menu states up to date. No part holds it (147's
    /// DefaultCommandHandler works on MainWindowCommandControl); written from the calls of the older
    /// CommandBinding (Instance, processCommand), CommandControl (UpdateFormatMenuStates, UpdateEditMenuStates) and
    /// AppModel (setGlobalCommandHandler with the application's handler), this namespace.
    /// </summary>
    public abstract class DefaultCommandHandler : ControllerBase
    {
        private static DefaultCommandHandler instance;

        /// <summary>The application's handler; null until AppModel sets it.</summary>
        public static DefaultCommandHandler Instance
        {
            get { return instance; }
        }

        internal static void setGlobalCommandHandler(DefaultCommandHandler handler)
        {
            instance = handler;
        }

        /// <summary>
        /// Runs the command on the active command control: the handler's "handle&lt;commandId&gt;" method, with the
        /// parameter when it takes one. False when there is no such method or it did not process the command.
        /// </summary>
        internal bool processCommand(string commandId, object param)
        {
            sender = WindowManager.Instance == null ? null : WindowManager.Instance.ActiveCommandControl;
            try
            {
                BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                MethodInfo handler = GetType().GetMethod("handle" + commandId, flags, null, System.Type.EmptyTypes, null);
                object[] args = null;
                if (handler == null)
                {
                    handler = GetType().GetMethod("handle" + commandId, flags, null, new[] { typeof(object) }, null);
                    args = new[] { param };
                }
                if (handler == null)
                {
                    return false;
                }
                object result = handler.Invoke(this, args);
                return !(result is bool) || (bool)result;
            }
            finally
            {
                sender = null;
            }
        }

        /// <summary>Brings the format menu states of the control up to date.</summary>
        public void UpdateFormatMenuStates(CommandControl control)
        {
            sender = control;
            updateFormatMenuStates();
            sender = null;
        }

        /// <summary>Brings the edit menu states of the control up to date.</summary>
        public void UpdateEditMenuStates(CommandControl control)
        {
            sender = control;
            updateEditMenuStates();
            sender = null;
        }

        /// <summary>Sets the format command states of the sender; the application's handler overrides it.</summary>
        protected virtual void updateFormatMenuStates()
        {
        }

        /// <summary>Sets the edit command states of the sender; the application's handler overrides it.</summary>
        protected virtual void updateEditMenuStates()
        {
        }
    }
}
