/*
 * Exception for Easyling connection failures that carries only a message and has the serialization
 * constructor needed for [Serializable].
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Controls.PreviewFramework.InternalPreview
{
    [Serializable]
    class EasylingConnectionException : Exception
    {
        public EasylingConnectionException(string message) : base(message) { }
        protected EasylingConnectionException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
