using System;
using System.Runtime.InteropServices;

namespace RentaZo.InvertedColorScheme
{
    /// <summary>
    /// Window style values used when creating the magnifier child window.
    /// </summary>
    enum WindowStyles : int
    {
        WS_CHILD = 0x40000000,                          //create a child window
        WS_VISIBLE = 0x10000000                         //create a window initally visible
    }

    enum ExtendedWindowStyles : int
    {
        WS_EX_CLIENTEDGE = 0x00000200                   //the window has a border with a sunken edge
    }

    enum MagnifierStyle : int
    {
        MS_SHOWMAGNIFIEDCURSOR = 0x0001,                //displays the magnified version of the cursor
        MS_CLIPAROUNDCURSOR = 0x0002, 			// dep.
        MS_INVERTCOLORS = 0x0004 				// dep.
    }

    /// <summary>
    /// A 5 by 5 colour matrix; the marshalled array must hold exactly 25 floats.
    /// </summary>
    struct MAGCOLOREFFECT
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 25)]
        public float[] transform;
    }

    /// <summary>
    /// Combined with a bitwise OR when passed to SetWindowPos.
    /// </summary>
    [Flags]
    enum SetWindowPosFlags : int
    {
        SWP_NOSIZE = 0x0001,                  // retains the cuirrent size(ignors the cx and cy params
        SWP_NOMOVE = 0x0002,                  // retains the current coordinate (ignors x and y params)
        SWP_NOACTIVATE = 0x0010 			  // does not activate the window

    }
}
