/*
 * Serializable carrier for a block of bytes, a file size and an integer read result.
 */
using System;

namespace RentaZo.Common.Job
{
	[Serializable]
	public class GetBytes3Response
	{
		public byte[] Data;
		public long FileSize;
		public int ReadResult;

		public GetBytes3Response()
		{

		}
	}
}
