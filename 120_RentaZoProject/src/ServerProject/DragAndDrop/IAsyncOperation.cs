/*
 * Declares the Windows shell COM interface for asynchronous data transfer, as used in drag and
 * drop.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace RentaZo.Project.ServerProject.DragAndDrop
{
    /// <summary>
    /// ComImport binds by interface identity and vtable order, so the Guid, the IUnknown base and
    /// the method order must match the native definition exactly.
    /// </summary>
    [Guid("3D8B0590-F691-11d2-8EA9-006097DF5BD4"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
    internal interface IAsyncOperation
    {
        /// <summary>
        /// Win32 BOOL values are passed as Int32, where nonzero means true.
        /// </summary>
        void SetAsyncMode([In] Int32 fDoOpAsync);

        void GetAsyncMode(out Int32 pfIsOpAsync);

        void StartOperation([In] IBindCtx pbcReserved);

        void InOperation(out Int32 pfInAsyncOp);

        void EndOperation([In] Int32 hResult, [In] IBindCtx pbcReserved, [In] UInt32 dwEffects);
    }
}
