// Stand-in for DevExpress XtraBars (not served by any registry): only the members the program's files call.
using System.ComponentModel;

namespace DevExpress.XtraBars;

public delegate void LinksChangedEventHandler(CollectionChangeEventArgs e);
