/*
 * Empty attribute type with no members, usable only inside its own assembly.
 */
using System;

namespace RentaZo.Common
{
    class JobResultType : Attribute
    {
    }
}
