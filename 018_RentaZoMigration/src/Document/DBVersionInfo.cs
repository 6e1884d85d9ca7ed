
/*
 * Exposes the current database version as three mutable static bytes, 5.0.0.
 */
namespace RentaZo.Migration.Document
{
	internal static class DBVersionInfo
	{
        public static byte currentDBVersionMajor = (byte)5;
        public static byte currentDBVersionMinor = 0;
        public static byte currentDBVersionBuild = 0;
	}
}
