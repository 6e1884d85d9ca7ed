/*
 * Reads and writes single bits and contiguous bit fields in ulong, uint, ushort and byte values,
 * with bit 0 as the least significant. Getters return values, setters change the ref argument in
 * place, and fields are isolated by a pair of shifts.
 */
using System.Linq;

public class BitField
{
    /// <summary>
    /// Widening to long and testing against 1L &lt;&lt; n serves every width, since shift counts on
    /// long are taken modulo 64.
    /// </summary>
    public static bool getbit(ulong v, int n)
    {
        return ((long)v & (1L << n)) == (1L << n);
    }
    public static void setbit(ref ulong v, int n, bool b)
    {
        if (b)
        {
            v |= (1ul << n);
        }
        else
        {
            v &= ~(1ul << n);
        }
    }
    public static bool getbit(uint v, int n)
    {
        return ((long)v & (1L << n)) == (1L << n);
    }
    public static void setbit(ref uint v, int n, bool b)
    {
        if (b)
        {
            v |= (uint)(1L << n);
        }
        else
        {
            v &= (uint)~(1L << n);
        }
    }
    public static bool getbit(ushort v, int n)
    {
        return ((long)v & (1L << n)) == (1L << n);
    }
    public static void setbit(ref ushort v, int n, bool b)
    {
        if (b)
        {
            v |= (ushort)(1L << n);
        }
        else
        {
            v &= (ushort)~(1L << n);
        }
    }
    public static bool getbit(byte v, int n)
    {
        return ((long)v & (1L << n)) == (1L << n);
    }
    public static void setbit(ref byte v, int n, bool b)
    {
        if (b)
        {
            v |= (byte)(1L << n);
        }
        else
        {
            v &= (byte)~(1L << n);
        }
    }

    /// <summary>
    /// The left shift drops bits above from + len and the right shift drops bits below from,
    /// right-aligning the field; for byte 0b10110100 with from 2 and len 3 the result is 0b101.
    /// </summary>
    public static ulong getfield(ulong v, int from, int len)
    {
        return (v << (64 - (from + len))) >> (64 - len);
    }
    public static uint getfield(uint v, int from, int len)
    {
        return (v << (32 - (from + len))) >> (32 - len);
    }
    public static ushort getfield(ushort v, int from, int len)
    {
        // The inner cast cuts the int-promoted left shift back to 16 bits, so the high bits are
        // really gone before the right shift.
        return (ushort)((ushort)(v << (16 - (from + len))) >> (16 - len));
    }
    public static byte getfield(byte v, int from, int len)
    {
        return (byte)((byte)(v << (8 - (from + len))) >> (8 - len));
    }

    /// <summary>
    /// The field and its mask are placed by the same shift pair, so bits of field beyond len are
    /// dropped; for byte v 0xFF, from 2, len 3, field 0b010, the mask is 0b11100011 and v becomes
    /// 0b11101011.
    /// </summary>
    public static void setfield(ref ulong v, int from, int len, ulong field)
    {
        field = (field << (64 - len)) >> (64 - (from + len));
        ulong msk = ~(((ulong)ulong.MaxValue << (64 - len)) >> (64 - (from + len)));
        v = (v & msk) | field;
    }
    public static void setfield(ref uint v, int from, int len, uint field)
    {
        field = (field << (32 - len)) >> (32 - (from + len));
        uint msk = ~(((uint)uint.MaxValue << (32 - len)) >> (32 - (from + len)));
        v = (v & msk) | field;
    }
    public static void setfield(ref ushort v, int from, int len, ushort field)
    {
        field = (ushort)((ushort)(field << (16 - len)) >> (16 - (from + len)));
        ushort msk = (ushort)~((ushort)(ushort.MaxValue << (16 - len)) >> (16 - (from + len)));
        v = (ushort)((v & msk) | field);
    }
    public static void setfield(ref byte v, int from, int len, byte field)
    {
        field = (byte)((byte)(field << (8 - len)) >> (8 - (from + len)));
        byte msk = (byte)~((byte)(byte.MaxValue << (8 - len)) >> (8 - (from + len)));
        v = (byte)((v & msk) | field);
    }
}
