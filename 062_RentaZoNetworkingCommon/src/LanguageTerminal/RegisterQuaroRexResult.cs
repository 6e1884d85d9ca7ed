/*
 * Serializable registration outcome; Success is 0 and each failure has its own value.
 */
using System;

namespace RentaZo.Networking.Common.LanguageTerminal
{
	[Serializable]
	public enum RegisterQuaroRexResult
	{
		Success = 0,
		InvalidCredential,
		QuaroRexAlreadyRegistered,
		UserAlreadyRegisteredAnOtherQuaroRex,
	}
}
