/*
 * Names the kinds of value an MT meta can hold, from plain text to picklists and multimedia.
 */
using System;

namespace RentaZo.Termbase.MultiTerm
{
    public enum MTMetaValueType
    {
        Text,
        Number,
        Boolean,
        Date,
        Picklist,
        Multimedia
    }
}
