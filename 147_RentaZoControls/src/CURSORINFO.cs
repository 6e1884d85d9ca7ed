/*
 * Holds cursor state as sequential fields: record size, flags, cursor handle and screen position.
 */
using System;
using System.Windows.Forms;
using System.Security;


namespace RentaZo.Controls
{
    struct CURSORINFO
    {
        public Int32 cbSize;
        public Int32 flags;
        public IntPtr hCursor;
        public POINT ptScreenPos;
    }
}
