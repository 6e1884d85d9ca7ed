/*
 * Event data carrying an ObjSel._DSOP_INIT_INFO value that handlers may replace, plus a Cancel
 * flag they can set.
 */
using System;

namespace Bridarix.Utils.GUI.DirectoryServices.RentaZo.TSConfiguration.EditionPolicy
{
    public class DirectoryObjectDialogInitEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
        public ObjSel._DSOP_INIT_INFO UnderlyingObject { get; set; }
    }
}
