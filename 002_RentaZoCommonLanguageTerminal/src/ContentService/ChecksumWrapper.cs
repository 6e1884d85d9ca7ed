/*
 * Holds a checksum value together with the name of the algorithm that produced it, stored as a
 * lowercase string chosen from the enum given to the constructor.
 */
namespace RentaZo.Common.LanguageTerminal.ContentService
{
    public class ChecksumWrapper
    {
        public enum Algorithms
        {
            Md5,
            Sha1,
            Sha256
        }

        public ChecksumWrapper(Algorithms algorithm, string checksum)
        {
            var algo = convertAlgorithm(algorithm);
            Algorithm = algo.ToString();
            Checksum = checksum;
        }

        public string Algorithm { get; private set; }
        public string Checksum { get; private set; }

        
        /// <summary>
        /// Maps the enum to its string form, so the resulting names are "md5", "sha1" and, with a
        /// hyphen, "sha-256".
        /// </summary>
        private string convertAlgorithm(Algorithms algorithm)
        {
            switch (algorithm)
            {
                case Algorithms.Md5:
                    return @"md5";
                case Algorithms.Sha1:
                    return @"sha1";
                // Reached by Sha256 and by any out-of-range cast value, so both produce "sha-256".
                default:
                    return @"sha-256";
            }
        } 
    }
}
