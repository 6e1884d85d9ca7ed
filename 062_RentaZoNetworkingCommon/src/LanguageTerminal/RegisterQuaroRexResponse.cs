/*
 * Serializable, readonly response carrying a registration result and a flag about differently
 * configured weights.
 */
using System;

namespace RentaZo.Networking.Common.LanguageTerminal
{
	[Serializable]
	public class RegisterQuaroRexResponse
	{
		public readonly RegisterQuaroRexResult Result;

		/// <summary>
		/// OptionalField lets data serialized without this flag still deserialize, and the flag is
		/// then false.
		/// </summary>
		[System.Runtime.Serialization.OptionalField]
		public readonly bool AreDifferentWeightsConfiguredInLT;

		public RegisterQuaroRexResponse(RegisterQuaroRexResult result, bool areWeightsConfiguredAndDifferentInLT)
		{
			Result = result;
			AreDifferentWeightsConfiguredInLT = areWeightsConfiguredAndDifferentInLT;
		}
	}
}
