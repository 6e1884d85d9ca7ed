#region Using statements

using System;

using System.Runtime.CompilerServices;

using Bridarix.Utils;
using RentaZo.CoreStructures;

#endregion

namespace RentaZo.DocConverters.PSD
{
    /// <summary>
    /// Contains the definitons in order to indicate the version of photoshop
    /// </summary>
    public enum PhotoshopVersion
    {
        /// <summary>
        /// Indicates that the photoshop contains the old text definition (usually refered to as tysr)
        /// </summary>
        Old = 0,

        /// <summary>
        /// Indicates that the photoshop contains the CS text definitions (tdta)
        /// </summary>
        CS = 1,

        /// <summary>
        /// Indicates that the photoshop contains the CS6 text definitions (Txt2)
        /// </summary>
        CS6 = 2,

        /// <summary>
        /// Default value, can not match any kind
        /// </summary>
        Unknown = 3
    }

    /// <summary>
    /// Defines the version of a given Txt2 document.
    /// </summary>
    public enum Txt2Version
    {
        /// <summary>
        /// The txt2 document is of a CS type document
        /// </summary>
        CS,
        /// <summary>
        /// The Txt2 is found in CS6
        /// </summary>
        CS6
    }

    /// <summary>
    /// Defines the version (original (Tdta) vs modified (Txt2)) of who written the raw text data.
    /// </summary>
    public enum TdtaDocumentType
    {
        /// <summary>
        /// The text data is written in a Tdta) style
        /// </summary>
        Tdta = 0,
        /// <summary>
        /// The text is written in a Txt2 style
        /// </summary>
        Txt2 = 1
    }

    /// <summary>
    /// Defines the node types used in the document tree.
    /// </summary>
    public enum TdtaNodeType
    {
        /// <summary>
        /// Default case, no action required
        /// </summary>
        None = 0,
        /// <summary>
        /// The given node is a basic node, already containing it's children
        /// </summary>
        Composite = 1,
        /// <summary>
        /// The given node is itself an arrayed contained, therefore the node can be simply accessed by it's index within the Children list
        /// </summary>
        Array = 2,
        /// <summary>
        /// This is the element of an array, given in the node's name
        /// </summary>
        ArrayElement = 3,
        /// <summary>
        /// The given node is a data node (string, boolean, integer, number..)
        /// </summary>
        DataNode = 4,
        /// <summary>
        /// This defines that the node itself, is an arrayed variable which can be accessed by the given index
        /// </summary>
        BinaryDataNode = 5
    }
}
