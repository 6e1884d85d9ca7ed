/*
 * Declares the interop shapes for a native folder-browse call: a callback signature and a struct
 * whose field order fixes its unmanaged layout.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Bridarix.Utils.GUI;

namespace RentaZo.Controls
{
    #region function pointers
    internal delegate int BrowseCallBackProc(IntPtr hwnd, int msg, IntPtr lp, IntPtr wp);
    #endregion

    #region structs

    internal struct BrowseInfo
    {
        public IntPtr hwndOwner;
        public IntPtr pidlRoot;
        /// <summary>
        /// Both strings marshal as platform-dependent text, ANSI or Unicode to match the character
        /// set the call is declared with.
        /// </summary>
        [MarshalAs(UnmanagedType.LPTStr)]
        public	string displayname;
        [MarshalAs(UnmanagedType.LPTStr)]
        public	string title;
        public	int flags;
        /// <summary>
        /// Marshaled as a function pointer, so the delegate instance must stay referenced for as
        /// long as native code may call it.
        /// </summary>
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public	BrowseCallBackProc callback;
        public	IntPtr lparam;
    }
    #endregion
}
