/*
 * Computes an unsigned hash of a string after appending a carriage return, multiplying by 33 and
 * adding each character.
 */
using RentaZo.DocConverterFramework.Sdk;
using System.IO.Abstractions;
using RentaZo.DocConverters.OpenXML.Common;
using RentaZo.Server.Api.DocConverters.Model;

namespace RentaZo.DocConverters.PPTX
{
	internal static class ModernCommentContextHelper
	{
		public static uint CalculateHashValueForModernCommentContext(string input)
        {
            uint result = 0;
			input += "\r";
			for (var i = 0; i < input.Length; ++i)
			{
				// For "A", "A\r" gives 65, then 65 * 33 + 13 = 2158.
				result = (result << 5) + result + input[i];
			}
			return result;
		}
	}
}
