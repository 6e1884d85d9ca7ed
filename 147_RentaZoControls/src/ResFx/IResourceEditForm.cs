/*
 * A disposable modal editor for one resource: it shows itself as a dialog and exposes the resource
 * info, the timestamped data and whether the info changed.
 */
using System;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.ResFx;

namespace RentaZo.Controls.ResFx
{
    public interface IResourceEditForm:IDisposable
    {
        DialogResult ShowDialog();

        ResourceInfo ResourceInfo { get; }
        IDataWithTimestamp ResourceData { get; }
        bool ResourceInfoChanged { get; }

        void EnableExtraValidationOnEdit();
    }
}
