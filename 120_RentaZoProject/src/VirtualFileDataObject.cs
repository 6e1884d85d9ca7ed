using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows;

namespace RentaZo.Project
{
    /// <summary>
    /// A data object for drag-and-drop and the clipboard that hands on files which do not exist yet: each file's
    /// contents are written by its FileDescriptor.StreamContents when a drop target first asks for the files.
    /// The start action runs then (once), the end action when the drag is over or the data has been written.
    /// Here the files are written into a temporary folder and offered as a plain file drop list.
    /// (In no part of the first commit; written from its caller, the storage viewer's StorageViewerView.)
    /// </summary>
    public class VirtualFileDataObject : System.Windows.IDataObject
    {
        private readonly Action<VirtualFileDataObject> startAction;
        private readonly Action<VirtualFileDataObject> endAction;
        private readonly DataObject data = new DataObject();
        private FileDescriptor[] files = new FileDescriptor[0];
        private StringCollection writtenFiles;
        private bool started;
        private bool ended;

        /// <summary>A file offered by name (a relative path), whose contents StreamContents writes into the stream it is given.</summary>
        public class FileDescriptor
        {
            public string Name { get; set; }

            public Action<Stream> StreamContents { get; set; }
        }

        public VirtualFileDataObject(Action<VirtualFileDataObject> startAction, Action<VirtualFileDataObject> endAction)
        {
            this.startAction = startAction;
            this.endAction = endAction;
        }

        /// <summary>The drop effect the source prefers (Copy or Move), offered as the "Preferred DropEffect" format.</summary>
        public DragDropEffects PreferredDropEffect
        {
            set { data.SetData("Preferred DropEffect", new MemoryStream(BitConverter.GetBytes((int)value))); }
        }

        /// <summary>The files this object offers.</summary>
        public void SetData(IEnumerable<FileDescriptor> fileDescriptors)
        {
            files = fileDescriptors.ToArray();
            writtenFiles = null;
        }

        /// <summary>Starts a drag of the data object from dragSource; the end action runs when the drag is over.</summary>
        public static DragDropEffects DoDragDrop(DependencyObject dragSource, VirtualFileDataObject dataObject, DragDropEffects allowedEffects)
        {
            try
            {
                return DragDrop.DoDragDrop(dragSource, dataObject, allowedEffects);
            }
            finally
            {
                dataObject.end();
            }
        }

        private StringCollection materialize()
        {
            if (writtenFiles != null)
                return writtenFiles;
            if (!started)
            {
                started = true;
                startAction?.Invoke(this);
            }
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var result = new StringCollection();
            foreach (var file in files)
            {
                string path = Path.Combine(folder, file.Name);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using (var stream = new FileStream(path, FileMode.Create))
                {
                    file.StreamContents?.Invoke(stream);
                }
                // The top-level entries are what a drop target receives.
                string topLevel = Path.Combine(folder, file.Name.Split(Path.DirectorySeparatorChar)[0]);
                if (!result.Contains(topLevel))
                    result.Add(topLevel);
            }
            writtenFiles = result;
            end();
            return writtenFiles;
        }

        private void end()
        {
            if (!started || ended)
                return;
            ended = true;
            endAction?.Invoke(this);
        }

        #region IDataObject

        public object GetData(string format)
        {
            return GetData(format, true);
        }

        public object GetData(Type format)
        {
            return GetData(format.FullName);
        }

        public object GetData(string format, bool autoConvert)
        {
            if (format == DataFormats.FileDrop)
                return materialize().Cast<string>().ToArray();
            return data.GetData(format, autoConvert);
        }

        public bool GetDataPresent(string format)
        {
            return GetDataPresent(format, true);
        }

        public bool GetDataPresent(Type format)
        {
            return GetDataPresent(format.FullName);
        }

        public bool GetDataPresent(string format, bool autoConvert)
        {
            return (format == DataFormats.FileDrop && files.Length > 0) || data.GetDataPresent(format, autoConvert);
        }

        public string[] GetFormats()
        {
            return GetFormats(true);
        }

        public string[] GetFormats(bool autoConvert)
        {
            var formats = data.GetFormats(autoConvert).ToList();
            if (files.Length > 0)
                formats.Add(DataFormats.FileDrop);
            return formats.ToArray();
        }

        public void SetData(object value)
        {
            data.SetData(value);
        }

        public void SetData(string format, object value)
        {
            data.SetData(format, value);
        }

        public void SetData(Type format, object value)
        {
            data.SetData(format, value);
        }

        public void SetData(string format, object value, bool autoConvert)
        {
            data.SetData(format, value, autoConvert);
        }

        #endregion
    }
}
