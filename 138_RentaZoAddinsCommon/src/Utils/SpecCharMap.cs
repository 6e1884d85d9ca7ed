/*
 * For one special character, holds the escaped form the converter writes and every form it turns
 * back into that character when reading.
 */
using System.Collections.Generic;

namespace RentaZo.Addins.Common.Utils
{
    class SpecCharMap
    {
        internal string PrimaryRepresentation;
        internal List<string> AddintionalRepresentations;

        public SpecCharMap(string primaryRepresentation, List<string> addintionalRepresentations)
        {
            PrimaryRepresentation = primaryRepresentation;
            AddintionalRepresentations = addintionalRepresentations;
        }
    }
}
