using System.Collections.Generic;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Interface for chained converter which has to implement it.
    /// </summary>
    public interface IChainedDocumentConverter
    {
        /// <summary>
        /// Adds a converter to the chain. The order depends on the calling order.
        /// </summary>
        /// <param name="converterName">
        /// Qualified name of the converter, which will be used as the
        /// type name of the referenced converter's config.
        /// </param>
        /// <param name="converter">The document converter</param>
        void AddDocumentConverter(string converterName, ConverterBase converter);

        /// <summary>
        /// Returns a list with the name of all converters.
        /// </summary>
        /// <returns>List with names of all converters</returns>
        List<string> GetConverterNames();

        /// <summary>
        /// Returns the number of document converters
        /// </summary>
        /// <returns>Number of converters</returns>
        int GetConverterCount();

        /// <summary>
        /// Returns the last converter added to the list
        /// or null if the list is empty
        /// </summary>
        /// <returns>Last converter added or null</returns>
        ConverterBase GetLastConverter();

        /// <summary>
        /// Removes the last converter from the list. If the list list
        /// is empty nothing will happen.
        /// </summary>
        void RemoveLastConverter();
    }
}
