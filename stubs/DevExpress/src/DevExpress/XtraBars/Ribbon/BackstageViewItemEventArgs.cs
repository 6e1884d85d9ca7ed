// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using System;

namespace DevExpress.XtraBars.Ribbon;

public delegate void BackstageViewItemEventHandler(object sender, BackstageViewItemEventArgs e);

public class BackstageViewItemEventArgs : EventArgs { }
