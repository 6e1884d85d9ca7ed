/*
 * Declares an event handler signature taking a sender and a FolderSelChangedEventArgs.
 */
using System.Windows.Forms;
using System.Security;
using System.Security.Permissions;
using System.Windows;

using RentaZo.CoreStructures;

namespace RentaZo.Controls
{
    public delegate void FolderSelChangedEventHandler(object sender, FolderSelChangedEventArgs e);
}
