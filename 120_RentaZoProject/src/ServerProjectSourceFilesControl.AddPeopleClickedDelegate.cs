/*
 * Declares a delegate type nested in the partial ServerProjectSourceFilesControl class, which
 * derives from CommandControl and implements IServerTranslationDocCommandHandler. The delegate
 * describes a callback with no parameters and no return value.
 */
using System.Security.Cryptography;
using System.Windows.Forms;
using RentaZo.Activator.Common;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Framework;
using RentaZo.Common.Model;
using RentaZo.CommonControls;
using RentaZo.Controls;
using RentaZo.Controls.WPF;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;
using RentaZo.Muse.Common;
using RentaZo.Networking.Client;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ModifyProject;
using RentaZo.Networking.Common.ServerProject.Package;
using RentaZo.Networking.Common.ServerProject.UserAssignment;
using RentaZo.Project.ProjectOperations.Assignment;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.GUI;
using RentaZo.Utils.Gui;
using WeifenLuo.WinFormsUI.Docking;

namespace RentaZo.Project
{
    internal partial class ServerProjectSourceFilesControl : CommandControl, IServerTranslationDocCommandHandler
    {
        /// <summary>
        /// Because the signature carries no arguments, a handler gets no data from the call itself
        /// and must rely on state it already holds or captures.
        /// </summary>
        public delegate void AddPeopleClickedDelegate();
    }
}
