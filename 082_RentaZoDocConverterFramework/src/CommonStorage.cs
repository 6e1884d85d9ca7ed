/*
 * Owns a uniquely named scratch folder under the temp path and deletes it once every holder has
 * released it. Callers pair each IncRefCount with a CleanUp; the folder is deleted when the count
 * drops to zero, and only once. Dispose and the finalizer ignore the count and delete at once.
 */
using System;
using System.IO;
using Bridarix.Utils;

using RentaZo.DocConverterFramework.Sdk; // the framework's types this older class names are 148's (Sdk) now
namespace RentaZo.DocConverterFramework.Legacy.Older
{
    public class CommonStorage: IDisposable
    {
        public string Folder;
        private int refCount;
        private bool deleted;

        public bool Created;

        public void CleanUp()
        {
            // With two IncRefCount calls, the first CleanUp leaves 1 and the second deletes the
            // folder. A CleanUp with no prior IncRefCount deletes straight away.
            if (refCount >= 1) refCount--;
            if (refCount == 0 && !deleted)
            {
                if (System.IO.Directory.Exists(Folder)) IOHelper.DeleteDirectoryRetry(Folder, true);
                deleted = true;
            }
        }

        public void IncRefCount()
        {
            refCount++;
        }

        public void CreateFolder()
        {
            String tempfolder = TempPathHelper.GetTempPathC();
            Guid guid = Guid.NewGuid();
            string folder = Path.Combine(tempfolder, "icomm" + guid.ToString());
            Folder = folder;
            Directory.CreateDirectory(Folder);
            Created = true;
        }

        public CommonStorage()
        {
            refCount = 0;
        }
        ~CommonStorage()
        {
            try
            {
                Dispose();
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
            this.refCount = 0;
            CleanUp();
        }
    }
}
