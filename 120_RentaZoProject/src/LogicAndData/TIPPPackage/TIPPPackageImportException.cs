/*
 * Exception thrown when a TIPP package names a file that resolves outside the package folder; it
 * has the standard constructors, including the serialization one needed by [Serializable].
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Common;

namespace RentaZo.Project.LogicAndData.TIPPPackage
{
    [Serializable]
    class TIPPPackageImportException : Exception
    {
        public TIPPPackageImportException()
        {
        }

        public TIPPPackageImportException(string message) : base(message)
        {
        }

        public TIPPPackageImportException(string message, Exception inner) : base(message, inner)
        {
        }

        protected TIPPPackageImportException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
