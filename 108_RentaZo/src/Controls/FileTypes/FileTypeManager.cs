/*
 * Looks up a file extension's shell type name and three icon sizes, caching them per extension in
 * one shared instance. GetFileTypeDescriptor upper-cases the extension and returns the cached
 * FileTypeInfo when there is one. Otherwise it queries SHGetFileInfo twice, for the small icon and
 * then the default-size icon, and a shared extra-large system image list once. Each native icon
 * becomes a frozen WPF ImageSource. The static image list is read under syncRoot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SysImages = System.Drawing;

namespace RentaZo.Controls.FileTypes
{
    /// <summary>
    /// Result of one lookup; Description and the three icons stay null when the shell query for the
    /// extension fails.
    /// </summary>
    public class FileTypeInfo
    {
        public string Extension { get; set; }
        public string Description { get; set; }

        public ImageSource SmallIcon { get; set; }
        public ImageSource Icon { get; set; }
        public ImageSource LargeIcon { get; set; }
    }

    public class FileTypeManager
    {
        /// <summary>
        /// Keyed by the upper-cased extension, so ".txt" and ".TXT" share one entry; a failed
        /// lookup is cached as well and is not retried.
        /// </summary>
        private readonly Dictionary<string, FileTypeInfo> fileTypeCache = new Dictionary<string, FileTypeInfo>();
        private static readonly FileTypeManager instance;
        private static readonly SysImageList imgList;
        private static readonly object syncRoot;

        static FileTypeManager()
        {
            instance = new FileTypeManager();
            // One extra-large system image list is shared by every lookup, which is why its use is
            // guarded by syncRoot.
            imgList = new SysImageList(SysImageListSize.extraLargeIcons);
            syncRoot = new object();
        }

        private FileTypeManager()
        {
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool DestroyIcon(IntPtr hIcon);

        public static FileTypeManager Instance
        {
            get { return instance; }
        }

        private bool isFolder(string path)
        {
            return path.EndsWith(@"\") || Directory.Exists(path);
        }

        public FileTypeInfo GetFileTypeDescriptor(string extension)
        {
            extension = extension.ToUpper();
            FileTypeInfo info;
            if (!fileTypeCache.TryGetValue(extension, out info))
            {
                info = new FileTypeInfo();
                info.Extension = extension;

                var shfi = new Shell32.SHFILEINFO();
                // SHGFI_USEFILEATTRIBUTES makes the shell answer from the extension and
                // FILE_ATTRIBUTE_NORMAL alone, so no file has to exist; a zero return skips all
                // icon work and leaves only Extension set.
                if (Shell32.SHGetFileInfo(extension, Shell32.FILE_ATTRIBUTE_NORMAL, out shfi, (uint)Marshal.SizeOf(typeof(Shell32.SHFILEINFO)), Shell32.SHGFI_TYPENAME | Shell32.SHGFI_USEFILEATTRIBUTES | Shell32.SHGFI_ICON | Shell32.SHGFI_SMALLICON) != IntPtr.Zero)
                {
                    info.Description = shfi.szTypeName;

                    SysImages.Icon ico;

                    // The shell-allocated handle is destroyed once it has
                    // been copied into a bitmap.
                    using (ico = SysImages.Icon.FromHandle(shfi.hIcon))
                    {
                        info.SmallIcon = Imaging.CreateBitmapSourceFromHIcon(ico.Handle, new Int32Rect(0, 0, ico.Width, ico.Height), BitmapSizeOptions.FromEmptyOptions());
                        // Freezing makes the bitmap read-only, so WPF allows it to be used from
                        // threads other than the one that built it.
                        info.SmallIcon.Freeze();
                    }
                    DestroyIcon(shfi.hIcon);

                    // Same query without SHGFI_SMALLICON and SHGFI_TYPENAME, which puts the
                    // shell's default-size icon into shfi.hIcon.
                    Shell32.SHGetFileInfo(extension, Shell32.FILE_ATTRIBUTE_NORMAL, out shfi, (uint)Marshal.SizeOf(typeof(Shell32.SHFILEINFO)), Shell32.SHGFI_USEFILEATTRIBUTES | Shell32.SHGFI_ICON);
                    using (ico = SysImages.Icon.FromHandle(shfi.hIcon))
                    {
                        info.Icon = Imaging.CreateBitmapSourceFromHIcon(ico.Handle, new Int32Rect(0, 0, ico.Width, ico.Height), BitmapSizeOptions.FromEmptyOptions());
                        info.Icon.Freeze();
                    }
                    DestroyIcon(shfi.hIcon);

                    // The image list is looked up by file name, so one is built by prefixing the
                    // extension; for ".PDF" this gives "aaa.PDF".
                    var dummyFileName = "aaa" + extension;
                    // imgList is static and used by every caller, so its index lookup and icon
                    // extraction both run under syncRoot.
                    lock (syncRoot)
                    {
                        using (ico = imgList.Icon(imgList.IconIndex(dummyFileName, isFolder(dummyFileName))))
                        {
                            info.LargeIcon = Imaging.CreateBitmapSourceFromHIcon(ico.Handle, new Int32Rect(0, 0, ico.Width, ico.Height), BitmapSizeOptions.FromEmptyOptions());
                            info.LargeIcon.Freeze();
                        }
                    }
                }

                fileTypeCache.Add(extension, info);
            }

            return info;
        }
    }
}
