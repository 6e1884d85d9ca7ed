using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace RentaZo.Controls.FileTypes
{
    /// <summary>
    /// The Windows shell's system image list of one icon size: the icon index of a file (by its name and
    /// extension, the file need not exist) and the icon at an index. The list is the system's own and shared.
    /// </summary>
    public class SysImageList
    {
        private static Guid IID_IImageList = new Guid("46EB5926-582E-4017-9FDF-E8998DAA0950");

        private readonly IntPtr hImageList;

        public SysImageList(SysImageListSize size)
        {
            Marshal.ThrowExceptionForHR(SHGetImageList((int) size, ref IID_IImageList, out hImageList));
        }

        public int IconIndex(string fileName, bool isFolder)
        {
            Shell32.SHGetFileInfo(fileName, isFolder ? Shell32.FILE_ATTRIBUTE_DIRECTORY : Shell32.FILE_ATTRIBUTE_NORMAL, out Shell32.SHFILEINFO info,
                (uint) Marshal.SizeOf(typeof(Shell32.SHFILEINFO)), Shell32.SHGFI_SYSICONINDEX | Shell32.SHGFI_USEFILEATTRIBUTES);
            return info.iIcon;
        }

        /// <summary>The icon at <paramref name="index"/>, drawn transparent; the caller disposes it.</summary>
        public Icon Icon(int index)
        {
            IntPtr hIcon = ImageList_GetIcon(hImageList, index, (int) ImageListDrawItemConstants.ILD_TRANSPARENT);
            if (hIcon == IntPtr.Zero)
                return null;
            using (Icon shared = System.Drawing.Icon.FromHandle(hIcon))
            {
                Icon icon = (Icon) shared.Clone();
                DestroyIcon(hIcon);
                return icon;
            }
        }

        [DllImport("shell32.dll", EntryPoint = "#727")]
        private static extern int SHGetImageList(int iImageList, ref Guid riid, out IntPtr ppv);

        [DllImport("comctl32.dll")]
        private static extern IntPtr ImageList_GetIcon(IntPtr himl, int i, int flags);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);
    }
}
