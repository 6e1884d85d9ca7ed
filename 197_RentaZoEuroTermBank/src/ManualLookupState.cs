/*
 * Enumerates manual lookup states, each with an explicit integer value.
 */
namespace RentaZo.EuroTermBank;

public enum ManualLookupState
{
	READY = 0,
	MSG_INPROGRESS = 1,
	MSG_ERROR = 2,
	MSG_NOTFOUND = 3,
	MSG_BADRESPONSE = 4,
	MSG_LOGINUNSUCC = 5,
	MSG_MISSINGACCINFO = 6,
	DISABLED = 7
}
