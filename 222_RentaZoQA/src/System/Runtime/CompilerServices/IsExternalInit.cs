/*
 * Marker type that makes init-only setters such as RowIndex's usable here.
 */
using System.ComponentModel;

namespace System.Runtime.CompilerServices
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    class IsExternalInit
    {
    }
}
