/*
 * Event data for a new project: the constructor turns the given path sequence into an array once,
 * so later changes to the source sequence are not reflected.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Controls.WPF.Dashboard
{
    public class NewProjectEventArgs : EventArgs
    {
        private string[] filePaths;

        public string[] FilePaths
        {
            get { return filePaths; }
        }

        public NewProjectEventArgs(IEnumerable<string> filePaths)
        {
            this.filePaths = filePaths.ToArray<string>();
        }
    }
}
