using System;
using System.Runtime.InteropServices;

namespace RentaZo.Controls.FileTypes
{
    /// <summary>
    /// The Windows shell's file information call (type name, icons, system image list index of a file).
    /// </summary>
    public static class Shell32
    {
        public const uint FILE_ATTRIBUTE_DIRECTORY = 0x10, FILE_ATTRIBUTE_NORMAL = 0x80;
        public const uint SHGFI_ICON = 0x100, SHGFI_TYPENAME = 0x400, SHGFI_SYSICONINDEX = 0x4000,
            SHGFI_SMALLICON = 0x1, SHGFI_USEFILEATTRIBUTES = 0x10;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)] public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)] public string szTypeName;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, out SHFILEINFO psfi, uint cbFileInfo, uint uFlags);
    }
}
