using System;
using System.Diagnostics.CodeAnalysis;

namespace RentaZo.Controls.PreviewFramework.ExternalPreview.ProtocolWrappers.NamedPipe
{
#pragma warning disable IDE1006 // Serialized class cannot be renamed to follow the naming convention

    /// <summary>
    /// Envelope for every pipe message. CommandType tells the receiver how to read
    /// CommandParameters.
    /// </summary>
    [SuppressMessage("Security", "CA2235:Mark all non-serializable fields")]
    [Serializable]
    public class PipeCommand
    {
        // This will be a name of the command type and not the class (any renaming you do, will be result in an unexpedted behavior.)
        public string CommandType;
        /// <summary>
        /// Holds one of the parameter classes; its runtime type decides the serialized form.
        /// </summary>
        public object CommandParameters;

        public PipeCommand()
        {
        }

        public PipeCommand(string commandType, object commandParameters)
        {
            this.CommandType = commandType;
            this.CommandParameters = commandParameters;
        }
    }

#pragma warning restore IDE1006 // Serialized class cannot be renamed to follow the naming convention
}
