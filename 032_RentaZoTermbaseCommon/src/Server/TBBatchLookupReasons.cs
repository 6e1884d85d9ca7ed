/*
 * Byte constants for batch lookup reasons; only Other, with value zero, is defined.
 */
namespace RentaZo.Termbase.Common.Server;

public static class TBBatchLookupReasons
{
	public const byte TBBatchLookupReasonOther = 0x00;
}
