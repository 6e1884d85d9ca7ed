/*
 * Exposes common HRESULT codes as IntPtr values sized for the running process.
 */
using System;

public static class HRESULT
{
    private static IntPtr HR(uint hr)
    {
        switch (IntPtr.Size)
        {
            // On 32-bit the uint is reinterpreted as a signed int, so codes with the top bit set
            // turn negative; on 64-bit it is zero-extended.
            case 4: return (IntPtr)(int)hr;
            case 8: return (IntPtr)(long)hr;
            default: return (IntPtr)(-1);
        }
    }
    public static IntPtr S_OK
    {
        get { return HR(0x00000000); }
    }
    public static IntPtr S_FALSE
    {
        get { return HR(0x00000001); }
    }
    public static IntPtr E_INVALIDARG
    {
        get { return HR(0x80070057); }
    }
    public static IntPtr E_OUTOFMEMORY
    {
        get { return HR(0x8007000E); }
    }
}
