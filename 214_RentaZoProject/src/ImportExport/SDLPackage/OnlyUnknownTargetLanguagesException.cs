/*
 * Declares a serializable exception with the usual four constructors, each passing its arguments
 * straight to Exception; the last one lets the serializer rebuild it. Warning 1591 is turned off
 * so these public members need no XML doc comments.
 */
using System;

#pragma warning disable 1591

namespace RentaZo.Project.ImportExport.SDLPackage
{
    [Serializable]
    public class OnlyUnknownTargetLanguagesException : Exception
    {
        public OnlyUnknownTargetLanguagesException()
            : base()
        { }

        public OnlyUnknownTargetLanguagesException(string message) : base(message)
        { }

        public OnlyUnknownTargetLanguagesException(string message, Exception inner) : base(message, inner)
        { }

        public OnlyUnknownTargetLanguagesException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        { }
    }
}
