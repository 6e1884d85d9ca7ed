// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using System;

namespace DevExpress.XtraBars.Ribbon;

[Flags]
public enum RibbonItemStyles { Default = 0, Large = 1, SmallWithText = 2, SmallWithoutText = 4, All = 7 }
