/*
 * Declares two write-only boolean settings that callers can set but never read back.
 */
namespace RentaZo.DocConverterFramework
{
	public interface IMSWordConverterConfiguration
	{
		bool DocumentOriginIsNonBilingualDoc
		{
			set;
		}

		bool ImportForUpdate
		{
			set;
		}
	}
}
