/*
 * Serializable request type with no fields, so an instance carries no data.
 */
using System;

namespace RentaZo.Termbase.Common.Server.MorphoWidget
{
    [Serializable]
    public class ListTBsParams
    {
        public ListTBsParams() { }
    }
}
