using System;
using System.Runtime.InteropServices;
using RentaZo.Common;
using RentaZo.CoreStructures;

namespace RentaZo.Project {
    #region IAsyncOperation interface
    #pragma warning disable 169
	/// <summary>
	/// Hand-declared IUnknown-based COM interface for asynchronous drag-and-drop transfer. The GUID
	/// must stay as is and methods must keep this order, since calls map by vtable position. The
	/// int flags are BOOLs: zero false, nonzero true.
	/// </summary>
	[ComImport]
	[Guid("3D8B0590-F691-11d2-8EA9-006097DF5BD4")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	interface IAsyncOperation
	{
		// Enables or disables asynchronous operation.
		void SetAsyncMode(
			[In] int fDoOpAsync);
			
		// Returns an indication of whether the call is currently executing
		// asynchronously.
		void GetAsyncMode(
			out int pfIsOpAsync);
			
		// Initiates the asynchronous execution of one or more data transfers.
		void StartOperation(
			[In] System.Runtime.InteropServices.ComTypes.IBindCtx pbcReserved);
			
		// Returns an indication of whether asynchronous data transfers are executing.
		void InOperation(
			out int pfInAsyncOp);
			
		// Called by the drag source after it has received a notification that the drag-and-drop
		// operation has completed, but before it returns from DoDragDrop.
		void EndOperation(
			[In] int hResult,
			[In] System.Runtime.InteropServices.ComTypes.IBindCtx pbcReserved,
			[In] uint dwEffects);
	}
    #pragma warning restore 169
    #endregion
}
