/*
 * Imports the COM allocator interface by its fixed interface ID as IUnknown-based. PreserveSig
 * returns each native result as is rather than turning failures into exceptions. The method order
 * must match the native vtable.
 */
using System;
using System.Runtime.InteropServices;

namespace RentaZo.Controls
{
    [ComImport,
    Guid("00000002-0000-0000-C000-000000000046"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IMalloc
    {
        [PreserveSig]
        IntPtr Alloc(IntPtr cb);

        [PreserveSig]
        IntPtr Realloc(IntPtr pv, IntPtr cb);

        [PreserveSig]
        void Free(IntPtr pv);

        [PreserveSig]
        IntPtr GetSize(IntPtr pv);

        [PreserveSig]
        int DidAlloc(IntPtr pv);

        [PreserveSig]
        void HeapMinimize();
    }
}
